/*
 * Runs the client side of an online match. Start subscribes handlers for server events to
 * EventManager, builds artifacts and flags for the map, creates hero and bot controllers from the
 * joined game's player list, replays queued events and tells the server this client is ready.
 * Later events arrive through those handlers, which mostly read GameManager.Instance.curJoinedGame
 * rather than their string argument, and push its state into heroes, bots, bomb sites, flags and
 * UI. playerCtrlList and botCtrlList, keyed by in-game id, are the state shared by nearly every
 * method and exposed through the public lookups. When the local player is the AI master,
 * LateUpdate streams changed bot state and a liveness notice to the server; otherwise bots follow
 * server data in UpdateAllPlayerInfo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

public class OnlineModeController : MonoBehaviour
{
    /// <summary>
    /// Seconds between bot state sends while this client is AI master. SendBotInfo resets its
    /// accumulator to 0 on each send, so the real gap is the first frame at or past 0.05 s: at 30
    /// fps that is every second frame.
    /// </summary>
    private float intervalTime = 0.05f;
    /// <summary>
    /// Seconds between NotifyAIMasterLive calls. The test is a strict greater-than, so at 60 fps
    /// the call goes out on the frame where notifyTime first passes 1.0, about 61 frames apart.
    /// </summary>
    private float notifyAIMasterLiveInterval = 1.0f;

    public GameObject canvas;
    /// <summary>
    /// Instantiated once in Start, only in bomb defusal mode; ExplodeBoom moves the instance to the
    /// exploding site and emits it.
    /// </summary>
    public ParticleEmitter c4ExplosionPrefab;

    /// <summary>
    /// Prefabs used by InitMap: one per artifact type (AID, AMMO), and one flag zone per
    /// capture-the-flag flag.
    /// </summary>
    [SerializeField] private GameObject aidKitPrefab;
    [SerializeField] private GameObject ammoKitPrefab;
    [SerializeField] private GameObject flagZonePrefab;

    /// <summary>
    /// Keyed by artifact position id, filled only by InitMap. The artifact handlers index it
    /// directly, so the ids they receive must be ones InitMap added.
    /// </summary>
    private Dictionary<int, ArtifactController> artifactList;
    /// <summary>
    /// Created only by InitMap in capture-the-flag mode and null in other modes. The flag handlers
    /// are subscribed only in that mode.
    /// </summary>
    private Dictionary<int, FlagZone> flagList;

    //player inGameId-hero controller
    public Dictionary<int, HeroController> playerCtrlList;
    //bot inGameId-bot controller
    public Dictionary<int, AIController> botCtrlList;
    /// <summary>
    /// Bomb sites. Every bomb handler maps a side value of 1 to boom1 and any other number to
    /// boom2.
    /// </summary>
    public BoomZone boom1;
    public BoomZone boom2;
    /// <summary>
    /// Set once the lag check kicks this client. It stays true, so the leave-game call and the kick
    /// dialog in Update happen once.
    /// </summary>
    bool isKicked;
    /// <summary>
    /// Turned on by CheckLag 5 seconds after Start, so no ping check runs during the first seconds
    /// of the scene.
    /// </summary>
    bool checkLag;
    /// <summary>
    /// Counts non-forced ForceCloseGame messages until GameData.FORCED_CLOSE_COUNT is reached.
    /// </summary>
    int forceCloseCount;
    /// <summary>
    /// Set by ExplodeBoom and cleared by ResetBoomSide. EndRoundCoroutine reads it to decide
    /// whether every active hero dies and the bomb sites reset early.
    /// </summary>
    bool isC4Exploded;
    [HideInInspector]
    public List<AgentInfo> swatAgentList;
    [HideInInspector]
    public List<AgentInfo> terroristAgentList;
    public BotPrefabSO botPrefabSO;
    /// <summary>
    /// Cached 2-second wait, reused by every PlayBoomBeep run so each plant does not allocate a new
    /// one.
    /// </summary>
    private WaitForSeconds delaySoundBoom;
    private ParticleEmitter c4Explosion;
    /// <summary>
    /// Temporary position for newly instantiated heroes in CreatePlayer, before they are moved to
    /// their real spot.
    /// </summary>
    private Vector3 defaultPos = new Vector3(0, 0, 0);
    public bool IsKicked { get { return isKicked; } }
    /// <summary>
    /// Cached yield instruction used by IESendBotInfo on every send.
    /// </summary>
    private WaitForFixedUpdate waitForFixedUpdate;
    /// <summary>
    /// Guard that makes SyncBotInfo build the players only once. It is set only after bot info was
    /// actually present.
    /// </summary>
    private bool isSyncBotInfo;
    private StringBuilder strBuilder;
    /// <summary>
    /// Accumulates frame time between bot state sends. It grows only while this client is AI master
    /// with bots.
    /// </summary>
    private float time;
    /// <summary>
    /// Accumulates frame time between AI-master liveness notices.
    /// </summary>
    private float notifyTime;

    /// <summary>
    /// Current beep coroutine. PlantBoom replaces it, and ExplodeBoom, DefuseBoom and the round end
    /// stop it.
    /// </summary>
    private IEnumerator boomBeep;
    /// <summary>
    /// Index into the alive list built by GetNextPlayerAlive. It carries over between calls and
    /// wraps to 0.
    /// </summary>
    private int currentCameraTarget;

    /// <summary>
    /// Creates the collections before Start runs on any object. flagList and c4Explosion are
    /// created later, and only in their modes.
    /// </summary>
    private void Awake()
    {
        isKicked = false;
        checkLag = false;
        forceCloseCount = 0;
        playerCtrlList = new Dictionary<int, HeroController>();
        botCtrlList = new Dictionary<int, AIController>();
        artifactList = new Dictionary<int, ArtifactController>();
        swatAgentList = new List<AgentInfo>();
        terroristAgentList = new List<AgentInfo>();
        delaySoundBoom = new WaitForSeconds(2f);
        isC4Exploded = false;
        waitForFixedUpdate = new WaitForFixedUpdate();
    }

    /// <summary>
    /// The setup order matters. Listeners come first so that events raised during setup reach this
    /// controller. Players are created before InitMap. The queued events are replayed only after
    /// the map, players and HUD exist.
    /// </summary>
    private void Start()
    {
        // Every online listener and the per-mode setup live in this branch. Any other play mode
        // hides the bomb sites and disables this component.
        if (GameManager.playMode == PlayMode.ONLINE)
        {
            EventManager.Instance.AddListener(ActionType.GetGameInfo, GetGameInfoResult);
            EventManager.Instance.AddListener(ActionType.UpdateGameInfo, UpdateAllPlayerInfo);
            EventManager.Instance.AddListener(ActionType.NewPlayerJoined, GetNewJoinedPlayer);
            EventManager.Instance.AddListener(ActionType.NewBotJoined, GetNewJoinedBot);
            EventManager.Instance.AddListener(ActionType.ReadyForNewRound, ReadyForNewRound);
            EventManager.Instance.AddListener(ActionType.ReadyForGame, ReadyForGame);
            EventManager.Instance.AddListener(ActionType.KickAfkPlayer, KickAfkPlayer);
            EventManager.Instance.AddListener(ActionType.ForcedCloseGame, ForceCloseGame);
            EventManager.Instance.AddListener(ActionType.PickArtifact, PickArtifactResult);
            EventManager.Instance.AddListener(ActionType.ShowArtifact, ShowArtifact);
            EventManager.Instance.AddListener(ActionType.HideArtifact, HideArtifact);
            EventManager.Instance.AddListener(ActionType.SyncBotInfo, SyncBotInfo);
            EventManager.Instance.AddListener(ActionType.SyncBotInfoWhenGamePlaying, SyncBotInfoInGame);
            EventManager.Instance.AddListener(ActionType.ON_DISCONNECTED, Disconnect, false);

            // Bomb listeners are added only in bomb defusal mode. Both sites are shown in that
            // mode even if no bomb has been planted.
            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOMB_DEFUSAL)
            {
                EventManager.Instance.AddListener(ActionType.DropC4, DropBoom);
                EventManager.Instance.AddListener(ActionType.PickUpc4, PickUpBoom);
                EventManager.Instance.AddListener(ActionType.PlantC4, PlantBoom);
                EventManager.Instance.AddListener(ActionType.DefuseC4, DefuseBoom);
                EventManager.Instance.AddListener(ActionType.ExplodeC4, ExplodeBoom);
                if (boom1 != null)
                {
                    boom1.gameObject.SetActive(true);
                }

                if (boom2 != null)
                {
                    boom2.gameObject.SetActive(true);
                }
            }

            // Flag listeners exist only in capture-the-flag mode, which is the only mode where
            // flagList is created.
            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.CAPTURE_THE_FLAG)
            {
                EventManager.Instance.AddListener(ActionType.MoveUpFlag, MoveUpFlag);
                EventManager.Instance.AddListener(ActionType.MoveDownFlag, MoveDownFlag);
                EventManager.Instance.AddListener(ActionType.StopFlag, StopFlag);
            }

            // Builds players now if the hub already holds bot info. If the list is empty, nothing
            // is created, and a later SyncBotInfo event creates them.
            SyncBotInfo(string.Empty);
            InitMap();

            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOMB_DEFUSAL)
            {
                c4Explosion = Instantiate(c4ExplosionPrefab);
            }

            // Score display setup: death match shows the local player's kills and deaths, and
            // every other mode shows the two team scores.
            UIController.Instance.scorePanel.UpdateTime(0);
            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.DEATH_MATCH)
            {
                UIController.Instance.scorePanel.UpdateScoreDeathMatch(GameManager.Instance.playerInfo.statisticData.kill, GameManager.Instance.playerInfo.statisticData.dead);
            }
            else
            {
                UIController.Instance.scorePanel.UpdateScoreTeamMatch(GameManager.Instance.curJoinedGame.swatTeamPoint, GameManager.Instance.curJoinedGame.terroristTeamPoint);
            }

            // A client entering during END_ROUND asks the server for the next round at once,
            // because it never runs EndRoundCoroutine for that round.
            if (GameManager.Instance.curJoinedGame.state == GameState.END_ROUND)
            {
                GameManager.Instance.signalR.gameHub.ReadyForNewRound(GameManager.Instance.playerInfo.joinedGameName, GameManager.Instance.playerInfo.inGameId.ToString());
            }
            // Events queued before this controller subscribed are replayed after the map, players
            // and HUD are ready. The same replay runs again when the app regains focus.
            // Only set on the online path. It is a fresh iterator, so a StopCoroutine before the first
            // plant affects nothing.
            boomBeep = PlayBoomBeep();
            ExecutePendingAction();

            // Starts the 5-second delay before Update begins the ping checks.
            StartCoroutine(CheckLag());

            // Sends ReadyForGame. A normal join then waits for the ReadyForGame event before
            // combat starts.
            WaitOthersToStart(); 

            // A client that joins while the game is PLAYING gets no start signal to wait for, so
            // combat is enabled here.
            if (GameManager.Instance.curJoinedGame.state == GameState.PLAYING)
            {
                GameController.Instance.InCombat = true;
            }
        }
        else
        {
            if (boom1 != null)
            {
                boom1.gameObject.SetActive(false);
            }

            if (boom2 != null)
            {
                boom2.gameObject.SetActive(false);
            }
            // Disabling the component stops Update and LateUpdate. It also triggers OnDisable,
            // which clears the still-empty dictionaries.
            this.enabled = false;
            return;
        }
    }

    /// <summary>
    /// Runs every frame. While the SignalR connection is closed, bots are deactivated again on each
    /// frame.
    /// </summary>
    private void Update()
    {
        if (GameManager.Instance.signalR.GetConnectionState() == BestHTTP.SignalR.ConnectionStates.Closed)
        {
            StopCalculateAI();
        }

        // ShouldKick is consulted only after the CheckLag delay and until the first kick. The kick
        // stops bots, leaves the game, shows the dialog and resets the ping state.
        if (!isKicked && checkLag)
        {
            GameManager.Instance.signalR.servicesHub.CheckPing();
            if (GameManager.Instance.signalR.servicesHub.ShouldKick())
            {
                isKicked = true;
                StopCalculateAI();
                GameHubSplitter.LeaveGame();
                UIController.Instance.gamePausePanel.ingameDialog.ShowDialog(MapLanguageMapping.Instance.dataLanguage.slowKickedMessage, DialogAction.KICKED_FROM_ROOM, true);
                GameManager.Instance.signalR.servicesHub.Reset();
            }
        }

        // Status controllers are ticked manually with frame time, for every hero and bot, because
        // they are not updated by Unity on their own.
        if (playerCtrlList != null)
        {
            foreach (var player in playerCtrlList)
            {
                if (player.Value.statusController != null)
                {
                    player.Value.statusController.Update(Time.deltaTime);
                }
            }
        }
        if (botCtrlList != null)
        {
            foreach (var ai in botCtrlList)
            {
                if (ai.Value.statusController != null)
                {
                    ai.Value.statusController.Update(Time.deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// Bot sending runs in LateUpdate, after every Update of this frame. SendBotInfo itself decides
    /// whether anything is sent.
    /// </summary>
    private void LateUpdate()
    {
        SendBotInfo();
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == true)
        {
            ExecutePendingAction();
        }
    }

    /// <summary>
    /// Only the dictionaries are emptied. The hero and bot GameObjects they referenced stay in the
    /// scene.
    /// </summary>
    private void OnDisable()
    {
        playerCtrlList.Clear();
        botCtrlList.Clear();
    }

    /// <summary>
    /// The carrier id may belong to a human or to a bot, so both dictionaries are checked. The id
    /// must be an integer string, or int.Parse throws.
    /// </summary>
    private void DropBoom(string dropedPlayerId)
    {
        if (playerCtrlList.ContainsKey(int.Parse(dropedPlayerId)))
        {
            playerCtrlList[int.Parse(dropedPlayerId)].SetC4Indicator(false);
        }

        if (botCtrlList.ContainsKey(int.Parse(dropedPlayerId)))
        {
            botCtrlList[int.Parse(dropedPlayerId)].SetC4Indicator(false);
        }
    }

    /// <summary>
    /// Mirrors DropBoom: whichever controller owns this id shows the C4 mark.
    /// </summary>
    private void PickUpBoom(string pickupPlayerId)
    {
        if (playerCtrlList.ContainsKey(int.Parse(pickupPlayerId)))
        {
            playerCtrlList[int.Parse(pickupPlayerId)].SetC4Indicator(true);
        }

        if (botCtrlList.ContainsKey(int.Parse(pickupPlayerId)))
        {
            botCtrlList[int.Parse(pickupPlayerId)].SetC4Indicator(true);
        }
    }

    /// <summary>
    /// The old beep coroutine is stopped before a new one starts. If a plant arrives within 2
    /// seconds of another, only the latest beep plays.
    /// </summary>
    private void PlantBoom(string boomSide)
    {
        GameplaySoundManager.Instance.PlayBomb(BOMB_PHASE_SOUND.BOMB_NOTICE);
        UIController.Instance.ShowC4Mark(true);
        StopCoroutine(boomBeep);
        boomBeep = PlayBoomBeep();
        StartCoroutine(boomBeep);
        // A side string of "1" arms boom1, and any other number arms boom2. isC4Planted records
        // the armed site, and DefuseBoom later reads it.
        if (int.Parse(boomSide) == 1)
        {
            boom1.c4Boom.gameObject.SetActive(true);
            boom1.c4Boom.ActivateC4();
            boom1.isC4Planted = true;
        }
        else
        {
            boom2.c4Boom.gameObject.SetActive(true);
            boom2.c4Boom.ActivateC4();
            boom2.isC4Planted = true;
        }
        // The carrier, human or bot, loses its mark as on a drop.
        DropBoom(GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId.ToString());
    }

    /// <summary>
    /// Explosion effects, the camera shake and isC4Exploded apply to every client that receives
    /// this event.
    /// </summary>
    private void ExplodeBoom(string boomSide)
    {
        UIController.Instance.ShowC4Mark(false);
        if (int.Parse(boomSide) == 1)
        {
            c4Explosion.transform.position = boom1.transform.position;
        }
        else
        {
            c4Explosion.transform.position = boom2.transform.position;
        }

        // The single explosion instance from Start is reused: it is moved to the site, then
        // emitted.
        c4Explosion.Emit();
        isC4Exploded = true;
        // The C4 object of the side that exploded is deactivated.
        BoomZone boom = int.Parse(boomSide) == 1 ? boom1 : boom2;
        boom.c4Boom.DeActivateC4();
        boom.c4Boom.gameObject.SetActive(false);
        // Stopping the beep coroutine and the bomb sound keeps the beep from playing after the
        // explosion.
        StopCoroutine(boomBeep);
        GameplaySoundManager.Instance.StopBomb();
        GameplaySoundManager.Instance.PlayBomb(BOMB_PHASE_SOUND.EXPLODED);
        GameController.Instance.cameraController.AddShake(0.2f);
    }

    /// <summary>
    /// The defuser id is not used. Only the UI mark, the site's C4 object and the sounds are reset.
    /// </summary>
    private void DefuseBoom(string defusedPlayer)
    {
        UIController.Instance.ShowC4Mark(false);
        // The message names the defuser, not a side, so the side is the one holding the planted C4.
        BoomZone boom = boom2.isC4Planted ? boom2 : boom1;
        boom.c4Boom.DeActivateC4();
        boom.c4Boom.gameObject.SetActive(false);
        StopCoroutine(boomBeep);
        GameplaySoundManager.Instance.StopBomb();
    }

    /// <summary>
    /// Resets both sites and the carried C4 object, then clears isC4Exploded. EndRoundCoroutine may
    /// call it twice in one round.
    /// </summary>
    private void ResetBoomSide()
    {
        boom1.ResetBoomSide();
        boom2.ResetBoomSide();

        // c4Controller exists only if InitPlayers saw a C4 in the game data. Otherwise only the
        // sites are reset.
        if (GameController.Instance.c4Controller != null)
        {
            GameController.Instance.c4Controller.ResetC4();
            GameController.Instance.c4Controller.gameObject.SetActive(false);
        }

        isC4Exploded = false;
    }

    /// <summary>
    /// The payload is a JSON Flag. Its id must be a key of flagList, and the FlagZone applies the
    /// rest of the state.
    /// </summary>
    public void StopFlag(string data)
    {
        Flag flag = JsonConvert.DeserializeObject<Flag>(data);
        flagList[flag.id].StopFlag(flag);
    }

    public void MoveDownFlag(string data)
    {
        Flag flag = JsonConvert.DeserializeObject<Flag>(data);
        flagList[flag.id].MoveDownFlag(flag);
    }

    public void MoveUpFlag(string data)
    {
        Flag flag = JsonConvert.DeserializeObject<Flag>(data);
        flagList[flag.id].MoveUpFlag(flag);
    }

    /// <summary>
    /// The artifact is hidden on every client. The pickup effect goes to the hero of the local
    /// in-game id, if that hero exists: AID restores 100 HP and AMMO adds 2. Other types are only
    /// hidden.
    /// </summary>
    private void PickArtifactResult(string artifactPositionId)
    {
        ArtifactController artifact = artifactList[int.Parse(artifactPositionId)];
        artifact.gameObject.SetActive(false);
        if (playerCtrlList.ContainsKey(GameManager.Instance.playerInfo.inGameId))
        {
            switch ((ArtifactType)artifact.artifactInfo.type)
            {
                case ArtifactType.AID:
                    playerCtrlList[GameManager.Instance.playerInfo.inGameId].RegenHpFromAidKit(100);
                    break;
                case ArtifactType.AMMO:
                    playerCtrlList[GameManager.Instance.playerInfo.inGameId].gunScript.AddAmmo(2);
                    break;
            }
        }
    }

    /// <summary>
    /// Show and hide react to the server's respawn or removal of an artifact. The id must be a
    /// position id registered by InitMap.
    /// </summary>
    private void ShowArtifact(string artifactPositionId)
    {
        artifactList[int.Parse(artifactPositionId)].gameObject.SetActive(true);
    }

    private void HideArtifact(string artifactPositionId)
    {
        artifactList[int.Parse(artifactPositionId)].gameObject.SetActive(false);
    }

    /// <summary>
    /// A null player list leaves both dictionaries empty. When the game data has a C4, its object
    /// is instantiated once and marked picked up before any controller exists.
    /// </summary>
    private void InitPlayers()
    {
        Dictionary<int, PlayerInfo> playerList = GameManager.Instance.curJoinedGame.playerList;
        if (playerList == null)
        {
            return;
        }

        if (GameManager.Instance.curJoinedGame.c4Boom != null)
        {
            GameObject c4 = Instantiate(GameController.Instance.c4Prefab);
            GameController.Instance.c4Controller = c4.GetComponent<C4Controller>();
            GameController.Instance.c4Controller.PickUp();
        }
        
        // Humans are created in a first pass, bots in a second. This sets
        // GameController.Instance.PlayerController to the local hero before SyncBotInfo reads it
        // in SwitchBotControllerSystem.
        List<int> idList = playerList.Keys.ToList();
        for (int i = 0; i < idList.Count; i++)
        {
            //create player
            if (!playerList[idList[i]].isBot)
            {
                CreatePlayer(idList[i], playerList[idList[i]], false);
            }
        }

        for (int i = 0; i < idList.Count; i++)
        {
            //create bot
            if (playerList[idList[i]].isBot)
            {
                CreateBotPlayer(idList[i], playerList[idList[i]]);
            }
        }
    }

    /// <summary>
    /// Builds one bot from server data. The steps are: spawn, register, take its PlayerInfo, place
    /// it at the mode's respawn point, join the team lists, set visibility, name colour, C4 mark
    /// and boss stats, set the tag, then initialise. isMiddleJoind marks bots arriving through
    /// GetNewJoinedBot.
    /// </summary>
    private void CreateBotPlayer(int inGameId, PlayerInfo botInfo, bool isMiddleJoind = false)
    {
        AIController bot = botPrefabSO.InstantiateBot((SoldierClass)botInfo.classData.classId, (FlagOwner)botInfo.stateData.teamId, Vector3.up * 10, null);
        // The key is botInfo.inGameId, not the inGameId parameter. A repeated id makes
        // Dictionary.Add throw.
        botCtrlList.Add(botInfo.inGameId, bot);
        bot.onlineBotInfo = new PlayerInfo(botInfo);
        // The respawn position for the current mode is computed first; the transform is then moved
        // there.
        bot.onlineBotInfo.stateData.SetRespawnPosition((GameMode)GameManager.Instance.curJoinedGame.mode);
        bot.InitAIController((SoldierClass)botInfo.classData.classId, botInfo.stateData.teamId);
        bot.Init(botInfo.inGameId, AStarPathfinding.graph);
        bot.name = botInfo.inGameId.ToString();
        bot.transform.position = bot.onlineBotInfo.stateData.position.Vector3();

        // The behaviour module receives the bot's own team list first and the enemy list second.
        if (botInfo.stateData.teamId == (int)TeamID.SWAT)
        {
            swatAgentList.Add(bot.agentInfo);
            bot.behaviourModule.Init(swatAgentList, terroristAgentList);
        }
        else
        {
            terroristAgentList.Add(bot.agentInfo);
            bot.behaviourModule.Init(terroristAgentList, swatAgentList);
        }

        bot.agentInfo.InitAgent(bot.gameObject.transform);

        if (!bot.onlineBotInfo.inputData.isFacingRight)
        {
            bot.PuppetGlobalControl.flip = true;
        }

        // A mid-game arrival during play shows the bot only if it has HP, and otherwise marks it
        // dead and hides it. In every other case it is shown.
        if ((GameManager.Instance.isJoinedMiddleGame || isMiddleJoind) && GameManager.Instance.curJoinedGame.state == GameState.PLAYING)
        {
            if (bot.onlineBotInfo.stateData.Hp > 0)
            {
                bot.gameObject.SetActive(true);
            }
            else
            {
                bot.isDead = true;
                bot.gameObject.SetActive(false);
            }
        }
        else
        {
            bot.gameObject.SetActive(true);
        }
        

        bot.nameDisplay.text = bot.onlineBotInfo.name;

        // Name colours: in death match every bot whose id differs from the local player's is red;
        // in team modes only terrorists are red.
        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.DEATH_MATCH)
        {
            if (botInfo.id != GameManager.Instance.playerInfo.id)
            {
                bot.nameDisplay.color = Color.red;
            }
        }
        else
        {
            if (bot.onlineBotInfo.stateData.teamId == (int)TeamID.TERRORIST)
            {
                 bot.nameDisplay.color = Color.red;
            }
        }

        if (GameManager.Instance.curJoinedGame.c4Boom != null && GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId == bot.onlineBotInfo.inGameId)
        {
            bot.SetC4Indicator(true);
        }

        bot.hpDisplay.MaxHP = bot.onlineBotInfo.classData.maxHp;

        // In boss mode the two boss ids get 500 max HP and full HP with the boss effect. Other
        // bots keep their class maximum and have the effect removed.
        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOSS)
        {
            if (inGameId == GameManager.Instance.curJoinedGame.swatBossId || inGameId == GameManager.Instance.curJoinedGame.terroristBossId)
            {
                bot.hpDisplay.MaxHP = 500;
                bot.onlineBotInfo.stateData.Hp = 500;
                bot.hpDisplay.SetHp(bot.onlineBotInfo.stateData.Hp, false);
                bot.SetBossEffect(true);
            }
            else
            {
                bot.SetBossEffect(false);
            }
        }

        // The HP bar is hidden at creation in every case.
        bot.hpDisplay.gameObject.SetActive(false);
        SetPlayerTag(bot);
        bot.Init();
        // Only bots that join later switch their control system here. Bots from InitPlayers are
        // switched together by SyncBotInfo.
        if (isMiddleJoind)
        {
            bot.SwitchToControlSystem(GameController.Instance.PlayerController.info.isAIMaster ? BotControlSystem.AI_SYSTEM : BotControlSystem.NETWORK_SYSTEM);
        }
    }

    /// <summary>
    /// Builds one hero. A null playerInfo creates nothing.
    /// </summary>
    private void CreatePlayer(int inGameId, PlayerInfo playerInfo, bool isMiddleJoined)
    {
        if (playerInfo != null)
        {
            HeroController playerCrtl;
            // The prefab is chosen by team and class id. Any team other than SWAT uses the
            // terrorist prefab.
            if (playerInfo.stateData.teamId == (int)TeamID.SWAT)
            {
                playerCrtl = MonoBehaviour.Instantiate(GameController.Instance.heros[playerInfo.classData.classId].swatPrefab, Vector3.up * 10, Quaternion.identity) as HeroController;
                playerCrtl.transform.position = defaultPos;
            }
            else
            {
                playerCrtl = MonoBehaviour.Instantiate(GameController.Instance.heros[playerInfo.classData.classId].terroristPrefab, Vector3.up * 10, Quaternion.identity) as HeroController;
                playerCrtl.transform.position = defaultPos;
            }

            // The hero is kept inactive while it is configured, then activated by the position
            // branch below, unless it is a dead remote player.
            playerCrtl.gameObject.SetActive(false);
            playerCtrlList.Add(inGameId, playerCrtl);

            playerCrtl.info = new PlayerInfo(playerInfo);
            if (!playerCrtl.info.inputData.isFacingRight)
            {
                playerCrtl.PuppetGlobalControl.flip = true;
            }

            // The live server position is kept only for remote heroes seen by a client that joined
            // during play: alive heroes are placed and shown, and dead ones stay hidden. Every
            // other hero, including the local one, goes to the mode's respawn point.
            if ((GameManager.Instance.isJoinedMiddleGame) && GameManager.Instance.curJoinedGame.state == GameState.PLAYING && (playerInfo.id != GameManager.Instance.playerInfo.id))
            {
                if (playerCrtl.info.stateData.Hp > 0)
                {
                    playerCrtl.transform.position = playerCrtl.info.stateData.position.Vector3();
                    playerCrtl.gameObject.SetActive(true);
                }
                else
                {
                    playerCrtl.gameObject.SetActive(false);
                }
            }
            else
            {
                playerCrtl.info.stateData.SetRespawnPosition((GameMode)GameManager.Instance.curJoinedGame.mode);
                playerCrtl.transform.position = playerCrtl.info.stateData.position.Vector3();
                playerCrtl.gameObject.SetActive(true);
            }

            playerCrtl.nameDisplay.text = playerCrtl.info.name;

            // The local hero becomes GameController's player and camera transform, which later
            // code reads for the AI-master flag.
            if (playerInfo.id == GameManager.Instance.playerInfo.id)
            {
                playerCrtl.isOtherPlayer = false;
                GameController.Instance.playerTrans = playerCrtl.transform;
                GameController.Instance.PlayerController = playerCrtl;
            }
            else
            {
                playerCrtl.isOtherPlayer = true;
            }

            // In death match every hero but the local one gets a red name; in team modes
            // terrorists are red.
            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.DEATH_MATCH)
            {
                if (playerInfo.id != GameManager.Instance.playerInfo.id)
                {
                    playerCrtl.nameDisplay.color = Color.red;
                }
            }
            else
            {
                if (playerCrtl.info.stateData.teamId == (int)TeamID.TERRORIST)
                {
                    playerCrtl.nameDisplay.color = Color.red;
                }
            }

            // Boss heroes get a 500 max HP bar and the boss effect. Non-boss heroes are left
            // untouched here, unlike bots.
            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOSS)
            {
                if (inGameId == GameManager.Instance.curJoinedGame.swatBossId || inGameId == GameManager.Instance.curJoinedGame.terroristBossId)
                {
                    playerCrtl.hpDisplay.MaxHP = 500;
                    playerCrtl.hpDisplay.SetHp(playerCrtl.info.stateData.Hp, playerCrtl.isOtherPlayer);
                    playerCrtl.SetBossEffect(true);
                }
            }

            // The carrier shows the C4 mark. Only the local carrier also gets the drop-C4 button.
            if (GameManager.Instance.curJoinedGame.c4Boom != null && GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId == playerCrtl.info.inGameId)
            {
                playerCrtl.SetC4Indicator(true);
                if (playerCrtl.isOtherPlayer == false)
                {
                    UIController.Instance.ShowDropC4Button(true);
                }
            }

            if (playerCrtl.info.stateData.teamId == (int)TeamID.SWAT)
            {
                swatAgentList.Add(playerCrtl.info.agentInfo);
            }
            else
            {
                terroristAgentList.Add(playerCrtl.info.agentInfo);
            }

            playerCrtl.info.agentInfo.InitAgent(playerCrtl.transform);
            SetPlayerTag(playerCrtl);
        }
    }

    /// <summary>
    /// Artifacts are built only when the map reports artifact points. A point whose type is neither
    /// AID nor AMMO creates nothing.
    /// </summary>
    private void InitMap()
    {
        if (GameManager.Instance.curJoinedGame.map.artifactPointNum > 0)
        {
            ArtifactPoint[] list = GameManager.Instance.curJoinedGame.map.artifactPoints.Values.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                GameObject newArtifact = null;

                switch ((ArtifactType)list[i].type)
                {
                    case ArtifactType.AID:
                        newArtifact = Instantiate(aidKitPrefab);
                        break;
                    case ArtifactType.AMMO:
                        newArtifact = Instantiate(ammoKitPrefab);
                        break;
                }

                if (newArtifact != null)
                {
                    ArtifactController artifactController = newArtifact.GetComponent<ArtifactController>();
                    // The world position comes from GameController's artifact node at the point's
                    // positionId. A repeated positionId makes artifactList.Add throw.
                    artifactController.SetInfo(list[i], GameController.Instance.artifactPoints.nodeList[list[i].positionId].position);

                    newArtifact.SetActive(true);
                    artifactList.Add(artifactController.artifactInfo.positionId, artifactController);
                }
            }
        }

        // The i-th flag in the map data is placed at the i-th flag point and registered under its
        // flag id. There must be at least as many flag points as flags.
        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.CAPTURE_THE_FLAG)
        {
            flagList = new Dictionary<int, FlagZone>();
            for (int i = 0; i < GameManager.Instance.curJoinedGame.map.flags.Count; i++)
            {
                GameObject newFlag = Instantiate(flagZonePrefab);
                newFlag.transform.position = GameController.Instance.flagPoints.nodeList[i].position;
                newFlag.SetActive(true);
                FlagZone flagController = newFlag.GetComponent<FlagZone>();
                flagController.InitInfo(GameManager.Instance.curJoinedGame.map.flags[i]);
                flagList.Add(GameManager.Instance.curJoinedGame.map.flags[i].id, flagController);
            }
        }
    }

    /// <summary>
    /// A running game refreshes every controller from curJoinedGame and shows the canvas. A
    /// finished game goes straight to the game-over panel with input hidden.
    /// </summary>
    public void GetGameInfoResult(string data)
    {
        if (!GameManager.Instance.curJoinedGame.isOver)
        {
            UpdateAllPlayerInfo(string.Empty);
            canvas.SetActive(true);
        }
        else
        {
            UIController.Instance.gamePausePanel.GameOver();
            UIController.Instance.inputPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Outside zombie mode, this greys the screen and points the camera at the first hero found
    /// alive. If none is found, the camera stays where it is.
    /// </summary>
    private void InspectGame()
    {
        if (GameManager.playMode != PlayMode.ZOMBIE)
        {
            UIController.Instance.deadGrayScreen.SetActive(true);
            Transform randomPlayerAlive = GameController.Instance.onlineController.GetRandomHeroAliveTransform();
            if (randomPlayerAlive)
            {
                GameController.Instance.cameraController.ChangeTarget(randomPlayerAlive, false);
            }
        }
    }

    /// <summary>
    /// Delays the ping checks in Update by 5 seconds after Start.
    /// </summary>
    private IEnumerator CheckLag()
    {
        yield return new WaitForSeconds(5);
        checkLag = true;
    }

    /// <summary>
    /// The payload must parse as a bool. "true" closes at once; each "false" adds one to the count.
    /// With FORCED_CLOSE_COUNT equal to N, the Nth "false" shows game over and resets the count to
    /// 0.
    /// </summary>
    public void ForceCloseGame(string data)
    {
        bool state = bool.Parse(data);
        if (state)
        {
            forceCloseCount = GameData.FORCED_CLOSE_COUNT;
        }
        else
        {
            forceCloseCount++;
        }

        if (forceCloseCount >= GameData.FORCED_CLOSE_COUNT)
        {
            UIController.Instance.inputPanel.SetActive(false);
            UIController.Instance.gamePausePanel.GameOver();
            forceCloseCount = 0;
        }
    }

    /// <summary>
    /// Adds a remote human who joined after setup. The player is added to both curJoinedGame and
    /// updatedGame, and a hero is built for it. DeserializeFull's return value decides whether the
    /// server position is used.
    /// </summary>
    public void GetNewJoinedPlayer(string data)
    {
        HeroController playerCrtl;
        PlayerInfo playerInfo = new PlayerInfo();
        bool isMiddleJoined = playerInfo.DeserializeFull(data);
        playerInfo.joinedGameName = GameManager.Instance.curJoinedGame.name;
        GameManager.Instance.curJoinedGame.AddPlayer(playerInfo);
        GameManager.Instance.updatedGame.AddPlayer(playerInfo);
        GameManager.Instance.isNewPlayerInOtherMachine = true;
        if (playerInfo.stateData.teamId == (int)TeamID.SWAT)
        {
            playerCrtl = MonoBehaviour.Instantiate(GameController.Instance.heros[playerInfo.classData.classId].swatPrefab, Vector3.up * 10, Quaternion.identity) as HeroController;
        }
        else
        {
            playerCrtl = MonoBehaviour.Instantiate(GameController.Instance.heros[playerInfo.classData.classId].terroristPrefab, Vector3.up * 10, Quaternion.identity) as HeroController;
        }
        // A joiner handled here is always a remote player, so it is never tagged "Player".
        playerCrtl.isOtherPlayer = true;

        // A repeated inGameId makes Dictionary.Add throw.
        playerCtrlList.Add(playerInfo.inGameId, playerCrtl);
        playerCrtl.info = new PlayerInfo(playerInfo);
        playerCrtl.info.stateData.SetRespawnPosition((GameMode)GameManager.Instance.curJoinedGame.mode);
        playerCrtl.transform.position.Set(0, 10, 0);
        playerCrtl.nameDisplay.text = playerCrtl.info.name;
        // In death match every joiner is red; in team modes only terrorists are.
        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.DEATH_MATCH)
        {
            playerCrtl.nameDisplay.color = Color.red;
        }
        else
        {
            if (playerCrtl.info.stateData.teamId == (int)TeamID.TERRORIST)
            {
                playerCrtl.nameDisplay.color = Color.red;
            }
        }

        // The hero is placed and shown only if it is alive and joined mid-game. Otherwise it stays
        // inactive until RespawnAllPlayers activates it at the next round end.
        if (playerCrtl.info.stateData.Hp > 0 && isMiddleJoined == true)
        {
            playerCrtl.transform.position = playerCrtl.info.stateData.position.Vector3();
        }
        else
        {
            playerCrtl.gameObject.SetActive(false);
        }

        // As in CreatePlayer, the joiner goes in its team's agent list, so bots can target it.
        if (playerCrtl.info.stateData.teamId == (int)TeamID.SWAT)
        {
            swatAgentList.Add(playerCrtl.info.agentInfo);
        }
        else
        {
            terroristAgentList.Add(playerCrtl.info.agentInfo);
        }

        playerCrtl.info.agentInfo.InitAgent(playerCrtl.transform);
        SetPlayerTag(playerCrtl);
    }

    /// <summary>
    /// Records the bot in both game copies, then builds it with isMiddleJoind true. The bot
    /// therefore picks its control system immediately.
    /// </summary>
    public void GetNewJoinedBot(string data)
    {
        PlayerInfo playerInfo = new PlayerInfo();
        playerInfo.DeserializeFull(data);
        playerInfo.joinedGameName = GameManager.Instance.curJoinedGame.name;
        GameManager.Instance.curJoinedGame.AddPlayer(playerInfo);
        GameManager.Instance.updatedGame.AddPlayer(playerInfo);

        //create bot
        CreateBotPlayer(playerInfo.inGameId, playerInfo, true);
    }

    /// <summary>
    /// Drains the queue and invokes each handler synchronously in arrival order. Events a handler
    /// enqueues during the drain are run in the same loop.
    /// </summary>
    private void ExecutePendingAction()
    {
        while (GameManager.Instance.pendingEventQueue.Count > 0)
        {
            KeyValuePair<ActionType, string> eventItem = GameManager.Instance.pendingEventQueue.Dequeue();
            EventManager.Instance.Invoke(eventItem.Key, eventItem.Value);
        }
    }

    /// <summary>
    /// Sends the ready message with the local in-game id. The waiting overlay is shown only to
    /// clients that did not join mid-game, since ReadyForGame hides it.
    /// </summary>
    private void WaitOthersToStart()
    {
        GameManager.Instance.signalR.gameHub.ReadyForGame(GameManager.Instance.curJoinedGame.name, GameManager.Instance.playerInfo.inGameId.ToString());
        if (!GameManager.Instance.isJoinedMiddleGame)
        {
            UIController.Instance.ShowWaitingOtherPlayers(true);
        }
    }

    /// <summary>
    /// The server's start signal puts both game copies into PLAYING. SendBotInfo waits for that
    /// state before it sends.
    /// </summary>
    private void ReadyForGame(string data)
    {
        GameManager.Instance.curJoinedGame.state = GameState.PLAYING;
        GameManager.Instance.updatedGame.state = GameState.PLAYING;
        UIController.Instance.ShowWaitingOtherPlayers(false);
        GameController.Instance.InCombat = true;
    }

    /// <summary>
    /// The pause panel is re-applied if it is open; otherwise its resume button is enabled and the
    /// waiting text hidden. Only curJoinedGame is set to PLAYING, and StartCalculateAI reactivates
    /// the bots stopped at the end of EndRoundCoroutine.
    /// </summary>
    private void ReadyForNewRound(string data)
    {
        if (UIController.Instance.gamePausePanel.gamePausePanel.activeInHierarchy)
        {
            UIController.Instance.gamePausePanel.Pause();
        }
        else
        {
            UIController.Instance.gamePausePanel.resumeButton.SetActive(true);
            UIController.Instance.gamePausePanel.waitingText.gameObject.SetActive(false);
        }

        if (GameManager.playMode != PlayMode.ZOMBIE)
        {
            UIController.Instance.scorePanel.gameObject.SetActive(true);
            UIController.Instance.inputPanel.SetActive(true);
        }

        UIController.Instance.scorePanel.UpdateTime(0);

        if (GameManager.Instance.curJoinedGame != null)
        {
            GameManager.Instance.curJoinedGame.state = GameState.PLAYING;
        }

        GameController.Instance.InCombat = true;
        StartCalculateAI();
    }

    /// <summary>
    /// The state is set to RESTART_ROUND first, so UpdateAllPlayerInfo calls arriving while this
    /// coroutine runs return early instead of starting a second one.
    /// </summary>
    IEnumerator EndRoundCoroutine()
    {
        GameManager.Instance.curJoinedGame.state = GameState.RESTART_ROUND;
        UIController.Instance.killMark.gameObject.SetActive(false);

        if (GameManager.Instance.curJoinedGame.roundWinner == FlagOwner.SWAT)
        {
            GameplaySoundManager.Instance.PlayWin(SoldierTeam.SWAT);
        }
        else
        {
            GameplaySoundManager.Instance.PlayWin(SoldierTeam.TERRORIST);
        }

        // Every hero stops firing. After an explosion, every active hero also dies.
        ResetAllPlayerAction(isC4Exploded);

        if (isC4Exploded)
        {
            ResetBoomSide();
        }

        UIController.Instance.ShowC4Mark(false);
        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.CAPTURE_THE_FLAG)
        {
            // Each flag zone is reset to its initial state before GameController's round-end
            // sequence runs.
            for (int i = 0; i < flagList.Count; i++)
            {
                flagList.Values.ToList()[i].ResetInfo();
            }
        }

        // Waits for GameController's round-end sequence. The following steps only run after it
        // finishes.
        yield return StartCoroutine(GameController.Instance.EndRound(isC4Exploded));

        //respawn team
        RespawnAllPlayers();
        StopCalculateAI();

        // In bomb mode the sites are reset again here, which also covers a round that ended by
        // defusal, where isC4Exploded is false.
        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOMB_DEFUSAL)
        {
            ResetBoomSide();
        }

        StopCoroutine(boomBeep);
        GameplaySoundManager.Instance.StopBomb();

        //gc collect
        System.GC.Collect();

        // Only after all the resets does the client tell the server it is ready for the next
        // round.
        GameManager.Instance.signalR.gameHub.ReadyForNewRound(GameManager.Instance.playerInfo.joinedGameName, GameManager.Instance.playerInfo.inGameId.ToString());
    }

    /// <summary>
    /// Hides the preparing text and shows the AFK kick dialog; the payload is not read.
    /// </summary>
    public void KickAfkPlayer(string data)
    {
        UIController.Instance.preparingText.gameObject.SetActive(false);
        UIController.Instance.gamePausePanel.ingameDialog.ShowDialog(MapLanguageMapping.Instance.dataLanguage.afkKickedMessage, DialogAction.KICKED_FROM_ROOM, true);
    }

    /// <summary>
    /// The local hero is "Player". In death match every other hero is "Enemy"; in team modes the
    /// tag depends on whether its team equals the local player's team.
    /// </summary>
    private void SetPlayerTag(HeroController playerCrtl)
    {
        if (!playerCrtl.isOtherPlayer)
        {
            playerCrtl.gameObject.tag = "Player";
        }
        else
        {
            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.DEATH_MATCH) //solo mod
            {
                playerCrtl.gameObject.tag = "Enemy";
            }
            else //team mode
            {
                if (playerCrtl.info.stateData.teamId != GameManager.Instance.playerInfo.stateData.teamId)
                {
                    playerCrtl.gameObject.tag = "Enemy";
                }
                else
                {
                    playerCrtl.gameObject.tag = "Friend";
                }
            }
        }
    }

    /// <summary>
    /// Bots never get "Player": in death match they are "Enemy", and in team modes they get "Enemy"
    /// or "Friend" by comparing teams.
    /// </summary>
    private void SetPlayerTag(AIController botCtrl)
    {
        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.DEATH_MATCH) //solo mod
        {
            botCtrl.gameObject.tag = "Enemy";
        }
        else //team mode
        {
            if (botCtrl.onlineBotInfo.stateData.teamId != GameManager.Instance.playerInfo.stateData.teamId)
            {
                botCtrl.gameObject.tag = "Enemy";
            }
            else
            {
                botCtrl.gameObject.tag = "Friend";
            }
        }
    }

    /// <summary>
    /// Check order: a finished game stops combat and shows game over, a restarting round is
    /// ignored, otherwise heroes then bots are refreshed, and END_ROUND finally starts the
    /// round-end coroutine.
    /// </summary>
    public void UpdateAllPlayerInfo(string data)
    {
        //post update
        if (GameManager.Instance.curJoinedGame.isOver)
        {
            ResetAllPlayerAction(false);

            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.DEATH_MATCH)
            {
                UIController.Instance.scorePanel.UpdateScoreDeathMatch(GameManager.Instance.playerInfo.statisticData.kill, GameManager.Instance.playerInfo.statisticData.dead);
            }
            else
            {
                UIController.Instance.scorePanel.UpdateScoreTeamMatch(GameManager.Instance.curJoinedGame.swatTeamPoint, GameManager.Instance.curJoinedGame.terroristTeamPoint);
            }

            UIController.Instance.inputPanel.SetActive(false);
            UIController.Instance.gamePausePanel.GameOver();
            return;
        }

        if (GameManager.Instance.curJoinedGame.state == GameState.RESTART_ROUND)
        {
            return;
        }

        // A snapshot of the keys is taken so the loop is unaffected if the dictionary changes
        // while heroes are updated.
        int[] playerIdList = playerCtrlList.Keys.ToArray();
        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.CAPTURE_THE_FLAG)
        {
            UIController.Instance.scorePanel.UpdateFlagPointBar(GameManager.Instance.curJoinedGame.swatFlagPoint, GameManager.Instance.curJoinedGame.terroristFlagPoint);
        }

        //update heros
        for (int i = 0; i < playerIdList.Length; i++)
        {
            if (playerCtrlList.ContainsKey(playerIdList[i]))
            {
                HeroController hero = playerCtrlList[playerIdList[i]];
                PlayerInfo heroInfo;
                // A remote hero missing from the server list is hidden. The local hero is never
                // hidden this way.
                GameManager.Instance.curJoinedGame.playerList.TryGetValue(playerIdList[i], out heroInfo);
                if (heroInfo != null)
                {
                    // Runs before the hero update, so a change of AI master switches every bot's
                    // control system first.
                    SyncAiMaster(heroInfo, hero);
                    if (playerIdList[i] == GameManager.Instance.playerInfo.inGameId)
                    {
                        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.DEATH_MATCH)
                        {
                            // The score panel's cached values hold kills and deaths in death
                            // match, so the panel is redrawn only when either differs.
                            if (heroInfo.statisticData.kill != UIController.Instance.scorePanel.cacheBlueTeamScore ||
                            heroInfo.statisticData.dead != UIController.Instance.scorePanel.cacheRedTeamScore)
                            {
                                UIController.Instance.scorePanel.UpdateScoreDeathMatch(heroInfo.statisticData.kill, heroInfo.statisticData.dead);
                            }
                        }
                        
                        // The kill difference is taken before SetValue overwrites the local stats.
                        // For example, 3 stored kills and 5 from the server give
                        // UpdateKillForSkill(2).
                        if (heroInfo.statisticData.kill > GameManager.Instance.playerInfo.statisticData.kill)
                        {
                            hero.UpdateKillForSkill(heroInfo.statisticData.kill - GameManager.Instance.playerInfo.statisticData.kill);
                        }

                        GameManager.Instance.playerInfo.statisticData.UpdateFrag(heroInfo.statisticData);
                        GameManager.Instance.playerInfo.statisticData.SetValue(heroInfo.statisticData);
                        hero.info.statisticData.SetValue(heroInfo.statisticData);
                    }
                    else
                    {
                        hero.UpdateInfo(heroInfo);
                    }
                }
                else if (playerIdList[i] != GameManager.Instance.playerInfo.inGameId)
                {
                    hero.gameObject.SetActive(false);
                }
            }
        }

        //update bot
        if (GameController.Instance.PlayerController.info.isAIMaster == false)
        {
            playerIdList = botCtrlList.Keys.ToArray();
            for (int i = 0; i < playerIdList.Length; i++)
            {
                AIController ai = botCtrlList[playerIdList[i]];
                PlayerInfo aiInfo;
                GameManager.Instance.curJoinedGame.playerList.TryGetValue(playerIdList[i], out aiInfo);
                if (aiInfo != null)
                {
                    ai.UpdateInfo(aiInfo);
                }
                else
                {
                    ai.gameObject.SetActive(false);
                }
            }
        }

        // This start happens once per round because the coroutine first switches the state to
        // RESTART_ROUND.
        if (GameManager.Instance.curJoinedGame.state == GameState.END_ROUND)
        {
            StartCoroutine(EndRoundCoroutine());
            return;
        }
    }

    /// <summary>
    /// Walks the server's player list. It restores each player's HP to its class maximum, clears
    /// isFired and copies position and input data into the matching hero or bot before respawning
    /// it.
    /// </summary>
    private void RespawnAllPlayers()
    {
        List<int> playerIdList = GameManager.Instance.curJoinedGame.playerList.Keys.ToList();
        for (int j = 0; j < playerIdList.Count; j++)
        {
            PlayerInfo playerInfo = GameManager.Instance.curJoinedGame.playerList[playerIdList[j]];
            playerInfo.stateData.Hp = playerInfo.classData.maxHp;
            playerInfo.inputData.isFired = false;

            HeroController playerCtrl;
            if (playerCtrlList.TryGetValue(playerIdList[j], out playerCtrl))
            {
                playerCtrl.info.SetPositionAndInputData(playerInfo);
                if (playerCtrl.gameObject.activeInHierarchy == false)
                {
                    playerCtrl.gameObject.SetActive(true);
                }
                
                //update boss status
                playerCtrl.info.statisticData.killInRow = 0;
                // The hero is marked dead before RespawnImmediately runs, and rejoins play through
                // that coroutine.
                playerCtrl.isDead = true;

                // In boss mode the boss HP bar and boss effect are removed, so the bosses of the
                // next round can be applied fresh.
                if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOSS)
                {
                    playerCtrl.hpDisplay.MaxHP = playerCtrl.info.classData.maxHp;
                    playerCtrl.SetBossEffect(false);
                }

                playerCtrl.info.stateData.SetRespawnPosition((GameMode)GameManager.Instance.curJoinedGame.mode);
                StartCoroutine(playerCtrl.RespawnImmediately());
            }
            else
            {
                AIController aiCtrl;
                if (botCtrlList.TryGetValue(playerIdList[j], out aiCtrl))
                {
                    aiCtrl.onlineBotInfo.SetPositionAndInputData(playerInfo);
                    if (aiCtrl.gameObject.activeInHierarchy == false)
                    {
                        aiCtrl.gameObject.SetActive(true);
                    }

                    StartCoroutine(aiCtrl.RespawnImmediately());
                }
            }
        }

        // The kill streak is also reset in the local player's stored statistics, not only on its
        // hero.
        GameManager.Instance.playerInfo.statisticData.killInRow = 0;
    }

    /// <summary>
    /// Only heroes are affected. Firing stops for all of them, and killAll also kills those whose
    /// GameObject is active.
    /// </summary>
    private void ResetAllPlayerAction(bool killAll)
    {
        List<int> playerIdList = playerCtrlList.Keys.ToList();
        for (int j = 0; j < playerIdList.Count; j++)
        {
            if (playerCtrlList.ContainsKey(playerIdList[j]))
            {
                if (playerCtrlList[playerIdList[j]].GunScript != null)
                {
                    playerCtrlList[playerIdList[j]].GunScript.StopFire();
                }
                if (killAll && playerCtrlList[playerIdList[j]].gameObject.activeSelf)
                {
                    playerCtrlList[playerIdList[j]].Die();
                }
            }
        }
    }

    /// <summary>
    /// Returns null for an id that has no hero.
    /// </summary>
    public Transform GetHeroTransformByID(int ID)
    {
        if (!playerCtrlList.ContainsKey(ID))
        {
            return null;
        }
        return playerCtrlList[ID].transform;
    }

    /// <summary>
    /// Returns the first hero, in dictionary order, whose isDead is false, or null when every hero
    /// is dead or there are none.
    /// </summary>
    public Transform GetRandomHeroAliveTransform()
    {
        Transform randomPlayerAlive = null;
        List<HeroController> playerCtrlArray = playerCtrlList.Values.ToList();
        for (int i = 0; i < playerCtrlArray.Count; i++)
        {
            if (!playerCtrlArray[i].isDead)
            {
                randomPlayerAlive = playerCtrlArray[i].transform;
                break;
            }
        }

        return randomPlayerAlive;
    }

    /// <summary>
    /// Returns null for an id that has no hero.
    /// </summary>
    public HeroController GetHeroControllerByID(int id)
    {
        if (!playerCtrlList.ContainsKey(id))
        {
            return null;
        }

        return playerCtrlList[id];
    }

    /// <summary>
    /// A hero with the id is destroyed and removed first. Otherwise a bot with the id is, and an
    /// unknown id does nothing.
    /// </summary>
    public void RemovePlayerCtrl(int inGameId)
    {
        if (playerCtrlList.ContainsKey(inGameId))
        {
            Destroy(playerCtrlList[inGameId].gameObject);
            playerCtrlList.Remove(inGameId);
        }
        else if(botCtrlList != null)
        {
            if (botCtrlList.ContainsKey(inGameId))
            {
                Destroy(botCtrlList[inGameId].gameObject);
                botCtrlList.Remove(inGameId);
            }
        }
    }

    /// <summary>
    /// Waits 2 seconds and plays a single beep sound.
    /// </summary>
    IEnumerator PlayBoomBeep()
    {
        yield return delaySoundBoom;
        GameplaySoundManager.Instance.PlayBomb(BOMB_PHASE_SOUND.BOMB_SIGNAL_BEEP);
    }

    /// <summary>
    /// Builds parallel lists of alive heroes and then alive bots, judged by HP above 0. It advances
    /// the saved index and wraps it. For example, with 3 alive and the index at 2, the index
    /// becomes 3, which wraps to 0.
    /// </summary>
    public Transform GetNextPlayerAlive()
    {
        List<Transform> playerLeftAlive = new List<Transform>();
        List<string> playerNameAlive = new List<string>();

        HeroController[] heroControllerList = playerCtrlList.Values.ToArray();
        for (int i = 0; i < heroControllerList.Length; i++)
        {
            if (heroControllerList[i].info.stateData.Hp > 0)
            {
                playerLeftAlive.Add(heroControllerList[i].transform);
                playerNameAlive.Add(heroControllerList[i].info.name);
            }
        }

        if (botCtrlList != null)
        {
            AIController[] aiControllerList = botCtrlList.Values.ToArray();
            for (int i = 0; i < aiControllerList.Length; i++)
            {
                if (aiControllerList[i].onlineBotInfo.stateData.Hp > 0)
                {
                    playerLeftAlive.Add(aiControllerList[i].transform);
                    playerNameAlive.Add(aiControllerList[i].onlineBotInfo.name);
                }
            }
        }

        currentCameraTarget++;
        if (currentCameraTarget >= playerLeftAlive.Count)
        {
            currentCameraTarget = 0;
        }

        // The name list is parallel to the transform list, so the spectated name always matches
        // the returned transform.
        UIController.Instance.ChangeSpecName(playerNameAlive[currentCameraTarget]);
        return playerLeftAlive[currentCameraTarget];
    }

    /// <summary>
    /// A disconnection only stops bot AI; the payload is ignored.
    /// </summary>
    public void Disconnect(string data)
    {
        StopCalculateAI();
    }

    /// <summary>
    /// Deactivates every bot and leaves combat. Update calls it on each frame while the connection
    /// is closed.
    /// </summary>
    public void StopCalculateAI()
    {
        if (botCtrlList == null)
        {
            return;
        }

        foreach (var ai in botCtrlList)
        {
            ai.Value.Deactivate();
        }

        GameController.Instance.InCombat = false;
    }

    /// <summary>
    /// Counterpart of StopCalculateAI: reactivates every bot and enters combat.
    /// </summary>
    public void StartCalculateAI()
    {
        if (botCtrlList == null)
        {
            return;
        }

        foreach (var ai in botCtrlList)
        {
            ai.Value.Activate();
        }

        GameController.Instance.InCombat = true;
    }

    /// <summary>
    /// Returns null for an id that has no bot.
    /// </summary>
    public AIController GetOnlineAIControllerById(int id)
    {
        if (botCtrlList.ContainsKey(id))
        {
            return botCtrlList[id];
        }

        return null;
    }

    /// <summary>
    /// The AI master runs bot AI locally; every other client drives bots from network data. The
    /// chosen system is applied to every bot.
    /// </summary>
    private void SwitchBotControllerSystem(bool isAiMaster)
    {
        BotControlSystem botControlSystem;
        if (isAiMaster)
        {
            botControlSystem = BotControlSystem.AI_SYSTEM;
        }
        else
        {
            botControlSystem = BotControlSystem.NETWORK_SYSTEM;
        }

        int[] botIds = botCtrlList.Keys.ToArray();
        for (int i = 0; i < botIds.Length; i++)
        {
            botCtrlList[botIds[i]].SwitchToControlSystem(botControlSystem);
        }
    }

    /// <summary>
    /// Nothing happens unless this client is AI master and has at least one bot. The accumulator
    /// keeps growing outside PLAYING, so the first PLAYING frame sends at once.
    /// </summary>
    private void SendBotInfo()
    {
        if (!GameController.Instance.PlayerController.info.isAIMaster)
        {
            return;
        }

        if (botCtrlList == null || botCtrlList.Count == 0)
        {
            return;
        }

        time += Time.deltaTime;
        if (time >= intervalTime && GameManager.Instance.curJoinedGame.state == GameState.PLAYING)
        {
            time = 0;
            StartCoroutine(IESendBotInfo());
        }

        // The liveness notice is independent of game state, but it is skipped when there are no
        // bots because of the early return above.
        if (GameController.Instance.PlayerController.info.isAIMaster)
        {
            notifyTime += Time.deltaTime;
            if (notifyTime > notifyAIMasterLiveInterval)
            {
                notifyTime = 0;
                GameManager.Instance.signalR.gameHub.NotifyAIMasterLive();
            }
        }
    }

    /// <summary>
    /// Runs after the next fixed step. It collects bots that changed state and are alive, clearing
    /// their flags, and sends the list even when it is empty.
    /// </summary>
    public IEnumerator IESendBotInfo()
    {
        yield return waitForFixedUpdate;
        int[] keyArr = botCtrlList.Keys.ToArray();
        List<string> botInfoList = new List<string>();
        for (int i = 0; i < keyArr.Length; i++)
        {
            AIController bot = botCtrlList[keyArr[i]];
            if (bot.isStateChanged && !bot.IsDead())
            {
                botInfoList.Add(bot.onlineBotInfo.SerializeInGame());
                bot.isStateChanged = false;
            }
        }
        GameManager.Instance.signalR.gameHub.SendBotInfo(botInfoList);
    }

    /// <summary>
    /// Copies the isBot and isAIMaster flags from the hub's bot info into the game's player list.
    /// It then builds every player once and sets each bot's control system from the local AI-master
    /// flag.
    /// </summary>
    private void SyncBotInfo(string data)
    {
        if (isSyncBotInfo)
        {
            return;
        }

        if (GameManager.Instance.signalR.gameHub.botInfoList != null && GameManager.Instance.signalR.gameHub.botInfoList.Count > 0)
        {
            //sync bot or control, play info with the server
            foreach (var bot in GameManager.Instance.signalR.gameHub.botInfoList)
            {
                PlayerInfo botPlayerInfo;
                GameManager.Instance.curJoinedGame.playerList.TryGetValue(bot.Key, out botPlayerInfo);
                if (botPlayerInfo != null)
                {
                    botPlayerInfo.isBot = bot.Value.isBot;
                    botPlayerInfo.isAIMaster = bot.Value.isAIMaster;
                }
            }
            // The guard is set only when bot info was present. An empty hub list leaves it false
            // so that a later call can still build the players.
            isSyncBotInfo = true;
            InitPlayers();
            SwitchBotControllerSystem(GameController.Instance.PlayerController.info.isAIMaster);
        }
    }

    /// <summary>
    /// Unlike SyncBotInfo this has no once-only guard. It refreshes the flags, then runs a full
    /// update, where SyncAiMaster applies any AI-master change.
    /// </summary>
    private void SyncBotInfoInGame(string data)
    {
        //sync bot or control, play info with the server
        foreach (var bot in GameManager.Instance.signalR.gameHub.botInfoList)
        {
            PlayerInfo botPlayerInfo;
            GameManager.Instance.curJoinedGame.playerList.TryGetValue(bot.Key, out botPlayerInfo);
            if (botPlayerInfo != null)
            {
                botPlayerInfo.isBot = bot.Value.isBot;
                botPlayerInfo.isAIMaster = bot.Value.isAIMaster;
            }
        }

        UpdateAllPlayerInfo(string.Empty);
    }

    /// <summary>
    /// isBot is always copied. The control system switches only for the local hero, and only when
    /// the AI-master flag differs from the stored one, because the comparison runs before the new
    /// value is stored.
    /// </summary>
    private void SyncAiMaster(PlayerInfo heroInfo, HeroController playerCtrl)
    {
        playerCtrl.info.isBot = heroInfo.isBot;
        if (playerCtrl.info.inGameId == GameManager.Instance.playerInfo.inGameId && playerCtrl.info.isAIMaster != heroInfo.isAIMaster)
        {
            SwitchBotControllerSystem(heroInfo.isAIMaster);
        }
        playerCtrl.info.isAIMaster = heroInfo.isAIMaster;
    }
}
