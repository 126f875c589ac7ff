/// <summary>
/// Event kinds under the names an older caller uses; the numbers are GameEventType's.
/// </summary>
public class GameEventData
{
    public enum EVENT_TYPE
    {
        ENHANCE_WEAPON = (int)GameEventType.ENHANCE_WEAPON
    }
}
