/// <summary>
/// Texts of the lobby screen, read by LanguageLoad.GetData(SceneID.Lobby) from
/// Data/Language/&lt;Language&gt;/Lobby; each field name is a key of that file.
/// </summary>
public class LobbyText : IText
{
    public string createRoom;
    public string quickPlay;
    public string headerRoomName;
    public string headerMapName;
    public string headerMode;
    public string headerNumerPlayer;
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
    public string cancel;
}
