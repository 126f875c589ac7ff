/*
 * Holds a single shared in-match hub that sets up pools, tracking and cached waits in Awake, then
 * turns UI button calls into actions on the local HeroController. It gates those actions by
 * tutorial step and stun state. It also picks respawn points from the spawn graphs and formats the
 * ammo label. For offline missions it reads HeroStats through GetCurrentValueForType and checks
 * each sub-mission's target and limits, which the MissionProgress panel reuses. Most branches
 * depend on GameManager.playMode, so OFFLINE, ONLINE and ZOMBIE can reach different controllers.
 * OnDestroy saves or leaves the room according to the same mode.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public Bullet bulletPrefab;
    public BulletHoaCai bulletHoaCaiPrefab;
    public BulletRocket bulletRocketPrefab;
    public Rigidbody2D smokePrefab;
    public Rigidbody2D flashbangPrefab;
    public Grenade grenadePrefab;
    public TextEffect damageTextPrefab;
    public SmokeTrailFake smokeTrailPrefab;
    public GameObject c4Prefab;

    public ParticleEmitter explosionS;
    public ParticleEmitter bulletSparkes;
    public ParticleEmitter bulletWaterImpact;
    public ParticleEmitter bulletWaterImpactRipple;
    public ParticleEmitter flashbangSparks;
    public ParticleEmitter burnEffect;

    public LayerMask bulletCollisionLayerMask;
    public LayerMask playerGroundCheckLayerMask;
    public LayerMask explosionAffectLayer;

    private HeroController playerCtrl;

    private CameraController camScript;

    /// <summary>
    /// Both waits are built once in Awake and reused by every EndRound run, so no new
    /// WaitForSeconds object is allocated per round.
    /// </summary>
    private WaitForSeconds EndRoundWaitTime;
    private WaitForSeconds C4ExplosionTime;
    /// <summary>
    /// Reused by SetTextAmmoInfo so the ammo label can be rebuilt without creating a new builder on
    /// each ammo change.
    /// </summary>
    StringBuilder ammoStr;

    //pool
    public ObjectPooling<Grenade> grenadePool;
    /// <summary>
    /// Each pool is created in Awake with a fixed starting size, so these are null until Awake has
    /// run on the live instance.
    /// </summary>
    public ObjectPooling<Bullet> bulletPool;
    public ObjectPooling<Rigidbody2D> smokePool;
    public ObjectPooling<Rigidbody2D> flashbangPool;
    public ObjectPooling<BulletHoaCai> bulletHoaCaiPool;
    public ObjectPooling<BulletRocket> bulletRocketPool;
    public ObjectPooling<TextEffect> damageTextPool;
    public ObjectPooling<SmokeTrailFake> bulletTrailPool;

    // init spawn points
    public Graph TerroristTeamRespawnPoints;
    public Graph SwatTeamRespawnPoints;
    public Graph deathmatchRespawnPoints;
    public Graph artifactPoints;
    public Graph flagPoints;

    public HeroClass[] heros;
    public Gun[] commonGuns;
    public Gun[] bladeAndSword;
    public Sprite[] rocketLevel;
    public GameObject bossEffectPrefab;

    /// <summary>
    /// Set by the first GameController to wake; any later copy removes itself in Awake, so this
    /// keeps pointing at the first one.
    /// </summary>
    public static GameController Instance { get; set; }

    /// <summary>
    /// battle handle [C4Controller]
    /// </summary>
    [HideInInspector]
    public C4Controller c4Controller;

    /// <summary>
    /// Created on first read, so callers never get null even before any stat has been recorded.
    /// </summary>
    public HeroStats HeroStats
    {
        get
        {
            if (heroStats == null)
            {
                heroStats = new HeroStats();
            }
            return heroStats;
        }
    }

    public int CurrentWinInRow
    {
        get
        {
            return HeroStats.RoundWinInRow;
        }
    }

    public HeroController PlayerController
    {
        get
        {
            return playerCtrl;
        }
        set
        {
            playerCtrl = value;
        }
    }

    public CameraController cameraController
    {
        get
        {
            return camScript;
        }
    }


    [HideInInspector]
    public Transform playerTrans;

    public Transform playerTransform
    {
        get
        {
            return playerTrans;
        }
    }
    [HideInInspector]
    public bool InCombat = false;//player in battle

    HeroStats heroStats;

    #region offlineMode   
    public OfflineModeController offlineController;
    #endregion

    #region onlineMode	
    public OnlineModeController onlineController;
    #endregion

    #region zombieMode	
    public ZombieModeController zombieModeController;
    #endregion

    /// <summary>
    /// The singleton check runs first so a duplicate removes itself and returns before it can
    /// reinit pools or log a second screen view.
    /// </summary>
    protected void Awake()
    {

        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
            return;
        }

        ProfileManager.Init("YOUR_PROFILE_ID", "YOUR_PROFILE_KEY");
        DataLoader.LoadData();

        // Only the screen label changes per mode; offline adds the offline sub-mode ahead of the
        // scene name.
        switch (GameManager.playMode)
        {
            case PlayMode.OFFLINE:
                TrackingManager.TrackScreen("[OFFLINE MODE]" + GameManager.offlineMode + " " + SceneManager.GetActiveScene().name);
                break;
            case PlayMode.ONLINE:
                TrackingManager.TrackScreen("[ONLINE MODE]" + SceneManager.GetActiveScene().name);
                break;
            case PlayMode.ZOMBIE:
                TrackingManager.TrackScreen("[ZOMBIE MODE]" + SceneManager.GetActiveScene().name);
                break;
        }

        // Caches the CameraController on the main camera; cameraController and InRangeSound read
        // this reference.
        camScript = Camera.main.GetComponent<CameraController>();

        //init pool size
        grenadePool = new ObjectPooling<Grenade>(4);
        bulletPool = new ObjectPooling<Bullet>(12);
        smokePool = new ObjectPooling<Rigidbody2D>(4);
        flashbangPool = new ObjectPooling<Rigidbody2D>(4);
        bulletHoaCaiPool = new ObjectPooling<BulletHoaCai>(8);
        bulletRocketPool = new ObjectPooling<BulletRocket>(4);
        damageTextPool = new ObjectPooling<TextEffect>(12);
        bulletTrailPool = new ObjectPooling<SmokeTrailFake>(4);
        EndRoundWaitTime = new WaitForSeconds(3.0f);
        C4ExplosionTime = new WaitForSeconds(3.0f);
        ammoStr = new System.Text.StringBuilder();
    }

    void Start()
    {
        // Starts the offline score panel at 0 to 0, and skips this when no UIController exists.
        if (GameManager.playMode == PlayMode.OFFLINE)
        {
            if (UIController.Instance != null)
            {
                UIController.Instance.scorePanel.UpdateScoreTeamMatch(0, 0);
            }
        }
    }

    void Update()
    {
        // Offline, Escape pauses only during combat, outside the tutorial and when controls are
        // not being repositioned. In other modes it first closes an open chat panel, and only
        // pauses if chat was not showing.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (GameManager.playMode == PlayMode.OFFLINE)
            {
                if (Instance.InCombat && GameManager.offlineMode != OfflineMode.TUTORIAL && !UIController.Instance.IsInEditControllerPosition)
                {
                    UIController.Instance.gamePausePanel.Pause();
                }
            }
            else
            {
                if (UIController.Instance.chatPanel != null && UIController.Instance.chatPanel.chatPanel.activeInHierarchy)
                {
                    UIController.Instance.chatPanel.chatPanel.SetActive(false);
                }
                else
                {
                    UIController.Instance.gamePausePanel.Pause();
                }
            }
        }

        // Runs every frame in ONLINE and ZOMBIE modes, so the connection status dialog is
        // refreshed continuously rather than on events.
        if (GameManager.playMode == PlayMode.ONLINE || GameManager.playMode == PlayMode.ZOMBIE)
        {
            UIController.Instance.gamePausePanel.ingameDialog.ShowConnectionStatusDialog();
        }
    }

    void OnDestroy()
    {
        // Time.timeScale is global in Unity, so it is put back to 1 here so a pause left active
        // does not freeze the next scene.
        Time.timeScale = 1;
        if (GameManager.playMode == PlayMode.OFFLINE)
        {
            if (GameManager.offlineMode == OfflineMode.MISSION)
            {
                DataCache.NeedRefresh();
                ProfileManager.userProfile.inviteFriendBonus.Set(false);
                ProfileManager.SaveAll();

                // Grenade usage is sent only when at least one was thrown and the equipped grenade
                // is not NONE.
                if (Instance.HeroStats.TotalGrenadeUsed > 0)
                {
                    GrenadeType grenade = (GrenadeType)GameManager.Instance.signalR.dataCache.SOLDIER.equipped_grenade;
                    if (grenade != GrenadeType.NONE)
                    {
                        GameManager.Instance.signalR.achievementHub.SaveGrenade(grenade, Instance.HeroStats.TotalGrenadeUsed);
                    }
                }
            }
        }
        else
        {
            // Non-offline sessions mark cached data stale and rejoin the pre-lobby, if the manager
            // and its SignalR link still exist.
            DataCache.NeedRefresh();
            if (GameManager.Instance != null && GameManager.Instance.signalR != null)
            {
                GameManager.Instance.signalR.roomHub.JoinPreLobby();
            }
        }

        // Forces a full garbage collection as the match scene is torn down.
        GC.Collect();
    }

    /// <summary>
    /// Coroutine run at round end. With waitForC4Explosion it first waits the 3 second C4 delay,
    /// then updates the score, UI and input panel, and holds 3 more seconds. A caller that yields
    /// on it waits 6 seconds in the C4 case, otherwise 3.
    /// </summary>
    public IEnumerator EndRound(bool waitForC4Explosion)
    {
        if (waitForC4Explosion)
        {
            yield return C4ExplosionTime;
        }

        // The score panel takes the SWAT points first and the terrorist points second.
        UIController.Instance.scorePanel.UpdateScoreTeamMatch(GameManager.Instance.curJoinedGame.swatTeamPoint, GameManager.Instance.curJoinedGame.terroristTeamPoint);

        //Update flag bar
        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.CAPTURE_THE_FLAG)
        {
            UIController.Instance.scorePanel.ResetFlagBar();
        }
        UIController.Instance.gamePausePanel.EndRound();
        UIController.Instance.inputPanel.SetActive(false);

        yield return EndRoundWaitTime;
    }

    /// <summary>
    /// player Jump (tutorial)
    /// </summary>
    public void PlayerJump()
    {
        // Steps 7 and above ignore jump input entirely, and the tutorial step is not advanced.
        if (UIController.Instance.step >= 7)
        {
            return;
        }

        // The tutorial moves on once per step; IsNextStepCalled stops repeated presses from
        // skipping several steps.
        if (!UIController.Instance.IsNextStepCalled)
        {
            UIController.Instance.CallNextStepTutorial();
        }

        // A stunned hero still advances the tutorial step above but does not jump.
        if (!playerCtrl.isStuned)
            playerCtrl.Jump();
    }

    /// <summary>
    /// player shoot
    /// </summary>
    public void PlayerShoot()
    {
        //don't use shoot button at step shoot enemy
        if (UIController.Instance.step == 7)
        {
            // Step 7 blocks the shoot button; this check uses equality, so other steps still pass,
            // unlike the >= 7 check in PlayerJump.
            return;
        }

        //hide auto tut 8 hor doing sother tut8
        if (UIController.Instance.step == 8)
        {
            // On step 8 the hint is hidden and the step advanced here; the IsNextStepCalled check
            // below may then advance it again.
            UIController.Instance.tut8.SetActive(false);
            UIController.Instance.CallNextStepTutorial();
        }

        if (!UIController.Instance.IsNextStepCalled)
        {
            UIController.Instance.CallNextStepTutorial();
        }

        if (!playerCtrl.isStuned)
            playerCtrl.GunScript.StartFire();
    }

    /// <summary>
    /// player Stop shoot
    /// </summary>
    public void PlayerStopShoot()
    {
        // Not gated by tutorial step or stun, so firing can always be stopped once started.
        playerCtrl.GunScript.StopFire();
    }

    /// <summary>
    /// player Throw nade
    /// </summary>
    public void PlayerThrowNade()
    {
        if (UIController.Instance.step >= 7)
        {
            return;
        }

        if (!playerCtrl.isStuned)
        {
            if (!UIController.Instance.IsNextStepCalled)
            {
                UIController.Instance.CallNextStepTutorial();
            }

            // EXPLOSIVE is the default for cases not matched below, such as ZOMBIE or offline
            // non-mission modes. ONLINE takes the type from the player's input data, and an
            // offline mission takes the equipped grenade.
            GrenadeType grenade = GrenadeType.EXPLOSIVE;
            if (GameManager.playMode == PlayMode.ONLINE)
            {
                grenade = (GrenadeType)GameManager.Instance.playerInfo.inputData.grenadeType;
            }
            else if (GameManager.offlineMode == OfflineMode.MISSION)
            {
                grenade = (GrenadeType)GameManager.Instance.signalR.dataCache.SOLDIER.equipped_grenade;
            }

            // The type is stored on the hand animation control before ThrowNade is called, so the
            // throw has the chosen type already set.
            playerCtrl.HandAnimationEventControl.type = grenade;
            if (playerCtrl.IsRightHandCanPlayingAnimation)
            {
                // When the hand is free and no grenade is equipped, the grenade button is hidden
                // and nothing is thrown.
                if (grenade != GrenadeType.NONE)
                {
                    playerCtrl.ThrowNade();
                }
                else
                {
                    UIController.Instance.buttonNade.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// player switch weapon
    /// </summary>
    public void PlayerSwitchWeapon()
    {
        if (UIController.Instance.step >= 7)
        {
            return;
        }

        if (!playerCtrl.isStuned)
        {
            if (!UIController.Instance.IsNextStepCalled)
            {
                UIController.Instance.CallNextStepTutorial();
            }

            playerCtrl.SwitchWeapon();
        }
    }

    /// <summary>
    /// player drop C4
    /// </summary>
    public void PlayerDropC4()
    {
        // Not gated by tutorial step, only by stun.
        if (!playerCtrl.isStuned)
            playerCtrl.DropC4();
    }

    /// <summary>
    /// player reload
    /// </summary>
    public void PlayerReload()
    {
        if (UIController.Instance.step >= 7)
        {
            return;
        }

        if (!playerCtrl.isStuned)
        {
            if (!UIController.Instance.IsNextStepCalled)
            {
                UIController.Instance.CallNextStepTutorial();
            }

            playerCtrl.Reload();
        }
    }

    /// <summary>
    /// player use skill
    /// </summary>
    public void PlayerUseSkill()
    {
        if (!playerCtrl.isStuned)
            playerCtrl.UseSkill();
    }

    /// <summary>
    /// random(team-deathmatch) || deathmatch position for respawn
    /// </summary>
    /// <param name="team"></param>
    /// <returns></returns>
    public Vector3 GetRespawnPoint(int team)
    {
        Vector3 result = Vector3.zero;
        // Only DEATH_MATCH and TEAM_DEATH_MATCH choose a node; any other mode returns the origin.
        // An empty node list makes Random.Range(0, 0) return 0, and indexing then throws.
        switch (ChooseMapData.ModeName)
        {
            case GameMode.DEATH_MATCH:
                List<Node> respawnPoints = Instance.deathmatchRespawnPoints.nodeList;
                result = respawnPoints[UnityEngine.Random.Range(0, respawnPoints.Count)].position;
                break;
            case GameMode.TEAM_DEATH_MATCH:
                List<Node> nodeList = null;

                // Team 1 selects the SWAT list; every other team number, including 0, falls
                // through to the terrorist list.
                if (team == 1)
                {
                    nodeList = Instance.SwatTeamRespawnPoints.nodeList;
                }
                else
                {
                    nodeList = Instance.TerroristTeamRespawnPoints.nodeList;
                }

                result = nodeList[UnityEngine.Random.Range(0, nodeList.Count)].position;
                break;
        }
        // z is forced to 0 so the point lies on the 2D gameplay plane whatever the node's stored
        // depth.
        result.z = 0;
        return result;
    }

    /// <summary>
    /// Returns an index, not a position, so every client can look up the same node. Empty lists
    /// give 0. A team that is neither SWAT nor TERRORIST
    /// leaves nodeList null, and Count then throws.
    /// </summary>
    public int GetRespawnPointId(int gameMode, int team)
    {
        int result = 0;
        switch ((GameMode)gameMode)
        {
            case GameMode.DEATH_MATCH:
                List<Node> respawnPoints = Instance.deathmatchRespawnPoints.nodeList;
                if (respawnPoints.Count > 0)
                {
                    // Random.Range with int bounds excludes the maximum, so with 5 nodes the
                    // result is 0 to 4.
                    result = UnityEngine.Random.Range(0, respawnPoints.Count);
                }
                break;
            case GameMode.TEAM_DEATH_MATCH:
            // BOSS and CAPTURE_THE_FLAG use the same per-team lists as team deathmatch.
            case GameMode.BOSS:
            case GameMode.CAPTURE_THE_FLAG:
                List<Node> nodeList = null;

                if (team == (int)TeamID.SWAT)
                {
                    nodeList = Instance.SwatTeamRespawnPoints.nodeList;
                }
                else if (team == (int)TeamID.TERRORIST)
                {
                    nodeList = Instance.TerroristTeamRespawnPoints.nodeList;
                }

                if (nodeList.Count > 0)
                {
                    result = UnityEngine.Random.Range(0, nodeList.Count);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Set Text/Value ammo
    /// </summary>
    /// <param name="ammoInClip"></param>
    /// <param name="ammo"></param>
    public void SetTextAmmoInfo(int ammoInClip, int ammo)
    {
        // Setting Length to 0 clears the reused builder; for 12 in clip and 90 in reserve the
        // label becomes "12/90".
        ammoStr.Length = 0;
        ammoStr.Append(ammoInClip);
        ammoStr.Append("/");
        ammoStr.Append(ammo);
    
       UIController.Instance.ammoCount.text = ammoStr.ToString();
    }

    /// <summary>
    /// Check object in range sound(distance with player)
    /// </summary>
    /// <param name="otherPosition"></param>
    /// <returns></returns>
    public bool InRangeSound(Vector3 otherPosition)
    {
        if (Instance.cameraController.Target == null)
        {
            return false;
        }

        // Compares squared distance against 36, a 6 unit radius, without a square root. An offset
        // of (3, 4) gives 25 and is in range; (6, 0) gives 36 and is not.
        return (otherPosition - Instance.cameraController.Target.position).sqrMagnitude < 36;
    }


    /// <summary>
    /// Offline always returns the local player and ignores id; online and zombie look the id up in
    /// their mode controller.
    /// </summary>
    public HeroController GetHeroController(int id)
    {
        switch (GameManager.playMode)
        {
            case PlayMode.OFFLINE:
                return this.PlayerController;
            case PlayMode.ONLINE:
                return this.onlineController.GetHeroControllerByID(id);
            case PlayMode.ZOMBIE:
                return this.zombieModeController.GetHeroControllerByID(id);
            default: return null;
        }
    }

    /// <summary>
    /// AI controllers are only looked up in ONLINE mode; every other mode returns null.
    /// </summary>
    public AIController GetAIController(int id)
    {
        switch (GameManager.playMode)
        {
            case PlayMode.OFFLINE:
                return null;
            case PlayMode.ONLINE:
                return this.onlineController.GetOnlineAIControllerById(id);
            case PlayMode.ZOMBIE:
                return null;
            default: return null;
        }
    }

    /// <summary>
    /// Stats are recorded only in an offline mission; in any other mode these calls do nothing.
    /// </summary>
    public void SetStats(MissionType type, int value)
    {
        if (GameManager.offlineMode == OfflineMode.MISSION && GameManager.playMode == PlayMode.OFFLINE && HeroStats != null)
        {
            HeroStats.SetStats(type, value);
        }
    }

    public void SetStats(MissionType type, bool value)
    {
        if (GameManager.offlineMode == OfflineMode.MISSION && GameManager.playMode == PlayMode.OFFLINE && HeroStats != null)
        {
            HeroStats.SetStats(type, value);
        }
    }

    /// <summary>
    /// Returns one flag per sub-mission in list order, passing the loop index as the requirement id
    /// so requirement i matches sub-mission i.
    /// </summary>
    public bool[] CalculateMissionProgress()
    {
        bool[] result = new bool[MissionData.missionController.missionInfo.sub_mission.Count];

        for (int i = 0; i < MissionData.missionController.missionInfo.sub_mission.Count; i++)
        {
            MissionType type = (MissionType)MissionData.missionController.missionInfo.sub_mission[i].type;

            result[i] = CheckSubMission(type, i);
        }

        return result;
    }
    /// <summary>
    /// Uses the requirement for the current MissionData.difficulty. DEATH works as a ceiling: with
    /// a target of 3, two deaths pass and three fail. Every other type passes once the current
    /// value reaches the target. In both cases all limits must pass too.
    /// </summary>
    public bool CheckSubMission(MissionType t, int requirementID)
    {
        bool returnValue = true;
        bool isMissionGood = false;
        Requirement req = MissionData.missionController.GetMissionRequirements(requirementID, MissionData.difficulty);

        if (t == MissionType.DEATH)
        {
            if (GetCurrentValueForType(t) < req.value)
            {
                isMissionGood = true;
            }
        }
        else if (GetCurrentValueForType(t) >= (req.value))
        {
            isMissionGood = true;
        }

        return isMissionGood && CheckRequirementLimit(req.limit) == returnValue;
    }

    /// <summary>
    /// Maps a mission type to its counter; any type not listed returns 0.
    /// </summary>
    public int GetCurrentValueForType(MissionType type)
    {
        int value = 0;
        switch (type)
        {
            case MissionType.KILL:
                value = HeroStats.kill;
                break;
            case MissionType.DEATH:
                value = HeroStats.Dead;
                break;
            case MissionType.HEAD_SHOT:
                value = HeroStats.headShot;
                break;
            // KILL_BY_GUN reads the total kill count, the same as KILL, not a gun-only count.
            case MissionType.KILL_BY_GUN:
                value = HeroStats.kill;
                break;
            case MissionType.KILL_BY_KNIFE:
                value = HeroStats.knifeKill;
                break;
            case MissionType.KILL_BY_GRENADE:
                value = HeroStats.grenadeKill;
                break;
            case MissionType.TOTAL_DAMAGE_GUN:
                value = HeroStats.TotalDamageGunGivenToEnemy;
                break;
            case MissionType.TOTAL_DAMAGE_KNIFE:
                value = HeroStats.TotalDamageKnifeGivenToEnemy;
                break;
            case MissionType.TOTAL_DAMAGE_GRENADE:
                value = HeroStats.TotalDamageGrenadeGivenToEnemy;
                break;
            case MissionType.USE_GRENADE_EXPLOSIVE:
                value = HeroStats.NumberGrenadeUsed;
                break;
            case MissionType.USE_GRENADE_SMOKE:
                value = HeroStats.NumberSmokeUsed;
                break;
            case MissionType.USE_GRENADE_FLASHBANG:
                value = HeroStats.NumberFlashbangUsed;
                break;
            case MissionType.WIN_MATCH:
                // A won match counts as 1, so a WIN_MATCH target of 1 is met exactly when WinGame
                // is true.
                value = HeroStats.WinGame ? 1 : 0;
                break;
            case MissionType.WIN_ROUND:
                // Round wins come from the offline controller, not from HeroStats, so this needs
                // offlineController to be assigned.
                value = offlineController.PlayerRoundWin;
                break;
            case MissionType.WIN_IN_A_ROW:
                value = HeroStats.RoundWinInRow;
                break;
            case MissionType.HEAL_HP:
                value = HeroStats.TotalSelfHealing;
                break;
            case MissionType.TOTAL_DAMAGE:
                value = HeroStats.TotalDamageGivenToEnemy;
                break;
            case MissionType.KILL_MEDIC:
                value = HeroStats.KillMedic;
                break;
            case MissionType.KILL_COMMANDO:
                value = HeroStats.KillComando;
                break;
            case MissionType.KILL_TANK:
                value = HeroStats.KillTank;
                break;
            case MissionType.KILL_ASSASSIN:
                value = HeroStats.KillAssassin;
                break;
        }
        return value;
    }

    /// <summary>
    /// An empty limit list always passes. With several limits every one of them must pass.
    /// A TIME limit always passes here.
    /// </summary>
    public bool CheckRequirementLimit(List<Limit> limitList)
    {
        if (limitList.Count == 0)
            return true;

        // Each limit overwrites returnValue, and the loop returns false at the first limit that
        // fails, so reaching the end means all passed.
        bool returnValue = false;
        for (int i = 0; i < limitList.Count; i++)
        {
            // A limit type not matched below keeps the previous limit's result; when it is the
            // first limit that is false, and the check fails.
            MissionLimit limitType = (MissionLimit)limitList[i].limit_type;
            switch (limitType)
            {
                case MissionLimit.TIME:
                    returnValue = true;
                    break;
                case MissionLimit.SOLDIER_CLASS:
                    returnValue = (int)PlayerController.info.agentInfo.className == limitList[i].limit_value;
                    break;
                case MissionLimit.GUN:
                    returnValue = PlayerController.PrimaryGunScript.gunID == limitList[i].limit_value;
                    break;
                // SWORD compares against the primary gun id, the same slot as GUN; PISTOL uses the
                // secondary slot.
                case MissionLimit.SWORD:
                    returnValue = PlayerController.PrimaryGunScript.gunID == limitList[i].limit_value;
                    break;
                case MissionLimit.PISTOL:
                    returnValue = PlayerController.SecondaryGunScript.gunID == limitList[i].limit_value;
                    break;
            }
            if (!returnValue)
                return false;
        }
        return returnValue;
    }
}
