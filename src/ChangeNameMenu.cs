using UnityEngine;

/// <summary>
/// Screen of the ChangeName scene; its notice dialog is the one BaseNoticeDialog.GetDialogByScene returns there.
/// </summary>
public class ChangeNameMenu : MonoBehaviour
{
    public BaseNoticeDialog changeNameMenuDialog;

    private static ChangeNameMenu instance;

    public static ChangeNameMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ChangeNameMenu>();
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
