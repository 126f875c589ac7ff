/// <summary>
/// Texts of the purchase menu, read by LanguageLoad.GetData(SceneID.PurchaseMenu) from
/// Data/Language/&lt;Language&gt;/PurchaseMenu; each field name is a key of that file.
/// </summary>
public class PurchaseMenuText : IText
{
    public string purchaseTitle;
}
