/// <summary>
/// Leaderboard kind, sent to and echoed by the server as its integer value.
/// </summary>
public enum RankType
{
    DEAD_MATCH_THIS_DAY,
    DEAD_MATCH_THIS_WEEK,
    TEAM_MATCH_THIS_DAY,
    TEAM_MATCH_THIS_WEEK
}
