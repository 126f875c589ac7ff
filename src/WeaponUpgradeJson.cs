/// <summary>
/// The enhancement table of a weapon in the game data: per level, what each stat gains, its price
/// in gold and how long it takes (seconds).
/// </summary>
public class WeaponUpgradeJson
{
    public int ID { get; set; }
    public int[] DAMAGE { get; set; }
    public float[] FIRE_RATE { get; set; }
    public float[] ACCURACY { get; set; }
    public int[] AMMO { get; set; }
    public int[] GOLD_DAMAGE { get; set; }
    public int[] GOLD_FIRE_RATE { get; set; }
    public int[] GOLD_ACCURACY { get; set; }
    public int[] GOLD_AMMO { get; set; }
    public int[] TIME_DAMAGE { get; set; }
    public int[] TIME_FIRE_RATE { get; set; }
    public int[] TIME_ACCURACY { get; set; }
    public int[] TIME_AMMO { get; set; }
}
