using System.Collections.Generic;

/// <summary>
/// One goal of a mission: its kind (MissionType) and per difficulty what it requires.
/// </summary>
public class SubMission
{
    public int type { get; set; }
    public List<Requirement> requirement_list { get; set; }
}
