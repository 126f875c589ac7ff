/// <summary>
/// The player's mission progress (MISSION): per chapter, per mission, the sub-missions completed
/// at each difficulty as bit flags.
/// </summary>
public class MissionDataController
{
    /// <summary>
    /// The player's row for that mission, or null when it has never been played.
    /// </summary>
    public MissionDataRow GetMissionData(int chapterID, int missionID)
    {
        MISSION mission = GameManager.Instance.signalR.dataCache.MISSION;
        if (mission == null)
        {
            return null;
        }
        return MissionUtils.GetMissionData(mission, chapterID, missionID);
    }

    /// <summary>
    /// The sub-mission flags of one difficulty (bit 0 is the first sub-mission).
    /// </summary>
    public int GetMissionDataByDifficulty(MissionDifficulty difficulty, MissionDataRow missionData)
    {
        if (missionData == null)
        {
            return 0;
        }
        return MissionUtils.GetMissionDataByDifficulty((MissionData.MISSION_DIFFICULTY)difficulty, missionData);
    }
}
