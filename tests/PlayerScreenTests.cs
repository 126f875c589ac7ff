/*
 * Drives the player's own screens against the in-process hub server that RewardScreenTest
 * connects. Each test logs in, loads a scene and builds the screen's components by hand. It then
 * calls the screen's click handlers and answers the requests they send with Reply. LastRequest
 * reads each request back decrypted, and the asserts check the shared DataCache, the header and
 * the screen's texts after each answer. Ok and Refused build the two reply shapes the player hub
 * callbacks get here, and AssertRemaining allows for a clock that ticks while a test runs.
 */
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player's own screens after the log-in: change name, VIP, the header's leaderboard and the statistics of
/// the user info.
/// </summary>
public class PlayerScreenTests : RewardScreenTest
{
    /// <summary>
    /// Set by Scene: the notice dialog that the screens under test get, and the header whose texts
    /// follow the cached player's name and dollar.
    /// </summary>
    BaseNoticeDialog dialog;
    HeaderMenu header;

    /// <summary>The scene with its notice dialog and the header.</summary>
    void Scene(string name)
    {
        SceneManager.LoadScene(name);
        // One frame lets the loaded scene become active, so the components added next land in it
        // rather than in the scene being left.
        EngineHost.Frame();
        dialog = Dialog<UserInfoDialog>();
        // Fill leaves array fields null, so both rank sprite fields are given one shared ten-slot
        // array of null sprites.
        header = InScene<HeaderMenu>(h => { Fill(h); h.swatRankSprite = h.terroristRankSprite = new Sprite[10]; });
    }

    /// <summary>
    /// A successful reply: "0" holds the code "0" and "2" holds the serialized player with the
    /// values the screen should now show.
    /// </summary>
    static string Ok(PLAYER player)
    {
        return Json(new Dictionary<string, string> { { "0", "0" }, { "2", Json(player) } });
    }

    /// <summary>
    /// A refusal carries only the code's number under "0" and no player, so nothing in the cache
    /// may change.
    /// </summary>
    static string Refused(ResponseCode code)
    {
        return Json(new Dictionary<string, string> { { "0", ((int)code).ToString() } });
    }

    [Fact]
    public void ATypedAndARandomNameAreSentAndTheServersAnswerRenamesThePlayerOrIsShown()
    {
        LogIn(Sunday);
        Scene("ChangeName");
        // The name field is a bare InputField on a new root object, since Child is given a null
        // parent; the frame after it lets the menu start with its fields set.
        var menu = InScene<ChangeNameMenu>(m => { m.changeNameMenuDialog = dialog; m.nameInput = Child<InputField>(null); });
        EngineHost.Frame();

        menu.nameInput.text = "Rambo";
        menu.ConfirmOnClick();
        // The name typed into the input is what the newest ChangeName request carries.
        Assert.Equal("Rambo", LastRequest("PlayerHub", "ChangeName")["38"]);
        Reply("PlayerHub", "ChangeNameCallback", Ok(new PLAYER { player_name = "Rambo" }));
        Assert.Equal("Rambo", cache.PLAYER.player_name);
        Assert.Equal("Rambo", header.playerName.text);
        // Reading the saved profile again shows the accepted name was stored there too, not only
        // in the cache.
        ProfileManager.Init("reward-test", "pw");
        Assert.Equal("Rambo", (string)ProfileManager.userProfile.userName);

        // RandomOnClick writes a generated name into the same input; since its value is random,
        // only its difference from Rambo is checked.
        menu.RandomOnClick();
        string random = menu.nameInput.text;
        Assert.NotEqual("Rambo", random);
        menu.ConfirmOnClick();
        Assert.Equal(random, LastRequest("PlayerHub", "ChangeName")["38"]);
        Reply("PlayerHub", "ChangeNameCallback", Refused(ResponseCode.NOT_ENOUGH_DOLLAR));
        Assert.Equal(DataLoader.responseMessage["NOT_ENOUGH_DOLLAR"], dialog.dialogModule.message.text);
        Assert.Equal("Rambo", cache.PLAYER.player_name);
    }

    /// <summary>
    /// The countdown may be read up to two seconds after the reply, so seconds, seconds - 1 and
    /// seconds - 2 all pass; for 29 * Day that is 29 days, or 29 days less one or two seconds.
    /// </summary>
    static void AssertRemaining(int seconds, string shown)
    {
        Assert.Contains(shown, new[] { TimeUtils.FormatTime(seconds), TimeUtils.FormatTime(seconds - 1), TimeUtils.FormatTime(seconds - 2) });
    }

    [Fact]
    public void SilverIsBoughtThenUpgradedToGoldAfterARefusalAndTheRemainingTimeCountsFromTheLastPurchase()
    {
        LogIn(Sunday);
        Scene("VIPMenu");
        var menu = InScene<VipMenu>(m => { Fill(m); m.vipNoticeDialog = dialog; });
        EngineHost.Frame();
        Assert.Equal("00:00:00", menu.remainingTime.text);
        Assert.False(menu.goldUpgradePanel.activeSelf);

        menu.PurchaseOnClick((int)Vip.SILVER);
        Assert.Equal("1", LastRequest("PlayerHub", "BuyVIP")["64"]);
        // Bought a day ago: a 30-day term counted from now - Day leaves 29 days on the countdown,
        // and the header's gold text follows the reply's dollar of 70.
        Reply("PlayerHub", "BuyVipCallback", Ok(new PLAYER { vip_level = 1, last_buy_vip = now - Day, dollar = 70, coin = 1000 }));
        Assert.Equal(1, cache.PLAYER.vip_level);
        Assert.Equal("70", header.goldText.text);
        Assert.True(menu.goldUpgradePanel.activeSelf);
        Assert.False(menu.goldPanel.activeSelf);
        AssertRemaining(29 * Day, menu.remainingTime.text);

        // The first upgrade is refused, so the message shows and the level stays at silver.
        menu.UpgradeOnClick();
        Reply("PlayerHub", "BuyVipCallback", Refused(ResponseCode.NOT_ENOUGH_DOLLAR));
        Assert.Equal(DataLoader.responseMessage["NOT_ENOUGH_DOLLAR"], dialog.dialogModule.message.text);
        Assert.Equal(1, cache.PLAYER.vip_level);

        menu.UpgradeOnClick();
        Assert.Equal("2", LastRequest("PlayerHub", "BuyVIP")["64"]);
        // Bought now: the term restarts from this purchase, so the countdown reads the full 30
        // days rather than what was left of silver.
        Reply("PlayerHub", "BuyVipCallback", Ok(new PLAYER { vip_level = 2, last_buy_vip = now, dollar = 10, coin = 1000 }));
        Assert.Equal(2, cache.PLAYER.vip_level);
        Assert.Equal(now, cache.PLAYER.last_buy_vip);
        Assert.Equal("10", header.goldText.text);
        Assert.True(menu.goldPanel.activeSelf);
        AssertRemaining(30 * Day, menu.remainingTime.text);
    }

    [Fact]
    public void TheLeaderboardShowsTheBoardOfItsTabWithThePlayersRowHighlighted()
    {
        const int MyId = 7;
        LogIn(Sunday);
        // The player's own id; the row whose idUser matches it is the one outlined below.
        server.Send("PlayerHub", "GetPlayerInfoResult", "0", Json(new { id = MyId, name = "Me" }));
        // The day deathmatch board is the one the panel shows when it first wakes.
        Ranking.rankType = RankType.DEAD_MATCH_THIS_DAY;
        // The header's panel, hidden until its Leaderboard button shows it.
        var panel = new GameObject("Leaderboard");
        panel.SetActive(false);
        var ranking = panel.AddComponent<Ranking>();
        ranking.scroller = Child<EnhancedScroller>(panel.transform);
        ranking.cellViewPrefab = Child<ViewRankCell>(panel.transform, c =>
        {
            // The prefab's row holds its texts and images, so each cell made from it has its own.
            foreach (Graphic part in new Graphic[] { c.rowImage, c.rank, c.name, c.kill, c.dead, c.win, c.lose, c.killdead, c.rankIcon }) part.transform.SetParent(c.transform);
            c.outline = c.gameObject.AddComponent<Outline>();
            c.dayRankSprite = c.weekRankSprite = new Sprite[5];
        });
        // The panel is shown only after the scroller and cell prefab are set, so Ranking wakes
        // with them; no rows exist until a board arrives.
        panel.SetActive(true);
        Assert.Empty(ranking.scroller.GetComponentsInChildren<ViewRankCell>());

        // The keys are ranks given out of order, and the rows come out as Ace (1), Me (2), Fox
        // (3), so the list follows the rank and not the insertion order.
        var day = new Dictionary<int, RankData>
        {
            { 2, new RankData { idUser = MyId, name = "Me", killNum = 40, deadNum = 9 } },
            { 1, new RankData { idUser = 3, name = "Ace", killNum = 50, deadNum = 10 } },
            { 3, new RankData { idUser = 4, name = "Fox", killNum = 20, deadNum = 12 } },
        };
        var week = new Dictionary<int, RankData> { { 1, new RankData { idUser = MyId, name = "Me", winNum = 6, loseNum = 2 } } };
        // Both boards are answered before any tab click; the replies differ only in "95" and their
        // data, and the second one is what the week team tab shows after the click.
        Reply("ServicesHub", "GetRankCallback", Json(new Dictionary<string, string> { { "0", "0" }, { "95", "0" }, { "92", Json(day) } }));
        Reply("ServicesHub", "GetRankCallback", Json(new Dictionary<string, string> { { "0", "0" }, { "95", "3" }, { "92", Json(week) } }));

        ViewRankCell[] cells = ranking.scroller.GetComponentsInChildren<ViewRankCell>();
        Assert.Equal(new[] { "Ace", "Me", "Fox" }, cells.Select(c => c.name.text));
        Assert.Equal(new[] { false, true, false }, cells.Select(c => c.outline.enabled));
        Assert.Equal("40 / 9", cells[1].killdead.text);

        ranking.TabOnClick((int)RankType.TEAM_MATCH_THIS_WEEK);
        // A frame lets the scroller rebuild its cells for the new tab before they are read.
        EngineHost.Frame();
        cells = ranking.scroller.GetComponentsInChildren<ViewRankCell>();
        Assert.Equal("Me", Assert.Single(cells).name.text);
        Assert.True(cells[0].outline.enabled);
        Assert.Equal("6", cells[0].win.text);
        Assert.Equal("2", cells[0].lose.text);
    }

    [Fact]
    public void TheStatisticsShowThePlayersKillsAndDeathsAndTheResultsTheServerSends()
    {
        LogIn(Sunday);
        // Set before the scene loads, so the screen reads them when it starts.
        cache.PLAYER.kill = 30;
        cache.PLAYER.death = 12;
        SceneManager.LoadScene("UserInfo");
        EngineHost.Frame();
        InScene<UserInfo_Mapping>(Fill);
        var menu = InScene<UserInfoMenu>(m => { Fill(m); m.userInfoDialog = Dialog<UserInfoDialog>(); });
        EngineHost.Frame();

        Assert.Equal("30", UserInfo_Mapping.Instance.kill.text);
        Assert.Equal("12", UserInfo_Mapping.Instance.death.text);
        // 30 kills over 12 deaths gives 2.5.
        Assert.Equal("2.5", menu.ratioKDText.text);
        Assert.Single(server.CallsOf("PlayerHub", "GetGameResultData"));
        // The result comes encrypted under "5". The win ratio shown uses matches, 3 won of 4
        // giving 75%, and not rounds, which would be 10 of 16.
        Reply("PlayerHub", "GetGameResultDataCallback", Enc(new Dictionary<string, string> { { "5", Json(new GAME_RESULT { won_rounds = 10, lost_rounds = 6, won_matches = 3, lost_matches = 1 }) } }));

        Assert.Equal(new[] { "10", "6", "3", "1", "75%" }, new[] { menu.wonRoundsText, menu.lostRoundsText, menu.wonMatchesText, menu.lostMatchesText, menu.winRatioText }.Select(t => t.text));
    }
}
