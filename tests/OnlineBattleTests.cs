/*
 * Runs the online battle flow end to end against a scripted server connection, advancing the
 * engine one frame at a time through EngineHost. LogIn builds the SignalR connector, fills the
 * account cache and answers the player-info request; Battle then joins the game, loads the map
 * behind the Loading scene, builds the battle scene by hand with Fill and the prefab helpers, and
 * has the server start the game. Each test then pushes hub messages through server.Send, runs
 * frames, and checks scene objects, the controllers' player and bot lists, and the calls the
 * client made back, read with server.CallsOf. The fields are set during that set-up, so they are
 * valid only after LogIn (server) or BattleScene (the rest) has run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BestHTTP.SignalR;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OnlineBattleTests : GameTest
{
    /// <summary>
    /// The account id every test logs in with; Battle's join data gives this id in-game id 1 on
    /// team 1.
    /// </summary>
    const int MyId = 7;
    /// <summary>
    /// The server end of the connection, read in LogIn after the connect frame; null until then.
    /// </summary>
    GameServerStandIn server;
    OnlineModeController online;
    UIController ui;
    WaitingRoomNoticeDialog dialog;
    KillHistoryDisplay feed;
    /// <summary>
    /// Parent of every prefab template. It is made inactive in BattleScene, so templates under it
    /// never run their own Awake or Update; only clones made from them do.
    /// </summary>
    GameObject prefabs;

    /// <summary>
    /// Builds one player in the server's JSON shape. classId and both weapon ids are 0, and
    /// BattleScene provides one hero class with one listed gun and one common gun. hp defaults to
    /// 100 against a maxHp of 100, and x places the player, as in Battle's "Other" at x 8.
    /// </summary>
    static object Player(int inGameId, int id, string name, int team, bool isBot = false, int hp = 100, float x = 0)
    {
        return new
        {
            id, name, inGameId, isBot,
            classData = new { classId = 0, maxHp = 100, primaryWeaponID = 0, secondaryWeaponID = 0 },
            stateData = new { Hp = hp, teamId = team, position = new { x, y = 0f } },
            inputData = new { isFacingRight = true },
            statisticData = new { kill = 0, dead = 0 }
        };
    }

    static string Json(object o) { return JsonConvert.SerializeObject(o); }

    /// <summary>The player logged in (the server sent his player info), in a room of that mode.</summary>
    void LogIn(int mode)
    {
        // Online mode must be set before the connector connects, so the client takes the SignalR
        // path.
        GameManager.playMode = PlayMode.ONLINE;
        // The cached room is emptied here and filled again only at the end of LogIn, after the
        // player info has been answered.
        RoomHub.cachedWaitingRoom = null;
        InScene<GameManager>(g => { g.password = "pw"; g.saltKey = "salt"; });
        GameManager.Instance.signalR = new SignalRConnector();
        // Connect only starts the connection; the frame after it runs the connect before the
        // server end is read on the next line.
        GameManager.Instance.signalR.Connect("http://127.0.0.1:9/", "token", AccountType.GUEST);
        EngineHost.Frame();
        server = GameManager.Instance.signalR.connection.Server;
        // The account cache is filled directly, so no login request is needed; user_id "me"
        // matches the waiting player added below.
        GameManager.Instance.signalR.dataCache.PLAYER = new PLAYER { Id = MyId, user_id = "me" };
        GameManager.Instance.signalR.dataCache.SOLDIER = new SOLDIER();
        // Answers the player-info request with result code "0", id 7 and name "Me".
        server.Send("PlayerHub", "GetPlayerInfoResult", "0", Json(new { id = MyId, name = "Me" }));
        RoomHub.cachedWaitingRoom = new WaitingRoom { name = "room1", mode = mode };
        // The waiting room holds only me, on team 1; JoinGame later sends this entry, and the
        // first test checks that its userId is "me".
        RoomHub.cachedWaitingRoom.playerList.Add(new WaitingPlayer { userId = "me", name = "Me", teamId = 1, classId = 0 });
        EngineHost.Frame();
    }

    /// <summary>
    /// Builds the join-game JSON. playerList is keyed by each player's inGameId as a string, read
    /// by reflection from the anonymous object, so every object passed in must have that property.
    /// For example, Player(1, …) and Player(2, …) give keys "1" and "2"; a repeated id overwrites
    /// the earlier player.
    /// </summary>
    static string Game(int mode, int state, params object[] players)
    {
        var list = new Dictionary<string, object>();
        foreach (object p in players) list[p.GetType().GetProperty("inGameId").GetValue(p).ToString()] = p;
        return Json(new { name = "room1", mode, state, playerList = list });
    }

    // ---- the scene ----

    /// <summary>
    /// Gives every empty inspector field of c its object, as the scene or prefab holds it: a component of c's own
    /// object, or a child holding it; with deep, the game's own parts too, filled the same way.
    /// </summary>
    static T Fill<T>(T c, bool deep = false, string unset = null) where T : Component
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object v = f.GetValue(c);
            // Skips a field that already holds a live value (non-null and, for Unity objects, not
            // destroyed, which Unity's == override reports as null), a field marked
            // HideInInspector, or the field named by unset. && binds tighter than ||, so any of
            // the last two skips a field even when it is empty.
            if (v != null && !(v is UnityEngine.Object o && o == null) || f.IsDefined(typeof(HideInInspector), true) || f.Name == unset) continue;
            Type t = f.FieldType;
            // A type from the game's own assembly is filled only when deep is set; engine types
            // such as Text, Image or Transform are filled in either case.
            bool game = t.Assembly == typeof(GameManager).Assembly;
            if (t == typeof(GameObject))
            {
                // Every empty GameObject field gets a new child named after the field, so two such
                // fields never share an object.
                f.SetValue(c, Child(c, f.Name));
            }
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (deep || !game))
            {
                // A component already on c's own object is reused, so a Rigidbody2D added before
                // Fill ends up in the field.
                Component own = c.GetComponent(t);
                if (own == null)
                {
                    GameObject child = Child(c, f.Name);
                    // A GameObject always has one Transform and cannot take a second, so a
                    // Transform field takes the new child's own transform, which is a
                    // RectTransform because Child makes it so.
                    own = t == typeof(Transform) ? child.transform : child.AddComponent(t);
                    // A game component made here is filled one level only (deep false): its engine
                    // fields get objects, but its own game-type fields stay empty, which stops the
                    // recursion.
                    if (game) Fill(own, false);
                }
                f.SetValue(c, own);
            }
            else if (t.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(t.GetElementType()))
            {
                // Arrays of Unity objects become empty arrays, not null; other field types, such
                // as strings, plain arrays and abstract components, are left as they are.
                f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
            }
        }
        return c;
    }

    /// <summary>
    /// Makes a child with a RectTransform, so UI components added to it later (Image, Text) sit on
    /// a rect. Setting transform.parent keeps the world position at the origin.
    /// </summary>
    static GameObject Child(Component parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.parent = parent.transform;
        return go;
    }

    GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        go.transform.parent = prefabs.transform;
        return go;
    }

    Gun GunPrefab(bool primary)
    {
        // Each gun is built under the inactive prefab root. The commando type is the weapon id the
        // kill updates in the tests send as lastDamagedWeaponId.
        var g = Prefab("Gun").AddComponent<Gun>();
        g.isPrimaryWeapon = primary;
        g.type = WeaponType.GUN_COMMANDO;
        return Fill(g);
    }

    HeroController HeroPrefab()
    {
        GameObject go = Prefab("Hero");
        // The Rigidbody2D is added before Fill, so a field of that type takes this body instead of
        // a new child.
        go.AddComponent<Rigidbody2D>();
        // the gun in hand is set when the hero takes its weapons
        var h = Fill(go.AddComponent<HeroController>(), true, "gunScript");
        h.hpDisplay.gameObject.AddComponent<SpriteRenderer>();
        return h;
    }

    AIController BotPrefab()
    {
        GameObject go = Prefab("Bot");
        go.AddComponent<Rigidbody2D>();
        // the network behaviour brings the AIController it requires
        var b = Fill(go.AddComponent<BotNetworkBehaviour>().GetComponent<AIController>(), true);
        b.hpDisplay.gameObject.AddComponent<SpriteRenderer>();
        return b;
    }

    /// <summary>
    /// Builds a waypoint graph with one node per x, all at y 0. Nodes are named after the graph
    /// plus their x (for example "Swat-10") and are not parented to it.
    /// </summary>
    static Graph Points(string name, params float[] xs)
    {
        var g = new GameObject(name).AddComponent<Graph>();
        foreach (float x in xs)
        {
            var n = new GameObject(name + x).AddComponent<Node>();
            n.transform.position = new Vector3(x, 0, 0);
            g.nodeList.Add(n);
        }
        return g;
    }

    /// <summary>The online battle scene: camera, HUD with its pause board and dialog, game and online controllers.</summary>
    void BattleScene()
    {
        prefabs = new GameObject("Prefabs");
        // Deactivated before any template is parented to it, so no template is ever active in the
        // hierarchy.
        prefabs.SetActive(false);

        var camera = new GameObject("Main Camera");
        // Components added to an inactive object get no Awake until it is activated. The camera is
        // therefore tagged and its controller filled first, and the activation on 163 runs
        // everything with those in place.
        camera.SetActive(false);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Fill(camera.AddComponent<CameraController>());
        camera.SetActive(true);

        InScene<MapLanguageMapping>(m => Fill(m));
        var pause = InScene<GamePausePanel>(p =>
        {
            Fill(p);
            // Two score rows; the game-over test reads the first one as my row.
            p.rows = new[] { Fill(Child(p, "Row1").AddComponent<GamePauseRow>()), Fill(Child(p, "Row2").AddComponent<GamePauseRow>()) };
            // One empty sprite slot, matching the single hero class with classId 0.
            p.characterIcon = new Sprite[1];
            dialog = Fill(Child(p, "Dialog").AddComponent<WaitingRoomNoticeDialog>());
            // The dialog module sits on the dialog's own object; the kick and disconnect tests
            // read its message text.
            dialog.dialogModule = Fill(dialog.gameObject.AddComponent<DialogModule>());
            p.ingameDialog = dialog;
        });
        ui = InScene<UIController>(u =>
        {
            Fill(u);
            u.gamePausePanel = pause;
            u.scorePanel = Fill(Child(u, "Score").AddComponent<ScoreDisplay>());
            u.scorePanel.flagScoreDisplay = Fill(Child(u, "Flags").AddComponent<FlagScoreDisplay>());
            // The "preparing" text starts hidden; the tests check it stays hidden once combat
            // starts.
            u.preparingText.gameObject.SetActive(false);
            u.c4Mark = Child(u, "C4Mark");
            u.c4Mark.SetActive(false);
            u.c4Mark.AddComponent<Image>();
            // The bomb mark starts hidden, with an Image and a 1×1 red-alert sprite, so the bomb
            // test can check that the Image switches to exactly this sprite.
            u.c4Mark.AddComponent<UIC4Mark>().redAlert = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        });

        feed = InScene<KillHistoryDisplay>(k =>
        {
            k.rows = new[] { Fill(Child(k, "Row").AddComponent<KillHistoryRow>()) };
            // One sprite slot per KillMethod value, all null until a test sets one, as the
            // kill-zone test does for SELF.
            k.killMethod = new Sprite[Enum.GetValues(typeof(KillMethod)).Length];
        });

        Gun primary = GunPrefab(true), secondary = GunPrefab(false);
        HeroController hero = HeroPrefab();
        AIController bot = BotPrefab();
        var bots = ScriptableObject.CreateInstance<BotPrefabSO>();
        // Both teams draw from the same single bot template.
        bots.swatBots = bots.terroristBots = new[] { bot };

        var c4 = Prefab("C4");
        Fill(c4.AddComponent<C4Controller>());
        var gcGo = new GameObject("GameController");
        // GameController stays inactive while its fields and the online controller are set;
        // activating it on 232 runs both controllers' Awake and OnEnable with everything assigned.
        gcGo.SetActive(false);
        var gc = gcGo.AddComponent<GameController>();
        // One hero class serves both teams; its gun list holds the primary gun, and the common
        // list below holds the secondary.
        gc.heros = new[] { new HeroClass { swatPrefab = hero, terroristPrefab = hero, listGuns = new[] { primary } } };
        gc.commonGuns = new[] { secondary };
        gc.c4Prefab = c4;
        gc.damageTextPrefab = Fill(Prefab("Damage").AddComponent<TextEffect>());
        // Respawn points: SWAT at x −10 and terrorists at x 10. The tests expect me (SWAT) at −10
        // after spawning and respawning.
        gc.SwatTeamRespawnPoints = Points("Swat", -10);
        gc.TerroristTeamRespawnPoints = Points("Terrorist", 10);
        gc.deathmatchRespawnPoints = Points("DeathMatch", 0);
        // The single artifact point at x 5 and flag point at x 2 are where the aid-kit and flag
        // tests find their objects.
        gc.artifactPoints = Points("Artifacts", 5);
        gc.flagPoints = Points("Flags", 2);
        online = gcGo.AddComponent<OnlineModeController>();
        online.canvas = new GameObject("Canvas");
        online.botPrefabSO = bots;
        online.c4ExplosionPrefab = Prefab("Explosion").AddComponent<ParticleEmitter>();
        online.boom1 = Boom(1);
        online.boom2 = Boom(2);
        var aid = Prefab("AID");
        aid.AddComponent<ArtifactController>();
        // aidKitPrefab and the FlagZone fields below are set through Set, which also reaches
        // non-public fields.
        Set(online, "aidKitPrefab", aid);
        var flagZone = Prefab("FlagZone").AddComponent<FlagZone>();
        var flag = Child(flagZone, "Flag");
        flag.AddComponent<SpriteRenderer>();
        // The flag child's SpriteRenderer is what the capture test reads for the team colour.
        Set(flagZone, "flag", flag);
        Set(flagZone, "red", Color.red);
        Set(flagZone, "blue", Color.green);
        Set(flagZone, "white", Color.white);
        Set(online, "flagZonePrefab", flagZone.gameObject);
        gc.onlineController = online;
        gcGo.SetActive(true);
    }

    /// <summary>
    /// Builds one bomb site, left inactive. Deep fill gives its c4Boom a filled child whose active
    /// state the bomb tests check; boomSideId 1 or 2 is the site number that PlantC4 sends.
    /// </summary>
    BoomZone Boom(int side)
    {
        var go = new GameObject("Boom" + side);
        go.SetActive(false);
        var zone = Fill(go.AddComponent<BoomZone>(), true);
        zone.boomSideId = side;
        return zone;
    }

    static void Set(object o, string field, object value)
    {
        // Finds a public or non-public instance field declared on o's runtime type (a private
        // field of a base class is not found). If no field has that name, GetField returns null
        // and the call throws.
        o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(o, value);
    }

    /// <summary>The Loading scene's objects: its texts and the loading screen, which opens the map.</summary>
    void LoadingScene()
    {
        InScene<Loading_Mapping>(m => Fill(m));
        // The Loading screen gets one screen image and one tip text, each on its own RectTransform
        // child.
        InScene<Loading>(l =>
        {
            Fill(l);
            l.loading = new[] { Child(l, "Screen").AddComponent<Image>() };
            l.tip = new[] { Child(l, "Tip").AddComponent<Text>() };
        });
    }

    /// <summary>
    /// Joins the room's game and opens the map behind the Loading scene; the server's messages that come meanwhile
    /// wait for the map. Then the map scene starts and the server starts the game. I am in-game id 1 (SWAT),
    /// 2 is another player, 3 a bot (both terrorists).
    /// </summary>
    void Battle(int mode, object c4 = null, object map = null, Action whileLoading = null, int state = GameState.PLAYING, bool midRound = false)
    {
        LogIn(mode);
        // Sends JoinGame for the cached room; the join result must come after it.
        GameHubSplitter.JoinGame();
        // Three players: me as id 1 on team 1, "Other" as id 2 (account 8) on team 2 at x 8, and a
        // bot as id 3 on team 2. midRound marks only my own entry as joined mid-round.
        var game = Newtonsoft.Json.Linq.JObject.Parse(Game(mode, state, Player(1, MyId, "Me", 1), Player(2, 8, "Other", 2, x: 8), Player(3, 0, "Bot", 2, true)));
        game["playerList"]["1"]["isMiddleJoined"] = midRound;
        if (c4 != null) game["c4Boom"] = Newtonsoft.Json.Linq.JToken.FromObject(c4);
        if (map != null) game["map"] = Newtonsoft.Json.Linq.JToken.FromObject(map);
        // Result code "0" is the success case, as the failed-join theory shows.
        server.Send("GameHub", "JoinGameResult", "0", game.ToString());
        EngineHost.Frame();

        // The map load goes through the Loading scene. After one frame that scene is active, and
        // LoadingScene builds its objects in it.
        Loading.LoadScene(Map);
        EngineHost.Frame();
        LoadingScene();
        // Bot roles sent while the map loads: I (1) am the AI master, 2 is a plain player and 3 is
        // a bot; this makes the client drive bot 3.
        server.Send("GameHub", "SyncBotInfo", Json(new Dictionary<int, BotInfo> {
            { 1, new BotInfo { isAIMaster = true } }, { 2, new BotInfo() }, { 3, new BotInfo { isBot = true } } }));
        // Runs a test's own message while the map is still loading, before the battle scene
        // exists.
        whileLoading?.Invoke();
        EngineHost.Frame();

        // The map scene's objects are built only now; the client applies what it received
        // meanwhile once these exist.
        BattleScene();
        EngineHost.Frame();
        // A mid-round join never gets StartGame; its test expects combat to start without it.
        if (!midRound) server.Send("GameHub", "StartGame");
        EngineHost.Frame();
    }

    static readonly string Map = ServiceUtils.GetMapScene(MapName.CHINA_TOWN);

    /// <summary>
    /// My own hero is Hero(1); the other player is Hero(2).
    /// </summary>
    HeroController Hero(int inGameId) { return online.playerCtrlList[inGameId]; }

    [Fact]
    public void AnEmoticonButtonSendsItsIdToTheRoomAndShowsIt()
    {
        LogIn((int)GameMode.TEAM_DEATH_MATCH);
        ProfileManager.userProfile = new UserProfile();
        var row = InScene<ChatHistoryRow>(r => { Fill(r); r.emoticonSprites = new[] { new Sprite(), new Sprite() }; });
        var panel = InScene<ChatPanel>(p => { Fill(p); p.chatHistoryRow = new[] { row }; });
        // chatID 1 is the emoticon index, so the row is expected to show emoticonSprites[1].
        var smile = InScene<ChatInstructionButton>(b => { b.chatPanel = panel; b.chatID = 1; b.isEmoticon = true; });
        EngineHost.Frame();

        smile.OnClick();

        // The emoticon goes out once, with the room name from the cached room, and no text
        // instruction is sent.
        Assert.Equal(new object[] { 1, "room1" }, Assert.Single(server.CallsOf("ChatHub", "ChatEmoticonRoom")).Arguments);
        Assert.Empty(server.CallsOf("ChatHub", "ChatInstructionRoom"));
        Assert.Same(row.emoticonSprites[1], row.emoticon.sprite);
        Assert.True(row.emoticon.gameObject.activeSelf);
    }

    [Fact]
    public void JoinedGameShowsThePlayersAndTheBotAndSendsStateAndPings()
    {
        Battle((int)GameMode.TEAM_DEATH_MATCH);

        var join = server.CallsOf("GameHub", "JoinGame")[0];
        Assert.Equal("room1", join.Arguments[0]);
        Assert.Equal("me", JsonConvert.DeserializeObject<WaitingPlayer>((string)join.Arguments[1]).userId);
        Assert.Equal(1, GameManager.Instance.playerInfo.inGameId);
        Assert.Equal(new object[] { "room1", "1" }, server.CallsOf("GameHub", "ReadyForGame")[0].Arguments);
        Assert.Equal("Player", Hero(1).tag);
        Assert.Equal("Enemy", Hero(2).tag);
        Assert.Equal("Other", Hero(2).nameDisplay.text);
        Assert.Equal("Bot", online.botCtrlList[3].nameDisplay.text);
        Assert.Same(Hero(1), GameController.Instance.PlayerController);
        Assert.False(ui.preparingText.gameObject.activeSelf);
        Assert.True(GameController.Instance.InCombat);

        // Seventy frames let the periodic sends run: my state (S), the AI-master heartbeat, the
        // bot batch (B) and a Ping.
        EngineHost.Run(70);
        var state = JsonConvert.DeserializeObject<PlayerInfo>((string)server.CallsOf("GameHub", "S")[0].Arguments[0]);
        Assert.Equal(1, state.inGameId);
        // −10 is my SWAT spawn point.
        Assert.Equal(-10f, state.stateData.position.x);
        Assert.NotEmpty(server.CallsOf("GameHub", "AIMasterLive"));
        var bots = JsonConvert.DeserializeObject<List<string>>((string)server.CallsOf("GameHub", "B")[0].Arguments[1]);
        Assert.Equal(3, JsonConvert.DeserializeObject<PlayerInfo>(bots[0]).inGameId);
        var ping = server.CallsOf("GameHub", "Ping")[0];
        Assert.Equal(new object[] { "1", "room1" }, new[] { ping.Arguments[1], ping.Arguments[2] });
        // Pong echoes the ping's first argument, which lets the client measure the latency shown
        // afterwards.
        server.Send("GameHub", "Pong", ping.Arguments[0], "0");
        // Moves player 2 to (4, 1), facing left, holding gun 1; the following 60 frames let the
        // puppet reach that point, checked to one decimal place.
        server.Send("GameHub", "U", Json(new { players = new Dictionary<string, object> { { "2", new {
            stateData = new { Hp = 100, teamId = 2, position = new { x = 4f, y = 1f } }, inputData = new { isFacingRight = false, gunIndex = 1 } } } } }));
        EngineHost.Run(60);
        Assert.StartsWith("Ping: ", ui.latencyText.text);
        Assert.True(Hero(2).PuppetGlobalControl.flip);
        Assert.False(Hero(2).GunScript.isPrimaryWeapon);
        Assert.Equal(4f, Hero(2).transform.position.x, 1);
        Assert.Equal(1f, Hero(2).transform.position.y, 1);
    }

    [Fact]
    public void JoiningARoundBeingPlayedSkipsTheWaitAndShowsTheOthersWhereTheyAre()
    {
        Battle((int)GameMode.TEAM_DEATH_MATCH, midRound: true);
        Assert.False(ui.preparingText.gameObject.activeSelf);
        Assert.True(ui.inputPanel.activeSelf);
        Assert.True(GameController.Instance.InCombat);
        // Without StartGame, the other player stays where the join data put him (x 8).
        Assert.Equal(8f, Hero(2).transform.position.x);
    }

    static GameObject C4Indicator(Component soldier)
    {
        // Finds the bomb indicator by its clone name; returns null if the soldier has none.
        Transform t = soldier.transform.Find("C4IndicatorPrefab(Clone)");
        return t == null ? null : t.gameObject;
    }

    [Fact]
    public void BombPlantedAtSiteTwoExplodesThenTheRoundEndsAndANewOneStarts()
    {
        // Player 2 carries the bomb, so only his indicator is shown at first.
        Battle((int)GameMode.BOMB, c4: new { state = 0, carriedPlayerId = 2 });
        Assert.True(C4Indicator(Hero(2)).activeSelf);

        // The argument is the site number: "2" plants at boom2 and leaves boom1 untouched.
        server.Send("GameHub", "PlantC4", "2");
        EngineHost.Frame();
        Assert.True(ui.c4Mark.activeSelf);
        Assert.True(online.boom2.isC4Planted);
        Assert.True(online.boom2.c4Boom.gameObject.activeSelf);
        Assert.False(online.boom1.c4Boom.gameObject.activeSelf);
        Assert.False(C4Indicator(Hero(2)).activeSelf);

        // the bomb's alert climbs a step a frame as its time runs out
        server.Send("GameHub", "U", Json(new { c4Boom = new { state = C4Status.PLANTED, waitingTime = 0.8f * GameData.C4_TIME } }));
        EngineHost.Run(3);
        Assert.Equal(WarningState.RED_ALERT, online.boom2.c4Boom.state);
        Assert.Same(ui.c4Mark.GetComponent<UIC4Mark>().redAlert, ui.c4Mark.GetComponent<Image>().sprite);

        server.Send("GameHub", "ExplodeC4", "2");
        EngineHost.Frame();
        Assert.False(ui.c4Mark.activeSelf);
        Assert.False(online.boom2.c4Boom.gameObject.activeSelf);

        server.Send("GameHub", "U", Json(new { state = GameState.END_ROUND, roundWinner = 2, terroristTeamPoint = 1 }));
        EngineHost.Frame();
        Assert.True(Hero(1).isDead);

        // Waits up to 600 frames for the client to report that it is ready for the new round.
        Assert.True(EngineHost.RunUntil(() => server.CallsOf("GameHub", "ReadyForNewRound").Count > 0, 600));
        Assert.Equal(new object[] { "room1", "1" }, server.CallsOf("GameHub", "ReadyForNewRound")[0].Arguments);
        Assert.Equal("0 - 1", ui.scorePanel.blueTeamScore.text + " - " + ui.scorePanel.redTeamScore.text);
        Assert.True(ui.gamePausePanel.gamePausePanel.activeSelf);
        Assert.False(online.boom2.isC4Planted);

        // A new round resets state to PLAYING, closes the pause board, shows the resume button
        // again and revives me.
        server.Send("GameHub", "StartNewRound");
        EngineHost.Run(10);
        Assert.Equal(GameState.PLAYING, GameManager.Instance.curJoinedGame.state);
        Assert.True(ui.inputPanel.activeSelf);
        Assert.False(ui.gamePausePanel.gamePausePanel.activeSelf);
        Assert.True(ui.gamePausePanel.resumeButton.activeSelf);
        Assert.False(Hero(1).isDead);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void BombDefusedHidesTheMarkAndTheBombOfThePlantedSite(int site)
    {
        Battle((int)GameMode.BOMB, c4: new { state = 0, carriedPlayerId = 2 });
        // site picks which bomb site the plant message names.
        BoomZone zone = site == 1 ? online.boom1 : online.boom2;
        server.Send("GameHub", "PlantC4", site.ToString());
        EngineHost.Frame();
        Assert.True(zone.c4Boom.gameObject.activeSelf);

        // The defuse is checked on both sites: the mark hides, the bomb hides and its state
        // becomes DEFUSED.
        server.Send("GameHub", "DefuseC4", "1");
        EngineHost.Frame();
        Assert.False(ui.c4Mark.activeSelf);
        Assert.False(zone.c4Boom.gameObject.activeSelf);
        Assert.Equal(WarningState.DEFUSED, zone.c4Boom.state);
    }

    [Fact]
    public void ABotCarryingTheBombPlantsItAndLosesItsMark()
    {
        // Bot 3 carries the bomb here, so its indicator is the one that must hide after planting.
        Battle((int)GameMode.BOMB, c4: new { state = 0, carriedPlayerId = 3 });
        server.Send("GameHub", "PlantC4", "1");
        EngineHost.Frame();
        Assert.True(online.boom1.isC4Planted);
        Assert.False(C4Indicator(online.botCtrlList[3]).activeSelf);
    }

    [Fact]
    public void ABotIKillInATeamMatchFallsAndIsInTheKillFeed()
    {
        Battle((int)GameMode.TEAM_DEATH_MATCH);
        AIController bot = online.botCtrlList[3];
        // 500 damage is well above the bot's 100 HP, so one hit kills it; the feed then names the
        // bot as the dead one.
        bot.GetDamage(500, 1, WeaponType.GUN_COMMANDO, BodyPart.BODY, Vector3.zero, false, "Player");
        EngineHost.Run(2);
        Assert.True(bot.ragdoll.enabled);
        Assert.False(bot.nameDisplay.gameObject.activeSelf);
        Assert.Equal("Bot", feed.rows[0].dead.text);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void APlayerJoiningIsShownAtOnceOnlyWhenHeCameMidRound(bool midRound)
    {
        // A death match: the new player is tagged Enemy although he is on team 1.
        Battle((int)GameMode.DEATH_MATCH);
        var late = Newtonsoft.Json.Linq.JObject.FromObject(Player(4, 9, "Late", 1, x: 6));
        late["isMiddleJoined"] = midRound;
        // isMiddleJoined decides whether the newcomer is active at once or waits for the next
        // round.
        server.Send("GameHub", "NewPlayerJoined", late.ToString());
        EngineHost.Run(2);

        Assert.Equal("Enemy", Hero(4).tag);
        Assert.Equal("Late", Hero(4).nameDisplay.text);
        Assert.Equal("room1", GameManager.Instance.curJoinedGame.playerList[4].joinedGameName);
        Assert.Equal(midRound, Hero(4).gameObject.activeSelf);
        // the terrorist bot's enemies include him
        Assert.Contains(Hero(4).info.agentInfo, online.swatAgentList);
        Assert.Same(Hero(4).transform, Hero(4).info.agentInfo.transform);
    }

    [Theory]
    [InlineData(GameMode.DEATH_MATCH, true)]
    [InlineData(GameMode.TEAM_DEATH_MATCH, false)]
    public void AnotherPlayerKilledInAnUpdateFallsAndComesBackOnlyInADeathMatch(GameMode mode, bool comesBack)
    {
        Battle((int)mode);
        // Player 2 drops to 0 HP, with dealer 1 (me) and the commando gun, while my kill count
        // goes to 1; this fills the kill feed and my kill streak.
        server.Send("GameHub", "U", Json(new { players = new Dictionary<string, object> {
            { "2", new { stateData = new { Hp = 0, teamId = 2, position = new { x = 10f, y = 0f }, lastDamageDealerId = 1, lastDamagedWeaponId = (int)WeaponType.GUN_COMMANDO } } },
            { "1", new { statisticData = new { kill = 1 } } } } }));
        EngineHost.Run(2);
        Assert.True(Hero(2).isDead);
        Assert.Equal("Me", feed.rows[0].killer.text);
        Assert.Equal("Other", feed.rows[0].dead.text);
        Assert.Equal(1, GameManager.Instance.playerInfo.statisticData.killInRow);

        // Player 2 is back to 100 HP; after 300 frames he is alive again only in a death match.
        server.Send("GameHub", "U", Json(new { players = new Dictionary<string, object> { { "2", new { stateData = new { Hp = 100, teamId = 2, position = new { x = 10f, y = 0f } } } } } }));
        EngineHost.Run(300);
        Assert.Equal(comesBack, !Hero(2).isDead);
    }

    [Fact]
    public void InCaptureTheFlagIFallOutAndComeBackWhenTheServerRespawnsMe()
    {
        Battle((int)GameMode.CAPTURE_THE_FLAG, map: new { flags = new object[0] });
        var pit = new GameObject("Pit") { tag = "Finish" }.AddComponent<Collider2D>();
        Hero(1).transform.position = new Vector3(3, -20, 0);
        Hero(1).gameObject.SendMessage("OnTriggerEnter2D", pit);
        EngineHost.Run(300);
        Assert.True(Hero(1).isDead);
        Assert.True(ui.deadGrayScreen.activeSelf);

        // Respawn result "0" with 100 HP on team 1 brings me back at the SWAT spawn point (x −10)
        // and clears the grey screen.
        server.Send("GameHub", "Respawn", "0", Json(new { stateData = new { Hp = 100, teamId = 1 } }));
        EngineHost.Run(300);
        Assert.False(Hero(1).isDead);
        Assert.False(ui.deadGrayScreen.activeSelf);
        Assert.Equal(-10f, Hero(1).transform.position.x);
    }

    [Fact]
    public void BotsAreDrivenHereUntilTheServerMakesAnotherPlayerTheAiMaster()
    {
        Battle((int)GameMode.TEAM_DEATH_MATCH);
        server.Send("GameHub", "NewBotJoined", Json(Player(5, 0, "Bot2", 1, true)));
        EngineHost.Run(2);
        AIController bot = online.botCtrlList[5];
        Assert.Equal("Friend", bot.tag);
        Assert.Equal(BotControlSystem.AI_SYSTEM, bot.controlSystem);
        Assert.NotEmpty(server.CallsOf("GameHub", "B"));

        // Player 2 becomes the AI master, so bot 5 switches to network control. Calls are cleared
        // next, so the B check only sees sends made after the switch.
        server.Send("GameHub", "SyncBotInfoInGame", Json(new Dictionary<int, BotInfo> {
            { 1, new BotInfo() }, { 2, new BotInfo { isAIMaster = true } }, { 3, new BotInfo { isBot = true } }, { 5, new BotInfo { isBot = true } } }));
        EngineHost.Frame();
        Assert.Equal(BotControlSystem.NETWORK_SYSTEM, bot.controlSystem);
        server.ClearCalls();
        server.Send("GameHub", "U", Json(new { players = new Dictionary<string, object> { { "5", new { stateData = new { Hp = 100, teamId = 1, position = new { x = -3f, y = 2f } } } } } }));
        EngineHost.Run(60);
        Assert.Empty(server.CallsOf("GameHub", "B"));
        Assert.Equal(-3f, bot.transform.position.x, 1);
        Assert.Equal(2f, bot.transform.position.y, 1);

        // bot 5 kills bot 3: its body is pushed away from bot 5
        Rigidbody2D body = new GameObject("Body").AddComponent<Rigidbody2D>();
        online.botCtrlList[3].ragdoll.bodyParts = new[] { body };
        server.Send("GameHub", "U", Json(new { players = new Dictionary<string, object> { { "3", new {
            stateData = new { Hp = 0, teamId = 2, position = new { x = 10f, y = 0f }, lastDamageDealerId = 5, lastDamagedWeaponId = (int)WeaponType.GUN_COMMANDO } } } } }));
        EngineHost.Frame();
        Assert.True(online.botCtrlList[3].isDead);
        Assert.True(body.velocity.x > 0);
    }

    [Fact]
    public void ABotFallingIntoTheKillZoneShowsItsOwnDeathInTheKillFeed()
    {
        Battle((int)GameMode.TEAM_DEATH_MATCH);
        // A real sprite for the self-kill slot makes the Same check below meaningful instead of
        // comparing two nulls.
        feed.killMethod[(int)KillMethod.SELF] = new Sprite();
        online.botCtrlList[3].gameObject.SendMessage("OnTriggerEnter2D", new GameObject("Pit") { tag = "Finish" }.AddComponent<Collider2D>());
        EngineHost.Run(2);
        Assert.Equal("Bot", feed.rows[0].killer.text);
        Assert.Equal("Bot", feed.rows[0].dead.text);
        Assert.Same(feed.killMethod[(int)KillMethod.SELF], feed.rows[0].killMethod.sprite);
    }

    [Fact]
    public void CaptureTheFlagFlagGoesDownToItsCapturerAndTheScoreBarFills()
    {
        // One flag entry in the map data; the zone it creates takes id 1 and sits on the only flag
        // point, x 2.
        Battle((int)GameMode.CAPTURE_THE_FLAG, map: new { flags = new[] { new Dictionary<string, int> { { "1", 1 }, { "2", 0 }, { "3", 0 }, { "4", 1500 }, { "5", 1500 } } } });
        FlagZone zone = UnityEngine.Object.FindObjectOfType<FlagZone>();
        Assert.Equal(1, zone.id);
        Assert.Equal(2f, zone.transform.position.x);
        Transform flag = zone.transform.Find("Flag");

        // The flag moves down for the terrorists; 70 frames later the zone is terrorist-owned and
        // red, and the terrorist bar's scale is 0.5 for 100 flag points.
        server.Send("GameHub", "MoveFlag", ((int)FlagMoveDirection.DOWN).ToString(), Json(new Dictionary<string, int> { { "1", 1 }, { "3", 2 }, { "5", 750 } }));
        server.Send("GameHub", "U", Json(new { swatFlagPoint = 0, terroristFlagPoint = 100 }));
        EngineHost.Run(70);
        Assert.Equal(FlagOwner.TERRORIST, zone.capturedTeam);
        Assert.Equal(Color.red, flag.GetComponent<SpriteRenderer>().color);
        Assert.Equal(-0.37f, flag.localPosition.y, 2);
        Assert.Equal(0.5f, ui.scorePanel.flagScoreDisplay.terroristBar.transform.localScale.x, 2);

        // STOP sends the flag back toward the top within 10 frames.
        server.Send("GameHub", "MoveFlag", ((int)FlagMoveDirection.STOP).ToString(), Json(new Dictionary<string, int> { { "1", 1 }, { "3", 2 }, { "5", 750 } }));
        EngineHost.Run(10);
        Assert.Equal(-0.04f, flag.localPosition.y, 2);
    }

    [Fact]
    public void AnAidKitIPickedHealsMeAndComesBackWhenTheServerShowsIt()
    {
        // One aid kit at artifact point 0, the only point (x 5).
        Battle((int)GameMode.TEAM_DEATH_MATCH, map: new { artifactPoints = new Dictionary<int, object> { { 0, new { positionId = 0, type = (int)ArtifactType.AID } } } });
        ArtifactController kit = UnityEngine.Object.FindObjectOfType<ArtifactController>();
        Assert.Equal(5f, kit.transform.position.x);
        // Starting from 30 HP shows the pick-up heals me to the full 100.
        Hero(1).info.stateData.Hp = 30;

        server.Send("GameHub", "PickArtifactResult", "0", "0");
        EngineHost.Frame();
        Assert.False(kit.gameObject.activeSelf);
        Assert.Equal(100, Hero(1).info.stateData.Hp);

        // The kit shows again when the server says so.
        server.Send("GameHub", "ShowArtifact", "true", "0");
        EngineHost.Frame();
        Assert.True(kit.gameObject.activeSelf);
    }

    [Fact]
    public void TheGameOverShowsTheFinalBoardWithExpAndSilver()
    {
        Battle((int)GameMode.TEAM_DEATH_MATCH);
        // The final update: SWAT 3 to terrorists 1, and my row shows kills/deaths "5/1", 120 exp
        // and 30 silver.
        server.Send("GameHub", "U", Json(new { isOver = true, state = GameState.GAME_OVER, swatTeamPoint = 3, terroristTeamPoint = 1,
            players = new Dictionary<string, object> { { "1", new { statisticData = new { kill = 5, dead = 1, exp = 120, silver = 30 } } } } }));
        EngineHost.Frame();

        Assert.True(ui.gamePausePanel.isGameOver);
        Assert.True(ui.gamePausePanel.gamePausePanel.activeSelf);
        Assert.False(ui.gamePausePanel.resumeButton.activeSelf);
        Assert.False(ui.inputPanel.activeSelf);
        Assert.Equal("3", ui.scorePanel.blueTeamScore.text);
        GamePauseRow first = ui.gamePausePanel.rows[0];
        Assert.Equal("Me", first.playerName.text);
        Assert.Equal("5/1", first.kill_death.text);
        Assert.Equal("120", first.exp.text);
        Assert.Equal("30", first.gold.text);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnAfkKickEndsTheGameWithItsDialogWhoseConfirmOpensTheLobby(bool whileLoading)
    {
        // The kick comes either in battle or while the map is still loading; both cases must end
        // the game and open the same dialog.
        Battle((int)GameMode.TEAM_DEATH_MATCH, whileLoading: whileLoading ? () => server.Send("GameHub", "KickAfkPlayer") : (Action)null);
        if (!whileLoading) server.Send("GameHub", "KickAfkPlayer");
        EngineHost.Frame();
        Assert.True(GameManager.Instance.curJoinedGame.isOver);
        Assert.True(dialog.IsDialogOpen());
        Assert.Equal(MapLanguageMapping.Instance.dataLanguage.afkKickedMessage, dialog.dialogModule.message.text);

        // Confirming goes through the Loading scene and sends the room request JP.
        dialog.ConfirmOnClick();
        EngineHost.Frame();
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.NotEmpty(server.CallsOf("RoomHub", "JP"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ALogInElsewhereSendsMeToTheLoginEvenWhileTheMapLoads(bool whileLoading)
    {
        // A newer log-in elsewhere lands on the Login scene whether it arrives in battle or during
        // the map load.
        Battle((int)GameMode.TEAM_DEATH_MATCH, whileLoading: whileLoading ? () => server.Send("GameHub", "KickByNewLoggedPlayer") : (Action)null);
        if (!whileLoading) server.Send("GameHub", "KickByNewLoggedPlayer");
        EngineHost.Run(2);
        Assert.True(GameManager.Instance.isKickedByLoggedOtherPlayer);
        Assert.Equal("Login", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ALostConnectionStopsTheBotsAndItsDialogGoesBackToTheLogin()
    {
        Battle((int)GameMode.TEAM_DEATH_MATCH);
        // A lost connection ends combat, stops the bots' network behaviour and opens a dialog that
        // leads to Login.
        server.Disconnect("connection lost");
        EngineHost.Run(2);
        Assert.False(GameController.Instance.InCombat);
        Assert.False(online.botCtrlList[3].botNetworkBehaviour.enabled);
        Assert.True(dialog.IsDialogOpen());
        Assert.Equal("Network Connection Problem", dialog.dialogModule.message.text);

        dialog.ConfirmOnClick();
        EngineHost.Frame();
        Assert.Equal("Login", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void JoiningWhileARoundEndsReportsReadyForTheNextRoundAtOnce()
    {
        // Joining during END_ROUND sends ReadyForNewRound straight away, without waiting for a
        // round to end.
        Battle((int)GameMode.TEAM_DEATH_MATCH, state: GameState.END_ROUND);
        Assert.Equal(new object[] { "room1", "1" }, server.CallsOf("GameHub", "ReadyForNewRound")[0].Arguments);
    }

    [Theory]
    [InlineData("1", "", "1", 0)]
    [InlineData("0", "{not json", "1", 1)]
    [InlineData("0", "{\"name\":\"room1\",\"playerList\":{}}", "0", 1)]
    public void AFailedJoinLeavesNoPlayerOfTheGameAndIsReported(string code, string data, string raised, int reports)
    {
        LogIn((int)GameMode.TEAM_DEATH_MATCH);
        string joined = null;
        // Captures the argument the join event is raised with.
        EventManager.Instance.AddListener(ActionType.JoinGame, c => joined = c);
        GameHubSplitter.JoinGame();
        server.Send("GameHub", "JoinGameResult", code, data);
        EngineHost.Frame();

        Assert.Equal(raised, joined);
        Assert.Equal(0, GameManager.Instance.playerInfo.inGameId);
        Assert.Equal(reports, server.CallsOf("GameHub", "ReportError").Count);
    }
}
