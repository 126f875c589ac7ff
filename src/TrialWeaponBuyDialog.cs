/*
 * Offers to buy a trial weapon with gold or silver, either when the trial has run out or when the
 * player tries to enhance a trial weapon. Open stores the item and the cause, then shows sale
 * prices and a message built for that cause. CloseOnClick, for an expired trial only, resets the
 * weapon locally and on the server. The buy buttons send the purchase and close the dialog at
 * once; the server result arrives in BuyWeaponCallback, which updates the paid currency and adds
 * the weapon to the inventory.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrialWeaponBuyDialog : MonoBehaviour
{
    public GameObject dialog;
    public Image weaponImage;
    public Text goldPrice;
    public Text silverPrice;
    public Text message;

    private InventoryItem inventoryItem;
    private OpenCause openCause;

    private void Start()
    {
        // The buy listener is registered only when no Shop instance exists, so in a scene with one
        // this dialog adds no handler of its own.
        if (Shop.Instance == null)
        {
            EventManager.Instance.AddListener(ActionType.BUY_WEAPON, BuyWeaponCallback, true);
        }
    }

    public void Open(InventoryItem item, OpenCause cause)
    {
        // Without the sprite list, the dialog neither stores the item nor opens.
        if (GunSpriteList.Instance != null)
        {
            inventoryItem = item;
            openCause = cause;
            weaponImage.sprite = GunSpriteList.Instance.GetWeaponSprite(inventoryItem.weaponID, inventoryItem.weaponCategory);
            WeaponJson weaponData = DataLoader.GetWeapon(inventoryItem.weaponID, inventoryItem.weaponCategory);

            // The gold label shows the weapon's dollar price and the silver label its coin price,
            // each passed through GetSalePrice for the weapon sale event.
            int goldSalePrice = DataCache.eventController.GetSalePrice(GameEventType.WEAPON_SALE, weaponData.DOLLAR_PRICE);
            int silverSalePrice = DataCache.eventController.GetSalePrice(GameEventType.WEAPON_SALE, weaponData.COIN_PRICE);
            goldPrice.text = goldSalePrice.ToString();
            silverPrice.text = silverSalePrice.ToString();
            message.text = GetMessage(weaponData.NAME);
            dialog.SetActive(true);
        }
    }

    public void CloseOnClick()
    {
        // Closing after a trial expiry is the decline path. The weapon is reset in the local
        // inventory, the character selector is redrawn when present, and the server is told.
        if (openCause == OpenCause.TRIAL_EXPIRED)
        {
            DataCache.inventoryController.ResetWeapon(inventoryItem.weaponID, inventoryItem.weaponCategory, inventoryItem.ownerSoldierClass);
            if (CharacterSelector.Instance != null)
            {
                CharacterSelector.Instance.RefreshData();
            }
            GameManager.Instance.signalR.shopHub.ResetWeapon();
        }
        dialog.SetActive(false);
        MenuSoundManager.Instance.PlayButtonPress();
    }
    public void BuyByGoldOnClick()
    {
        // The third argument picks the currency: 0 here for gold, 1 for the silver button. The
        // dialog closes without waiting for the result.
        GameManager.Instance.signalR.shopHub.BuyWeapon(inventoryItem.weaponID, inventoryItem.weaponCategory, 0, inventoryItem.ownerSoldierClass, 0);
        TrackingManager.TrackEvent(TrackingManager.FREE_GUN, TrackingManager.TRIAL_FREEGUN_UNLOCK, 1);
        dialog.SetActive(false);
        MenuSoundManager.Instance.PlayButtonPress();
    }
    public void BuyBySilverOnClick()
    {
        GameManager.Instance.signalR.shopHub.BuyWeapon(inventoryItem.weaponID, inventoryItem.weaponCategory, 1, inventoryItem.ownerSoldierClass, 0);
        TrackingManager.TrackEvent(TrackingManager.FREE_GUN, TrackingManager.TRIAL_FREEGUN_UNLOCK, 1);
        dialog.SetActive(false);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    private string GetMessage(string weaponName)
    {
        string result = string.Empty;
        switch (openCause)
        {
            case OpenCause.TRIAL_EXPIRED:
                // Built from localized fragments around the weapon name with no spaces added; any
                // other cause gives an empty message.
                result = _HeaderMenu_Mapping.Instance.dataHeaderInstance.trialPeriod + weaponName + _HeaderMenu_Mapping.Instance.dataHeaderInstance.expired;
                break;
            case OpenCause.TRIAL_ENHANCE:
                result = _HeaderMenu_Mapping.Instance.dataHeaderInstance.trialWeapon + weaponName + _HeaderMenu_Mapping.Instance.dataHeaderInstance.cannotUpgrade;
                break;
            default:
                break;
        }
        return result;
    }

    private void BuyWeaponCallback(string data)
    {
        try
        {
            if (data != null)
            {
                // Key "0" holds the response code; keys "40" and "41" hold the weapon id and
                // category.
                Dictionary<string, string> rs = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
                if (ServiceResponse.convertToCode(rs["0"]) == ResponseCode.OK)
                {
                    BaseNoticeDialog notice = BaseNoticeDialog.GetDialogByScene();
                    if (notice != null)
                    {
                        notice.ShowDialog(_HeaderMenu_Mapping.Instance.dataHeaderInstance.buySuccess, DialogAction.STAY, true);
                        notice.autoClose = true;
                    }

                    // Key "45" equal to "1" marks a silver payment, whose new coin balance is in
                    // key "14"; otherwise the dollar balance in key "15" is applied.
                    if (rs["45"] == "1")
                    {
                        GameManager.Instance.signalR.dataCache.PLAYER.coin = int.Parse(rs["14"]);
                    }
                    else
                    {
                        GameManager.Instance.signalR.dataCache.PLAYER.dollar = int.Parse(rs["15"]);
                    }
                    HeaderMenu.SetMoney();
                    int weaponId = int.Parse(rs["40"]);
                    WeaponCategory cat = (WeaponCategory)(int.Parse(rs["41"]));
                    DataCache.inventoryController.AddWeapon(cat, weaponId);
                }
                else
                {
                    BaseNoticeDialog notice = BaseNoticeDialog.GetDialogByScene();
                    if (notice != null)
                    {
                        notice.ShowErrorDialog(rs);
                    }
                }
            }
            else
            {
                BaseNoticeDialog notice = BaseNoticeDialog.GetDialogByScene();
                if (notice != null)
                {
                    notice.ShowDialog(_HeaderMenu_Mapping.Instance.dataHeaderInstance.buyFailed, DialogAction.STAY, true);
                }
            }
        }
        catch (Exception ex)
        {
            // A missing key or a failed parse lands here and shows the same buy-failed message as
            // a null reply.
            BaseNoticeDialog notice = BaseNoticeDialog.GetDialogByScene();
            if (notice != null)
            {
                notice.ShowDialog(_HeaderMenu_Mapping.Instance.dataHeaderInstance.buyFailed, DialogAction.STAY, true);
            }
            Debug.Log(ex);
        }
    }
}
