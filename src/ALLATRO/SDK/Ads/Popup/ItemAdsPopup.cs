/*
 * Fills a popup ad with its store link and a background image.
 */
using ALLATRO.SDK.Ads;
using ALLATRO.SDK.Ads.Responses;
using UnityEngine;
using UnityEngine.UI;

namespace ALLATRO.SDK.Ads.Popup
{
    public class ItemAdsPopup : ItemAdsBase
    {
        public Image imageBackground;
        public override void SetAds(AdsData responseAds, AdsManager adsManager)
        {
            SetInfoBase(responseAds.AdLogId, responseAds.UrlStore, adsManager);
            if (!string.IsNullOrEmpty(responseAds.UrlImgBackground) && imageBackground != null)
            {
                // There is no cache lookup here. The background is downloaded on every call and
                // saved under the default key.
                AdsServices.LoadImageFromUrl(responseAds.UrlImgBackground, imageBackground);
            }
        }
    }
}
