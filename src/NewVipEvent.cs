/*
 * Fills the VIP event page. Start reads the sale rate and the gold and silver bonus rates from the
 * event controller, writes them as percentages with end dates, and sets a countdown to the later
 * of the two event ends. Update ticks that countdown once per second while it is visible, and at
 * zero asks NewEventsPanel to re-check which events remain.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

public class NewVipEvent : MonoBehaviour
{
    public NewEventsPanel newEventPanel;
    public Text goldBonusText;
    public Text silverBonusText;
    public Text bonusEndDate;

    public Text discountText;
    public Text countDownText;

    StartEndTimePair saleStartEndTime;
    StartEndTimePair bonusStartEndTime;

    DateTime now;
    DateTime endTime;
    /// <summary>
    /// Seconds left until endTime, counted down by Update.
    /// </summary>
    double countTime;

    /// <summary>
    /// Frame time gathered toward the next one-second tick; it is reset to 0 at each tick, so any
    /// overshoot past a second is dropped.
    /// </summary>
    float deltaTIme;

	// Use this for initialization
    void Start() {
        now = TimeUtils.GetCurrentDateTime();

        // Get VIP sale.
        float sale = 0f;
        Dictionary<string, string> saleEvent = DataCache.eventController.GetEventData(GameEventType.VIP_SALE);

        // The occur-time pair stays null when no sale event exists; SetSaleInfo and the end-time
        // choice below both treat null as having no end date.
        if (saleEvent != null) {
            sale = DataCache.eventController.GetEventData(saleEvent, "1", sale);
            // Check sale is on time.
            GameEvent saleGameEvent = DataCache.eventController.IsInEventTime(GameEventType.VIP_SALE);
            saleGameEvent.occurTime.IsInOccurTime(now, out saleStartEndTime);
        }
        SetSaleInfo(sale, saleStartEndTime);

        // Get VIP bonus.
        float goldBonusData = 0f;
        float silverBonusData = 0f;
        Dictionary<string, string> bonusEvent = DataCache.eventController.GetEventData(GameEventType.VIP_BONUS);
        if (bonusEvent != null) {
            goldBonusData = DataCache.eventController.GetEventData(bonusEvent, "4", goldBonusData);
            silverBonusData = DataCache.eventController.GetEventData(bonusEvent, "5", silverBonusData);
            // Check bonus is on time.
            GameEvent bonusGameEvent = DataCache.eventController.IsInEventTime(GameEventType.VIP_BONUS);
            bonusGameEvent.occurTime.IsInOccurTime(now, out bonusStartEndTime);
        }
        SetBonusInfo(goldBonusData, silverBonusData, bonusStartEndTime);

        // endTime takes the later end when both events have one, otherwise whichever exists,
        // otherwise now, so the countdown starts at 0. A sale ending in two hours and a bonus
        // ending in three give the bonus end and 10800 seconds.
        endTime = now;
        if (saleStartEndTime != null && bonusStartEndTime != null) {
            endTime = saleStartEndTime.end > bonusStartEndTime.end ? saleStartEndTime.end : bonusStartEndTime.end;
        }
        else if (saleStartEndTime != null) {
            endTime = saleStartEndTime.end;
        }
        else if (bonusStartEndTime != null) {
            endTime = bonusStartEndTime.end;
        }
        countTime = (endTime - now).TotalSeconds;
        countDownText.text = TimeUtils.FormatTime((int)countTime);
    }

    /// <summary>
    /// Recomputes the countdown from the stored endTime when the page is shown again, because
    /// Update does not run while it is inactive. On first activation this runs before Start, with
    /// endTime still default, and Start then overwrites the result.
    /// </summary>
    void OnEnable() {
        now = TimeUtils.GetCurrentDateTime();
        countTime = (endTime - now).TotalSeconds;
        countDownText.text = TimeUtils.FormatTime((int)countTime);
    }

    void Update() {
        if (countDownText.gameObject.activeInHierarchy) {
            if (countTime > 0) {
                deltaTIme += Time.deltaTime;
                if (deltaTIme >= 1.0f) {
                    countTime--;
                    countDownText.text = TimeUtils.FormatTime((int)countTime);
                    deltaTIme = 0;
                }
            }
            else {
                // This call repeats every frame for as long as the countdown text stays active
                // with no time left.
                newEventPanel.CheckShowEventPanel();
            }
        }
    }

    public void GoToVipPurchase()
    {
        SceneManager.LoadScene("VIPMenu");
    }

    /// <summary>
    /// The rate is a fraction turned into a whole percent by truncation: 0.375 becomes 37.5 and
    /// then 37. A zero rate clears the text.
    /// </summary>
    void SetSaleInfo(float sale, StartEndTimePair occurTime) {
        if (!Mathf.Approximately(sale, 0f)) {
            int saleNumber = (int)(sale * 100);
            discountText.text = EventPanelLanguageMap.Instance.dataLanguage.discount + saleNumber + "%";
            if (occurTime != null) {
                discountText.text += "\n " + EventPanelLanguageMap.Instance.dataLanguage.until + occurTime.end;
            }
        }
        else {
            discountText.text = string.Empty;
        }
    }

    /// <summary>
    /// Bonus rates are rounded to the nearest whole percent rather than truncated, e.g. 0.123
    /// becomes 12. Each tier line shows that same number before both the exp and the silver labels.
    /// The texts are cleared first, so a zero rate leaves its line empty.
    /// </summary>
    void SetBonusInfo(float goldVipBonus, float silverVipBonus, StartEndTimePair occurTime) {
        goldBonusText.text = string.Empty;
        if (!Mathf.Approximately(goldVipBonus, 0f)) {
            goldBonusText.text += EventPanelLanguageMap.Instance.dataLanguage.vipGoldName + " \n";
            int goldVipBouns = (int)System.Math.Round(goldVipBonus * 100);
            goldBonusText.text += goldVipBouns + EventPanelLanguageMap.Instance.dataLanguage.expBonus;
            goldBonusText.text += goldVipBouns + EventPanelLanguageMap.Instance.dataLanguage.silverBonus;
        }

        silverBonusText.text = string.Empty;
        if (!Mathf.Approximately(silverVipBonus, 0f)) {
            silverBonusText.text += EventPanelLanguageMap.Instance.dataLanguage.vipSilverName + " \n";
            int silverVipBonusNumber = (int)System.Math.Round(silverVipBonus * 100);
            silverBonusText.text += silverVipBonusNumber + EventPanelLanguageMap.Instance.dataLanguage.expBonus;
            silverBonusText.text += silverVipBonusNumber + EventPanelLanguageMap.Instance.dataLanguage.silverBonus;
        }

        bonusEndDate.text = string.Empty;
        if (occurTime != null) {
            bonusEndDate.text += EventPanelLanguageMap.Instance.dataLanguage.until + occurTime.end;
        }
    }
}
