/// <summary>
/// Called by AdsManager when an ad request fails: the HTTP status (0 when no response came, 444
/// for an empty reply), its message and the body, if any.
/// </summary>
public delegate void OnGetAdsErrorListener(int code, string message, string data);
