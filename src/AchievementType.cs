/// <summary>
/// The six achievement groups, numbered 0 to 5; AchievementDataController walks them by number.
/// </summary>
public enum AchievementType
{
    ACHIEVEMENT_LEVEL,
    ACHIEVEMENT_SHOP,
    ACHIEVEMENT_CHARGE_MONEY,
    ACHIEVEMENT_LOGIN_TIME,
    ACHIEVEMENT_KILL_ROW,
    ACHIEVEMENT_KILL_SPECIAL
}
