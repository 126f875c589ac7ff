/*
 * Builds an offline battle scene in code and drives it frame by frame to check what the player
 * sees and how bots behave. Choose, or a menu flow, writes the match into the static ChooseMapData
 * and GameManager settings. BattleScene then resets leftover singletons, builds the camera, HUD,
 * path graph, spawn points and soldier, gun and projectile templates, and wires them into
 * GameController and OfflineModeController before the first frame. Fill keeps components from
 * meeting unset references by giving each one an empty child object. Tests call BattleScene before
 * using Hero, Bots, Fight or Shoot, because those read the fields it sets. Time passes only
 * through EngineHost frames, counted at 60 per second.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle against bots: a match chosen on the offline map screen (or by the tutorial lobby) is
/// played in a map scene built here, with its soldiers spawned from prefabs and frames run.
/// </summary>
public class OfflineBattleTests : GameTest
{
    /// <summary>
    /// Inactive root for every template made by Prefab, so the templates never run; clones made by
    /// Instantiate without a parent are active, because each template's own activeSelf stays true.
    /// </summary>
    GameObject prefabs;
    /// <summary>
    /// Set by each BattleScene call and read by the helpers and tests after it, as are the next
    /// four fields.
    /// </summary>
    GameController game;
    OfflineModeController offline;
    UIController ui;
    KillHistoryDisplay feed;
    Graph paths;

    /// <summary>
    /// Gives every inspector reference still unset (objects, components, arrays) an object of its own,
    /// as the scene or prefab holds them; the names given stay unset.
    /// </summary>
    static T Fill<T>(T c, params string[] unset) where T : Component
    {
        // Walks only public instance fields by reflection, so private or property-backed
        // references are never touched.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (unset.Contains(f.Name)) continue;
            object v = f.GetValue(c);
            // The second check catches a UnityEngine.Object whose overloaded == reports null even
            // though the reference itself is not null.
            if (v != null && !(v is UnityEngine.Object o && o == null)) continue;
            // Fields hidden from the inspector would not be set by a scene, so they are left as
            // they are.
            if (f.IsDefined(typeof(HideInInspector), true)) continue;
            if (f.FieldType == typeof(GameObject))
            {
                // The new child carries the field's name; for example, a field limitPointTop
                // becomes a child "limitPointTop".
                f.SetValue(c, Child(c, f.Name));
            }
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
            {
                // Abstract component types are skipped above because AddComponent cannot create
                // them.
                GameObject child = Child(c, f.Name);
                // UI components get a RectTransform first, as they would have under a canvas.
                if (f.FieldType.Namespace == "UnityEngine.UI") child.AddComponent<RectTransform>();
                // A Transform field takes the child's own transform, because a second Transform
                // cannot be added to a GameObject.
                f.SetValue(c, f.FieldType == typeof(Transform) ? child.transform : child.AddComponent(f.FieldType));
            }
            else if (f.FieldType.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType.GetElementType()))
            {
                // Arrays of Unity objects become empty rather than null, so code that loops over
                // them does nothing. Strings, values and other field types are left untouched.
                f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            }
        }
        return c;
    }

    /// <summary>
    /// The child is parented to the component's object, so it is active exactly when its parent is.
    /// </summary>
    static GameObject Child(Component parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Needs prefabs to be set already, which BattleScene does before it makes any template.
    /// </summary>
    GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        go.transform.parent = prefabs.transform;
        return go;
    }

    static Sprite[] Sprites(int n)
    {
        // Returns n sprites named "s0" to "s(n-1)"; tests compare these names, for example "s0" as
        // the pistol kill mark.
        return Enumerable.Range(0, n).Select(i => new Sprite { name = "s" + i }).ToArray();
    }

    Gun GunPrefab(bool primary)
    {
        // isPrimaryWeapon is set before Fill, and Fill only touches reference fields, so the flag
        // stays as given.
        var g = Prefab("Gun").AddComponent<Gun>();
        g.isPrimaryWeapon = primary;
        Fill(g);
        Child(g, "Trail").AddComponent<TrailRenderer>();
        return g;
    }

    /// <summary>A soldier prefab: body, ragdoll (off until death), hp bar, aiming hand, hit colliders.</summary>
    void Soldier(Component s, RagdollController ragdoll, HpDisplay hp, AimCircle aim)
    {
        // The body's Rigidbody2D; the path test reads a bot's rigidbody2D velocity.
        s.gameObject.AddComponent<Rigidbody2D>();
        ragdoll.enabled = false;
        // The hp bar's sprite; the head-shot test reads its localScale.x as the share of hp left.
        hp.gameObject.AddComponent<SpriteRenderer>();
        Fill(aim);
        // hit colliders on children, the team tag on the body
        Child(s, "Head").AddComponent<Collider2D>();
        // Shoot finds these by the names "Head" and "Body" with transform.Find, so the names must
        // stay as they are.
        Child(s, "Body").AddComponent<Collider2D>();
    }

    HeroController HeroPrefab()
    {
        GameObject go = Prefab("Hero");
        // The "Player" tag matches the default shooter tag that Shoot puts on a bullet.
        go.tag = "Player";
        // "gunScript" is named as unset, so Fill makes no empty child for it and it stays null
        // here.
        var h = Fill(go.AddComponent<HeroController>(), "gunScript");
        Soldier(h, h.ragdoll, h.hpDisplay, h.aimControl);
        return h;
    }

    AIController BotPrefab()
    {
        GameObject go = Prefab("Bot");
        var b = go.AddComponent<AIController>();
        // Set before Fill, so Fill sees it as already set and keeps this component on the bot's
        // own object instead of making a child.
        b.botNetworkBehaviour = go.AddComponent<BotNetworkBehaviour>();
        // C# evaluates arguments left to right, so Fill(b) runs before b.ragdoll, b.hpDisplay and
        // b.aimControl are read, and those are already filled.
        Soldier(Fill(b), b.ragdoll, b.hpDisplay, b.aimControl);
        return b;
    }

    /// <summary>
    /// Makes one root Graph and one root Node per position, in the given order, named after the
    /// graph plus an index, such as "Paths0". Nodes get no neighbours here.
    /// </summary>
    static Graph Points(string name, params Vector3[] at)
    {
        var g = new GameObject(name).AddComponent<Graph>();
        foreach (Vector3 p in at)
        {
            var n = new GameObject(name + g.nodeList.Count).AddComponent<Node>();
            n.transform.position = p;
            g.nodeList.Add(n);
        }
        return g;
    }

    /// <summary>
    /// Only x and y vary; z is always 0.
    /// </summary>
    static Vector3 At(float x, float y = 0) { return new Vector3(x, y, 0); }

    /// <summary>
    /// Must run before BattleScene, which reads these statics. The map is always FACTORY and the
    /// offline mode NORMAL.
    /// </summary>
    static void Choose(GameMode mode, int players, BotLevel level, int target)
    {
        GameManager.playMode = PlayMode.OFFLINE;
        GameManager.offlineMode = OfflineMode.NORMAL;
        ChooseMapData.MapName = MapName.FACTORY;
        ChooseMapData.ModeName = mode;
        ChooseMapData.NumberPlayer = players;
        ChooseMapData.Difficulty = level;
        ChooseMapData.Target = target;
    }

    /// <summary>
    /// The offline battle scene as a map holds it, for the match in ChooseMapData: camera, HUD (score,
    /// kill feed, pause board), the path graph, spawn points, the game controller with its prefabs and
    /// the offline controller with its bot manager; then one frame, in which the soldiers spawn. A mission's
    /// battle keeps the mission chosen.
    /// </summary>
    void BattleScene(bool mission = false)
    {
        // Clears the singletons and cache an earlier test may have left, so the new scene's
        // objects take their place.
        GameController.Instance = null;
        UIController.Instance = null;
        RoomHub.cachedWaitingRoom = null;
        // MissionBattle sets the mission controller before calling in with mission true, so it
        // survives only in that case.
        if (!mission) MissionData.missionController = null;
        // A fixed seed, so every UnityEngine.Random draw in the scene repeats from run to run.
        UnityEngine.Random.InitState(7);

        prefabs = new GameObject("Prefabs");
        // Set inactive before any Prefab call, so no template is ever active.
        prefabs.SetActive(false);

        // A GameManager made earlier, as by the tutorial test or MissionBattle, is kept along with
        // its signalR data.
        if (GameManager.Instance == null)
        {
            InScene<GameManager>(g => { g.password = "pw"; g.saltKey = "salt"; });
        }

        var camera = new GameObject("Main Camera");
        // The camera stays inactive while its components are added, so CameraController does not
        // wake until its limit points are placed; activating it runs those calls with the limits
        // at ±50.
        camera.SetActive(false);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var view = Fill(camera.AddComponent<CameraController>());
        // The limit points are the child objects that Fill made just before.
        view.limitPointTop.position = At(0, 50);
        view.limitPointBottom.position = At(0, -50);
        view.limitPointLeft.position = At(-50);
        view.limitPointRight.position = At(50);
        camera.SetActive(true);

        InScene<MapLanguageMapping>(m => Fill(m));
        var pause = InScene<GamePausePanel>(p =>
        {
            // doubleReward stays unset; the six rows are the scoreboard lines the tests read, with
            // the player on rows[0].
            Fill(p, "doubleReward");
            p.characterIcon = Sprites(8);
            p.rows = Enumerable.Range(0, 6).Select(i => Fill(Child(p, "Row" + i).AddComponent<GamePauseRow>())).ToArray();
        });
        feed = InScene<KillHistoryDisplay>(k =>
        {
            // Six kill-method sprites, indexed by KillMethod in the kill-mark test. The newest
            // kill shows on rows[0].
            k.killMethod = Sprites(6);
            k.rows = Enumerable.Range(0, 4).Select(i => Fill(Child(k, "Kill" + i).AddComponent<KillHistoryRow>())).ToArray();
        });
        ui = InScene<UIController>(u =>
        {
            // The pause and score panels are set before Fill(u), so Fill keeps them instead of
            // making empty children.
            u.gamePausePanel = pause;
            u.scorePanel = Fill(Child(u, "Score").AddComponent<ScoreDisplay>());
            Fill(u);
            // missionProgress is the child that Fill(u) just made; its own references are filled,
            // then it is hidden.
            Fill(u.missionProgress).gameObject.SetActive(false);
            u.killMarkImg = Sprites(8);
            // The tests check these names: "headshot", "grenade", "knife" and "win".
            u.killHeadShot = new Sprite { name = "headshot" };
            u.killGrenade = new Sprite { name = "grenade" };
            u.killKnife = new Sprite { name = "knife" };
            u.winSprite = new Sprite { name = "win" };
        });

        // the path graph: from A (0, 0) the only way to B (10, 0) goes left and over a wall
        paths = Points("Paths", At(0), At(-3), At(-3, 5), At(10, 5), At(10));
        // With five nodes, i runs from 0 to 3 and links each node to the next both ways. That
        // makes a single chain (0,0)↔(-3,0)↔(-3,5)↔(10,5)↔(10,0) with no other edges.
        for (int i = 0; i + 1 < paths.nodeList.Count; i++)
        {
            paths.nodeList[i].neighbours.Add(paths.nodeList[i + 1]);
            paths.nodeList[i + 1].neighbours.Add(paths.nodeList[i]);
        }

        HeroController hero = HeroPrefab();
        AIController bot = BotPrefab();
        // The blade starts as another primary gun and is turned into a knife on the next line.
        Gun primary = GunPrefab(true), secondary = GunPrefab(false), blade = GunPrefab(true);
        blade.type = WeaponType.KNIFE;
        var kit = Prefab("Kit").AddComponent<ArtifactController>();
        // The kit carries a Collider2D and the "Kit" tag; the aid-kit test touches such a kit by
        // sending OnTriggerEnter2D to the hero.
        kit.tag = "Kit";
        kit.gameObject.AddComponent<Collider2D>();

        var gcGo = new GameObject("GameController");
        // Kept inactive until every template and the offline controller are in place, which
        // happens when it is activated further down.
        gcGo.SetActive(false);
        game = gcGo.AddComponent<GameController>();
        // One HeroClass fills all four entries, so every class uses the same hero template for
        // both sides and three copies of the primary gun.
        var guns = new HeroClass { swatPrefab = hero, terroristPrefab = hero, listGuns = new[] { primary, primary, primary } };
        game.heros = new[] { guns, guns, guns, guns };
        game.commonGuns = new[] { secondary };
        game.bladeAndSword = new[] { blade, blade, blade };
        game.rocketLevel = Sprites(5);
        game.bulletPrefab = Prefab("Bullet").AddComponent<Bullet>();
        game.smokeTrailPrefab = Fill(Prefab("Trail").AddComponent<SmokeTrailFake>());
        game.damageTextPrefab = Fill(Prefab("Damage").AddComponent<TextEffect>());
        var rocket = Prefab("Rocket");
        rocket.AddComponent<Rigidbody2D>();
        game.bulletRocketPrefab = Fill(rocket.AddComponent<BulletRocket>());
        var pellet = Prefab("Pellet");
        pellet.AddComponent<Rigidbody2D>();
        game.bulletHoaCaiPrefab = pellet.AddComponent<BulletHoaCai>();
        var grenade = Prefab("Grenade");
        grenade.AddComponent<Rigidbody2D>();
        game.grenadePrefab = grenade.AddComponent<Grenade>();
        game.flashbangPrefab = Prefab("Flashbang").AddComponent<Rigidbody2D>();
        game.flashbangPrefab.gameObject.AddComponent<Flashbang>();
        game.smokePrefab = Prefab("Smoke").AddComponent<Rigidbody2D>();
        // These emitters are children of the game controller, not templates; the grenade test
        // checks that explosionS moves to the blast point.
        game.explosionS = Child(game, "Explosion").AddComponent<ParticleEmitter>();
        game.flashbangSparks = Child(game, "Sparks").AddComponent<ParticleEmitter>();
        game.bulletSparkes = Child(game, "BulletSparks").AddComponent<ParticleEmitter>();
        // Both death-match points lie at the origin, so a spawn there is at Vector3.zero. SWAT has
        // three points at x -20, terrorists two at x 20, and kits two at x 5 and 6.
        game.deathmatchRespawnPoints = Points("DeathMatch", At(0), At(0));
        game.SwatTeamRespawnPoints = Points("Swat", At(-20), At(-20), At(-20));
        game.TerroristTeamRespawnPoints = Points("Terrorist", At(20), At(20));
        game.artifactPoints = Points("Kits", At(5), At(6));

        var aiGo = new GameObject("AIManager");
        // Kept inactive until its path graph is set.
        aiGo.SetActive(false);
        var ai = aiGo.AddComponent<AIManager>();
        ai.graph = paths;
        offline = gcGo.AddComponent<OfflineModeController>();
        offline.aiManager = ai;
        offline.aidKit = kit;
        offline.ammoKit = kit;
        offline.aiSwatPrefabs = new BaseAgent[] { bot, bot, bot, bot };
        // Both sides share the same array of four entries, each the same bot template.
        offline.aiTerroristPrefabs = offline.aiSwatPrefabs;
        game.offlineController = offline;
        // Activated before the game controller object, so the AI manager wakes before the
        // controllers that use it.
        aiGo.SetActive(true);
        gcGo.SetActive(true);
        EngineHost.Frame();
    }

    HeroController Hero { get { return game.PlayerController; } }
    /// <summary>
    /// Cast throws if any computer player is not an AIController. The order follows the manager's
    /// list, which tests index, as with Bots[0] and Bots[10].
    /// </summary>
    AIController[] Bots { get { return offline.aiManager.computerPlayer.Cast<AIController>().ToArray(); } }

    /// <summary>Runs until the 3-2-1 count has let the fight start.</summary>
    void Fight()
    {
        // Waits at most 300 frames, five seconds at the rate Seconds counts.
        Assert.True(EngineHost.RunUntil(() => game.InCombat, 300));
    }

    static void Seconds(float s)
    {
        // Converts at 60 frames per second and rounds: 1.3 s gives 78 frames, 6.1 s gives 366 and
        // 0.3 s gives 18.
        EngineHost.Run(Mathf.RoundToInt(s * 60));
    }

    /// <summary>A pellet of a spread gun reaching a body part ("Head" or "Body") of the target.</summary>
    void Shoot(Component target, string part, int damage, int shooterId = 1000, string shooterTag = "Player")
    {
        // Each shot is a fresh clone of the pellet template at the origin; its position does not
        // matter because the hit is delivered directly below.
        BulletHoaCai b = UnityEngine.Object.Instantiate(game.bulletHoaCaiPrefab, Vector3.zero, Quaternion.identity);
        b.id = shooterId;
        b.shooterTag = shooterTag;
        b.damage = damage;
        // damageCrit gets the same value, so the damage dealt does not depend on which of the two
        // the bullet uses.
        b.damageCrit = damage;
        // SendMessage calls the bullet's trigger handler right away with the part's collider, so
        // no physics step is needed.
        b.gameObject.SendMessage("OnTriggerEnter2D", target.transform.Find(part).GetComponent<Collider2D>());
    }

    static int Hp(AIController bot) { return bot.agentInfo.hp; }

    [Fact]
    public void DeathMatchIsSetUpFromTheChosenMatchAndEndsWhenThePlayerReachesTheTarget()
    {
        // Four players means the hero plus three bots; two kills win.
        Choose(GameMode.DEATH_MATCH, 4, BotLevel.EASY, 2);
        BattleScene();

        Assert.Equal(3, Bots.Length);
        Assert.Equal(Vector3.zero, Hero.transform.position);
        Assert.All(Bots, b => Assert.Equal("Bot", b.tag));
        Assert.Equal("<size=38>DEATH MATCH</size>\n", ui.gameInfo.text);
        Assert.True(ui.startCountText.gameObject.activeSelf);
        Assert.False(ui.inputPanel.activeSelf);

        Fight();
        Assert.True(ui.inputPanel.activeSelf);
        Assert.False(ui.gameInfoBoard.activeSelf);
        Assert.Equal("07:00", ui.scorePanel.timeText.text);

        // A head hit with 1000 damage kills at once, so the mark is the head-shot sprite and the
        // blue score becomes 1.
        Shoot(Bots[0], "Head", 1000);
        Assert.True(Bots[0].IsDead());
        Assert.Equal("1", ui.scorePanel.blueTeamScore.text);
        Assert.Equal("0", ui.scorePanel.redTeamScore.text);
        Assert.Equal("headshot", ui.killMark.sprite.name);
        Assert.Equal(Hero.info.agentInfo.name, feed.rows[0].killer.text);
        Assert.Equal(Bots[0].agentInfo.name, feed.rows[0].dead.text);
        Assert.False(offline.IsEndGame);

        // The second kill reaches the target of 2, so combat stops within the same call and the
        // scoreboard follows within 400 frames.
        Shoot(Bots[1], "Body", 1000);
        Assert.Equal("2", ui.scorePanel.blueTeamScore.text);
        Assert.False(game.InCombat);
        Assert.True(EngineHost.RunUntil(() => ui.gamePausePanel.isGameOver, 400));
        Assert.True(ui.gamePausePanel.gamePausePanel.activeSelf);
        Assert.Equal(Hero.info.agentInfo.name, ui.gamePausePanel.rows[0].playerName.text);
        Assert.Equal("2/0", ui.gamePausePanel.rows[0].kill_death.text);
        Assert.Equal("1", ui.gamePausePanel.rows[0].headshot.text);
        Assert.False(ui.inputPanel.activeSelf);
        Assert.All(Bots, b => Assert.Equal(BehaviourPhase.STOP_CALCULATE, b.BehaviourPhase));
    }

    [Fact]
    public void BotsWalkTheAStarPathTowardTheirTarget()
    {
        // Two players gives a single bot, Bots[0].
        Choose(GameMode.DEATH_MATCH, 2, BotLevel.HARD, 10);
        BattleScene();
        AIController bot = Bots[0];
        // an attacker goes for the nearest enemy: the player, at B
        bot.agentInfo.trait = AgentAction.TRAIT.OFFENSIVE;
        Hero.transform.position = At(10);

        Fight();
        // One second lets the bot pick its target and start moving along the path.
        Seconds(1);

        Assert.Equal(BehaviourPhase.EXECUTE_BEHAVIOUR, bot.BehaviourPhase);
        // B is to the right, but the path first leads left, to the foot of the wall
        Assert.True(bot.rigidbody2D.velocity.x < 0);
    }

    /// <summary>
    /// Each level maps to a bot level and a gun id: EASY to 5 and 0, MEDIUM to 25 and 1, HARD to 50
    /// and 2.
    /// </summary>
    [Theory]
    [InlineData(BotLevel.EASY, 5, 0)]
    [InlineData(BotLevel.MEDIUM, 25, 1)]
    [InlineData(BotLevel.HARD, 50, 2)]
    public void TheBotLevelSetsTheBotsHitPointsAndGuns(BotLevel level, int botLevel, int gunId)
    {
        Choose(GameMode.DEATH_MATCH, 4, level, 10);
        BattleScene();
        EngineHost.Frame();

        Assert.All(Bots, b =>
        {
            SoldierData soldier = DataLoader.soldierData[(int)b.agentInfo.className];
            // For example, a class with HP 100 and HP_ADD_LEVEL_UP 2 at MEDIUM would give 100 + 25
            // × 2 = 150, and the bot starts at that full value.
            Assert.Equal(soldier.HP + botLevel * soldier.HP_ADD_LEVEL_UP, b.agentInfo.maxHP);
            Assert.Equal(b.agentInfo.maxHP, b.agentInfo.hp);
            Assert.Equal(gunId, b.GunScript.gunID);
        });
    }

    [Theory]
    [InlineData("Head", 40)]
    [InlineData("Body", 20)]
    public void AHeadShotDoublesTheDamage(string part, int damage)
    {
        Choose(GameMode.DEATH_MATCH, 2, BotLevel.EASY, 10);
        BattleScene();
        Fight();
        AIController bot = Bots[0];

        // A 20-point hit gives 40 on the head and 20 on the body, as the data rows state.
        Shoot(bot, part, 20);

        // Armor removes a rounded share of the damage; for example, armor 0.25 on a head shot
        // leaves 40 − 10 = 30 taken.
        int taken = damage - Mathf.RoundToInt(damage * bot.agentInfo.soldierData.ARMOR);
        Assert.Equal(bot.agentInfo.maxHP - taken, Hp(bot));
        // The damage text is a TextEffect somewhere under the bot, showing the minus sign and the
        // amount, such as "-30".
        Assert.Equal("-" + taken, bot.GetComponentInChildren<TextEffect>().textMesh.text);
        // The hp bar's x scale is hp over max hp, checked to four decimals.
        Assert.Equal((float)Hp(bot) / bot.agentInfo.maxHP, bot.hpDisplay.transform.localScale.x, 4);
        Assert.False(bot.IsDead());
    }

    [Theory]
    [InlineData(GameMode.DEATH_MATCH, "Bot", 2, true)]
    [InlineData(GameMode.TEAM_DEATH_MATCH, "Bot", 2, false)]
    [InlineData(GameMode.TEAM_DEATH_MATCH, "Bot", 1, true)]
    [InlineData(GameMode.TEAM_DEATH_MATCH, "Player", 1, false)]
    [InlineData(GameMode.TEAM_DEATH_MATCH, "Player", 2, true)]
    public void InATeamMatchBulletsHurtOnlyTheOtherSide(GameMode mode, string shooterTag, int targetTeam, bool hurt)
    {
        // Six players gives five bots; per the team-match test, that means two allies on team 1
        // with the player and three enemies on team 2.
        Choose(mode, 6, BotLevel.EASY, 10);
        BattleScene();
        Fight();
        AIController target = Bots.First(b => b.agentInfo.team == targetTeam);
        // The shooter is either the hero's in-game id or a team-2 bot other than the target, so
        // the pair differs only by side.
        int shooter = shooterTag == "Player" ? Hero.info.inGameId : Bots.First(b => b != target && b.agentInfo.team == 2).agentInfo.id;

        Shoot(target, "Body", 30, shooter, shooterTag);

        // A hit counts as harm exactly when hp ends below the maximum.
        Assert.Equal(hurt, Hp(target) < target.agentInfo.maxHP);
    }

    [Theory]
    [InlineData(WeaponType.GUN_SNIPER, BodyPart.HEAD, "headshot", KillMethod.GUN)]
    [InlineData(WeaponType.PISTOL, BodyPart.BODY, "s0", KillMethod.PISTOL)]
    [InlineData(WeaponType.GRENADE, BodyPart.BODY, "grenade", KillMethod.GRENADE)]
    [InlineData(WeaponType.KNIFE, BodyPart.BODY, "knife", KillMethod.KNIFE)]
    public void TheKillMarkAndTheKillFeedShowHowTheBotWasKilled(WeaponType weapon, BodyPart part, string mark, KillMethod method)
    {
        Choose(GameMode.DEATH_MATCH, 2, BotLevel.EASY, 10);
        BattleScene();
        Fight();
        AIController bot = Bots[0];

        // GetDamage is called directly with the weapon type and body part, so no bullet is
        // involved.
        bot.GetDamage(1000, Hero.info.inGameId, weapon, part, Hero.transform.position, false, "Player");

        Assert.True(bot.IsDead());
        Assert.Equal(mark, ui.killMark.sprite.name);
        // The feed row's sprite is the very object at the KillMethod index of the six sprites
        // given to the feed.
        Assert.Same(feed.killMethod[(int)method], feed.rows[0].killMethod.sprite);
        // Only the head kill adds to the player's head-shot count.
        Assert.Equal(part == BodyPart.HEAD ? 1 : 0, Hero.info.agentInfo.headShot);
    }

    [Theory]
    [InlineData(EffectType.BURN, 15, 1f, false)]
    [InlineData(EffectType.POISON, 15, 1f, false)]
    [InlineData(EffectType.SLOW, 0, 0.5f, false)]
    [InlineData(EffectType.STUN, 0, 1f, true)]
    public void ABotsGunEffectPutsADebuffOnThePlayerForItsTime(EffectType effect, int effectDamage, float speedFactor, bool stunned)
    {
        Choose(GameMode.DEATH_MATCH, 2, BotLevel.EASY, 10);
        BattleScene();
        Fight();
        Seconds(1);
        AIController bot = Bots[0];
        // the bot's gun as GunInitializer sets it from the weapon's effect: sure to hit, for 3 s, half
        bot.GunScript.typeEffect = (int)effect;
        bot.GunScript.percentEffect = 1f;
        bot.GunScript.timeEffect = 3f;
        bot.GunScript.dataEffect = 0.5f;
        float speed = Hero.maxSpeed;
        // The 10-point body hit less armor; for example, armor 0.2 takes 10 − 2 = 8 off the hp
        // before any effect.
        int hp = Hero.info.stateData.Hp - (10 - Mathf.RoundToInt(10 * Hero.info.classData.armor));

        Shoot(Hero, "Body", 10, bot.agentInfo.id, "Bot");
        // Only SLOW changes speed here, halving it by dataEffect 0.5; STUN sets the stun flag
        // instead.
        Assert.Equal(speed * speedFactor, Hero.maxSpeed);
        Assert.Equal(stunned, Hero.isStuned);
        Seconds(2.9f);
        // At 2.9 s, still inside the 3 s effect, BURN and POISON have taken 15 in total and the
        // others nothing.
        Assert.Equal(hp - effectDamage, Hero.info.stateData.Hp);

        // At 3.1 s the effect is over, so speed and stun are back to normal.
        Seconds(0.2f);
        Assert.Equal(speed, Hero.maxSpeed);
        Assert.False(Hero.isStuned);
    }

    [Fact]
    public void AWeaponChangeWhileSlowedGivesTheNewWeaponsSpeedLessTheSlow()
    {
        Choose(GameMode.DEATH_MATCH, 2, BotLevel.EASY, 10);
        BattleScene();
        Fight();
        // the player drew a blade (speed 3.5 at spawn); his second weapon is a gun (3)
        Assert.Equal(WeaponType.KNIFE, Hero.GunScript.type);
        // A 30 % slow for 3 s, credited to the first bot.
        Hero.statusController.AddDebuff(EffectType.SLOW, 3f, 0.3f, Bots[0].agentInfo.id);
        // 3.5 × 0.7 = 2.45 with the blade.
        Assert.Equal(3.5f * 0.7f, Hero.maxSpeed, 4);

        Hero.SwitchWeapon();
        // After the switch, the slow applies to the gun's base speed: 3 × 0.7 = 2.1.
        Assert.Equal(3f * 0.7f, Hero.maxSpeed, 4);
    }

    [Theory]
    [InlineData(GrenadeType.EXPLOSIVE, "Grenade(Clone)")]
    [InlineData(GrenadeType.FLASH_BANG, "Flashbang(Clone)")]
    [InlineData(GrenadeType.SMOKE, "Smoke(Clone)")]
    public void ABotThrowsTheGrenadeOfItsKind(GrenadeType kind, string thrown)
    {
        Choose(GameMode.DEATH_MATCH, 2, BotLevel.EASY, 10);
        BattleScene();
        Fight();
        AIController bot = Bots[0];
        bot.handAnimationEventControl.type = kind;
        // The grenade kind is copied from the hand control into the bot.
        bot.SetGrenadeType();

        bot.ThrowNade(1f, 1f);
        Assert.Equal(GrenadeType.NOTHING, bot.agentInfo.grenadeType);
        // the throw animation's event
        bot.handAnimationEventControl.CreateNade();

        // FindObjectsOfType skips inactive objects, so the inactive templates are not found and
        // only the clone, named with Unity's "(Clone)" suffix, matches.
        Rigidbody2D nade = UnityEngine.Object.FindObjectsOfType<Rigidbody2D>().Single(r => r.name == thrown);
        // thrown from in front of the bot
        Assert.Equal(bot.transform.position + new Vector3(bot.IsFacingRight ? 0.18f : -0.18f, 0.8f, 0), nade.transform.position);
        // The direction (1, 1) normalized and scaled by 7.5 gives about (5.30, 5.30).
        Assert.Equal(new Vector2(1, 1).normalized * 7.5f, nade.velocity);
        if (kind == GrenadeType.EXPLOSIVE)
        {
            Assert.Equal(bot.agentInfo.id, nade.GetComponent<Grenade>().throwerId);
            Vector3 at = nade.transform.position;
            // 1.3 s, or 78 frames, is enough for the fuse to go off.
            Seconds(1.3f);
            // it went off where it lay, and is back in the pool
            Assert.False(nade.gameObject.activeSelf);
            Assert.Equal(at, game.explosionS.transform.position);
            // The next grenade the pool hands out is the same object, so it was returned and is
            // reused.
            Assert.Same(nade.GetComponent<Grenade>(), game.grenadePool.New());
        }
    }

    [Fact]
    public void ATeamMatchIsWonRoundByRoundUntilTheTarget()
    {
        // Six players with a target of 2 round wins.
        Choose(GameMode.TEAM_DEATH_MATCH, 6, BotLevel.EASY, 2);
        BattleScene();
        AIController[] allies = Bots.Where(b => b.agentInfo.team == 1).ToArray();
        AIController[] enemies = Bots.Where(b => b.agentInfo.team == 2).ToArray();

        // the player and two bots on the SWAT side, three bots on the terrorists'
        Assert.Equal(1, Hero.info.agentInfo.team);
        Assert.Equal(At(-20), Hero.transform.position);
        Assert.Equal(2, allies.Length);
        Assert.Equal(3, enemies.Length);
        // Allies carry the "Friend" tag and spawn with the player at x -20; enemies carry "Bot"
        // and spawn at x 20.
        Assert.All(allies, b => Assert.Equal(("Friend", At(-20)), (b.tag, b.transform.position)));
        Assert.All(enemies, b => Assert.Equal(("Bot", At(20)), (b.tag, b.transform.position)));
        Assert.Equal(("3", "3"), (ui.scorePanel.blueTeamAlive.text, ui.scorePanel.redTeamAlive.text));

        for (int round = 1; round <= 2; round++)
        {
            Fight();
            foreach (AIController enemy in enemies)
            {
                // Killing all three enemies ends the round for SWAT.
                Shoot(enemy, "Body", 1000);
            }
            Assert.Equal("0", ui.scorePanel.redTeamAlive.text);
            Assert.False(game.InCombat);
            Assert.True(ui.gamePausePanel.swatWinLabel.activeSelf);
            // 6.1 s, or 366 frames, is the wait before the next round starts again with its count.
            Seconds(6.1f);
            if (round == 1)
            {
                // the next round: everyone back on their feet, the score 1 to 0
                Assert.All(enemies, b => Assert.Equal((false, b.agentInfo.maxHP, At(20)), (b.IsDead(), Hp(b), b.transform.position)));
                Assert.Equal(("1", "0", "3"), (ui.scorePanel.blueTeamScore.text, ui.scorePanel.redTeamScore.text, ui.scorePanel.redTeamAlive.text));
                Assert.True(ui.startCountText.gameObject.activeSelf);
            }
        }

        Assert.True(ui.gamePausePanel.isGameOver);
        Assert.True(ui.gamePausePanel.swatWinLabel.activeSelf);
        Assert.Equal("win", ui.swatFlag.sprite.name);
        Assert.True(ui.fireWorks.activeSelf);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void WhenTheRoundTimeRunsOutTheSideWithMoreAliveWinsAndATieGoesToTheTerrorists(int kills, bool swatWins)
    {
        // The target of 5 is out of reach, so only the round timer can end this round.
        Choose(GameMode.TEAM_DEATH_MATCH, 6, BotLevel.EASY, 5);
        BattleScene();
        Fight();
        // With no kills it stays three against three, a tie that goes to the terrorists; with one
        // kill it is three against two, and SWAT wins.
        foreach (AIController enemy in Bots.Where(b => b.agentInfo.team == 2).Take(kills))
        {
            Shoot(enemy, "Body", 1000);
        }

        // Waits at most 125 × 60 = 7500 frames, enough for the round time to run out.
        Assert.True(EngineHost.RunUntil(() => !game.InCombat, 125 * 60));

        Assert.Equal(swatWins, ui.gamePausePanel.swatWinLabel.activeSelf);
        Assert.Equal(!swatWins, ui.gamePausePanel.terroristWinLabel.activeSelf);
    }

    [Fact]
    public void InADeathMatchTheFallenComeBackFourSecondsLater()
    {
        // Three players gives two bots: one as the victim, one as the player's killer.
        Choose(GameMode.DEATH_MATCH, 3, BotLevel.EASY, 10);
        BattleScene();
        Fight();
        Seconds(1);
        AIController bot = Bots[0], killer = Bots[1];

        Shoot(bot, "Body", 1000);
        Shoot(Hero, "Body", 1000, killer.agentInfo.id, "Bot");
        EngineHost.Frame();
        Assert.True(Hero.isDead);
        Assert.True(ui.deadGrayScreen.activeSelf);
        Assert.Equal((killer.agentInfo.name, Hero.info.agentInfo.name), (feed.rows[0].killer.text, feed.rows[0].dead.text));
        // The player's death gives the red score 1.
        Assert.Equal("1", ui.scorePanel.redTeamScore.text);
        Seconds(2);
        // Two seconds after the deaths, the camera follows the killer.
        Assert.Same(killer.transform, game.cameraController.Target);

        Seconds(1.8f);
        // About 3.8 s after the deaths (1 + 120 + 108 frames), the bot is still down.
        Assert.True(bot.IsDead());
        Seconds(0.3f);

        // After 18 more frames, past 4 s, it is back at the death-match point at the origin with
        // full hp and thinking again.
        Assert.Equal((false, bot.agentInfo.maxHP, Vector3.zero), (bot.IsDead(), Hp(bot), bot.transform.position));
        Assert.NotEqual(BehaviourPhase.STOP_CALCULATE, bot.BehaviourPhase);
        Assert.Equal((false, Hero.info.agentInfo.maxHP), (Hero.isDead, Hero.info.stateData.Hp));
        Assert.False(ui.deadGrayScreen.activeSelf);
        Assert.Same(Hero.transform, game.cameraController.Target);
    }

    [Fact]
    public void AfterOnlinePlayADeadPlayerInAnOfflineTeamMatchStaysDeadAndSpectatesEveryBot()
    {
        // Twelve players gives eleven bots, Bots[0] to Bots[10].
        Choose(GameMode.TEAM_DEATH_MATCH, 12, BotLevel.EASY, 5);
        BattleScene();
        // a zombie waiting room and an online death match left from online play; the player starts next frame
        RoomHub.cachedWaitingRoom = new WaitingRoom { mode = (int)GameMode.ZOMBIE };
        GameManager.Instance.curJoinedGame = new Game { mode = (int)GameMode.DEATH_MATCH };
        Fight();
        Seconds(1);
        Assert.Same(Hero.transform, game.cameraController.Target);

        // Killed by a bot tagged "Bot", that is, one from the other side.
        Shoot(Hero, "Body", 1000, Bots.First(b => b.tag == "Bot").agentInfo.id, "Bot");
        // 4.5 s is past the four seconds after which death-match soldiers come back, yet the
        // player stays dead.
        Seconds(4.5f);
        Assert.True(Hero.isDead);

        // from the last of the 11 bots, AI_10, round to the first
        game.cameraController.Target = Bots[10].transform;
        // Moving on from the last bot wraps around to Bots[0].
        ui.ChangeSpecTarget();
        Assert.Same(Bots[0].transform, game.cameraController.Target);
    }

    [Fact]
    public void TheTutorialBattleIsTheMatchTheLobbyTutorialSetsUp()
    {
        // Loads the soldier data read below, such as the medic's HP.
        DataLoader.LoadData();
        InScene<GameManager>(g => { g.password = "pw"; g.saltKey = "salt"; });
        GameManager.Instance.signalR = new SignalRConnector();
        // The lobby takes the hero's class from this cached player, here TANK.
        GameManager.Instance.signalR.dataCache.PLAYER = new PLAYER { selected_class = (int)SoldierClass.TANK };
        GameManager.Instance.signalR.dataCache.SOLDIER = new SOLDIER();
        // The tutorial flag is set before the lobby objects exist; one frame runs before they are
        // built.
        BaseTutorialMenu.StartTutorial();
        EngineHost.Frame();
        InScene<LobbyTutorial_Mapping>(m => Fill(m));
        var lobby = InScene<LobbyTutorial>(l =>
        {
            Fill(l);
            // Eight map and five mode previews, one child object each.
            l.mapPreview = Enumerable.Range(0, 8).Select(i => Child(l, "Map" + i)).ToArray();
            l.modePreview = Enumerable.Range(0, 5).Select(i => Child(l, "Mode" + i)).ToArray();
        });
        EngineHost.Frame();

        // Confirming writes the tutorial match into ChooseMapData and loads the tutorial waiting
        // room a frame later.
        lobby.ConfirmCreateRoomDialogOnClick();
        EngineHost.Frame();
        Assert.Equal("WaitingRoom Tutorial", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal((GameMode.TEAM_DEATH_MATCH, 12, BotLevel.TUTORIAL, 5), (ChooseMapData.ModeName, ChooseMapData.NumberPlayer, ChooseMapData.Difficulty, ChooseMapData.Target));

        // Choose is not called, so the tutorial settings stay, and the GameManager built above is
        // kept.
        BattleScene();
        Assert.Equal(SoldierClass.TANK, Hero.info.agentInfo.className);
        // The first three bots carry these fixed names.
        Assert.Equal(new[] { "Billy the Kid", "NoobGamer", "Love1999" }, Bots.Take(3).Select(b => b.agentInfo.name));
        SoldierData medic = DataLoader.soldierData[(int)SoldierClass.MEDIC];
        // Bots[0] is a level-1 medic: HP plus one HP_ADD_LEVEL_UP.
        Assert.Equal(medic.HP + medic.HP_ADD_LEVEL_UP, Bots[0].agentInfo.maxHP);

        // after the count the first lesson shows, with the time held and the bots idle
        Fight();
        Assert.True(ui.tut1.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(ui.buttonShoot.gameObject.activeSelf);
        Assert.All(Bots, b => Assert.Equal(BehaviourPhase.STOP_CALCULATE, b.BehaviourPhase));

        // GotIt restarts time and shows the controls.
        ui.GotIt();
        Assert.Equal(1, Time.timeScale);
        Assert.False(ui.tut1.activeSelf);
        Assert.True(ui.joystick.gameObject.activeSelf);

        // the first jump leads to the next lesson, 6 s later
        game.PlayerJump();
        Seconds(6.1f);
        Assert.Equal(2, ui.step);
        Assert.True(ui.tut2.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Theory]
    [InlineData(GameMode.DEATH_MATCH, 4, BotLevel.EASY, 5, 20)]
    [InlineData(GameMode.TEAM_DEATH_MATCH, 6, BotLevel.HARD, 50, 7)]
    public void AfterAMissionTheMapChoiceStartsANormalMatchWithItsSettings(GameMode mode, int players, BotLevel level, int botLevel, int target)
    {
        GameManager.playMode = PlayMode.OFFLINE;
        GameManager.offlineMode = OfflineMode.MISSION;
        // A mission in progress, with no info or reward, before the map menu is used.
        MissionData.missionController = new MissionData.MissionController(null, null);
        InScene<ChooseMapOffline_Mapping>(m => Fill(m));
        var menu = InScene<ChooseMapOfflineMenu>(m =>
        {
            Fill(m);
            m.levelSelected = Enumerable.Range(0, 3).Select(i => Child(m, "Level" + i)).ToArray();
        });
        EngineHost.Frame();

        menu.NextMap();
        menu.ModeOnClick((int)mode);
        while (menu.numberPlayer.text != players.ToString()) menu.NextMaxPlayer();
        // One step of the target gives 20 in a death match and 7 in a team match, per the data
        // rows.
        menu.NextTarget();
        menu.LevelOnClick((int)level);
        Assert.Equal(target.ToString(), menu.target.text);
        // Exactly the marker at the chosen level's index is active.
        Assert.Equal(Enumerable.Range(0, 3).Select(i => i == (int)level), menu.levelSelected.Select(o => o.activeSelf));
        // Confirming loads the loading scene a frame later; it is built here, and two frames after
        // that the map scene is active.
        menu.ConfirmOnClick();
        EngineHost.Frame();
        InScene<Loading_Mapping>(m => Fill(m));
        InScene<Loading>(l =>
        {
            Fill(l);
            l.loading = new[] { Child(l, "Screen").AddComponent<UnityEngine.UI.Image>() };
            l.tip = new[] { Child(l, "Tip").AddComponent<UnityEngine.UI.Text>() };
        });
        EngineHost.Run(2);
        Assert.Equal("Refuge", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Leaving for the map ends the mission: the mode is back to NORMAL and the controller is
        // null.
        Assert.Equal((OfflineMode.NORMAL, (MissionData.MissionController)null), (GameManager.offlineMode, MissionData.missionController));
        Assert.Equal((MapName.REFUGE, mode, players, level, target), (ChooseMapData.MapName, ChooseMapData.ModeName, ChooseMapData.NumberPlayer, ChooseMapData.Difficulty, ChooseMapData.Target));

        BattleScene();
        Assert.Equal(players - 1, Bots.Length);
        // In a death match every bot is an enemy; in a team match half the players are, such as 6
        // / 2 = 3, while the other two are tagged "Friend".
        Assert.Equal(mode == GameMode.DEATH_MATCH ? players - 1 : players / 2, Bots.Count(b => b.tag == "Bot"));
        Assert.All(Bots, b =>
        {
            SoldierData soldier = DataLoader.soldierData[(int)b.agentInfo.className];
            Assert.Equal(soldier.HP + botLevel * soldier.HP_ADD_LEVEL_UP, b.agentInfo.maxHP);
        });
    }

    /// <summary>The battle of the mission (by index) at MEDIUM, in the match MissionMenu sets for it.</summary>
    void MissionBattle(int missionID)
    {
        // Sets up data, a profile, a GameManager and a cached player before the mission is chosen.
        DataLoader.LoadData();
        ProfileManager.Init("battle-test", "pw");
        InScene<GameManager>(g => { g.password = "pw"; g.saltKey = "salt"; });
        GameManager.Instance.signalR = new SignalRConnector();
        GameManager.Instance.signalR.dataCache.PLAYER = new PLAYER();
        GameManager.Instance.signalR.dataCache.SOLDIER = new SOLDIER();
        // Choose sets the mode to NORMAL; the next line switches it to MISSION.
        Choose(GameMode.TEAM_DEATH_MATCH, 10, BotLevel.MEDIUM, 5);
        GameManager.offlineMode = OfflineMode.MISSION;
        MissionData.difficulty = MissionDifficulty.MEDIUM;
        // missionID indexes both the mission info and the reward lists.
        MissionData.missionController = new MissionData.MissionController(DataLoader.missionInfoList[missionID], DataLoader.missionRewardList[missionID]);
        BattleScene(mission: true);
    }

    [Fact]
    public void AMissionSpawnsEveryBotItsDataListsAgainstThePlayerAndAlliesFillHisSide()
    {
        // mission 2 at MEDIUM lists 3 + 2 bots
        MissionBattle(1);

        int team = Hero.info.agentInfo.team;
        // OrderBy sorts by enum value, so the expected order assumes TANK comes before COMMANDO in
        // SoldierClass.
        Assert.Equal(new[] { SoldierClass.TANK, SoldierClass.TANK, SoldierClass.TANK, SoldierClass.COMMANDO, SoldierClass.COMMANDO },
            Bots.Where(b => b.agentInfo.team != team).Select(b => b.agentInfo.className).OrderBy(c => c));
        // Ten players less the hero and five enemies leaves four allies.
        Assert.Equal(4, Bots.Count(b => b.agentInfo.team == team));
    }

    /// <summary>Mission 3's timed goal (5 kills in 75 s at MEDIUM) counts from each round's start, also after a round that ran past the time and ended by wipe-out.</summary>
    [Fact]
    public void AMissionsTimedGoalCountsItsTimeWithinEachRound()
    {
        MissionBattle(2);
        AIController[] enemies = Bots.Where(b => b.agentInfo.team != Hero.info.agentInfo.team).ToArray();
        // Closes the mission description and starts the mission before the count.
        ui.DisableDescriptAndStartMission();
        Fight();
        // 76 s is past the 75 s goal, yet the round is still on.
        Seconds(76);
        Assert.True(game.InCombat);
        foreach (AIController enemy in enemies)
        {
            Shoot(enemy, "Body", 1000);
        }
        // Kills made after the goal's time in a round do not count toward it.
        Assert.Equal(0, game.HeroStats.kill);

        // The round ends by wipe-out; 6.1 s later the next round starts, and its clock starts
        // fresh.
        Seconds(6.1f);
        Fight();
        foreach (AIController enemy in enemies)
        {
            Shoot(enemy, "Body", 1000);
        }
        // All five enemies are killed within the second round's time, so the kills count.
        Assert.Equal(5, game.HeroStats.kill);
        // The first entry of the mission progress is that timed goal.
        Assert.True(game.CalculateMissionProgress()[0]);
    }

    [Fact]
    public void AnAidKitHealsThePlayerAndComesBackLater()
    {
        Choose(GameMode.DEATH_MATCH, 2, BotLevel.EASY, 10);
        BattleScene();
        Fight();
        Seconds(1);
        // The aid kit is the one ArtifactController named "AID", placed on the first kit point,
        // (5, 0).
        ArtifactController aid = UnityEngine.Object.FindObjectsOfType<ArtifactController>().Single(k => k.name == "AID");
        Assert.Equal(game.artifactPoints.nodeList[0].position, aid.transform.position);
        // 150 damage from the bot leaves room to heal.
        Shoot(Hero, "Body", 150, Bots[0].agentInfo.id, "Bot");
        int hp = Hero.info.stateData.Hp;

        // Sends the trigger straight to the hero with the kit's collider.
        Hero.gameObject.SendMessage("OnTriggerEnter2D", aid.GetComponent<Collider2D>());

        // Heals 100, capped at max hp: for example, 60 of 200 becomes 160, and 150 of 200 becomes
        // 200.
        Assert.Equal(Math.Min(hp + 100, Hero.info.agentInfo.maxHP), Hero.info.stateData.Hp);
        Assert.False(aid.gameObject.activeSelf);
        // Just past its respawnTime, the used kit is active again.
        Seconds(aid.respawnTime + 0.1f);
        Assert.True(aid.gameObject.activeSelf);
    }
}
