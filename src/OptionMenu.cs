using UnityEngine;

/// <summary>
/// Option panel of the battle screen; UIController hides it when the button layout editor opens.
/// </summary>
public class OptionMenu : MonoBehaviour
{
    public GameObject optionMenu;

    private static OptionMenu instance;

    public static OptionMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<OptionMenu>();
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
