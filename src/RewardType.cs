/// <summary>
/// Kind of a mail, chest or mission reward.
/// </summary>
public enum RewardType
{
    GOLD,
    SILVER,
    EXP_CARD,
    EXPLOSIVE,
    FLASHBANG,
    SMOKE
}
