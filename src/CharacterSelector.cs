using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The soldier preview of the main menu and shop: the selected class and side (kept in statics so
/// other screens can choose them before loading), the soldier picture and the weapons it holds.
/// </summary>
public class CharacterSelector : MonoBehaviour
{
    /// <summary>
    /// The two sides the preview can show, as the SoldierTeam values they stand for, so the
    /// selected side compares with either name.
    /// </summary>
    public static class CharacterSide
    {
        public const SoldierTeam SWAT = SoldierTeam.SWAT;
        public const SoldierTeam TERRORIST = SoldierTeam.TERRORIST;
    }

    public static SoldierClass selectedSoldierClass = SoldierClass.MEDIC;
    public static SoldierTeam selectedCharacterSide = CharacterSide.SWAT;

    /// <summary>
    /// Soldier pictures indexed by SoldierClass, one list per side.
    /// </summary>
    public Sprite[] swatCharacter;
    public Sprite[] terroristCharacter;

    public Image character;
    public Image primaryWeapon;
    public Image secondaryWeapon;

    public SoldierStatInfo soldierStatInfo;

    /// <summary>
    /// Level and rank of each soldier, indexed by SoldierClass.
    /// </summary>
    public SoldierInfoRow[] soldierInfoRows;

    private static CharacterSelector instance;

    public static CharacterSelector Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<CharacterSelector>();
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
    /// The gun category a soldier class uses.
    /// </summary>
    public static WeaponCategory GetGunCategory(SoldierClass soldierClass)
    {
        switch (soldierClass)
        {
            case SoldierClass.SNIPER:
                return WeaponCategory.GUN_SNIPER;
            case SoldierClass.TANK:
                return WeaponCategory.GUN_TANK;
            case SoldierClass.COMMANDO:
                return WeaponCategory.GUN_COMMANDO;
            default:
                return WeaponCategory.GUN_MEDIC;
        }
    }

    /// <summary>
    /// The class a class gun belongs to; pistols and knives belong to no class, so they get
    /// otherClass.
    /// </summary>
    public static SoldierClass GetSoldierClass(WeaponCategory weaponCategory, SoldierClass otherClass)
    {
        switch (weaponCategory)
        {
            case WeaponCategory.GUN_MEDIC:
                return SoldierClass.MEDIC;
            case WeaponCategory.GUN_SNIPER:
                return SoldierClass.SNIPER;
            case WeaponCategory.GUN_TANK:
                return SoldierClass.TANK;
            case WeaponCategory.GUN_COMMANDO:
                return SoldierClass.COMMANDO;
            default:
                return otherClass;
        }
    }

    /// <summary>
    /// The category of a weapon in the primary slot of a class: a knife (ID 10000 or more) or the
    /// class's gun.
    /// </summary>
    public static WeaponCategory GetPrimaryCategory(int weaponID, SoldierClass soldierClass)
    {
        return weaponID >= 10000 ? WeaponCategory.KNIFE : GetGunCategory(soldierClass);
    }

    /// <summary>
    /// Redraws the preview from the cached soldier data: picture for class and side, the equipped
    /// weapons and the stats; an open shop redraws its rows for the class too.
    /// </summary>
    public void RefreshData()
    {
        Sprite[] characters = selectedCharacterSide == CharacterSide.SWAT ? swatCharacter : terroristCharacter;
        int classIndex = (int)selectedSoldierClass;
        if (characters != null && classIndex < characters.Length)
        {
            character.sprite = characters[classIndex];
        }

        if (GameManager.Instance.signalR != null && GameManager.Instance.signalR.dataCache.SOLDIER != null)
        {
            int primaryID = DataCache.soldierController.GetPrimaryWeaponID(selectedSoldierClass);
            int secondaryID = DataCache.soldierController.GetSecondaryWeaponID(selectedSoldierClass);
            SetWeaponSprite(primaryWeapon, primaryID, GetPrimaryCategory(primaryID, selectedSoldierClass));
            SetWeaponSprite(secondaryWeapon, secondaryID, WeaponCategory.PISTOL);

            if (soldierStatInfo != null)
            {
                soldierStatInfo.SetStatInfo(selectedSoldierClass);
            }
            for (int i = 0; soldierInfoRows != null && i < soldierInfoRows.Length; i++)
            {
                soldierInfoRows[i].SetInfo(DataCache.soldierController.GetSoldierEXP((SoldierClass)i));
            }
        }

        if (Shop.Instance != null)
        {
            Shop.Instance.RefreshData();
        }
    }

    /// <summary>
    /// Handler of the class buttons (the SoldierClass value): the class played, kept by the server and
    /// the cached player, is shown by the preview, the header and the shop.
    /// </summary>
    public void SelectSoldierClass(int soldierClass)
    {
        selectedSoldierClass = (SoldierClass)soldierClass;
        GameManager.Instance.signalR.dataCache.PLAYER.selected_class = soldierClass;
        GameManager.Instance.signalR.shopHub.SelectClass(selectedSoldierClass);
        if (HeaderMenu.Instance != null)
        {
            HeaderMenu.Instance.SetPlayerInfo(selectedSoldierClass);
        }
        RefreshData();
    }

    /// <summary>
    /// Puts a primary weapon (gun of the class or knife) in the soldier's hands on the preview
    /// only; nothing is equipped. RefreshData shows the equipped one again.
    /// </summary>
    public void TryEquipWeapon(int weaponID)
    {
        SetWeaponSprite(primaryWeapon, weaponID, GetPrimaryCategory(weaponID, selectedSoldierClass));
    }

    private void SetWeaponSprite(Image image, int weaponID, WeaponCategory category)
    {
        if (image != null && GunSpriteList.Instance != null)
        {
            image.sprite = GunSpriteList.Instance.GetWeaponSprite(weaponID, category);
        }
    }
}
