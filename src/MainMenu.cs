using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Screen of the MainMenu scene: its notice dialog, the event panel, the chat and mail badges, the
/// stats of the selected soldier, the ways to the lobby and the missions, and the free gold, silver
/// and grenades for a watched video.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public BaseNoticeDialog mainMenuDialog;
    public NewEventsPanel newEventPanel;

    public Image chatImage;
    public Image mailNotificationFrame;
    public Text mailNotificationUnreadNumber;

    public SoldierStatInfo soldierStatInfo;

    private static MainMenu instance;

    public static MainMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MainMenu>();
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
        SetSoldierInfo();
        EventManager.Instance.AddListener(ActionType.VIDEO_ADS_VIEW_COMPLETED, VideoAdsViewCompleted, true);
        EventManager.Instance.AddListener(ActionType.VIDEO_ADS_FAILED_TO_LOAD, VideoAdsFailedToLoad, true);
        EventManager.Instance.AddListener(ActionType.VIEW_ADS_GET_GOLD, ViewAdsRewardCallback, true);
        EventManager.Instance.AddListener(ActionType.VIEW_ADS_GET_SILVER, ViewAdsRewardCallback, true);
        EventManager.Instance.AddListener(ActionType.VIEW_ADS_GET_GRENADE, ViewAdsRewardCallback, true);
        if (newEventPanel != null && GameManager.Instance != null)
        {
            // The first-purchase offer's button follows its show rule on every visit.
            FirstTimePurchase offer = newEventPanel.gameObject.GetComponentInChildren<FirstTimePurchase>(true);
            if (offer != null)
            {
                offer.firstTimePurchaseButton.SetActive(offer.CheckShowButton());
            }
            // The event panel, with the events asked for at log-in, opens by itself on the first visit of a session.
            // The events, the first-purchase rewards asked for with them and the combo pack asked for with its
            // event may come after this screen started: each reply opens it again.
            if (GameManager.Instance.shouldShowNewEventPanel)
            {
                GameManager.Instance.shouldShowNewEventPanel = false;
                ShowNewEventPanel(null);
                EventManager.Instance.AddListener(ActionType.GET_GAME_EVENT, ShowNewEventPanel, true);
                EventManager.Instance.AddListener(ActionType.GET_FIRST_TIME_PURCHASE_REWARD_DATA, ShowNewEventPanel, true);
                EventManager.Instance.AddListener(ActionType.GET_COMBO_PACK, ShowNewEventPanel, true);
            }
        }
    }

    /// <summary>
    /// Opens the event panel on the events that have come. The first-purchase offer, when shown, comes
    /// to the front by its login table, once: the profile keeps that it was shown.
    /// </summary>
    void ShowNewEventPanel(string data)
    {
        newEventPanel.gameObject.SetActive(true);
        newEventPanel.CheckShowEventPanel();
        FirstTimePurchase offer = newEventPanel.FirstTimePurchaseController;
        if (offer != null && offer.CheckAutoShowPanel())
        {
            ProfileManager.userProfile.isFirstTimePurchasePanelShown.Set(true);
            ProfileManager.SaveAll();
            newEventPanel.ShowPanel(GameEventType.FIRST_TIME_PURCHASE);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Redraws the stats of the soldier class chosen in the character selector, e.g. after a
    /// reward changed its experience.
    /// </summary>
    public void SetSoldierInfo()
    {
        if (soldierStatInfo != null)
        {
            soldierStatInfo.SetStatInfo(CharacterSelector.selectedSoldierClass);
        }
    }

    #region Buttons
    /// <summary>
    /// Joins the server's lobby, as the waiting room's way back does, and opens it.
    /// </summary>
    public void MultiplayerOnClick()
    {
        MenuSoundManager.Instance.PlayButtonPress();
        GameManager.Instance.signalR.roomHub.JoinLobby();
        ServiceUtils.LoadLargeScene("Lobby");
    }

    public void MissionOnClick()
    {
        MenuSoundManager.Instance.PlayButtonPress();
        SceneManager.LoadScene("Mission");
    }
    #endregion

    #region Free rewards
    public void FreeGoldOnClick()
    {
        MenuSoundManager.Instance.PlayButtonPress();
        AdsController.ShowRewardBasedVideo(ViewAdsReward.GOLD);
    }

    public void FreeSilverOnClick()
    {
        MenuSoundManager.Instance.PlayButtonPress();
        AdsController.ShowRewardBasedVideo(ViewAdsReward.SILVER);
    }

    public void FreeGrenadeOnClick()
    {
        MenuSoundManager.Instance.PlayButtonPress();
        AdsController.ShowRewardBasedVideo(ViewAdsReward.GRENADE);
    }

    /// <summary>
    /// The video of a free button was watched: its reward is claimed from the server.
    /// </summary>
    public void VideoAdsViewCompleted(string data)
    {
        switch (AdsController.viewAdsRewardType)
        {
            case ViewAdsReward.GOLD:
                GameManager.Instance.signalR.shopHub.ViewAdsGetGold();
                break;
            case ViewAdsReward.SILVER:
                GameManager.Instance.signalR.shopHub.ViewAdsGetSilver();
                break;
            case ViewAdsReward.GRENADE:
                GameManager.Instance.signalR.shopHub.ViewAdsGetGrenade();
                break;
        }
    }

    /// <summary>
    /// No video for a free button; the event panel's trial gun leaves for the Shop without one.
    /// </summary>
    public void VideoAdsFailedToLoad(string data)
    {
        switch (AdsController.viewAdsRewardType)
        {
            case ViewAdsReward.GOLD:
            case ViewAdsReward.SILVER:
            case ViewAdsReward.GRENADE:
                mainMenuDialog.ShowDialog(MainMenu_Mapping.Instance.dataLanguage.noVideo, DialogAction.STAY, true);
                break;
        }
    }

    /// <summary>
    /// No code fixes this reply's format; chosen as the gifts' and the shop's: the code under "0"
    /// and what the video paid, the gold won under "15", the silver won under "14", or the type of
    /// the one grenade won under "42".
    /// </summary>
    public void ViewAdsRewardCallback(string data)
    {
        Dictionary<string, string> reply = ServiceResponse.ReadReply(data, mainMenuDialog);
        if (reply == null)
        {
            return;
        }
        PLAYER player = GameManager.Instance.signalR.dataCache.PLAYER;
        string value;
        if (reply.TryGetValue("15", out value))
        {
            player.dollar += int.Parse(value);
        }
        if (reply.TryGetValue("14", out value))
        {
            player.coin += int.Parse(value);
        }
        if (reply.TryGetValue("42", out value))
        {
            DataCache.inventoryController.AddGrenade((GrenadeType)int.Parse(value));
        }
        HeaderMenu.SetMoney();
    }
    #endregion
}
