/// <summary>
/// Texts of the achievement screen and its rows, read by LanguageLoad.GetData(SceneID.Achievement) from
/// Data/Language/&lt;Language&gt;/Achievement; each field name is a key of that file.
/// </summary>
public class AchievementText : IText
{
    public string achievementText;
    public string dailyGiftText;
    public string spinText;
    public string killArchivementText;
    public string shopArchivementText;
    public string rankArchivementText;
    public string loginArchivementText;
    public string moneyArchivementText;
    public string rampageArchivementText;
    public string receiveText;
}
