/// <summary>
/// An enhancement under way: the weapon (id and WeaponCategory), the stat (EnhanceType) and when
/// it started, in seconds.
/// </summary>
public class EnhancingItem
{
    public int id { get; set; }
    public int category { get; set; }
    public int enhance_type { get; set; }
    public int time { get; set; }
}
