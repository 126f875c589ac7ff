/// <summary>
/// One leaderboard row for the scroller; rank -1 is an empty row.
/// </summary>
public class RankScrollerData
{
    public int rank;
    public int idUser;
    public string name;
    public int killNum;
    public int deadNum;
    public int winNum;
    public int loseNum;
}
