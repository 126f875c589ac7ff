/*
 * Tests the more-games ad panel and the rewarded video against a loopback HTTP server that plays
 * the ads service. Each more-games test builds a panel with item slots in the scene, shows or
 * preloads ads, then checks the filled items, the loaded images and the view and click logs the
 * panel posts under /ads/setlog/. Results arrive over later frames, so tests wait with
 * LoginTests.Until before asserting. Dispose clears the ad network state so no ad carries into the
 * next test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ALLATRO.SDK.Ads;
using ALLATRO.SDK.Ads.MoreGame;
using AdNetwork;
using com.dev.util;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsTests : GameTest, IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own server and its own
    /// request list.
    /// </summary>
    readonly LoginTests.LoopbackServer adsServer = new LoginTests.LoopbackServer();

    public AdsTests()
    {
        adsServer.image = new Texture2D(4, 2).EncodeToPNG();
        // The ads server answers as many ads as the request's limit asks for.
        adsServer.answer = (path, body) =>
        {
            if (path.StartsWith("/ads/setlog/")) return (200, "");
            // int.Parse throws if a get path carries no limit. For limit=2 this builds two ads,
            // where key 3 is the package id (com.game1 becomes the store URL), key 4 the log id,
            // key 5 the name and key 6 the description.
            int limit = int.Parse(Regex.Match(path, "limit=(\\d+)").Groups[1].Value);
            var ads = Enumerable.Range(0, limit).Select(i => new Dictionary<string, string>
            {
                ["1"] = adsServer.Url + "bg" + i + ".png", ["2"] = adsServer.Url + "icon" + i + ".png",
                ["3"] = "com.game" + i, ["4"] = "log" + i, ["5"] = "Game" + i, ["6"] = "Play game " + i,
            });
            // Only more_game paths get ads; any other get path is answered with 404.
            return path.StartsWith("/ads/get/more_game/") ? (200, JsonConvert.SerializeObject(ads)) : (404, "");
        };
    }

    /// <summary>
    /// The class lists IDisposable again, so this method, not the base one, is what xUnit calls; it
    /// closes the server and then calls base.Dispose last, which resets the engine and deletes the
    /// data folder.
    /// </summary>
    public new void Dispose()
    {
        adsServer.Dispose();
        // No ad stays loaded for the next test.
        AdNetworkService.Reset();
        // Requesting again after the reset leaves the controller asking a network that has no ad
        // filled.
        AdsController.RequestRewardBasedVideo();
        base.Dispose();
    }

    static Image NewImage() => new GameObject("image").AddComponent<Image>();
    static Text NewText() => new GameObject("text").AddComponent<Text>();

    /// <summary>A more-games panel of the scene with its item slots, pointed at the loopback ads server.</summary>
    AdsMoreGameManager MoreGames(int slots)
    {
        var items = new List<ItemAdsBase>();
        for (int i = 0; i < slots; i++)
        {
            // Slots are made before the manager so listItemAds is already set when its Awake runs.
            items.Add(InScene<ItemAdsMoreGame>(item =>
            {
                item.imageBackground = NewImage(); item.imageIcon = NewImage();
                item.txtName = NewText(); item.txtDesc = NewText();
            }));
        }
        var ads = InScene<AdsMoreGameManager>(m =>
        {
            m.serverAddress = adsServer.Url;
            m.showType = AdsEnums.ShowType.MORE_GAME;
            m.panelAds = new GameObject("panelAds");
            // The panel starts hidden, so tests can wait for ShowAd to activate it.
            m.panelAds.SetActive(false);
            m.panelLoading = new GameObject("panelLoading");
            m.loadingIndicator = NewImage(); m.scrollBarImg = NewImage(); m.handleImg = NewImage();
            m.listItemAds = items;
        });
        EngineHost.Frame();
        return ads;
    }

    /// <summary>
    /// The cast holds because MoreGames fills the list only with ItemAdsMoreGame.
    /// </summary>
    ItemAdsMoreGame Item(AdsManager ads, int i) => (ItemAdsMoreGame)ads.listItemAds[i];

    /// <summary>
    /// Null until the panel has posted a log.
    /// </summary>
    string LastLog() => adsServer.Requests.LastOrDefault(r => r.StartsWith("/ads/setlog/"));

    [Fact]
    public void MoreGamesLoadFillTheItemsAndLogTheViewOnClose()
    {
        var ads = MoreGames(3);

        ads.ShowAd();

        Assert.True(LoginTests.Until(() => ads.panelAds.activeSelf));
        // One ad asked for is raised to the panel's minimum of two; the third slot stays hidden.
        Assert.Contains("limit=2", adsServer.Requests[0]);
        Assert.Equal(new[] { "Game0", "Game1" }, new[] { Item(ads, 0).txtName.text, Item(ads, 1).txtName.text });
        Assert.Equal("Play game 1", Item(ads, 1).txtDesc.text);
        Assert.False(Item(ads, 2).gameObject.activeSelf);
        Assert.True(LoginTests.Until(() => Item(ads, 1).imageIcon.sprite != null && Item(ads, 1).imageBackground.sprite != null));
        // Frames pass while the panel is open, so the view time sent on close has time to add up.
        EngineHost.Run(60);

        ads.CloseAds();

        Assert.True(LoginTests.Until(() => LastLog() != null));
        // The seen ads' log ids are joined by a comma, which reaches the server URL-encoded as
        // %2C.
        Assert.Contains("sListid=log0%2Clog1&isClick=False", LastLog());
        Assert.True(int.Parse(Regex.Match(LastLog(), "viewTime=(\\d+)").Groups[1].Value) >= 900);
        Assert.False(ads.panelAds.activeSelf);
    }

    [Fact]
    public void ClickedAdOpensItsStoreAndIsLoggedOnceThenLeftOutOfTheViewLog()
    {
        var ads = MoreGames(2);
        ads.ShowAd();
        Assert.True(LoginTests.Until(() => ads.panelAds.activeSelf));

        Item(ads, 1).OpenGame();
        // With two clicks, exactly two logs are expected in all: one click log for log1 and one
        // view log on close that leaves log1 out.
        Item(ads, 1).OpenGame();

        Assert.Equal("market://details?id=com.game1", EngineHost.LastOpenedURL);
        Assert.True(LoginTests.Until(() => LastLog() != null));
        ads.CloseAds();
        Assert.True(LoginTests.Until(() => adsServer.Requests.Count(r => r.StartsWith("/ads/setlog/")) == 2));
        var logs = adsServer.Requests.Where(r => r.StartsWith("/ads/setlog/")).ToList();
        Assert.Contains(logs, r => r.EndsWith("sListid=log1&isClick=True"));
        Assert.Contains(logs, r => r.EndsWith("sListid=log0&isClick=False"));
    }

    [Fact]
    public void ImagesOfAnAdSeenBeforeComeFromTheDevice()
    {
        var ads = MoreGames(1);
        ads.ShowAd();
        Assert.True(LoginTests.Until(() => Item(ads, 0).imageIcon.sprite != null && Item(ads, 0).imageBackground.sprite != null));
        ads.CloseAds();
        // Clearing the sprite means the next show must set it again, while the server must still
        // have seen icon0.png only once.
        Item(ads, 0).imageIcon.sprite = null;

        ads.ShowAd();

        Assert.True(LoginTests.Until(() => ads.panelAds.activeSelf));
        Assert.NotNull(Item(ads, 0).imageIcon.sprite);
        Assert.Equal(1, adsServer.Requests.Count(r => r.StartsWith("/icon0.png")));
    }

    [Fact]
    public void AdsLoadedAheadShowAtOnceWithoutASecondRequest()
    {
        var ads = MoreGames(2);
        ads.LoadAds();
        Assert.True(LoginTests.Until(() => !ads.IsAdLoading()));

        ads.ShowAd();

        Assert.True(ads.panelAds.activeSelf);
        Assert.False(ads.loadingIndicator.gameObject.activeSelf);
        // Only the LoadAds request reached /ads/get/; ShowAd used the ads already loaded.
        Assert.Single(adsServer.Requests, r => r.StartsWith("/ads/get/"));
    }

    /// <summary>
    /// A 500 is reported with its own status; an empty body or an empty list is reported as 444.
    /// </summary>
    [Theory]
    [InlineData(500, "server error", 500)]
    [InlineData(200, "", 444)]
    [InlineData(200, "[]", 444)]
    public void FailedAdRequestReportsItsCodeAndClosesThePanel(int status, string body, int reported)
    {
        adsServer.answer = (path, request) => (status, body);
        var ads = MoreGames(2);
        int code = -1;
        ads.onGetAdsErrorListener = (c, message, data) => code = c;

        ads.ShowAd();

        Assert.True(LoginTests.Until(() => code != -1));
        Assert.Equal(reported, code);
        Assert.False(ads.IsAdShowing());
        Assert.False(ads.panelLoading.activeSelf);
    }

    [Fact]
    public void RewardedVideoFailsWithoutAnAdAndRewardsOnceTheNetworkHasOne()
    {
        // No rewarded ad is filled, so the first show fails and sends the reward id as its event
        // data.
        AdNetworkService.Reset();
        InScene<GameManager>(g => { g.password = "pw"; g.saltKey = "salt"; });
        var events = new List<string>();
        EventManager.Instance.AddListener(ActionType.VIDEO_ADS_FAILED_TO_LOAD, data => events.Add("failed " + data), true);
        EventManager.Instance.AddListener(ActionType.VIDEO_ADS_VIEW_COMPLETED, data => events.Add("rewarded " + data), true);
        AdsController.RequestRewardBasedVideo();

        AdsController.ShowRewardBasedVideo(ViewAdsReward.TRY_FREE_GUN);
        Assert.Equal(new[] { "failed " + (int)ViewAdsReward.TRY_FREE_GUN }, events);

        // The failed request is asked again after its wait, through the game manager's frames.
        AdNetworkService.SetFill(AdFormat.RewardedVideo, true);
        EngineHost.Run(60 * 31);
        AdsController.ShowRewardBasedVideo(ViewAdsReward.DOUBLE_REWARD);

        Assert.Equal("rewarded " + (int)ViewAdsReward.DOUBLE_REWARD, events.Last());
        // The reward data decrypts with the password and salt set on the game manager to a JSON
        // map whose key 71 holds the reward id.
        var proof = JsonConvert.DeserializeObject<Dictionary<string, string>>(new SecurityHelper.DataEncryption("pw", "salt").Decrypt(AdsController.GetVideoRewardData()));
        Assert.Equal(((int)ViewAdsReward.DOUBLE_REWARD).ToString(), proof["71"]);
    }
}
