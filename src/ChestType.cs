/// <summary>
/// Tier of a chest mail, read from key "69" of the mail data.
/// </summary>
public enum ChestType
{
    BRONZE,
    SILVER,
    GOLD
}
