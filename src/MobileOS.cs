/// <summary>
/// Operating system of the device, sent with log-ins and purchases.
/// </summary>
public enum MobileOS
{
    UNKNOWN = 0,
    ANDROID = 1,
    IOS = 2
}
