/// <summary>
/// The player's result in one mission: per difficulty the bits of the sub-missions done (0 when
/// not played).
/// </summary>
public class MissionDataRow
{
    public int Id { get; set; }
    public int easy { get; set; }
    public int medium { get; set; }
    public int hard { get; set; }
    public int legend { get; set; }
}
