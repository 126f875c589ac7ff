using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen of the WaitingRoom scene: its notice dialog and the chat and mail badges that the
/// message menu updates while the player waits in a room.
/// </summary>
public class WaitingRoomMenu : MonoBehaviour
{
    public WaitingRoomNoticeDialog noticeDialog;

    public Image chatImage;
    public Image mailNotificationFrame;
    public Text mailNotificationUnreadNumber;

    private static WaitingRoomMenu instance;

    public static WaitingRoomMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<WaitingRoomMenu>();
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
}
