/*
 * One row of the online-time gift list. SetInfo fills the description and the reward amounts, or
 * hides the row when no gift is given. SetState sets the button, progress fill and text colors for
 * a claim state. The button handler shows a waiting dialog and sends the claim request; the reply
 * is handled by the owning menu's callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineTimeGiftRow : MonoBehaviour
{
    public Text desc;
    public Text gold;
    public Text silver;
    public Image progressImage;
    public Button receiveButton;
    public Text receiveText;

    public void SetInfo(OnlineTimeGift onlineTimeGift)
    {
        if (onlineTimeGift != null)
        {
            // online_time is divided by 1000 and then 60, so 300000 becomes 5 minutes. Integer
            // division drops the remainder, so 90000 becomes 1.
            int min = onlineTimeGift.online_time / 1000 / 60;
            // Values of 1 or below, including 0, use the singular wording.
            if (min <= 1)
            {
                desc.text = DailyGift_Mapping.Instance.dataLanguage.onlineFor + min + DailyGift_Mapping.Instance.dataLanguage.minuteGetGift;
            }
            else
            {
                desc.text = DailyGift_Mapping.Instance.dataLanguage.onlineFor + min + DailyGift_Mapping.Instance.dataLanguage.minutesGetGift;
            }
            gold.text = onlineTimeGift.gold.ToString();
            silver.text = onlineTimeGift.silver.ToString();
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// progress is used only by CURRENT_PROGRESS. The other states fix the fill at 0 or 1.
    /// </summary>
    public void SetState(ReceiveState state, float progress = 0)
    {
        switch (state)
        {
            case ReceiveState.NOT_REACHED:
                receiveButton.gameObject.SetActive(true);
                receiveButton.interactable = false;
                progressImage.fillAmount = 0;
                desc.color = Color.gray;
                receiveText.color = Color.gray;
                break;
            case ReceiveState.CURRENT_PROGRESS:
                receiveButton.gameObject.SetActive(true);
                receiveButton.interactable = false;
                progressImage.fillAmount = progress;
                desc.color = Color.white;
                receiveText.color = Color.gray;
                break;
            case ReceiveState.WAIT_FOR_RECEIVE:
                receiveButton.gameObject.SetActive(true);
                receiveButton.interactable = true;
                progressImage.fillAmount = 1;
                desc.color = Color.white;
                receiveText.color = Color.white;
                break;
            case ReceiveState.REACHED:
                // REACHED hides the button entirely instead of disabling it, and leaves
                // interactable as it was.
                receiveButton.gameObject.SetActive(false);
                progressImage.fillAmount = 1;
                desc.color = Color.white;
                receiveText.color = Color.white;
                break;
        }
    }

    public void ReceiveOnlineTimeGift()
    {
        // The dialog is shown without a close option while the request is pending. The claim
        // callback then hides it or replaces it.
        GiftMenu.Instance.giftDialog.ShowDialog(DailyGift_Mapping.Instance.dataLanguage.retrievingData, DialogAction.STAY, false);

        GameManager.Instance.signalR.rewardHub.ClaimOnlineTimeGift();

        MenuSoundManager.Instance.PlayButtonPress();
    }
}
