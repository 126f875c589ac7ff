using UnityEngine;

/// <summary>
/// Screen of the VIPMenu scene; its notice dialog is the one BaseNoticeDialog.GetDialogByScene returns there.
/// </summary>
public class VipMenu : MonoBehaviour
{
    public BaseNoticeDialog vipNoticeDialog;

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

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
