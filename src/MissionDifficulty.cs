/// <summary>
/// Mission difficulties; their int value indexes every per-difficulty list of a mission.
/// </summary>
public enum MissionDifficulty
{
    EASY,
    MEDIUM,
    HARD,
    LEGENDARY
}
