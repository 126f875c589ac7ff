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
    BaseNoticeDialog dialog;
    HeaderMenu header;

    /// <summary>The scene with its notice dialog and the header.</summary>
    void Scene(string name)
    {
        SceneManager.LoadScene(name);
        EngineHost.Frame();
        dialog = Dialog<UserInfoDialog>();
        header = InScene<HeaderMenu>(h => { Fill(h); h.swatRankSprite = h.terroristRankSprite = new Sprite[10]; });
    }

    static string Ok(PLAYER player)
    {
        return Json(new Dictionary<string, string> { { "0", "0" }, { "2", Json(player) } });
    }

    static string Refused(ResponseCode code)
    {
        return Json(new Dictionary<string, string> { { "0", ((int)code).ToString() } });
    }

    [Fact]
    public void ATypedAndARandomNameAreSentAndTheServersAnswerRenamesThePlayerOrIsShown()
    {
        LogIn(Sunday);
        Scene("ChangeName");
        var menu = InScene<ChangeNameMenu>(m => { m.changeNameMenuDialog = dialog; m.nameInput = Child<InputField>(null); });
        EngineHost.Frame();

        menu.nameInput.text = "Rambo";
        menu.ConfirmOnClick();
        Assert.Equal("Rambo", LastRequest("PlayerHub", "ChangeName")["38"]);
        Reply("PlayerHub", "ChangeNameCallback", Ok(new PLAYER { player_name = "Rambo" }));
        Assert.Equal("Rambo", cache.PLAYER.player_name);
        Assert.Equal("Rambo", header.playerName.text);
        ProfileManager.Init("reward-test", "pw");
        Assert.Equal("Rambo", (string)ProfileManager.userProfile.userName);

        menu.RandomOnClick();
        string random = menu.nameInput.text;
        Assert.NotEqual("Rambo", random);
        menu.ConfirmOnClick();
        Assert.Equal(random, LastRequest("PlayerHub", "ChangeName")["38"]);
        Reply("PlayerHub", "ChangeNameCallback", Refused(ResponseCode.NOT_ENOUGH_DOLLAR));
        Assert.Equal(DataLoader.responseMessage["NOT_ENOUGH_DOLLAR"], dialog.dialogModule.message.text);
        Assert.Equal("Rambo", cache.PLAYER.player_name);
    }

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
        Reply("PlayerHub", "BuyVipCallback", Ok(new PLAYER { vip_level = 1, last_buy_vip = now - Day, dollar = 70, coin = 1000 }));
        Assert.Equal(1, cache.PLAYER.vip_level);
        Assert.Equal("70", header.goldText.text);
        Assert.True(menu.goldUpgradePanel.activeSelf);
        Assert.False(menu.goldPanel.activeSelf);
        AssertRemaining(29 * Day, menu.remainingTime.text);

        menu.UpgradeOnClick();
        Reply("PlayerHub", "BuyVipCallback", Refused(ResponseCode.NOT_ENOUGH_DOLLAR));
        Assert.Equal(DataLoader.responseMessage["NOT_ENOUGH_DOLLAR"], dialog.dialogModule.message.text);
        Assert.Equal(1, cache.PLAYER.vip_level);

        menu.UpgradeOnClick();
        Assert.Equal("2", LastRequest("PlayerHub", "BuyVIP")["64"]);
        Reply("PlayerHub", "BuyVipCallback", Ok(new PLAYER { vip_level = 2, last_buy_vip = now, dollar = 10, coin = 1000 }));
        Assert.Equal(2, cache.PLAYER.vip_level);
        Assert.Equal(now, cache.PLAYER.last_buy_vip);
        Assert.Equal("10", header.goldText.text);
        Assert.True(menu.goldPanel.activeSelf);
        AssertRemaining(30 * Day, menu.remainingTime.text);
    }
}
