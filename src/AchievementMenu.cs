using UnityEngine;

/// <summary>
/// Screen of the Achievement scene; its notice dialog is the one BaseNoticeDialog.GetDialogByScene returns there.
/// </summary>
public class AchievementMenu : MonoBehaviour
{
    public AchievementDialog achievementDialog;

    private static AchievementMenu instance;

    public static AchievementMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<AchievementMenu>();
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
