/*
 * Drives the first-purchase offer panel, which has two modes. Before the player has paid anything,
 * it shows a countdown and sends them to the purchase scene; after a payment, it lets them pick
 * one weapon from the reward list and claim it. CheckShowButton, CheckAutoShowPanel and
 * CheckShowPanelButtonClick decide whether the offer applies, and the last two also set the panel
 * mode through SetInfo. SendGet1stPurchaseGift sends a claim for the weapon that
 * GetPickedItemReward returns. The reply reaches FirstTimePurchaseClainCallBack, which shows the
 * congratulation view and marks the offer claimed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FirstTimePurchase : MonoBehaviour
{
    public NewEventsPanel newEventPanel;

    public Text purchaseButtonText;
    public Button purchaseButton;

    public GameObject countDownTimePanel;
    public GameObject firstTimePurchaseButton;
    public Text countDownTimeText;

    public List<FirstTimePurchaseRewardItem> rewardList;
    public GameObject rewardFirst;
    public GameObject rewardListPanel;
    public Text congratulation;
    public Image gunImage;
    public Text gunName;

    /// <summary>
    /// Seconds left in the offer window; Update counts it down, and SetInfo and regaining focus
    /// rebuild it.
    /// </summary>
    private int countTime;

    /// <summary>
    /// Frame time gathered since the last one-second tick of countTime.
    /// </summary>
    float deltaTime = 0f;
    /// <summary>
    /// Real time at which focus was last lost.
    /// </summary>
    float pausedTime = 0f;
    /// <summary>
    /// Index of the reward last returned by GetPickedItemReward, read by ShowInShop.
    /// </summary>
    private int pickId;

    private FistTimeRewardPanelState fistTimeRewardPanelState;

    private void Start()
    {
        // Subscribed in Start rather than OnEnable, so it is added once for the life of the object
        // and not on each enable.
        EventManager.Instance.AddListener(ActionType.VIEW_FIRST_TIME_PURCHASE_GIFT, FirstTimePurchaseClainCallBack, true);
        congratulation.text = EventPanelLanguageMap.Instance.dataLanguage.congratulation;
    }

    private void OnEnable()
    {
        if (GameManager.Instance.signalR.dataCache.firstTimePurchaseRewardData != null)
        {
            SetDataFirstPurchase();
        }
        else
        {
            newEventPanel.SetEvent(GameEventType.FIRST_TIME_PURCHASE, false);
        }
    }

    private void SetDataFirstPurchase()
    {
        bool isFirstToggle = false;
        // Reward entries pair with data entries by index; entries past the data count are hidden.
        int numRewardLength = GameManager.Instance.signalR.dataCache.firstTimePurchaseRewardData.Count;
        for (int i = 0; i < rewardList.Count; i++)
        {
            if (i < numRewardLength)
            {
                rewardList[i].gameObject.SetActive(true);
                rewardList[i].SetData(GameManager.Instance.signalR.dataCache.firstTimePurchaseRewardData[i]);
                // The first interactable entry is preselected, so a weapon the player already
                // owns, whose toggle CheckHaveInInventory disables, is skipped. Every other shown
                // entry is given its unselected look.
                if (isFirstToggle == false && rewardList[i].toggle.interactable == true)
                {
                    isFirstToggle = true;
                    rewardList[i].toggle.isOn = true;
                    rewardList[i].ChangeValueToggle(true);
                }
                else
                {
                    rewardList[i].ChangeValueToggle(false);
                }
            }
            else
            {
                rewardList[i].gameObject.SetActive(false);
            }
        }


        // No entry could be picked, because every shown reward is already owned or there were
        // none, so the event is switched off.
        if (isFirstToggle == false)
        {
            MainMenu.Instance.newEventPanel.SetEvent(GameEventType.FIRST_TIME_PURCHASE, false);
        }
    }

    void Update()
    {
        if (countDownTimePanel.activeInHierarchy == true)
        {
            // Ticks once per second of accumulated frame time. Resetting to 0 rather than
            // subtracting 1 drops the part over a second, so 1.03 s of frames still moves the
            // count by exactly one.
            if (countTime > 0)
            {
                deltaTime += Time.deltaTime;
                if (deltaTime >= 1f)
                {
                    countTime--;
                    countDownTimeText.text = TimeUtils.FormatTime(countTime);
                    deltaTime = 0f;
                }
            }
            else
            {
                // At zero, this runs on every frame while the countdown panel stays active.
                newEventPanel.CheckShowEventPanel();
            }
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == true)
        {
            // On regaining focus the count is rebuilt, as in SetInfo, from the whole show window
            // minus the player's age in seconds. The pause time is then subtracted again below.
            countTime = TimeUtils.secondsPerDay * DataLoader.firstTimePurchaseShowDataList.Count - GameManager.Instance.timeFromPlayerCreated;
            countDownTimeText.text = TimeUtils.FormatTime(countTime);
        }
        if (focusStatus == false)
        {
            // The stamp uses realtimeSinceStartup, real seconds rather than scaled game time, so
            // the difference on return measures the time away.
            pausedTime = Time.realtimeSinceStartup;
        }
        else
        {
            countTime -= (int)(Time.realtimeSinceStartup - pausedTime);
        }
    }
    public bool CheckShowButton()
    {
        bool returnValue = false;
        // A player who has paid keeps the button until the gift is claimed. One who has not keeps
        // it only during the first days after creation, one day per row of the show table.
        if (GameManager.Instance.signalR.dataCache.ACHIEVEMENT.money_charged > 0)
        {
            if (GameManager.Instance.signalR.dataCache.REWARD.is_claim_first_purchase_gift == false)
            {
                returnValue = true;
            }
        }
        else
        {
            // Whole days since the reward creation time, by integer division: two and a half days
            // elapsed give day 2, so with three rows the button shows on days 0, 1 and 2.
            int firstTimePurchaseButtonNum = ((TimeUtils.GetCurrentTimeInSecond() - GameManager.Instance.signalR.dataCache.REWARD.created_time) / TimeUtils.secondsPerDay);
            if (firstTimePurchaseButtonNum < DataLoader.firstTimePurchaseShowDataList.Count)
            {
                returnValue = true;
            }
        }
        return returnValue;
    }
    public bool CheckAutoShowPanel()
    {
        bool result = false;
        // Nothing auto-shows once the profile marks the panel as shown; this method reads that
        // flag but does not set it.
        if (ProfileManager.userProfile.isFirstTimePurchasePanelShown == false)
        {
            if (GameManager.Instance.signalR.dataCache.ACHIEVEMENT.money_charged > 0)
            {
                if (GameManager.Instance.signalR.dataCache.REWARD.is_claim_first_purchase_gift == false)
                {
                    SetInfo(FistTimeRewardPanelState.PURCHASED);
                    result = true;
                }
            }
            else
            {
                int todayLoginTimes = ProfileManager.userProfile.todayLoginTimes;
                int day = ((TimeUtils.GetCurrentTimeInSecond() - GameManager.Instance.signalR.dataCache.REWARD.created_time) / TimeUtils.secondsPerDay);
                if (day < DataLoader.firstTimePurchaseShowDataList.Count)
                {
                    int loginTimes = DataLoader.firstTimePurchaseShowDataList[day].LoginTimes.Count;
                    // Within the day's list of login rows, the panel shows by chance; beyond the
                    // last row it always shows. With 3 rows, for example, the fourth start of the
                    // day skips the roll and shows.
                    if ((int)todayLoginTimes <= (int)loginTimes)
                    {
                        // ProfileManager counts this start from 1, so start n reads row n - 1.
                        int showPercentage = DataLoader.firstTimePurchaseShowDataList[day].LoginTimes[(int)ProfileManager.userProfile.todayLoginTimes - 1].showPercentage;
                        if (showPercentage > 0)
                        {
                            // Range(1, 101) gives 1 to 100, so a showPercentage of 50 shows
                            // on 50 rolls out of 100, and 100 on every roll.
                            int percent = UnityEngine.Random.Range(1, 101);
                            if (percent <= showPercentage)
                            {
                                SetInfo(FistTimeRewardPanelState.NOT_PURCHASED);
                                result = true;
                            }
                        }
                    }
                    else
                    {
                        SetInfo(FistTimeRewardPanelState.NOT_PURCHASED);
                        result = true;
                    }
                }
            }
        }
        return result;
    }

    public bool CheckShowPanelButtonClick()
    {
        bool result = false;
        // Unlike CheckAutoShowPanel, a click ignores the profile flag and the day window. A paying
        // player gets the claim mode only while the gift is unclaimed.
        if (GameManager.Instance.signalR.dataCache.ACHIEVEMENT.money_charged > 0)
        {
            if (GameManager.Instance.signalR.dataCache.REWARD.is_claim_first_purchase_gift == false)
            {
                SetInfo(FistTimeRewardPanelState.PURCHASED);
                result = true;
            }
        }
        else
        {
            SetInfo(FistTimeRewardPanelState.NOT_PURCHASED);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Only switches the panel mode; the callers have already checked whether the offer applies.
    /// </summary>
    private void SetInfo(FistTimeRewardPanelState newState)
    {
        fistTimeRewardPanelState = newState;
        switch (newState)
        {
            case FistTimeRewardPanelState.NOT_PURCHASED:
                purchaseButtonText.text = FirstTimePurchaseLanguageMap.Instance.dataLanguage.purchase;
                // Listeners are cleared first so the button fires only the action of the current
                // mode.
                purchaseButton.onClick.RemoveAllListeners();
                purchaseButton.onClick.AddListener(GotoIAP);
                countDownTimePanel.SetActive(true);

                // The total window is one day per row of the show table, less the player's age:
                // with 3 rows and a player 1 day old, 2 days remain.
                countTime = TimeUtils.secondsPerDay * DataLoader.firstTimePurchaseShowDataList.Count - GameManager.Instance.timeFromPlayerCreated;
                countDownTimeText.text = TimeUtils.FormatTime(countTime);
                deltaTime = 0f;
                purchaseButton.interactable = true;
                break;
            case FistTimeRewardPanelState.PURCHASED:
                purchaseButtonText.text = FirstTimePurchaseLanguageMap.Instance.dataLanguage.claimLabel;
                purchaseButton.onClick.RemoveAllListeners();
                purchaseButton.onClick.AddListener(SendGet1stPurchaseGift);
                countDownTimePanel.SetActive(false);
                purchaseButton.interactable = true;
                break;
            case FistTimeRewardPanelState.CLAIMED:
                // Claimed mode only switches the event off; CompleteFirstPurchaseReward opens the
                // congratulation view before calling this.
                newEventPanel.SetEvent(GameEventType.FIRST_TIME_PURCHASE, false);
                break;
            default:
                break;
        }
    }

    public void SendGet1stPurchaseGift()
    {
        foreach (FirstTimePurchaseRewardItem item in rewardList)
        {
            // Every entry shrinks and locks so the pick cannot change while the claim is pending.
            // The button stays disabled unless SetInfo later puts the panel back into a purchase
            // or claim mode.
            item.ScaleDown(.3f);
            item.toggle.interactable = false;
        }
        FirstTimePurchaseRewardItem choice = GetPickedItemReward();
        // Sends the picked weapon's category as an integer, with its id; the reply arrives through
        // the VIEW_FIRST_TIME_PURCHASE_GIFT listener registered in Start.
        GameManager.Instance.signalR.rewardHub.GetFirstTimePurchaseGift((int)choice.categoryWeapon, choice.weaponID);
        purchaseButton.interactable = false;
    }

    public void GotoIAP()
    {
        SceneManager.LoadScene("PurchaseMenu");
    }

    public void SetCgz(int id, WeaponCategory category, string name)
    {
        // Replaces the reward list with the single claimed weapon, its sprite shown at native
        // size.
        rewardFirst.SetActive(true);
        rewardListPanel.SetActive(false);
        gunImage.sprite = GunSpriteList.Instance.GetWeaponSprite(id, category);
        gunImage.SetNativeSize();
        gunName.text = name;
        newEventPanel.ShowCongratulationFirstPurchase(true);
    }

    private void FirstTimePurchaseClainCallBack(string arg0)
    {
        // The reply string is passed straight to the code converter, with no JSON unpacking.
        ResponseCode code = ServiceResponse.convertToCode(arg0);
        if (code == ResponseCode.OK)
        {
            CompleteFirstPurchaseReward();
        }
        else
        {
            MainMenu.Instance.mainMenuDialog.ShowDialog(DataLoader.responseMessage[code.ToString()], DialogAction.STAY, true);
        }
    }

    public void CompleteFirstPurchaseReward()
    {
        // Reads the toggles again rather than a stored choice; they were locked when the claim was
        // sent, so this is the same entry.
        FirstTimePurchaseRewardItem choice = GetPickedItemReward();
        SetCgz(choice.weaponID, choice.categoryWeapon, choice.weaponName.text);
        SetInfo(FistTimeRewardPanelState.CLAIMED);
    }

    public void ShowInShop()
    {
        // Uses pickId from the last GetPickedItemReward call, or 0 if none has run yet.
        FirstTimePurchaseRewardItem itemReward = rewardList[pickId];

        Shop.gunFocusID = itemReward.weaponID;

        // Gun categories open the rifle tab and also select the matching soldier class. Pistols
        // and knives only pick their tab, and other categories leave the start tab as it was.
        switch (itemReward.categoryWeapon)
        {
            case WeaponCategory.GUN_COMMANDO:
                Shop.startTapShop = ShopMenuTab.RIFLE;
                CharacterSelector.selectedSoldierClass = SoldierClass.COMMANDO;
                break;

            case WeaponCategory.GUN_MEDIC:
                Shop.startTapShop = ShopMenuTab.RIFLE;
                CharacterSelector.selectedSoldierClass = SoldierClass.MEDIC;
                break;

            case WeaponCategory.GUN_SNIPER:
                Shop.startTapShop = ShopMenuTab.RIFLE;
                CharacterSelector.selectedSoldierClass = SoldierClass.SNIPER;
                break;

            case WeaponCategory.GUN_TANK:
                Shop.startTapShop = ShopMenuTab.RIFLE;
                CharacterSelector.selectedSoldierClass = SoldierClass.TANK;
                break;

            case WeaponCategory.PISTOL:
                Shop.startTapShop = ShopMenuTab.PISTOL;
                break;

            case WeaponCategory.KNIFE:
                Shop.startTapShop = ShopMenuTab.KNIFE;
                break;
            default:
                break;
        }

        Loading.LoadScene("Shop");
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public FirstTimePurchaseRewardItem GetPickedItemReward()
    {
        // The first entry whose toggle is on wins; with none on, entry 0 is returned and recorded.
        for (int i = 0; i < rewardList.Count; i++)
        {
            if (rewardList[i].toggle.isOn == true)
            {
                pickId = i;
                return rewardList[i];
            }
        }
        pickId = 0;
        return rewardList[0];
    }
}
