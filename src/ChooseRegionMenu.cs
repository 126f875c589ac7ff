using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Region chooser: a panel of the Login scene, opened by its "Choose region" button, since the
/// log-in it starts is LoginMenu's. It shows the saved region as chosen (the recommended one when
/// none was saved); Play saves the chosen region's proxy address in the profile, which makes the
/// next start log in by itself, and starts the log-in through that proxy.
/// </summary>
public class ChooseRegionMenu : MonoBehaviour
{
    #region Regions
    public Region[] regions;
    /// <summary>
    /// Index in regions of the region marked recommended.
    /// </summary>
    public int recommendedRegion;

    /// <summary>
    /// One row a region, in the same order: its toggle (on for the chosen region) and its name.
    /// </summary>
    public Toggle[] regionToggleList;
    public Text[] regionNameList;
    /// <summary>
    /// The "Recommended" label, put on the recommended region's row.
    /// </summary>
    public Transform recommendedMark;

    private int selectedRegion;
    #endregion

    void OnEnable()
    {
        for (int i = 0; i < regions.Length; i++)
        {
            regionNameList[i].text = regions[i].name;
        }
        recommendedMark.SetParent(regionToggleList[recommendedRegion].transform, false);

        selectedRegion = Array.FindIndex(regions, region => region.proxyURL == ProfileManager.userProfile.proxyURL);
        SelectRegion(selectedRegion < 0 ? recommendedRegion : selectedRegion);
    }

    /// <summary>
    /// Handler of a region's row, with the row's index: chooses its region.
    /// </summary>
    public void RegionOnClick(int index)
    {
        SelectRegion(index);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    void SelectRegion(int index)
    {
        selectedRegion = index;
        for (int i = 0; i < regionToggleList.Length; i++)
        {
            regionToggleList[i].isOn = i == index;
        }
    }

    /// <summary>
    /// Saves the chosen region's proxy, switches to it as the splash does for a saved one, closes
    /// the chooser and starts the log-in.
    /// </summary>
    public void PlayOnClick()
    {
        string proxyURL = regions[selectedRegion].proxyURL;
        ProfileManager.userProfile.proxyURL.Set(proxyURL);
        ProfileManager.SaveAll();
        GameManager.proxyServerType = ProxyServer.PRODUCTION;
        GameManager.PRODUCTION_PROXY_URL = proxyURL;

        gameObject.SetActive(false);
        LoginMenu.Instance.StartLogin();
        MenuSoundManager.Instance.PlayButtonPress();
    }
}
