/// <summary>
/// A condition on how a sub-mission is done: its kind (MissionLimit) and value, e.g. a soldier
/// class, a weapon id or a number of seconds.
/// </summary>
public class Limit
{
    public int limit_type { get; set; }
    public int limit_value { get; set; }
}
