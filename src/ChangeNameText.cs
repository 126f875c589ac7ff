/// <summary>
/// Texts of the change-name screen, read by LanguageLoad.GetData(SceneID.ChangeName) from
/// Data/Language/&lt;Language&gt;/ChangeName; each field name is a key of that file.
/// </summary>
public class ChangeNameText : IText
{
    public string placeHolder;
    public string confirmName;
    public string randomName;
}
