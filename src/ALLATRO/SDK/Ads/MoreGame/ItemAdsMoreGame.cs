/*
 * Fills a "more games" ad entry with a background, icon, name and description from an AdsData.
 * Each image comes from the device cache when the cache reports that the same name and URL were
 * already fetched. Otherwise the image is recorded in the cache and downloaded through
 * AdsServices. The download saves it under name + "_background" or name + "_icon".
 */
using ALLATRO.SDK.Ads;
using ALLATRO.SDK.Ads.Responses;
using UnityEngine;
using UnityEngine.UI;

namespace ALLATRO.SDK.Ads.MoreGame
{
    public class ItemAdsMoreGame : ItemAdsBase
    {
        public Image imageBackground;
        public Image imageIcon;
        public Text txtName;
        public Text txtDesc;
        public override void SetAds(AdsData responseAds, AdsManager adsManager)
        {
            SetInfoBase(responseAds.AdLogId, responseAds.UrlStore, adsManager);
            // The background is skipped when the ad has no URL or no Image is assigned. The icon
            // block below follows the same rule.
            if (!string.IsNullOrEmpty(responseAds.UrlImgBackground) && imageBackground != null)
            {
                if (cacheImage.IsDownloadedBackground(responseAds.Name, responseAds.UrlImgBackground))
                {
                    imageBackground.sprite = cacheImage.GetBackgroundFromDevice(responseAds.Name);
                }
                else
                {
                    // The cache entry is recorded before the download starts. The file is written
                    // later, when the download callback succeeds.
                    cacheImage.CacheBackground(responseAds.Name, responseAds.UrlImgBackground);
                    AdsServices.LoadImageFromUrl(responseAds.UrlImgBackground, imageBackground,responseAds.Name+"_background");
                }
            }

            if (!string.IsNullOrEmpty(responseAds.UrlImgIcon) && imageIcon != null)
            {
                if (cacheImage.IsDownloadedIcon(responseAds.Name, responseAds.UrlImgIcon))
                {
                    imageIcon.sprite = cacheImage.GetIconFromDevice(responseAds.Name);
                }
                else
                {
                    cacheImage.CacheIcon(responseAds.Name, responseAds.UrlImgIcon);
                    AdsServices.LoadImageFromUrl(responseAds.UrlImgIcon, imageIcon,responseAds.Name+"_icon");
                }
            }
            // Name and description are only overwritten when non-empty, so otherwise the existing
            // text stays.
            if (!string.IsNullOrEmpty(responseAds.Name))
                txtName.text = responseAds.Name;
            if (!string.IsNullOrEmpty(responseAds.Description))
                txtDesc.text = responseAds.Description;
        }
    }
}
