/// <summary>
/// A promotion event as the server sends it: its kind (GameEventType), its settings (data, a JSON
/// object of strings, e.g. "1" the discount), when it is on (start_time to end_time, seconds) and
/// its periods (occur_time, see OccurTime).
/// </summary>
public class EVENT
{
    public int event_id { get; set; }
    public string data { get; set; }
    public int start_time { get; set; }
    public int end_time { get; set; }
    public string occur_time { get; set; }
}
