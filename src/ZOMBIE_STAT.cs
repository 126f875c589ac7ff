/// <summary>
/// The stats of one zombie type (zombie_id, a ZombieType): hit points, damage, armor (the share
/// of damage it stops), speeds as multiples of the defaults, its skill (ZombieSkill) and what it
/// goes for (target, a ZombieTargetPriority).
/// </summary>
public class ZOMBIE_STAT
{
    public int zombie_id { get; set; }
    public int hp { get; set; }
    public int damage { get; set; }
    public float armor { get; set; }
    public double move_speed { get; set; }
    public double attack_speed { get; set; }
    public int skill { get; set; }
    public int target { get; set; }
}
