/// <summary>
/// Texts of the lobby tutorial, read by LanguageLoad.GetData(SceneID.LobbyTut) from
/// Data/Language/&lt;Language&gt;/LobbyTut; each field name is a key of that file.
/// The step and target texts are read by LobbyTutorial too.
/// </summary>
public class LobbyTutorialText : IText
{
    public string title;
    public string skip;
    public string createRoom;
    public string quickPlay;
    public string headerRoom;
    public string headerMap;
    public string headerMode;
    public string headerNumberPlayer;
    public string headerStatus;
    public string deadthMathDesc;
    public string teamMathDesc;
    public string bombDesc;
    public string bossDesc;
    public string captureFlagDesc;
    public string passwordLabel;
    public string joinPlaying;
    public string allowChangeTeam;
    public string allowInspector;
    public string confirm;
    public string headerTargetKills;
    public string headerTargetRounds;
    public string step0;
    public string step1;
    public string step2;
    public string step3;
    public string step4;
    public string step5;
}
