using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the shop rows (GunRow, KnifeRow, GrenadeRow): the row's buttons, labels and prices,
/// the local checks made before a purchase or equip is sent to the server, and which buttons show
/// for the weapon's equip state.
/// </summary>
public abstract class WeaponRow : MonoBehaviour
{
    public Text weaponName;
    public Image weaponIcon;
    public Image weaponShadow;
    public Image[] weaponRank;
    public Text effectDesc;

    public Button buyByCoinButton;
    public Button buyByDollarButton;
    public Text coinPrice;
    public Text dollarPrice;

    public Button equipButton;
    public Text equipText;
    public Button enhanceButton;

    public Image statusFrame;
    public Text statusText;

    public GameObject lockPanel;
    public Text unlockText;

    public Color upStatColor = new Color32(0, 255, 0, 255);
    public Color downStatColor = new Color32(255, 0, 0, 255);

    /// <summary>
    /// NONE: not owned, NOT_EQUIPPED: owned, EQUIPPED: owned and in use by the selected soldier.
    /// Set through SetEquipState before the row's SetInfo.
    /// </summary>
    [HideInInspector]
    public WeaponEquipState equipState = WeaponEquipState.NONE;

    public abstract void BuyByCoin();
    public abstract void BuyByDollar();
    public abstract void Equip();
    public abstract void TryWeapon();
    public abstract void Enhance();
    public abstract void SetStatus();

    /// <summary>
    /// Shows the buttons for the state: the buy buttons and status label for a weapon not owned,
    /// equip and enhance for an owned one, with equip disabled when it is already equipped. SetInfo
    /// then adjusts them for the level lock and SetStatus for events.
    /// </summary>
    public void SetEquipState(WeaponEquipState state)
    {
        equipState = state;
        bool isOwned = state != WeaponEquipState.NONE;

        buyByCoinButton.gameObject.SetActive(!isOwned);
        buyByDollarButton.gameObject.SetActive(!isOwned);
        buyByCoinButton.interactable = !isOwned;
        buyByDollarButton.interactable = !isOwned;
        statusFrame.gameObject.SetActive(!isOwned);

        equipButton.gameObject.SetActive(isOwned);
        equipButton.interactable = state == WeaponEquipState.NOT_EQUIPPED;
        if (equipText != null)
        {
            equipText.text = state == WeaponEquipState.EQUIPPED ? Shop_Mapping.Instance.dataLanguage.equippedLabel : Shop_Mapping.Instance.dataLanguage.equipLabel;
        }
        enhanceButton.gameObject.SetActive(isOwned);
        ActivateLockPanel(false);
    }

    public void ActivateLockPanel(bool isActive)
    {
        lockPanel.SetActive(isActive);
    }

    /// <summary>
    /// Shows both prices with the weapon sale applied, as TryBuyWeapon checks them.
    /// </summary>
    public void SetPrice(WeaponJson weaponJson)
    {
        coinPrice.text = GetWeaponCost(weaponJson.COIN_PRICE).ToString();
        dollarPrice.text = GetWeaponCost(weaponJson.DOLLAR_PRICE).ToString();
    }

    public int GetWeaponCost(int currentCost)
    {
        return DataCache.eventController.GetSalePrice(GameEventType.WEAPON_SALE, currentCost);
    }

    /// <summary>
    /// Client-side check before a purchase is sent; the server checks again. buyUsingCoin picks
    /// silver (coin) over gold (dollar).
    /// </summary>
    protected ResponseCode TryBuyWeapon(int weaponID, WeaponCategory weaponCategory, bool buyUsingCoin)
    {
        PLAYER player = GameManager.Instance.signalR.dataCache.PLAYER;
        if (player == null)
        {
            return ResponseCode.PLAYER_NULL;
        }

        WeaponJson weaponJson = DataLoader.GetWeapon(weaponID, weaponCategory);
        if (weaponJson == null)
        {
            return ResponseCode.BAD_FORMAT_DATA;
        }

        if (buyUsingCoin)
        {
            if (player.coin < GetWeaponCost(weaponJson.COIN_PRICE))
                return ResponseCode.NOT_ENOUGH_COIN;
        }
        else
        {
            if (player.dollar < GetWeaponCost(weaponJson.DOLLAR_PRICE))
                return ResponseCode.NOT_ENOUGH_DOLLAR;
        }

        return ResponseCode.SUCCESS;
    }

    /// <summary>
    /// A weapon can be equipped when it is owned or free in a running event.
    /// </summary>
    protected ResponseCode TryEquip(int weaponID, WeaponCategory weaponCategory)
    {
        if (GameManager.Instance.signalR.dataCache.PLAYER == null)
        {
            return ResponseCode.PLAYER_NULL;
        }

        if (!DataCache.inventoryController.HaveWeapon(weaponCategory, weaponID) && !DataCache.eventController.IsFreeWeapon(weaponCategory, weaponID))
        {
            return ResponseCode.UNKNOWN_ERROR;
        }

        return ResponseCode.SUCCESS;
    }
}
