using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RoomTests : MenuServerTest
{
    readonly List<string> heard = new List<string>();

    RoomHub Hub { get { return GameManager.Instance.signalR.roomHub; } }

    void Listen(params ActionType[] actions)
    {
        foreach (ActionType action in actions)
        {
            EventManager.Instance.AddListener(action, data => heard.Add(action + " " + data), true);
        }
    }

    static string Room(int mode, params string[] users)
    {
        var room = new WaitingRoom { name = "room1", mode = mode };
        foreach (string user in users) room.playerList.Add(new WaitingPlayer { userId = user, name = user, teamId = room.playerList.Count + 1 });
        return JsonConvert.SerializeObject(new Dictionary<string, string> { { "0", "0" }, { "32", JsonConvert.SerializeObject(room) } });
    }

    void LogIn(string scene, string userId)
    {
        Online(scene);
        GameManager.Instance.signalR.dataCache.PLAYER = new PLAYER { user_id = userId, player_name = userId };
        RoomHub.cachedWaitingRoom = null;
        RoomHub.currentRoomID = -1;
    }

    [Fact]
    public void APlayerJoinsARoomSeesBothPlayersAndJoinsTheGameTheHostStarts()
    {
        LogIn("Lobby", "guest");
        Listen(ActionType.JOIN_ROOM, ActionType.UPDATE_ROOM, ActionType.START_GAME);

        Hub.JoinRoom(12, "secret");
        Assert.Equal(new Dictionary<string, string> { { "20", "12" }, { "23", "secret" } }, LastRequest("RoomHub", "JoinRoom"));
        Reply("RoomHub", "JoinRoomCallback", "{\"0\":\"0\"}");
        Reply("RoomHub", "UpdateRoom", "{\"20\":\"12\"}");
        Hub.GetRoomInfo();
        Assert.Equal("12", LastRequest("RoomHub", "GetRoomInfo")["20"]);
        Reply("RoomHub", "GetRoomInfoCallback", Room((int)GameMode.TEAM_DEATH_MATCH, "host", "guest"));

        Assert.Equal(new[] { "host", "guest" }, RoomHub.cachedWaitingRoom.playerList.ConvertAll(p => p.userId));
        Reply("RoomHub", "StartGameCallback", "{\"0\":\"0\"}");
        Assert.Equal(new[] { "JOIN_ROOM {\"0\":\"0\"}", "UPDATE_ROOM {\"20\":\"12\"}", "START_GAME {\"0\":\"0\"}" }, heard);

        GameHubSplitter.JoinGame();
        var join = server.CallsOf("GameHub", "JoinGame")[0];
        Assert.Equal("room1", join.Arguments[0]);
        Assert.Equal("guest", JsonConvert.DeserializeObject<WaitingPlayer>((string)join.Arguments[1]).userId);
    }

    [Fact]
    public void TheHostsRoomSettingsAndStartGoToTheServer()
    {
        LogIn("Lobby", "host");
        Listen(ActionType.CREATE_ROOM);
        Hub.CreateRoom("My room", "pw", 1, 0, 2, 3, 8, 50, 1);
        var create = LastRequest("RoomHub", "CreateRoom");
        Assert.Equal(new[] { "My room", "pw", "1", "0", "2", "3", "8", "50", "1" },
            new[] { create["22"], create["23"], create["24"], create["25"], create["26"], create["27"], create["28"], create["29"], create["30"] });
        Reply("RoomHub", "CreateRoomCallback", "{\"0\":\"0\"}");
        Assert.Equal(new[] { "CREATE_ROOM {\"0\":\"0\"}" }, heard);

        Hub.StartGame("host");
        Assert.Equal("host", LastRequest("RoomHub", "StartGame")["33"]);
        Hub.KickPlayer("host", "guest", "c2");
        var kick = LastRequest("RoomHub", "KickPlayer");
        Assert.Equal(new[] { "host", "guest", "c2" }, new[] { kick["33"], kick["34"], kick["35"] });
    }

    [Theory]
    [InlineData("{\"0\":\"0\",\"21\":\"0\"}", "CREATE_ROOM", -1)]
    [InlineData("{\"0\":\"0\",\"21\":\"1\",\"20\":\"33\"}", "JOIN_ROOM", 33)]
    [InlineData("{\"0\":\"1\"}", null, -1)]
    public void AQuickPlayReplyOpensANewRoomOrJoinsOne(string reply, string raised, int roomID)
    {
        LogIn("Lobby", "me");
        Listen(ActionType.CREATE_ROOM, ActionType.JOIN_ROOM);
        Hub.QuickPlay();
        Assert.Single(server.CallsOf("RoomHub", "QuickPlay"));

        Reply("RoomHub", "QuickPlayCallback", reply);

        Assert.Equal(raised == null ? new string[0] : new[] { raised + " " + reply }, heard);
        Assert.Equal(roomID, RoomHub.currentRoomID);
    }

    [Theory]
    [InlineData("{\"0\":\"1\"}")]
    [InlineData("not json")]
    public void AFailedRoomInfoKeepsTheRoomShownAndStillReachesTheRoom(string reply)
    {
        LogIn("WaitingRoom", "me");
        Listen(ActionType.GET_ROOM_INFO);
        Reply("RoomHub", "GetRoomInfoCallback", Room(0, "me"));
        WaitingRoom shown = RoomHub.cachedWaitingRoom;
        Assert.NotNull(shown);

        Reply("RoomHub", "GetRoomInfoCallback", reply);

        Assert.Same(shown, RoomHub.cachedWaitingRoom);
        Assert.Equal("GET_ROOM_INFO " + reply, heard[1]);
    }

    [Theory]
    [InlineData((int)GameMode.ZOMBIE_APOCALYPSE, "ZombieHub")]
    [InlineData((int)GameMode.BOMB, "GameHub")]
    public void TheStartedGameIsJoinedOnTheHubOfTheRoomsMode(int mode, string hub)
    {
        LogIn("WaitingRoom", "me");
        Reply("RoomHub", "GetRoomInfoCallback", Room(mode, "other", "me"));

        GameHubSplitter.JoinGame();

        var join = Assert.Single(server.Calls.FindAll(c => c.Method == "JoinGame"));
        Assert.Equal(hub, join.Hub);
        Assert.Equal("me", JsonConvert.DeserializeObject<WaitingPlayer>((string)join.Arguments[1]).userId);
    }

    /// <summary>The Loading scene that opens a large scene, as the scene holds it; returns the scene it opens.</summary>
    string SceneBehindLoading()
    {
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Loading", 5));
        InScene<Loading_Mapping>(Fill);
        InScene<Loading>(l =>
        {
            Fill(l);
            l.loading = new[] { Ui<Image>() };
            l.tip = new[] { Ui<Text>() };
        });
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name != "Loading", 10));
        return SceneManager.GetActiveScene().name;
    }

    [Theory]
    [InlineData(DialogAction.KICKED_FROM_ROOM, null, "Lobby")]
    [InlineData(DialogAction.TO_LOBBY, "JL", "Lobby")]
    [InlineData(DialogAction.EXIT, "JP", "MainMenu")]
    public void TheWaitingRoomDialogLeavesTheRoomForTheSceneItNames(DialogAction action, string leave, string scene)
    {
        LogIn("WaitingRoom", "me");
        var dialog = InScene<WaitingRoomNoticeDialog>(d => d.dialogModule = InScene<DialogModule>(Fill));
        dialog.ShowDialog("Bye", action);

        dialog.ConfirmOnClick();

        Assert.Equal(leave == null ? new string[0] : new[] { leave }, server.Calls.ConvertAll(c => c.Method));
        Assert.Equal(scene, SceneBehindLoading());
    }

    [Theory]
    [InlineData("RoomAutoDestructCallback", "Lobby")]
    [InlineData("ForceDisconnect", "Login")]
    public void TheServerClosingTheRoomOrTheSessionLeavesTheWaitingRoom(string message, string scene)
    {
        LogIn("WaitingRoom", "me");
        GameManager.Instance.isForceDisconnect = false;

        Reply("RoomHub", message, null);
        EngineHost.Frame();

        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(message == "ForceDisconnect", GameManager.Instance.isForceDisconnect);
        Assert.Equal(message != "ForceDisconnect", GameManager.Instance.signalR.isConnected);
    }

    [Fact]
    public void NewRoomNoticesReachTheLobbyAtMostOnceAMinute()
    {
        LogIn("Lobby", "me");
        Listen(ActionType.NEW_ROOM_CREATED);

        server.Send("RoomHub", "N");
        server.Send("RoomHub", "N");
        EngineHost.Frame();

        Assert.Single(heard);
    }

    [Fact]
    public void PingsAreSpacedAndSlowAnswersLeadToAKick()
    {
        LogIn("Map", "me");
        ServicesHub services = GameManager.Instance.signalR.servicesHub;
        services.Reset();
        Assert.True(EngineHost.RunUntil(() => { services.CheckPing(); return server.Calls.Count > 0; }, 500));
        services.CheckPing();
        Assert.Single(server.CallsOf("ServicesHub", "P"));
        Reply("ServicesHub", "P", null);
        services.CheckPing();
        Assert.Single(server.CallsOf("ServicesHub", "P"));
        Assert.Equal(NetworkStatus.GOOD, services.GetNetworkStatus());

        int clock = TimeUtils.GetCurrentTimeInSecond();
        try
        {
            for (int i = 0; i < 16; i++)
            {
                Assert.False(services.ShouldKick());
                services.Ping();
                clock += 4;
                TimeUtils.Setup(clock);
                Reply("ServicesHub", "P", null);
            }
        }
        finally
        {
            TimeUtils.Setup((int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds);
        }
        Assert.True(services.averageLatency > 1000);
        Assert.Equal(NetworkStatus.POOR, services.GetNetworkStatus());
        Assert.True(services.ShouldKick());
    }

    [Theory]
    [InlineData("0", true)]
    [InlineData("1", false)]
    public void ARankPageIsKeptOnlyFromASuccessfulReply(string code, bool kept)
    {
        LogIn("MainMenu", "me");
        ServicesHub services = GameManager.Instance.signalR.servicesHub;
        services.GetRank(RankType.TEAM_MATCH_THIS_WEEK, 0, 99);
        Assert.Equal(new object[] { (int)RankType.TEAM_MATCH_THIS_WEEK, 0, 99 }, server.CallsOf("ServicesHub", "GetRank")[0].Arguments);

        string page = JsonConvert.SerializeObject(new Dictionary<int, RankData> { { 1, new RankData { name = "Best", killNum = 40 } } });
        Reply("ServicesHub", "GetRankCallback", JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            { "0", code }, { "92", page }, { "95", ((int)RankType.TEAM_MATCH_THIS_WEEK).ToString() },
        }));

        Assert.Equal(kept, services.rankInfo.ContainsKey(RankType.TEAM_MATCH_THIS_WEEK));
        if (kept) Assert.Equal("Best", services.rankInfo[RankType.TEAM_MATCH_THIS_WEEK][1].name);
    }

    [Fact]
    public void TheWaitingRoomNamesTheZombieHoursJoinedByAnd()
    {
        LogIn("WaitingRoom", "me");
        GameManager.Instance.signalR.zombieHub.controller.zombieTimeList = new List<ZOMBIE_TIME>
        {
            new ZOMBIE_TIME { start = new System.DateTime(2024, 1, 1, 9, 5, 0), end = new System.DateTime(2024, 1, 1, 11, 30, 0) },
            new ZOMBIE_TIME { start = new System.DateTime(2024, 1, 1, 20, 0, 0), end = new System.DateTime(2024, 1, 1, 21, 0, 0) },
        };

        var labels = InScene<WaitingRoom_Mapping>(Fill);

        var words = labels.dataLanguage;
        Assert.Equal(words.noticeZombieTextPart1 + " 9:05 - 11:30" + words.and + "20:00 - 21:00 " + words.noticeZombieTextPart2, labels.noticeZombieContent.text);
        Assert.Equal(words.readyLabel, labels.readyLabelBtnZombie.text);
    }
}
