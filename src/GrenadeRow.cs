/*
 * Shop row for one grenade type. It fills its labels from counts and prices, checks a purchase
 * locally, and only then asks the server, through the shop hub, to buy or equip. TryBuyGrenade
 * gates both buy buttons: only a SUCCESS result reaches the hub, and any other result opens an
 * error dialog or a top-up dialog instead. Displayed prices and checked prices both go through
 * GetGrenadeCost, so an active grenade sale changes them together. Every button handler ends by
 * playing the press sound, whatever the outcome.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GrenadeRow : WeaponRow {
    public Text number;
    /// <summary>
    /// Selects the localized name in SetInfo, the inventory count and costs in TryBuyGrenade, and
    /// the item sent in each hub call.
    /// </summary>
    public GrenadeType grenadeType;

    public override void BuyByCoin()
    {
        ResponseCode responseCode = TryBuyGrenade(grenadeType, true);
        if (responseCode.Equals(ResponseCode.SUCCESS))
        {
            // The second argument follows the currency: 1 here for coin, 0 in BuyByDollar. The
            // pending dialog passes false as its last argument, while the failure dialogs below
            // pass true.
            GameManager.Instance.signalR.shopHub.BuyGrenade(grenadeType, 1);
            Shop.Instance.shopDialog.ShowDialog(Shop_Mapping.Instance.dataLanguage.buying + grenadeType.ToString() + "...", DialogAction.STAY, false);
        }
        else if (responseCode.Equals(ResponseCode.NOT_ENOUGH_COIN))
        {
            // A coin shortfall offers the top-up action instead of a plain message.
            Shop.Instance.shopDialog.ShowDialog(Shop_Mapping.Instance.dataLanguage.notEnoughSilver, DialogAction.CHARGE_MONEY, true);
        }
        else
        {
            // Any other code, such as MAX_GRENADE_REACHED, is turned into text by ServiceResponse.
            string message = ServiceResponse.getResponseErrorMessage(responseCode);
            Shop.Instance.shopDialog.ShowDialog(message, DialogAction.STAY, true);
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public override void BuyByDollar()
    {
        ResponseCode responseCode = TryBuyGrenade(grenadeType, false);
        if (responseCode.Equals(ResponseCode.SUCCESS))
        {
            // 0 marks a dollar purchase, where BuyByCoin sends 1.
            GameManager.Instance.signalR.shopHub.BuyGrenade(grenadeType, 0);
            Shop.Instance.shopDialog.ShowDialog(Shop_Mapping.Instance.dataLanguage.buying + grenadeType.ToString() + "...", DialogAction.STAY, false);
        }
        else if (responseCode.Equals(ResponseCode.NOT_ENOUGH_DOLLAR))
        {
            Shop.Instance.shopDialog.ShowDialog(Shop_Mapping.Instance.dataLanguage.notEnoughGold, DialogAction.CHARGE_MONEY, true);
        }
        else
        {
            string message = ServiceResponse.getResponseErrorMessage(responseCode);
            Shop.Instance.shopDialog.ShowDialog(message, DialogAction.STAY, true);
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public override void Equip()
    {
        // Equipping runs no local check, and the dialog opens before the hub call is made.
        Shop.Instance.shopDialog.ShowDialog(Shop_Mapping.Instance.dataLanguage.equipping + grenadeType.ToString() + "...", DialogAction.STAY, false);
        GameManager.Instance.signalR.shopHub.EquipGrenade(grenadeType);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public override void TryWeapon()
    {
        
    }

    public override void Enhance()
    {
    }

    public override void SetStatus()
    {
    }

    public void SetInfo(int numberGrenade, int coin, int dollar, bool isEquip = false)
    {
        switch (grenadeType)
        {
            case GrenadeType.EXPLOSIVE:
                // A grenade type outside these three cases leaves weaponName as it was.
                weaponName.text = DataLoader.generalLanguage.grenadeName.explosive;
                break;
            case GrenadeType.FLASH_BANG:
                weaponName.text = DataLoader.generalLanguage.grenadeName.flash;
                break;
            case GrenadeType.SMOKE:
                weaponName.text = DataLoader.generalLanguage.grenadeName.smoke;
                break;
        }

        number.text = numberGrenade.ToString();
        // Both prices pass through the sale lookup, so a coin argument of 100 shows whatever
        // GetSalePrice returns for 100 under GRENADE_SALE.
        coinPrice.text = GetGrenadeCost(coin).ToString();
        dollarPrice.text = GetGrenadeCost(dollar).ToString();
        // With none owned the equip button is hidden, so only rows holding at least one grenade
        // can be equipped.
        if (numberGrenade <= 0)
        {
            equipButton.gameObject.SetActive(false);
        }
        else
        {
            equipButton.gameObject.SetActive(true);
            equipButton.interactable = true;
        }
    }

    public void SetEquip(bool isEquip)
    {
        if (isEquip)
        {
            equipButton.interactable = false;
            equipText.text = Shop_Mapping.Instance.dataLanguage.equippedLabel;
        }
        else
        {
            equipButton.interactable = true;
            equipText.text = Shop_Mapping.Instance.dataLanguage.equipLabel;
        }
        // A non-null event result means a grenade sale is running, and the status frame then shows
        // the sale label.
        if (DataCache.eventController.IsInEventTime(GameEventType.GRENADE_SALE) != null)
        {
            statusFrame.gameObject.SetActive(true);
            statusText.text = Shop_Mapping.Instance.dataLanguage.saleLabel;
        }
        else
        {
            statusFrame.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks run in order: the stack cap first, then only the chosen currency. A capped player
    /// gets MAX_GRENADE_REACHED even when short of funds.
    /// </summary>
    protected ResponseCode TryBuyGrenade(GrenadeType grenadeType, bool buyUsingCoin)
    {
        int costOfCoinPerItem = 0, costOfDollarPerItem = 0;
        int currentNumber = 0;
        switch (grenadeType)
        {
            case GrenadeType.EXPLOSIVE:
                costOfCoinPerItem = 100;
                costOfDollarPerItem = 1;
                currentNumber = GameManager.Instance.signalR.dataCache.INVENTORY.grenade_explosive;
                break;
            case GrenadeType.FLASH_BANG:
                costOfCoinPerItem = 100;
                costOfDollarPerItem = 1;
                currentNumber = GameManager.Instance.signalR.dataCache.INVENTORY.grenade_flashbang;
                break;
            case GrenadeType.SMOKE:
                costOfCoinPerItem = 100;
                costOfDollarPerItem = 1;
                currentNumber = GameManager.Instance.signalR.dataCache.INVENTORY.grenade_smoke;
                break;
        }

        // Holding 100 of this type is the limit, and at 100 or more no purchase is attempted.
        if(currentNumber >= 100)
        {
            return ResponseCode.MAX_GRENADE_REACHED;
        }

        PLAYER player = GameManager.Instance.signalR.dataCache.PLAYER;

        if (buyUsingCoin)
        {
            // The base cost of one grenade (100 coin or 1 dollar) is compared after the sale
            // adjustment, and only a single unit is checked.
            if (player.coin < GetGrenadeCost(costOfCoinPerItem))
                return ResponseCode.NOT_ENOUGH_COIN;
        }
        else
        {
            if (player.dollar < GetGrenadeCost(costOfDollarPerItem))
                return ResponseCode.NOT_ENOUGH_DOLLAR;
        }

        return ResponseCode.SUCCESS;
    }

    /// <summary>
    /// Delegates to the event controller, so the row's price text and the purchase check share one
    /// sale rule.
    /// </summary>
    public int GetGrenadeCost(int currentCost)
    {
        return DataCache.eventController.GetSalePrice(GameEventType.GRENADE_SALE, currentCost);
    }
}
