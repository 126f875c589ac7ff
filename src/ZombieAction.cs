/// <summary>
/// Movement of a zombie as synced in ZombieEnemy.actionID.
/// </summary>
public enum ZombieAction
{
    WALK,
    RUN,
    JUMP
}
