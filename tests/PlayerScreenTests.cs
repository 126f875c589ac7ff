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
}
