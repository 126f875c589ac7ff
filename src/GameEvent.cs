using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// A promotion event of the server, read for use: its settings and periods.
/// </summary>
public class GameEvent
{
    public EVENT EVENT;
    public Dictionary<string, string> eventData;
    public OccurTime occurTime;

    public GameEvent(EVENT gameEvent)
    {
        EVENT = gameEvent;
        eventData = string.IsNullOrEmpty(gameEvent.data)
            ? new Dictionary<string, string>()
            : JsonConvert.DeserializeObject<Dictionary<string, string>>(gameEvent.data);
        occurTime = new OccurTime(gameEvent.occur_time);
    }

    public bool IsActive(DateTime now)
    {
        return TimeUtils.ConvertToDateTime(EVENT.start_time) <= now && now <= TimeUtils.ConvertToDateTime(EVENT.end_time);
    }
}
