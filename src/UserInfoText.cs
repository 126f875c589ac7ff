/// <summary>
/// Texts of the profile screen, read by LanguageLoad.GetData(SceneID.UserInfo) from
/// Data/Language/&lt;Language&gt;/UserInfo; each field name is a key of that file.
/// The skill texts are read by SoldierStatInfo.
/// </summary>
public class UserInfoText : IText
{
    public string statusLabel;
    public string statisticsLabel;
    public string soldierLabel;
    public string changeNameLabel;
    public string hpStatLabel;
    public string criticalStatLabel;
    public string aimStatLabel;
    public string regenStatLabel;
    public string armorStatLabel;
    public string wonRounds;
    public string lostRounds;
    public string wonMatches;
    public string lostMatches;
    public string ratioKD;
    public string ratio;
    public string quit;
    public string medicSkill;
    public string assassinSkill;
    public string tankSkill;
    public string commandoSkill;
}
