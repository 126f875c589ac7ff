/// <summary>
/// Bots of a mission at one difficulty: how many (number) of which soldier class, at which level.
/// </summary>
public class MissionBot
{
    public int soldier { get; set; }
    public int level { get; set; }
    public int number { get; set; }
}
