/// <summary>
/// Texts of the event panel, read by EventPanelLanguageMap from
/// Data/Language/&lt;Language&gt;/EventPanel;
/// each field name is a key of that file.
/// The texts after buyNowWithOnly are read by NewVipEvent, EventCombo and FirstTimePurchase.
/// </summary>
public class EventPanelLanguageData : IText
{
    public string eventPanelTitle;
    public string firstPurchaseLabel;
    public string freeGunLabel;
    public string vipLabel;
    public string timeRemainingLabel;
    public string midFirstPurLabel;
    public string freeGunTrialLabel;
    public string freeGunMessage;
    public string useGunLabel;
    public string vipPurchaseLabel;
    public string newVipPackLabel;
    public string buyNowWithOnly;
    public string discount;
    public string until;
    public string vipGoldName;
    public string vipSilverName;
    public string expBonus;
    public string silverBonus;
    public string comboPack;
    public string total;
    public string buyComboSuccess;
    public string congratulation;
}
