/// <summary>
/// Texts of the offline map chooser, read by LanguageLoad.GetData(SceneID.ChooseMapOffline) from
/// Data/Language/&lt;Language&gt;/ChooseMapOffline; each field name is a key of that file.
/// </summary>
public class ChooseMapOfflineText : IText
{
    public string maxPlayerLabel;
    public string easy;
    public string medium;
    public string hard;
    public string teamMathDesc;
    public string deathMathDesc;
    public string confirmText;
    public string headerText;
}
