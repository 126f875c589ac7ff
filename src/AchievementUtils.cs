/*
 * Computes achievement progress values from the player's cached server data. The constructor
 * parses each class's owned-weapon JSON from the inventory cache into integer lists once, so the
 * shop checks see the inventory as it was when this object was built. GetAchievementProgress
 * dispatches on the achievement type to readers for level, shop purchases, login count, multi-kill
 * streaks or kill stats. The streak and kill readers map a flat achievement index onto one stat by
 * walking consecutive threshold arrays, using each array's length as the number of tiers for that
 * stat. Money progress is read through its own public method.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class AchievementUtils {

    /// <summary>
    /// Owned weapon ids for each class, filled once by the constructor and never refreshed
    /// afterwards.
    /// </summary>
    List<int> medicWeaponList;
    List<int> assassinWeaponList;
    List<int> tankerWeaponList;
    List<int> commandoWeaponList;
    List<int> commonWeaponList;

    /// <summary>
    /// Tier tables; this class reads only their Length, which sets how many consecutive achievement
    /// indexes belong to each stat.
    /// </summary>
    int[] thresholdKill = {20, 100, 500, 1000};

    int[] thresholdGrenadeKill = {1, 20, 100, 500};

    int[] thresholdHeadshot = { 20, 100, 300, 500, 1000 };

    int[] thresholdKnifeKill = { 1, 20, 100, 500, 1000 };

    int[] thresholdDoubleKill = { 1, 20, 100, 1000 };

    int[] thresholdTripleKill = { 1, 20, 100, 1000 };

    int[] thresholdQuadraKill = { 1, 20, 100, 1000 };

    int[] thresholdPentaKill = { 1, 20, 100, 1000 };

    public AchievementUtils () {
        medicWeaponList = JsonConvert.DeserializeObject<List<int>> (GameManager.instance.signalR.dataCache.INVENTORY.medic);
        assassinWeaponList = JsonConvert.DeserializeObject<List<int>> (GameManager.instance.signalR.dataCache.INVENTORY.assassin);
        tankerWeaponList = JsonConvert.DeserializeObject<List<int>> (GameManager.instance.signalR.dataCache.INVENTORY.tank);
        commandoWeaponList = JsonConvert.DeserializeObject<List<int>> (GameManager.instance.signalR.dataCache.INVENTORY.commando);
        commonWeaponList = JsonConvert.DeserializeObject<List<int>> (GameManager.instance.signalR.dataCache.INVENTORY.common);
    }

    #region General

    /// <summary>
    /// The meaning of index depends on the type: a purchase slot for shop, a tier position for kill
    /// and streak stats, and it is ignored otherwise; unknown types fall back to level progress.
    /// </summary>
    public int GetAchievementProgress (int index, ServiceData.ACHIEVEMENT_TYPE achievementType) {
        switch (achievementType) {
        case ServiceData.ACHIEVEMENT_TYPE.ACHIEVEMENT_LEVEL:
            return GetAchievementLevelProgress ();
        case ServiceData.ACHIEVEMENT_TYPE.ACHIEVEMENT_SHOP:
            return GetAchievementShopProgress (index);
        case ServiceData.ACHIEVEMENT_TYPE.ACHIEVEMENT_LOGIN_TIME:
            return GetAchievementLoginProgress ();
        case ServiceData.ACHIEVEMENT_TYPE.ACHIEVEMENT_KILL_ROW:
            return GetAchievementRampageProgress (index);
        case ServiceData.ACHIEVEMENT_TYPE.ACHIEVEMENT_KILL_SPECIAL:
            return GetAchievementKillProgress (index);
        default:
            return GetAchievementLevelProgress ();
        }
    }

    #endregion

    #region Level
    int GetAchievementLevelProgress () {
        // Integer division turns maximum EXP into a level, e.g. 2500 EXP gives 2 and 999 gives 0.
        int level = GameManager.instance.signalR.dataCache.GetMaxEXP() / 1000;
        return level;
    }
    #endregion

    #region Shop
    /// <summary>
    /// Index 0 asks for any gun, index 1 for any sword, and any higher index n checks weapon id n-1
    /// across the four class lists, giving 0 to 4; e.g. index 5 counts the classes that own id 4.
    /// </summary>
    int GetAchievementShopProgress (int index) {
        switch(index) {
        case 0:
            if (IsBuyFirstGun(medicWeaponList, assassinWeaponList, tankerWeaponList, commandoWeaponList, commonWeaponList)) {
                return 1;
            }
            return 0;
        case 1:
            if (IsBuyFirstSword(commonWeaponList)) {
                return 1;
            }
            return 0;
        default:
            return CheckBuyAllGunByID(index - 1, medicWeaponList, assassinWeaponList, tankerWeaponList, commandoWeaponList);
        }
    }

    /// <summary>
    /// Any nonzero id in a class list counts as a gun; in the common list only nonzero ids below
    /// 10000 count, because higher ids are treated as swords by IsBuyFirstSword.
    /// </summary>
    bool IsBuyFirstGun(List<int> medicWeaponList, List<int> assassinWeaponList, List<int> tankerWeaponList, List<int> commandoWeaponList, List<int> commonWeaponList) {
        foreach (int id in medicWeaponList) {
            if (id != 0) {
                return true;
            }
        }
        foreach (int id in assassinWeaponList) {
            if (id != 0) {
                return true;
            }
        }
        foreach (int id in tankerWeaponList) {
            if (id != 0 ) {
                return true;
            }
        }
        foreach (int id in commandoWeaponList) {
            if (id != 0) {
                return true;
            }
        }
        foreach (int id in commonWeaponList) {
            if (id != 0 && id < 10000) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only common-list ids above 10000 count as swords.
    /// </summary>
    bool IsBuyFirstSword (List<int> commonWeaponList) {
        foreach (int id in commonWeaponList) {
            if (id > 10000) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts how many of the four class lists contain the id, so the result ranges from 0 to 4;
    /// the common list is not included.
    /// </summary>
    int CheckBuyAllGunByID (int index, List<int> medicWeaponList, List<int> assassinWeaponList, List<int> tankerWeaponList, List<int> commandoWeaponList) {
        int progress = 0;
        if(IsBuyGunInCategory(index, medicWeaponList)) {
            progress++;
        }
        if(IsBuyGunInCategory(index, assassinWeaponList)) {
            progress++;
        }

        if(IsBuyGunInCategory(index, tankerWeaponList)) {
            progress++;
        }

        if(IsBuyGunInCategory(index, commandoWeaponList)) {
            progress++;
        }

        return progress;
    }

    /// <summary>
    /// Scans the whole list and reports whether any element equals index.
    /// </summary>
    bool IsBuyGunInCategory(int index, List<int> gunList) {
        bool boughtGunInGunCategory = false;
        foreach (int id in gunList) {
            if (id == index) {
                boughtGunInGunCategory = true;
            }
        }
        if (!boughtGunInGunCategory) {
            return false;
        }
        return true;
    }
    #endregion

    #region Login
    int GetAchievementLoginProgress () {
        return GameManager.instance.signalR.dataCache.ACHIEVEMENT.number_login;
    }
    #endregion

    #region Money Charged

    /// <summary>
    /// Returned as a double straight from the achievement cache, without passing through
    /// GetAchievementProgress.
    /// </summary>
    public double GetAchievementMoneyProgress () {
        return GameManager.instance.signalR.dataCache.ACHIEVEMENT.money_charged;
    }
    #endregion

    #region Kill

    /// <summary>
    /// Index ranges follow the array lengths 4, 4, 5 and 5: 0-3 kills, 4-7 grenade kills, 8-12
    /// headshots, 13-17 knife kills, and 18 or higher falls back to total kills; e.g. index 9
    /// returns head_shot.
    /// </summary>
    int GetAchievementKillProgress (int index) {
        int threshold;
        threshold = thresholdKill.Length;
        if (index < threshold) {
            return GameManager.instance.signalR.dataCache.PLAYER.kill;
        }

        threshold += thresholdGrenadeKill.Length;
        if (index < threshold) {
            return GameManager.instance.signalR.dataCache.PLAYER.grenade_kill;
        }

        threshold  += thresholdHeadshot.Length;
        if( index < threshold) {
            return GameManager.instance.signalR.dataCache.PLAYER.head_shot;
        }

        threshold += thresholdKnifeKill.Length;
        if (index < threshold) {
            return GameManager.instance.signalR.dataCache.PLAYER.knife_kill;
        }

        return GameManager.instance.signalR.dataCache.PLAYER.kill;
    }
    #endregion

    #region Rampage

    /// <summary>
    /// With four tiers per stat, 0-3 read double kills, 4-7 triple, 8-11 quadra, 12-15 penta, and
    /// 16 or higher returns total kills; e.g. index 10 returns quadra_kill.
    /// </summary>
    int GetAchievementRampageProgress (int index) {
        int threshold;
        threshold = thresholdDoubleKill.Length;
        if(index < threshold) {
            return GameManager.instance.signalR.dataCache.PLAYER.double_kill;
        }

        threshold += thresholdTripleKill.Length;
        if( index < threshold) {
            return GameManager.instance.signalR.dataCache.PLAYER.triple_kill;
        }

        threshold += thresholdQuadraKill.Length;
        if( index < threshold) {
            return GameManager.instance.signalR.dataCache.PLAYER.quadra_kill;
        }

        threshold += thresholdPentaKill.Length;
        if ( index < threshold) {
            return GameManager.instance.signalR.dataCache.PLAYER.penta_kill;
        }

        return GameManager.instance.signalR.dataCache.PLAYER.kill;
    }
    #endregion
}
