using com.dev.util;

/// <summary>
/// What the game remembers about the player on this device.
/// </summary>
public class UserProfile
{
    public ProfileData<string> userName = new ProfileData<string>("userName", string.Empty);
    /// <summary>
    /// Proxy address saved by the region choice; when set, the next start logs in by itself.
    /// </summary>
    public ProfileData<string> proxyURL = new ProfileData<string>("proxyURL", string.Empty);
    public ProfileData<bool> inviteFriendBonus = new ProfileData<bool>("inviteFriendBonus", false);
    public ProfileData<bool> isFirstTimePurchasePanelShown = new ProfileData<bool>("isFirstTimePurchasePanelShown", false);
    public ProfileData<int> numberShareFacebookX2 = new ProfileData<int>("numberShareFacebookX2", 0);
    /// <summary>
    /// Starts of the game on the current day, counted by ProfileManager.Init; 1 on the first start
    /// of a day.
    /// </summary>
    public ProfileData<int> todayLoginTimes = new ProfileData<int>("todayLoginTimes", 0);
    /// <summary>
    /// Day (local midnight, in seconds) that todayLoginTimes counts.
    /// </summary>
    public ProfileData<int> loginDay = new ProfileData<int>("loginDay", 0);

    public void Load(string profileKey, SecurityHelper.DataEncryption encryption)
    {
        userName.Load(profileKey, encryption);
        proxyURL.Load(profileKey, encryption);
        inviteFriendBonus.Load(profileKey, encryption);
        isFirstTimePurchasePanelShown.Load(profileKey, encryption);
        numberShareFacebookX2.Load(profileKey, encryption);
        todayLoginTimes.Load(profileKey, encryption);
        loginDay.Load(profileKey, encryption);
    }

    public void Save(string profileKey, SecurityHelper.DataEncryption encryption)
    {
        userName.Save(profileKey, encryption);
        proxyURL.Save(profileKey, encryption);
        inviteFriendBonus.Save(profileKey, encryption);
        isFirstTimePurchasePanelShown.Save(profileKey, encryption);
        numberShareFacebookX2.Save(profileKey, encryption);
        todayLoginTimes.Save(profileKey, encryption);
        loginDay.Save(profileKey, encryption);
    }
}
