using UnityEngine;

/// <summary>
/// Customer care links of the login screen. The store id is set in the inspector.
/// </summary>
public class CustomerCareController : MonoBehaviour
{
    private static CustomerCareController instance;

    public string idGameAndroid;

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

    /// <summary>
    /// Opens the store page set on the scene's controller, the same market link as the more-game
    /// items; nothing opens when no controller or id is set.
    /// </summary>
    public static void OpenMoreGameURL()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<CustomerCareController>();
        }
        if (instance != null && !string.IsNullOrEmpty(instance.idGameAndroid))
        {
            Application.OpenURL(string.Format("market://details?id={0}", instance.idGameAndroid));
        }
    }
}
