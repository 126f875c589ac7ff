/*
 * Prices and validates weapon enhancement for the weapon selected in EnhancementMenu's static
 * fields. The enhancement cost comes from the enhancement table row for the weapon's current
 * level, scaled by a weapon number derived from its id. The finish-now cost adds the whole minutes
 * still remaining. Both prices go through the event sale price. The Try methods check their
 * preconditions in order and return the first failing code, or SUCCESS.
 */
using UnityEngine;

public class EnhancementController : MonoBehaviour {

    #region Enhance
    public static int GetEnhancementCost () {
        DataCache dataCache = GameManager.instance.signalR.dataCache;

        int level = dataCache.GetWeaponLevel (EnhancementMenu.selectedWeaponID,
                        EnhancementMenu.selectedWeaponCategory, EnhancementMenu.selectedEnhanceTab);

        // The current weapon level indexes the table directly, so every reachable level needs a
        // row in DATA.
        EnhancementShopData enhanceCost = DataLoader.enhancementData.DATA [level];
        // Weapon number is id+1, with 10000 removed for ids at or above it, so id 4 and id 10004
        // both give 5; with init_price 100 and mul_price 20 that prices at 200 before any sale.
        int weaponID = EnhancementMenu.selectedWeaponID + 1;
        if (weaponID >= 10000) {
            weaponID -= 10000;
        }
        int result = enhanceCost.init_price + (weaponID * enhanceCost.mul_price);
        result = EventUtils.GetSalePrice (GameEventData.EVENT_TYPE.ENHANCE_WEAPON, result);
        return result;
    }

    public static int GetFinishNowCost (EnhancingItem enhancingItem) {
        int finishTime = GetFinishTimeOfEnhancement (enhancingItem);

        int currentTime = TimeUtils.GetCurrentTimeInSecond () + GameManager.instance.signalR.deltaSecondsWithServer;
        // Remaining time is rounded down to whole minutes and clamped at 0 once finished; e.g. 150
        // seconds left gives 2.
        int minute = (finishTime - currentTime) / 60;
        if (minute < 0) {
            minute = 0;
        }
        // The weapon number here comes from the menu selection, while the finish time above comes
        // from the passed item.
        int weaponID = EnhancementMenu.selectedWeaponID + 1;
        if (weaponID >= 10000) {
            weaponID -= 10000;
        }
        // E.g. weapon number 5 with 2 minutes left costs 10*5+2 = 52 before any sale.
        int result = (10 * weaponID) + minute;
        result = EventUtils.GetSalePrice (GameEventData.EVENT_TYPE.ENHANCE_WEAPON, result);
        return result;
    }

    public static ServiceResponse.CODE TryEnhanceItem () {
        DataCache dataCache = GameManager.instance.signalR.dataCache;

        EnhancingItem enhancingItem = dataCache.GetEnhancingItem (EnhancementMenu.selectedWeaponID,
                                          EnhancementMenu.selectedWeaponCategory, EnhancementMenu.selectedEnhanceTab);
        // A weapon already in the queue cannot be enhanced again until it finishes.
        if (enhancingItem != null) {
            return ServiceResponse.CODE.WEAPON_IS_ENHANCING;
        }
        // The queue holds at most four items; a null list skips this limit.
        if (dataCache.enhancingItemList != null && dataCache.enhancingItemList.Count >= 4) {
            return ServiceResponse.CODE.MAX_ENHANCEMENT_QUEUE_REACHED;
        }

        int cost = GetEnhancementCost ();
        if (dataCache.PLAYER.dollar < cost) {
            return ServiceResponse.CODE.NOT_ENOUGH_DOLLAR;
        }

        return ServiceResponse.CODE.SUCCESS;
    }

    public static ServiceResponse.CODE TryFinishNowEnhanceItem () {
        DataCache dataCache = GameManager.instance.signalR.dataCache;

        EnhancingItem enhancingItem = dataCache.GetEnhancingItem (EnhancementMenu.selectedWeaponID,
                                          EnhancementMenu.selectedWeaponCategory, EnhancementMenu.selectedEnhanceTab);
        // Finishing now needs an existing queued enhancement for the selected weapon.
        if (enhancingItem == null) {
            return ServiceResponse.CODE.ENHANCING_ITEM_NOT_FOUND;
        }
        int cost = GetFinishNowCost (enhancingItem);
        if (dataCache.PLAYER.dollar < cost) {
            return ServiceResponse.CODE.NOT_ENOUGH_DOLLAR;
        }

        return ServiceResponse.CODE.SUCCESS;
    }
    #endregion

    public static int GetFinishTimeOfEnhancement (EnhancingItem enhancingItem) {
        int level = GameManager.instance.signalR.dataCache.GetWeaponLevel (enhancingItem);

        EnhancementShopData enhanceCost = (EnhancementShopData) DataLoader.enhancementData.DATA [level];

        int weaponID = enhancingItem.id + 1;
        if (weaponID >= 10000) {
            weaponID -= 10000;
        }

        // Table times are multiplied by 60 to get seconds; e.g. init_time 30, mul_time 2 and
        // weapon number 5 give 1800+600 = 2400 seconds.
        int enhancingTime = enhanceCost.init_time * 60 + (weaponID * enhanceCost.mul_time) * 60;

        // The item's time is its start in seconds, so the sum is the finish moment on the same
        // clock.
        int finishTime = enhancingItem.time + enhancingTime;

        return finishTime;
    }
}
