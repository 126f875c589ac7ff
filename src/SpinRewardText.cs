/// <summary>
/// Texts of the spin reward screen, read by LanguageLoad.GetData(SceneID.SpinReward) from
/// Data/Language/&lt;Language&gt;/SpinReward; each field name is a key of that file.
/// </summary>
public class SpinRewardText : IText
{
    public string freeSpinLabel;
    public string spinNowLabel;
    public string rewardLabel;
    public string achievementLabel;
    public string giftLabel;
    public string luckyWheelLabel;
    public string noVideo;
}
