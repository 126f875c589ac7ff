/// <summary>
/// Texts of the waiting room, read by LanguageLoad.GetData(SceneID.WaitingRoom) from
/// Data/Language/&lt;Language&gt;/WaitingRoom; each field name is a key of that file.
/// </summary>
public class WaitingRoomText : IText
{
    public string headerClass;
    public string headerName;
    public string headerReady;
    public string kickLabel;
    public string readyLabel;
    public string noticeZombieLabel;
    public string noticeZombieTextPart1;
    public string and;
    public string noticeZombieTextPart2;
    public string kickedMessage;
}
