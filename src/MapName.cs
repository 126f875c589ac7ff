/// <summary>
/// The maps a mission can be played on; MissionInfo.map holds one as an int.
/// </summary>
public enum MapName
{
    FACTORY,
    REFUGE,
    CHINA_TOWN,
    BASEMENT,
    TRAIN,
    JAPAN,
    IRONWORK,
    JUNGLE
}
