/// <summary>
/// Two implicitly numbered values: READY is 0 and WAITING is 1.
/// </summary>
public enum PingState
{
    READY,
    WAITING
}
