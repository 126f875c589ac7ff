/*
 * Shows the cached combo pack offer with its rows, its discounted total and a countdown to the
 * event end, and handles buying it. OnEnable fills the rows through SetData and subscribes to the
 * buy and pack-update events; without a cached pack it switches the combo event off on the panel
 * instead. BuyCombo checks the player's dollars against the discounted total computed in SetData
 * and sends the purchase. BuyComboCallBack applies the server's dollar balance and then grants
 * each item of the stored pack locally. Update redraws the remaining time only when the
 * whole-second value changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Collections.Generic;

public class EventCombo : MonoBehaviour
{
    public NewEventsPanel newEventPanel;
    public Text titleEventLabel;
    public Text totalNewPrice;
    public Text totalOldPrice;
	public Text timeRemaining;
	public ComboItemRow[] allRow;

    /// <summary>
    /// Taken from the first occurrence window of the active combo event; OnEnable leaves it
    /// unchanged when it finds no such event or occurrence.
    /// </summary>
    private DateTime endTime;
    /// <summary>
    /// Last remaining-seconds value drawn, so the label is rewritten only when that value changes.
    /// </summary>
    private int cacheRemainingTime;

    /// <summary>
    /// Discounted total from the last SetData; BuyCombo compares the player's dollars against it.
    /// </summary>
    private int newTotalPriceNum;

    /// <summary>
    /// Pack read in the last SetData; BuyComboCallBack grants its items after a successful
    /// purchase.
    /// </summary>
    private COMBO_PACK pack;

	void Start () 
	{
        titleEventLabel.text = EventPanelLanguageMap.Instance.dataLanguage.comboPack;
	}

    private void OnEnable()
    {
        if (GameManager.Instance.signalR.dataCache.comboPack != null)
        {
            // Passed an empty string because SetData ignores its argument and always reads the
            // cached pack; the string parameter lets the same method be registered as the
            // GET_COMBO_PACK listener below.
            SetData(string.Empty);
            GameEvent gameEvent = DataCache.eventController.IsInEventTime(GameEventType.COMBO_PACK);
            if (gameEvent != null && gameEvent.occurTime.time.Count > 0)
            {
                endTime = gameEvent.occurTime.time[0].end;
            }
            EventManager.Instance.AddListener(ActionType.BUY_COMBO_PACK, BuyComboCallBack, true);
            EventManager.Instance.AddListener(ActionType.GET_COMBO_PACK, SetData, false);
        }
        else
        {
            newEventPanel.SetEvent(GameEventType.COMBO_PACK, false);
        }
    }

    void Update () 
	{
        int currentTime = TimeUtils.GetCurrentTimeInSecond();
        
        int timeOfEvent = TimeUtils.ConvertToTimeInSecond(endTime);
        int remainDuration = timeOfEvent - currentTime;

        if (remainDuration != cacheRemainingTime)
        {
            cacheRemainingTime = remainDuration;
            timeRemaining.text = TimeUtils.FormatTime(remainDuration);
        }
        // Once the end time is reached, this runs on every frame while the value stays at or below
        // zero, asking the events panel to re-check what it shows.
        if (cacheRemainingTime <= 0)
        {
            newEventPanel.CheckShowEventPanel();
        }
    }

    public void SetData(string data)
    {
        int totalOldPriceNum = 0;
        pack = GameManager.Instance.signalR.dataCache.comboPack;
        if (pack == null)
        {
            return;
        }
        if (pack.item_list == null)
        {
            return;
        }

        // Rows map to items by index. Rows past the item count are hidden, and items beyond the
        // row count are neither shown nor added to the old total.
        for (int i = 0; i < allRow.Length; i++)
        {
            if (i < pack.item_list.Count)
            {
                allRow[i].SetData(pack.item_list[i]);
                totalOldPriceNum += pack.item_list[i].price;
            }
            else
            {
                allRow[i].gameObject.SetActive(false);
            }
        }

        float totalPercent = 0;
        Dictionary<string, string> eventDataSet = DataCache.eventController.GetEventData(GameEventType.COMBO_PACK);
        if (eventDataSet != null)
        {
            // The discount fraction is read from the event data under key "1", starting from 0
            // when the event has no data.
            totalPercent = DataCache.eventController.GetEventData(eventDataSet, "1", totalPercent);
        }
        // The cast truncates: an old total of 999 with a discount of 0.15 gives 849.15, shown as
        // 849.
        newTotalPriceNum = (int)(((float)totalOldPriceNum) * (1 - totalPercent));
        totalOldPrice.text = EventPanelLanguageMap.Instance.dataLanguage.total + " : " + totalOldPriceNum;
        totalNewPrice.text = newTotalPriceNum.ToString();
    }

    public void BuyCombo()
    {
        // This is only a client-side check. The purchase is sent with the pack id, and the result
        // arrives in BuyComboCallBack.
        if (GameManager.Instance.signalR.dataCache.PLAYER.dollar >= newTotalPriceNum)
        {
            GameManager.Instance.signalR.shopHub.BuyComboPack(GameManager.Instance.signalR.dataCache.comboPack.id);
        }
        else
        {
            MainMenu.Instance.mainMenuDialog.ShowDialog(DataLoader.responseMessage[ResponseCode.NOT_ENOUGH_DOLLAR.ToString()], DialogAction.CHARGE_MONEY, true);
        }
    }

    public void BuyComboCallBack(string data)
    {
        // Key "0" holds the response code and, on success, key "15" holds the player's new dollar
        // balance.
        Dictionary<string, string> rs = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
        ResponseCode code = ServiceResponse.convertToCode(rs["0"]);
        if (code == ResponseCode.OK)
        {
            MainMenu.Instance.mainMenuDialog.ShowDialog(EventPanelLanguageMap.Instance.dataLanguage.buyComboSuccess, DialogAction.STAY, true);
            int playerDolar = int.Parse(rs["15"]);
            GameManager.Instance.signalR.dataCache.PLAYER.dollar = playerDolar;
            HeaderMenu.SetGold(GameManager.Instance.signalR.dataCache.PLAYER.dollar);
            newEventPanel.SetEvent(GameEventType.COMBO_PACK, false);
            newEventPanel.CheckShowOrHidePanel();

            // Items are granted locally from the pack kept by SetData. Weapons are added once
            // each, grenades once per unit of quantity, and silver is added to the player's coin
            // total with the header refreshed.
            if (pack != null)
            {
                foreach (COMBO_ITEM item in pack.item_list)
                {
                    switch ((ComboItem)(item.type))
                    {
                        case ComboItem.WEAPON:
                            WeaponCategory category = (WeaponCategory)(item.weaponCategory);
                            DataCache.inventoryController.AddWeapon(category, item.ItemId);
                            break;
                        case ComboItem.GRENADE:
                            for (int j = 0; j < item.quantity; j++)
                            {
                                DataCache.inventoryController.AddGrenade((GrenadeType)item.ItemId);
                            }
                            break;
                        case ComboItem.SILVER:
                            GameManager.Instance.signalR.dataCache.PLAYER.coin += item.quantity;
                            HeaderMenu.SetSilver(GameManager.Instance.signalR.dataCache.PLAYER.coin);
                            break;
                        case ComboItem.CHEST:
                            break;
                    }
                }
            }

        }
        else
        {
            MainMenu.Instance.mainMenuDialog.ShowDialog(DataLoader.responseMessage[code.ToString()], DialogAction.STAY, true);
        }
    }
}
