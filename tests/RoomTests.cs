/*
 * Runs room and services hub flows against a scripted server. Each test logs a player into a
 * scene, then calls a hub or clicks a screen. It reads back the recorded request with LastRequest
 * or server.CallsOf, injects a reply with Reply, and checks the cached room, raised events,
 * visible UI or active scene. Events registered through Listen collect in heard in arrival order.
 * The screen helpers at the bottom build the lobby and waiting room with fixed slot counts, so
 * list assertions have known lengths.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RoomTests : MenuServerTest
{
    /// <summary>
    /// Each entry is the event name, a space and the payload, such as JOIN_ROOM {"0":"0"}.
    /// Assertions compare the whole list, so both order and count matter.
    /// </summary>
    readonly List<string> heard = new List<string>();

    /// <summary>
    /// Read through the singleton on every access, so it always returns the hub of the session
    /// LogIn set up.
    /// </summary>
    RoomHub Hub { get { return GameManager.Instance.signalR.roomHub; } }

    void Listen(params ActionType[] actions)
    {
        foreach (ActionType action in actions)
        {
            // The lambda captures the foreach variable, which C# gives a fresh copy per iteration.
            // Each listener therefore tags its entries with its own action.
            EventManager.Instance.AddListener(action, data => heard.Add(action + " " + data), true);
        }
    }

    /// <summary>
    /// Builds a GetRoomInfoCallback payload: code "0" plus the room serialized a second time as a
    /// string under "32". The payload is JSON nested inside JSON, as the hub receives it.
    /// </summary>
    static string Room(int mode, params string[] users)
    {
        var room = new WaitingRoom { name = "room1", mode = mode };
        // The team comes from list position before the add, so Room(m, "host", "guest") puts host
        // on team 1 and guest on team 2.
        foreach (string user in users) room.playerList.Add(new WaitingPlayer { userId = user, name = user, teamId = room.playerList.Count + 1 });
        return JsonConvert.SerializeObject(new Dictionary<string, string> { { "0", "0" }, { "32", JsonConvert.SerializeObject(room) } });
    }

    void LogIn(string scene, string userId)
    {
        Online(scene);
        GameManager.Instance.signalR.dataCache.PLAYER = new PLAYER { user_id = userId, player_name = userId };
        // The room cache and room id are static and would keep values from an earlier test. Null
        // and -1 are the no-room state that the quick-play failure case expects to stay.
        RoomHub.cachedWaitingRoom = null;
        RoomHub.currentRoomID = -1;
    }

    [Fact]
    public void APlayerJoinsARoomSeesBothPlayersAndJoinsTheGameTheHostStarts()
    {
        LogIn("Lobby", "guest");
        Listen(ActionType.JOIN_ROOM, ActionType.UPDATE_ROOM, ActionType.START_GAME);

        // The join request must carry the room id under "20" and the password under "23", both as
        // strings.
        Hub.JoinRoom(12, "secret");
        Assert.Equal(new Dictionary<string, string> { { "20", "12" }, { "23", "secret" } }, LastRequest("RoomHub", "JoinRoom"));
        Reply("RoomHub", "JoinRoomCallback", "{\"0\":\"0\"}");
        Reply("RoomHub", "UpdateRoom", "{\"20\":\"12\"}");
        Hub.GetRoomInfo();
        Assert.Equal("12", LastRequest("RoomHub", "GetRoomInfo")["20"]);
        // GetRoomInfoCallback raises none of the listened actions, which is why heard ends with
        // three entries.
        Reply("RoomHub", "GetRoomInfoCallback", Room((int)GameMode.TEAM_DEATH_MATCH, "host", "guest"));

        // The cache keeps the players in the server's order.
        Assert.Equal(new[] { "host", "guest" }, RoomHub.cachedWaitingRoom.playerList.ConvertAll(p => p.userId));
        Reply("RoomHub", "StartGameCallback", "{\"0\":\"0\"}");
        // Events must appear in the order their replies were sent.
        Assert.Equal(new[] { "JOIN_ROOM {\"0\":\"0\"}", "UPDATE_ROOM {\"20\":\"12\"}", "START_GAME {\"0\":\"0\"}" }, heard);

        // JoinGame reads the room name and the logged-in player from the cached room and passes
        // the player as a JSON string.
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
        // The nine settings are sent in argument order under keys "22" through "30", each
        // converted to a string.
        Hub.CreateRoom("My room", "pw", 1, 0, 2, 3, 8, 50, 1);
        var create = LastRequest("RoomHub", "CreateRoom");
        Assert.Equal(new[] { "My room", "pw", "1", "0", "2", "3", "8", "50", "1" },
            new[] { create["22"], create["23"], create["24"], create["25"], create["26"], create["27"], create["28"], create["29"], create["30"] });
        Reply("RoomHub", "CreateRoomCallback", "{\"0\":\"0\"}");
        Assert.Equal(new[] { "CREATE_ROOM {\"0\":\"0\"}" }, heard);

        Hub.StartGame("host");
        Assert.Equal("host", LastRequest("RoomHub", "StartGame")["33"]);
        // KickPlayer sends the host, the target and the target's connection id under "33", "34"
        // and "35".
        Hub.KickPlayer("host", "guest", "c2");
        var kick = LastRequest("RoomHub", "KickPlayer");
        Assert.Equal(new[] { "host", "guest", "c2" }, new[] { kick["33"], kick["34"], kick["35"] });
    }

    /// <summary>
    /// Reply field "21" of "0" raises CREATE_ROOM and leaves the room id at -1. "21" of "1" raises
    /// JOIN_ROOM and stores "20" as the current room. Code "1" raises nothing and changes nothing.
    /// </summary>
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

    /// <summary>
    /// Both a failure code and unparsable text must leave the cached room as the very same object.
    /// GET_ROOM_INFO still fires with the raw reply.
    /// </summary>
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
        // Index 1, because the first successful reply already produced entry 0.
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

        // Searching every hub for JoinGame also proves the other hub was not called.
        var join = Assert.Single(server.Calls.FindAll(c => c.Method == "JoinGame"));
        Assert.Equal(hub, join.Hub);
        Assert.Equal("me", JsonConvert.DeserializeObject<WaitingPlayer>((string)join.Arguments[1]).userId);
    }

    /// <summary>The Loading scene that opens a large scene, as the scene holds it; returns the scene it opens.</summary>
    string SceneBehindLoading()
    {
        // Waits, within the given limit, for the scene change that the code under test started.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Loading", 5));
        // The loading screens get their fields filled here, including one image and one tip for
        // Loading. The scene's own load then proceeds, and the second wait returns the scene it
        // opened.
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

        // Compares every recorded method name, so exactly one request, or none, is allowed.
        Assert.Equal(leave == null ? new string[0] : new[] { leave }, server.Calls.ConvertAll(c => c.Method));
        Assert.Equal(scene, SceneBehindLoading());
    }

    [Theory]
    [InlineData("RoomAutoDestructCallback", "Lobby")]
    [InlineData("ForceDisconnect", "Login")]
    public void TheServerClosingTheRoomOrTheSessionLeavesTheWaitingRoom(string message, string scene)
    {
        LogIn("WaitingRoom", "me");
        // Cleared first so that a true value afterwards can only come from the ForceDisconnect
        // message.
        GameManager.Instance.isForceDisconnect = false;

        Reply("RoomHub", message, null);
        // One frame lets the scene change that the message started take effect.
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

        // Two notices arrive in the same frame, and only one may reach the listener.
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
        // CheckPing is polled until it sends the first P, within the limit.
        Assert.True(EngineHost.RunUntil(() => { services.CheckPing(); return server.Calls.Count > 0; }, 500));
        // An immediate second check must not send another ping, whether or not the first has been
        // answered.
        services.CheckPing();
        Assert.Single(server.CallsOf("ServicesHub", "P"));
        Reply("ServicesHub", "P", null);
        services.CheckPing();
        Assert.Single(server.CallsOf("ServicesHub", "P"));
        Assert.Equal(NetworkStatus.GOOD, services.GetNetworkStatus());

        int clock = TimeUtils.GetCurrentTimeInSecond();
        try
        {
            // Each round pings, moves the faked clock forward by 4, then answers. Every measured
            // round trip is therefore long. ShouldKick stays false before each of the 16 pings,
            // and afterwards the average passes 1000, status is POOR and a kick is due.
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
            // In finally, so the clock returns to real Unix seconds even when an assertion fails
            // and later tests see true time.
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
        // The rank type, offset and count are sent as ints, unlike the string-keyed room requests.
        Assert.Equal(new object[] { (int)RankType.TEAM_MATCH_THIS_WEEK, 0, 99 }, server.CallsOf("ServicesHub", "GetRank")[0].Arguments);

        string page = JsonConvert.SerializeObject(new Dictionary<int, RankData> { { 1, new RankData { name = "Best", killNum = 40 } } });
        // The page is a JSON string under "92" and the rank type under "95". Only code "0" may
        // store the page.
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
        // Two windows: 9:05 to 11:30 and 20:00 to 21:00.
        GameManager.Instance.signalR.zombieHub.controller.zombieTimeList = new List<ZOMBIE_TIME>
        {
            new ZOMBIE_TIME { start = new System.DateTime(2024, 1, 1, 9, 5, 0), end = new System.DateTime(2024, 1, 1, 11, 30, 0) },
            new ZOMBIE_TIME { start = new System.DateTime(2024, 1, 1, 20, 0, 0), end = new System.DateTime(2024, 1, 1, 21, 0, 0) },
        };

        var labels = InScene<WaitingRoom_Mapping>(Fill);

        var words = labels.dataLanguage;
        // Hours have no leading zero and minutes have two digits. The and word carries its own
        // spacing between the two windows.
        Assert.Equal(words.noticeZombieTextPart1 + " 9:05 - 11:30" + words.and + "20:00 - 21:00 " + words.noticeZombieTextPart2, labels.noticeZombieContent.text);
        Assert.Equal(words.readyLabel, labels.readyLabelBtnZombie.text);
    }

    // ---- the lobby and the waiting room screens ----

    static T[] Many<T>(int count) where T : Component
    {
        // Each element is a fresh UI component, so a screen's list fields get exactly count usable
        // entries.
        var list = new T[count];
        for (int i = 0; i < count; i++) list[i] = Ui<T>();
        return list;
    }

    static GameObject[] Objects(int count)
    {
        var list = new GameObject[count];
        // Plain game objects whose active flag the screens toggle. Shown reads them back.
        for (int i = 0; i < count; i++) list[i] = new GameObject("slot" + i);
        return list;
    }

    static WaitingRoomNoticeDialog Dialog()
    {
        return InScene<WaitingRoomNoticeDialog>(d => d.dialogModule = InScene<DialogModule>(Fill));
    }

    /// <summary>The Lobby scene's screen with two rows in its room list.</summary>
    static RoomMenu LobbyScreen()
    {
        // The dialog is created before the lobby so it can be assigned inside the setup lambda.
        var dialog = Dialog();
        var lobby = InScene<RoomMenu>(m =>
        {
            Fill(m);
            m.noticeDialog = dialog;
            m.roomRowList = Objects(2);
            m.roomNameList = Many<Text>(2);
            m.mapNameList = Many<Text>(2);
            m.modeList = Many<Text>(2);
            m.numberPlayerList = Many<Text>(2);
            m.roomNameInput = Ui<InputField>();
            m.createPasswordInput = Ui<InputField>();
            m.joinPasswordInput = Ui<InputField>();
            m.joinPlayingToggle = Ui<Toggle>();
            m.allowChangeTeamToggle = Ui<Toggle>();
            m.allowInspectorToggle = Ui<Toggle>();
        });
        // One frame lets the screen run its setup. Tests rely on this: the join test then finds
        // exactly one GetLobby request.
        EngineHost.Frame();
        return lobby;
    }

    /// <summary>The WaitingRoom scene's screen: two slots a team.</summary>
    static WaitingRoomMenu RoomScreen()
    {
        InScene<WaitingRoom_Mapping>(Fill);
        var dialog = Dialog();
        var room = InScene<WaitingRoomMenu>(m =>
        {
            Fill(m);
            m.noticeDialog = dialog;
            m.nameList = Many<Text>(4);
            m.classList = Many<Text>(4);
            m.readyList = Objects(4);
            m.kickList = Objects(4);
        });
        EngineHost.Frame();
        return room;
    }

    /// <summary>A room on China Town hosted by "host"; each player is "name:team".</summary>
    static WaitingRoom MapRoom(int id, GameMode mode, params string[] players)
    {
        var room = new WaitingRoom { id = id, name = "room" + id, map = (int)MapName.CHINA_TOWN, mode = (int)mode, maxPlayer = 8, masterId = "host" };
        foreach (string p in players)
        {
            string[] part = p.Split(':');
            // For example, "guest:2" gives userId guest, name GUEST, connection c-guest, team 2
            // and ready. The host is never ready.
            room.playerList.Add(new WaitingPlayer { userId = part[0], connectionId = "c-" + part[0], name = part[0].ToUpper(), teamId = int.Parse(part[1]), isReady = part[0] != "host" });
        }
        return room;
    }

    void RoomInfo(WaitingRoom room)
    {
        // Same nested payload shape as Room, but for a room built by MapRoom.
        Reply("RoomHub", "GetRoomInfoCallback", JsonConvert.SerializeObject(new Dictionary<string, string> { { "0", "0" }, { "32", JsonConvert.SerializeObject(room) } }));
    }

    static string[] Texts(Text[] texts) { return System.Array.ConvertAll(texts, t => t.text); }

    static bool[] Shown(GameObject[] objects) { return System.Array.ConvertAll(objects, o => o.activeSelf); }

    [Theory]
    [InlineData(GameMode.TEAM_DEATH_MATCH, PlayMode.ONLINE, "GameHub")]
    [InlineData(GameMode.ZOMBIE_APOCALYPSE, PlayMode.ZOMBIE, "ZombieHub")]
    public void AHostCreatesARoomAnotherJoinsAndTheStartedGameOpensItsMapInTheRoomsPlayMode(GameMode mode, PlayMode playMode, string hub)
    {
        LogIn("Lobby", "host");
        // Set to OFFLINE so the final assertion proves that starting the game changed the play
        // mode.
        GameManager.playMode = PlayMode.OFFLINE;
        RoomMenu lobby = LobbyScreen();
        if (mode == GameMode.ZOMBIE_APOCALYPSE)
        {
            // Zombie rooms are not on the create dialog's list: quick play opens one.
            lobby.QuickPlayOnClick();
            Reply("RoomHub", "QuickPlayCallback", "{\"0\":\"0\",\"21\":\"0\",\"20\":\"7\"}");
        }
        else
        {
            lobby.CreateRoomOnClick();
            lobby.roomNameInput.text = "My room";
            lobby.createPasswordInput.text = "pw";
            lobby.allowChangeTeamToggle.isOn = true;
            while (lobby.modeLabel.text != ServiceUtils.GetModeName(mode)) lobby.NextMode();
            lobby.ConfirmCreateRoomOnClick();
            var create = LastRequest("RoomHub", "CreateRoom");
            // Values the test does not set come from the create dialog's defaults, such as "12"
            // and "5".
            Assert.Equal(new[] { "My room", "pw", "0", "0", "2", ((int)mode).ToString(), "12", "5", "1" },
                new[] { create["22"], create["23"], create["24"], create["25"], create["26"], create["27"], create["28"], create["29"], create["30"] });
            Reply("RoomHub", "CreateRoomCallback", "{\"0\":\"0\",\"20\":\"7\"}");
        }
        // A successful create or quick-play reply moves the client to the waiting room.
        Assert.Equal("WaitingRoom", SceneManager.GetActiveScene().name);
        WaitingRoomMenu room = RoomScreen();
        // Opening the room screen requests the info of room 7, the id from the reply.
        Assert.Equal("7", LastRequest("RoomHub", "GetRoomInfo")["20"]);
        RoomInfo(MapRoom(7, mode, "host:1"));
        Reply("RoomHub", "UpdateRoom", "{\"20\":\"7\"}");
        // An UpdateRoom for the current room triggers one more GetRoomInfo.
        Assert.Equal(2, server.CallsOf("RoomHub", "GetRoomInfo").Count);
        RoomInfo(MapRoom(7, mode, "host:1", "guest:2"));

        // Slots are two per team: team 1 uses 0 and 1, team 2 uses 2 and 3, so the guest lands in
        // slot 2.
        Assert.Equal(new[] { "HOST", "", "GUEST", "" }, Texts(room.nameList));
        // The host sees a kick button only on other players' rows.
        Assert.Equal(new[] { false, false, true, false }, Shown(room.kickList));
        Assert.True(room.startButton.activeSelf);
        room.StartOnClick();
        Assert.Equal("host", LastRequest("RoomHub", "StartGame")["33"]);
        Reply("RoomHub", "StartGameCallback", "{\"0\":\"0\"}");

        Assert.Equal(playMode, GameManager.playMode);
        var join = Assert.Single(server.Calls.FindAll(c => c.Method == "JoinGame"));
        Assert.Equal(new object[] { hub, "room7" }, new[] { join.Hub, join.Arguments[0] });
        Assert.Equal("ChinaTown", SceneBehindLoading());
    }

    [Theory]
    [InlineData("0", "WaitingRoom")]
    [InlineData("1", "Lobby")]
    public void APlayerJoinsAListedRoomWithItsPasswordOnlyWhenTheServerLetsHimIn(string code, string scene)
    {
        LogIn("Lobby", "guest");
        RoomMenu lobby = LobbyScreen();
        // Opening the lobby requests the room list once.
        Assert.Single(server.CallsOf("RoomHub", "GetLobby"));
        Reply("RoomHub", "UpdateLobby", JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            { "31", JsonConvert.SerializeObject(new[] { MapRoom(12, GameMode.BOMB, "host:1", "x:2") }) },
        }));
        // One room fills the first of the two rows, and the unused row is hidden.
        Assert.Equal(new[] { true, false }, Shown(lobby.roomRowList));
        // The player count comes from the room's players and maxPlayer: 2 of 8 gives "2/8".
        Assert.Equal(new[] { "room12", ServiceUtils.GetMapName(MapName.CHINA_TOWN), ServiceUtils.GetModeName(GameMode.BOMB), "2/8" },
            new[] { lobby.roomNameList[0].text, lobby.mapNameList[0].text, lobby.modeList[0].text, lobby.numberPlayerList[0].text });

        lobby.RoomOnClick(0);
        lobby.joinPasswordInput.text = "secret";
        lobby.ConfirmJoinRoomOnClick();
        Assert.Equal(new Dictionary<string, string> { { "20", "12" }, { "23", "secret" } }, LastRequest("RoomHub", "JoinRoom"));
        Reply("RoomHub", "JoinRoomCallback", "{\"0\":\"" + code + "\"}");

        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        // Reply code "1" keeps the player in Lobby and shows the unknown-error message.
        if (code != "0") Assert.Equal(ServiceResponse.getResponseErrorMessage(ResponseCode.UNKNOWN_ERROR), lobby.noticeDialog.dialogModule.message.text);
    }

    [Theory]
    [InlineData("guest", true)]
    [InlineData("other", false)]
    public void OnlyTheKickedPlayerIsToldToLeaveAndAGuestHasNoHostButtons(string kicked, bool told)
    {
        LogIn("WaitingRoom", "guest");
        WaitingRoomMenu room = RoomScreen();
        RoomInfo(MapRoom(3, GameMode.BOMB, "host:1", "other:2", "guest:2"));
        Assert.Equal(new[] { "HOST", "", "OTHER", "GUEST" }, Texts(room.nameList));
        // The host is built not ready, so only the two team-2 players show a ready mark.
        Assert.Equal(new[] { false, false, true, true }, Shown(room.readyList));
        Assert.Equal(new[] { false, false, false, false }, Shown(room.kickList));
        Assert.False(room.startButton.activeSelf);
        Assert.True(room.readyButton.activeSelf);

        // The kicked player's id arrives under "34". Only a match with the logged-in player opens
        // the dialog.
        Reply("RoomHub", "KickPlayerCallback", "{\"0\":\"0\",\"34\":\"" + kicked + "\"}");

        Assert.Equal(told, room.noticeDialog.IsDialogOpen());
        if (told)
        {
            Assert.Equal(DialogAction.KICKED_FROM_ROOM, BaseNoticeDialog.action);
            Assert.Equal("The host removed you from the room.", room.noticeDialog.dialogModule.message.text);
        }
    }

    [Fact]
    public void APlayerPicksAnotherSoldierClassAndHisRowShowsItOnceTheServerAgrees()
    {
        LogIn("WaitingRoom", "guest");
        WaitingRoomMenu room = RoomScreen();
        RoomInfo(MapRoom(3, GameMode.BOMB, "host:1", "guest:2"));

        room.ChangeSoldierClassOnClick((int)SoldierClass.SNIPER);
        var request = LastRequest("RoomHub", "ChangeSoldierClass");
        // The sender goes under "36" and the class under "44"; SNIPER is sent as "1".
        Assert.Equal(new[] { "guest", "1" }, new[] { request["36"], request["44"] });
        Reply("RoomHub", "ChangeSoldierClassCallback", "{\"0\":\"0\",\"36\":\"guest\",\"44\":\"1\"}");

        // The host's row shows MEDIC, the class of a player built without one. The guest's row
        // changes only after the callback.
        Assert.Equal(new[] { ServiceUtils.GetSoldierClassName(SoldierClass.MEDIC), "", ServiceUtils.GetSoldierClassName(SoldierClass.SNIPER), "" },
            Texts(room.classList));
    }

    [Theory]
    [InlineData("ReadyGame", "36", "guest")]
    [InlineData("ChangeTeam", "36", "guest")]
    [InlineData("ChangeSoldierClass", "36", "guest")]
    [InlineData("StartGame", "33", "host")]
    public void ARefusedRoomRequestShowsTheReasonAndTheGameIsNotJoined(string request, string key, string me)
    {
        LogIn("WaitingRoom", me);
        WaitingRoomMenu room = RoomScreen();
        RoomInfo(MapRoom(3, GameMode.BOMB, "host:1", "guest:2"));
        if (request == "ReadyGame") room.ReadyOnClick();
        else if (request == "ChangeTeam") room.ChangeTeamOnClick();
        else if (request == "ChangeSoldierClass") room.ChangeSoldierClassOnClick((int)SoldierClass.TANK);
        else room.StartOnClick();
        // Each request carries the acting player under its own key: "36" for player requests, "33"
        // for StartGame.
        Assert.Equal(me, LastRequest("RoomHub", request)[key]);

        Reply("RoomHub", request + "Callback", "{\"0\":\"1\"}");

        Assert.Equal(ServiceResponse.getResponseErrorMessage(ResponseCode.UNKNOWN_ERROR), room.noticeDialog.dialogModule.message.text);
        // A refused StartGame must not lead to JoinGame on any hub.
        Assert.Empty(server.Calls.FindAll(c => c.Method == "JoinGame"));
        Assert.Equal("WaitingRoom", SceneManager.GetActiveScene().name);
    }
}
