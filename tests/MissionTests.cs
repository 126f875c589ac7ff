using System;
using System.Collections.Generic;
using System.Linq;
using AdNetwork;
using BestHTTP.SignalR;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game manager connected to the in-process game server, which plays the AchievementHub's side.
/// </summary>
public abstract class AchievementHubTest : GameTest
{
    /// <summary>
    /// Records the hub calls the game makes and pushes replies back; tests look calls up by hub and
    /// method name.
    /// </summary>
    protected GameServerStandIn server;

    protected AchievementHubTest()
    {
        // Loaded before connecting; the mission lists, reward lists and soldier data that later
        // tests read come from here.
        DataLoader.LoadData();
        server = ConnectToServer();
    }

    protected static T Ui<T>(string name) where T : Component
    {
        // Each call creates a fresh GameObject with a RectTransform and adds the component to it,
        // so no two fields share an object.
        return new GameObject(name, typeof(RectTransform)).AddComponent<T>();
    }

    /// <summary>A screen's text mapping, woken with a label for each of its Text fields and no Text list.</summary>
    protected static T Mapping<T>(Action<T> inspector = null) where T : MonoBehaviour
    {
        return InScene<T>(m =>
        {
            // Only public fields are visited: each Text field gets a new Text named after the
            // field, each Text[] field an empty array, and fields of other types stay unset unless
            // the inspector sets them afterwards.
            foreach (var field in typeof(T).GetFields())
            {
                if (field.FieldType == typeof(Text)) field.SetValue(m, Ui<Text>(field.Name));
                if (field.FieldType == typeof(Text[])) field.SetValue(m, new Text[0]);
            }
            inspector?.Invoke(m);
        });
    }

    protected static DialogModule Dialog()
    {
        // A panel, a message text and two button objects are enough for the tests to read the
        // shown message and whether the dialog is open.
        DialogModule dialog = InScene<DialogModule>(d => { d.dialogPanel = new GameObject("panel"); d.message = Ui<Text>("message"); d.confirmButton = new GameObject("ok"); d.closeButton = new GameObject("close"); });
        // The panel starts hidden so IsDialogOpen reports false until the game opens an error or
        // notice.
        dialog.dialogPanel.SetActive(false);
        return dialog;
    }

    protected void Reply(string method, object reply)
    {
        // A string reply is passed through untouched, so tests can push malformed text such as
        // "not json"; any other object is serialized to JSON first. The assertion fails the test
        // if Send returns false.
        Assert.True(server.Send("AchievementHub", method, reply as string ?? JsonConvert.SerializeObject(reply)));
        // One frame lets the game handle the pushed callback before the test checks its effects.
        EngineHost.Frame();
    }

    protected Dictionary<string, string> LastRequest(string method)
    {
        // The last recorded call is the one taken, so earlier requests of the same method do not
        // disturb the check.
        var calls = server.CallsOf("AchievementHub", method);
        Assert.NotEmpty(calls);
        // The first argument is the payload the game encrypted with its own dataEncryption;
        // decrypting it with that same instance and parsing it gives the string-keyed fields the
        // request carried.
        return JsonConvert.DeserializeObject<Dictionary<string, string>>(GameManager.Instance.dataEncryption.Decrypt(calls[calls.Count - 1].Arguments[0].ToString()));
    }
}

/// <summary>
/// Every MISSION reply built here has 5 energy, so any other value shows what a later callback
/// changed.
/// </summary>
public class MissionTests : AchievementHubTest
{
    MissionMenu menu;
    MissionRow[] rows;
    DialogModule dialog;

    public MissionTests()
    {
        // xUnit makes a new instance per test, but these statics persist between tests, so they
        // are put back here; the refresh flag is what makes the opened menu send UpdateMission.
        DataCache.isNeedRefreshMission = true;
        MissionData.chapterID = 0;
        MissionData.missionID = 0;
        MissionData.difficulty = MissionDifficulty.EASY;
        MissionData.missionController = null;
        GameManager.offlineMode = OfflineMode.NORMAL;
    }

    /// <summary>The Mission scene with three rows, after the server has sent the player's MISSION data.</summary>
    void MissionScreen(string chapter0, int secondsSinceRestore = 0, string reply = null)
    {
        InScene<MissionDescMapping>();
        Mapping<Mission_Mapping>();
        dialog = Dialog();
        rows = new MissionRow[3];
        for (int i = 0; i < rows.Length; i++)
        {
            // Each row gets the title, map, star text and star frame the menu fills for it; a
            // title stays "" until a MISSION reply is shown.
            rows[i] = InScene<MissionRow>(r => { r.title = Ui<Text>("title"); r.missionMap = Ui<Image>("map"); r.missionStar = Ui<Text>("star"); r.missionStarFrame = Ui<Image>("frame"); });
        }
        menu = InScene<MissionMenu>(m =>
        {
            m.missionDialog = InScene<AchievementDialog>(d => d.dialogModule = dialog);
            m.mapPreview = new Sprite[8];
            m.missionRows = rows;
            m.missionMapPositions = new[] { new MissionMapPositionItem(), new MissionMapPositionItem(), new MissionMapPositionItem() };
            m.requirementTexts = new[] { Ui<Text>("goal1"), Ui<Text>("goal2"), Ui<Text>("goal3") };
            // Nine reward slots, each with its own count text, are what Rewards() reads back.
            m.missionRewards = Enumerable.Range(0, 9).Select(i => Ui<Image>("reward" + i)).ToArray();
            m.textNumberOfRewards = Enumerable.Range(0, 9).Select(i => Ui<Text>("number" + i)).ToArray();
            // Only the silver sprite is set and named, so a test can tell by name which sprite a
            // reward slot got.
            m.rewardSpriteList = InScene<RewardSpriteList>(r => r.silver = new Sprite { name = "silver" });
            m.energyText = Ui<Text>("energy");
        });
        // This frame starts the menu, which must send exactly one UpdateMission; a raw reply from
        // the caller replaces the built one.
        EngineHost.Frame();
        Assert.Single(server.CallsOf("AchievementHub", "UpdateMission"));
        Reply("UpdateMissionCallback", reply ?? MissionReply(chapter0, secondsSinceRestore));
    }

    static string MissionReply(string chapter0, int secondsSinceRestore)
    {
        // last_restore lies secondsSinceRestore before now; for example, 360 puts the last restore
        // six minutes back, the case in which starting asks for the missions again.
        var mission = new MISSION { energy = 5, last_restore = TimeUtils.GetCurrentTimeInSecond() - secondsSinceRestore, chapter_0 = chapter0 };
        // The "0" field carries the response code, 0 for success, and MISSION travels as JSON
        // nested inside a string field.
        return JsonConvert.SerializeObject(new Dictionary<string, string> { { "0", "0" }, { "8", JsonConvert.SerializeObject(mission) } });
    }

    /// <summary>
    /// The three goal texts the menu shows for the selected row and difficulty.
    /// </summary>
    string[] Goals() { return Array.ConvertAll(menu.requirementTexts, t => t.text); }

    /// <summary>The number in each reward slot, "-" where the slot is hidden.</summary>
    string Rewards() { return string.Join(" ", menu.missionRewards.Select((r, i) => r.gameObject.activeSelf ? menu.textNumberOfRewards[i].text : "-")); }

    [Fact]
    public void PickedMissionStartsOnItsMapInMissionModeWithItsController()
    {
        // the last match: the tutorial's
        ChooseMapData.ModeName = GameMode.DEATH_MATCH;
        ChooseMapData.NumberPlayer = 4;
        ChooseMapData.Target = 10;
        ChooseMapData.Difficulty = BotLevel.TUTORIAL;
        // chapter_0 keeps one bit per goal for each difficulty, so EASY 1 is one star, and EASY 7
        // plus MEDIUM 5 is three plus two stars. That gives 1/12 and 5/12, out of four
        // difficulties times three goals.
        MissionScreen("[{\"Id\":0,\"easy\":1},{\"Id\":1,\"easy\":7,\"medium\":5}]");
        Assert.Equal("Mission 1", rows[0].title.text);
        Assert.Equal("Mission 2", rows[1].title.text);
        Assert.Equal("1/12", rows[0].missionStar.text);
        Assert.Equal("5/12", rows[1].missionStar.text);

        // Selecting the second row and then MEDIUM fills the goals and rewards from that mission's
        // MEDIUM entry.
        rows[1].OnMissionRowSelected(true);
        menu.OnSelectDifficulty((int)MissionDifficulty.MEDIUM);
        Assert.Equal(new[] { "Kill 8 enemies", "Headshot 2 enemies", "Win match" }, Goals());
        // goals 1 and 3 already done at MEDIUM pay as the battle board pays a repeat: a fifth of
        // the silver, an EXP card with no count
        Assert.Equal("100 - - 500 - - 100  -", Rewards());
        Assert.Equal("silver", menu.missionRewards[0].sprite.name);
        menu.OnStartMission();
        // Starting sends exactly these three fields and no others.
        Assert.Equal(new Dictionary<string, string> { { "54", "0" }, { "53", "1" }, { "55", "1" } }, LastRequest("StartMission"));

        // The reply's "57" field becomes the cached energy, 5 going to 4 here. Success builds the
        // controller for the selected mission and switches to MISSION mode.
        Reply("StartMissionCallback", new Dictionary<string, string> { { "0", "0" }, { "57", "4" } });
        EngineHost.Frame();
        Assert.Equal(4, GameManager.Instance.signalR.dataCache.MISSION.energy);
        Assert.Equal(1, MissionData.missionController.missionInfo.id);
        Assert.Equal(MissionDifficulty.MEDIUM, MissionData.difficulty);
        Assert.Equal(OfflineMode.MISSION, GameManager.offlineMode);
        // a team match (the one that counts "win match"), the 5 bots listed for MEDIUM against
        // the player and 4 allies, so OfflineModeController's botList (NumberPlayer - 1) holds them all
        Assert.Equal(5, MissionData.missionController.missionInfo.bot_difficulty[1].Sum(b => b.number));
        Assert.Equal((GameMode.TEAM_DEATH_MATCH, 10, 5, BotLevel.MEDIUM), (ChooseMapData.ModeName, ChooseMapData.NumberPlayer, ChooseMapData.Target, ChooseMapData.Difficulty));
        // A successful start ends by loading the Loading scene.
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EnergyIsBoughtWithGoldOrGotForAWatchedVideoAndShown()
    {
        // 100 gold in the cache, which the first reply replaces with 95.
        GameManager.Instance.signalR.dataCache.PLAYER = new PLAYER { dollar = 100 };
        MissionScreen(null);
        Assert.Equal("5", menu.energyText.text);

        // Buying option 0 sends its index as the request's only field. The reply's "57" and "15"
        // fields set energy to 10 and gold to 95, and the energy text follows.
        menu.BuyEnergyOnClick(0);
        Assert.Equal(new Dictionary<string, string> { { "19", "0" } }, LastRequest("BuyEnergy"));
        Reply("BuyEnergyCallback", new Dictionary<string, string> { { "0", "0" }, { "57", "10" }, { "15", "95" } });
        Assert.Equal(("10", 10, 95), (menu.energyText.text, GameManager.Instance.signalR.dataCache.MISSION.energy, GameManager.Instance.signalR.dataCache.PLAYER.dollar));

        menu.BuyEnergyOnClick(1);
        // A NOT_ENOUGH_DOLLAR code opens the notice with the charge-money action and leaves energy
        // and gold as they were.
        Reply("BuyEnergyCallback", new Dictionary<string, string> { { "0", ((int)ResponseCode.NOT_ENOUGH_DOLLAR).ToString() } });
        Assert.Equal(("You do not have enough gold.", DialogAction.CHARGE_MONEY), (dialog.message.text, BaseNoticeDialog.action));
        Assert.Equal(("10", 95), (menu.energyText.text, GameManager.Instance.signalR.dataCache.PLAYER.dollar));

        // no video to watch: the message, and nothing asked of the server
        menu.FreeEnergyOnClick();
        Assert.Equal("No video is available now.", dialog.message.text);
        Assert.Empty(server.CallsOf("AchievementHub", "ViewAdsGetEnergy"));

        // a video watched to its end (the network has one ad, then none again)
        AdNetworkService.SetFill(AdFormat.RewardedVideo, true);
        AdsController.RequestRewardBasedVideo();
        AdNetworkService.SetFill(AdFormat.RewardedVideo, false);
        menu.FreeEnergyOnClick();
        // The watched video leads to a ViewAdsGetEnergy request whose "71" field names the ENERGY
        // reward; the "57" field of the answer is shown as the new energy.
        Assert.Equal(((int)ViewAdsReward.ENERGY).ToString(), LastRequest("ViewAdsGetEnergy")["71"]);
        Reply("ViewAdsGetEnergyCallback", new Dictionary<string, string> { { "0", "0" }, { "57", "31" } });
        Assert.Equal("31", menu.energyText.text);
    }

    /// <summary>One press starts: at once, or once energy may have been restored, after the missions asked for again are shown.</summary>
    [Theory]
    [InlineData(359, 1)]
    [InlineData(360, 2)]
    public void StartAsksForTheMissionsAgainOnceEnergyMayHaveBeenRestoredThenStarts(int secondsSinceRestore, int updates)
    {
        // At 359 seconds the press sends StartMission at once; at 360 it first sends a second
        // UpdateMission. In both cases the next UpdateMissionCallback must leave exactly one
        // StartMission: the early start is not repeated, and the late one follows the shown
        // missions.
        MissionScreen(null, secondsSinceRestore);
        menu.OnStartMission();
        Assert.Equal(updates, server.CallsOf("AchievementHub", "UpdateMission").Count);
        Reply("UpdateMissionCallback", MissionReply(null, 0));
        Assert.Single(server.CallsOf("AchievementHub", "StartMission"));
    }

    [Theory]
    [InlineData("{\"0\":\"1\"}", "Something went wrong. Please try again.")]
    [InlineData("{\"0\":\"0\"}", "The server sent data the game cannot read.")]
    [InlineData("not json", "The server sent data the game cannot read.")]
    public void RefusedOrUnreadableStartShowsTheErrorAndStaysOnTheScreen(string reply, string message)
    {
        // {"0":"1"} is a refused start and shows the generic message. A success code without the
        // data a start needs, or text that is not JSON, shows the unreadable-data message. Either
        // way no controller is made, energy stays 5 and Loading is not entered.
        MissionScreen(null);
        menu.OnStartMission();
        Reply("StartMissionCallback", reply);
        EngineHost.Frame();
        Assert.True(dialog.IsDialogOpen());
        Assert.Equal(message, dialog.message.text);
        Assert.Null(MissionData.missionController);
        Assert.Equal(5, GameManager.Instance.signalR.dataCache.MISSION.energy);
        Assert.NotEqual("Loading", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MissionsTheServerCannotSendLeaveTheRowsEmptyBehindTheError()
    {
        // Here a refusal code in the UpdateMission answer shows the unreadable-data message rather
        // than the generic one, and the rows keep their empty titles.
        MissionScreen(null, 0, "{\"0\":\"1\"}");
        Assert.True(dialog.IsDialogOpen());
        Assert.Equal("The server sent data the game cannot read.", dialog.message.text);
        Assert.Equal("", rows[0].title.text);
    }

    [Theory]
    [InlineData(null, MissionDifficulty.MEDIUM, MissionDifficulty.EASY)]
    [InlineData("[{\"Id\":0,\"easy\":1}]", MissionDifficulty.MEDIUM, MissionDifficulty.MEDIUM)]
    [InlineData("[{\"Id\":0,\"easy\":1}]", MissionDifficulty.HARD, MissionDifficulty.EASY)]
    [InlineData("[{\"Id\":0,\"easy\":7,\"medium\":2,\"hard\":4}]", MissionDifficulty.LEGENDARY, MissionDifficulty.LEGENDARY)]
    public void DifficultyOpensOnceTheOneBelowHasAStar(string chapter0, MissionDifficulty asked, MissionDifficulty chosen)
    {
        // With no stars (null), MEDIUM falls back to EASY, and one EASY star opens MEDIUM. HARD
        // with only EASY stars falls back to EASY, not to MEDIUM. A HARD star (4 is the third
        // goal's bit) opens LEGENDARY.
        MissionScreen(chapter0);
        menu.OnSelectDifficulty((int)asked);
        Assert.Equal(chosen, MissionData.difficulty);
    }

    [Fact]
    public void BattlePanelCountsEachGoalTowardsTheChosenDifficulty()
    {
        // The panel reads the mission in MISSION offline mode at MEDIUM, where mission 2's goals
        // are kill 8, headshot 2 and win.
        GameManager.playMode = PlayMode.OFFLINE;
        GameManager.offlineMode = OfflineMode.MISSION;
        MissionData.difficulty = MissionDifficulty.MEDIUM;
        GameController gc = Battle(1);
        MapLanguageMapping map = Mapping<MapLanguageMapping>();
        MissionProgress panel = InScene<MissionProgress>(p =>
        {
            p.rect = Ui<Image>("panel").rectTransform;
            p.buttonImage = Ui<Image>("button");
            p.textProgress = new[] { Ui<Text>("t0"), Ui<Text>("t1"), Ui<Text>("t2") };
            p.progressBar = new[] { Ui<Image>("p0"), Ui<Image>("p1"), Ui<Image>("p2") };
            p.successImage = new[] { Ui<Image>("s0"), Ui<Image>("s1"), Ui<Image>("s2") };
            // The success images start disabled, so the test sees which ones the panel turns on.
            foreach (Image image in p.successImage) image.enabled = false;
        });
        EngineHost.Frame();
        panel.Init();
        // 5 of 8 kills shows a count. 2 of 2 headshots shows the success text and lights only the
        // second image. With no win yet the third goal shows 0/1.
        gc.HeroStats.kill = 5;
        gc.HeroStats.headShot = 2;

        panel.DragMissionInfo();
        Assert.Equal(new[] { "Kill 8 enemies : 5/8", "Headshot 2 enemies : " + map.dataLanguage.missionSuccess, "Win match : 0/1" },
            System.Array.ConvertAll(panel.textProgress, t => t.text));
        Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(panel.successImage, i => i.enabled));
    }

    /// <summary>Mission 1 (kill, die below, win) played at EASY (kill 3, die below 5) and saved as EndMatch saves it.</summary>
    [Theory]
    [InlineData(3, 4, true, "7")]
    [InlineData(2, 4, true, "6")]
    [InlineData(9, 5, true, "5")]
    [InlineData(3, 0, false, "3")]
    public void SubMissionsDoneAreSavedAsStars(int kills, int deaths, bool win, string saved)
    {
        GameManager.playMode = PlayMode.OFFLINE;
        GameManager.offlineMode = OfflineMode.MISSION;
        GameManager.Instance.signalR.dataCache.PLAYER = new PLAYER();
        // Battle(0) is mission 1, whose EASY goals are kill 3, die fewer than 5 times and win.
        GameController gc = Battle(0);
        for (int i = 0; i < kills; i++) gc.HeroStats.kill++;
        gc.PlayerController.info.agentInfo.death = deaths;
        // The win goal is set directly on the controller instead of by playing a match.
        gc.SetStats(MissionType.WIN_MATCH, win);

        // The three results are saved as bits worth 1, 2 and 4. 3 kills, 4 deaths and a win give
        // 7; 2 kills drop the first bit (6); 5 deaths drop the second (5); a loss drops the third
        // (3).
        bool[] missions = gc.CalculateMissionProgress();
        GameManager.Instance.signalR.achievementHub.SaveMission(MissionData.chapterID, MissionData.missionID, MissionData.difficulty, missions[0], missions[1], missions[2]);
        Assert.Equal(saved, LastRequest("SaveMission")["56"]);
    }

    /// <summary>Mission 3's first goal (kill 5, in a time the difficulty sets): a new round clears the kills only while the chosen difficulty's target is not reached.</summary>
    [Theory]
    [InlineData(MissionDifficulty.EASY, 4, 0)]
    [InlineData(MissionDifficulty.HARD, 5, 5)]
    public void NewRoundClearsTimedGoalsNotYetReachedAtTheChosenDifficulty(MissionDifficulty difficulty, int kills, int left)
    {
        MissionData.difficulty = difficulty;
        GameController gc = Battle(2);
        gc.HeroStats.kill = kills;
        // At EASY, 4 kills are short of 5 and are cleared to 0; at HARD, 5 kills meet the target
        // and are kept.
        gc.HeroStats.SetNewRound();
        Assert.Equal(left, gc.HeroStats.kill);
    }

    /// <summary>A timed goal counts within one round, so it asks for no more than the enemies a round holds: the bots the mission lists.</summary>
    [Fact]
    public void EachTimedGoalCanBeMetWithinARound()
    {
        // For every mission and each of the four difficulties, any sub-mission with a TIME limit
        // at that difficulty must ask for no more than the bots listed for it. The mission name
        // labels a failure.
        foreach (MissionInfo mission in DataLoader.missionInfoList)
            for (int d = 0; d < 4; d++)
                foreach (var sub in mission.sub_mission.Where(s => s.requirement_list[d].limit.Any(l => l.limit_type == (int)MissionLimit.TIME)))
                    Assert.True(sub.requirement_list[d].value <= mission.bot_difficulty[d].Sum(b => b.number), mission.name);
    }

    /// <summary>The battle's controller (not woken: no scene camera) with the player's hero, for the given mission.</summary>
    static GameController Battle(int missionID)
    {
        MissionData.missionID = missionID;
        // The controller pairs the info and reward entries at the same index.
        MissionData.missionController = new MissionData.MissionController(DataLoader.missionInfoList[missionID], DataLoader.missionRewardList[missionID]);
        var go = new GameObject("GameController");
        // With the object inactive, AddComponent does not run the components' Awake, so only the
        // fields set below are ready; the hero takes the first soldier's data.
        go.SetActive(false);
        GameController.Instance = go.AddComponent<GameController>();
        var hero = go.AddComponent<HeroController>();
        hero.info = new PlayerInfo(DataLoader.soldierData[0]);
        GameController.Instance.PlayerController = hero;
        return GameController.Instance;
    }
}

/// <summary>
/// Every test here uses one fixed player cache, so each step's progress traces back to a single
/// field.
/// </summary>
public class AchievementTests : AchievementHubTest
{
    AchievementRow[] rows;
    DialogModule dialog;

    /// <summary>The Achievement scene with a row for each (group, step), after the server has sent the player's ACHIEVEMENT data.</summary>
    void AchievementScreen(ACHIEVEMENT achievement, params (AchievementType type, int id)[] steps)
    {
        // The flag makes the menu send UpdateAchievement once when it starts, which the frame
        // below runs.
        DataCache.isNeedRefreshAchievement = true;
        var cache = GameManager.Instance.signalR.dataCache;
        // These totals are what the steps count: kill 120, grenade kills 2, headshots 30, knife
        // kills 4, and 5 to 8 for double to penta kills. Coin 100 and dollar 1 let a claim's
        // payout be seen.
        cache.PLAYER = new PLAYER { coin = 100, dollar = 1, kill = 120, grenade_kill = 2, head_shot = 30, knife_kill = 4, double_kill = 5, triple_kill = 6, quadra_kill = 7, penta_kill = 8 };
        cache.SOLDIER = new SOLDIER { medic_exp = 2500, tanker_exp = 12500 };
        cache.INVENTORY = new INVENTORY { medic = "[0,1]", assassin = "[0]", tank = "[1]", commando = "[1,2]", common = "[10001]" };
        dialog = Dialog();
        rows = new AchievementRow[steps.Length];
        for (int i = 0; i < steps.Length; i++)
        {
            rows[i] = InScene<AchievementRow>(r => { r.achievementType = steps[i].type; r.id = steps[i].id; r.receiveText = Ui<Text>("receive"); r.progressText = Ui<Text>("progress"); r.descText = Ui<Text>("desc"); r.receiveButton = Ui<Button>("button"); });
            // The listener is added by hand. onClick.Invoke calls listeners whatever the button's
            // interactable state, so a second press in a test still reaches ReceiveOnClick and
            // shows the row itself refusing.
            rows[i].receiveButton.onClick.AddListener(rows[i].ReceiveOnClick);
        }
        Mapping<Achievement_Mapping>(m => m.achievementRows = rows);
        InScene<AchievementDescMapping>();
        InScene<AchievementMenu>(m => m.achievementDialog = InScene<AchievementDialog>(d => d.dialogModule = dialog));
        EngineHost.Frame();
        Assert.Single(server.CallsOf("AchievementHub", "UpdateAchievement"));
        // The ACHIEVEMENT record travels as JSON nested inside a string field, like MISSION.
        Reply("UpdateAchievementCallback", new Dictionary<string, string> { { "0", "0" }, { "9", JsonConvert.SerializeObject(achievement) } });
    }

    int GiftBadge()
    {
        var cache = GameManager.Instance.signalR.dataCache;
        cache.REWARD = null;
        cache.playerOnlineTime = new PlayerOnlineTime(new REWARD { online_gift_index = 99 });
        Text[] numbers = { Ui<Text>("n0"), Ui<Text>("n1"), Ui<Text>("n2") };
        Image[] badges = { Ui<Image>("b0"), Ui<Image>("b1"), Ui<Image>("b2") };
        DataCache.giftController.SetGiftNotificationNumber(numbers, badges);
        // Returns the first badge's number, or 0 when that badge is hidden.
        return badges[0].gameObject.activeSelf ? int.Parse(numbers[0].text) : 0;
    }

    [Fact]
    public void ReachedRewardIsClaimedOncePaidAndLeavesTheGiftBadge()
    {
        // Kills: 100 reached (1), 500 not yet (0); logins: 3 reached (1), 7 received (2).
        AchievementScreen(new ACHIEVEMENT { number_login = 4, achievement_kill_special = 1L << 2, achievement_login_time = 1L | 2L << 2 },
            (AchievementType.ACHIEVEMENT_KILL_SPECIAL, 1), (AchievementType.ACHIEVEMENT_KILL_SPECIAL, 2), (AchievementType.ACHIEVEMENT_LOGIN_TIME, 1));
        // Achievement flags hold two bits per step, step n at bits 2n and 2n+1. Kill step 1 reads
        // 1 from 1L << 2; login steps 0 and 1 read 1 and 2 from 1L | 2L << 2. Only the reached
        // kill step can be pressed, and the badge counts the two reached, unclaimed steps.
        Assert.Equal(new[] { "120/100", "120/500", "4/7" }, System.Array.ConvertAll(rows, r => r.progressText.text));
        Assert.Equal(new[] { "Kill 100 enemies in battles.", "Kill 500 enemies in battles.", "Log in to the game 7 times." }, System.Array.ConvertAll(rows, r => r.descText.text));
        Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(rows, r => r.receiveButton.interactable));
        Assert.Equal(2, GiftBadge());

        rows[0].receiveButton.onClick.Invoke();
        // Claiming sends a two-field request. After success, coin goes from 100 to 1100 and dollar
        // from 1 to 2, the button locks, and the badge drops to 1.
        Assert.Equal(new Dictionary<string, string> { { "51", "5" }, { "50", "1" } }, LastRequest("ReceiveAchievementReward"));
        Reply("ReceiveAchievementRewardCallback", "{\"0\":\"0\"}");
        Assert.Equal(1100, GameManager.Instance.signalR.dataCache.PLAYER.coin);
        Assert.Equal(2, GameManager.Instance.signalR.dataCache.PLAYER.dollar);
        Assert.False(rows[0].receiveButton.interactable);
        Assert.Equal(1, GiftBadge());

        // A second press sends nothing, so there is still only one ReceiveAchievementReward call.
        rows[0].receiveButton.onClick.Invoke();
        Assert.Single(server.CallsOf("AchievementHub", "ReceiveAchievementReward"));
    }

    [Theory]
    [InlineData("{\"0\":\"1\"}", "Something went wrong. Please try again.")]
    [InlineData("not json", "The server sent data the game cannot read.")]
    public void RefusedClaimShowsTheErrorAndKeepsTheRewardToClaim(string reply, string message)
    {
        // achievement_level 1 marks level step 0 as reached, so its button starts pressable and
        // the badge counts 1.
        AchievementScreen(new ACHIEVEMENT { achievement_level = 1 }, (AchievementType.ACHIEVEMENT_LEVEL, 0));
        rows[0].receiveButton.onClick.Invoke();
        Reply("ReceiveAchievementRewardCallback", reply);
        Assert.True(dialog.IsDialogOpen());
        Assert.Equal(message, dialog.message.text);
        // The refusal leaves coin at 100, the button pressable and the badge at 1.
        Assert.Equal(100, GameManager.Instance.signalR.dataCache.PLAYER.coin);
        Assert.True(rows[0].receiveButton.interactable);
        Assert.Equal(1, GiftBadge());
    }

    /// <summary>Each step counts the player's matching total: highest soldier level, guns and knives owned, money charged, log-ins, kills of each kind.</summary>
    [Theory]
    [InlineData(AchievementType.ACHIEVEMENT_LEVEL, 4, "12/50")]
    [InlineData(AchievementType.ACHIEVEMENT_SHOP, 0, "1/1")]
    [InlineData(AchievementType.ACHIEVEMENT_SHOP, 1, "1/1")]
    [InlineData(AchievementType.ACHIEVEMENT_SHOP, 2, "3/4")]
    [InlineData(AchievementType.ACHIEVEMENT_SHOP, 3, "1/4")]
    [InlineData(AchievementType.ACHIEVEMENT_CHARGE_MONEY, 1, "2.5/10")]
    [InlineData(AchievementType.ACHIEVEMENT_LOGIN_TIME, 0, "9/3")]
    [InlineData(AchievementType.ACHIEVEMENT_KILL_SPECIAL, 3, "120/1000")]
    [InlineData(AchievementType.ACHIEVEMENT_KILL_SPECIAL, 4, "2/1")]
    [InlineData(AchievementType.ACHIEVEMENT_KILL_SPECIAL, 12, "30/1000")]
    [InlineData(AchievementType.ACHIEVEMENT_KILL_SPECIAL, 13, "4/1")]
    [InlineData(AchievementType.ACHIEVEMENT_KILL_ROW, 3, "5/1000")]
    [InlineData(AchievementType.ACHIEVEMENT_KILL_ROW, 4, "6/1")]
    [InlineData(AchievementType.ACHIEVEMENT_KILL_ROW, 11, "7/1000")]
    [InlineData(AchievementType.ACHIEVEMENT_KILL_ROW, 15, "8/1000")]
    public void StepShowsTheProgressOfItsCounter(AchievementType type, int id, string progress)
    {
        // Each case traces to one cached value. Login 9 gives 9/3 and money_charged 2.5 gives
        // 2.5/10. Kill 120, grenade kills 2, headshots 30 and knife kills 4 feed KILL_SPECIAL
        // steps 3, 4, 12 and 13. Double to penta kills, 5 to 8, feed KILL_ROW steps 3, 4, 11 and
        // 15.
        AchievementScreen(new ACHIEVEMENT { number_login = 9, money_charged = 2.5 }, (type, id));
        Assert.Equal(progress, rows[0].progressText.text);
    }
}
