/*
 * Counts claimable rewards (online-time gift, Sunday gift, daily free spin and unclaimed
 * achievements) and drives the notification badges that show them. UpdateTotalGift caches the
 * total and raises a new-gift flag whenever that total changes; the flag stays raised until one of
 * the two badge-setting methods clears it. The per-category badges recount from the cache, while
 * the total badge shows the value cached by the last UpdateTotalGift call.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using LitJson;
using System;

public class GiftDataController
{
    public GiftDataController()
    {

    }

    bool haveNewGift { get; set; }
    int totalGift { get; set; }

    /// <summary>
    /// Any change, up or down, marks a new gift, and the returned flag keeps reporting true on
    /// later calls until a badge method resets it.
    /// </summary>
    public bool UpdateTotalGift()
    {
        int newTotalGift = GetTotalGift();
        if (newTotalGift != totalGift)
        {
            totalGift = newTotalGift;
            haveNewGift = true;
        }

        return haveNewGift;
    }

    int GetTotalGift()
    {
        int gift = 0;

        // Refreshes the online-time state first so the gift check below sees current time.
        GameManager.Instance.signalR.dataCache.playerOnlineTime.Update();
        if (GameManager.Instance.signalR.dataCache.playerOnlineTime.HaveOnlineTimeGift())
        {
            gift += 1;
        }

        if (DataCache.giftController.HaveSundayGift())
        {
            gift += 1;
        }

        if (DataCache.giftController.HaveFreeSpin())
        {
            gift += 1;
        }

        gift += AchievementDataController.GetNotReceivedAchievementNumber();

        return gift;
    }

    /// <summary>
    /// Both arrays need at least three elements: slot 0 counts achievements, slot 1 online-time
    /// plus Sunday gifts, slot 2 the free spin. A badge with a zero count is hidden and its text is
    /// left as it was.
    /// </summary>
    public void SetGiftNotificationNumber(Text[] giftNumberText, Image[] giftNotificationImage)
    {
        haveNewGift = false;
        int[] gift = new int[3];
        gift[0] = AchievementDataController.GetNotReceivedAchievementNumber();

        if (GameManager.Instance.signalR.dataCache.playerOnlineTime.HaveOnlineTimeGift())
        {
            gift[1] += 1;
        }

        if (DataCache.giftController.HaveSundayGift())
        {
            gift[1] += 1;
        }

        if (DataCache.giftController.HaveFreeSpin())
        {
            gift[2]++;
        }

        for (int i = 0; i < gift.Length; i++)
        {
            if (gift[i] > 0)
            {
                giftNumberText[i].text = gift[i].ToString();
                giftNotificationImage[i].gameObject.SetActive(true);
            }
            else
            {
                giftNotificationImage[i].gameObject.SetActive(false);
            }
        }
    }

    public void SetTotalGiftNotificationNumber(Text giftNum, Image giftNotification)
    {
        haveNewGift = false;
        if (totalGift > 0)
        {
            giftNum.text = totalGift.ToString();
            giftNotification.gameObject.SetActive(true);
        }
        else
        {
            giftNotification.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The day splits at 43200 seconds (12 hours) after midnight. A last spin before today's
    /// midnight allows a spin now; a morning spin allows another once the current time reaches
    /// noon; an afternoon spin allows none until the next day.
    /// </summary>
    public bool HaveFreeSpin()
    {
        if (GameManager.Instance.signalR.dataCache.REWARD != null)
        {
            int currentTimeInSecond = TimeUtils.GetCurrentTimeInSecond();

            DateTime currentDate = TimeUtils.ConvertToDateTime(currentTimeInSecond);
            int fromTime = TimeUtils.ConvertToTimeInSecond(new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, 0, 0, 0));

            int toTime = fromTime + 43200;

            if (GameManager.Instance.signalR.dataCache.REWARD.last_spin < fromTime)
            {
                return true;
            }
            else if (GameManager.Instance.signalR.dataCache.REWARD.last_spin >= fromTime
                && GameManager.Instance.signalR.dataCache.REWARD.last_spin < toTime)
            {
                if (currentTimeInSecond >= toTime)
                {
                    return true;
                }
                else

                    return false;
            }
        }
        return false;
    }

    public bool HaveSundayGift()
    {
        bool sundayGift = false;

        if (GameManager.Instance.signalR.dataCache.REWARD != null)
        {
            int current = TimeUtils.GetCurrentTimeInSecond();
            DateTime currentDate = TimeUtils.ConvertToDateTime(current);
            
            // More than 86400 seconds must have passed since the last claim, so a claim early on
            // one Sunday still leaves the following Sunday's gift available.
            if (currentDate.DayOfWeek == DayOfWeek.Sunday
                && current > GameManager.Instance.signalR.dataCache.REWARD.last_claim_sunday_gift
                && (current - GameManager.Instance.signalR.dataCache.REWARD.last_claim_sunday_gift > 86400))
            {
                sundayGift = true;
            }
            else
            {
                sundayGift = false;
            }
        }
        else
        {
            sundayGift = false;
        }

        return sundayGift;
    }
}
