/// <summary>
/// Daily login reward day sent by the server under key "46"; NOTHING (0) is no reward today.
/// </summary>
public enum RewardDayOfWeek
{
    NOTHING
}
