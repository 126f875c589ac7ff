// Stand-in for the AppsFlyer SDK (install and event tracking): keeps its key and the events it is given in
// memory (trackedEvents); nothing is sent, so no conversion data ever comes back.
using System.Collections.Generic;

public class AppsFlyer
{
    public static readonly List<KeyValuePair<string, string>> trackedEvents = new List<KeyValuePair<string, string>>();

    public static string devKey { get; private set; }

    public static void init(string key)
    {
        devKey = key;
    }

    public static void setAppID(string appleAppId)
    {
    }

    public static void setIsDebug(bool shouldEnable)
    {
    }

    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
    {
    }

    public static void trackEvent(string eventName, string eventValue)
    {
        lock (trackedEvents)
        {
            trackedEvents.Add(new KeyValuePair<string, string>(eventName, eventValue));
        }
    }
}
