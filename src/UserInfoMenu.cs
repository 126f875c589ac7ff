using UnityEngine;

/// <summary>
/// Screen of the UserInfo scene; its notice dialog is the one BaseNoticeDialog.GetDialogByScene returns there.
/// </summary>
public class UserInfoMenu : MonoBehaviour
{
    public UserInfoDialog userInfoDialog;

    private static UserInfoMenu instance;

    public static UserInfoMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UserInfoMenu>();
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
