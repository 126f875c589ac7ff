/// <summary>
/// The round time of a mission at one difficulty, in seconds.
/// </summary>
public class MissionTime
{
    public int duration { get; set; }
}
