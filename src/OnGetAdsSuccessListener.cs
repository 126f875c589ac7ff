using System.Collections.Generic;
using ALLATRO.SDK.Ads.Responses;

/// <summary>
/// Called by AdsManager with the ads of a successful request.
/// </summary>
public delegate void OnGetAdsSuccessListener(List<AdsData> adsData);
