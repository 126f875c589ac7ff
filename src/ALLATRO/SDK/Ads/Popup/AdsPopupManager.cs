/*
 * Requests exactly one ad per load and ignores calls while a load is in progress.
 */
using UnityEngine;

namespace ALLATRO.SDK.Ads.Popup
{
    public class AdsPopupManager : AdsManager
    {
        public override void LoadAds()
        {
            if (isAdsLoading)
                return;
            GetAd(1);
        }
    }
}
