using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's fixed data, read once from the JSON files under Resources/Data: soldier classes,
/// bot behaviour, weapons with their effects and enhancement tables, missions, rewards, the first-purchase
/// offer schedule, server response messages and the general texts. Weapon lists are ordered by
/// ID (knife IDs start at 10000), so pistolGunList[id] and knifeList[id - 10000] are that weapon.
/// </summary>
public class DataLoader
{
    private const string DATA_FOLDER = "Data/";

    #region Data
    /// <summary>
    /// By SoldierClass.
    /// </summary>
    public static List<SoldierData> soldierData = new List<SoldierData>();
    /// <summary>
    /// By SoldierClass.
    /// </summary>
    public static List<AgentTraitData> agentTraitData = new List<AgentTraitData>();
    public static EnhancementData enhancementData = new EnhancementData();

    public static List<WeaponJson> knifeList = new List<WeaponJson>();
    public static List<WeaponJson> pistolGunList = new List<WeaponJson>();
    private static Dictionary<WeaponCategory, List<WeaponJson>> weaponList = new Dictionary<WeaponCategory, List<WeaponJson>>();
    private static Dictionary<WeaponCategory, List<WeaponEffectJson>> weaponEffectList = new Dictionary<WeaponCategory, List<WeaponEffectJson>>();
    private static Dictionary<WeaponCategory, List<WeaponUpgradeJson>> weaponUpgradeList = new Dictionary<WeaponCategory, List<WeaponUpgradeJson>>();

    /// <summary>
    /// The missions by ID, and their rewards by mission ID, then by MissionDifficulty, then by
    /// sub-mission.
    /// </summary>
    public static List<MissionInfo> missionInfoList = new List<MissionInfo>();
    public static List<List<List<List<MissionReward>>>> missionRewardList = new List<List<List<List<MissionReward>>>>();

    private static AchievementReward achievementReward = new AchievementReward();
    public static List<OnlineTimeGift> onlineTimeGiftList = new List<OnlineTimeGift>();
    /// <summary>
    /// By day since the account was created.
    /// </summary>
    public static List<FirstTimePurchaseShowData> firstTimePurchaseShowDataList = new List<FirstTimePurchaseShowData>();
    /// <summary>
    /// Message shown for a server response, by ResponseCode name.
    /// </summary>
    public static Dictionary<string, string> responseMessage = new Dictionary<string, string>();
    public static GeneralLanguage generalLanguage = new GeneralLanguage();
    #endregion

    private static bool isLoaded;

    /// <summary>
    /// Reads every data file; later calls keep what was read. A missing or broken file is logged
    /// and leaves its data empty.
    /// </summary>
    public static void LoadData()
    {
        if (isLoaded)
        {
            return;
        }

        soldierData = Load("SoldierData", soldierData);
        agentTraitData = Load("AgentTraitData", agentTraitData);
        enhancementData = Load("EnhancementData", enhancementData);

        weaponList = Load("Weapon", weaponList);
        weaponEffectList = Load("WeaponEffect", weaponEffectList);
        weaponUpgradeList = Load("WeaponUpgrade", weaponUpgradeList);
        pistolGunList = GetWeaponList(WeaponCategory.PISTOL);
        knifeList = GetWeaponList(WeaponCategory.KNIFE);

        missionInfoList = Load("Mission", missionInfoList);
        missionRewardList = Load("MissionReward", missionRewardList);
        achievementReward = Load("AchievementReward", achievementReward);
        onlineTimeGiftList = Load("OnlineTimeGift", onlineTimeGiftList);
        firstTimePurchaseShowDataList = Load("FirstTimePurchaseShowData", firstTimePurchaseShowDataList);
        responseMessage = Load("ResponseMessage", responseMessage);
        generalLanguage = Load("GeneralLanguage", generalLanguage);

        isLoaded = true;
    }

    private static T Load<T>(string fileName, T emptyData)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(DATA_FOLDER + fileName);
        if (textAsset == null)
        {
            Debug.LogError("DataLoader: missing data file " + DATA_FOLDER + fileName);
            return emptyData;
        }
        try
        {
            T data = JsonConvert.DeserializeObject<T>(textAsset.text);
            return data != null ? data : emptyData;
        }
        catch (JsonException e)
        {
            Debug.LogError("DataLoader: cannot read " + DATA_FOLDER + fileName + ": " + e.Message);
            return emptyData;
        }
    }

    #region Weapons

    /// <summary>
    /// Every weapon of the category, by ID.
    /// </summary>
    private static List<WeaponJson> GetWeaponList(WeaponCategory category)
    {
        List<WeaponJson> list;
        if (!weaponList.TryGetValue(category, out list) || list == null)
        {
            list = new List<WeaponJson>();
        }
        return list;
    }

    /// <summary>
    /// The weapon with that ID in the category, or null when there is none.
    /// </summary>
    public static WeaponJson GetWeapon(int weaponID, WeaponCategory category)
    {
        List<WeaponJson> list = GetWeaponList(category);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].ID == weaponID)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The weapon's effect; a weapon without one gets an effect of kind 0 and chance 0.
    /// </summary>
    public static WeaponEffectJson GetWeaponEffectByCategory(int weaponID, WeaponCategory category)
    {
        List<WeaponEffectJson> list;
        if (weaponEffectList.TryGetValue(category, out list) && list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].ID == weaponID)
                {
                    return list[i];
                }
            }
        }
        WeaponEffectJson noEffect = new WeaponEffectJson();
        noEffect.ID = weaponID;
        return noEffect;
    }

    /// <summary>
    /// Same as GetWeaponEffectByCategory for the weapon kinds that are categories (every kind but
    /// the grenade, which has no effect).
    /// </summary>
    public static WeaponEffectJson GetWeaponEffectByType(int weaponID, WeaponType weaponType)
    {
        if (weaponType == WeaponType.GRENADE)
        {
            WeaponEffectJson noEffect = new WeaponEffectJson();
            noEffect.ID = weaponID;
            return noEffect;
        }
        return GetWeaponEffectByCategory(weaponID, (WeaponCategory)(int)weaponType);
    }

    /// <summary>
    /// The weapon's enhancement table; a weapon without one gets a table with no levels.
    /// </summary>
    public static WeaponUpgradeJson GetWeaponUpgrade(int weaponID, WeaponCategory category)
    {
        List<WeaponUpgradeJson> list;
        if (weaponUpgradeList.TryGetValue(category, out list) && list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].ID == weaponID)
                {
                    return list[i];
                }
            }
        }
        WeaponUpgradeJson noUpgrade = new WeaponUpgradeJson();
        noUpgrade.ID = weaponID;
        noUpgrade.DAMAGE = new int[0];
        noUpgrade.FIRE_RATE = new float[0];
        noUpgrade.ACCURACY = new float[0];
        noUpgrade.AMMO = new int[0];
        noUpgrade.GOLD_DAMAGE = new int[0];
        noUpgrade.GOLD_FIRE_RATE = new int[0];
        noUpgrade.GOLD_ACCURACY = new int[0];
        noUpgrade.GOLD_AMMO = new int[0];
        noUpgrade.TIME_DAMAGE = new int[0];
        noUpgrade.TIME_FIRE_RATE = new int[0];
        noUpgrade.TIME_ACCURACY = new int[0];
        noUpgrade.TIME_AMMO = new int[0];
        return noUpgrade;
    }

    /// <summary>
    /// Damage the weapon has gained at that enhancement level: the gains of levels 1 to level.
    /// </summary>
    public static int GetDamageByLevel(int weaponID, int level, WeaponCategory category)
    {
        return Sum(GetWeaponUpgrade(weaponID, category).DAMAGE, level);
    }

    public static float GetFireRateByLevel(int weaponID, int level, WeaponCategory category)
    {
        return Sum(GetWeaponUpgrade(weaponID, category).FIRE_RATE, level);
    }

    public static float GetAccuracyByLevel(int weaponID, int level, WeaponCategory category)
    {
        return Sum(GetWeaponUpgrade(weaponID, category).ACCURACY, level);
    }

    public static int GetAmmoByLevel(int weaponID, int level, WeaponCategory category)
    {
        return Sum(GetWeaponUpgrade(weaponID, category).AMMO, level);
    }

    private static int Sum(int[] gains, int level)
    {
        int total = 0;
        for (int i = 0; gains != null && i < level && i < gains.Length; i++)
        {
            total += gains[i];
        }
        return total;
    }

    private static float Sum(float[] gains, int level)
    {
        float total = 0f;
        for (int i = 0; gains != null && i < level && i < gains.Length; i++)
        {
            total += gains[i];
        }
        return total;
    }

    #endregion

    #region Rewards

    /// <summary>
    /// A mission's rewards at one difficulty, by sub-mission; empty when the mission has none.
    /// </summary>
    public static List<List<MissionReward>> GetMissionRewardListByDifficulty(List<List<List<MissionReward>>> missionRewardInfo, MissionDifficulty difficulty)
    {
        int index = (int)difficulty;
        if (missionRewardInfo == null || index < 0 || index >= missionRewardInfo.Count || missionRewardInfo[index] == null)
        {
            return new List<List<MissionReward>>();
        }
        return missionRewardInfo[index];
    }

    /// <summary>
    /// The reward steps of one achievement group, in order.
    /// </summary>
    public static List<RewardItem> GetAchievementRewardList(AchievementType achievementType)
    {
        List<RewardItem> list = null;
        switch (achievementType)
        {
            case AchievementType.ACHIEVEMENT_LEVEL:
                list = achievementReward.ACHIEVEMENT_LEVEL;
                break;
            case AchievementType.ACHIEVEMENT_SHOP:
                list = achievementReward.ACHIEVEMENT_SHOP;
                break;
            case AchievementType.ACHIEVEMENT_CHARGE_MONEY:
                list = achievementReward.ACHIEVEMENT_CHARGE_MONEY;
                break;
            case AchievementType.ACHIEVEMENT_LOGIN_TIME:
                list = achievementReward.ACHIEVEMENT_LOGIN_TIME;
                break;
            case AchievementType.ACHIEVEMENT_KILL_ROW:
                list = achievementReward.ACHIEVEMENT_KILL_ROW;
                break;
            case AchievementType.ACHIEVEMENT_KILL_SPECIAL:
                list = achievementReward.ACHIEVEMENT_KILL_SPECIAL;
                break;
        }
        return list ?? new List<RewardItem>();
    }

    #endregion
}
