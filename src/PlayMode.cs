/// <summary>
/// Where a match runs: against bots, online, or online zombie waves. The later names are other
/// names of the online mode.
/// </summary>
public enum PlayMode
{
    OFFLINE,
    ONLINE,
    ZOMBIE,
    NORMAL = ONLINE,
    MULTI_PLAY = ONLINE,
    DOMINATION = ONLINE,
    ONLINE_MODULE_1 = ONLINE
}
