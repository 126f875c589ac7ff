/// <summary>
/// Texts of the loading screen, read by LanguageLoad.GetData(SceneID.Loading) from
/// Data/Language/&lt;Language&gt;/Loading; each field name is a key of that file.
/// The tips are read by Loading.
/// </summary>
public class LoadingText : IText
{
    public string tip0;
    public string tip1;
    public string tip2;
    public string tip3;
    public string tip4;
    public string tip5;
}
