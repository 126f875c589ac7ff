/*
 * Base class for one clickable ad entry. A subclass's SetAds calls SetInfoBase first to store the
 * ad id, store URL and manager. OpenGame depends on those values.
 */
using System;
using ALLATRO.SDK.Ads.Responses;
using UnityEngine;
using UnityEngine.UI;

namespace ALLATRO.SDK.Ads
{
	public abstract class ItemAdsBase : MonoBehaviour
	{
		public Button btPlay;
		string urlGameStore;
		string adsId;
		protected AdsManager adsManager;
		protected AdsCacheImage cacheImage { get { return AdsManager.cacheImage; } }

		public void SetInfoBase (string id, string urlStore, AdsManager adsManager)
		{
			adsId = id;
			// A value containing "http" is used as a full URL. Any other value is treated as an
			// Android package id and wrapped in a market link.
			if (urlStore.Contains ("http"))
				urlGameStore = urlStore;
			else
				urlGameStore = string.Format ("market://details?id={0}", urlStore);
			this.adsManager = adsManager;
		}

		public void OpenGame ()
		{
			if (!string.IsNullOrEmpty (urlGameStore))
				Application.OpenURL (urlGameStore);
			// The click is reported even when there is no URL to open.
			adsManager.ClickAds (adsId);
		}

		public abstract void SetAds (AdsData responseAds, AdsManager adsManager);
	}

}
