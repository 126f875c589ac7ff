/// <summary>
/// Texts of the mission screen, read by LanguageLoad.GetData(SceneID.Mission) from
/// Data/Language/&lt;Language&gt;/Mission; each field name is a key of that file.
/// </summary>
public class MissionText : IText
{
    public string easyText;
    public string mediumText;
    public string hardText;
    public string lengendText;
    public string storyLabel;
    public string rewardLabel;
    public string energyText;
    public string freeLabel;
    public string requirementLabel1;
    public string requirementLabel2;
    public string requirementLabel3;
    public string startLabel;
    public string inviteLabel;
    public string energyCostText;
    public string chapterTitle;
    public string chapterDesc;
    public string changeSoldier;
    public string noVideo;
}
