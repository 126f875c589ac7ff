/// <summary>
/// How a kill was made. The value indexes KillHistoryDisplay.killMethod, so that array follows this order.
/// </summary>
public enum KillMethod
{
    GUN,
    PISTOL,
    KNIFE,
    GRENADE,
    EFFECT,
    SELF
}
