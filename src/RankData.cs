/// <summary>
/// One player of a leaderboard page as the server sends it (keyed by rank): the player's name and
/// the kills of the board's period.
/// </summary>
public class RankData
{
    public string name { get; set; }
    public int killNum { get; set; }
}
