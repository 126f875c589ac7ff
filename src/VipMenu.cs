using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen of the VIPMenu scene; its notice dialog is the one BaseNoticeDialog.GetDialogByScene returns there.
/// The silver and gold panels each buy their 30 days of membership; a silver member sees the gold upgrade panel
/// instead of the gold one. The remaining time counts down from the last purchase.
/// </summary>
public class VipMenu : MonoBehaviour
{
    /// <summary>
    /// A membership lasts 30 days from its purchase (the panels' duration text).
    /// </summary>
    private const int VIP_DAYS = 30;

    public BaseNoticeDialog vipNoticeDialog;

    public GameObject goldPanel;
    public GameObject goldUpgradePanel;
    public Text remainingTime;

    private static VipMenu instance;

    public static VipMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<VipMenu>();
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
        EventManager.Instance.AddListener(ActionType.BUY_VIP, BuyVipCallback, true);
        SetVipInfo();
    }

    /// <summary>
    /// A player who never bought, or whose membership is over, sees 00:00:00.
    /// </summary>
    void Update()
    {
        PLAYER player = GameManager.Instance.signalR.dataCache.PLAYER;
        remainingTime.text = TimeUtils.FormatTime(player.last_buy_vip + VIP_DAYS * TimeUtils.secondsPerDay - TimeUtils.GetCurrentTimeInSecond());
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    #region Buttons
    /// <summary>
    /// Handler of a panel's Purchase button, with the panel's level (Vip: 1 silver, 2 gold).
    /// </summary>
    public void PurchaseOnClick(int vip)
    {
        GameManager.Instance.signalR.playerHub.BuyVIP((Vip)vip);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public void UpgradeOnClick()
    {
        PurchaseOnClick((int)Vip.GOLD);
    }
    #endregion

    private void SetVipInfo()
    {
        bool isSilver = GameManager.Instance.signalR.dataCache.PLAYER.vip_level == (int)Vip.SILVER;
        goldPanel.SetActive(!isSilver);
        goldUpgradePanel.SetActive(isSilver);
    }

    /// <summary>
    /// No code fixes this reply; it is read like a mail reward's: the code under "0" and the player as the server
    /// now keeps it (level, time of purchase, money) under "2".
    /// </summary>
    private void BuyVipCallback(string data)
    {
        Dictionary<string, string> reply = ServiceResponse.ReadReply(data, vipNoticeDialog);
        if (reply != null)
        {
            GameManager.Instance.signalR.dataCache.PLAYER = JsonConvert.DeserializeObject<PLAYER>(reply["2"]);
            SetVipInfo();
            HeaderMenu.SetMoney();
        }
    }
}
