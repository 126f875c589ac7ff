/// <summary>
/// Texts of the first scene, read by LanguageLoad.GetData(SceneID.FirstSceneTut) from
/// Data/Language/&lt;Language&gt;/FirstSceneTut; each field name is a key of that file.
/// The talk lines are read through GetTalkStrings.
/// </summary>
public class FirstSceneText : IText
{
    public string skipLabel;
    public string talk0;
    public string talk1;
    public string talk2;
    public string talk3;
    public string talk4;
    public string talk5;
    public string talk6;
    public string talk7;
}
