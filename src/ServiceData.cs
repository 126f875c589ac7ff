/// <summary>
/// Session-wide settings and the numbering the server uses.
/// </summary>
public class ServiceData
{
    /// <summary>
    /// Address of the game server, handed out by the proxy (ProxyHub) before connecting.
    /// </summary>
    public static string baseURL = string.Empty;

    /// <summary>
    /// True while the Loading scene is up; server messages that need the next scene wait until
    /// it is cleared.
    /// </summary>
    public static bool isLoading = false;

    /// <summary>
    /// Set at start on devices with little memory: fewer effects and 30 frames a second.
    /// </summary>
    public static bool isLowGraphics = false;

    /// <summary>
    /// Soldier classes in the server's order (the order of the SOLDIER fields).
    /// </summary>
    public enum CLASS_NAME
    {
        MEDIC,
        ASSASSIN,
        TANK,
        COMMANDO
    }

    /// <summary>
    /// Weapon groups in the server's order: the four class guns, then the guns every class uses.
    /// </summary>
    public enum WEAPON_CATEGORY
    {
        GUN_MEDIC,
        GUN_ASSASSIN,
        GUN_TANK,
        GUN_COMMANDO,
        GUN_COMMON
    }
}
