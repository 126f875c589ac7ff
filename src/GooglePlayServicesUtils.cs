/// <summary>
/// Link to Google Play Games, a sign-in and events service of the store. That service is not part
/// of this build and nobody is ever signed in to it, so the calls here are safe no-ops.
/// </summary>
public class GooglePlayServicesUtils
{
    /// <summary>
    /// Would count one more daily log-in on the signed-in player's Play Games events; with no
    /// Play Games sign-in there is nothing to count, so it does nothing.
    /// </summary>
    public static void IncreaseLoginEvent()
    {
    }
}
