using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward step of an achievement group on the achievement screen: its group and its index in
/// DataLoader's reward list are set in the scene. It shows the progress towards the step's target,
/// and its receive button claims the reward while it is reached and not yet received; its
/// description is the text AchievementDescMapping holds under the step's Desc key.
/// Achievement_Mapping writes its receive label.
/// </summary>
public class AchievementRow : MonoBehaviour
{
    public AchievementType achievementType;
    public int id;
    public Text receiveText;
    public Text progressText;
    public Text descText;
    public Button receiveButton;

    public AchievementStatus Status
    {
        get
        {
            return (AchievementStatus)(BitOperationUtils.GetPart(AchievementDataController.GetAchievementData(achievementType), id * 2, id * 2 + 2) >> id * 2);
        }
    }

    public void SetInfo()
    {
        double progress = achievementType == AchievementType.ACHIEVEMENT_CHARGE_MONEY
            ? DataCache.achievementController.GetAchievementMoneyProgress()
            : DataCache.achievementController.GetAchievementProgress(id, achievementType);
        RewardItem reward = DataLoader.GetAchievementRewardList(achievementType)[id];
        progressText.text = progress + "/" + reward.Target;
        descText.text = AchievementDescMapping.Instance.GetDesc(reward.Desc);
        receiveButton.interactable = Status == AchievementStatus.NOT_RECEIVED;
    }

    public void ReceiveOnClick()
    {
        if (Status == AchievementStatus.NOT_RECEIVED)
        {
            GameManager.Instance.signalR.achievementHub.ReceiveAchievementReward(achievementType, id);
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }
}
