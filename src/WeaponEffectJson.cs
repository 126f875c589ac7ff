/// <summary>
/// The effect of a weapon in the game data: its kind (EffectType), how long it lasts (seconds),
/// its strength, and the chance (0 to 1) that a hit gives it.
/// </summary>
public class WeaponEffectJson
{
    public int ID { get; set; }
    public int TYPE_EFFECT { get; set; }
    public float TIME_EFFECT { get; set; }
    public float DATA_EFFECT { get; set; }
    public float PERCENT { get; set; }
}
