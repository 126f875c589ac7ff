/*
 * Picks a graphics tier from system memory, sets the resolution, frame rate and sleep behaviour,
 * starts tracking and preloads ads. It then plays the splash movie, loads the profile and data,
 * and opens the Login scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    void Start()
    {
        // Less than 1500 MB of RAM marks the device as low graphics, which caps it at 30 fps
        // below.
        if (SystemInfo.systemMemorySize < 1500)
            ServiceData.isLowGraphics = true;
        else
            ServiceData.isLowGraphics = false;

        // Integer division: 1024x768 gives 256 == 256 and is kept, while 1920x1080 gives 480 vs
        // 360 and is forced to 1280x720.
        if (Screen.width / 4 != Screen.height / 3)
        {
            Screen.SetResolution(1280, 720, true);
        }
        
        if (ServiceData.isLowGraphics)
            Application.targetFrameRate = 30;
        else
            Application.targetFrameRate = 60;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = true;

        TrackingManager.Init();

        AdsController.RequestInterstitial();
        AdsController.RequestRewardBasedVideo();

        StartCoroutine(PlaySplash());
        
    }

    IEnumerator PlaySplash()
    {
        Handheld.PlayFullScreenMovie("SplashL.mp4", Color.clear, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.Fill);
        yield return new WaitForSeconds(.01f);
        ProfileManager.Init("PROFILE_USER", "PROFILE_PASSWORD");
        DataLoader.LoadData();

        // A stored proxy URL selects the production proxy and turns on auto login for the Login
        // scene.
        if (!string.IsNullOrEmpty(ProfileManager.userProfile.proxyURL))
        {
            GameManager.proxyServerType = ProxyServer.PRODUCTION;
            GameManager.PRODUCTION_PROXY_URL = ProfileManager.userProfile.proxyURL;

            
            LoginMenu.isAutoLogin = true;
        }
        SceneManager.LoadScene("Login");

    }
}
