/// <summary>
/// How far each stat of one weapon has been enhanced.
/// </summary>
public class WeaponLevel
{
    public int id { get; set; }
    public int damage_level { get; set; }
    public int fire_rate_level { get; set; }
    public int accuracy_level { get; set; }
    public int ammo_level { get; set; }
}
