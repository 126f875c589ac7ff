/// <summary>
/// State of one online-time gift row: not reached, counting, ready to claim, claimed.
/// </summary>
public enum ReceiveState
{
    NOT_REACHED,
    CURRENT_PROGRESS,
    WAIT_FOR_RECEIVE,
    REACHED
}
