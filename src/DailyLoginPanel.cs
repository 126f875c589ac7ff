using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily login panel of the main menu (its texts from DailyLogin_Mapping): when the log-in's player data
/// brought a daily reward (RewardHub.rewardDay), it shows, once, the day's reward (RewardHub.rewardContent), the
/// soldier class of each EXP card won (a text a card, the texts without a card hidden) and the reward's multiplier;
/// without a daily reward it hides itself.
/// </summary>
public class DailyLoginPanel : MonoBehaviour
{
    public Text coinTxt;
    public Text dollarTxt;
    public Text[] expCardTxt;
    public Text rewardMultiplierTxt;

    void Start()
    {
        RewardHub rewardHub = GameManager.Instance.signalR.rewardHub;
        bool rewarded = rewardHub.rewardDay != RewardDayOfWeek.NOTHING;
        rewardHub.rewardDay = RewardDayOfWeek.NOTHING;
        gameObject.SetActive(rewarded);
        if (rewarded)
        {
            coinTxt.text = rewardHub.rewardContent.silver.ToString();
            dollarTxt.text = rewardHub.rewardContent.gold.ToString();
            for (int i = 0; i < expCardTxt.Length; i++)
            {
                bool won = i < rewardHub.randomEXPCardList.Count;
                expCardTxt[i].gameObject.SetActive(won);
                if (won)
                {
                    expCardTxt[i].text = ServiceUtils.GetSoldierClassName(rewardHub.randomEXPCardList[i]);
                }
            }
            rewardMultiplierTxt.text = rewardHub.rewardMultiplierStr;
        }
    }

    public void CloseOnClick()
    {
        gameObject.SetActive(false);
        MenuSoundManager.Instance.PlayButtonPress();
    }
}
