/// <summary>
/// Texts of the VIP menu, read by LanguageLoad.GetData(SceneID.VipMenu) from
/// Data/Language/&lt;Language&gt;/VipMenu; each field name is a key of that file.
/// </summary>
public class VIPMenuText : IText
{
    public string vipGoldName;
    public string goldDuration;
    public string goldDesc1;
    public string goldDesc2;
    public string vipSilverName;
    public string sliverDuration;
    public string sliverDesc1;
    public string sliverDesc2;
    public string remainingTimeLabel;
    public string purchaseLabel;
    public string upgradeLabel;
}
