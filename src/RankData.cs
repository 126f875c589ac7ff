/// <summary>
/// One player of a leaderboard page as the server sends it (keyed by rank): the player's name and
/// the kills of the board's period. No code fixed the rest of the row; the player's id and the
/// deaths, wins and losses that the board's cells show come under the names RankScrollerData gives
/// them.
/// </summary>
public class RankData
{
    public int idUser { get; set; }
    public string name { get; set; }
    public int killNum { get; set; }
    public int deadNum { get; set; }
    public int winNum { get; set; }
    public int loseNum { get; set; }
}
