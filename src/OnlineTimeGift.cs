/// <summary>
/// A gift of the game data for staying online: after online_time milliseconds, gold and silver.
/// </summary>
public class OnlineTimeGift
{
    public int online_time { get; set; }
    public int gold { get; set; }
    public int silver { get; set; }
}
