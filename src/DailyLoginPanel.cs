using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily login panel of the main menu (its texts from DailyLogin_Mapping): it shows the day's reward
/// that the log-in's player data brought (RewardHub.rewardContent), once, and hides itself when there is none.
/// </summary>
public class DailyLoginPanel : MonoBehaviour
{
    public Text coinTxt;
    public Text dollarTxt;

    void Start()
    {
        RewardHub rewardHub = GameManager.Instance.signalR.rewardHub;
        DailyReward reward = rewardHub.rewardContent;
        rewardHub.rewardContent = null;
        gameObject.SetActive(reward != null);
        if (reward != null)
        {
            coinTxt.text = reward.silver.ToString();
            dollarTxt.text = reward.gold.ToString();
        }
    }

    public void CloseOnClick()
    {
        gameObject.SetActive(false);
        MenuSoundManager.Instance.PlayButtonPress();
    }
}
