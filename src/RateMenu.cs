using UnityEngine;

/// <summary>
/// Asks the player to rate the game once a mission has been completed with three stars.
/// </summary>
public class RateMenu : MonoBehaviour
{
    /// <summary>
    /// Set by AchievementHub when a mission reaches three stars; cleared when the dialog opens.
    /// </summary>
    public static bool isCompleteMission3Star = false;

    public GameObject rateDialog;

    void Start()
    {
        if (isCompleteMission3Star)
        {
            isCompleteMission3Star = false;
            rateDialog.SetActive(true);
        }
    }
}
