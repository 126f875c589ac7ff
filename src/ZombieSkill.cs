/// <summary>
/// Skill of a zombie (its stat's skill value); 0 is none.
/// </summary>
public enum ZombieSkill
{
    POISON = 1
}
