using com.dev.util;
using UnityEngine;

/// <summary>
/// Keeps the player's profile and settings in PlayerPrefs, each value encrypted with the
/// profile's password. Init loads them once per run; later Init calls (each battle scene makes
/// one) keep the profile already in memory, so changes made since the start are not lost.
/// </summary>
public class ProfileManager
{
    public static UserProfile userProfile;
    public static SettingProfile settingProfile;

    private static string profileKey;
    private static SecurityHelper.DataEncryption encryption;

    static bool IsInitialized
    {
        get { return userProfile != null; }
    }

    /// <summary>
    /// Loads the profile saved under the given user and password, the first time only, and counts
    /// this start in todayLoginTimes (starting again from 1 on a new day).
    /// </summary>
    public static void Init(string user, string password)
    {
        if (IsInitialized)
        {
            return;
        }

        profileKey = user;
        encryption = new SecurityHelper.DataEncryption(password, user);

        userProfile = new UserProfile();
        settingProfile = new SettingProfile();
        userProfile.Load(profileKey, encryption);
        settingProfile.Load(profileKey, encryption);

        int today = TimeUtils.GetTodayMidnightTimeInSecond();
        if ((int)userProfile.loginDay != today)
        {
            userProfile.loginDay.Set(today);
            userProfile.todayLoginTimes.Set(0);
        }
        userProfile.todayLoginTimes.Set((int)userProfile.todayLoginTimes + 1);
        SaveAll();
    }

    /// <summary>
    /// Writes the whole profile and settings to PlayerPrefs and flushes them to disk.
    /// </summary>
    public static void SaveAll()
    {
        if (!IsInitialized)
        {
            return;
        }
        userProfile.Save(profileKey, encryption);
        settingProfile.Save(profileKey, encryption);
        PlayerPrefs.Save();
    }
}
