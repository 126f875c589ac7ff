/// <summary>
/// Texts of the daily login screen, read by LanguageLoad.GetData(SceneID.DailyLogin) from
/// Data/Language/&lt;Language&gt;/DailyLogin; each field name is a key of that file.
/// </summary>
public class DailyLoginText : IText
{
    public string dailyHeaderText;
    public string rewardTitle;
}
