/*
 * Runs the client side of the zombie mode. Awake turns the component off when the game is in any
 * other play mode. Otherwise it sets up the pools and dictionaries and subscribes handlers to
 * EventManager action types. Start builds a hero object for every player and a zombie object for
 * every zombie held in the zombie hub's controller data. Most handlers get an id or a JSON string,
 * look the entry up in the hub's player, zombie or item dictionaries, and then create, update,
 * hide or pool the local objects stored under the same ids. The local player's aiMaster flag
 * decides whether zombies run on local AI and are sent to the server, or follow network updates.
 * Each frame, Update also checks ping and may kick the local player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Scene component that owns the local hero, zombie, rip marker and item objects, each keyed by the
/// id the zombie hub uses for it.
/// </summary>
public class ZombieModeController : MonoBehaviour {
    public ZombieModePoolController poolController;
    public Transform needProtectWall;
    public ParticleSystem wallFire;
    public Graph PlayerSpawnPoint;
    public Graph ZombieSpawnPoint;
    /// <summary>
    /// Default zombie movement and attack tuning values; since they are public fields, the
    /// Inspector can override them per scene.
    /// </summary>
    public float ZOMBIE_DEFAULT_MOVE_FORCE = 20f, ZOMBIE_DEFAULT_MAX_SPEED = 3f, ZOMBIE_DEFAULT_JUMP_FORCE = 280f, ZOMBIE_DEFAULT_ATTACK_COOLDOWN_TIME = 1f;
    /// <summary>
    /// Hero controllers keyed by player id, including the local player's own hero; InitPlayers
    /// fills it from the hub snapshot and OtherPlayerJoinGame adds late joiners.
    /// </summary>
    public Dictionary<int, HeroController> playerCtrlList;
    /// <summary>
    /// Rip markers keyed by player id; OtherRevived reads a revived player's entry for the respawn
    /// position, and leaving the game returns the entry to the pool.
    /// </summary>
    public Dictionary<int, RIP> ripList;
    /// <summary>
    /// PickItem reads itemType and id from this object instead of its data argument, so it must
    /// already describe the picked item when ON_PICK_ZOMBIE_ITEM fires.
    /// </summary>
    public ZombieItem zombieItem;
    /// <summary>
    /// RemoveDeadZombie ignores its data argument and reads the zombie id, killer id, weapon and
    /// body part from here, so this must be filled before RECEIVE_ZOMBIE_DEAD fires.
    /// </summary>
    public DeadZombieInfo deadZombieInfo;

    /// <summary>
    /// Live zombie controllers keyed by zombie id; its Count is what the UI shows as the zombie
    /// number.
    /// </summary>
    private Dictionary<int, ZombieController> zombieCtrlList;
    /// <summary>
    /// Pooled artifact objects for items on the ground, keyed by item id.
    /// </summary>
    private Dictionary<int, ArtifactController> itemCtrlList;
    /// <summary>
    /// Seconds since the last successful zombie upload; only SendZombieToServer and
    /// SwitchZombieControllerSystem reset it.
    /// </summary>
    private float zombieUpdateTime;
    /// <summary>
    /// Minimum gap between zombie uploads; at 0.05 seconds this allows at most about twenty sends
    /// per second.
    /// </summary>
    private float intervalTime = 0.05f;
    /// <summary>
    /// Set once the ping check kicks the local player, so the kick sequence runs a single time.
    /// </summary>
    private bool isKicked;

    /// <summary>
    /// TryGetValue leaves ctrl null for an unknown id, so callers get null rather than an
    /// exception.
    /// </summary>
    public ZombieController GetZombieControllerById (int id) {
        ZombieController ctrl;
        zombieCtrlList.TryGetValue(id, out ctrl);
        return ctrl;
    }

    /// <summary>
    /// Returns null for ids with no hero instead of letting the indexer throw.
    /// </summary>
    public HeroController GetHeroControllerByID (int id) {
        if (!playerCtrlList.ContainsKey(id))
            return null;
        return playerCtrlList[id];
    }

    /// <summary>
    /// Does nothing on a null or empty list. The keys are copied to an array first, so the loop
    /// never enumerates the live key collection while zombies are deactivated.
    /// </summary>
    public void StopAllZombieAction() {
        if (zombieCtrlList == null || zombieCtrlList.Count == 0)
            return;
        int[] ids = zombieCtrlList.Keys.ToArray();
        for (int i = 0; i < ids.Length; i++)
            zombieCtrlList[ids[i]].Deactivate();
    }

    /// <summary>
    /// Setting enabled to false in Awake keeps Unity from calling Start and Update, so no players,
    /// zombies or network traffic are set up outside zombie mode.
    /// </summary>
    void Awake () {
        if (GameManager.playMode != PlayMode.ZOMBIE) {
            enabled = false;
            return;
        }
        // Pools must exist before any spawn, because Start and the handlers draw zombies, rips and
        // artifacts from them.
        poolController.InitPools();
        ripList = new Dictionary<int, RIP>();
        playerCtrlList = new Dictionary<int, HeroController>();
        zombieCtrlList = new Dictionary<int, ZombieController>();
        itemCtrlList = new Dictionary<int, ArtifactController>();
        ripList = new Dictionary<int, RIP>();
        zombieItem = new ZombieItem();
        deadZombieInfo = new DeadZombieInfo();
        // Registering in Awake means the handlers are in place before Start announces readiness to
        // the hub, so events that follow can find them.
        InitEventListeners();
	}

    /// <summary>
    /// Builds twelve identical zombies with fixed stats and makes a new local player info the AI
    /// master, so they spawn under the AI system. spawnLocationID is i % 6, so ids 0 to 11 use
    /// spawn nodes 0,1,2,3,4,5,0,1,2,3,4,5.
    /// </summary>
    void InitZombieForTest() {
        GameManager.Instance.zombiePlayerInfo = new ZombiePlayer(1);
        GameManager.Instance.zombiePlayerInfo.state.aiMaster = true;
        for (int i = 0; i < 12; i++) {
            var zombie_info = new ZombieEnemy();
            zombie_info.zombieStat = new ZOMBIE_STAT();
            zombie_info.zombieStat.damage = 2;
            zombie_info.zombieStat.hp = 40;
            zombie_info.zombieStat.zombie_id = 0;
            zombie_info.zombieStat.attack_speed = 1;
            zombie_info.zombieStat.move_speed = 1;
            zombie_info.zombieStat.target = 1;
            zombie_info.hp = zombie_info.zombieStat.hp;
            zombie_info.isFacingRight = false;
            zombie_info.spawnLocationID = i % 6;
            zombie_info.zombie_type = zombie_info.zombieStat.zombie_id;
            zombie_info.id = i;
            zombie_info.targetPriority = zombie_info.zombieStat.target;
            SpawnNewZombie(zombie_info);
        }
    }

    /// <summary>
    /// Players are built before zombies on purpose: InitPlayerController copies the local player's
    /// info, with its aiMaster flag, into GameManager, and SpawnNewZombie reads that flag to choose
    /// AI or network control.
    /// </summary>
    void Start () {
        InitPlayers();
        InitZombieList();
        UIZombieController.Instance.ShowControl(true);

        // While the hub is still in INIT, the preparing screen replaces the controls that were
        // shown just above.
        if (GameManager.Instance.signalR.zombieHub.controller.GameState == ZombieGameState.INIT) {
            UIZombieController.Instance.ShowPreparing(true);
            UIZombieController.Instance.ShowControl(false);
        }
        GameController.Instance.InCombat = true;
        // Readiness is reported only after the local objects and UI exist, so server replies can
        // be applied to them.
        GameManager.Instance.signalR.zombieHub.ReadyGame();

        // A player who enters after the match has ended goes straight to the end screen with the
        // stored result.
        if (GameManager.Instance.signalR.zombieHub.controller.GameState == ZombieGameState.GAME_OVER) {
            UIZombieController.Instance.SetContentEnd(GameManager.Instance.signalR.zombieHub.controller.endGameResult);
        }

    }

    void Update () {
        // Runs before the kick check and keeps running after a kick, but it returns early unless
        // this client is the AI master.
        SendZombieToServer();
        if (!isKicked)
        {            
            GameManager.Instance.signalR.servicesHub.CheckPing();
            UIZombieController.Instance.ShowPing(GameManager.Instance.signalR.servicesHub.latency);
            // isKicked is set first, so this branch runs once. Then the client leaves the game,
            // stops sound, shows the slow-connection dialog and resets the services hub's ping
            // state.
            if (GameManager.Instance.signalR.servicesHub.ShouldKick())
            {
                isKicked = true;
                GameHubSplitter.LeaveGame();
                ZombieSoundManager.Instance.StopAllSound();
                UIZombieController.Instance.zombieDialog.ShowDialog(MapLanguageMapping.Instance.dataLanguage.slowKickedMessage, DialogAction.KICKED_FROM_ROOM, true);
                GameManager.Instance.signalR.servicesHub.Reset();
            }
        }
        // Each hero's status controller has no update loop of its own here, so it is ticked with
        // the frame's deltaTime.
        if (playerCtrlList != null) {
            foreach (KeyValuePair<int, HeroController> ctrl in playerCtrlList) {
                if (ctrl.Value.statusController != null) {
                    ctrl.Value.statusController.Update(Time.deltaTime);
                }
            }
        }
    }

    void OnDestroy () {
        // Clears the hub controller's cached match data when this scene object goes away; skipped
        // when GameManager or its zombie hub is already gone.
        if (GameManager.Instance != null && GameManager.Instance.signalR.zombieHub != null) {
            GameManager.Instance.signalR.zombieHub.controller.ClearData();
        }
    }

    /// <summary>
    /// Maps each action type to its handler. Every handler takes the event's string payload, which
    /// is an id, a JSON list or pair, or a response code.
    /// </summary>
    void InitEventListeners () {
        EventManager.Instance.AddListener(ActionType.RECEIVE_BRIEF_DATA_ZOMBIE_PLAYER, UpdateAllPlayerInfo);
        EventManager.Instance.AddListener(ActionType.ON_OTHER_PLAYER_JOIN_ZOMBIE_GAME, OtherPlayerJoinGame);
        EventManager.Instance.AddListener(ActionType.ON_OTHER_PLAYER_LEAVE_ZOMBIE_GAME, OtherPlayerLeaveGame);        
        EventManager.Instance.AddListener(ActionType.RECEIVE_PLAYER_SELF_KILL, OtherSelfKill);
        EventManager.Instance.AddListener(ActionType.RECEIVE_PLAYER_REVIVED, OtherRevived);
        EventManager.Instance.AddListener(ActionType.RECEIVE_AFK_ZOMBIE_PLAYER, KickAfkPlayer);
        EventManager.Instance.AddListener(ActionType.RECEIVE_ZOMBIE_SPAWNED, SpawnZombie);
        EventManager.Instance.AddListener(ActionType.RECEIVE_ZOMBIE_DEAD, RemoveDeadZombie, false);
        EventManager.Instance.AddListener(ActionType.RECEIVE_BRIEF_DATA_ZOMBIE, UpdateAllZombieInfo);
        EventManager.Instance.AddListener(ActionType.RECEIVE_NEW_ZOMBIE_WAVE, ReceiveNewZombieWave);
        EventManager.Instance.AddListener(ActionType.RECEIVE_ZOMBIE_ATTACK_PLAYER, ZombieAttackPlayer);
        EventManager.Instance.AddListener(ActionType.RECEIVE_ZOMBIE_SELF_KILL, ZombieSelfKill, false);
        EventManager.Instance.AddListener(ActionType.ON_SYNC_WALL_HP, SyncWallHp);
        EventManager.Instance.AddListener(ActionType.ON_SYNC_GAME_STATE, SyncGameState);
        EventManager.Instance.AddListener(ActionType.SYNC_ZOMBIE_MONEY, SyncPlayerMoney);
        EventManager.Instance.AddListener(ActionType.GET_MIDDLE_ZOMBIE_GAME_RESULT, GetMiddleGameResult);
        EventManager.Instance.AddListener(ActionType.RECEIVE_END_ZOMBIE_GAME_RESULT, GetEndGameResult);        
        EventManager.Instance.AddListener(ActionType.ON_ZOMBIE_ITEM_ADDED, AddItem);
        EventManager.Instance.AddListener(ActionType.ON_ZOMBIE_ITEM_REMOVED, RemoveItem);
        EventManager.Instance.AddListener(ActionType.ON_PICK_ZOMBIE_ITEM, PickItem);
        EventManager.Instance.AddListener(ActionType.ON_ZOMBIE_ITEM_EXPIRED, RemoveExpiredItems);
        EventManager.Instance.AddListener(ActionType.ON_BUY_AMMO, BuyAmmo);
        EventManager.Instance.AddListener(ActionType.ON_BUY_RESPAWN, BuyRespawn);
    }        

    /// <summary>
    /// data is a zombie id; int.Parse throws on text that is not a number. An unknown id only
    /// refreshes the zombie count.
    /// </summary>
    void ZombieSelfKill(string data) {
        int ctrlID = int.Parse(data);
        ZombieController ctrl;
        zombieCtrlList.TryGetValue(ctrlID, out ctrl);
        if (ctrl != null) {
            ctrl.Die();
            zombieCtrlList.Remove(ctrlID);
        }        
        UIZombieController.Instance.ShowZombieNumber(zombieCtrlList.Count);
    }

    /// <summary>
    /// Works for any id: the hero is destroyed if present, and the rip marker, if any, is hidden
    /// and handed back to its pool.
    /// </summary>
    void OtherPlayerLeaveGame(string data) {
        int id = int.Parse(data);
        if (playerCtrlList.ContainsKey(id)) {
            Destroy(playerCtrlList[id].gameObject);
            playerCtrlList.Remove(id);
        }
        // Remove rip if dead
        if (ripList.ContainsKey(id)) {
            ripList[id].gameObject.SetActive(false);
            poolController.ripReturnPool(ripList[id]);
            ripList.Remove(id);
        }
    }

    /// <summary>
    /// Only ids already in the hub's playerList get a hero. The prefab is chosen by casting
    /// soldierClass to an index into GameController's heros array, and Dictionary.Add throws if the
    /// id already has a hero.
    /// </summary>
    void OtherPlayerJoinGame(string data) {
        int id = int.Parse(data);
        ZombiePlayer playerInfo;
        GameManager.Instance.signalR.zombieHub.controller.playerList.TryGetValue(id, out playerInfo);
        if (playerInfo != null) {
            HeroController playerCtrl = Instantiate(GameController.Instance.heros[(int)playerInfo.soldier.soldierClass].swatPrefab, Vector3.up * 10f, Quaternion.identity) as HeroController;
            playerCtrl.isOtherPlayer = true;
            playerCtrlList.Add(playerInfo.playerID, playerCtrl);
            playerCtrl.zombiePlayerInfo = new ZombiePlayer(playerInfo);
            playerCtrl.nameDisplay.text = playerCtrl.zombiePlayerInfo.soldier.name;
            playerCtrl.zombiePlayerInfo.state.SetRespawnPosition();
            // A living joiner is placed at the position saved in its state; a dead one stays
            // hidden until a revive or state update turns it back on.
            if (playerCtrl.zombiePlayerInfo.state.hp > 0) {
                playerCtrl.transform.position = playerCtrl.zombiePlayerInfo.state.Position();
            } else {
                playerCtrl.gameObject.SetActive(false);
            }
            playerCtrl.gameObject.tag = "Friend";
        }
    }

    /// <summary>
    /// When the killer's id has no hero on this client, ctrl.transform.right, a direction vector,
    /// is passed as the damage position.
    /// </summary>
    void RemoveDeadZombie(string data) {
        ZombieController ctrl;
        zombieCtrlList.TryGetValue(deadZombieInfo.zombieID, out ctrl);
        if (ctrl != null) {
            Vector3 dmgDealerPos;
            HeroController dmgDealerCtrl;
            playerCtrlList.TryGetValue(deadZombieInfo.damageDealerID, out dmgDealerCtrl);
            if (dmgDealerCtrl != null) {
                dmgDealerPos = dmgDealerCtrl.transform.position;
            } else {
                dmgDealerPos = ctrl.transform.right;
            }
            // The stored weapon and body part numbers are cast to their enums so the zombie can
            // pick a death reaction.
            ctrl.SetDieByWeaponType(dmgDealerPos, (WeaponType)deadZombieInfo.lastDamagedWeaponId, deadZombieInfo.damageDealerID, (BodyPart)deadZombieInfo.lastShotPart);
            zombieCtrlList.Remove(deadZombieInfo.zombieID);
        } else {
        }        
        UIZombieController.Instance.ShowZombieNumber(zombieCtrlList.Count);
    }

    /// <summary>
    /// data is a JSON array of item ids; for example "[3,7]" calls RemoveItem("3") and then
    /// RemoveItem("7").
    /// </summary>
    void RemoveExpiredItems (string data) {
        List<int> itemIds = JsonConvert.DeserializeObject<List<int>>(data);
        for (int i = 0; i < itemIds.Count; i++) {
            RemoveItem(itemIds[i].ToString());
        }
    }

    /// <summary>
    /// An id with no artifact is ignored; otherwise the artifact goes back to the pool and leaves
    /// the dictionary, so later removals of the same id do nothing.
    /// </summary>
    void RemoveItem(string data) {
        int itemId = int.Parse(data);
        ArtifactController artifact;
        itemCtrlList.TryGetValue(itemId, out artifact);
        if (artifact != null) {
            poolController.SaveBackPool(artifact);
            itemCtrlList.Remove(itemId);
        }
        return;
    }

    void PickItem(string data) {
        // An ammo box adds 2 to the current gun and a med kit restores 100 hp. Gold only redraws
        // the dollar total already in the data cache. Any other type just removes the item.
        switch ((ZombieItemType)zombieItem.itemType) {
            case ZombieItemType.AMMO_BOX:
            GameController.Instance.PlayerController.gunScript.AddAmmo(2);
            break;

            case ZombieItemType.GOLD:
            UIZombieController.Instance.ShowGoldNumber(GameManager.Instance.signalR.dataCache.PLAYER.dollar);
            break;

            case ZombieItemType.MED_KIT:
            GameController.Instance.PlayerController.RegenHpFromAidKit(100);
            break;
        }
        RemoveItem(zombieItem.id.ToString());
    }

    /// <summary>
    /// The item must already be in the hub's itemList; the artifact is taken from the pool by item
    /// type. Dictionary.Add throws if the id already has an artifact.
    /// </summary>
    void AddItem(string data) {
        ZombieItem item;
        int itemId = int.Parse(data);
        GameManager.Instance.signalR.zombieHub.controller.itemList.TryGetValue(itemId, out item);
        if (item != null) {
            ArtifactController artifact = poolController.InstantiateArtifact(item.itemType);
            artifact.SetZombieItemInfo(item);
            artifact.Appear(true);
            itemCtrlList.Add(itemId, artifact);
        }
    }

    /// <summary>
    /// data is turned into a ResponseCode. PLAYER_NULL and unknown codes change nothing;
    /// NOT_ENOUGH_DOLLAR only shows the warning.
    /// </summary>
    void BuyAmmo(string data) {
        ResponseCode responseCode = ServiceResponse.convertToCode(data);
        switch (responseCode) {
            case ResponseCode.SUCCESS:
            UIZombieController.Instance.ShowGoldNumber(GameManager.Instance.signalR.dataCache.PLAYER.dollar);
            // A gunID of 10000 or more sends the ammo to the secondary gun: 10003 adds 1 to
            // SecondaryGunScript, while 502 adds 1 to gunScript.
            if (GameController.Instance.PlayerController.gunScript.gunID >= 10000)
                GameController.Instance.PlayerController.SecondaryGunScript.AddAmmo(1);
            else
                GameController.Instance.PlayerController.gunScript.AddAmmo(1);
            TrackingManager.TrackEvent(TrackingManager.AMMO_ZOMBIE, TrackingManager.AMMO_ZOMBIE_BUY, 1);
            break;
            
            case ResponseCode.NOT_ENOUGH_DOLLAR:
            UIZombieController.Instance.NotEnoughGold();
            break;

            case ResponseCode.PLAYER_NULL:
            default:
            break;
        }
    }

    /// <summary>
    /// On SUCCESS the local hero respawns at once and the dollar total is redrawn before the
    /// respawn panel is told the purchase worked.
    /// </summary>
    void BuyRespawn(string data) {
        ResponseCode responseCode = ServiceResponse.convertToCode(data);
        switch (responseCode) {
            case ResponseCode.SUCCESS:
            GameController.Instance.PlayerController.Respawn(string.Empty);
            UIZombieController.Instance.ShowGoldNumber(GameManager.Instance.signalR.dataCache.PLAYER.dollar);
            RespawnNow.Instance.BuyRespawnSuccess();
            TrackingManager.TrackEvent(TrackingManager.RESPAWN_ZOMBIE, TrackingManager.RESPAWN_ZOMBIE_BUY, 1);
            break;

            case ResponseCode.NOT_ENOUGH_DOLLAR:
            UIZombieController.Instance.NotEnoughGold();
            break;

            case ResponseCode.PLAYER_NULL:
            default:
            break;
        }
    }

    void GetEndGameResult(string data) {
    }

    /// <summary>
    /// data is a JSON list of per-player results, shown on the pause screen.
    /// </summary>
    void GetMiddleGameResult(string data) {
        List<ZombiePlayerMiddleGameResult> result = JsonConvert.DeserializeObject<List<ZombiePlayerMiddleGameResult>>(data);
        UIZombieController.Instance.SetContentPause(result);
    }

    /// <summary>
    /// data is a JSON KeyValuePair with Key as the zombie id and Value as the player id; for
    /// example, zombie 5 hitting player 2 applies zombie 5's stat damage to player 2's hero. The
    /// hit is ignored if either side has no local object.
    /// </summary>
    void ZombieAttackPlayer (string data) {
        KeyValuePair<int, int> kv = JsonConvert.DeserializeObject<KeyValuePair<int, int>>(data);

        ZombieController ctrl;
        zombieCtrlList.TryGetValue(kv.Key, out ctrl);
        if (ctrl != null) {            
            HeroController playerCtrl = GameController.Instance.GetHeroController(kv.Value);
            if (playerCtrl != null) {
                // The attacker id is recorded before the damage, so a death caused by this hit can
                // be credited to this zombie.
                playerCtrl.zombiePlayerInfo.state.lastDamDealerZombieId = kv.Key;
                playerCtrl.GetDamageByZombie(ctrl.zombieInfo.zombieStat.damage, ctrl.transform.position, (ZombieSkill)ctrl.zombieInfo.zombieStat.skill); 
            }                      
        }
    }

    void UpdateAllPlayerInfo(string data) {
        // Keys are copied so the loop works on a fixed list. Ids missing from the hub's playerList
        // are skipped.
        int[] ids = playerCtrlList.Keys.ToArray();
        for (int i = 0; i < ids.Length; i++) {
            HeroController playerCtrl = playerCtrlList[ids[i]];
            ZombiePlayer info;
            GameManager.Instance.signalR.zombieHub.controller.playerList.TryGetValue(ids[i], out info);
            if (info == null) {
                continue;
            }
            if (ids[i] == GameManager.Instance.zombiePlayerInfo.playerID) {
                // The kill delta is taken before the statistics are overwritten; for example, a
                // hub count of 7 against a local 5 gives UpdateKillForSkill(2). Reversing these
                // steps would always give a delta of zero.
                if (info.statistic.kill > GameManager.Instance.zombiePlayerInfo.statistic.kill) {
                    playerCtrl.UpdateKillForSkill(info.statistic.kill - GameManager.Instance.zombiePlayerInfo.statistic.kill);
                }                
                GameManager.Instance.zombiePlayerInfo.statistic.UpdateFrag(info.statistic);               
                GameManager.Instance.zombiePlayerInfo.statistic.SetValue(info.statistic);                              
                // A change of AI master moves every zombie between local AI and network control,
                // and both copies of the flag are kept in step.
                if (GameManager.Instance.zombiePlayerInfo.state.aiMaster != info.state.aiMaster) {
                    GameManager.Instance.zombiePlayerInfo.state.aiMaster = info.state.aiMaster;
                    playerCtrl.zombiePlayerInfo.state.aiMaster = info.state.aiMaster;
                    SwitchZombieControllerSystem(GameManager.Instance.zombiePlayerInfo.state.aiMaster);
                }  
                playerCtrl.zombiePlayerInfo.statistic.SetValue(info.statistic);              
            }
            else {
                // Remote heroes follow their ready flag, but a hidden hero comes back only if its
                // hp is above zero, so dead players stay hidden.
                playerCtrl.UpdateZombiePlayer(info);
                if (info.state.isReady && !playerCtrl.gameObject.activeInHierarchy && playerCtrl.zombiePlayerInfo.state.hp > 0) {
                    playerCtrl.gameObject.SetActive(true);
                }
                else if (!info.state.isReady && playerCtrl.gameObject.activeInHierarchy) {
                    playerCtrl.gameObject.SetActive(false);
                }                
            }            
        }
    }

    void UpdateAllZombieInfo(string data) {
        // The AI master produces the zombie data, so it never overwrites its own zombies with
        // server snapshots.
        if (GameManager.Instance.zombiePlayerInfo.state.aiMaster) {
            return;
        }
        int[] ids = zombieCtrlList.Keys.ToArray();
        for (int i = 0; i < ids.Length; i++) {
            ZombieController ctrl = zombieCtrlList[ids[i]];
            ZombieEnemy info;
            GameManager.Instance.signalR.zombieHub.controller.zombieList.TryGetValue(ids[i], out info);
            if (info != null) {
                ctrl.UpdateZombieInfo(info);
            }
        }
    }

    void SyncGameState(string data) {        
        // Reacts to the state held by the hub controller, not to data. INIT and
        // PREPARING_FOR_NEW_WAVE change nothing here.
        switch (GameManager.Instance.signalR.zombieHub.controller.GameState) {
            case ZombieGameState.INIT:
            break;
            case ZombieGameState.PREPARING_FOR_NEW_WAVE:
            break;
            case ZombieGameState.PLAYING:
            UIZombieController.Instance.StopWaitAndPlaying();
            UIZombieController.Instance.ShowPreparing(false);
            // Controls come back only for a living local player; a dead one keeps the respawn UI.
            if (!GameController.Instance.PlayerController.isDead) {
                UIZombieController.Instance.ShowControl(true);
            }
            break;
            case ZombieGameState.WAIT_PLAYER_SPAWN:
            UIZombieController.Instance.StartWaitPlayerRespawn();
            break;
            case ZombieGameState.GAME_OVER:
            RespawnNow.Instance.respawn.SetActive(false);            
            // At game over, a wall with hp left ends the wait screens normally; a wall at zero or
            // below plays the burn effect instead.
            if (GameManager.Instance.signalR.zombieHub.controller.wallHp > 0) {
                UIZombieController.Instance.StopWaitAndEndGame();
            } else {
                WallEffectController.Instance.BurnWall();                
            }
            break;
        }
    }

    void SyncWallHp(string data) {
        // data is the wall's current hp as an integer string.
        UIZombieController.Instance.ShowHealth(int.Parse(data));
    }

    void ReceiveNewZombieWave(string data) {
        // The dog spawn counter restarts at each new wave before the wave number is shown.
        ZombieSoundManager.Instance.countDogSpawn = 0;
        UIZombieController.Instance.ShowWaveNumber(int.Parse(data));        
    }

    /// <summary>
    /// Spawns from the hub's zombieList entry for the id. The count is refreshed even when the id
    /// is unknown or already spawned.
    /// </summary>
    void SpawnZombie(string data) {
        int ctrlID = int.Parse(data);        
        ZombieEnemy info;
        GameManager.Instance.signalR.zombieHub.controller.zombieList.TryGetValue(ctrlID, out info);
        if (info != null) {
            SpawnNewZombie(info);
        }
        UIZombieController.Instance.ShowZombieNumber(zombieCtrlList.Count);
    }

    /// <summary>
    /// Redraws both currencies from the data cache and ignores data.
    /// </summary>
    public void SyncPlayerMoney(string data) {
        UIZombieController.Instance.ShowGoldNumber(GameManager.Instance.signalR.dataCache.PLAYER.dollar);
        UIZombieController.Instance.ShowSilverNumber(GameManager.Instance.signalR.dataCache.PLAYER.coin);
    }

    /// <summary>
    /// killMethod is set before Die so the death is handled as a self kill.
    /// </summary>
    public void OtherSelfKill(string data) {
        HeroController player = GameController.Instance.GetHeroController(int.Parse(data));
        player.killMethod = KillMethod.SELF;
        player.Die();
    }

    /// <summary>
    /// data is a JSON list of revived player ids. Each id is expected to have a rip entry, because
    /// its position becomes the respawn point. maxReviveTime is divided by 1000, so 5000 gives a
    /// revive time of 5 seconds.
    /// </summary>
    public void OtherRevived(string data) {
        List<int> ids = JsonConvert.DeserializeObject<List<int>>(data);
        for (int i = 0; i < ids.Count; i++) {                        
            if (ids[i] == GameController.Instance.PlayerController.zombiePlayerInfo.playerID) {                
                UIZombieController.Instance.ShowControl(true);
                GameManager.Instance.zombiePlayerInfo.state.SetRespawnPosition(ripList[ids[i]].transform.position);
                GameController.Instance.PlayerController.gameObject.SetActive(true);
                GameController.Instance.PlayerController.Respawn(string.Empty);
                RespawnNow.Instance.respawn.SetActive(false);
                GameManager.Instance.zombiePlayerInfo.reviveTime = GameManager.Instance.signalR.zombieHub.controller.maxReviveTime / 1000f;
                HeroController playerCtrl = GameController.Instance.GetHeroController(ids[i]);
                if (playerCtrl != null) {
                    playerCtrl.zombiePlayerInfo.reviveTime = GameManager.Instance.signalR.zombieHub.controller.maxReviveTime / 1000f;
                }
            }
            else {                
                HeroController playerCtrl = GameController.Instance.GetHeroController(ids[i]);
                if (playerCtrl != null) {
                    playerCtrl.gameObject.SetActive(true);
                    playerCtrl.zombiePlayerInfo.state.SetRespawnPosition(ripList[ids[i]].transform.position);                    
                    playerCtrl.zombiePlayerInfo.reviveTime = GameManager.Instance.signalR.zombieHub.controller.maxReviveTime / 1000f;
                    // For remote players the hub's own hp is reset to the soldier's max before the
                    // respawn coroutine starts.
                    GameManager.Instance.signalR.zombieHub.controller.playerList[ids[i]].state.hp = playerCtrl.zombiePlayerInfo.soldier.maxHp;
                    playerCtrl.StartCoroutine(playerCtrl.IERespawn());
                }
            }
        }
    }

    public void KickAfkPlayer(string data) {
        List<int> ids = JsonConvert.DeserializeObject<List<int>>(data);
        // Kicks apply only while the game is PLAYING. If the local id is in the list, the client
        // leaves and the loop stops, so ids after it are not removed; every other id is handled
        // like a normal leave.
        if (GameManager.Instance.signalR.zombieHub.controller.GameState == ZombieGameState.PLAYING) {
            for (int i = 0; i < ids.Count; i++) {
                if (ids[i] == GameController.Instance.PlayerController.zombiePlayerInfo.playerID) {
                    GameHubSplitter.LeaveGame();
                    ZombieSoundManager.Instance.StopAllSound();
                    UIZombieController.Instance.zombieDialog.ShowDialog(MapLanguageMapping.Instance.dataLanguage.afkKickedMessage, DialogAction.KICKED_FROM_ROOM, true);
                    GameManager.Instance.signalR.servicesHub.Reset();
                    break;
                } else {
                    OtherPlayerLeaveGame(ids[i].ToString());
                }
            }
        }
    }

    /// <summary>
    /// Only the AI master sends. With a 0.02 second frame the timer reads 0.02, 0.04 and then 0.06,
    /// so the third frame sends. When SetZombieData returns false the timer keeps its value and the
    /// send is retried on the next frame.
    /// </summary>
    void SendZombieToServer () {
        if (!GameManager.Instance.zombiePlayerInfo.state.aiMaster) {
            return;
        }
        zombieUpdateTime += Time.deltaTime;
        if (zombieUpdateTime >= intervalTime) {
            if (GameManager.Instance.signalR.zombieHub.controller.SetZombieData(zombieCtrlList)) {
                GameManager.Instance.signalR.zombieHub.SendZombieList();
                zombieUpdateTime = 0;
            }
        }
    }

    /// <summary>
    /// Gaining master status resets the timer, so the first upload waits a full interval. Every
    /// zombie is switched, using a copied key array.
    /// </summary>
    void SwitchZombieControllerSystem (bool isAiMaster) {
        BotControlSystem system;
        if (isAiMaster) {
            system = BotControlSystem.AI_SYSTEM;
            zombieUpdateTime = 0;
        } else {
            system = BotControlSystem.NETWORK_SYSTEM;
        }
        int[] ids = zombieCtrlList.Keys.ToArray();
        for (int i = 0; i < ids.Length; i++) {
            zombieCtrlList[ids[i]].SwitchToControlSystem(system);
        }
    }

    /// <summary>
    /// Rebuilds zombies from the hub snapshot; a null list just shows a count of zero.
    /// </summary>
    void InitZombieList () {
        if (GameManager.Instance.signalR.zombieHub.controller.zombieList != null) {
            Dictionary<int, ZombieEnemy> zombieList = GameManager.Instance.signalR.zombieHub.controller.zombieList;
            int[] ids = zombieList.Keys.ToArray();
            for (int i = 0; i < ids.Length; i++) {
                SpawnNewZombie(zombieList[ids[i]]);
            }
        }
        UIZombieController.Instance.ShowZombieNumber(zombieCtrlList.Count);
    }

    /// <summary>
    /// Ids that already have a controller are skipped, so repeated spawn events are harmless.
    /// spawnLocationID indexes ZombieSpawnPoint.nodeList, and the controller is added to the list
    /// only after Init.
    /// </summary>
    void SpawnNewZombie (ZombieEnemy zombieInfo) {
        if (zombieCtrlList.ContainsKey(zombieInfo.id)) {
            return;
        }
        ZombieController bug = poolController.InstantiateNewZombie(zombieInfo.zombie_type);
        bug.gameObject.SetActive(true);
        Vector3 pos = ZombieSpawnPoint.nodeList[zombieInfo.spawnLocationID].position;
        if (GameManager.Instance.zombiePlayerInfo.state.aiMaster) {
            bug.Init(BotControlSystem.AI_SYSTEM, zombieInfo, pos);
        } else {
            bug.Init(BotControlSystem.NETWORK_SYSTEM, zombieInfo, pos);
        }
        if (ZombieSoundManager.Instance != null)
            ZombieSoundManager.Instance.PlaySoundBreath(bug.zombieInfo.zombie_type);
        zombieCtrlList.Add(zombieInfo.id, bug);
    }    
    
    /// <summary>
    /// Each hero starts hidden at (0,10,0) until InitPlayerController places it. Null entries are
    /// skipped. An exception is logged and reported along with the serialized player list; heroes
    /// created before the exception stay in playerCtrlList.
    /// </summary>
    void InitPlayers () {
        Vector3 pos = new Vector3(0, 10, 0);
        HeroController playerCtrl;
        Dictionary<int, ZombiePlayer> playerList = GameManager.Instance.signalR.zombieHub.controller.playerList;
        try {
            if (playerList == null) {
                return;
            }
            List<int> ids = playerList.Keys.ToList();
            for (int i = 0; i < ids.Count; i++) {
                if (playerList[ids[i]] != null) {
                    playerCtrl = Instantiate(GameController.Instance.heros[(int) playerList[ids[i]].soldier.soldierClass].swatPrefab, Vector3.up * 10f, Quaternion.identity) as HeroController;
                    playerCtrl.transform.position = pos;                    
                    playerCtrl.gameObject.SetActive(false);
                    playerCtrlList.Add(ids[i], playerCtrl);
                    InitPlayerController(playerCtrl, playerList[ids[i]]);
                }            
            }                        
        } catch (System.Exception e) {            
            Debug.Log(e.Message);
            GameManager.Instance.signalR.gameHub.ReportError("InitPlayers", JsonConvert.SerializeObject(playerList), e.ToString());
        }
    }

    void InitPlayerController (HeroController playerCtrl, ZombiePlayer playerInfo) {
        // The hero gets its own copy of the hub info, and facing left flips the puppet.
        playerCtrl.zombiePlayerInfo = new ZombiePlayer(playerInfo);
        if (!playerCtrl.zombiePlayerInfo.input.isFacingRight) {
            playerCtrl.PuppetGlobalControl.flip = true;
        }
        // A mid-game joiner sees other players where they are: living ones at their saved
        // position, dead ones as a rip marker with the hero hidden. Everyone else starts at the
        // spawn node given by respawnPointId.
        if (GameManager.Instance.isJoinedMiddleGame && playerInfo.playerID != GameManager.Instance.signalR.dataCache.PLAYER.Id) {
            if (playerCtrl.zombiePlayerInfo.state.hp > 0) {
                playerCtrl.transform.position = playerCtrl.zombiePlayerInfo.state.Position();
                playerCtrl.gameObject.SetActive(true);
            } else {
                //Spawn RIP
                RIP rip = GameController.Instance.zombieModeController.poolController.InstantiateRIP();
                rip.SetDeadPlayerInfo(playerCtrl.zombiePlayerInfo);
                rip.ShowInPossition(playerCtrl.zombiePlayerInfo.state.Position(), playerCtrl.zombiePlayerInfo.playerID, false);
                playerCtrl.gameObject.SetActive(false);
            }            
        }
        else {
            Vector3 respawnPos = GameController.Instance.zombieModeController.PlayerSpawnPoint.nodeList[playerCtrl.zombiePlayerInfo.state.respawnPointId].position;
            playerCtrl.transform.position = respawnPos;
            playerCtrl.gameObject.SetActive(true);
        }
        playerCtrl.nameDisplay.text = playerCtrl.zombiePlayerInfo.soldier.name;

        // The local player's hero becomes GameController's PlayerController and player transform,
        // its info is copied into GameManager, and zombie control is set from its aiMaster flag.
        if (playerInfo.playerID == GameManager.Instance.signalR.dataCache.PLAYER.Id){
            playerCtrl.isOtherPlayer = false;
            GameController.Instance.playerTrans = playerCtrl.transform;
            GameController.Instance.PlayerController = playerCtrl;
            GameManager.Instance.zombiePlayerInfo = new ZombiePlayer(playerInfo);
            SwitchZombieControllerSystem(GameManager.Instance.zombiePlayerInfo.state.aiMaster);            
        } else {
            playerCtrl.isOtherPlayer = true;
            // For remote players the ready flag has the last word on visibility, in both
            // directions.
            if (playerInfo.state.isReady && !playerCtrl.gameObject.activeInHierarchy) {
                playerCtrl.gameObject.SetActive(true);
            } else if (!playerInfo.state.isReady) {
                playerCtrl.gameObject.SetActive(false);
            }
        }        
        // Remote heroes are tagged Friend and the local hero Player.
        playerCtrl.gameObject.tag = playerCtrl.isOtherPlayer ? "Friend" : "Player";
    }
}
