/// <summary>
/// Wraps AppsFlyer tracking: Init sets the key, app id and conversion-data callbacks, then screen
/// views and in-app purchases are sent as named events with a value string.
/// </summary>
public class AppsFlyerUtils {
    public static void Init () {
        AppsFlyer.init ("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID ("YOUR_APP_ID");
        AppsFlyer.setIsDebug (false);
        AppsFlyer.loadConversionData ("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
    }
    public static void LogScreen (string screenName) {
        AppsFlyer.trackEvent ("Screen name:" + screenName, "1");
    }
    public static void TrackIAP (string iapName, string iapPrice) {
        AppsFlyer.trackEvent (iapName, iapPrice);
    }
}
