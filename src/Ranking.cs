using UnityEngine;

/// <summary>
/// Leaderboard screen. The board on show is static so the scroller's cells (ViewRankCell) read
/// which icon set to use.
/// </summary>
public class Ranking : MonoBehaviour
{
    public static RankType rankType = RankType.DEAD_MATCH_THIS_DAY;
}
