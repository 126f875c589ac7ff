/*
 * Checks the free-silver video reward on the main menu: with a rewarded video filled and
 * requested, the click sends ViewAdsGetSilver, and the server's reply sets the player's silver,
 * which the header shows.
 */
using System.Collections.Generic;
using AdNetwork;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu's free rewards, with the header, after the log-in.
/// </summary>
public class MainMenuTests : RewardScreenTest
{
    [Fact]
    public void AWatchedVideoOnTheFreeSilverButtonCreditsTheSilverOfTheServersReply()
    {
        LogIn(Sunday);
        // Rewarded video is set to fill, so the request made next finds an ad to show.
        AdNetworkService.SetFill(AdFormat.RewardedVideo, true);
        AdsController.RequestRewardBasedVideo(); // as the splash asks at start
        InScene<_HeaderMenu_Mapping>(Fill);
        HeaderMenu header = InScene<HeaderMenu>(h => { Fill(h); h.swatRankSprite = h.terroristRankSprite = new Sprite[10]; });
        MainMenu menu = InScene<MainMenu>(m => m.mainMenuDialog = Dialog<OnlineGiftNoticeDialog>());
        EngineHost.Run(2);

        menu.FreeSilverOnClick();
        Assert.Equal(((int)ViewAdsReward.SILVER).ToString(), LastRequest("ShopHub", "ViewAdsGetSilver")["71"]);
        Reply("ShopHub", "ViewAdsGetSilverCallback", Json(new Dictionary<string, string> { { "0", "0" }, { "14", "200" } }));

        Assert.Equal(1200, cache.PLAYER.coin);
        Assert.Equal("1200", header.silverText.text);
        Assert.Empty(server.CallsOf("ShopHub", "ViewAdsGetGold"));
    }
}
