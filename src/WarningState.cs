/// <summary>
/// Countdown stage of a planted C4.
/// </summary>
public enum WarningState
{
    INACTIVE,
    GREEN_ALERT,
    YELLOW_ALERT,
    RED_ALERT,
    DEFUSED,
    EXPLODED
}
