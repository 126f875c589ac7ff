using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen of the MainMenu scene: its notice dialog, the event panel, the chat and mail badges and
/// the stats of the selected soldier.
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
        // The event panel, with the events asked for at log-in, opens by itself on the first visit of a session.
        if (newEventPanel != null && GameManager.Instance != null && GameManager.Instance.shouldShowNewEventPanel)
        {
            GameManager.Instance.shouldShowNewEventPanel = false;
            newEventPanel.gameObject.SetActive(true);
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
}
