using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OnePF;
using UnityEngine;

/// <summary>
/// Screen of the PurchaseMenu scene; its notice dialog is the one BaseNoticeDialog.GetDialogByScene returns there.
/// A pack's buy button asks the store for it (billing is set up by the scene's OpenIABTest); a paid purchase is
/// sent to the server, which credits the pack.
/// </summary>
public class PurchaseMenu : MonoBehaviour
{
    public BaseNoticeDialog purchaseNoticeDialog;

    private static PurchaseMenu instance;

    public static PurchaseMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PurchaseMenu>();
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

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void OnEnable()
    {
        OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += PurchaseFailedEvent;
    }

    void OnDisable()
    {
        OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= PurchaseFailedEvent;
    }

    void Start()
    {
        EventManager.Instance.AddListener(ActionType.PURCHASE_IAP, PurchaseIAPCallback, true);
    }

    /// <summary>
    /// Handler of a pack's buy button, with the pack's store ID (OpenIABTest.GOLD_PACK_1, ...).
    /// </summary>
    public void BuyPack(string sku)
    {
        OpenIAB.purchaseProduct(sku);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    private void PurchaseSucceededEvent(Purchase purchase)
    {
        GameManager.Instance.signalR.shopHub.PurchaseIAP(JsonConvert.SerializeObject(purchase), DeviceUtils.GetMobileOS());
    }

    private void PurchaseFailedEvent(int errorCode, string error)
    {
        purchaseNoticeDialog.ShowDialog(_HeaderMenu_Mapping.Instance.dataHeaderInstance.buyFailed, DialogAction.STAY, true);
    }

    /// <summary>
    /// The reply has the code under "0" and the player's silver and gold under "14" and "15".
    /// </summary>
    private void PurchaseIAPCallback(string data)
    {
        try
        {
            Dictionary<string, string> reply = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
            if (ServiceResponse.convertToCode(reply["0"]) != ResponseCode.OK)
            {
                purchaseNoticeDialog.ShowErrorDialog(reply);
                return;
            }
            PLAYER player = GameManager.Instance.signalR.dataCache.PLAYER;
            player.coin = int.Parse(reply["14"]);
            player.dollar = int.Parse(reply["15"]);
            // The reply has no amount: the account is only marked as charged, so the first-purchase
            // offer turns to its claim now; the next log-in brings the charged total.
            ACHIEVEMENT achievement = GameManager.Instance.signalR.dataCache.ACHIEVEMENT;
            achievement.money_charged = Math.Max(achievement.money_charged, 1);
            HeaderMenu.SetMoney();
            purchaseNoticeDialog.ShowDialog(_HeaderMenu_Mapping.Instance.dataHeaderInstance.buySuccess, DialogAction.STAY, true);
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            purchaseNoticeDialog.ShowErrorDialog(ResponseCode.BAD_FORMAT_DATA);
        }
    }
}
