/// <summary>
/// Kind of a mission requirement limit (Limit.limit_type). A TIME limit's value is in seconds.
/// </summary>
public enum MissionLimit
{
    TIME,
    SOLDIER_CLASS,
    GUN,
    PISTOL,
    SWORD,
    TIME_IN_SECOND = TIME
}
