/// <summary>
/// Three implicitly numbered values: NORMAL is 0, MISSION 1, TUTORIAL 2.
/// </summary>
public enum OfflineMode
{
    NORMAL,
    MISSION,
    TUTORIAL
}
