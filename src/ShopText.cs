/// <summary>
/// Texts of the shop, read by LanguageLoad.GetData(SceneID.Shop) from
/// Data/Language/&lt;Language&gt;/Shop; each field name is a key of that file.
/// The row and dialog texts are read by GunRow, KnifeRow, GrenadeRow and the *RowMapping classes.
/// </summary>
public class ShopText : IText
{
    public string changeTeamText;
    public string freeLabel;
    public string multiplayerLabel;
    public string missonLabel;
    public string buying;
    public string equipping;
    public string notEnoughSilver;
    public string notEnoughGold;
    public string saleLabel;
    public string newLabel;
    public string unLockAt;
    public string onlyLucky;
    public string equipLabel;
    public string equippedLabel;
    public string upgradeLabel;
    public string numberLabel;
    public string damageLabel;
    public string recoilLabel;
    public string fireRateLabel;
    public string ammoLabel;
}
