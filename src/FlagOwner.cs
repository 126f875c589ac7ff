/// <summary>
/// Team holding a flag zone. Team ids from the server start at 1; 0 is no team.
/// </summary>
public enum FlagOwner
{
    NO_TEAM = 0,
    SWAT = 1,
    TERRORIST = 2
}
