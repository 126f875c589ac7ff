/*
 * Runs the post-match double reward offer, which is earned either by watching a rewarded video or
 * by sharing a screenshot to Facebook. Both paths call shopHub.ViewAdsGetDoubleReward with the
 * match's exp and silver. The server reply reaches ViewAdsGetDoubleRewardCallback through a
 * listener added in InitEventListener, and that callback credits coin and soldier exp and plays a
 * floating "+N" effect. The Facebook path runs ShareFacebookOnClick, then init or login, then
 * ShareScreenShotEnable; CaptureScreen fills screenShotData and ShareNowOnClick posts it to
 * me/photos. SetPlayerInfo must be called before the share panel opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class DoubleReward : MonoBehaviour
{
    /// <summary>
    /// File name attached to the PNG uploaded in ShareNowOnClick.
    /// </summary>
    public const string SCREENSHOT_NAME = "DeadArenaScreenShot.png";
    public GameObject viewVideoButton;
    public GameObject shareFBButton;

    public GameObject panelShareFacebook;
    public Image panelContent;
    public Text status;
    public Toggle includeLink;
    public Text placehold;
    public Text includelinkGameTxt;
    public RectTransform doubleRewardEffect;
    public Text expEffectText;
    public Text silverEffectText;

    public Text playerName;
    public Text killTextFB;
    public Text deadTextFB;
    public Text expTextFB;
    public Text coinTextFB;

    public GameObject panelWaiting;
    public Image loadingIndicator;

    private GamePausePlayer playerInfoResult;
    /// <summary>
    /// Set when a share is requested and cleared when the share panel opens; InitResult opens the
    /// panel only while it is set.
    /// </summary>
    private bool sharing;
    /// <summary>
    /// Set after a successful Facebook post; read only to choose the error text in the callback's
    /// exception handler.
    /// </summary>
    private bool shared;
    /// <summary>
    /// PNG bytes from the last CaptureScreen; ShareNowOnClick uploads whatever is stored here.
    /// </summary>
    private byte[] screenShotData;
    /// <summary>
    /// Appended to the status text only when the includeLink toggle is on.
    /// </summary>
    private string applink = "\n" +
                            "------------------------------------------" +
                            "\n" +
                            " Google Store : " +
                            "\n" +
                            " https://store.example/apps/details?id=com.example.game " +
                            "\n" +
                            " App Store : " +
                            "\n" +
                            " https://apps.example/app/game/id0000000000";

    /// <summary>
    /// Degrees added to the loading indicator's z rotation on each FixedUpdate; at Unity's default
    /// 0.02 s fixed step that is 300 degrees per second.
    /// </summary>
    private Vector3 clockwise = new Vector3(0, 0, 6);

    public void SetPlayerInfo(GamePausePlayer player)
    {
        playerInfoResult = player;
    }

    private void Awake()
    {
        // When initialization finishes, InitResult continues a share only if one was requested in
        // the meantime.
        if (!FB.IsInitialized)
        {
            FB.Init(InitResult);
        }

    }

    void Start()
    {
        placehold.text = MapLanguageMapping.Instance.dataLanguage.somethingStatus;
        includelinkGameTxt.text = MapLanguageMapping.Instance.dataLanguage.includeLinkGame;
    }

    void FixedUpdate()
    {
        loadingIndicator.rectTransform.Rotate(clockwise);
    }

    public void InitResult()
    {
        if (sharing)
        {
            ShareScreenShotEnable();
        }
    }

    /// <summary>
    /// Must be called before the reward flows start, or the video and server replies never reach
    /// this component.
    /// </summary>
    public void InitEventListener()
    {
        EventManager.Instance.AddListener(ActionType.VIDEO_ADS_VIEW_COMPLETED, VideoAdsViewCompleted, true);
        EventManager.Instance.AddListener(ActionType.VIDEO_ADS_FAILED_TO_LOAD, VideoAdsFailedToLoad, true);
        EventManager.Instance.AddListener(ActionType.VIEW_ADS_DOUBLE_REWARD, ViewAdsGetDoubleRewardCallback, true);
    }

    public void WaitingIndicator(bool isWait)
    {
        panelWaiting.SetActive(isWait);
    }

    #region Button ShareFacebook


    /// <summary>
    /// If the SDK is not ready, it is initialized here and InitResult resumes the share because
    /// sharing is already true; a logged-out user is asked for publish permission first.
    /// </summary>
    public void ShareFacebookOnClick()
    {
        WaitingIndicator(true);
        sharing = true;
        if (FB.IsInitialized)
        {
            if (!FB.IsLoggedIn)
            {
                FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, LoginFacebookCallback);
            }
            else
            {
                ShareScreenShotEnable();
            }
        }
        else
        {
            FB.Init(InitResult);
        }
    }

    /// <summary>
    /// Checks FB.IsLoggedIn rather than the result, so a failed or cancelled login only hides the
    /// waiting panel.
    /// </summary>
    public void LoginFacebookCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            ShareScreenShotEnable();
        }
        else
        {
            WaitingIndicator(false);
        }
    }

    /// <summary>
    /// Reads playerInfoResult, so SetPlayerInfo must have run before a share reaches this point.
    /// </summary>
    public void ShareScreenShotEnable()
    {
        WaitingIndicator(false);
        sharing = false;
        panelShareFacebook.SetActive(true);
        playerName.text = playerInfoResult.name;
        killTextFB.text = playerInfoResult.kill.ToString();
        deadTextFB.text = playerInfoResult.death.ToString();
        expTextFB.text = AdsController.expAfterMatch.ToString();
        coinTextFB.text = AdsController.silverAfterMatch.ToString();
    }

    /// <summary>
    /// Copies the full screen from the active render target into an RGB24 texture starting at
    /// (0,0), encodes it to PNG, then slides panelContent up by its own height over one second,
    /// ignoring time scale.
    /// </summary>
    public void CaptureScreen()
    {
        Texture2D result = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        result.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        result.Apply();
        screenShotData = result.EncodeToPNG();
        // show share screenshot
        LeanTween.moveY(panelContent.rectTransform, (panelContent.rectTransform.anchoredPosition.y + panelContent.rectTransform.rect.height), 1f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutQuart);
    }

    /// <summary>
    /// Sends a multipart form with the PNG under "image" and the caption under "name"; the reply
    /// arrives in ShareFacebookCompleted.
    /// </summary>
    public void ShareNowOnClick()
    {
        panelShareFacebook.SetActive(false);
        WaitingIndicator(true);
        WWWForm wwwForm = new WWWForm();

        string shareStatus = status.text;
        if (includeLink.isOn)
        {
            shareStatus += "\n" + applink;
        }
        wwwForm.AddBinaryData("image", screenShotData, SCREENSHOT_NAME);
        wwwForm.AddField("name", shareStatus);
        FB.API("me/photos", HttpMethod.POST, ShareFacebookCompleted, wwwForm);
    }

    /// <summary>
    /// Undoes the slide started in CaptureScreen by stopping its tween and putting the content back
    /// at anchored position zero.
    /// </summary>
    public void CancelOnClick()
    {
        LeanTween.cancelAll(panelContent);
        panelContent.rectTransform.anchoredPosition = Vector3.zero;
        panelShareFacebook.SetActive(false);
    }

    public void DoubleRewardShareFacebookCallBack(string data)
    {
    }
    #endregion


    /// <summary>
    /// Buttons show only after game over with some exp or silver earned. The share button is turned
    /// on only while fewer than three double rewards have been shared; for example, after three
    /// successful shares only the video button is turned on.
    /// </summary>
    public void ShowButton(bool isGameOver)
    {
        if (isGameOver)
        {
            if (AdsController.expAfterMatch > 0 || AdsController.silverAfterMatch > 0)
            {
                viewVideoButton.SetActive(true);
                if ((int)ProfileManager.userProfile.numberShareFacebookX2 < 3)
                {
                    shareFBButton.SetActive(true);
                }
            }
            else
            {
                viewVideoButton.SetActive(false);
                shareFBButton.SetActive(false);
            }
        }
        else
        {
            viewVideoButton.SetActive(false);
            shareFBButton.SetActive(false);
        }
    }

    #region VIEW ADS FOR DOUBLE REWARD
    /// <summary>
    /// Tags the video as DOUBLE_REWARD so that VideoAdsViewCompleted knows to request the doubled
    /// reward.
    /// </summary>
    public void ViewAdsGetDoubleReward()
    {
        AdsController.ShowRewardBasedVideo(ViewAdsReward.DOUBLE_REWARD);
        GameplaySoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// Ignores completions whose reward type is not DOUBLE_REWARD.
    /// </summary>
    public void VideoAdsViewCompleted(string data)
    {
        if (AdsController.viewAdsRewardType == ViewAdsReward.DOUBLE_REWARD)
        {
            GameManager.Instance.signalR.shopHub.ViewAdsGetDoubleReward(AdsController.expAfterMatch, AdsController.silverAfterMatch);
        }
    }

    /// <summary>
    /// A cancel or error shows result.Error in a dialog and closes the panel. On success it
    /// requests the doubled reward from the server just as a finished video does.
    /// </summary>
    public void ShareFacebookCompleted(IResult result)
    {
        WaitingIndicator(false);
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            UIController.Instance.gamePausePanel.ingameDialog.ShowDialog(result.Error, DialogAction.STAY, true);
            panelShareFacebook.SetActive(false);
        }
        else
        {
            shared = true;
            panelShareFacebook.SetActive(false);
            WaitingIndicator(true);
            // Marks this request as a double reward, the same tag the video path sets before
            // showing the ad.
            AdsController.viewAdsRewardType = ViewAdsReward.DOUBLE_REWARD;
            GameManager.Instance.signalR.shopHub.ViewAdsGetDoubleReward(AdsController.expAfterMatch, AdsController.silverAfterMatch);
            // Raises the share count that ShowButton compares against 3.
            ProfileManager.userProfile.numberShareFacebookX2.Set((int)ProfileManager.userProfile.numberShareFacebookX2 + 1);
        }
    }

    #endregion

    public void VideoAdsFailedToLoad(string data)
    {
        UIController.Instance.gamePausePanel.ingameDialog.ShowDialog(MapLanguageMapping.Instance.dataLanguage.noVideo, DialogAction.STAY, true);
    }

    /// <summary>
    /// Expects a JSON object with string values whose key "0" holds a response code, where 0 means
    /// success. Null data shows the failedX2 text. Malformed JSON or a missing "0" key throws and
    /// lands in the catch block, which shows a different message after a Facebook share than after
    /// a video.
    /// </summary>
    public void ViewAdsGetDoubleRewardCallback(string data)
    {
        WaitingIndicator(false);
        try
        {
            if (data != null)
            {
                Dictionary<string, string> result = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
                // On success the silver is added to the cached coin total and the exp goes to the
                // soldier of the currently selected class.
                if ((int)ServiceResponse.convertToCode(result["0"]) == 0)
                {
                    GameManager.Instance.signalR.dataCache.PLAYER.coin += AdsController.silverAfterMatch;
                    DataCache.soldierController.AddEXPToSoldier((SoldierClass)GameManager.Instance.signalR.dataCache.PLAYER.selected_class, AdsController.expAfterMatch);
                    expEffectText.text = "+" + AdsController.expAfterMatch;
                    silverEffectText.text = "+" + AdsController.silverAfterMatch;
                    StartCoroutine(ShowEffectDoubleReward());
                }
                else
                {
                    UIController.Instance.gamePausePanel.ingameDialog.ShowErrorDialog(result);
                }
            }
            else
            {
                    UIController.Instance.gamePausePanel.ingameDialog.ShowDialog(
                    MapLanguageMapping.Instance.dataLanguage.failedX2, DialogAction.STAY, true);
            }
        }
        catch (Exception e)
        {
            if (shared)
            {
                UIController.Instance.gamePausePanel.ingameDialog.ShowDialog(
                 "Share Facebook double reward Failed. Try again late", DialogAction.STAY, true);
            }
            else
            {
                UIController.Instance.gamePausePanel.ingameDialog.ShowDialog(
                 MapLanguageMapping.Instance.dataLanguage.failedX2, DialogAction.STAY, true);
            }
          
            Debug.Log(e.ToString());
        }
    }

    /// <summary>
    /// Hides the offer buttons, then runs two overlapping animations that both end about 1.5 s
    /// after the start.
    /// </summary>
    IEnumerator ShowEffectDoubleReward()
    {
        ShowButton(false);
        doubleRewardEffect.gameObject.SetActive(true);

        // The move to y 50 takes 1.5 s; its completion resets the position for the next showing.
        LeanTween.moveY(doubleRewardEffect, 50, 1.5f).setEase(LeanTweenType.easeOutCirc).setOnComplete(() =>
        {
            doubleRewardEffect.anchoredPosition = Vector2.zero;
            doubleRewardEffect.gameObject.SetActive(false);
        });

        // The fade begins one second into the move, so it runs from 1 s to 1.5 s.
        yield return new WaitForSeconds(1f);

        LeanTween.alpha(doubleRewardEffect, 0.3f, 0.5f).setEase(LeanTweenType.animationCurve).setOnComplete(() =>
        {
            // A zero-length tween back to full alpha, so the next showing starts opaque.
            LeanTween.alpha(doubleRewardEffect, 1, 0);
            doubleRewardEffect.gameObject.SetActive(false);
        });
    }

    public void StartShow()
    {

    }

}
