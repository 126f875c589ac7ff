using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The periods in which an event or notice runs, read from the server's JSON array of
/// [start, end] pairs in seconds, e.g. [[1500000000,1500086400]]. No period means no limit.
/// </summary>
public class OccurTime
{
    public List<StartEndTimePair> time = new List<StartEndTimePair>();

    public OccurTime(string occurTimeJson)
    {
        if (!string.IsNullOrEmpty(occurTimeJson))
        {
            List<int[]> pairs = JsonConvert.DeserializeObject<List<int[]>>(occurTimeJson);
            for (int i = 0; i < pairs.Count; i++)
            {
                time.Add(new StartEndTimePair(TimeUtils.ConvertToDateTime(pairs[i][0]), TimeUtils.ConvertToDateTime(pairs[i][1])));
            }
        }
    }

    public bool IsInOccurTime(DateTime now)
    {
        StartEndTimePair pair;
        return IsInOccurTime(now, out pair);
    }

    /// <summary>
    /// pair is the period holding now, or null when there is none or no period is set.
    /// </summary>
    public bool IsInOccurTime(DateTime now, out StartEndTimePair pair)
    {
        pair = null;
        if (time.Count == 0)
        {
            return true;
        }
        for (int i = 0; i < time.Count; i++)
        {
            if (time[i].start <= now && now <= time[i].end)
            {
                pair = time[i];
                return true;
            }
        }
        return false;
    }
}
