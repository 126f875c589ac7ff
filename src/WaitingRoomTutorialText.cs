/// <summary>
/// Texts of the waiting room tutorial, read by LanguageLoad.GetData(SceneID.WaitingRoomTut) from
/// Data/Language/&lt;Language&gt;/WaitingRoomTut; each field name is a key of that file.
/// </summary>
public class WaitingRoomTutorialText : IText
{
    public string headerClass;
    public string headerName;
    public string headerReady;
    public string kickLabel;
    public string readyLabel;
    public string skipLabel;
    public string step0Title;
    public string step4Title;
    public string step5Title;
    public string step0;
    public string step1;
    public string step2;
    public string step3;
    public string step4;
    public string step5;
}
