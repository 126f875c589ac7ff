using System;

/// <summary>
/// A time of day when zombie mode is open; only the time of day of start and end counts.
/// </summary>
public class ZOMBIE_TIME
{
    public DateTime start { get; set; }
    public DateTime end { get; set; }
}
