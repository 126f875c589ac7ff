/// <summary>
/// Team id as the server numbers it.
/// </summary>
public enum TeamID
{
    SWAT = 1,
    TERRORIST = 2
}
