/*
 * Counts claimable gifts (an online-time gift, a Sunday gift, a free spin and unreceived
 * achievements) and drives the notification badges. UpdateTotalGift recounts and sets the
 * haveNewGift flag when the count differs from the stored total. That flag stays set until one of
 * the Set...Notification methods clears it while drawing badges. Time checks use the local clock
 * plus the server offset, so all rules follow server time.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class GiftUtils {

    /// <summary>
    /// Set whenever the counted total changes, and cleared only when badges are drawn.
    /// </summary>
    static bool haveNewGift {
        get;
        set;
    }

    /// <summary>
    /// Last counted total, starting at 0, so any pending gift on the first update raises the flag.
    /// </summary>
    static int totalGift {
        get;
        set;
    }

    /// <summary>
    /// May return true from an earlier change even when the count is unchanged now, since the flag
    /// is only cleared by the badge setters.
    /// </summary>
    public static bool UpdateTotalGift () {
        int currentTotalGift = GetTotalGift ();
        if (currentTotalGift != totalGift) {
            totalGift = currentTotalGift;
            haveNewGift = true;
        }
        return haveNewGift;
    }

    static int GetTotalGift () {
        int totalGift = 0;
        // Online time is updated first, so the gift check sees the current elapsed time.
        GameManager.instance.signalR.dataCache.playerOnlineTime.Update ();
        if (GameManager.instance.signalR.dataCache.playerOnlineTime.HaveOnlineTimeGift ()) {
            totalGift++;
        }
        if(HaveSundayGift()) {
            totalGift ++;
        }
        if(HaveFreeSpin()) {
            totalGift ++;
        }
        totalGift += GameManager.instance.signalR.dataCache.GetNotReceivedAchievementNumber ();
        return totalGift;
    }

    public static void SetGiftNotificationNumber (Text[] giftNumberText, Image[] giftNotificationImage) {
        haveNewGift = false;
        // Three badges: slot 0 shows unreceived achievements, slot 1 the online-time and Sunday
        // gifts (0 to 2), slot 2 the free spin; both arrays need at least three entries.
        int[] giftNumberArray = new int[3];
        giftNumberArray [0] = GameManager.instance.signalR.dataCache.GetNotReceivedAchievementNumber ();
        if (GameManager.instance.signalR.dataCache.playerOnlineTime.HaveOnlineTimeGift ()) {
            giftNumberArray [1] += 1;
        }
        if(HaveSundayGift()) {
            giftNumberArray[1] += 1;
        }
        if(HaveFreeSpin()) {
            giftNumberArray[2] ++;
        }
        for (int i = 0; i < giftNumberArray.Length; i++) {
            if (giftNumberArray [i] > 0) {
                giftNumberText [i].text = giftNumberArray [i].ToString ();
                giftNotificationImage [i].gameObject.SetActive (true);
            }
            else {
                giftNotificationImage [i].gameObject.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Shows the stored total, so UpdateTotalGift must run first for the badge to be current.
    /// </summary>
    public static void SetTotalGiftNotificationNumber (Text giftNum, Image giftNotification) {
        haveNewGift = false;
        if (totalGift > 0) {
            giftNum.text = totalGift.ToString ();
            giftNotification.gameObject.SetActive (true);
        }
        else {
            giftNotification.gameObject.SetActive (false);
        }
    }

    public static bool HaveFreeSpin () {
        if (GameManager.instance.signalR.dataCache.REWARD != null) {
            int timeInSecond = TimeUtils.GetCurrentTimeInSecond () + GameManager.instance.signalR.deltaSecondsWithServer;

            DateTime currentDateTime = TimeUtils.ToDateTime (timeInSecond);

            // Midnight at the start of the current day, in seconds.
            int endOfDayTimeInSecond = TimeUtils.GetTimeInSecond(new DateTime(currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, 0, 0, 0));
            // 43200 seconds is twelve hours, which makes this noon of the current day.
            int nextTimeInSecond = endOfDayTimeInSecond + 43200;

            // Two spins a day: a last spin before today's midnight allows one at once, and a
            // morning spin allows another after noon; e.g. a spin at 09:00 means 11:00 gives false
            // and 13:00 gives true, while a spin at 14:00 blocks until the next day.
            if (GameManager.instance.signalR.dataCache.REWARD.last_spin < endOfDayTimeInSecond) {
                return true;
            }
            else if (GameManager.instance.signalR.dataCache.REWARD.last_spin >= endOfDayTimeInSecond && GameManager.instance.signalR.dataCache.REWARD.last_spin < nextTimeInSecond) {
                if (timeInSecond >= nextTimeInSecond) {
                    return true;
                }
                else {
                    return false;
                }
            }
            else {
                return false;
            }

        }
        return false;
    }
    public static bool HaveSundayGift() {
        bool canClaimSundayGift = false;
        if (GameManager.instance.signalR.dataCache.REWARD != null) {
            int timeInSecond = TimeUtils.GetCurrentTimeInSecond () + GameManager.instance.signalR.deltaSecondsWithServer;

            // Claimable only on Sunday, and only when more than 86400 seconds (one day) have
            // passed since the last claim.
            if (TimeUtils.ToDateTime
                    (
                        timeInSecond
                    ).DayOfWeek == DayOfWeek.Sunday
                    &&
                    timeInSecond > GameManager.instance.signalR.dataCache.REWARD.last_claim_sunday_gift
                    &&
                    timeInSecond - GameManager.instance.signalR.dataCache.REWARD.last_claim_sunday_gift > 86400
               ) {
                canClaimSundayGift = true;
            }
            else {
                canClaimSundayGift = false;
            }
        }
        else {
            canClaimSundayGift = false;
        }
        return canClaimSundayGift;
    }

}
