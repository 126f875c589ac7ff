using UnityEngine;

/// <summary>
/// Screen of the DailyGift scene. It owns the gift tabs and refreshes the ones on show each frame
/// through ManualUpdate, and holds the dialog the tabs report to.
/// </summary>
public class GiftMenu : MonoBehaviour
{
    public OnlineGiftNoticeDialog giftDialog;

    public BaseGiftMenu[] giftMenus;

    private static GiftMenu instance;

    public static GiftMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GiftMenu>();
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
        // A tab that had to ask for the reward data shows a waiting dialog; the reply closes it.
        EventManager.Instance.AddListener(ActionType.GET_REWARD_DATA, GetRewardDataCallback, true);
    }

    void Update()
    {
        // Online time counts toward the next online-time gift.
        GameManager.Instance.signalR.dataCache.playerOnlineTime.Update();
        for (int i = 0; i < giftMenus.Length; i++)
        {
            if (giftMenus[i] != null && giftMenus[i].gameObject.activeInHierarchy)
            {
                giftMenus[i].ManualUpdate();
            }
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void GetRewardDataCallback(string data)
    {
        if (GameManager.Instance.signalR.dataCache.REWARD != null)
        {
            giftDialog.HideDialog();
        }
        else
        {
            // The reply could not be read: the dialog gets its confirm button back.
            giftDialog.ShowErrorDialog(ResponseCode.BAD_FORMAT_DATA);
        }
    }
}
