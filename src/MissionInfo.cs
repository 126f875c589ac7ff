using System.Collections.Generic;

/// <summary>
/// A mission of the game data: its id, name and map (MapName), its sub-missions, and per
/// difficulty (MissionDifficulty as index) the round time and the bots to fight.
/// </summary>
public class MissionInfo
{
    public int id { get; set; }
    public string name { get; set; }
    public int map { get; set; }
    public List<SubMission> sub_mission { get; set; }
    public List<MissionTime> time_Difficulty { get; set; }
    public List<List<MissionBot>> bot_difficulty { get; set; }
}
