/// <summary>
/// Analytics of the game: screens shown and events (category, action, count), reported through
/// AppsFlyer.
/// </summary>
public class TrackingManager
{
    #region Categories
    public const string PLAY_MODE = "PLAY_MODE";
    public const string WIN = "WIN";
    public const string LOSE = "LOSE";
    public const string SELECTED_CLASS = "SELECTED_CLASS";
    public const string WEAPON_USED = "WEAPON_USED";
    public const string FREE_GUN = "FREE_GUN";
    public const string AMMO_ZOMBIE = "AMMO_ZOMBIE";
    public const string RESPAWN_ZOMBIE = "RESPAWN_ZOMBIE";
    #endregion

    #region Actions
    public const string MULTIPLAYER = "MULTIPLAYER";
    public const string TRIAL_FREE_GUN = "TRIAL_FREE_GUN";
    public const string TRIAL_FREEGUN_UNLOCK = "TRIAL_FREEGUN_UNLOCK";
    public const string AMMO_ZOMBIE_BUY = "AMMO_ZOMBIE_BUY";
    public const string RESPAWN_ZOMBIE_BUY = "RESPAWN_ZOMBIE_BUY";
    #endregion

    private static bool isInitialized;

    public static void Init()
    {
        if (isInitialized)
        {
            return;
        }
        AppsFlyerUtils.Init();
        isInitialized = true;
    }

    public static void TrackScreen(string screenName)
    {
        AppsFlyerUtils.LogScreen(screenName);
    }

    /// <summary>
    /// Reports an event named "category:action" with the count as its value.
    /// </summary>
    public static void TrackEvent(string category, string action, long value)
    {
        AppsFlyer.trackEvent(category + ":" + action, value.ToString());
    }
}
