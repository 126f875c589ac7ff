/// <summary>
/// What the player owns: per weapon group a JSON array of weapon ids, and the number of each
/// grenade.
/// </summary>
public class INVENTORY
{
    public string medic { get; set; }
    public string assassin { get; set; }
    public string tank { get; set; }
    public string commando { get; set; }
    public string common { get; set; }
    public int grenade_explosive { get; set; }
    public int grenade_flashbang { get; set; }
    public int grenade_smoke { get; set; }
}
