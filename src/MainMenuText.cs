/// <summary>
/// Texts of the main menu, read by LanguageLoad.GetData(SceneID.MainMenu) from
/// Data/Language/&lt;Language&gt;/MainMenu; each field name is a key of that file.
/// </summary>
public class MainMenuText : IText
{
    public string changeTeam;
    public string equipmentTitle;
    public string HPStat;
    public string criticalStat;
    public string aimStat;
    public string regenStat;
    public string armorStat;
    public string freeTitle;
    public string multiPlayer;
    public string misson;
    public string noVideo;
}
