/*
 * Plays the zombie wave mode. The test acts as the server through the in-process ZombieHub,
 * sending callbacks with Send and reading the client's calls with CallsOf, while ZombieScene
 * builds the scene objects the client needs. Player and Zombie pack data with DataCompactor in the
 * bit layout the client decodes, and ReportedZombieHp decodes the hits the client sends. LogIn,
 * then JoinGame with the full player data, must come before ZombieScene; StartGame runs that order
 * and then puts the game into PLAYING. EngineHost steps frames so timers, AI and animations
 * advance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BestHTTP.SignalR;
using Newtonsoft.Json;
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle against zombie waves: the test plays the server through the in-process SignalR hub and builds the
/// objects the zombie scene holds.
/// </summary>
public class ZombieTests : GameTest
{
    /// <summary>
    /// Server ids for this client's player and for the one other player some tests add. MyId
    /// matches the Id given to the cached PLAYER in LogIn.
    /// </summary>
    const int MyId = 1, FriendId = 2;
    /// <summary>
    /// The ZombieHub taken from the client's own connection in LogIn, so each call the client sends
    /// is listed here.
    /// </summary>
    GameServerStandIn server;
    ZombieModeController mode;
    UIZombieController hud;
    Transform wall;
    WallRepair repair;
    HeroController me;
    /// <summary>
    /// Holder of all prefabs, created inactive on the first Prefab call and shared by every prefab
    /// of the test.
    /// </summary>
    GameObject prefabs;

    #region The server's data

    /// <summary>A player as the server packs it (ZombiePlayer's full data).</summary>
    static string Player(string name, float x, bool aiMaster, int hp = 100)
    {
        // The full fields are written first, each value followed by its bit width: a zero, the
        // name's length, each character of the name, then fixed stats.
        var c = new DataCompactor();
        c.PutInt(0, 2); c.PutInt(name.Length, 6);
        foreach (char ch in name) c.PutInt(ch, 16);
        c.PutInt(100, 16); c.PutFloat(0.1f, 7); c.PutFloat(2f, 12); c.PutInt(1, 8); c.PutFloat(0.1f, 7);
        // Two weapon entries with identical values.
        for (int w = 0; w < 2; w++)
        {
            c.PutInt(0, 14);
            c.PutInt(0, 5); c.PutInt(1, 5); c.PutInt(20, 11); c.PutFloat(0.9f, 8); c.PutFloat(8f, 10); c.PutFloat(0.2f, 10); c.PutInt(30, 11); c.PutInt(3, 5);
        }
        for (int l = 0; l < 8; l++) c.PutInt(0, 4);
        // Instead of writing the state bits by hand, a ZombiePlayer is given the live state and
        // packed by its own brief encoder. The loop then copies that fixed number of bits, one at
        // a time, after the full fields.
        var brief = new ZombiePlayer(0);
        brief.state.hp = hp; brief.state.posX = x; brief.state.aiMaster = aiMaster; brief.state.isReady = true;
        brief.input.isFacingRight = true; brief.input.isUsePrimary = true;
        var d = new DataDecompactor();
        d.DecompactData(brief.GetBriefDataToSend(new DataCompactor()));
        for (int i = 0; i < 16 + 34 + 3 + 2 + 8 + 12 + 24 + 16 + 4 + 2 + 3; i++) c.PutBool(d.GetBool());
        return c.CompactData();
    }

    /// <summary>A zombie as the server packs it: full data for a spawn, or brief data for a move.</summary>
    static string Zombie(int id, int target = 1, bool facingRight = true, float x = 0, int hp = 100, bool brief = false)
    {
        // The x sign is packed as a bit, followed by the magnitude: x = 10, as Spawn uses, packs
        // false and 10, while x = -3 packs true and 3. The brief form leaves out the three fields
        // after the id, so it starts with the 7-bit id and then the 16-bit hit points.
        var c = new DataCompactor();
        c.PutInt(id, 7);
        if (!brief) { c.PutInt(0, 3); c.PutInt(0, 3); c.PutInt(target, 2); }
        c.PutInt(hp, 16); c.PutBool(facingRight); c.PutBool(false); c.PutInt(0, 3);
        c.PutBool(x < 0); c.PutFloat(Math.Abs(x), 16); c.PutBool(false); c.PutFloat(0, 16);
        return c.CompactData();
    }

    /// <summary>
    /// Keys and values alternate, so the arguments must come in pairs. For example, Reply("0", 0,
    /// "15", 8) gives {"0":"0","15":"8"}; each value becomes a string through ToString.
    /// </summary>
    static string Reply(params object[] keyValues)
    {
        var d = new Dictionary<string, string>();
        for (int i = 0; i < keyValues.Length; i += 2) d[(string)keyValues[i]] = keyValues[i + 1].ToString();
        return JsonConvert.SerializeObject(d);
    }

    /// <summary>The server's answer to JoinGame: its code, the players, the wall and the game state.</summary>
    static string FullData(int code, Dictionary<int, string> players)
    {
        // The player map is itself a JSON string, nested as one value of the reply. The code
        // passed in is what JoiningAZombieRoomStartsTheSceneAndWaitsForTheServer sees raised as
        // "0".
        return Reply("0", code, "82", JsonConvert.SerializeObject(players), "84", 1500, "85", 2000, "93", (int)ZombieGameState.INIT, "94", 5000);
    }

    /// <summary>
    /// One player's brief data keyed by its id, the form OnReceiveBriefPlayerData takes.
    /// </summary>
    static string Brief(ZombiePlayer player)
    {
        return JsonConvert.SerializeObject(new Dictionary<int, string> { { player.playerID, player.GetBriefDataToSend(new DataCompactor()) } });
    }

    /// <summary>The zombie hit points this client reported to the server, one per hit.</summary>
    List<int> ReportedZombieHp()
    {
        // Each PlayerAttackZombie call carries the packed hit in its second argument. The 7-bit
        // zombie id is skipped, and the next 16 bits give the hit points left. The list follows
        // call order.
        return server.CallsOf("ZombieHub", "PlayerAttackZombie").ConvertAll(call =>
        {
            var hit = new DataDecompactor();
            hit.DecompactData((string)call.Arguments[1]);
            hit.GetInt(7);
            return hit.GetInt(16);
        });
    }

    void Send(string method, params object[] args)
    {
        // The send must succeed, and one frame runs so the client has handled the callback before
        // the test checks.
        Assert.True(server.Send("ZombieHub", method, args));
        EngineHost.Frame();
    }

    #endregion

    #region The zombie scene

    /// <summary>Sets the unset engine-object fields of c (and of the parts it makes) to new children, as its prefab holds them.</summary>
    static T Fill<T>(T c, int depth = 3) where T : Component
    {
        // Only public instance fields are set.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object v = f.GetValue(c);
            // A destroyed engine object compares equal to null through the engine's overload
            // although the reference is not null, so such a field is treated as unset too.
            if (v != null && !(v is UnityEngine.Object o && o == null)) continue;
            // Arrays of engine objects get length zero rather than parts, so loops over them do
            // nothing.
            if (f.FieldType.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType.GetElementType()))
            {
                f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                continue;
            }
            // The scene's dialogs are of a concrete kind; the waiting room's also takes the player back from a kick.
            Type type = f.FieldType == typeof(BaseNoticeDialog) ? typeof(WaitingRoomNoticeDialog) : f.FieldType;
            // Fields that are neither a GameObject nor a concrete Component, such as numbers,
            // strings or abstract types, are skipped, and so are Gun fields.
            if (type != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) || type == typeof(Gun)) continue;
            var child = new GameObject(f.Name);
            // UI parts and RectTransform fields need a RectTransform on the child before the
            // component is added.
            if (type.Namespace == "UnityEngine.UI" || type == typeof(RectTransform)) child.AddComponent<RectTransform>();
            child.transform.parent = c.transform;
            if (type == typeof(GameObject)) { f.SetValue(c, child); continue; }
            // A GameObject has exactly one Transform, so a Transform-typed field gets the child's
            // own transform instead of a new component.
            Component part = typeof(Transform).IsAssignableFrom(type) ? child.transform : child.AddComponent(type);
            f.SetValue(c, part);
            // The depth bounds the recursion: with the default 3, c, its parts and their parts are
            // filled, so types that hold each other cannot nest without end.
            if (depth > 1 && part is MonoBehaviour) Fill(part, depth - 1);
        }
        return c;
    }

    /// <summary>A prefab: active itself, kept under an inactive holder so that only its copies run.</summary>
    GameObject Prefab(string name)
    {
        if (prefabs == null) { prefabs = new GameObject("Prefabs"); prefabs.SetActive(false); }
        var go = new GameObject(name);
        go.transform.parent = prefabs.transform;
        return go;
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        // A new child of parent carrying a new T. The tests use it for a Body collider that they
        // pass in trigger messages.
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    static Node Node(float x)
    {
        // A free-standing path node on the ground line, at y 0 and the given x.
        var node = new GameObject("Node").AddComponent<Node>();
        node.transform.position = new Vector3(x, 0, 0);
        return node;
    }

    ZombieController ZombiePrefab()
    {
        // The zombie prefab carries its physics, animation and skeleton components next to the
        // controller. After Fill builds the controller's parts, the HP display also gets a
        // SpriteRenderer.
        GameObject go = Prefab("Zombie");
        go.tag = "Zombie";
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<Animator>();
        go.AddComponent<SkeletonRenderer>();
        go.AddComponent<SkeletonUtility>();
        var zombie = Fill(go.AddComponent<ZombieController>());
        go.AddComponent<ZombieAIBehaviour>();
        go.AddComponent<ZombieNetworkBehaviour>();
        zombie.hpDisplay.gameObject.AddComponent<SpriteRenderer>();
        return zombie;
    }

    HeroController HeroPrefab()
    {
        GameObject go = Prefab("Hero");
        go.AddComponent<Rigidbody2D>();
        var hero = Fill(go.AddComponent<HeroController>());
        hero.hpDisplay.gameObject.AddComponent<SpriteRenderer>();
        hero.undamageableEffect.enabled = false;
        return hero;
    }

    Gun GunPrefab()
    {
        var gun = Prefab("Gun").AddComponent<Gun>();
        // A single gun serves as the primary commando gun, the WeaponType the damage calls in the
        // tests name.
        gun.isPrimaryWeapon = true;
        gun.type = WeaponType.GUN_COMMANDO;
        gun.muzzleFlash = new GameObject("Flash");
        gun.muzzleFlash.transform.parent = gun.transform;
        return gun;
    }

    GameObject ItemPrefab(string name)
    {
        // Items carry the "Kit" tag and a Collider2D. APickedItemServesThePlayer passes that
        // collider to the hero's trigger handler.
        GameObject item = Prefab(name);
        item.tag = "Kit";
        item.AddComponent<ArtifactController>();
        item.AddComponent<Collider2D>();
        return item;
    }

    /// <summary>
    /// The zombie scene: camera, game and zombie controllers with their prefabs and pools, the HUD, the wall, the
    /// player and zombie spawn points (at x -10 and 10) and the path graph along the ground between them.
    /// </summary>
    void ZombieScene()
    {
        var camera = new GameObject("Main Camera");
        // The camera stays inactive while CameraController is added and filled, because the engine
        // defers a component's Awake on an inactive object until it is activated with its fields
        // set.
        camera.SetActive(false);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Fill(camera.AddComponent<CameraController>());
        camera.SetActive(true);

        var path = new GameObject("Graph").AddComponent<Graph>();
        // Three nodes at -10, 0 and 10, linked both ways in a line. Zombies start at 10 and
        // players at -10, so a zombie walking left meets the wall at -5 before reaching the
        // player.
        Node a = Node(-10), b = Node(0), c = Node(10);
        a.neighbours.Add(b); b.neighbours.Add(a); b.neighbours.Add(c); c.neighbours.Add(b);
        path.nodeList.AddRange(new[] { a, b, c });
        InScene<AIManager>(m => m.graph = path);
        var zombieSpawn = new GameObject("ZombieSpawn").AddComponent<Graph>();
        zombieSpawn.nodeList.Add(c);
        var playerSpawn = new GameObject("PlayerSpawn").AddComponent<Graph>();
        playerSpawn.nodeList.Add(a);
        wall = new GameObject("Wall").transform;
        wall.position = new Vector3(-5, 0, 0);

        // The kill mark starts hidden so the wave test can see a kill show it.
        InScene<UIController>(u => { Fill(u); u.killMark.gameObject.SetActive(false); });
        InScene<ZombieGUILanguageMap>(m => Fill(m));
        InScene<MapLanguageMapping>(m => Fill(m));
        hud = InScene<UIZombieController>(u =>
        {
            Fill(u);
            // Two end-score rows under the end panel, which the two-player ending test reads as
            // first and second.
            u.endRows = new[] { Fill(Child<ZEndScoreRow>(u.endPanel, "Row1")), Fill(Child<ZEndScoreRow>(u.endPanel, "Row2")) };
            // The end, dialog and wait-respawn panels start hidden, so tests can watch them
            // appear.
            u.endPanel.SetActive(false);
            u.zombieDialog.dialogModule.dialogPanel.SetActive(false);
            u.waitRespawnPanel.SetActive(false);
        });
        InScene<RespawnNow>(r => { Fill(r); r.respawn.SetActive(false); });
        InScene<ZombieSoundManager>(m => m.audioSource = m.gameObject.AddComponent<AudioSource>());
        repair = InScene<WallRepair>(r => Fill(r));
        InScene<WallEffectController>(w => w.fireEffects = new[] { Child<ParticleSystem>(w.gameObject, "Fire") });

        var zombies = ScriptableObject.CreateInstance<ZombiePrefabSO>();
        ZombieController zombie = ZombiePrefab();
        // All six zombie slots hold the same prefab.
        zombies.zombies = new[] { zombie, zombie, zombie, zombie, zombie, zombie };
        var rip = Prefab("RIP");
        Fill(rip.AddComponent<RIP>());
        var pool = InScene<ZombieModePoolController>(p =>
        {
            p.zombiePrefabs = zombies;
            p.zombieGOContainer = new GameObject("Zombies").transform;
            p.itemGoContainer = new GameObject("Items").transform;
            p.aidKitPrefab = ItemPrefab("AID");
            p.ammoKitPrefab = ItemPrefab("AMMO");
            p.goldKitPrefab = ItemPrefab("GOLD");
            p.ripPrefab = rip;
        });

        Gun gun = GunPrefab();
        var damageText = Prefab("Damage").AddComponent<TextEffect>();
        damageText.textMesh = damageText.gameObject.AddComponent<TextMesh>();
        var gcObject = new GameObject("GameController");
        // The game controller's object stays inactive until GameController and
        // ZombieModeController are wired to the heroes, pool, wall and spawn points; activating it
        // last lets their start-up find everything set.
        gcObject.SetActive(false);
        var gc = gcObject.AddComponent<GameController>();
        // One hero class, holding the hero prefab and the gun; commonGuns holds the same gun.
        gc.heros = new[] { new HeroClass { swatPrefab = HeroPrefab(), listGuns = new[] { gun } } };
        gc.commonGuns = new[] { gun };
        gc.damageTextPrefab = damageText;
        mode = gcObject.AddComponent<ZombieModeController>();
        mode.poolController = pool;
        mode.needProtectWall = wall;
        mode.PlayerSpawnPoint = playerSpawn;
        mode.ZombieSpawnPoint = zombieSpawn;
        gc.zombieModeController = mode;
        gcObject.SetActive(true);
    }

    /// <summary>The player logged in: the game manager with its server link, and the zombie stats the server sent.</summary>
    void LogIn()
    {
        GameManager.playMode = PlayMode.ZOMBIE;
        InScene<GameManager>();
        // The hub is read from the connection after one frame. The cached player is then set to 10
        // gold and 5 silver, the amounts the purchase tests start from.
        GameManager.Instance.signalR = new SignalRConnector();
        GameManager.Instance.signalR.Connect("http://127.0.0.1:1/", "token", AccountType.GUEST);
        EngineHost.Frame();
        server = GameManager.Instance.signalR.connection.Server;
        GameManager.Instance.signalR.dataCache.PLAYER = new PLAYER { Id = MyId, user_id = "me", dollar = 10, coin = 5 };
        GameManager.Instance.signalR.dataCache.SOLDIER = new SOLDIER();
        // One zombie kind with 100 hit points, 10 damage and 0.25 armour. The wave test's 40
        // damage then leaves 100 - 40 × 0.75 = 70.
        Send("OnGetZombieData", JsonConvert.SerializeObject(new[] {
            new ZOMBIE_STAT { zombie_id = 0, hp = 100, damage = 10, armor = 0.25f, move_speed = 1, attack_speed = 1, target = 1 } }));
        // The cached waiting room gives JoinGame the room name "zroom", which the joining test
        // finds as its first argument.
        RoomHub.cachedWaitingRoom = new WaitingRoom { name = "zroom", mode = (int)GameMode.ZOMBIE_APOCALYPSE };
        RoomHub.cachedWaitingRoom.playerList.Add(new WaitingPlayer { userId = "me", name = "Me" });
    }

    /// <summary>Logged in, joined the zombie room (with a friend, if given), the zombie scene loaded and the game playing.</summary>
    void StartGame(bool aiMaster = true, float friendX = float.NaN)
    {
        LogIn();
        GameHubSplitter.JoinGame();
        // The full player data is sent before ZombieScene is built, and two frames run before
        // PlayerController is read. This is the order
        // JoiningAZombieRoomStartsTheSceneAndWaitsForTheServer checks step by step.
        var players = new Dictionary<int, string> { { MyId, Player("Me", 0, aiMaster) } };
        // NaN means no friend. A friend gets the opposite AI-master flag, so exactly one of the
        // two players has it set.
        if (!float.IsNaN(friendX)) players[FriendId] = Player("Friend", friendX, !aiMaster);
        Send("OnReceiveFullPlayerData", FullData(0, players));
        ZombieScene();
        EngineHost.Run(2);
        me = GameController.Instance.PlayerController;
        Send("OnSyncGameState", (int)ZombieGameState.PLAYING, 1500);
    }

    ZombieController Spawn(int id, int target = 1, bool facingRight = true)
    {
        // The zombie spawns at x 10, where ZombieScene put the zombie spawn node, and the
        // controller is looked up by the same id.
        Send("OnReceiveZombieSpawned", Zombie(id, target, facingRight, x: 10));
        return mode.GetZombieControllerById(id);
    }

    #endregion

    [Fact]
    public void JoiningAZombieRoomStartsTheSceneAndWaitsForTheServer()
    {
        LogIn();
        string created = null;
        // The listener records the code raised with ON_CREATE_ZOMBIE_GAME, which is the 0 that
        // FullData places in the reply.
        EventManager.Instance.AddListener(ActionType.ON_CREATE_ZOMBIE_GAME, code => created = code);
        GameHubSplitter.JoinGame();
        Assert.Equal("zroom", server.CallsOf("ZombieHub", "JoinGame")[0].Arguments[0]);
        Send("OnReceiveFullPlayerData", FullData(0, new Dictionary<int, string> { { MyId, Player("Me", 0, true) } }));
        Assert.Equal("0", created);

        ZombieScene();
        EngineHost.Run(2);
        // Building the scene and running two frames make the client report ready exactly once.
        Assert.Single(server.CallsOf("ZombieHub", "ReadyGame"));
        me = GameController.Instance.PlayerController;
        Assert.Equal("Me", me.nameDisplay.text);
        // The player starts at the player spawn node, x -10, while the preparing panel shows and
        // input is hidden.
        Assert.Equal(new Vector3(-10, 0, 0), me.transform.position);
        Assert.True(hud.preparingPanel.activeSelf);
        Assert.False(UIController.Instance.inputPanel.activeSelf);

        // Syncing the PLAYING state hides the preparing panel and shows the input panel.
        Send("OnSyncGameState", (int)ZombieGameState.PLAYING, 1500);
        Assert.False(hud.preparingPanel.activeSelf);
        Assert.True(UIController.Instance.inputPanel.activeSelf);
    }

    [Fact]
    public void AWaveOfZombiesGoesForTheWallAndItsKillsPay()
    {
        StartGame();
        Send("OnNewWave", 1);
        ZombieController zombie = Spawn(5);
        Assert.Equal("Wave 1", hud.waveText.text);
        Assert.Equal("1", hud.zombieNumberText.text);
        Assert.Equal(new Vector3(10, 0, 0), zombie.transform.position);

        // It stands up, then turns left along the path to the wall.
        EngineHost.Run(240);
        Assert.False(zombie.facingRight);
        Assert.Same(me.transform, GameController.Instance.playerTransform);
        // At the wall (where its walk would take it), it strikes it.
        zombie.transform.position = wall.position + Vector3.right;
        EngineHost.Run(120);
        // ZombieAttackWall names the attacking zombie, id 5, in its second argument.
        Assert.Equal(5, server.CallsOf("ZombieHub", "ZombieAttackWall")[0].Arguments[1]);
        Send("OnSyncWallHP", 1490);
        Assert.Equal("1490/2000", hud.wallHealthText.text);

        // The player's shots (as the gun's hits call them): its armour takes a quarter of the first; the second kills.
        zombie.GetDamage(40, MyId, WeaponType.GUN_COMMANDO, BodyPart.BODY, me.transform.position, false);
        zombie.GetDamage(200, MyId, WeaponType.GUN_COMMANDO, BodyPart.HEAD, me.transform.position, false);
        // The client reports the hit points left after each hit: 100 - 40 × 0.75 = 70, then 0 once
        // the 200 exceeds what is left.
        Assert.Equal(new[] { 70, 0 }, ReportedZombieHp());
        Assert.Equal(new object[] { (int)BodyPart.BODY, (int)BodyPart.HEAD }, server.CallsOf("ZombieHub", "PlayerAttackZombie").ConvertAll(c => c.Arguments[3]));
        // The server then confirms the death and sends the money. The kill mark, zombie count and
        // both money texts follow from these two callbacks.
        Send("OnReceiveZombieDead", Reply("88", 5, "89", (int)WeaponType.GUN_COMMANDO, "90", (int)BodyPart.HEAD, "36", MyId));
        Send("OnSyncMoney", 12, 9);
        Assert.True(zombie.IsDead());
        Assert.True(UIController.Instance.killMark.gameObject.activeSelf);
        Assert.Equal("0", hud.zombieNumberText.text);
        Assert.Equal(new[] { "12", "9" }, new[] { hud.goldText.text, hud.silverText.text });
        // The dead zombie's object is deactivated once 150 more frames have run.
        EngineHost.Run(150);
        Assert.False(zombie.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(ZombieItemType.AMMO_BOX, 60, 50, "")]
    [InlineData(ZombieItemType.MED_KIT, 0, 100, "")]
    [InlineData(ZombieItemType.GOLD, 0, 50, "11")]
    public void APickedItemServesThePlayer(ZombieItemType type, int moreAmmo, int hp, string goldShown)
    {
        StartGame();
        me.zombiePlayerInfo.state.hp = 50;
        // The item comes with id 7 at x -2.5, y 0.5.
        Send("OnItemAdded", "{\"91\":7,\"87\":" + (int)type + ",\"posX\":-2.5,\"posY\":0.5}");
        ArtifactController item = Array.Find(UnityEngine.Object.FindObjectsOfType<ArtifactController>(), a => a.zombieItem != null && a.zombieItem.id == 7);
        Assert.Equal(new Vector3(-2.5f, 0.5f, 0), item.transform.position);
        int ammo = me.gunScript.ammo;

        // The hero's trigger handler is called directly with the item's collider, as a physics
        // contact would call it.
        me.gameObject.SendMessage("OnTriggerEnter2D", item.GetComponent<Collider2D>());
        Assert.Equal(7, server.CallsOf("ZombieHub", "PickItem")[0].Arguments[1]);
        // The server confirms the pick. An ammo box adds 60 ammo, and a med kit takes hit points
        // from 50 to 100. Gold shows the 11 in the reply only for the gold item; for other kinds
        // the text stays empty.
        Send("OnPickItem", Reply("0", 0, "91", 7, "87", (int)type, "15", 11));
        Assert.Equal(ammo + moreAmmo, me.gunScript.ammo);
        Assert.Equal(hp, me.zombiePlayerInfo.state.hp);
        Assert.Equal(goldShown, hud.goldText.text);
        Assert.False(item.gameObject.activeSelf);
    }

    [Fact]
    public void AKilledPlayerBuysARespawnAtItsGrave()
    {
        StartGame();
        me.transform.position = new Vector3(-3, 0, 0);
        // 500 damage kills the player at x -3, and its grave is placed there.
        me.GetDamageByZombie(500, me.transform.position + Vector3.right, 0);
        EngineHost.Run(3);
        Assert.True(me.isDead);
        Assert.Equal(new Vector3(-3, 0, 0), mode.ripList[MyId].transform.position);
        Assert.True(RespawnNow.Instance.respawn.activeSelf);
        // The server learns that the player fell.
        var sent = new ZombiePlayer(MyId);
        // The last SendPlayerInfo is decoded with the client's own brief decoder and carries 0 hit
        // points.
        sent.ReceiveBriefDataFromServer((string)server.CallsOf("ZombieHub", "SendPlayerInfo").FindLast(c => true).Arguments[1]);
        Assert.Equal(0, sent.state.hp);

        // Buying a respawn sends one BuyRespawn. After the reply, 8 gold shows and the player
        // rises where it fell, with full hit points and the grave removed.
        RespawnNow.Instance.RespawnOnClick();
        Assert.Single(server.CallsOf("ZombieHub", "BuyRespawn"));
        Send("OnBuyRespawn", Reply("0", 0, "15", 8));
        EngineHost.Run(2);
        Assert.False(me.isDead);
        Assert.Equal(100, me.zombiePlayerInfo.state.hp);
        Assert.Equal(new Vector3(-3, 0, 0), me.transform.position);
        Assert.False(RespawnNow.Instance.respawn.activeSelf);
        Assert.Empty(mode.ripList);
        Assert.Equal("8", hud.goldText.text);
    }

    [Theory]
    [InlineData("BuyAmmo", "OnBuyAmmo", ResponseCode.SUCCESS)]
    [InlineData("BuyAmmo", "OnBuyAmmo", ResponseCode.NOT_ENOUGH_DOLLAR)]
    [InlineData("BuyAmmo", "OnBuyAmmo", ResponseCode.PLAYER_NULL)]
    [InlineData("BuyRespawn", "OnBuyRespawn", ResponseCode.SUCCESS)]
    [InlineData("BuyRespawn", "OnBuyRespawn", ResponseCode.NOT_ENOUGH_DOLLAR)]
    [InlineData("BuyRespawn", "OnBuyRespawn", ResponseCode.PLAYER_NULL)]
    public void GoldBuysAmmoOrARespawnOnlyWhenTheServerTakesIt(string buy, string answer, ResponseCode code)
    {
        // Each purchase meets three answers. Only SUCCESS, with 4 gold in the reply, changes gold
        // from 10 and either adds 30 ammo or brings the player back.
        StartGame();
        if (buy == "BuyRespawn")
        {
            me.GetDamageByZombie(500, Vector3.zero, 0);
            EngineHost.Run(3);
            RespawnNow.Instance.RespawnOnClick();
        }
        else
        {
            hud.BuyAmmoOnClick();
        }
        // Ammo is read after the request but before the reply, so only the answer's effect is
        // measured.
        int ammo = me.gunScript.ammo;
        Assert.Single(server.CallsOf("ZombieHub", buy));
        Send(answer, code == ResponseCode.SUCCESS ? Reply("0", (int)code, "15", 4) : Reply("0", (int)code));
        EngineHost.Run(2);

        bool bought = code == ResponseCode.SUCCESS;
        Assert.Equal(bought ? 4 : 10, GameManager.Instance.signalR.dataCache.PLAYER.dollar);
        Assert.Equal(bought && buy == "BuyAmmo" ? ammo + 30 : ammo, me.gunScript.ammo);
        Assert.Equal(!bought && buy == "BuyRespawn", me.isDead);
        var dialog = hud.zombieDialog.dialogModule;
        // Only a NOT_ENOUGH_DOLLAR answer opens the dialog; a PLAYER_NULL answer shows none.
        Assert.Equal(code == ResponseCode.NOT_ENOUGH_DOLLAR, dialog.dialogPanel.activeSelf);
        if (dialog.dialogPanel.activeSelf) Assert.Equal("Not enough gold.", dialog.message.text);
    }

    [Theory]
    [InlineData(1500, 1)]
    [InlineData(2000, 0)]
    public void StandingAtADamagedWallRepairsIt(int wallHp, int calls)
    {
        // At 1500 the wall is damaged, so standing on it for 70 frames sends one start and two
        // continues, and leaving sends one end. At 2000 nothing is sent.
        StartGame();
        Send("OnSyncWallHP", wallHp);
        // A collider child of the hero serves as its body in the trigger messages.
        var body = Child<Collider2D>(me.gameObject, "Body");
        repair.gameObject.SendMessage("OnTriggerEnter2D", body);
        EngineHost.Run(70);
        repair.gameObject.SendMessage("OnTriggerExit2D", body);
        Assert.Equal(calls, server.CallsOf("ZombieHub", "StartRepairWall").Count);
        Assert.Equal(2 * calls, server.CallsOf("ZombieHub", "ContinueRepairWall").Count);
        Assert.Equal(calls, server.CallsOf("ZombieHub", "EndRepairWall").Count);
    }

    [Theory]
    [InlineData(1500, 0f)]
    [InlineData(0, 3f)]
    public void TheGameEndsWithTheResultBoard(int wallHp, float burnTime)
    {
        StartGame(friendX: 5);
        // The results list the friend first, yet the board puts this player's 340 above the
        // friend's 90. The bonus texts, 3 and 25, are values from the entry holding 340.
        Send("OnGetEndGameResult", "[{\"0\":2,\"1\":90,\"2\":5,\"3\":1},{\"0\":1,\"1\":340,\"2\":25,\"3\":3}]");
        Send("OnSyncGameState", (int)ZombieGameState.GAME_OVER, wallHp);
        Send("OnSyncWallHP", 1200);
        // A wall at 0 hit points at GAME_OVER sets the fire burning; a standing wall does not.
        Assert.Equal(wallHp == 0, WallEffectController.Instance.fireEffects[0].isPlaying);
        // Frames are counted at 60 a second. For 3 s, the board is still hidden after 175 frames
        // and shown 10 frames later; with no burn, it is already up.
        EngineHost.Run((int)(burnTime * 60) - 5);
        Assert.Equal(burnTime == 0, hud.endPanel.activeSelf);
        EngineHost.Run(10);
        Assert.True(hud.endPanel.activeSelf);
        Assert.Equal(new[] { "Me", "340" }, new[] { hud.endRows[0].name.text, hud.endRows[0].score.text });
        Assert.Equal(new[] { "Friend", "90" }, new[] { hud.endRows[1].name.text, hud.endRows[1].score.text });
        Assert.Equal(new[] { "3", "25" }, new[] { hud.endBonusGold.text, hud.endBonusSilver.text });
        Assert.False(UIController.Instance.inputPanel.activeSelf);
    }

    [Fact]
    public void AnotherPlayersClientShowsTheZombiesAsTheServerMovesThem()
    {
        // This client is not the AI master, so it follows the server's zombie data and sends no
        // zombie list.
        StartGame(aiMaster: false);
        ZombieController zombie = Spawn(5);
        // The brief move puts zombie 5 at x 7, facing left, with 40 hit points; after 60 frames
        // the client shows it there.
        Send("OnReceiveZombieBrief", JsonConvert.SerializeObject(new[] { Zombie(5, facingRight: false, x: 7, hp: 40, brief: true) }));
        EngineHost.Run(60);
        Assert.Equal(7f, zombie.transform.position.x, 2);
        Assert.False(zombie.facingRight);
        Assert.Empty(server.CallsOf("ZombieHub", "SendZombieList"));
        // The server tells that a zombie hit this player: 10 less a tenth of armour.
        Send("OnReceiveZombieAttackPlayer", 5, MyId);
        Assert.Equal(91, me.zombiePlayerInfo.state.hp);

        // The AI master left: the server hands this client the zombies.
        var brief = new ZombiePlayer(MyId);
        brief.state.hp = 91; brief.state.aiMaster = true; brief.state.isReady = true;
        Send("OnReceiveBriefPlayerData", Brief(brief));
        EngineHost.Run(10);
        var sent = new DataDecompactor();
        // SendZombieList carries a JSON list of packed zombies. The first decodes to id 5 and the
        // 40 hit points the server last gave.
        sent.DecompactData(JsonConvert.DeserializeObject<List<string>>((string)server.CallsOf("ZombieHub", "SendZombieList")[0].Arguments[1])[0]);
        Assert.Equal(new[] { 5, 40 }, new[] { sent.GetInt(7), sent.GetInt(16) });
    }

    [Theory]
    [InlineData(MyId)]
    [InlineData(FriendId)]
    public void AZombieHuntingPlayersStrikesTheNearest(int struck)
    {
        // The friend stands at -10 and this player at -3. The zombie is spawned with target 0,
        // unlike the wall tests' default of 1, and placed half a unit right of the player it
        // should strike.
        StartGame(friendX: -10);
        me.transform.position = new Vector3(-3, 0, 0);
        ZombieController zombie = Spawn(5, target: 0);
        HeroController friend = mode.GetHeroControllerByID(FriendId);
        zombie.transform.position = (struck == MyId ? me : friend).transform.position + Vector3.right * 0.5f;
        EngineHost.Run(300);
        // A hit on this player lowers its hit points on this client without a ZombieAttackPlayer
        // call. A hit on the friend is reported with the friend's id as the third argument.
        // Neither case strikes the wall.
        if (struck == MyId)
        {
            Assert.True(me.zombiePlayerInfo.state.hp < 100);
            Assert.Empty(server.CallsOf("ZombieHub", "ZombieAttackPlayer"));
        }
        else
        {
            Assert.Equal(100, me.zombiePlayerInfo.state.hp);
            Assert.Equal(FriendId, server.CallsOf("ZombieHub", "ZombieAttackPlayer")[0].Arguments[2]);
        }
        Assert.Empty(server.CallsOf("ZombieHub", "ZombieAttackWall"));
    }

    [Fact]
    public void PlayersReviveEachOtherAtTheirGraves()
    {
        StartGame(friendX: -2);
        HeroController friend = mode.GetHeroControllerByID(FriendId);
        // The friend's client reports it at x -2, then fallen there: a grave where it fell.
        var brief = new ZombiePlayer(FriendId);
        brief.state.hp = 100; brief.state.posX = -2; brief.state.isReady = true;
        Send("OnReceiveBriefPlayerData", Brief(brief));
        EngineHost.Run(60);
        brief.state.hp = 0;
        Send("OnReceiveBriefPlayerData", Brief(brief));
        EngineHost.Run(3);
        Assert.True(friend.isDead);
        // The grave lies where the friend fell, within 0.1 of -2.
        Assert.Equal(-2f, mode.ripList[FriendId].transform.position.x, 1);

        // This player stands on the grave; the server revives the friend there.
        var body = Child<Collider2D>(me.gameObject, "Body");
        mode.ripList[FriendId].gameObject.SendMessage("OnTriggerEnter2D", body);
        // Forty frames on the grave send one StartRevivePlayer for the friend and one
        // ContinueRevivePlayer.
        EngineHost.Run(40);
        Assert.Equal(FriendId, server.CallsOf("ZombieHub", "StartRevivePlayer")[0].Arguments[1]);
        Assert.Single(server.CallsOf("ZombieHub", "ContinueRevivePlayer"));
        Send("OnPlayerRevived", "[" + FriendId + "]");
        EngineHost.Run(3);
        Assert.False(friend.isDead);
        Assert.Equal(-2f, friend.transform.position.x, 1);
        Assert.Empty(mode.ripList);

        // Then this player falls at x -3, and the friend revives it.
        me.transform.position = new Vector3(-3, 0, 0);
        me.GetDamageByZombie(500, Vector3.zero, 0);
        EngineHost.Run(3);
        Send("OnPlayerRevived", "[" + MyId + "]");
        EngineHost.Run(3);
        Assert.False(me.isDead);
        Assert.Equal(new Vector3(-3, 0, 0), me.transform.position);
        Assert.False(RespawnNow.Instance.respawn.activeSelf);
        // Revived by the server, the player stays at its grave with no respawn offer, and the
        // revive time reads 5.
        Assert.Equal(5f, GameManager.Instance.zombiePlayerInfo.reviveTime);
    }

    [Theory]
    [InlineData(ZombieGameState.PLAYING, true)]
    [InlineData(ZombieGameState.PREPARING_FOR_NEW_WAVE, false)]
    public void APlayerIdleDuringPlayIsSentOutOfTheGame(ZombieGameState state, bool kicked)
    {
        StartGame();
        Send("OnSyncGameState", (int)state, 1500);
        // The idle list sends the player out only while PLAYING. The client then leaves the game
        // and shows the idle message, and confirming loads the Loading scene. While preparing for
        // a wave, the player stays.
        Send("OnReceiveAFKPlayerList", "[" + MyId + "]");
        Assert.Equal(kicked, server.CallsOf("ZombieHub", "LeaveGame").Count == 1);
        if (!kicked) return;
        Assert.Equal("You were idle too long. You left the room.", hud.zombieDialog.dialogModule.message.text);
        hud.zombieDialog.ConfirmOnClick();
        EngineHost.Run(3);
        Assert.Equal("Loading", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(MyId)]
    [InlineData(FriendId)]
    public void ABurningZombieLosesHpEverySecondOnItsDealersClient(int dealer)
    {
        StartGame(friendX: -10);
        ZombieController zombie = Spawn(5);
        EngineHost.Frame();
        // The fire a hit set (as GetDamage rolls it): 2 s of 10 a second.
        zombie.statusController.AddDebuff(EffectType.BURN, 2f, 10f, dealer);
        // Two seconds at 10 a second give two ticks, 100 to 90 to 80. Only the dealer's client
        // reports them, so the friend's fire leaves this client's list empty.
        EngineHost.Run(150);
        Assert.Equal(dealer == MyId ? new[] { 90, 80 } : new int[0], ReportedZombieHp());
        // The AI master tells the others when the fire starts and ends.
        var synced = server.CallsOf("ZombieHub", "SyncZombieDebuffStatusList").ConvertAll(call => (string)call.Arguments[2]);
        // This client is the AI master. It syncs the debuff once when it starts (zombie 5, 2 s, 10
        // and the dealer) and once with an empty list when it ends, whoever dealt it.
        Assert.Equal(new[] { "[{\"0\":5,\"1\":2.0,\"2\":10.0,\"3\":" + dealer + "}]", "[]" }, synced);
    }

    [Theory]
    [InlineData(5f, 0.75f)]
    [InlineData(1f, 1f)]
    public void AStunShowsOnTheZombieThatThenWalksOnAtTheSpeedOfTheSlowStillOnIt(float slowTime, float speedLeft)
    {
        StartGame();
        ZombieController zombie = Spawn(5);
        EngineHost.Frame();
        zombie.statusController.AddDebuff(EffectType.SLOW, slowTime, 0.25f, MyId);
        zombie.statusController.AddDebuff(EffectType.STUN, 2f, 0, MyId);
        // While stunned, the speed is 0 and both stun effects play.
        Assert.Equal((0f, true, true), (zombie.maxSpeed, zombie.stunEffect.isPlaying, zombie.stunCollis.isPlaying));
        EngineHost.Run(150);
        // After 150 frames the stun is over. A 5 s slow still holds the speed at 0.75 of the
        // default, while a 1 s slow has ended and the full speed is back.
        Assert.Equal(zombie.defaultSpeed * speedLeft, zombie.maxSpeed, 3);
    }
}
