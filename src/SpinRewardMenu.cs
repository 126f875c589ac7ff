using UnityEngine;

/// <summary>
/// Screen of the SpinReward scene; its notice dialog is the one BaseNoticeDialog.GetDialogByScene returns there.
/// </summary>
public class SpinRewardMenu : MonoBehaviour
{
    public BaseNoticeDialog spinRewardDialog;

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

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
