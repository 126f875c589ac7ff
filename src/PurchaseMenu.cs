using System;
using System.Collections.Generic;
using System.Globalization;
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
    /// The reply has the code under "0", the player's silver and gold under "14" and "15" and the account's charged
    /// total (ACHIEVEMENT.money_charged) under "61", a key chosen here as no code names one.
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
            GameManager.Instance.signalR.dataCache.ACHIEVEMENT.money_charged = double.Parse(reply["61"], CultureInfo.InvariantCulture);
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
