using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen of the Shop scene. It fills the gun, pistol, knife and grenade rows for the class chosen
/// in the character selector, keeps the stats of the equipped weapons that the rows compare
/// against, and handles the server's replies to the purchases and equips the rows send.
/// </summary>
public class Shop : MonoBehaviour
{
    /// <summary>
    /// Set before loading the Shop to open a tab and bring a weapon into view; read in Start.
    /// </summary>
    public static ShopMenuTab startTapShop = ShopMenuTab.RIFLE;
    public static int gunFocusID = -1;

    public BaseNoticeDialog shopDialog;

    /// <summary>
    /// One panel and one scroll view per tab, in ShopMenuTab order.
    /// </summary>
    public GameObject[] tabPanels;
    public ScrollRect[] tabScrolls;

    /// <summary>
    /// Row i shows weapon ID i of its category (knife rows: ID 10000 + i).
    /// </summary>
    public GunRow[] gunRows;
    public GunRow[] pistolRows;
    public KnifeRow[] knifeRows;
    public GrenadeRow[] grenadeRows;

    #region Selected soldier
    /// <summary>
    /// Gun pictures of the selected class, indexed by weapon ID.
    /// </summary>
    [HideInInspector]
    public Sprite[] gunSpriteList;
    [HideInInspector]
    public int soldier_level;

    // Stats of the equipped weapons with their upgrades; ammo is the total (per clip times clips).
    [HideInInspector]
    public int primaryWeaponDamage;
    [HideInInspector]
    public float primaryWeaponAccuracy;
    [HideInInspector]
    public float primaryWeaponFireRate;
    [HideInInspector]
    public int primaryWeaponAmmo;
    [HideInInspector]
    public int secondaryWeaponDamage;
    [HideInInspector]
    public float secondaryWeaponAccuracy;
    [HideInInspector]
    public float secondaryWeaponFireRate;
    [HideInInspector]
    public int secondaryWeaponAmmo;
    #endregion

    private static Shop instance;

    public static Shop Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Shop>();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        EventManager.Instance.AddListener(ActionType.BUY_WEAPON, BuyWeaponCallback, true);
        EventManager.Instance.AddListener(ActionType.BUY_GRENADE, BuyGrenadeCallback, true);
        EventManager.Instance.AddListener(ActionType.EQUIP_PRIMARY, EquipPrimaryCallback, true);
        EventManager.Instance.AddListener(ActionType.EQUIP_SECONDARY, EquipSecondaryCallback, true);
        EventManager.Instance.AddListener(ActionType.EQUIP_GRENADE, EquipGrenadeCallback, true);

        for (int i = 0; i < tabPanels.Length; i++)
        {
            tabPanels[i].SetActive(i == (int)startTapShop);
        }

        RefreshData();
        FocusWeapon();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    #region Rows
    /// <summary>
    /// Recomputes the selected soldier's level and equipped weapon stats, then refills every row.
    /// </summary>
    public void RefreshData()
    {
        SoldierClass soldierClass = CharacterSelector.selectedSoldierClass;
        WeaponCategory gunCategory = CharacterSelector.GetGunCategory(soldierClass);

        soldier_level = DataCache.soldierController.GetSoldierLevel(soldierClass);
        gunSpriteList = GunSpriteList.Instance.GetGunSprites(soldierClass);

        int primaryID = DataCache.soldierController.GetPrimaryWeaponID(soldierClass);
        int secondaryID = DataCache.soldierController.GetSecondaryWeaponID(soldierClass);
        WeaponCategory primaryCategory = CharacterSelector.GetPrimaryCategory(primaryID, soldierClass);

        SetEquippedStats(primaryID, primaryCategory, out primaryWeaponDamage, out primaryWeaponAccuracy, out primaryWeaponFireRate, out primaryWeaponAmmo);
        SetEquippedStats(secondaryID, WeaponCategory.PISTOL, out secondaryWeaponDamage, out secondaryWeaponAccuracy, out secondaryWeaponFireRate, out secondaryWeaponAmmo);

        SetGunRows(gunRows, gunCategory, primaryID, true);
        SetGunRows(pistolRows, WeaponCategory.PISTOL, secondaryID, false);
        SetKnifeRows(primaryID);
        SetGrenadeRows();
    }

    private void SetEquippedStats(int weaponID, WeaponCategory category, out int damage, out float accuracy, out float fireRate, out int ammo)
    {
        damage = 0;
        accuracy = 0f;
        fireRate = 0f;
        ammo = 0;

        WeaponJson weaponJson = DataLoader.GetWeapon(weaponID, category);
        if (weaponJson == null)
        {
            return;
        }

        WeaponLevel weaponLevel = DataCache.enhancementController.GetWeaponLevelObject(weaponID, category);
        damage = weaponJson.DAMAGE + DataLoader.GetDamageByLevel(weaponID, weaponLevel.damage_level, category);
        accuracy = weaponJson.ACCURACY + DataLoader.GetAccuracyByLevel(weaponID, weaponLevel.accuracy_level, category);
        fireRate = weaponJson.FIRE_RATE + DataLoader.GetFireRateByLevel(weaponID, weaponLevel.fire_rate_level, category);
        int ammoPerClip = weaponJson.AMMO_PER_CLIP + DataLoader.GetAmmoByLevel(weaponID, weaponLevel.ammo_level, category);
        ammo = ammoPerClip * weaponJson.NUMBER_AMMO_CLIP;
    }

    private WeaponEquipState GetEquipState(int weaponID, WeaponCategory category, int equippedID)
    {
        if (weaponID == equippedID)
        {
            return WeaponEquipState.EQUIPPED;
        }
        if (DataCache.inventoryController.HaveWeapon(category, weaponID))
        {
            return WeaponEquipState.NOT_EQUIPPED;
        }
        return WeaponEquipState.NONE;
    }

    private void SetGunRows(GunRow[] rows, WeaponCategory category, int equippedID, bool isPrimaryWeapon)
    {
        for (int i = 0; i < rows.Length; i++)
        {
            WeaponJson weaponJson = DataLoader.GetWeapon(i, category);
            rows[i].gameObject.SetActive(weaponJson != null);
            if (weaponJson != null)
            {
                rows[i].SetEquipState(GetEquipState(i, category, equippedID));
                rows[i].SetInfo(weaponJson, isPrimaryWeapon, DataCache.enhancementController.GetWeaponLevelObject(i, category), category);
                rows[i].SetStatus();
            }
        }
    }

    private void SetKnifeRows(int equippedID)
    {
        for (int i = 0; i < knifeRows.Length; i++)
        {
            int weaponID = 10000 + i;
            WeaponJson weaponJson = DataLoader.GetWeapon(weaponID, WeaponCategory.KNIFE);
            knifeRows[i].gameObject.SetActive(weaponJson != null);
            if (weaponJson != null)
            {
                knifeRows[i].SetEquipState(GetEquipState(weaponID, WeaponCategory.KNIFE, equippedID));
                knifeRows[i].SetInfo(weaponJson, DataCache.enhancementController.GetWeaponLevelObject(weaponID, WeaponCategory.KNIFE));
                knifeRows[i].SetStatus();
            }
        }
    }

    /// <summary>
    /// Grenades cost 100 silver or 1 gold each before any sale, as GrenadeRow checks.
    /// </summary>
    private void SetGrenadeRows()
    {
        INVENTORY inventory = GameManager.Instance.signalR.dataCache.INVENTORY;
        SOLDIER soldier = GameManager.Instance.signalR.dataCache.SOLDIER;
        for (int i = 0; i < grenadeRows.Length; i++)
        {
            int number = 0;
            switch (grenadeRows[i].grenadeType)
            {
                case GrenadeType.EXPLOSIVE:
                    number = inventory.grenade_explosive;
                    break;
                case GrenadeType.FLASH_BANG:
                    number = inventory.grenade_flashbang;
                    break;
                case GrenadeType.SMOKE:
                    number = inventory.grenade_smoke;
                    break;
            }
            grenadeRows[i].SetInfo(number, 100, 1);
            grenadeRows[i].SetEquip(soldier.equipped_grenade == (int)grenadeRows[i].grenadeType);
        }
    }

    /// <summary>
    /// Scrolls the open tab so the row of gunFocusID is in view, then forgets the ID.
    /// </summary>
    private void FocusWeapon()
    {
        if (gunFocusID < 0)
        {
            return;
        }

        int tab = (int)startTapShop;
        int index = gunFocusID >= 10000 ? gunFocusID - 10000 : gunFocusID;
        int rowCount = 0;
        switch (startTapShop)
        {
            case ShopMenuTab.RIFLE:
                rowCount = gunRows.Length;
                break;
            case ShopMenuTab.PISTOL:
                rowCount = pistolRows.Length;
                break;
            case ShopMenuTab.KNIFE:
                rowCount = knifeRows.Length;
                break;
        }

        if (tab < tabScrolls.Length && rowCount > 1)
        {
            tabScrolls[tab].horizontalNormalizedPosition = Mathf.Clamp01(index / (float)(rowCount - 1));
        }
        gunFocusID = -1;
    }
    #endregion

    #region Server replies
    // Replies are dictionaries with the code under "0"; the other keys name the same fields as in
    // the requests ("40" weapon ID, "41" category, "42" grenade type, "45" 1 for silver, "14" and
    // "15" the player's silver and gold).

    /// <summary>
    /// Runs onSuccess for a reply whose code is OK; any other code, an empty reply or one that
    /// cannot be read replaces the waiting dialog with the error.
    /// </summary>
    private void HandleReply(string data, Action<Dictionary<string, string>> onSuccess)
    {
        if (data == null)
        {
            shopDialog.ShowErrorDialog(ResponseCode.RESPONSE_NULL);
            return;
        }
        try
        {
            Dictionary<string, string> reply = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
            if (ServiceResponse.convertToCode(reply["0"]) == ResponseCode.OK)
            {
                onSuccess(reply);
                shopDialog.HideDialog();
            }
            else
            {
                shopDialog.ShowErrorDialog(reply);
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            shopDialog.ShowErrorDialog(ResponseCode.BAD_FORMAT_DATA);
        }
    }

    private void UpdateMoney(Dictionary<string, string> reply)
    {
        PLAYER player = GameManager.Instance.signalR.dataCache.PLAYER;
        if (reply["45"] == "1")
        {
            player.coin = int.Parse(reply["14"]);
        }
        else
        {
            player.dollar = int.Parse(reply["15"]);
        }
        HeaderMenu.SetMoney();
    }

    private void BuyWeaponCallback(string data)
    {
        HandleReply(data, reply =>
        {
            UpdateMoney(reply);
            DataCache.inventoryController.AddWeapon((WeaponCategory)int.Parse(reply["41"]), int.Parse(reply["40"]));
            RefreshData();
        });
    }

    private void BuyGrenadeCallback(string data)
    {
        HandleReply(data, reply =>
        {
            UpdateMoney(reply);
            DataCache.inventoryController.AddGrenade((GrenadeType)int.Parse(reply["42"]));
            RefreshData();
        });
    }

    private void EquipPrimaryCallback(string data)
    {
        HandleReply(data, reply =>
        {
            DataCache.shopController.EquipPrimaryWeapon(CharacterSelector.selectedSoldierClass, int.Parse(reply["40"]));
            OnEquipped();
        });
    }

    private void EquipSecondaryCallback(string data)
    {
        HandleReply(data, reply =>
        {
            DataCache.shopController.EquipSecondaryWeapon(CharacterSelector.selectedSoldierClass, int.Parse(reply["40"]));
            OnEquipped();
        });
    }

    private void EquipGrenadeCallback(string data)
    {
        HandleReply(data, reply =>
        {
            GameManager.Instance.signalR.dataCache.SOLDIER.equipped_grenade = int.Parse(reply["42"]);
            OnEquipped();
        });
    }

    /// <summary>
    /// The character preview redraws itself and the rows; without one the rows are redrawn here.
    /// </summary>
    private void OnEquipped()
    {
        if (CharacterSelector.Instance != null)
        {
            CharacterSelector.Instance.RefreshData();
        }
        else
        {
            RefreshData();
        }
    }
    #endregion
}
