/// <summary>
/// Texts of the enhancement screen, read by LanguageLoad.GetData(SceneID.Enhancement) from
/// Data/Language/&lt;Language&gt;/Enhancement; each field name is a key of that file.
/// The lock texts are read by EnhancementItemRow.
/// </summary>
public class EnhancementText : IText
{
    public string enhanceTitle;
    public string damageTabName;
    public string fireRateTabName;
    public string accuracyTabName;
    public string ammoTabName;
    public string upgradeButtonText;
    public string finishBtnText;
    public string unlockAtLevel;
    public string notBought;
    public string onlyLucky;
}
