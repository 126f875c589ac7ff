/*
 * Shows the Sunday gift's claim button and countdown, and applies the reward when a claim
 * succeeds. Start registers the claim callback and, if reward data is not cached yet, requests it
 * and shows a waiting dialog. ManualUpdate enables the button on a Sunday when more than a day has
 * passed since the last claim; otherwise it shows the time left until the next Sunday. The
 * callback applies one of three rewards and stores the claim time, which ManualUpdate then reads
 * to lock the button.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class SundayGiftMenu : BaseGiftMenu
{
    public Button claimReward;
    public Text countDownTime;

    private void Start()
    {
        EventManager.Instance.AddListener(ActionType.CLAIM_SUNDAY_GIFT, ClaimSundayGiftRewardCallback, true);

        if (GameManager.Instance.signalR.dataCache.REWARD == null)
        {
            GameManager.Instance.signalR.rewardHub.GetRewardData();
            GiftMenu.Instance.giftDialog.ShowDialog(DailyGift_Mapping.Instance.dataLanguage.retrievingData, DialogAction.STAY, false);
        }
    }

    public override void ManualUpdate()
    {
        if (GameManager.Instance.signalR.dataCache.REWARD != null)
        {
            int currTimeInSecond = TimeUtils.GetCurrentTimeInSecond();
            System.DateTime currDateTime = TimeUtils.ConvertToDateTime(currTimeInSecond);
            // Requires a Sunday and a last claim more than 86400 seconds (one day) in the past.
            // This blocks a second claim on the same Sunday even if the reply arrives late.
            if (currDateTime.DayOfWeek == DayOfWeek.Sunday && currTimeInSecond > GameManager.Instance.signalR.dataCache.REWARD.last_claim_sunday_gift && currTimeInSecond - GameManager.Instance.signalR.dataCache.REWARD.last_claim_sunday_gift > 86400)
            {
                claimReward.interactable = true;
                countDownTime.text = DailyGift_Mapping.Instance.dataLanguage.ready;
            }
            else
            {
                claimReward.interactable = false;

                // The countdown target is the Sunday returned by NextDayOfWeek, starting from
                // today's midnight. The remaining seconds are measured from the current time.
                int todayTime = TimeUtils.GetTodayMidnightTimeInSecond();
                System.DateTime todayDateTime = TimeUtils.ConvertToDateTime(todayTime);
                System.DateTime sundayDate = TimeUtils.NextDayOfWeek(todayDateTime, DayOfWeek.Sunday);

                countDownTime.text = TimeUtils.FormatTime((int)(sundayDate - TimeUtils.GetCurrentDateTime()).TotalSeconds);
            }
        }
        else
        {
            // With no reward data yet, the panel stays locked and blank until the data arrives.
            claimReward.interactable = false;
            countDownTime.text = string.Empty;
        }
    }

    public void ClaimSundayGiftReward()
    {
        GameManager.Instance.signalR.rewardHub.ClaimSundayGift();

        MenuSoundManager.Instance.PlayButtonPress();
    }

    public void ClaimSundayGiftRewardCallback(string data)
    {
        try
        {
            if (data != null)
            {
                Dictionary<string, string> res = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
                if (ServiceResponse.convertToCode(res["0"]) == ServiceResponse.SUCCESS)
                {
                    // Key "67" selects the reward kind. The amounts granted are fixed on the
                    // client: 30 energy, 5 dollars or 50 coins.
                    int rewardType = int.Parse(res["67"]);
                    switch (rewardType)
                    {
                        case 0: // receive energy
                            // Energy is added only when mission data is cached, but the energy
                            // message is shown either way.
                            if (GameManager.Instance.signalR.dataCache.MISSION != null)
                            {
                                GameManager.Instance.signalR.dataCache.MISSION.energy += 30;
                            }
                            GiftMenu.Instance.giftDialog.ShowDialog(DailyGift_Mapping.Instance.dataLanguage.receiveEnergySunday, DialogAction.STAY, true);
                            break;
                        case 1: // receive gold
                            GameManager.Instance.signalR.dataCache.PLAYER.dollar += 5;
                            GiftMenu.Instance.giftDialog.ShowDialog(DailyGift_Mapping.Instance.dataLanguage.receiveGoldSunday, DialogAction.STAY, true);
                            break;
                        case 2: // receive silver
                            GameManager.Instance.signalR.dataCache.PLAYER.coin += 50;
                            GiftMenu.Instance.giftDialog.ShowDialog(DailyGift_Mapping.Instance.dataLanguage.receiveSilverSunday, DialogAction.STAY, true);
                            break;
                        // An unknown type grants nothing and shows no message, but the claim time
                        // below is still recorded.
                        default:
                            break;
                    }

                    HeaderMenu.SetMoney();

                    // Uses the client's clock, not a server value, so the day-long lock in
                    // ManualUpdate starts from this moment.
                    GameManager.Instance.signalR.dataCache.REWARD.last_claim_sunday_gift = TimeUtils.GetCurrentTimeInSecond();
                }
                else
                {
                    GiftMenu.Instance.giftDialog.ShowErrorDialog(res);
                }
            }
            else
            {
                // Failures use the EXIT action, unlike the online-time claim, which uses STAY.
                GiftMenu.Instance.giftDialog.ShowDialog(DailyGift_Mapping.Instance.dataLanguage.claimSundayFailed, DialogAction.EXIT, true);
            }
        }
        catch (Exception e)
        {
            GiftMenu.Instance.giftDialog.ShowDialog(DailyGift_Mapping.Instance.dataLanguage.claimSundayFailed, DialogAction.EXIT, true);
            Debug.Log(e.ToString());
        }
    }
}
