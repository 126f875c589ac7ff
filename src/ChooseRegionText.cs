/// <summary>
/// Texts of the region chooser, read by LanguageLoad.GetData(SceneID.ChooseRegion) from
/// Data/Language/&lt;Language&gt;/ChooseRegion; each field name is a key of that file.
/// </summary>
public class ChooseRegionText : IText
{
    public string regionsTitle;
    public string recommenderText;
    public string playText;
}
