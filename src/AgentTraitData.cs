/// <summary>
/// Chances of each behaviour for a computer soldier of one class (DataLoader.agentTraitData, by
/// SoldierClass), as fractions: the four of a free-for-all match, then the five of a team match.
/// Each group adds up to 1.
/// </summary>
public class AgentTraitData
{
    public float OFFENSIVE { get; set; }
    public float DEFENSIVE { get; set; }
    public float BALANCE { get; set; }
    public float TROLLER { get; set; }
    public float SUPPORTER { get; set; }
    public float GANKER { get; set; }
    public float TANKER { get; set; }
    public float CAMPER { get; set; }
    public float TEAM_TROLLER { get; set; }
}
