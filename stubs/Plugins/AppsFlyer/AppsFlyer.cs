// Stand-in for the AppsFlyer SDK (install and event tracking): keeps its settings and the events it is given in
// memory (trackedEvents); nothing is sent, so no conversion data ever comes back.
using System.Collections.Generic;

public class AppsFlyer
{
    public static readonly List<KeyValuePair<string, string>> trackedEvents = new List<KeyValuePair<string, string>>();

    public static string devKey { get; private set; }

    public static string appID { get; private set; }

    public static bool isDebug { get; private set; }

    /// <summary>The object and methods that would receive the conversion data.</summary>
    public static string[] conversionDataCallbacks { get; private set; }

    public static void init(string key)
    {
        devKey = key;
    }

    public static void setAppID(string appleAppId)
    {
        appID = appleAppId;
    }

    public static void setIsDebug(bool shouldEnable)
    {
        isDebug = shouldEnable;
    }

    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
    {
        conversionDataCallbacks = new[] { callbackObject, callbackMethod, callbackFailedMethod };
    }

    public static void trackEvent(string eventName, string eventValue)
    {
        lock (trackedEvents)
        {
            trackedEvents.Add(new KeyValuePair<string, string>(eventName, eventValue));
        }
    }
}
