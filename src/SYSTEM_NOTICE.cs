/// <summary>
/// A notice of the game's makers as the server sends it: title, message, when it is on
/// (start_time to end_time, seconds) and its periods (occur_time, see OccurTime).
/// </summary>
public class SYSTEM_NOTICE
{
    public string title { get; set; }
    public string message { get; set; }
    public int start_time { get; set; }
    public int end_time { get; set; }
    public string occur_time { get; set; }
}
