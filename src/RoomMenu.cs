using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen of the Lobby scene (the room list): its notice dialog, the chat and mail badges, and
/// the quick play that another screen can ask for before loading the lobby.
/// </summary>
public class RoomMenu : MonoBehaviour
{
    /// <summary>
    /// Set before loading the Lobby to join a game at once; read and cleared when the lobby starts.
    /// </summary>
    public static bool isAutoQuickPlay = false;

    public BaseNoticeDialog noticeDialog;

    public Image chatImage;
    public Image mailNotificationFrame;
    public Text mailNotificationUnreadNumber;

    private static RoomMenu instance;

    public static RoomMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<RoomMenu>();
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
        if (isAutoQuickPlay)
        {
            isAutoQuickPlay = false;
            if (GameManager.Instance != null && GameManager.Instance.signalR != null)
            {
                GameManager.Instance.signalR.roomHub.QuickPlay();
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
}
