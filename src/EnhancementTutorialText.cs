/// <summary>
/// Texts of the enhancement tutorial, read by LanguageLoad.GetData(SceneID.EnhancementTut) from
/// Data/Language/&lt;Language&gt;/EnhancementTut; each field name is a key of that file.
/// </summary>
public class EnhancementTutorialText : IText
{
    public string enhanceTitle;
    public string damageTabName;
    public string fireRateTabName;
    public string accuracyTabName;
    public string ammoTabName;
    public string upgradeButtonText;
    public string finishBtnText;
    public string skipLabel;
    public string enhancementTutTitle;
}
