/// <summary>
/// The player's missions: energy, when it was last restored (seconds), and per chapter a JSON
/// array of MissionDataRow.
/// </summary>
public class MISSION
{
    public int energy { get; set; }
    public int last_restore { get; set; }
    public string chapter_0 { get; set; }
    public string chapter_1 { get; set; }
    public string chapter_2 { get; set; }
    public string chapter_3 { get; set; }
}
