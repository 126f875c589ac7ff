/// <summary>
/// Action written into ZombieEnemy.actionID before a sync; shares its numbers with ZombieAction.
/// </summary>
public enum ENEMY_ACTION
{
    WALK = (int)ZombieAction.WALK,
    JUMP = (int)ZombieAction.JUMP,
    DIE = 3
}
