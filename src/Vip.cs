/// <summary>
/// VIP membership level (PLAYER.vip_level); 0 is no membership.
/// </summary>
public enum Vip
{
    SILVER = 1,
    GOLD = 2
}
