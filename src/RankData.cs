/// <summary>
/// One player of a leaderboard page as the server sends it (keyed by rank): the player's id and
/// name, and the kills, deaths, wins and losses of the board's period.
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
