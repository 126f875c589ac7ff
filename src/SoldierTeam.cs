/// <summary>
/// Side of a soldier. Starts at 0, while team ids from the server start at 1.
/// </summary>
public enum SoldierTeam
{
    SWAT,
    TERRORIST
}
