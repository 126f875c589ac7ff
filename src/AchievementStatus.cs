/// <summary>
/// State of one achievement reward, stored in two bits per reward of the ACHIEVEMENT fields:
/// 0 is not reached yet, NOT_RECEIVED is reached with the reward still to claim, RECEIVED is
/// claimed.
/// </summary>
public enum AchievementStatus
{
    NOT_RECEIVED = 1,
    RECEIVED = 2
}
