/*
 * Answers questions about server-supplied game events held in the shared data cache: whether an
 * event of a given type is running now, what its key/value settings are, discounted prices, and
 * which weapons are free to use per weapon category. Free weapons live in five per-category lists
 * owned by this instance; AddFreeGun fills them from event data while the event's occur time is
 * current, and UpdateEvent later drops them once it has ended. Event settings are string
 * dictionaries keyed "1", "2" and "3", parsed on demand through the GetEventData overloads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EventDataController
{
    /// <summary>
    /// Holds weapon IDs with no duplicates, because AddFreeGun checks for an existing entry before
    /// adding.
    /// </summary>
    private List<int> freeCommandoWeaponList = new List<int>();
    private List<int> freeMedicWeaponList = new List<int>();
    private List<int> freeTankWeaponList = new List<int>();
    private List<int> freeAssassinWeaponList = new List<int>();
    private List<int> freeCommonWeaponList = new List<int>();

    public EventDataController()
    {

    }

    /// <summary>
    /// Scans only event type 15; RemoveFreeGun itself ignores events still inside their occur time,
    /// so a weapon leaves its free list only after its event has ended.
    /// </summary>
    public void UpdateEvent()
    {
        for (int i = GameManager.Instance.signalR.dataCache.EVENT_LIST.Count-1; i > -1; i--)
        {
            if (GameManager.Instance.signalR.dataCache.EVENT_LIST[i].EVENT.event_id == 15)
            {
                RemoveFreeGun(GameManager.Instance.signalR.dataCache.EVENT_LIST[i]);
            }
        }
    }

    /// <summary>
    /// Returns null when no matching event is running, so callers must null-check before using the
    /// per-key overloads below.
    /// </summary>
    public Dictionary<string, string> GetEventData(GameEventType eventType)
    {
        GameEvent gameEvent = DataCache.eventController.IsInEventTime(eventType);
        if (gameEvent != null)
        {
            return gameEvent.eventData;
        }

        return null;
    }

    /// <summary>
    /// A missing key returns defaultValue; the dictionary itself must not be null.
    /// </summary>
    public int GetEventData(Dictionary<string, string> data, string key, int defaultValue)
    {
        int result = defaultValue;

        if (data.ContainsKey(key))
        {
            int.TryParse(data[key], out result);
        }

        return result;
    }

    public float GetEventData(Dictionary<string, string> data, string key, float defaultValue)
    {
        float result = defaultValue;

        if (data.ContainsKey(key))
        {
            // Parses with the invariant culture, so "0.25" reads the same whatever the device
            // locale.
            float.TryParse(data[key], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
        }

        return result;
    }

    /// <summary>
    /// The discount is a fraction stored under key "1". Example: requiredMoney 1000 with discount
    /// 0.2 gives 1000 - 200 = 800; with no running event the discount stays 0 and the price is
    /// unchanged. Prices of zero or below are returned as given.
    /// </summary>
    public int GetSalePrice(GameEventType eventType, int requiredMoney)
    {
        if (requiredMoney > 0)
        {
            float discount = 0f;
            Dictionary<string, string> eventData = DataCache.eventController.GetEventData(eventType);
            if (eventData != null)
            {
                discount = DataCache.eventController.GetEventData(eventData, "1", discount);
            }

            requiredMoney -= Mathf.RoundToInt(requiredMoney * discount);
            // A full or larger discount never makes an item free: 1000 with discount 1.0 drops to
            // 0 and is raised to 1.
            if (requiredMoney <= 0)
            {
                requiredMoney = 1;
            }
        }
        return requiredMoney;
    }

    /// <summary>
    /// The scan runs from the end of the list, so when several matching events are live, the last
    /// one in the list is returned. An event must pass both IsActive and its occur-time check for
    /// the same moment.
    /// </summary>
    public GameEvent IsInEventTime(GameEventType eventType)
    {
        GameEvent result = null;
        int gameEventType = (int)eventType;
        DateTime now = TimeUtils.GetCurrentDateTime();
        List<GameEvent> eventList = GameManager.Instance.signalR.dataCache.EVENT_LIST;
        if (eventList != null)
        {
            for (int i = eventList.Count - 1; i > -1; i--)
            {
                if (eventList[i].EVENT.event_id == gameEventType && eventList[i].IsActive(now)
                     && eventList[i].occurTime.IsInOccurTime(now))
                {
                    result = eventList[i];
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Categories with no free list, such as any not mapped in GetGunList, always answer false.
    /// </summary>
    public bool IsFreeWeapon(WeaponCategory weaponCategory, int weaponID)
    {
        List<int> gunList = GetGunList(weaponCategory);

        if (gunList != null)
        {
            for (int i = 0; i < gunList.Count; i++)
            {
                if (gunList[i] == weaponID)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Sniper weapons map to the assassin list and pistols to the common list; any other category
    /// yields null.
    /// </summary>
    List<int> GetGunList(WeaponCategory category)
    {
        List<int> gunList = null;

        switch (category)
        {
            case WeaponCategory.GUN_SNIPER:
                gunList = freeAssassinWeaponList;
                break;
            case WeaponCategory.GUN_MEDIC:
                gunList = freeMedicWeaponList;
                break;
            case WeaponCategory.GUN_COMMANDO:
                gunList = freeCommandoWeaponList;
                break;
            case WeaponCategory.GUN_TANK:
                gunList = freeTankWeaponList;
                break;
            case WeaponCategory.PISTOL:
                gunList = freeCommonWeaponList;
                break;
        }

        return gunList;
    }

    public void AddFreeGun(GameEvent gameEvent)
    {
        // Key "2" holds the weapon category number and key "3" the weapon ID; without both, or
        // outside the occur time, nothing is added.
        if (gameEvent.occurTime.IsInOccurTime(TimeUtils.GetCurrentDateTime())
            && gameEvent.eventData.ContainsKey("2")
            && gameEvent.eventData.ContainsKey("3"))
        {
            int weaponCategory = 0;
            int weaponId = -1;

            int.TryParse(gameEvent.eventData["2"], out weaponCategory);
            int.TryParse(gameEvent.eventData["3"], out weaponId);

            List<int> gunList = GetGunList((WeaponCategory)weaponCategory);

            if (gunList != null)
            {
                for (int i = 0; i < gunList.Count; i++)
                {
                    if (gunList[i] == weaponId)
                    {
                        return;
                    }
                }

                gunList.Add(weaponId);
            }
        }
    }

    private void RemoveFreeGun(GameEvent gameEvent)
    {
        if (!gameEvent.occurTime.IsInOccurTime(TimeUtils.GetCurrentDateTime())
            && gameEvent.eventData.ContainsKey("2")
            && gameEvent.eventData.ContainsKey("3"))
        {
            int weaponCategory = 0;
            int weaponID = -1;

            int.TryParse(gameEvent.eventData["2"], out weaponCategory);
            int.TryParse(gameEvent.eventData["3"], out weaponID);

            List<int> gunList = GetGunList((WeaponCategory)weaponCategory);

            if (gunList != null)
            {
                for (int i = 0; i < gunList.Count; i++)
                {
                    if (gunList[i] == weaponID)
                    {
                        gunList.RemoveAt(i);
                        // Each removal also opens the header menu's offer to buy the weapon whose
                        // trial just ended.
                        HeaderMenu.Instance.OpenBuyTrialWeapon(weaponID, (WeaponCategory)weaponCategory);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null pack counts as already holding a weapon. Only items of type 0 are checked against the
    /// inventory.
    /// </summary>
    public bool IsHasAnWeaponInCombo(COMBO_PACK pack)
    {
        if (pack == null)
        {
            return true;
        }
        foreach (COMBO_ITEM item in pack.item_list)
        {
            if (item.type == 0 && DataCache.inventoryController.HaveWeapon((WeaponCategory)item.weaponCategory, item.ItemId))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Players who have paid see the offer until the first-purchase gift is claimed. Others see it
    /// while whole days since account creation stay below the number of show entries: 2.5 days
    /// elapsed truncates to 2, which is shown when the list has 3 entries.
    /// </summary>
    public bool IsShowFirstTimePurchase()
    {
        bool result = false;
        if(GameManager.Instance.signalR.dataCache.ACHIEVEMENT.money_charged > 0)
        {
            if (!GameManager.Instance.signalR.dataCache.REWARD.is_claim_first_purchase_gift)
            {
                result = true;
            }
        }
        else
        {
            int daysFromCreate = (TimeUtils.GetCurrentTimeInSecond() - GameManager.Instance.signalR.dataCache.REWARD.created_time) / TimeUtils.secondsPerDay;
            if(daysFromCreate < DataLoader.firstTimePurchaseShowDataList.Count)
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Unlike AddFreeGun, this ignores the occur time and builds the item purely from keys "2" and
    /// "3".
    /// </summary>
    public InventoryItem GetFirstFreeGun(GameEvent gameEvent)
    {
        InventoryItem freeGun = null;

        if (gameEvent  != null)
        {
            if (gameEvent.eventData.ContainsKey("2") && gameEvent.eventData.ContainsKey("3"))
            {
                freeGun = new InventoryItem();

                int weaponCategory = 0;
                int weaponId = -1;

                int.TryParse(gameEvent.eventData["2"], out weaponCategory);
                int.TryParse(gameEvent.eventData["3"], out weaponId);

                freeGun.weaponCategory = (WeaponCategory)weaponCategory;
                freeGun.weaponID = weaponId;
            }
        }

        return freeGun;
    }
}
