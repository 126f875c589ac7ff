/// <summary>
/// Texts of the daily gift tabs, read by LanguageLoad.GetData(SceneID.DailyGift) from
/// Data/Language/&lt;Language&gt;/DailyGift; each field name is a key of that file.
/// The messages after claimText are read by SundayGiftMenu, OnlineTimeGiftRow and OnlineTimeGiftMenu.
/// </summary>
public class DailyGiftText : IText
{
    public string achievementText;
    public string dailyGiftText;
    public string spinText;
    public string onlineTimeText;
    public string sundayGiftText;
    public string receiveText;
    public string claimSundayDesc;
    public string claimText;
    public string retrievingData;
    public string ready;
    public string receiveEnergySunday;
    public string receiveGoldSunday;
    public string receiveSilverSunday;
    public string claimSundayFailed;
    public string onlineFor;
    public string minuteGetGift;
    public string minutesGetGift;
    public string claimGiftFailed;
}
