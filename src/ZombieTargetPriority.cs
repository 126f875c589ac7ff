/// <summary>
/// Values follow declaration order: PLAYER is 0 and WALL is 1.
/// </summary>
public enum ZombieTargetPriority
{
    PLAYER,
    WALL
}
