/// <summary>
/// Texts of the main menu tutorial, read by LanguageLoad.GetData(SceneID.MainMenuTut) from
/// Data/Language/&lt;Language&gt;/MainMenuTut; each field name is a key of that file.
/// </summary>
public class MainMenuTutorialText : IText
{
    public string changeTeam;
    public string equipmentTitle;
    public string HPStat;
    public string criticalStat;
    public string aimStat;
    public string regenStat;
    public string armorStat;
    public string multiPlayer;
    public string playNow;
    public string skipLabel;
    public string step0;
    public string step1;
    public string step2;
}
