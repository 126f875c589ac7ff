using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen of the SpinReward scene; its notice dialog is the one BaseNoticeDialog.GetDialogByScene returns there.
/// The free spin opens when the server answers CanSpin; "Spin now" spins again after a watched rewarded video.
/// </summary>
public class SpinRewardMenu : MonoBehaviour
{
    public BaseNoticeDialog spinRewardDialog;

    public Button freeSpinButton;
    public Text coinTxt;
    public Text dollarTxt;
    /// <summary>
    /// The lucky wheel's slots in the order of the scene's wheel; a spin's reply is the index of the one it stops on.
    /// </summary>
    public WheelSlot[] wheelSlots;

    private static SpinRewardMenu instance;

    public static SpinRewardMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SpinRewardMenu>();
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
        EventManager.Instance.AddListener(ActionType.CAN_SPIN, CanSpinCallback, true);
        EventManager.Instance.AddListener(ActionType.SPIN_REWARD, SpinCallback, true);
        EventManager.Instance.AddListener(ActionType.SPIN_BY_VIEW_VIDEO, SpinByViewVideoCallback, true);
        EventManager.Instance.AddListener(ActionType.VIDEO_ADS_VIEW_COMPLETED, VideoAdsViewCompleted, true);
        EventManager.Instance.AddListener(ActionType.VIDEO_ADS_FAILED_TO_LOAD, VideoAdsFailedToLoad, true);

        freeSpinButton.interactable = false;
        GameManager.Instance.signalR.rewardHub.CanSpin();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    #region Buttons
    public void FreeSpinOnClick()
    {
        GameManager.Instance.signalR.rewardHub.Spin();
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public void SpinNowOnClick()
    {
        AdsController.ShowRewardBasedVideo(ViewAdsReward.SPIN);
        MenuSoundManager.Instance.PlayButtonPress();
    }
    #endregion

    #region Replies
    public void VideoAdsViewCompleted(string data)
    {
        if (AdsController.viewAdsRewardType == ViewAdsReward.SPIN)
        {
            GameManager.Instance.signalR.rewardHub.SpinByViewVideo();
        }
    }

    public void VideoAdsFailedToLoad(string data)
    {
        spinRewardDialog.ShowDialog(SpinReward_Mapping.Instance.dataLanguage.noVideo, DialogAction.STAY, true);
    }

    /// <summary>
    /// The reply format is chosen here, as no code fixes it: the server's answer is a bool, true while a
    /// free spin is open.
    /// </summary>
    private void CanSpinCallback(string data)
    {
        freeSpinButton.interactable = data == bool.TrueString;
    }

    /// <summary>
    /// The free spin is used: it closes until CanSpin opens it again, and the gift count sees it spent.
    /// </summary>
    private void SpinCallback(string data)
    {
        ReceiveReward(data);
        freeSpinButton.interactable = false;
        GameManager.Instance.signalR.dataCache.REWARD.last_spin = TimeUtils.GetCurrentTimeInSecond();
    }

    private void SpinByViewVideoCallback(string data)
    {
        ReceiveReward(data);
    }

    /// <summary>
    /// Both spins answer alike (RewardHub.SpinCallback): the index of the wheel's slot where the spin stops,
    /// whose reward is credited and shown.
    /// </summary>
    private void ReceiveReward(string data)
    {
        WheelSlot slot = wheelSlots[int.Parse(data)];
        GameManager.Instance.signalR.dataCache.PLAYER.dollar += slot.gold;
        GameManager.Instance.signalR.dataCache.PLAYER.coin += slot.silver;
        HeaderMenu.SetMoney();

        coinTxt.text = slot.silver > 0 ? "+" + slot.silver : string.Empty;
        dollarTxt.text = slot.gold > 0 ? "+" + slot.gold : string.Empty;
    }
    #endregion
}
