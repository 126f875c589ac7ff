/// <summary>
/// Facts about the device the game runs on.
/// </summary>
public class DeviceUtils
{
    /// <summary>
    /// The mobile system the build targets; any other platform (editor, desktop) is UNKNOWN.
    /// </summary>
    public static MobileOS GetMobileOS()
    {
#if UNITY_ANDROID
        return MobileOS.ANDROID;
#elif UNITY_IOS
        return MobileOS.IOS;
#else
        return MobileOS.UNKNOWN;
#endif
    }
}
