/*
 * Helpers for mission progress, which is stored per chapter as a JSON string on a MISSION object.
 * GetMissionDataList deserializes a chapter's string into rows and SaveMissionDataList serializes
 * rows back into the same field, so edited rows persist only after saving. Rows are found by Id,
 * and completion and difficulty unlocks derive from each row's per-difficulty counters. The
 * helpers also read requirement limits and return fixed energy pack prices.
 */
using System.Collections.Generic;

using UnityEngine;

using Newtonsoft.Json;

public class MissionUtils {

    /// <summary>
    /// Compares each limit's stored int against the enum value and stops at the first match.
    /// </summary>
    public static bool ContainLimitType (Requirement requirement, MissionData.LIMIT_TYPE limitType) {
        for (int i  = 0; i < requirement.limit.Count; i++) {
            Limit limit = requirement.limit [i];
            if (limit.limit_type == (int) limitType) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The last CLASS limit wins; with none the class stays MEDIC, giving GUN_MEDIC, and a class
    /// outside the four cases gives GUN_COMMON.
    /// </summary>
    public static ServiceData.WEAPON_CATEGORY GetWeaponCategoryInRequirement (Requirement requirement) {
        ServiceData.CLASS_NAME className = ServiceData.CLASS_NAME.MEDIC;
        for (int i = 0; i < requirement.limit.Count; i++) {
            if (requirement.limit [i].limit_type == (int) MissionData.LIMIT_TYPE.CLASS) {
                className = (ServiceData.CLASS_NAME) requirement.limit [i].limit_value;
            }
        }
        ServiceData.WEAPON_CATEGORY weaponCategory = ServiceData.WEAPON_CATEGORY.GUN_COMMON;
        switch (className) {
        case ServiceData.CLASS_NAME.MEDIC:
            weaponCategory = ServiceData.WEAPON_CATEGORY.GUN_MEDIC;
            break;
        case ServiceData.CLASS_NAME.ASSASSIN:
            weaponCategory = ServiceData.WEAPON_CATEGORY.GUN_ASSASSIN;
            break;
        case ServiceData.CLASS_NAME.TANK:
            weaponCategory = ServiceData.WEAPON_CATEGORY.GUN_TANK;
            break;
        case ServiceData.CLASS_NAME.COMMANDO:
            weaponCategory = ServiceData.WEAPON_CATEGORY.GUN_COMMANDO;
            break;
        }
        return weaponCategory;
    }


    /// <summary>
    /// Only chapters 0 to 3 map to a field; any other id, or a null or empty string, yields a new
    /// empty list.
    /// </summary>
    public static List<MissionDataRow> GetMissionDataList (MISSION mission, int chapterID) {
        string missionDataListJson = null;
        switch (chapterID) {
        case 0:
            missionDataListJson = mission.chapter_0;
            break;
        case 1:
            missionDataListJson = mission.chapter_1;
            break;
        case 2:
            missionDataListJson = mission.chapter_2;
            break;
        case 3:
            missionDataListJson = mission.chapter_3;
            break;
        }
        if (missionDataListJson == null || missionDataListJson == string.Empty) {
            return new List<MissionDataRow> ();
        }
        // Each call deserializes fresh objects, so changes to them do not reach the MISSION until
        // SaveMissionDataList runs.
        List<MissionDataRow> missionDataList = JsonConvert.DeserializeObject<List<MissionDataRow>> (missionDataListJson);

        return missionDataList;
    }

    /// <summary>
    /// For a chapter outside 0 to 3 the serialized string is not stored anywhere.
    /// </summary>
    public static void SaveMissionDataList (MISSION mission, List<MissionDataRow> misionDataList, int chapterID) {
        string missionDataListJson = JsonConvert.SerializeObject (misionDataList);
        switch (chapterID) {
        case 0:
            mission.chapter_0 = missionDataListJson;
            break;
        case 1:
            mission.chapter_1 = missionDataListJson;
            break;
        case 2:
            mission.chapter_2 = missionDataListJson;
            break;
        case 3:
            mission.chapter_3 = missionDataListJson;
            break;
        }
    }

    /// <summary>
    /// Returns the first row with a matching Id, or null when none matches.
    /// </summary>
    public static MissionDataRow GetMissionData (List<MissionDataRow> misionDataList, int missionID) {
        for (int i = 0; i < misionDataList.Count; i++) {
            if (misionDataList [i].Id == missionID) {
                return misionDataList [i];
            }
        }
        return null;
    }

    public static MissionDataRow GetMissionData (MISSION mission, int chapterID, int missionID) {
        return GetMissionData (GetMissionDataList (mission, chapterID), missionID);
    }

    /// <summary>
    /// A mission counts as completed once any difficulty counter is above zero; a missing row
    /// counts as not completed.
    /// </summary>
    public static bool IsMissionCompleted (MissionDataRow missionData) {
        if (missionData == null) {
            return false;
        }
        if (missionData.easy > 0 || missionData.medium > 0 || missionData.hard > 0 || missionData.legend > 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each difficulty needs the previous one above zero: MEDIUM needs easy, HARD needs medium,
    /// LEGENDARY needs hard; with no row only EASY is open.
    /// </summary>
    public static bool IsDifficultyUnlocked (MissionDataRow missionData, MissionData.MISSION_DIFFICULTY missionDifficulty) {
        if (missionData == null) {
            if (missionDifficulty == MissionData.MISSION_DIFFICULTY.EASY) {
                return true;
            }
            return false;
        }
        bool isUnlocked = false;
        switch (missionDifficulty) {
        case MissionData.MISSION_DIFFICULTY.EASY:
            isUnlocked = true;
            break;
        case MissionData.MISSION_DIFFICULTY.MEDIUM:
            if (missionData.easy > 0) {
                isUnlocked = true;
            }
            break;
        case MissionData.MISSION_DIFFICULTY.HARD:
            if (missionData.medium > 0) {
                isUnlocked = true;
            }
            break;
        case MissionData.MISSION_DIFFICULTY.LEGENDARY:
            if (missionData.hard > 0) {
                isUnlocked = true;
            }
            break;
        }
        return isUnlocked;
    }

    /// <summary>
    /// Fixed prices for packs 0 to 5; any other pack id costs 0.
    /// </summary>
    public static int GetEnergyPrice (int packID) {
        int result = 0;
        switch (packID) {
        case 0:
            result = 10;
            break;
        case 1:
            result = 18;
            break;
        case 2:
            result = 26;
            break;
        case 3:
            result = 34;
            break;
        case 4:
            result = 45;
            break;
        case 5:
            result = 50;
            break;
        }
        return result;
    }

    /// <summary>
    /// An unknown difficulty returns 0; missionData is read without a null check, so it must not be
    /// null.
    /// </summary>
    public static int GetMissionDataByDifficulty (MissionData.MISSION_DIFFICULTY difficulty, MissionDataRow missionData) {
        int result = 0;
        switch (difficulty) {
        case MissionData.MISSION_DIFFICULTY.EASY:
            result = missionData.easy;
            break;
        case MissionData.MISSION_DIFFICULTY.MEDIUM:
            result = missionData.medium;
            break;
        case MissionData.MISSION_DIFFICULTY.HARD:
            result = missionData.hard;
            break;
        case MissionData.MISSION_DIFFICULTY.LEGENDARY:
            result = missionData.legend;
            break;
        }
        return result;
    }
}
