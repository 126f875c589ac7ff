/// <summary>
/// Texts of the login screen, read by LanguageLoad.GetData(SceneID.Login) from
/// Data/Language/&lt;Language&gt;/Login; each field name is a key of that file.
/// </summary>
public class LoginText : IText
{
    public string chooseRegion;
    public string training;
}
