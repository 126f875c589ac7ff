using System;

/// <summary>
/// One period of an event or notice.
/// </summary>
public class StartEndTimePair
{
    public DateTime start;
    public DateTime end;

    public StartEndTimePair(DateTime start, DateTime end)
    {
        this.start = start;
        this.end = end;
    }
}
