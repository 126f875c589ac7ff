/// <summary>
/// Direction of a capture-the-flag flag, as the MoveFlag message numbers it.
/// </summary>
public enum FlagMoveDirection
{
    STOP,
    UP,
    DOWN
}
