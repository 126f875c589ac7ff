using UnityEngine;
using System.Collections.Generic;
using AdNetwork;
using Newtonsoft.Json;

/// <summary>
/// Full-screen and rewarded video ads. A finished video raises VIDEO_ADS_VIEW_COMPLETED, a video
/// that is not ready raises VIDEO_ADS_FAILED_TO_LOAD; the screen that asked then claims the
/// reward named by viewAdsRewardType from the server, sending GetVideoRewardData as proof.
/// Ads that failed to load are asked for again every RETRY_INTERVAL seconds.
/// </summary>
public class AdsController
{
    private const float RETRY_INTERVAL = 30f;

    /// <summary>
    /// EXP and silver won in the last match, which a video can double.
    /// </summary>
    public static int expAfterMatch;
    public static int silverAfterMatch;

    /// <summary>
    /// What the video being shown (or last shown) pays out.
    /// </summary>
    public static ViewAdsReward viewAdsRewardType;

    private static AdUnit interstitial;
    private static AdUnit rewardBasedVideo;
    private static float interstitialRetryTimer = -1f;
    private static float videoRetryTimer = -1f;

    public static void RequestInterstitial()
    {
        if (interstitial == null)
        {
            interstitial = new AdUnit(AdFormat.Interstitial);
            interstitial.OnAdFailedToLoad += error => { Debug.Log("Interstitial ad not loaded: " + error); interstitialRetryTimer = RETRY_INTERVAL; };
            interstitial.OnAdClosed += RequestInterstitial;
        }
        interstitialRetryTimer = -1f;
        interstitial.Load();
    }

    public static void RequestRewardBasedVideo()
    {
        if (rewardBasedVideo == null)
        {
            rewardBasedVideo = new AdUnit(AdFormat.RewardedVideo);
            rewardBasedVideo.OnAdFailedToLoad += error => { Debug.Log("Rewarded video not loaded: " + error); videoRetryTimer = RETRY_INTERVAL; };
            rewardBasedVideo.OnAdRewarded += () => EventManager.Instance.Invoke(ActionType.VIDEO_ADS_VIEW_COMPLETED, viewAdsRewardType);
            rewardBasedVideo.OnAdClosed += RequestRewardBasedVideo;
        }
        videoRetryTimer = -1f;
        rewardBasedVideo.Load();
    }

    static bool IsRewardBasedVideoReady()
    {
        return rewardBasedVideo != null && rewardBasedVideo.IsLoaded;
    }

    /// <summary>
    /// Plays a rewarded video for the given reward, or reports that none is ready and asks for one.
    /// </summary>
    public static void ShowRewardBasedVideo(ViewAdsReward rewardType)
    {
        viewAdsRewardType = rewardType;
        if (IsRewardBasedVideoReady())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            EventManager.Instance.Invoke(ActionType.VIDEO_ADS_FAILED_TO_LOAD, rewardType);
            RequestRewardBasedVideo();
        }
    }

    /// <summary>
    /// Proof of the watched video for the server: the time and the reward type, encrypted like
    /// every request.
    /// </summary>
    public static string GetVideoRewardData()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("13", TimeUtils.GetCurrentTimeInSecond().ToString());
        data.Add("71", ((int)viewAdsRewardType).ToString());
        return GameManager.Instance.dataEncryption.Encrypt(JsonConvert.SerializeObject(data));
    }

    /// <summary>
    /// Runs every frame (GameManager.Update): asks again for the ads that failed to load.
    /// </summary>
    public static void Update(float deltaTime)
    {
        if (interstitialRetryTimer > 0f)
        {
            interstitialRetryTimer -= deltaTime;
            if (interstitialRetryTimer <= 0f)
            {
                RequestInterstitial();
            }
        }
        if (videoRetryTimer > 0f)
        {
            videoRetryTimer -= deltaTime;
            if (videoRetryTimer <= 0f)
            {
                RequestRewardBasedVideo();
            }
        }
    }
}
