/// <summary>
/// Texts of the shop tutorial, read by LanguageLoad.GetData(SceneID.ShopTut) from
/// Data/Language/&lt;Language&gt;/ShopTut; each field name is a key of that file.
/// </summary>
public class ShopTutorialText : IText
{
    public string changeTeamText;
    public string damageLabel;
    public string recoilLabel;
    public string fireRateLabel;
    public string ammoLabel;
    public string statusLabel;
    public string equipLabel;
    public string upgradeLabel;
    public string multiplayerLabel;
    public string missonLabel;
    public string step0;
}
