using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Screen of the Enhancement scene: the weapons of one category as rows, the stat tabs of the
/// selected weapon, and the notice dialog. The selection is static, so the shop can choose the
/// weapon before loading the scene.
/// </summary>
public class EnhancementMenu : MonoBehaviour
{
    public static WeaponCategory selectedWeaponCategory = WeaponCategory.GUN_MEDIC;
    /// <summary>
    /// Knives are kept as 10000 + their row, so the ID is unique across categories.
    /// </summary>
    public static int selectedWeaponID = 0;
    public static EnhanceType selectedEnhanceTab = EnhanceType.ENHANCE_DAMAGE;

    public BaseNoticeDialog enhancementDialog;

    /// <summary>
    /// Row i shows weapon i of the selected category (knife 10000 + i).
    /// </summary>
    public EnhancementItemRow[] enhancementItemRow;

    /// <summary>
    /// One tab per stat; knives have the damage tab only.
    /// </summary>
    public EnhancementTab[] enhancementTabs;

    public GameObject enhanceSuccessEffect;

    /// <summary>
    /// Level of the soldier class the selected category belongs to; rows lock weapons above it.
    /// </summary>
    [HideInInspector]
    public int soldier_level;

    private static EnhancementMenu instance;

    public static EnhancementMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<EnhancementMenu>();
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
        EventManager.Instance.AddListener(ActionType.ENHANCE_ITEM, EnhanceItemCallback, true);
        EventManager.Instance.AddListener(ActionType.FINISH_ENHANCE_ITEM, FinishEnhanceItemCallback, true);
        EventManager.Instance.AddListener(ActionType.UPDATE_ENHANCEMENT, UpdateEnhancementCallback, true);
        enhanceSuccessEffect.SetActive(false);
        RefreshData();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Switches the category and selects its first owned weapon on the damage tab.
    /// </summary>
    public void SelectWeaponCategory(WeaponCategory weaponCategory)
    {
        selectedWeaponCategory = weaponCategory;
        selectedEnhanceTab = EnhanceType.ENHANCE_DAMAGE;

        int idOffset = GetIDOffset(weaponCategory);
        selectedWeaponID = idOffset;
        for (int i = 0; i < enhancementItemRow.Length; i++)
        {
            if (DataCache.inventoryController.HaveWeapon(weaponCategory, idOffset + i))
            {
                selectedWeaponID = idOffset + i;
                break;
            }
        }

        enhanceSuccessEffect.SetActive(false);
        RefreshData();
    }

    /// <summary>
    /// Redraws the rows for the selected category and the tabs for the selected weapon.
    /// </summary>
    public void RefreshData()
    {
        soldier_level = DataCache.soldierController.GetSoldierLevel(CharacterSelector.GetSoldierClass(selectedWeaponCategory, CharacterSelector.selectedSoldierClass));

        int idOffset = GetIDOffset(selectedWeaponCategory);
        for (int i = 0; i < enhancementItemRow.Length; i++)
        {
            int weaponID = idOffset + i;
            WeaponJson weaponJson = DataLoader.GetWeapon(weaponID, selectedWeaponCategory);
            enhancementItemRow[i].gameObject.SetActive(weaponJson != null);
            if (weaponJson != null)
            {
                enhancementItemRow[i].SetID(i);
                if (weaponID == selectedWeaponID)
                {
                    enhancementItemRow[i].FocusWeapon();
                }
                else
                {
                    enhancementItemRow[i].UnselectWeapon();
                }
                // SetInfo runs after the focus, so a locked row is shrunk back.
                enhancementItemRow[i].SetInfo(weaponJson, DataCache.enhancementController.GetWeaponLevelObject(weaponID, selectedWeaponCategory),
                                              GunSpriteList.Instance.GetWeaponSprite(weaponID, selectedWeaponCategory));
            }
        }

        WeaponJson selectedWeapon = DataLoader.GetWeapon(selectedWeaponID, selectedWeaponCategory);
        if (selectedWeapon == null)
        {
            return;
        }
        WeaponLevel weaponLevel = DataCache.enhancementController.GetWeaponLevelObject(selectedWeaponID, selectedWeaponCategory);
        for (int i = 0; i < enhancementTabs.Length; i++)
        {
            EnhancementTab tab = enhancementTabs[i];
            if (selectedWeaponCategory == WeaponCategory.KNIFE)
            {
                bool isDamageTab = tab.type == EnhanceType.ENHANCE_DAMAGE;
                tab.gameObject.SetActive(isDamageTab);
                if (isDamageTab)
                {
                    tab.SetEnhancementInfo(0, weaponLevel, selectedWeapon);
                }
            }
            else
            {
                tab.gameObject.SetActive(true);
                tab.SetEnhancementInfo((int)tab.type, weaponLevel, selectedWeapon, selectedWeaponCategory);
            }
            tab.SelectTab(tab.type == selectedEnhanceTab);
        }
    }

    #region Buttons
    /// <summary>
    /// Handler of the stat tabs (the EnhanceType value).
    /// </summary>
    public void SelectEnhanceTab(int enhanceType)
    {
        selectedEnhanceTab = (EnhanceType)enhanceType;
        RefreshData();
    }

    /// <summary>
    /// Upgrade button: queues the selected stat of the selected weapon, paid in gold.
    /// </summary>
    public void Enhance()
    {
        ResponseCode responseCode = DataCache.enhancementController.TryEnhanceItem();
        if (responseCode == ResponseCode.SUCCESS)
        {
            GameManager.Instance.signalR.shopHub.EnhanceItem(selectedWeaponID, selectedWeaponCategory, selectedEnhanceTab);
        }
        else
        {
            enhancementDialog.ShowErrorDialog(responseCode);
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// Finish button: ends the selected stat's enhancement now, for gold by the time left.
    /// </summary>
    public void FinishNow()
    {
        ResponseCode responseCode = DataCache.enhancementController.TryFinishNowEnhanceItem();
        if (responseCode == ResponseCode.SUCCESS)
        {
            GameManager.Instance.signalR.shopHub.FinishEnhanceItem(selectedWeaponID, selectedWeaponCategory, selectedEnhanceTab);
        }
        else
        {
            enhancementDialog.ShowErrorDialog(responseCode);
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }
    #endregion

    #region Server replies
    // Replies are dictionaries with the code under "0", the player's gold under "15" and the
    // ENHANCEMENT data (levels and the enhancing queue) under "11", as UpdateEnhancingItem's.

    private void EnhanceItemCallback(string data)
    {
        HandleReply(data, false);
    }

    private void FinishEnhanceItemCallback(string data)
    {
        HandleReply(data, true);
    }

    /// <summary>
    /// ShopHub has already stored the new data when the code is OK.
    /// </summary>
    private void UpdateEnhancementCallback(string data)
    {
        RefreshData();
    }

    private void HandleReply(string data, bool isFinished)
    {
        try
        {
            Dictionary<string, string> reply = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
            if (ServiceResponse.convertToCode(reply["0"]) != ResponseCode.OK)
            {
                enhancementDialog.ShowErrorDialog(reply);
                return;
            }
            DataCache dataCache = GameManager.Instance.signalR.dataCache;
            dataCache.PLAYER.dollar = int.Parse(reply["15"]);
            HeaderMenu.SetMoney();
            dataCache.ENHANCEMENT = JsonConvert.DeserializeObject<ENHANCEMENT>(reply["11"]);
            DataCache.enhancementController.InitEnhancement();
            RefreshData();
            enhanceSuccessEffect.SetActive(isFinished);
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            enhancementDialog.ShowErrorDialog(ResponseCode.BAD_FORMAT_DATA);
        }
    }
    #endregion

    private static int GetIDOffset(WeaponCategory weaponCategory)
    {
        return weaponCategory == WeaponCategory.KNIFE ? 10000 : 0;
    }
}
