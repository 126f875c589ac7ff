using System.Collections.Generic;

/// <summary>
/// The offline mission being played: chapter, mission and difficulty chosen on the mission screen,
/// and its controller (the mission's info and rewards), which that screen sets when the mission
/// starts; without one, the battle runs with no sub-missions.
/// </summary>
public class MissionData
{
    /// <summary>
    /// Kinds of a requirement limit, with the values of MissionLimit.
    /// </summary>
    public enum LIMIT_TYPE
    {
        TIME = (int)MissionLimit.TIME,
        CLASS = (int)MissionLimit.SOLDIER_CLASS,
        GUN = (int)MissionLimit.GUN,
        PISTOL = (int)MissionLimit.PISTOL,
        SWORD = (int)MissionLimit.SWORD
    }

    /// <summary>
    /// Difficulties, with the values of MissionDifficulty.
    /// </summary>
    public enum MISSION_DIFFICULTY
    {
        EASY = (int)MissionDifficulty.EASY,
        MEDIUM = (int)MissionDifficulty.MEDIUM,
        HARD = (int)MissionDifficulty.HARD,
        LEGENDARY = (int)MissionDifficulty.LEGENDARY
    }

    public static MissionController missionController;
    public static int chapterID;
    public static int missionID;
    public static MissionDifficulty difficulty;

    /// <summary>
    /// One mission's data: missionInfo, and missionRewardInfo, its rewards by difficulty
    /// (MissionDifficulty as index), then by sub-mission.
    /// </summary>
    public class MissionController
    {
        public MissionInfo missionInfo;
        public List<List<List<MissionReward>>> missionRewardInfo;

        public MissionController(MissionInfo missionInfo, List<List<List<MissionReward>>> missionRewardInfo)
        {
            this.missionInfo = missionInfo;
            this.missionRewardInfo = missionRewardInfo;
        }

        /// <summary>
        /// What the sub-mission at subMissionIndex asks at that difficulty.
        /// </summary>
        public Requirement GetMissionRequirements(int subMissionIndex, MissionDifficulty missionDifficulty)
        {
            return missionInfo.sub_mission[subMissionIndex].requirement_list[(int)missionDifficulty];
        }
    }
}
