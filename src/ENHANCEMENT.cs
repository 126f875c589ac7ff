/// <summary>
/// The player's weapon enhancements: per weapon group a JSON array of WeaponLevel, and the
/// upgrades under way (current_enhance, a JSON array of EnhancingItem).
/// </summary>
public class ENHANCEMENT
{
    public string medic { get; set; }
    public string assassin { get; set; }
    public string tank { get; set; }
    public string commando { get; set; }
    public string common { get; set; }
    public string knife { get; set; }
    public string current_enhance { get; set; }
}
