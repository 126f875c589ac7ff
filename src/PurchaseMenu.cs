using UnityEngine;

/// <summary>
/// Screen of the PurchaseMenu scene; its notice dialog is the one BaseNoticeDialog.GetDialogByScene returns there.
/// </summary>
public class PurchaseMenu : MonoBehaviour
{
    public BaseNoticeDialog purchaseNoticeDialog;

    private static PurchaseMenu instance;

    public static PurchaseMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PurchaseMenu>();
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
