using System;

/// <summary>
/// Clock of the game. Times travel as whole seconds since 1970-01-01 UTC; DateTimes are local
/// time. Once Setup has been given the server's time, every "current" value follows the server's
/// clock instead of the device's.
/// </summary>
public class TimeUtils
{
    public const int secondsPerDay = 86400;

    private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Server time minus device time, in seconds; 0 until Setup runs.
    /// </summary>
    private static int deltaSecondsWithServer;

    /// <summary>
    /// Takes the server's current time in seconds and keeps its difference from the device clock.
    /// </summary>
    public static void Setup(int serverTimeInSecond)
    {
        deltaSecondsWithServer = serverTimeInSecond - (int)(DateTime.UtcNow - epoch).TotalSeconds;
    }

    public static int GetCurrentTimeInSecond()
    {
        return (int)(DateTime.UtcNow - epoch).TotalSeconds + deltaSecondsWithServer;
    }

    public static long GetCurrentTimeInMilisecond()
    {
        return (long)(DateTime.UtcNow - epoch).TotalMilliseconds + deltaSecondsWithServer * 1000L;
    }

    public static DateTime GetCurrentDateTime()
    {
        return DateTime.Now.AddSeconds(deltaSecondsWithServer);
    }

    public static DateTime ConvertToDateTime(int timeInSecond)
    {
        return epoch.AddSeconds(timeInSecond).ToLocalTime();
    }

    public static int ConvertToTimeInSecond(DateTime dateTime)
    {
        return (int)(dateTime.ToUniversalTime() - epoch).TotalSeconds;
    }

    /// <summary>
    /// Today's local midnight, on the server's clock, in seconds.
    /// </summary>
    public static int GetTodayMidnightTimeInSecond()
    {
        return ConvertToTimeInSecond(GetCurrentDateTime().Date);
    }

    /// <summary>
    /// The first date after the given one that falls on the given day of the week, at the same
    /// time of day; from a Sunday, the next Sunday is seven days on.
    /// </summary>
    public static DateTime NextDayOfWeek(DateTime from, DayOfWeek dayOfWeek)
    {
        int daysToAdd = ((int)dayOfWeek - (int)from.DayOfWeek + 7) % 7;
        if (daysToAdd == 0)
        {
            daysToAdd = 7;
        }
        return from.AddDays(daysToAdd);
    }

    /// <summary>
    /// Formats a duration in seconds as "hh:mm:ss", with the days in front when there are any
    /// ("2d 03:00:00"); a negative duration shows as zero.
    /// </summary>
    public static string FormatTime(int timeInSecond)
    {
        if (timeInSecond < 0)
        {
            timeInSecond = 0;
        }
        TimeSpan span = TimeSpan.FromSeconds(timeInSecond);
        string time = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
        if (span.Days > 0)
        {
            return span.Days + "d " + time;
        }
        return time;
    }

    /// <summary>
    /// Format of the time stamps shown on chat messages.
    /// </summary>
    public static string GetDateTimeFormat()
    {
        return "HH:mm dd/MM";
    }
}
