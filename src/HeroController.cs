/*
 * Runs one soldier character in a 2D shooter across offline, online and zombie play modes, both
 * for the local player and for copies of other players driven by network snapshots
 * (isOtherPlayer). The local hero reads CnInputManager axes, moves its Rigidbody2D in FixedUpdate,
 * and in LateUpdate writes position and input into the mode's player record, which SendClientInfo
 * copies into GameManager's record and sends through GameHubSplitter. Remote copies get their
 * state from UpdateInfo or UpdateZombiePlayer and are moved by NetworkPlayerInputController toward
 * dest. Damage methods apply armor and weapon debuffs through StatusController and end in one of
 * the Die overloads, which ragdoll the body, update UI, camera and kill feed. IERespawn,
 * RespawnImmediately, ClearForReborn and ResetAttribute bring the hero back with full HP and ammo.
 */
using CnControls;
using Newtonsoft.Json;
using System.Collections;
using System.Text;
using UnityEngine;

public class HeroController : ExtendBehaviour2D
{
    /// <summary>
    /// Leg animation, cross-faded between the "Run", "Idle" and "Jump" clips by Update, Jump and
    /// the BlowUp trigger.
    /// </summary>
    public Animation lowerBodyAnimation;
    /// <summary>
    /// Arm animation that plays "ReloadFake", "ThrowNade" and "Blade"; while it is playing,
    /// SwitchWeapon refuses to switch and StartBlade refuses to swing.
    /// </summary>
    public Animation righHandAnimation;
    public Transform rightHand;
    public Transform leftHand;
    /// <summary>
    /// Parent the knife is moved to when it is not in the hand, on death or when switching away
    /// from it.
    /// </summary>
    public Transform bladeParentBackpack;
    /// <summary>
    /// Parent of a knife while it is held; ResetBladePosition sets its local position to zero and
    /// its z rotation to 120 degrees.
    /// </summary>
    public Transform bladeHandOnAnimation;
    /// <summary>
    /// Played while the ground linecast hits a collider tagged "Water", stopped when it hits
    /// anything else or when the hero jumps or dies.
    /// </summary>
    public ParticleSystem inWaterEffect;
    public TextMesh nameDisplay;
    public HpDisplay hpDisplay;
    /// <summary>
    /// Legacy emitter whose emit flag is on only while HP regeneration runs or a medic or aid-kit
    /// heal is being shown.
    /// </summary>
    public ParticleEmitter hpRegenEffect;
    public ParticleEmitter bulletTrash;
    public ParticleEmitter bloodHit;
    /// <summary>
    /// Emits while a class skill is active; PowerUpSkill turns it on and PowerDownSkill and the Die
    /// overload with a ragdoll push turn it off.
    /// </summary>
    public ParticleEmitter fury;
    public ParticleSystem critEffect;
    public ParticleSystem critCollis;
    public ParticleSystem stunEffect;
    public ParticleSystem stunCollis;
    public ParticleSystem slowEffect;
    public ParticleSystem poisonEffect;
    public ParticleSystem burnEffect;
    public ParticleSystem breakAmourEffect;
    public ParticleSystem breakAmourCollis;
    public GameObject C4IndicatorPrefab;
    /// <summary>
    /// Player record for offline and online play; members pick it or zombiePlayerInfo by checking
    /// GameManager.playMode.
    /// </summary>
    public PlayerInfo info;
    /// <summary>
    /// Player record used in zombie mode in place of info.
    /// </summary>
    public ZombiePlayer zombiePlayerInfo;
    /// <summary>
    /// True for heroes that mirror another machine's player; they read no local input, take no
    /// physics movement here, and are moved by networkPlayerInputController.
    /// </summary>
    public bool isOtherPlayer = false;
    /// <summary>
    /// Raised by SetDead one frame after a Die overload runs, or directly by Start and
    /// SetMiddleJoined for a player who must sit out; cleared by ResetAttribute.
    /// </summary>
    public bool isDead = false;
    /// <summary>
    /// Raised by IERespawn and RespawnImmediately and cleared only by ResetAttribute, so Update
    /// starts at most one respawn per death.
    /// </summary>
    public bool isRespawning;
    /// <summary>
    /// While true, Update and FixedUpdate skip ground checks, movement, animation and regeneration
    /// for the local hero; no code in this class sets it.
    /// </summary>
    public bool isStuned = false;
    public AimCircle aimControl;
    public Transform bladePivot;
    public UndamageabeEffect undamageableEffect;
    public Transform groundCheck;
    public RagdollController ragdoll;
    public Puppet2D_GlobalControl puppetControl;
    public HeroAnimationEvent handAnimationEventControl;
    public AudioSource footStep;
    /// <summary>
    /// Holds debuffs; created at the end of Start, so it is null while SetupWeaponInArm runs during
    /// Start.
    /// </summary>
    public StatusController statusController { get; set; }
    [HideInInspector]
    public float lastHitTime;

    /// <summary>
    /// Built at the end of Start with the initial gunScript; it is not given the new gun when the
    /// weapon changes.
    /// </summary>
    private EditorInputController editorInputController;
    /// <summary>
    /// Drives remote copies from network input; SwitchWeapon hands it the new weapon with
    /// SetGunScript.
    /// </summary>
    private NetworkPlayerInputController networkPlayerInputController;

    /// <summary>
    /// Always exactly two entries, built by InitPlayerWeapons: index 0 is the class primary (a gun
    /// or a blade), index 1 a gun from commonGuns.
    /// </summary>
    private Gun[] weaponsList;
    public bool IsGrounded { get { return grounded; } }
    /// <summary>
    /// Facing is read from the input record of the current mode rather than from the puppet's flip
    /// flag.
    /// </summary>
    public bool IsFacingRight
    {
        get
        {
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                return zombiePlayerInfo.input.isFacingRight;
            }
            else
            {
                return info.inputData.isFacingRight;
            }
        }
    }
    /// <summary>
    /// Horizontal speed only, always non-negative.
    /// </summary>
    public float Velocity { get { return Mathf.Abs(rigidbody2D.velocity.x); } }
    public Puppet2D_GlobalControl PuppetGlobalControl { get { return puppetControl; } }
    public Gun GunScript { get { return gunScript; } }
    public Gun PrimaryGunScript { get { return weaponsList[0]; } }
    public Gun SecondaryGunScript { get { return weaponsList[1]; } }
    public Transform GunTransform { get { return gunScript.transform; } }
    public HeroAnimationEvent HandAnimationEventControl { get { return handAnimationEventControl; } }
    /// <summary>
    /// True while the arm animation is idle, which is the condition for starting a blade swing.
    /// </summary>
    public bool IsRightHandCanPlayingAnimation { get { return !righHandAnimation.isPlaying; } }
    /// <summary>
    /// True while the hand animation handler reports a reload or a grenade throw.
    /// </summary>
    public bool IsRightHandInAnimation
    {
        get
        {
            if (handAnimationEventControl.IsReloading || handAnimationEventControl.IsThrowing)
            {
                return true;
            }
            return false;
        }
    }
    public RagdollController RagDoll { get { return ragdoll; } }

    /// <summary>
    /// Set from the ground linecast each frame, and forced false by Jump and the BlowUp trigger so
    /// the hero leaves the ground cleanly.
    /// </summary>
    public bool grounded = false;
    /// <summary>
    /// Set by Jump and consumed once in the next FixedUpdate, which applies the jump impulse and
    /// clears it.
    /// </summary>
    private bool jump = false;
    /// <summary>
    /// Horizontal force per unit of joystick input; halved while airborne in FixedUpdate.
    /// </summary>
    public float moveForce = 20f;
    /// <summary>
    /// Horizontal speed cap; Start overwrites the inspector value with defaultSpeed, and skills,
    /// weapon changes and slow debuffs adjust it afterwards.
    /// </summary>
    public float maxSpeed = 3f;
    /// <summary>
    /// Upward impulse of a jump, also reused as the ragdoll push force for grenade and medic-gun
    /// kills.
    /// </summary>
    public float jumpForce = 280f;
    /// <summary>
    /// While true the ground linecast is skipped; Jump and the BlowUp trigger set it and
    /// SetDelayGroundCheck clears it 0.4 s later, so the ray cannot hit the ground just left and
    /// re-ground the hero.
    /// </summary>
    public bool isDelayGroundCheck;
    /// <summary>
    /// True inside a "BlowUp" trigger; Update then damps horizontal speed toward zero and
    /// LateUpdate reports the hero as jumped.
    /// </summary>
    private bool isInZeroGraviy;
    public string shooterTag = string.Empty;
    /// <summary>
    /// Marks that the local record needs sending; SendClientInfo sends only when it is set and
    /// clears it after sending.
    /// </summary>
    private bool isStateChanged;
    /// <summary>
    /// Seconds collected since the last send; SendClientInfo zeroes it only when it actually sends.
    /// </summary>
    private float time;
    /// <summary>
    /// Minimum gap of 0.05 s between sends, which caps sending at about twenty per second.
    /// </summary>
    private float intervalTime = 0.05f;
    /// <summary>
    /// The weapon in use, always one of weaponsList; gunIndex names its slot.
    /// </summary>
    public Gun gunScript;
    /// <summary>
    /// Slot of the active weapon in weaponsList, 0 or 1.
    /// </summary>
    private int gunIndex;
    /// <summary>
    /// Caches wait objects so coroutines reuse them instead of allocating on each yield, and marks
    /// the ragdoll and hand animation handler as belonging to a player rather than a bot.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        isStateChanged = false;
        ragdoll.isBot = false;
        // 0.4 s pause before ground checks resume after a jump or a blow-up.
        delayTime = new WaitForSeconds(0.4f);
        handAnimationEventControl.isBot = false;

        // The Respawn event listener is registered only in online mode; other modes reach
        // respawning through other calls.
        if (GameManager.playMode == PlayMode.ONLINE)
        {
            EventManager.Instance.AddListener(ActionType.Respawn, Respawn);
        }
        // Remembers the GameObject tag, which PowerUpSkill compares with "Friend" when healing
        // allies.
        shooterTag = gameObject.tag;
        // 4 s wait, used both as the online respawn delay in IERespawn and as the length of the
        // heal effect in ShowRegenHpEffect.
        waitTime = new WaitForSeconds(4f);
        timeCrit = new WaitForSeconds(1f);
        hpRegenDelayTime = new WaitForSeconds(1f);
        // 3 s of spawn protection in SetUndamageable, also the retry delay in
        // ScheduleGetTargetForCameraIfNull.
        undamageableTime = new WaitForSeconds(3f);
        // 10 s length of a class skill in ActiveSkill.
        skillTime = new WaitForSeconds(10f);
        waitToSetDead = new WaitForEndOfFrame();
        waitForFixedUpdate = new WaitForFixedUpdate();
        // Reused for every floating damage number so building "-45" needs no new string builder
        // per hit.
        damageString = new StringBuilder();
    }

    /// <summary>
    /// Setup after Awake: weapons first, then mode-dependent UI, names and armor, then speed,
    /// regeneration, spawn state and finally the input controllers, which need the gunScript chosen
    /// by InitPlayerWeapons.
    /// </summary>
    public void Start()
    {
        // Must run first: it builds both weapons, sets gunScript, the HP bar maximum and
        // defaultSpeed, all of which later steps read.
        InitPlayerWeapons();
        lastHitTime = Time.realtimeSinceStartup;
        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            // Starting HP is kept as the base for zombie poison damage in GetDamageByZombie.
            maxHPZombiePlayer = zombiePlayerInfo.state.hp;
            dest = transform.position;
            UIController.Instance.specName.text = MapLanguageMapping.Instance.dataLanguage.spectator;

            // With no grenade equipped (value 0) the grenade button is hidden.
            if (GameManager.Instance.signalR.dataCache.SOLDIER.equipped_grenade == 0)
            {
                UIController.Instance.buttonNade.gameObject.SetActive(false);
            }
        }
        else if (GameManager.playMode == PlayMode.ONLINE)
        {
            dest = transform.position;
            UIController.Instance.specName.text = MapLanguageMapping.Instance.dataLanguage.spectator;

            if (GameManager.Instance.signalR.dataCache.SOLDIER.equipped_grenade == 0)
            {
                UIController.Instance.buttonNade.gameObject.SetActive(false);
            }
        }
        else
        {
            // Offline, the spectator label shows the local player's agent name, and the camera's
            // aim range comes from the agent's soldier data, or from the class data in any other
            // mode reaching this branch.
            UIController.Instance.specName.text = GameController.Instance.PlayerController.info.agentInfo.name;
            nameDisplay.text = info.agentInfo.name;
            GameController.Instance.cameraController.aimRange = GameManager.playMode == PlayMode.OFFLINE ? info.agentInfo.soldierData.AIM : info.classData.aim;
            GameManager.Instance.isNewPlayerInOtherMachine = false;
            GameManager.Instance.isJoinedMiddleGame = false;
        }

        // Remote copies: footsteps play at 30 percent of the sound setting, e.g. 0.3 for a setting
        // of 1, and no HP bar is shown above them.
        if (isOtherPlayer)
        {
            footStep.volume = (float)ProfileManager.settingProfile.soundVolume * 0.3f;
            hpDisplay.gameObject.SetActive(false);

            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                // The GameObject is renamed to the player id; other code matches camera targets by
                // this name and PowerUpSkill parses it back with int.Parse.
                name = zombiePlayerInfo.playerID.ToString();
                // Base armor, used by PowerDownSkill to take back the skill's armor bonus.
                defaultAmmor = zombiePlayerInfo.soldier.armor;
            }
            else
            {
                name = info.inGameId.ToString();
                defaultAmmor = info.classData.armor;
            }
        }
        else
        {
            SoldierClass soldierClass;
            bool canUseGrenade;
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                soldierClass = zombiePlayerInfo.soldier.soldierClass;
                canUseGrenade = zombiePlayerInfo.input.canUseGrenade;

                name = zombiePlayerInfo.playerID.ToString();
                defaultAmmor = zombiePlayerInfo.soldier.armor;
            }
            else
            {
                soldierClass = (SoldierClass)info.classData.classId;
                canUseGrenade = info.inputData.canUseGrenade;

                name = info.inGameId.ToString();
                defaultAmmor = info.classData.armor;
            }
            // The camera follows only the local hero.
            GameController.Instance.cameraController.Target = transform;
            // Skill button icon per soldier class; any other class keeps the sprite already on the
            // button.
            switch (soldierClass)
            {
                case SoldierClass.SNIPER:
                    UIController.Instance.buttonSkill.sprite = UIController.Instance.skillSniper;
                    break;
                case SoldierClass.COMMANDO:
                    UIController.Instance.buttonSkill.sprite = UIController.Instance.skillComando;
                    break;
                case SoldierClass.MEDIC:
                    UIController.Instance.buttonSkill.sprite = UIController.Instance.skillMedic;
                    break;
                case SoldierClass.TANK:
                    UIController.Instance.buttonSkill.sprite = UIController.Instance.skillTank;
                    break;
            }
            // Grenade button hidden when the input record forbids grenades; ClearForReborn shows
            // it again by the same flag on each new life.
            if (!canUseGrenade)
            {
                UIController.Instance.buttonNade.gameObject.SetActive(false);
            }
        }
        // defaultSpeed was set during InitPlayerWeapons to 3 for a gun or 3.5 for a knife, but
        // maxSpeed was not changed then because statusController was still null, so it is copied
        // here.
        maxSpeed = defaultSpeed;
        // An iterator is created up front so StopCoroutine(regenHP) in damage and respawn code
        // always has a reference, even before regeneration has ever run.
        regenHP = RegenHP();

        // A player joining during a running match on another machine is parked far below the map
        // (y = -3000) and counted dead, except in death match.
        if (GameManager.Instance.isNewPlayerInOtherMachine && GameManager.Instance.curJoinedGame.mode != (int)GameMode.DEATH_MATCH 
            && GameManager.Instance.curJoinedGame.state == MatchState.PLAYING)
        {
            transform.position = new Vector3(0, -3000f, 0);
            isDead = true;
        }

        // An online player who joins mid-match with no HP sits out through SetMiddleJoined;
        // everyone else outside zombie mode gets 3 s of spawn protection.
        if (GameManager.playMode == PlayMode.ONLINE && GameManager.Instance.isJoinedMiddleGame && GameManager.Instance.curJoinedGame.state == MatchState.PLAYING &&
            GameManager.Instance.playerInfo.stateData.Hp <= 0)
        {
            SetMiddleJoined();
        }
        else if (GameManager.playMode != PlayMode.ZOMBIE)
        {
            StartCoroutine(SetUndamageable());
        }

        // Built after weapons so both controllers receive a real gun.
        editorInputController = new EditorInputController(this, gunScript);
        networkPlayerInputController = new NetworkPlayerInputController(this, gunScript);
        // The first argument is null for a player hero.
        statusController = new StatusController(null, this);
    }

    private float jointAngle;

    private void Update()
    {
        // While dead, only respawning is scheduled, and only online. isRespawning is expected to
        // keep this from starting IERespawn again every frame.
        if (isDead)
        {
            if (!isRespawning && GameManager.playMode == PlayMode.ONLINE && GameManager.Instance.curJoinedGame != null)
            {
                // Death match respawns every hero, remote copies too; boss and capture-the-flag
                // modes respawn only remote copies here and only while the match is playing, and
                // other modes never respawn from this switch.
                switch ((GameMode)GameManager.Instance.curJoinedGame.mode)
                {
                    case GameMode.DEATH_MATCH:
                        StartCoroutine(IERespawn());
                        break;
                    case GameMode.BOSS:
                    case GameMode.CAPTURE_THE_FLAG:
                        if (GameManager.Instance.curJoinedGame.state == MatchState.PLAYING && isOtherPlayer)
                        {
                            StartCoroutine(IERespawn());
                        }
                        break;
                }
            }
            return;
        }

        // Remote copies are driven only in zombie mode or during a playing online match; they
        // apply the received input with the current weapon slot and glide toward dest.
        if (isOtherPlayer)
        {
            if (GameManager.playMode == PlayMode.ZOMBIE || (GameManager.playMode == PlayMode.ONLINE && GameManager.Instance.curJoinedGame.state == MatchState.PLAYING))
            {
                networkPlayerInputController.ProcessInput(gunIndex);
                networkPlayerInputController.SyncPosition(isRespawning, dest);
            }
        }
        else
        {
            if (!isStuned)
            {
                if (!isDelayGroundCheck)
                {
                    // Linecast from the body to the groundCheck child against the player ground
                    // mask; RaycastHit2D converts to true only when a collider was hit.
                    RaycastHit2D raycastData = Physics2D.Linecast(transform.position, groundCheck.position, GameController.Instance.playerGroundCheckLayerMask);
                    grounded = raycastData;
                    if (grounded)
                    {
                        if (!isOtherPlayer)
                        {
                            // Landing clears isJumped in the record so the next send reports the
                            // hero as grounded again.
                            if (GameManager.playMode == PlayMode.ONLINE)
                            {
                                info.inputData.isJumped = false;
                            }
                            else if (GameManager.playMode == PlayMode.ZOMBIE)
                            {
                                zombiePlayerInfo.input.isJumped = false;
                            }
                        }
                        // The water effect follows the tag of the collider under the feet,
                        // starting on "Water" ground and stopping on any other ground.
                        if (inWaterEffect.isStopped && raycastData.collider.CompareTag("Water"))
                        {
                            inWaterEffect.Play(true);
                        }
                        else if (inWaterEffect.isPlaying && !raycastData.collider.CompareTag("Water"))
                        {
                            inWaterEffect.Stop(true);
                        }
                    }
                    else
                    {
                        // In the air footsteps stop at once rather than finishing the clip.
                        if (footStep.isPlaying)
                        {
                            footStep.Stop();
                        }
                    }
                }

                // Leg animation changes only while grounded with no jump pending, so the "Jump"
                // cross-fade set by Jump is not overwritten at takeoff.
                if (!jump && grounded)
                {
                    float hDirection = CnInputManager.GetAxis("Horizontal");
                    // In tutorial step 7 only rightward input counts: any value up to 0.01, e.g.
                    // -0.8, is treated as 0.
                    if (UIController.Instance.step == 7 && hDirection <= 0.01)
                    {
                        hDirection = 0f;
                    }
                    float velocity = rigidbody2D.velocity.x;
                    // Running needs both real motion (|vx| > 0.04) and input (|h| > 0.01), so
                    // pushing against a wall with zero velocity shows Idle instead of Run.
                    if (Mathf.Abs(velocity) > 0.04f && Mathf.Abs(hDirection) > 0.01f)
                    {
                        if (!footStep.isPlaying && ProfileManager.settingProfile.soundVolume > 0f)
                        {
                            footStep.Play();
                        }
                        lowerBodyAnimation.CrossFade("Run", 0.2f);
                    }
                    else
                    {
                        if (footStep.isPlaying)
                        {
                            footStep.Stop();
                        }
                        lowerBodyAnimation.CrossFade("Idle", 0.55f);
                    }
                }

                // Inside a blow-up zone horizontal speed decays each frame; Lerp with t = 4 *
                // deltaTime at 60 fps gives t of about 0.067, removing roughly 6.7 percent of the
                // speed per frame.
                if (isInZeroGraviy)
                {
                    Vector2 velocityAfterEffect = rigidbody2D.velocity;
                    velocityAfterEffect.x = Mathf.Lerp(velocityAfterEffect.x, 0, 4f * Time.deltaTime);
                    rigidbody2D.velocity = velocityAfterEffect;
                }

                // HP is read from the current mode's record every frame because network updates
                // and damage write it there.
                curHp = GameManager.playMode == PlayMode.ZOMBIE ? zombiePlayerInfo.state.hp : info.stateData.Hp;
                // Regeneration starts when three seconds have passed since the last hit, HP is
                // below the bar maximum and none is running; a new iterator is made because a
                // finished or stopped one cannot be started again.
                if ((Time.realtimeSinceStartup - lastHitTime) >= 3 && curHp < hpDisplay.MaxHP && !isHpRegening)
                {
                    isHpRegening = true;
                    hpRegenEffect.emit = true;
                    regenHP = RegenHP();
                    StartCoroutine(regenHP);
                }
            }
        }
    }

    /// <summary>
    /// Physics step for the local hero only: reads input into the record, applies force, caps
    /// speed, turns to face the input and applies a pending jump.
    /// </summary>
    private void FixedUpdate()
    {
        if (isDead || isOtherPlayer)
        {
            return;
        }
        if (!isStuned)
        {
            float hSpeed = CnInputManager.GetAxis("Horizontal");
            // In tutorial step 7 the hint object stays shown until the player pushes right, and
            // non-right input is zeroed like in Update.
            if (UIController.Instance.step == 7)
            {
                if (hSpeed <= 0.01)
                {
                    UIController.Instance.tut7.SetActive(true);
                    hSpeed = 0f;
                }
                else
                {
                    UIController.Instance.tut7.SetActive(false);
                }
            }

            // Vertical input reaches the record only while the aim is not locked on a target.
            if (!aimControl.isTargetLocked)
            {
                if (GameManager.playMode == PlayMode.ONLINE)
                {
                    info.inputData.axisY = CnInputManager.GetAxis("Vertical");
                }
                else if (GameManager.playMode == PlayMode.ZOMBIE)
                {
                    zombiePlayerInfo.input.axisY = CnInputManager.GetAxis("Vertical");
                }
            }
            if (GameManager.playMode == PlayMode.ONLINE && !isStuned)
            {
                info.inputData.axisX = hSpeed;
            }
            else if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                zombiePlayerInfo.input.axisX = hSpeed;
            }

            // Force is added only while velocity along the input is below maxSpeed and the stick
            // is past 0.4: with h = 1, vx = 3.2, maxSpeed = 3 the product 3.2 adds none, while h =
            // -1 gives -3.2 and pushes back. Airborne force is half, e.g. 20 instead of 40 at h =
            // 2 times 20.
            if (hSpeed * rigidbody2D.velocity.x < maxSpeed && System.Math.Abs(hSpeed) > 0.4f)
            {
                if (grounded)
                {
                    rigidbody2D.AddForce(Vector2.right * hSpeed * moveForce);
                }
                else
                {
                    rigidbody2D.AddForce(Vector2.right * hSpeed * moveForce * 0.5f);
                }
            }

            // Caps horizontal speed but keeps the vertical part, e.g. vx -4.5 with maxSpeed 3
            // becomes -3.
            if (Mathf.Abs(rigidbody2D.velocity.x) > maxSpeed)
            {
                Vector2 clampVelocity;
                clampVelocity.x = Mathf.Sign(rigidbody2D.velocity.x) * maxSpeed;
                clampVelocity.y = rigidbody2D.velocity.y;
                rigidbody2D.velocity = clampVelocity;
            }

            bool isFacingRight;
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                isFacingRight = zombiePlayerInfo.input.isFacingRight;
            }
            else
            {
                isFacingRight = info.inputData.isFacingRight;
            }

            // The hero turns toward the input direction; zero input keeps the current facing.
            if (hSpeed > 0 && !isFacingRight)
            {
                Flip();
            }
            else if (hSpeed < 0 && isFacingRight)
            {
                Flip();
            }

            // Vertical velocity is zeroed first so each jump reaches the same height whether the
            // hero was rising or falling, then jumpForce is added once and the flag is cleared.
            if (jump)
            {
                Vector2 clearVelocity = rigidbody2D.velocity;
                clearVelocity.y = 0;
                rigidbody2D.velocity = clearVelocity;
                rigidbody2D.AddForce(new Vector2(0f, jumpForce));
                jump = false;
            }
        }
    }

    /// <summary>
    /// After physics: writes the final position into the record, decides whether a send is needed
    /// and starts SendClientInfo when the interval has passed.
    /// </summary>
    private void LateUpdate()
    {
        if (!isDead && !isOtherPlayer)
        {
            pos.x = transform.position.x;
            pos.y = transform.position.y;
            if (GameManager.playMode == PlayMode.ONLINE)
            {
                info.stateData.position = pos;
            }
            else if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                zombiePlayerInfo.state.posX = pos.x;
                zombiePlayerInfo.state.posY = pos.y;
            }
        }


        // isStateChanged is raised when the local record compares unequal (by ==) to GameManager's
        // record, which SendClientInfo later copies into.
        if (!isDead && !isOtherPlayer)
        {
            if (GameManager.playMode == PlayMode.ONLINE)
            {
                if (!isDead && !isStateChanged && info != GameManager.Instance.playerInfo)
                {
                    isStateChanged = true;
                }
            }
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                if (!isDead && !isStateChanged && zombiePlayerInfo != GameManager.Instance.zombiePlayerInfo)
                {
                    isStateChanged = true;
                }
            }

            // Airborne or in a blow-up zone, the record reports a jump so remote copies can show
            // it.
            if (!grounded || isInZeroGraviy)
            {
                if (GameManager.playMode == PlayMode.ZOMBIE)
                {
                    zombiePlayerInfo.input.isJumped = true;
                }
                else if (GameManager.playMode == PlayMode.ONLINE)
                {
                    info.inputData.isJumped = true;
                }
            }
        }

        // Online sends happen only during a playing match; zombie mode sends whenever the interval
        // has passed. Until a send succeeds time is not reset, so a new coroutine is started every
        // LateUpdate.
        if (GameManager.playMode == PlayMode.ONLINE && !isOtherPlayer)
        {
            time += Time.deltaTime;
            if (time >= intervalTime && GameManager.Instance.curJoinedGame != null && GameManager.Instance.curJoinedGame.state == MatchState.PLAYING)
            {
                StartCoroutine(SendClientInfo());
            }
        }
        if (GameManager.playMode == PlayMode.ZOMBIE && !isOtherPlayer)
        {
            time += Time.deltaTime;
            if (time >= intervalTime)
            {
                StartCoroutine(SendClientInfo());
            }
        }
    }

    /// <summary>
    /// Waits for the next physics step so the copied state includes that step's movement, then
    /// pushes the local record into GameManager's copy, sends it and resets the flag and timer;
    /// with nothing changed it ends without sending.
    /// </summary>
    IEnumerator SendClientInfo()
    {
        if (isStateChanged)
        {
            yield return waitForFixedUpdate;
            if (GameManager.playMode == PlayMode.ONLINE)
            {
                GameManager.Instance.playerInfo.SetPositionAndInputData(info);
            }
            else if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                GameManager.Instance.zombiePlayerInfo.SetPositionAndInputData(zombiePlayerInfo);
            }
            GameHubSplitter.SendClientInfo();
            isStateChanged = false;
            time = 0.0f;
        }
    }

    /// <summary>
    /// Reacts to entering trigger zones: blow-up lift, kill floor, teleport, C4 pick-up, bomb
    /// sites, item kits and flag zones. Dead heroes ignore all triggers.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (isDead)
        {
            return;
        }
        // Entering a blow-up zone clears vertical speed and spin, switches to damped zero-gravity
        // movement and pauses ground checks for 0.4 s.
        if (other.CompareTag("BlowUp"))
        {
            Vector2 clearVelocity = rigidbody2D.velocity;
            clearVelocity.y = 0f;
            rigidbody2D.velocity = clearVelocity;
            isInZeroGraviy = true;
            rigidbody2D.angularVelocity = 0f;
            isDelayGroundCheck = true;
            grounded = false;
            lowerBodyAnimation.CrossFade("Jump", 0.2f);
            StartCoroutine(SetDelayGroundCheck());
        }
        else if (other.CompareTag("Finish"))
        {
            if (!isOtherPlayer)
            {
                if (GameManager.playMode == PlayMode.ZOMBIE)
                {
                    Vector3 respawnNodePosition = GameController.Instance.zombieModeController.PlayerSpawnPoint.nodeList[zombiePlayerInfo.state.respawnPointId].position;
                    transform.position = respawnNodePosition;
                    zombiePlayerInfo.state.SetRespawnPosition(respawnNodePosition);
                    isStateChanged = true;
                    GameManager.Instance.signalR.zombieHub.SendPlayerSelfKill(zombiePlayerInfo.playerID);
                    GetDamage(99999, -1, BodyPart.BODY);
                }
                else
                {
                    GetDamage(99999, info.inGameId, BodyPart.BODY);
                }
            }
        }
        else if (other.CompareTag("Respawn"))
        {
            // Teleports to the team's respawn point using info, in every mode.
            transform.position = GameController.Instance.GetRespawnPoint(info.agentInfo.team);
        }

        // A terrorist picks up the C4 only when it lies dropped.
        if (other.CompareTag("C4") && !isOtherPlayer && GameManager.Instance.curJoinedGame.c4Boom.state == (int)ObjectState.DROPPED && info.stateData.teamId == (int)TeamID.TERRORIST)
        {
            PickUpC4();
        }

        // At a bomb site, the terrorist carrying the unplanted C4 starts planting; a SWAT player
        // starts defusing a planted bomb that nobody is defusing (defusingPlayerId below 0).
        if (other.CompareTag("BoomSide") && !isOtherPlayer)
        {
            curBoomZone = other.GetComponent<BoomZone>();
            if (!curBoomZone.isC4Planted && GameManager.Instance.curJoinedGame.c4Boom.state != C4Status.PLANTED
                && GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId == info.inGameId && info.stateData.teamId == (int)TeamID.TERRORIST)
            {
                StartCoroutine(PlantC4());
            }
            if (info.stateData.teamId == (int)TeamID.SWAT && curBoomZone.isC4Planted && !curBoomZone.isC4Defusing && curBoomZone.defusingPlayerId < 0)
            {
                StartCoroutine(DefuseC4());
            }
        }

        // Kits: online the pick is sent to the server and the artifact hidden, zombie mode sends
        // the item id, offline a kit named "AID" heals 100 HP and any other calls AddAmmo(2). In
        // every case the artifact is scheduled to reappear and the collider object is disabled.
        if (other.CompareTag("Kit") && !isOtherPlayer)
        {
            ArtifactController artifact = other.GetComponent<ArtifactController>();
            if (GameManager.playMode == PlayMode.ONLINE)
            {
                GameManager.Instance.signalR.gameHub.PickArtifact(GameManager.Instance.curJoinedGame.name, artifact.artifactInfo.positionId, info.inGameId);
                artifact.Appear(false);
            }
            else if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                GameManager.Instance.signalR.zombieHub.PickItem(artifact.zombieItem.id);
            }
            else if (other.name.Equals("AID"))
            {
                RegenHpFromAidKit(100);
            }
            else
            {
                gunScript.AddAmmo(2);
            }
            artifact.DelayActiveSelf();
            other.gameObject.SetActive(false);
        }

        // Flag zone entry is reported to the server; capture state is not kept here.
        if (other.CompareTag("Flag") && !isOtherPlayer)
        {
            FlagZone flagZone = other.GetComponent<FlagZone>();
            GameManager.Instance.signalR.gameHub.EnterFlagZone(GameManager.Instance.curJoinedGame.name, flagZone.id, info.inGameId);
        }
    }

    /// <summary>
    /// Leaving a blow-up zone restores normal movement; leaving a bomb site stops this player's
    /// defuse or plant; leaving a flag zone is reported.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        if (isDead)
        {
            return;
        }
        if (other.CompareTag("BlowUp"))
        {
            isInZeroGraviy = false;
        }

        if (other.CompareTag("BoomSide") && !isOtherPlayer)
        {
            curBoomZone = other.GetComponent<BoomZone>();
            // Only the SWAT player recorded as the defuser cancels a defuse in progress.
            if (info.stateData.teamId == (int)TeamID.SWAT && info.inGameId == curBoomZone.defusingPlayerId && curBoomZone.isC4Planted && curBoomZone.isC4Defusing)
            {
                if (defuseC4Coroutine != null)
                {
                    StopCoroutine(defuseC4Coroutine);
                }
                curBoomZone.CancelBoomAction();
            }
            // A terrorist carrier leaving before the plant finishes stops planting, gets the drop
            // button back and silences the bomb sound.
            if (info.stateData.teamId == (int)TeamID.TERRORIST && GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId == info.inGameId && !curBoomZone.isC4Planted)
            {
                if (plantC4Coroutine != null)
                {
                    StopCoroutine(plantC4Coroutine);
                }
                curBoomZone.CancelBoomAction();
                UIController.Instance.ShowDropC4Button(true);
                GameplaySoundManager.Instance.StopBomb();
            }
        }

        if (other.CompareTag("Flag") && !isOtherPlayer)
        {
            FlagZone flagZone = other.GetComponent<FlagZone>();
            GameManager.Instance.signalR.gameHub.ExitFlagZone(GameManager.Instance.curJoinedGame.name, flagZone.id, info.inGameId);
        }
    }

    /// <summary>
    /// Checked every physics step inside a bomb site so a SWAT player already standing there starts
    /// defusing as soon as the bomb is planted and nobody else is defusing.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (isDead)
        {
            return;
        }
        if (other.CompareTag("BoomSide") && !isOtherPlayer)
        {
            curBoomZone = other.GetComponent<BoomZone>();
            if (info.stateData.teamId == (int)TeamID.SWAT && curBoomZone.isC4Planted && !curBoomZone.isC4Defusing && curBoomZone.defusingPlayerId < 0)
            {
                StartCoroutine(DefuseC4());
            }
        }
    }

    /// <summary>
    /// Builds the two weapons for the soldier class; the primary goes first because in the offline
    /// tutorial it also supplies the secondary id through the out parameter.
    /// </summary>
    private void InitPlayerWeapons()
    {
        weaponsList = new Gun[2];
        int soldierClass;
        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            soldierClass = (int)zombiePlayerInfo.soldier.soldierClass;
        }
        else
        {
            soldierClass = info.classData.classId;
        }
        int secondaryWeapon = 0;
        InitPrimaryWeapon(soldierClass, out secondaryWeapon);
        InitSecondaryWeapon(soldierClass, secondaryWeapon);
        SetupWeaponInArm();
    }

    /// <summary>
    /// Chooses the primary id per mode and instantiates it; ids of 10000 and above select a blade,
    /// e.g. 10002 becomes bladeAndSword[2], while lower ids index the class's own gun list.
    /// </summary>
    private void InitPrimaryWeapon(int soldierClass, out int secondaryWeapon)
    {
        int gunId = 0;
        secondaryWeapon = 0;
        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            InitPrimaryWeaponZombie(soldierClass, out gunId);
        }
        else
        {
            InitPrimaryWeaponOnlineOffline(soldierClass, out gunId, out secondaryWeapon);
        }

        if (gunId >= 10000)
        {
            weaponsList[0] = Instantiate(GameController.Instance.bladeAndSword[gunId - 10000], Vector3.zero, Quaternion.identity) as Gun;
        }
        else
        {
            weaponsList[0] = Instantiate(GameController.Instance.heros[soldierClass].listGuns[gunId], Vector3.zero, Quaternion.identity) as Gun;
        }
        // The id is kept on the weapon; GetDamage later looks up weapon effects by it.
        weaponsList[0].gunID = gunId;

        if (!isOtherPlayer)
        {
            // The medic gun and the pistol hide the local shot cool-down indicator.
            if (weaponsList[0].type == WeaponType.GUN_MEDIC || weaponsList[0].type == WeaponType.PISTOL)
            {
                UIController.Instance.shootCoolDown.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Offline or online primary id. Offline team 2 turns to face the other way; missions and the
    /// tutorial use the weapons saved for the selected class, other offline modes pick randomly by
    /// bot difficulty, and online takes the id from the class data.
    /// </summary>
    private void InitPrimaryWeaponOnlineOffline(int classId, out int gunId, out int secondaryWeaponID)
    {
        int primaryWeaponID = 0;
        secondaryWeaponID = 0;
        if (GameManager.playMode == PlayMode.OFFLINE)
        {
            if (info.agentInfo.team == 2)
            {
                Flip();
            }
            if (GameManager.offlineMode != OfflineMode.TUTORIAL)
            {
                // Mission ids are also written back to classData, which
                // InitSecondaryWeaponOnlineOffline then reads.
                if (GameManager.offlineMode == OfflineMode.MISSION)
                {
                    SoldierClass selectedClass = (SoldierClass)GameManager.Instance.signalR.dataCache.PLAYER.selected_class;
                    primaryWeaponID = DataCache.soldierController.GetPrimaryWeaponID(selectedClass);
                    secondaryWeaponID = DataCache.soldierController.GetSecondaryWeaponID(selectedClass);
                    gunId = primaryWeaponID;
                    info.classData.primaryWeaponID = primaryWeaponID;
                    info.classData.secondaryWeaponID = secondaryWeaponID;
                }
                else if (UnityEngine.Random.Range(0f, 1f) > 0.2f)
                {
                    int minGun = 0;
                    int maxGun = GameController.Instance.heros[classId].listGuns.Length;
                    // Difficulty selects one third of the list, using Random.Range with an
                    // exclusive maximum. With 9 guns: EASY 0 to 3 gives ids 0 to 2, MEDIUM 3 to 6
                    // gives 3 to 5, HARD 6 to 9 gives 6 to 8. Any other difficulty keeps the whole
                    // list.
                    switch (ChooseMapData.Difficulty)
                    {
                        case BotLevel.EASY:
                            minGun = 0;
                            maxGun = Mathf.RoundToInt(GameController.Instance.heros[classId].listGuns.Length / 3f);
                            break;
                        case BotLevel.MEDIUM:
                            minGun = Mathf.RoundToInt(GameController.Instance.heros[classId].listGuns.Length / 3f);
                            maxGun = Mathf.RoundToInt(2 * GameController.Instance.heros[classId].listGuns.Length / 3f);
                            break;
                        case BotLevel.HARD:
                            minGun = Mathf.RoundToInt(2 * GameController.Instance.heros[classId].listGuns.Length / 3f);
                            maxGun = GameController.Instance.heros[classId].listGuns.Length;
                            break;
                    }
                    gunId = UnityEngine.Random.Range(minGun, maxGun);
                }
                else
                {
                    int minBlade = 0;
                    int maxBlade = GameController.Instance.bladeAndSword.Length;
                    // Same thirds for blades, e.g. with 4 blades EASY gives 0, MEDIUM round(1.33)
                    // = 1 to round(2.67) = 3 gives 1 or 2, HARD gives 3; 10000 is then added to
                    // mark a blade.
                    switch (ChooseMapData.Difficulty)
                    {
                        case BotLevel.EASY:
                            minBlade = 0;
                            maxBlade = Mathf.RoundToInt(GameController.Instance.bladeAndSword.Length / 3f);
                            break;
                        case BotLevel.MEDIUM:
                            minBlade = Mathf.RoundToInt(GameController.Instance.bladeAndSword.Length / 3f);
                            maxBlade = Mathf.RoundToInt(2 * GameController.Instance.bladeAndSword.Length / 3f);
                            break;
                        case BotLevel.HARD:
                            minBlade = Mathf.RoundToInt(2 * GameController.Instance.bladeAndSword.Length / 3f);
                            maxBlade = GameController.Instance.bladeAndSword.Length;
                            break;
                    }
                    gunId = UnityEngine.Random.Range(minBlade, maxBlade) + 10000;
                }
            }
            else
            {
                SoldierClass selectedClass = (SoldierClass)GameManager.Instance.signalR.dataCache.PLAYER.selected_class;
                primaryWeaponID = DataCache.soldierController.GetPrimaryWeaponID(selectedClass);
                secondaryWeaponID = DataCache.soldierController.GetSecondaryWeaponID(selectedClass);
                gunId = primaryWeaponID;
            }
        }
        else
        {
            // Online, a local terrorist starts turned to face the other way.
            if (info.stateData.teamId == (int)TeamID.TERRORIST && !isOtherPlayer)
            {
                Flip();
            }
            gunId = info.classData.primaryWeaponID;
        }
    }

    private void InitPrimaryWeaponZombie(int classId, out int gunId)
    {
        gunId = zombiePlayerInfo.soldier.primaryWeaponID;
    }

    /// <summary>
    /// The secondary always comes from commonGuns, the list shared by all classes.
    /// </summary>
    private void InitSecondaryWeapon(int classId, int secondaryWeapon)
    {
        int gunId = 0;
        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            gunId = zombiePlayerInfo.soldier.secondaryWeaponID;
        }
        else
        {
            InitSecondaryWeaponOnlineOffline(classId, secondaryWeapon, out gunId);
        }
        weaponsList[1] = Instantiate(GameController.Instance.commonGuns[gunId], Vector3.zero, Quaternion.identity) as Gun;
        weaponsList[1].gunID = gunId;
    }

    /// <summary>
    /// Offline normal games pick any common gun at random; missions read classData, already set by
    /// the primary step; the tutorial uses the id passed from it; online reads classData.
    /// </summary>
    private void InitSecondaryWeaponOnlineOffline(int classId, int secondaryWeapon, out int gunId)
    {
        if (GameManager.playMode == PlayMode.OFFLINE)
        {
            if (GameManager.offlineMode != OfflineMode.TUTORIAL)
            {
                if (GameManager.offlineMode == OfflineMode.NORMAL)
                {
                    gunId = UnityEngine.Random.Range(0, GameController.Instance.commonGuns.Length);
                }
                else
                {
                    gunId = info.classData.secondaryWeaponID;
                }
            }
            else
            {
                gunId = secondaryWeapon;
            }
        }
        else
        {
            gunId = info.classData.secondaryWeaponID;
        }
    }

    /// <summary>
    /// Puts the primary in hand, shares aimControl with both weapons, sets the HP bar maximum for
    /// the mode, and sets defaultSpeed for the held weapon type.
    /// </summary>
    private void SetupWeaponInArm()
    {
        gunScript = weaponsList[0];
        gunScript.aimControl = aimControl;
        gunScript.aimControl.isBot = false;
        gunScript.aimControl.enabled = true;
        weaponsList[1].aimControl = aimControl;

        // Offline, both weapons get the agent's soldier stats and the bar starts full.
        if (GameManager.playMode == PlayMode.OFFLINE)
        {
            weaponsList[0].soldierInfo = info.agentInfo.soldierData;
            weaponsList[1].soldierInfo = info.agentInfo.soldierData;
            hpDisplay.MaxHP = info.agentInfo.maxHP;
            hpDisplay.SetHp(info.agentInfo.maxHP, isOtherPlayer);
        }
        else if (GameManager.playMode == PlayMode.ONLINE)
        {
            // Online bosses are skipped here because RespawnImmediately gives them a 500 HP bar.
            if (info.inGameId != GameManager.Instance.curJoinedGame.swatBossId && info.inGameId != GameManager.Instance.curJoinedGame.terroristBossId)
            {
                hpDisplay.MaxHP = info.classData.maxHp;
            }
        }
        else if (GameManager.playMode == PlayMode.ZOMBIE && !isOtherPlayer)
        {
            hpDisplay.MaxHP = zombiePlayerInfo.state.hp;
            hpDisplay.SetHp(zombiePlayerInfo.state.hp, isOtherPlayer);
        }

        // Passing 3 - defaultSpeed makes defaultSpeed exactly 3 for a gun (3.5 for a knife), e.g.
        // from 0 it rises by 3.
        if (weaponsList[0].type != WeaponType.KNIFE)
        {
            weaponsList[0].transform.parent = rightHand;
            reCaculatorSpeedWhenChangeWeapon(3f - defaultSpeed);
        }
        else
        {
            // A knife hangs from the animated blade pivot; its trail is cached for later swings,
            // and the local reload button is hidden since blades do not reload.
            weaponsList[0].transform.parent = bladeHandOnAnimation;
            bladeTrail = weaponsList[0].GetComponentInChildren<TrailRenderer>();
            reCaculatorSpeedWhenChangeWeapon(3.5f - defaultSpeed);
            if (!isOtherPlayer)
            {
                UIController.Instance.buttonReload.gameObject.SetActive(false);
            }
        }
        weaponsList[1].transform.parent = rightHand;
    }

    /// <summary>
    /// Handler for the online Respawn event; its data string is not read. The local hero copies its
    /// state from GameManager's record and runs IERespawn.
    /// </summary>
    public void Respawn(string data)
    {
        if (!isOtherPlayer)
        {
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                // Zombie mode reactivates the object because SetDead disabled it on death.
                gameObject.SetActive(true);
                zombiePlayerInfo.state.SetValue(GameManager.Instance.zombiePlayerInfo.state);
            }
            else
            {
                info.SetPositionAndInputData(GameManager.Instance.playerInfo);
            }
            StartCoroutine(IERespawn());
        }
    }

    /// <summary>
    /// Non-zombie: waits 4 s, clears the gray death screen, rebuilds the ragdoll and gives 3 s of
    /// protection. Zombie: respawns at once, returns this player's RIP marker to the pool and
    /// removes it from ripList.
    /// </summary>
    public System.Collections.IEnumerator IERespawn()
    {
        if (GameManager.playMode != PlayMode.ZOMBIE)
        {
            // Clears the kill-feed flag so the next death is reported again.
            isShowKillHistory = false;
            isRespawning = true;
            yield return waitTime;
            UIController.Instance.deadGrayScreen.SetActive(false);
            ragdoll.Reborn();
            yield return StartCoroutine(SetUndamageable());
        }
        else
        {
            isRespawning = true;
            killMethod = KillMethod.EFFECT;
            RIP rip;
            GameController.Instance.zombieModeController.ripList.TryGetValue(zombiePlayerInfo.playerID, out rip);
            if (rip != null)
            {
                GameController.Instance.zombieModeController.poolController.ripReturnPool(rip);
                GameController.Instance.zombieModeController.ripList.Remove(zombiePlayerInfo.playerID);
            }

            UIController.Instance.deadGrayScreen.SetActive(false);
            ragdoll.Reborn();
            yield return StartCoroutine(SetUndamageable());
        }
    }

    /// <summary>
    /// undamageableEffect.enabled doubles as the invulnerability flag that damage methods check, so
    /// it is on for exactly undamageableTime.
    /// </summary>
    private System.Collections.IEnumerator SetUndamageable()
    {
        undamageableEffect.enabled = true;
        yield return undamageableTime;
        undamageableEffect.enabled = false;
    }

    /// <summary>
    /// Rebuilds the hero at the end of the frame without the 4 s wait, then restores mode extras:
    /// the C4 indicator and drop button for the bomb carrier, and a 500 HP bar with boss effect for
    /// either team's boss. Zombie mode does nothing here.
    /// </summary>
    public System.Collections.IEnumerator RespawnImmediately()
    {
        if (GameManager.playMode != PlayMode.ZOMBIE)
        {
            isShowKillHistory = false;

            isRespawning = true;
            yield return new WaitForEndOfFrame();
            ragdoll.Reborn();
            if (GameManager.Instance.curJoinedGame != null)
            {
                if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOMB_DEFUSAL
                    && GameManager.Instance.curJoinedGame.c4Boom != null
                    && GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId == info.inGameId)
                {
                    SetC4Indicator(true);
                    if (!isOtherPlayer)
                    {
                        UIController.Instance.ShowDropC4Button(true);
                    }
                }
                else
                {
                    SetC4Indicator(false);
                    if (!isOtherPlayer)
                    {
                        UIController.Instance.ShowDropC4Button(false);
                    }
                }
                if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOSS)
                {
                    if (info.inGameId == GameManager.Instance.curJoinedGame.swatBossId || info.inGameId == GameManager.Instance.curJoinedGame.terroristBossId)
                    {
                        hpDisplay.MaxHP = 500;
                        info.stateData.Hp = 500;
                        hpDisplay.SetHp(info.stateData.Hp, isOtherPlayer);
                        this.SetBossEffect(true);
                    }
                    else
                    {
                        this.SetBossEffect(false);
                    }
                }
            }

            // Online, the dead-state screen is replaced by the score and input panels.
            if (GameManager.playMode == PlayMode.ONLINE)
            {
                UIController.Instance.deadGrayScreen.SetActive(false);
                UIController.Instance.scorePanel.gameObject.SetActive(true);
                UIController.Instance.inputPanel.SetActive(true);
            }

        }
    }

    public void ResetVelocity()
    {
        rigidbody2D.velocity = Vector3.zero;
        rigidbody2D.angularVelocity = 0f;
    }

    /// <summary>
    /// Applies a server snapshot to this hero. Facing, skill and HP are compared against the old
    /// record first, because SetPositionAndInputData overwrites it; when the HP reaches 0 the
    /// killing weapon picks the death animation and push.
    /// </summary>
    public void UpdateInfo(PlayerInfo _info)
    {
        if (info.inputData.isFacingRight != _info.inputData.isFacingRight)
        {
            Flip();
        }

        if (info.inputData.isUsingSkill != _info.inputData.isUsingSkill)
        {
            if (_info.inputData.isUsingSkill)
            {
                PowerUpSkill();
            }
            else
            {
                PowerDownSkill();
            }
        }

        if (info.stateData.Hp != _info.stateData.Hp)
        {
            hpDisplay.SetHp(_info.stateData.Hp, isOtherPlayer);
        }

        // An equal snapshot (by ==) needs no copy, death check or move.
        if (info == _info)
        {
            return;
        }
        info.SetPositionAndInputData(_info);

        if (info.stateData.Hp <= 0)
        {
            // The killer is looked up among heroes first and online bots second; when neither is
            // found the push direction stays zero.
            Transform killer = GameController.Instance.onlineController.GetHeroTransformByID(info.stateData.lastDamageDealerId);
            if (killer == null)
            {
                AIController killerAIcontroller = GameController.Instance.onlineController.GetOnlineAIControllerById(info.stateData.lastDamageDealerId);
                if (killerAIcontroller != null)
                {
                    killer = killerAIcontroller.transform;
                }
            }
            Vector3 killerPos = Vector3.zero;
            if (killer)
            {
                killerPos = transform.position - killer.position;
            }
            killerPos.z = 0;
            killerPos = killerPos.normalized;
            // The push follows the killer-to-victim direction; grenades and medic guns add 2
            // upward and use jumpForce 280, tank and sniper guns add 0.7 with force 150, commando
            // gun and pistol use 75, knives 50. A direction of (1,0,0) from a grenade becomes
            // (1,2,0).
            WeaponType lastDamagedWeaponType = (WeaponType)info.stateData.lastDamagedWeaponId;
            switch (lastDamagedWeaponType)
            {
                case WeaponType.GRENADE:
                    killMethod = KillMethod.GRENADE;
                    killerPos.y += 2f;
                    Die(killerPos, 0, jumpForce, 0, 1, 0);
                    break;
                case WeaponType.GUN_MEDIC:
                    killMethod = KillMethod.GUN;
                    killerPos.y += 2f;
                    Die(killerPos, 0, jumpForce, 0, 0, 0);
                    break;
                case WeaponType.GUN_COMMANDO:
                    killMethod = KillMethod.GUN;
                    Die(killerPos, 0, 75f, 0, 0, 0);
                    break;
                case WeaponType.PISTOL:
                    killMethod = KillMethod.PISTOL;
                    Die(killerPos, 0, 75f, 0, 0, 0);
                    break;
                case WeaponType.GUN_TANK:
                    killMethod = KillMethod.GUN;
                    killerPos.y += 0.7f;
                    Die(killerPos, 0, 150f, 0, 0, 0);
                    break;
                case WeaponType.GUN_SNIPER:
                    killMethod = KillMethod.GUN;
                    killerPos.y += 0.7f;
                    Die(killerPos, 0, 150f, 0, 0, 0);
                    break;
                case WeaponType.KNIFE:
                    killMethod = KillMethod.KNIFE;
                    Die(killerPos, 0, 50f, 0, 0, 1);
                    break;
                default:
                    {
                        bloodHit.Emit();
                        // Unknown weapon types count as self kills when the last dealer is this
                        // player and as effect kills otherwise.
                        if (info.stateData.lastDamageDealerId == info.inGameId)
                        {
                            killMethod = KillMethod.SELF;
                            Die();
                        }
                        else
                        {
                            killMethod = KillMethod.EFFECT;
                            DieByEffect(info.stateData.lastDamageDealerId);
                        }
                    }
                    break;
            }
        }
        else if (isDead || isRespawning)
        {
            info.stateData.SetRespawnPosition((GameMode)GameManager.Instance.curJoinedGame.mode);
            return;
        }

        if (!isDead)
        {
            // Target position that SyncPosition moves remote copies toward.
            dest = info.stateData.position.Vector3();
        }
    }

    /// <summary>
    /// Zombie-mode counterpart of UpdateInfo. The killer is a zombie, found by the id of the last
    /// zombie to hit; the hero dies with a small push of 10 only if ripList has no marker for it
    /// yet.
    /// </summary>
    public void UpdateZombiePlayer(ZombiePlayer _zombiePlayer)
    {
        if (zombiePlayerInfo.input.isFacingRight != _zombiePlayer.input.isFacingRight)
        {
            Flip();
        }

        if (zombiePlayerInfo.input.isUsingSkill != _zombiePlayer.input.isUsingSkill)
        {
            if (_zombiePlayer.input.isUsingSkill)
            {
                PowerUpSkillZombie();
            }
            else
            {
                PowerDownSkillZombie();
            }
        }

        if (zombiePlayerInfo.state.hp != _zombiePlayer.state.hp)
        {
            hpDisplay.SetHp(_zombiePlayer.state.hp, isOtherPlayer);
        }

        if (zombiePlayerInfo == _zombiePlayer)
        {
            return;
        }
        zombiePlayerInfo.SetPositionAndInputData(_zombiePlayer);

        if (zombiePlayerInfo.state.hp <= 0)
        {
            ZombieController killer = GameController.Instance.zombieModeController.GetZombieControllerById(zombiePlayerInfo.state.lastDamDealerZombieId);
            if (killer != null)
            {
                killMethod = KillMethod.EFFECT;
            }
            Vector3 killerPos = Vector3.zero;
            if (killer)
            {
                killerPos = transform.position - killer.transform.position;
            }
            killerPos.z = 0;
            killerPos = killerPos.normalized;
            if (!GameController.Instance.zombieModeController.ripList.ContainsKey(zombiePlayerInfo.playerID))
            {
                Die(killerPos, 0, 10f, 0, 0, 0);
            }
        }
        else if (isDead || isRespawning)
        {
            return;
        }

        if (!isDead)
        {
            dest = zombiePlayerInfo.state.Position();
        }
    }

    /// <summary>
    /// Death without a ragdoll push. It returns early offline outside combat, when already dead,
    /// without gun or ragdoll, or after game over; otherwise it plays effects, hides name and HP,
    /// and does mode-specific kill bookkeeping, camera and UI changes.
    /// </summary>
    public void Die()
    {
        if (GameManager.playMode == PlayMode.OFFLINE && !GameController.Instance.InCombat)
        {
            return;
        }
        if (isDead || gunScript == null || ragdoll == null || UIController.Instance.gamePausePanel.isGameOver)
        {
            return;
        }

        footStep.Stop();
        righHandAnimation.Stop();
        // The shared burn effect is moved to this hero's x before emitting, keeping its own
        // height.
        if (GameController.Instance.burnEffect != null)
        {
            Vector3 burnPos = GameController.Instance.burnEffect.transform.position;
            burnPos.x = transform.position.x;
            GameController.Instance.burnEffect.transform.position = burnPos;
            GameController.Instance.burnEffect.Emit();
        }

        if (!isOtherPlayer)
        {
            UIController.Instance.killMark.gameObject.SetActive(false);
            UIController.Instance.flashBlindScene.gameObject.SetActive(false);
        }
        // A held knife goes back to the backpack so the ragdoll does not carry it.
        if (gunScript.type == WeaponType.KNIFE)
        {
            bladeTrail.enabled = false;

            weaponsList[gunIndex].transform.parent = bladeParentBackpack;
            weaponsList[gunIndex].ResetPosition();
        }
        // isDead is set one frame later by SetDead, so the rest of this frame still runs with
        // isDead false.
        StartCoroutine(SetDead());
        ragdoll.enabled = true;
        nameDisplay.gameObject.SetActive(false);
        hpDisplay.gameObject.SetActive(false);
        inWaterEffect.Clear(true);
        inWaterEffect.Stop(true);
        hpRegenEffect.emit = false;
        if (GameManager.playMode == PlayMode.OFFLINE)
        {
            // Offline stats record this agent as both killer and victim.
            GameController.Instance.offlineController.SetKillDeathInGame(info.agentInfo.id, info.agentInfo.id, 0, 0, 0, killMethod);

            UIController.Instance.deadGrayScreen.SetActive(true);
            GameplaySoundManager.Instance.PlayDie(
                info.agentInfo.className != SoldierClass.MEDIC, 1f);
            // The camera moves to a random living bot when one exists.
            Transform randomBotTransform = GameController.Instance.offlineController.GetRandomBotAliveTransform();
            if (randomBotTransform)
            {
                GameController.Instance.cameraController.ChangeTarget(randomBotTransform);
            }
            UIController.Instance.gamePausePanel.gamePausePanel.SetActive(false);

            UIController.Instance.scorePanel.gameObject.SetActive(true);
            UIController.Instance.buttonSurrender.SetActive(ChooseMapData.ModeName == GameMode.TEAM_DEATH_MATCH);
        }
        else if (GameManager.playMode == PlayMode.ONLINE)
        {

            // In bomb defusal any plant or defuse in progress is stopped and the site's action
            // cancelled, and the carrier's C4 marker is hidden.
            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOMB_DEFUSAL)
            {
                if (defuseC4Coroutine != null)
                {
                    StopCoroutine(defuseC4Coroutine);
                }
                if (plantC4Coroutine != null)
                {
                    StopCoroutine(plantC4Coroutine);
                }
                if (curBoomZone)
                {
                    curBoomZone.CancelBoomAction();
                }

                if (GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId == info.inGameId)
                {
                    SetC4Indicator(false);
                }
            }

            // A dying boss gets back its class HP maximum and loses the boss effect.
            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOSS)
            {
                hpDisplay.MaxHP = info.classData.maxHp;
                this.SetBossEffect(false);
            }

            // The local hero drops the C4 it carries, shows the death screen and passes the camera
            // to a random living hero.
            if (GameManager.Instance.curJoinedGame.state == MatchState.PLAYING && !isOtherPlayer)
            {
                UIController.Instance.gamePausePanel.gamePausePanel.SetActive(false);
                UIController.Instance.scorePanel.gameObject.SetActive(true);
                GameplaySoundManager.Instance.PlayDie(
                    info.classData.classId != (int)SoldierClass.MEDIC, 1f);

                DropC4();
                UIController.Instance.deadGrayScreen.SetActive(true);

                Transform randomTarget = GameController.Instance.onlineController.GetRandomHeroAliveTransform();
                if (randomTarget)
                {
                    GameController.Instance.cameraController.ChangeTarget(randomTarget);
                }
            }
            else if (GameManager.Instance.curJoinedGame.state == MatchState.PLAYING && isOtherPlayer)
            {
                if (GameController.Instance.InRangeSound(transform.position))
                {
                    GameplaySoundManager.Instance.PlayDie(
                        info.classData.classId != (int)SoldierClass.MEDIC, 0.75f);
                }
                if (GameController.Instance.cameraController.Target.name.Equals(name))
                {
                    Transform randomTarget = GameController.Instance.onlineController.GetRandomHeroAliveTransform();
                    if (randomTarget)
                    {
                        GameController.Instance.cameraController.ChangeTarget(randomTarget);
                    }
                }
            }
            ShowKillHistoryOnline();
        }
        else if (GameManager.playMode == PlayMode.ZOMBIE && killMethod == KillMethod.SELF)
        {
            Vector3 respawnNodePosition = GameController.Instance.zombieModeController.PlayerSpawnPoint.nodeList[zombiePlayerInfo.state.respawnPointId].position;
            RIP rip;
            if (GameController.Instance.zombieModeController.ripList.ContainsKey(zombiePlayerInfo.playerID))
            {
                rip = GameController.Instance.zombieModeController.ripList[zombiePlayerInfo.playerID];

                rip.ShowInPossition(respawnNodePosition, zombiePlayerInfo.playerID);
                rip.SetDeadPlayerInfo(zombiePlayerInfo);
            }
            else
            {
                rip = GameController.Instance.zombieModeController.poolController.InstantiateRIP();

                rip.ShowInPossition(respawnNodePosition, zombiePlayerInfo.playerID, false);
                rip.SetDeadPlayerInfo(zombiePlayerInfo);
            }

            if (!isOtherPlayer)
            {
                RespawnNow.Instance.SetPoint(respawnNodePosition, rip.transform);

                UIController.Instance.deadGrayScreen.SetActive(true);
                GameplaySoundManager.Instance.PlayDie(zombiePlayerInfo.soldier.soldierClass != SoldierClass.MEDIC, 1f);
            }
            else
            {
                if (GameController.Instance.cameraController.Target.name.Equals(name) && GameController.Instance.InRangeSound(transform.position))
                {
                    GameplaySoundManager.Instance.PlayDie(zombiePlayerInfo.soldier.soldierClass != SoldierClass.MEDIC, 0.75f);
                }
            }
        }
        // An active skill is stopped and its bonuses taken back by the mode's power-down.
        if (isSkillEnable)
        {
            if (skillCoroutine != null)
            {
                StopCoroutine(skillCoroutine);
            }
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                PowerDownSkillZombie();
            }
            else
            {
                PowerDownSkill();
            }
        }
    }

    /// <summary>
    /// Death from a status effect. killMethod is EFFECT for the whole call, including the kill-feed
    /// entry, and is set back to SELF at the end.
    /// </summary>
    public void DieByEffect(int killerID)
    {
        killMethod = KillMethod.EFFECT;
        if (GameManager.playMode == PlayMode.OFFLINE && !GameController.Instance.InCombat)
        {
            return;
        }
        if (isDead || gunScript == null || ragdoll == null || UIController.Instance.gamePausePanel.isGameOver)
        {
            return;
        }

        footStep.Stop();
        righHandAnimation.Stop();
        if (!isOtherPlayer)
        {
            UIController.Instance.killMark.gameObject.SetActive(false);
            UIController.Instance.flashBlindScene.gameObject.SetActive(false);
        }
        StartCoroutine(SetDead());
        ragdoll.enabled = true;
        nameDisplay.gameObject.SetActive(false);
        hpDisplay.gameObject.SetActive(false);
        inWaterEffect.Clear(true);
        inWaterEffect.Stop(true);
        hpRegenEffect.emit = false;
        if (GameManager.playMode == PlayMode.OFFLINE)
        {
            // Offline, the given killer is credited and the camera follows that bot when found.
            GameController.Instance.offlineController.SetKillDeathInGame(killerID, info.agentInfo.id, 0, 0, 0, KillMethod.EFFECT);

            UIController.Instance.deadGrayScreen.SetActive(true);
            GameplaySoundManager.Instance.PlayDie(
                info.agentInfo.className != SoldierClass.MEDIC, 1f);
            Transform killer = GameController.Instance.offlineController.GetBotTransformByID(killerID);
            if (killer)
            {
                GameController.Instance.cameraController.ChangeTarget(killer);
            }
            UIController.Instance.gamePausePanel.gamePausePanel.SetActive(false);
            UIController.Instance.scorePanel.gameObject.SetActive(true);
            UIController.Instance.buttonSurrender.SetActive(ChooseMapData.ModeName == GameMode.TEAM_DEATH_MATCH);
        }
        else if (GameManager.playMode == PlayMode.ONLINE)
        {

            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOMB_DEFUSAL)
            {
                if (defuseC4Coroutine != null)
                {
                    StopCoroutine(defuseC4Coroutine);
                }
                if (plantC4Coroutine != null)
                {
                    StopCoroutine(plantC4Coroutine);
                }
                if (curBoomZone)
                {
                    curBoomZone.CancelBoomAction();
                }

                if (GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId == info.inGameId)
                {
                    SetC4Indicator(false);
                }
            }

            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOSS)
            {
                hpDisplay.MaxHP = info.classData.maxHp;
                this.SetBossEffect(false);
            }

            if (GameManager.Instance.curJoinedGame.state == MatchState.PLAYING && !isOtherPlayer)
            {
                UIController.Instance.scorePanel.gameObject.SetActive(true);
                UIController.Instance.deadGrayScreen.SetActive(true);
                GameplaySoundManager.Instance.PlayDie(
                    info.classData.classId != (int)SoldierClass.MEDIC, 1f);

                DropC4();

                // Online the camera follows the killer, or any living hero when the killer is not
                // a hero.
                Transform killer = GameController.Instance.onlineController.GetHeroTransformByID(killerID);
                if (killer)
                {
                    GameController.Instance.cameraController.ChangeTarget(killer);
                }
                else
                {
                    GameController.Instance.cameraController.ChangeTarget(GameController.Instance.onlineController.GetRandomHeroAliveTransform());
                }
            }
            else if (GameManager.Instance.curJoinedGame.state == MatchState.PLAYING && isOtherPlayer)
            {
                if (GameController.Instance.cameraController.Target.name.Equals(name))
                {
                    if (GameController.Instance.InRangeSound(transform.position))
                    {
                        GameplaySoundManager.Instance.PlayDie(
                        info.classData.classId != (int)SoldierClass.MEDIC, 0.75f);
                    }

                    Transform randomTarget = GameController.Instance.onlineController.GetRandomHeroAliveTransform();
                    if (randomTarget)
                    {
                        GameController.Instance.cameraController.ChangeTarget(randomTarget);
                    }
                }
            }
            ShowKillHistoryOnline();
        }
        else if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            // Zombie effect deaths place the RIP marker where the hero died, not at the respawn
            // node.
            Vector3 diePosition = transform.position;
            RIP rip;
            if (GameController.Instance.zombieModeController.ripList.ContainsKey(zombiePlayerInfo.playerID))
            {
                rip = GameController.Instance.zombieModeController.ripList[zombiePlayerInfo.playerID];
                rip.ShowInPossition(diePosition, zombiePlayerInfo.playerID);
                rip.SetDeadPlayerInfo(zombiePlayerInfo);
            }
            else
            {
                rip = GameController.Instance.zombieModeController.poolController.InstantiateRIP();
                rip.ShowInPossition(diePosition, zombiePlayerInfo.playerID, false);
                rip.SetDeadPlayerInfo(zombiePlayerInfo);
            }

            if (!isOtherPlayer)
            {
                RespawnNow.Instance.SetPoint(diePosition, rip.transform);

                UIController.Instance.deadGrayScreen.SetActive(true);
                GameplaySoundManager.Instance.PlayDie(zombiePlayerInfo.soldier.soldierClass != SoldierClass.MEDIC, 1f);
            }
            else
            {
                if (GameController.Instance.cameraController.Target.name.Equals(name) && GameController.Instance.InRangeSound(transform.position))
                {
                    GameplaySoundManager.Instance.PlayDie(zombiePlayerInfo.soldier.soldierClass != SoldierClass.MEDIC, 0.75f);
                }
            }
        }
        killMethod = KillMethod.SELF;
    }

    /// <summary>
    /// Death with a ragdoll push along killerDir with the given force; headShot, grenade and knife
    /// are 0 or 1 flags for offline kill stats.
    /// </summary>
    private void Die(Vector3 killerDir, int killerID, float force, int headShot, int grenade, int knife)
    {
        if (GameManager.playMode == PlayMode.OFFLINE && !GameController.Instance.InCombat)
        {
            return;
        }
        if (isDead || gunScript == null || ragdoll == null || UIController.Instance.gamePausePanel.isGameOver)
        {
            return;
        }

        footStep.Stop();
        righHandAnimation.Stop();
        if (!isOtherPlayer)
        {
            UIController.Instance.killMark.gameObject.SetActive(false);
            UIController.Instance.flashBlindScene.gameObject.SetActive(false);
        }
        if (gunScript.type == WeaponType.KNIFE)
        {
            bladeTrail.enabled = false;

            weaponsList[gunIndex].transform.parent = bladeParentBackpack;
            weaponsList[gunIndex].ResetPosition();
        }
        StartCoroutine(SetDead());
        ragdoll.enabled = true;
        // Pushes the ragdoll along killerDir with the given force.
        ragdoll.TungXac(killerDir, force);
        nameDisplay.gameObject.SetActive(false);
        hpDisplay.gameObject.SetActive(false);
        inWaterEffect.Clear(true);
        inWaterEffect.Stop(true);
        hpRegenEffect.emit = false;
        if (GameManager.playMode == PlayMode.OFFLINE)
        {
            GameController.Instance.offlineController.SetKillDeathInGame(killerID, info.agentInfo.id, headShot, grenade, knife, killMethod);
            UIController.Instance.deadGrayScreen.SetActive(true);
            GameplaySoundManager.Instance.PlayDie(
                info.agentInfo.className != SoldierClass.MEDIC, 1f);
            Transform killer = GameController.Instance.offlineController.GetBotTransformByID(killerID);
            if (killer)
            {
                GameController.Instance.cameraController.ChangeTarget(killer);
            }
            UIController.Instance.gamePausePanel.gamePausePanel.SetActive(false);

            UIController.Instance.scorePanel.gameObject.SetActive(true);
            UIController.Instance.buttonSurrender.SetActive(ChooseMapData.ModeName == GameMode.TEAM_DEATH_MATCH);
        }
        else if (GameManager.playMode == PlayMode.ONLINE)
        {

            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOMB_DEFUSAL)
            {
                if (defuseC4Coroutine != null)
                {
                    StopCoroutine(defuseC4Coroutine);
                }
                if (plantC4Coroutine != null)
                {
                    StopCoroutine(plantC4Coroutine);
                }
                if (curBoomZone)
                {
                    curBoomZone.CancelBoomAction();
                }

                if (GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId == info.inGameId)
                {
                    SetC4Indicator(false);
                }
            }

            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOSS)
            {
                hpDisplay.MaxHP = info.classData.maxHp;
                this.SetBossEffect(false);
            }

            if (GameManager.Instance.curJoinedGame.state == MatchState.PLAYING && !isOtherPlayer)
            {
                UIController.Instance.scorePanel.gameObject.SetActive(true);
                UIController.Instance.deadGrayScreen.SetActive(true);
                GameplaySoundManager.Instance.PlayDie(
                    info.classData.classId != (int)SoldierClass.MEDIC, 1f);

                DropC4();

                Transform killer = GameController.Instance.onlineController.GetHeroTransformByID(killerID);
                if (killer)
                {
                    GameController.Instance.cameraController.ChangeTarget(killer);
                }
                else
                {
                    GameController.Instance.cameraController.ChangeTarget(GameController.Instance.onlineController.GetRandomHeroAliveTransform());
                }
            }
            else if (GameManager.Instance.curJoinedGame.state == MatchState.PLAYING && isOtherPlayer)
            {
                if (GameController.Instance.cameraController.Target.name.Equals(name))
                {
                    if (GameController.Instance.InRangeSound(transform.position))
                    {
                        GameplaySoundManager.Instance.PlayDie(
                            info.classData.classId != (int)SoldierClass.MEDIC, 0.75f);
                    }

                    Transform randomTarget = GameController.Instance.onlineController.GetRandomHeroAliveTransform();
                    if (randomTarget)
                    {
                        GameController.Instance.cameraController.ChangeTarget(randomTarget);
                    }
                }
            }
            ShowKillHistoryOnline();
        }
        else if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            // Zombie self kills put the RIP marker at the respawn node, other kills at the death
            // position.
            Vector3 diePosition = Vector3.zero;
            if (killMethod == KillMethod.SELF)
            {
                diePosition = GameController.Instance.zombieModeController.PlayerSpawnPoint.nodeList[zombiePlayerInfo.state.respawnPointId].position;
            }
            else
            {
                diePosition = transform.position;
            }
            RIP rip;
            if (GameController.Instance.zombieModeController.ripList.ContainsKey(zombiePlayerInfo.playerID))
            {
                rip = GameController.Instance.zombieModeController.ripList[zombiePlayerInfo.playerID];
                rip.ShowInPossition(diePosition, zombiePlayerInfo.playerID);
                rip.SetDeadPlayerInfo(zombiePlayerInfo);
            }
            else
            {
                rip = GameController.Instance.zombieModeController.poolController.InstantiateRIP();
                rip.ShowInPossition(diePosition, zombiePlayerInfo.playerID, false);
                rip.SetDeadPlayerInfo(zombiePlayerInfo);
            }

            if (!isOtherPlayer)
            {
                RespawnNow.Instance.SetPoint(diePosition, rip.transform);

                UIController.Instance.deadGrayScreen.SetActive(true);
                GameplaySoundManager.Instance.PlayDie(zombiePlayerInfo.soldier.soldierClass != SoldierClass.MEDIC, 1f);
            }
            else
            {
                if (GameController.Instance.cameraController.Target.name.Equals(name) && GameController.Instance.InRangeSound(transform.position))
                {
                    GameplaySoundManager.Instance.PlayDie(zombiePlayerInfo.soldier.soldierClass != SoldierClass.MEDIC, 0.75f);
                }
            }
        }

        fury.emit = false;
        if (isSkillEnable)
        {
            if (skillCoroutine != null)
            {
                StopCoroutine(skillCoroutine);
            }
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                PowerDownSkillZombie();
            }
            else
            {
                PowerDownSkill();
            }
        }
    }

    /// <summary>
    /// The local hero toggles its facing flag and the visual flip together; remote copies toggle
    /// only the visual, since their flag comes from snapshots. The two stay paired only while every
    /// facing change goes through here.
    /// </summary>
    public void Flip()
    {
        if (!isOtherPlayer)
        {
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                zombiePlayerInfo.input.isFacingRight = !zombiePlayerInfo.input.isFacingRight;
            }
            else
            {
                info.inputData.isFacingRight = !info.inputData.isFacingRight;
            }
        }
        puppetControl.flip = !puppetControl.flip;
    }

    /// <summary>
    /// Prepares a fresh body: faces right, detaches from any parent, ends zero gravity, puts the
    /// active weapon back in its hand, and restores the panels and grenade button for the local
    /// player.
    /// </summary>
    public void ClearForReborn()
    {
        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            zombiePlayerInfo.input.isFacingRight = true;
            isDelayGroundCheck = false;
        }
        else
        {
            info.inputData.isFacingRight = true;
        }
        // Clears any parent the hero may have been attached to.
        transform.parent = null;
        isInZeroGraviy = false;
        if (gunScript.type == WeaponType.KNIFE)
        {
            GunTransform.parent = bladeHandOnAnimation;
            GunTransform.localPosition = Vector3.zero;
            GunTransform.localEulerAngles = Vector3.zero;
            ResetBladePosition();
        }
        else if (gunScript.isPrimaryWeapon)
        {
            GunTransform.parent = rightHand;
            gunScript.ResetPosition();
        }
        else
        {
            weaponsList[1].transform.parent = rightHand;
            weaponsList[1].ResetPosition();
        }

        if (!isOtherPlayer)
        {
            // Online, the panels come back during play only in death match, boss and
            // capture-the-flag modes; other online modes keep them as they are.
            if (GameManager.playMode == PlayMode.ONLINE && GameManager.Instance.curJoinedGame != null)
            {
                GameMode mode = (GameMode)GameManager.Instance.curJoinedGame.mode;
                if (mode == GameMode.DEATH_MATCH || mode == GameMode.BOSS || mode == GameMode.CAPTURE_THE_FLAG)
                {
                    if (GameManager.Instance.curJoinedGame.state == MatchState.PLAYING)
                    {
                        UIController.Instance.deadGrayScreen.SetActive(false);
                        UIController.Instance.gamePausePanel.gamePausePanel.SetActive(false);
                        UIController.Instance.scorePanel.gameObject.SetActive(true);
                        UIController.Instance.inputPanel.SetActive(true);
                    }
                }
            }
            else if (ChooseMapData.ModeName == GameMode.DEATH_MATCH)
            {
                UIController.Instance.deadGrayScreen.SetActive(false);
                UIController.Instance.gamePausePanel.gamePausePanel.SetActive(false);
                UIController.Instance.scorePanel.gameObject.SetActive(true);
                UIController.Instance.inputPanel.SetActive(true);
            }
        }

        if (!isOtherPlayer)
        {
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                UIController.Instance.buttonNade.gameObject.SetActive(zombiePlayerInfo.input.canUseGrenade);
            }
            else
            {
                UIController.Instance.buttonNade.gameObject.SetActive(info.inputData.canUseGrenade);
            }
        }
    }

    /// <summary>
    /// Resets for a new life: camera, position and full HP per mode, cleared death and regeneration
    /// flags, name and HP bar shown, both weapons refilled, gun enabled, ragdoll off, hand
    /// animation reset.
    /// </summary>
    public void ResetAttribute()
    {
        if (!isOtherPlayer)
        {
            GameController.Instance.cameraController.Target = transform;
        }
        if (GameManager.playMode == PlayMode.OFFLINE)
        {
            // The visual flip is cleared directly and facing restored by ClearForReborn, so team 2
            // calls Flip once to face left again.
            puppetControl.flip = false;
            transform.position = GameController.Instance.GetRespawnPoint(info.agentInfo.team);
            info.stateData.Hp = info.agentInfo.maxHP;
            hpDisplay.SetHp(info.agentInfo.maxHP, isOtherPlayer);
            if (info.agentInfo.team == 2)
            {
                Flip();
            }
            if (GameManager.offlineMode == OfflineMode.MISSION)
            {
                // Mission grenade button shows only when the equipped grenade type has stock in
                // the inventory.
                GrenadeType curGrenadeType = (GrenadeType)GameManager.Instance.signalR.dataCache.SOLDIER.equipped_grenade;

                switch (curGrenadeType)
                {
                    case GrenadeType.NOTHING:
                        UIController.Instance.buttonNade.gameObject.SetActive(false);
                        break;
                    case GrenadeType.EXPLOSIVE:
                        UIController.Instance.buttonNade.gameObject.SetActive(GameManager.Instance.signalR.dataCache.INVENTORY.grenade_explosive > 0);
                        break;
                    case GrenadeType.FLASH_BANG:
                        UIController.Instance.buttonNade.gameObject.SetActive(GameManager.Instance.signalR.dataCache.INVENTORY.grenade_flashbang > 0);
                        break;
                    case GrenadeType.SMOKE:
                        UIController.Instance.buttonNade.gameObject.SetActive(GameManager.Instance.signalR.dataCache.INVENTORY.grenade_smoke > 0);
                        break;
                }
            }
        }
        else if (GameManager.playMode == PlayMode.ONLINE)
        {
            // Online, position and dest both come from the record so a remote copy does not glide
            // from its death spot.
            puppetControl.flip = false;
            transform.position = info.stateData.position.Vector3();
            dest = info.stateData.position.Vector3();
            info.stateData.Hp = info.classData.maxHp;
            hpDisplay.SetHp(info.stateData.Hp, isOtherPlayer);

            if (info.stateData.teamId == (int)TeamID.TERRORIST && !isOtherPlayer)
            {
                Flip();
            }
        }
        else
        {
            puppetControl.flip = false;
            transform.position = zombiePlayerInfo.state.Position();
            dest = zombiePlayerInfo.state.Position();
            zombiePlayerInfo.state.hp = zombiePlayerInfo.soldier.maxHp;
            hpDisplay.SetHp(zombiePlayerInfo.state.hp, isOtherPlayer);
        }


        isDead = false;
        isRespawning = false;
        // Stops a regeneration that may still hold the old iterator before the new life.
        StopCoroutine(regenHP);
        isHpRegening = false;
        hpRegenEffect.emit = false;

        nameDisplay.gameObject.SetActive(true);
        inWaterEffect.Stop();
        if (!isOtherPlayer)
        {
            hpDisplay.gameObject.SetActive(true);
        }

        // (gunIndex + 1) % 2 is the inactive slot, e.g. slot 0 active refills slot 1 here and slot
        // 0 on the next line.
        weaponsList[(gunIndex + 1) % 2].ResetAmmo();
        gunScript.ResetAmmo();
        gunScript.enabled = true;
        ragdoll.enabled = false;

        handAnimationEventControl.ResetAnim();
    }

    /// <summary>
    /// Moves the gun to the left hand at the same world position, then plays the reload clip.
    /// </summary>
    public void ChangeWeaponPositionAndReloadAnimation()
    {
        if (isDead)
        {
            return;
        }
        righHandAnimation.Stop();
        Vector3 currentPosition = GunTransform.position;
        GunTransform.parent = leftHand;
        GunTransform.position = currentPosition;
        righHandAnimation.Play("ReloadFake");
    }

    /// <summary>
    /// Takes effect only when grounded: detaches from any parent, turns off kinematic mode so
    /// forces apply, flags the jump for FixedUpdate, and pauses ground checks 0.4 s so the ray does
    /// not re-ground the hero at takeoff.
    /// </summary>
    public void Jump()
    {
        if (isDead)
        {
            return;
        }
        if (grounded)
        {
            inWaterEffect.Stop();
            transform.parent = null;
            if (rigidbody2D.isKinematic)
            {
                rigidbody2D.isKinematic = false;
            }
            if (!isOtherPlayer)
            {
                if (GameManager.playMode == PlayMode.ZOMBIE)
                {
                    zombiePlayerInfo.input.isJumped = true;
                }
                else
                {
                    info.inputData.isJumped = true;
                }
            }
            jump = true;
            isDelayGroundCheck = true;
            grounded = false;
            lowerBodyAnimation.CrossFade("Jump", 0.2f);

            StartCoroutine(SetDelayGroundCheck());
        }
    }

    /// <summary>
    /// The weapon goes to the left hand so the right arm can play the throw; the local hero records
    /// the throw and grenade type for sending and, outside the tutorial, hides the grenade button.
    /// </summary>
    public void ThrowNade()
    {
        if (isDead)
        {
            return;
        }
        righHandAnimation.Stop();

        GunTransform.parent = leftHand;

        righHandAnimation.Play("ThrowNade");
        
        if (!isOtherPlayer)
        {
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                zombiePlayerInfo.input.isThrowGrenade = true;
                zombiePlayerInfo.input.grenadeType = (int)HandAnimationEventControl.type;
            }
            else
            {
                info.inputData.isThrowGrenade = true;
                info.inputData.grenadeType = (int)HandAnimationEventControl.type;
            }
            GameplaySoundManager.Instance.PlayThrowGrenade();
            if (GameManager.offlineMode != OfflineMode.TUTORIAL)
            {
                UIController.Instance.buttonNade.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Puts the weapon back after a throw: guns into the right hand as its first child, knives onto
    /// the blade pivot with a reset pose. Online and zombie players clear the throw flag.
    /// </summary>
    public void EndThrowNade()
    {
        if (isDead)
        {
            return;
        }
        righHandAnimation.Stop();

        if (gunScript.type != WeaponType.KNIFE)
        {
            GunTransform.parent = rightHand;
            GunTransform.SetAsFirstSibling();
            gunScript.ResetPosition();
        }
        else
        {
            GunTransform.parent = bladeHandOnAnimation;
            GunTransform.localPosition = Vector3.zero;
            GunTransform.localEulerAngles = Vector3.zero;
            ResetBladePosition();
        }

        if (!isOtherPlayer)
        {
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                zombiePlayerInfo.input.isThrowGrenade = false;
            }
            else if (GameManager.playMode == PlayMode.ONLINE)
            {
                info.inputData.isThrowGrenade = false;
            }
        }

        aimControl.ResetRightHandControl();
    }

    /// <summary>
    /// Starts a blade swing only while the arm is idle. The local player gets a 2 s button
    /// cool-down, a full-volume sound and a fire flag for sending; remote copies play it at half
    /// volume in range.
    /// </summary>
    public void StartBlade()
    {
        if (IsRightHandCanPlayingAnimation)
        {
            ResetBladePosition();
            righHandAnimation.Stop();
            righHandAnimation.CrossFade("Blade", 0.2f);
            if (!isOtherPlayer)
            {
                UIController.Instance.StartCoolDownButtonEffect(2f);

                GameplaySoundManager.Instance.PlayShoot(WeaponType.KNIFE, 1f);
                if (GameManager.playMode == PlayMode.ZOMBIE)
                {
                    zombiePlayerInfo.input.isFired = true;
                }
                else
                {
                    info.inputData.isFired = true;
                }
            }
            else
            {
                if (GameController.Instance.InRangeSound(transform.position))
                {
                    GameplaySoundManager.Instance.PlayShoot(WeaponType.KNIFE, 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// Ends a swing: clears the fire flag, stops the arm, resets the pivot to zero position and 120
    /// degrees about z, and hides the trail.
    /// </summary>
    public void ResetBladePosition()
    {
        if (!isOtherPlayer)
        {
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                zombiePlayerInfo.input.isFired = false;
            }
            else
            {
                info.inputData.isFired = false;
            }
        }
        righHandAnimation.Stop();

        aimControl.ResetRightHandControl();

        bladeHandOnAnimation.localPosition = Vector3.zero;
        bladeHandOnAnimation.localEulerAngles = Vector3.forward * 120f;

        bladeTrail.enabled = false;
    }

    /// <summary>
    /// Only turns the trail on; ResetBladePosition and the Die overloads turn it off.
    /// </summary>
    public void StartBladeTrailEffect()
    {
        bladeTrail.enabled = true;
    }

    /// <summary>
    /// Swaps between the two weapons. Refused while dead or during any arm animation. The local
    /// hero cycles the slot and records it; remote copies take the slot from their record and hand
    /// the new weapon to the network controller.
    /// </summary>
    public void SwitchWeapon()
    {
        if (isDead)
        {
            return;
        }
        if (righHandAnimation.isPlaying)
        {
            return;
        }

        // A knife is disabled and moved to the backpack rather than hidden; a gun is deactivated.
        if (gunScript.type == WeaponType.KNIFE)
        {
            gunScript.enabled = false;

            bladeTrail.enabled = false;

            weaponsList[gunIndex].transform.parent = bladeParentBackpack;
            weaponsList[gunIndex].ResetPosition();
        }
        else
        {
            weaponsList[gunIndex].gameObject.SetActive(false);
        }

        if (isOtherPlayer)
        {
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                if (zombiePlayerInfo.input.isUsePrimary)
                {
                    gunIndex = 0;
                }
                else
                {
                    gunIndex = 1;
                }
            }
            else
            {
                gunIndex = info.inputData.gunIndex;
            }
            networkPlayerInputController.SetGunScript(weaponsList[gunIndex]);
        }

        else
        {
            // Two slots, so the index alternates 0, 1, 0.
            gunIndex += 1;
            gunIndex %= weaponsList.Length;

            if (GameManager.playMode == PlayMode.ONLINE)
            {
                info.inputData.gunIndex = gunIndex;
            }
            else if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                if (gunIndex == 0)
                {
                    zombiePlayerInfo.input.isUsePrimary = true;
                }
                else
                {
                    zombiePlayerInfo.input.isUsePrimary = false;
                }
            }
        }
        weaponsList[gunIndex].gameObject.SetActive(true);

        
        gunScript = weaponsList[gunIndex];
        gunScript.aimControl = aimControl;

        // Weapon stats come from the agent offline or from DataLoader by class online; zombie
        // weapons keep theirs.
        if (GameManager.playMode != PlayMode.ZOMBIE)
        {
            gunScript.soldierInfo = GameManager.playMode == PlayMode.OFFLINE ? info.agentInfo.soldierData : DataLoader.soldierData[info.classData.classId];
        }

        if (gunScript.type == WeaponType.KNIFE)
        {
            gunScript.enabled = true;
            GunTransform.parent = bladeHandOnAnimation;
            GunTransform.localPosition = Vector3.zero;
            GunTransform.localEulerAngles = Vector3.zero;
            aimControl.ResetRightHandControl();
            // Knife speed: from a gun's defaultSpeed 3 the bonus is 0.9, giving 3.9; switching
            // back passes 3 - 3.9 = -0.9 and returns to 3.
            reCaculatorSpeedWhenChangeWeapon(3.9f - defaultSpeed);
            if (!isOtherPlayer)
            {
                GameController.Instance.SetTextAmmoInfo(1, 1);
                UIController.Instance.buttonReload.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!isOtherPlayer)
            {
                GameController.Instance.SetTextAmmoInfo(GunScript.ammoPerClip, GunScript.ammo);
                UIController.Instance.buttonReload.gameObject.SetActive(true);
            }
            reCaculatorSpeedWhenChangeWeapon(3f - defaultSpeed);
            gunScript.ResetPosition();
        }

        if (!isOtherPlayer)
        {
            // The button shows the weapon a switch would give: the pistol icon while the primary
            // is active, the knife icon while the secondary is active and the primary is a knife,
            // otherwise the rifle icon.
            if (gunScript.isPrimaryWeapon)
            {
                UIController.Instance.buttonChangeWeapon.sprite = UIController.Instance.spritePistol;
            }
            else if (weaponsList[0].type == WeaponType.KNIFE)
            {
                UIController.Instance.buttonChangeWeapon.sprite = UIController.Instance.spriteKnive;
            }
            else
            {
                UIController.Instance.buttonChangeWeapon.sprite = UIController.Instance.spriteRifle;
            }

            if (gunScript.type == WeaponType.GUN_MEDIC || gunScript.type == WeaponType.PISTOL)
            {
                UIController.Instance.shootCoolDown.gameObject.SetActive(false);
            }
            else
            {
                UIController.Instance.shootCoolDown.gameObject.SetActive(true);
            }
        }
    }
    public void Reload()
    {
        gunScript.ReloadManual();
    }

    /// <summary>
    /// Keeps the coroutine so the Die methods can stop it early.
    /// </summary>
    public void UseSkill()
    {
        skillCoroutine = ActiveSkill();
        StartCoroutine(skillCoroutine);
    }

    /// <summary>
    /// Powers up, waits the 10 s skill time, then powers down, using the zombie variants in zombie
    /// mode.
    /// </summary>
    private IEnumerator ActiveSkill()
    {
        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            PowerUpSkillZombie();
            yield return skillTime;
            PowerDownSkillZombie();
        }
        else
        {
            PowerUpSkill();
            yield return skillTime;
            PowerDownSkill();
        }
    }

    /// <summary>
    /// Ends a skill: regeneration goes back to one tick per second, and for the local hero the
    /// class armor bonus is taken back and the gun stats restored. In every case maxSpeed ends at
    /// defaultSpeed and CheckSpeedDebuffSlow then applies any slow that has run out.
    /// </summary>
    private void PowerDownSkill()
    {
        hpRegenDelayTime = new WaitForSeconds(1f);
        if (!isOtherPlayer)
        {
            switch ((SoldierClass)info.classData.classId)
            {
                case SoldierClass.SNIPER:
                    maxSpeed -= 0.3f;
                    break;
                case SoldierClass.COMMANDO:
                    maxSpeed -= 0.9f;
                    // Takes back 20 percent of base armor; with base 0.3, PowerUpSkill's 0.3 * 1.2
                    // = 0.36 returns to 0.36 - 0.06 = 0.3.
                    info.classData.armor -= defaultAmmor * 0.2f;
                    if (GameManager.playMode == PlayMode.OFFLINE)
                    {
                        info.agentInfo.soldierData.ARMOR -= defaultAmmor * 0.2f;
                    }
                    break;
                case SoldierClass.MEDIC:
                    hpRegenDelayTime = new WaitForSeconds(1f);
                    maxSpeed -= 0.6f;
                    break;
                case SoldierClass.TANK:
                    // Takes back one base armor; with base 0.3, the doubled 0.6 returns to 0.3.
                    info.classData.armor -= defaultAmmor;
                    if (GameManager.playMode == PlayMode.OFFLINE)
                    {
                        info.agentInfo.soldierData.ARMOR -= defaultAmmor;
                    }
                    hpRegenDelayTime = new WaitForSeconds(1f);
                    maxSpeed -= 0.45f;
                    break;
            }
            isSkillEnable = false;
            info.inputData.isUsingSkill = false;
            gunScript.SetGunStatWhenEndSkill();
        }
        fury.emit = false;

        maxSpeed = defaultSpeed;
        CheckSpeedDebuffSlow();
    }

    /// <summary>
    /// Zombie-mode counterpart of PowerDownSkill, working on the zombie soldier's armor and input
    /// flags.
    /// </summary>
    private void PowerDownSkillZombie()
    {
        hpRegenDelayTime = new WaitForSeconds(1f);
        if (!isOtherPlayer)
        {
            switch (zombiePlayerInfo.soldier.soldierClass)
            {
                case SoldierClass.SNIPER:
                    maxSpeed -= 0.3f;
                    break;
                case SoldierClass.COMMANDO:
                    maxSpeed -= 0.9f;
                    zombiePlayerInfo.soldier.armor -= defaultAmmor * 0.2f;
                    break;
                case SoldierClass.MEDIC:
                    hpRegenDelayTime = new WaitForSeconds(1f);
                    maxSpeed -= 0.6f;
                    break;
                case SoldierClass.TANK:
                    zombiePlayerInfo.soldier.armor -= defaultAmmor;
                    hpRegenDelayTime = new WaitForSeconds(1f);
                    maxSpeed -= 0.45f;
                    break;
            }
            isSkillEnable = false;
            zombiePlayerInfo.input.isUsingSkill = false;
            gunScript.SetGunStatWhenEndSkill();
        }
        fury.emit = false;

        maxSpeed = defaultSpeed;
        CheckSpeedDebuffSlow();
    }



    /// <summary>
    /// Starts a skill: resets the kill counter and sets the skill flags. The local hero gets class
    /// bonuses to speed, armor, HP or regeneration and skill gun stats; a remote medic outside
    /// death match heals one nearby player.
    /// </summary>
    private void PowerUpSkill()
    {
        killForSkill = 0;
        isSkillEnable = true;
        info.inputData.isUsingSkill = true;
        if (!isOtherPlayer)
        {
            GameplaySoundManager.Instance.PlaySkill((SoldierClass)(info.classData.classId), 1f);
            UIController.Instance.buttonSkill.gameObject.SetActive(false);
            this.SetOldSpeed();
            switch ((SoldierClass)info.classData.classId)
            {
                case SoldierClass.SNIPER:
                    maxSpeed += 0.3f;
                    break;
                case SoldierClass.COMMANDO:
                    maxSpeed += 0.9f;
                    // Commando armor grows by 20 percent of its current value, e.g. 0.3 becomes
                    // 0.36.
                    info.classData.armor += info.classData.armor * 0.2f;
                    if (GameManager.playMode == PlayMode.OFFLINE)
                    {
                        info.agentInfo.soldierData.ARMOR += info.agentInfo.soldierData.ARMOR * 0.2f;
                    }
                    break;
                case SoldierClass.MEDIC:
                    // Medics heal 20 percent of the bar maximum, capped at it: a 150 HP bar gives
                    // 30, so 140 becomes 150. Regeneration also speeds up to one tick every 0.5 s.
                    int bonusHp = Mathf.RoundToInt(hpDisplay.MaxHP * 0.2f);
                    GameController.Instance.SetStats(MissionType.HEAL_HP, bonusHp);
                    info.stateData.Hp += bonusHp;
                    if (info.stateData.Hp > hpDisplay.MaxHP)
                    {
                        info.stateData.Hp = hpDisplay.MaxHP;
                    }
                    hpDisplay.SetHp(info.stateData.Hp, false);

                    hpRegenDelayTime = new WaitForSeconds(0.5f);
                    maxSpeed += 0.6f;
                    if (GameManager.playMode == PlayMode.OFFLINE && ChooseMapData.ModeName != GameMode.DEATH_MATCH)
                    {
                        // Offline outside death match, friendly bots within 5 units whose parent
                        // name starts with "AI_" also get 20 percent of their own maximum back,
                        // capped.
                        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 5f, TagList.forOverlapLayer);
                        for (int i = 0; i < cols.Length; i++)
                        {
                            Transform scanHit = cols[i].transform.parent;
                            if (scanHit.CompareTag("Friend") && scanHit != transform && scanHit.name.StartsWith("AI_"))
                            {
                                AIController aiControl = GameController.Instance.offlineController.GetAiControlByGameobjectName(scanHit.name);
                                if (aiControl)
                                {
                                    aiControl.agentInfo.hp += Mathf.RoundToInt(aiControl.agentInfo.maxHP * 0.2f);
                                    if (aiControl.agentInfo.hp > aiControl.agentInfo.maxHP)
                                    {
                                        aiControl.agentInfo.hp = aiControl.agentInfo.maxHP;
                                    }
                                }
                            }
                        }
                    }
                    break;
                case SoldierClass.TANK:
                    // Tank armor doubles, e.g. 0.3 becomes 0.6, and regeneration ticks every 0.8
                    // s.
                    info.classData.armor += info.classData.armor;
                    if (GameManager.playMode == PlayMode.OFFLINE)
                    {
                        info.agentInfo.soldierData.ARMOR += info.agentInfo.soldierData.ARMOR;
                    }
                    hpRegenDelayTime = new WaitForSeconds(0.8f);
                    maxSpeed += 0.45f;
                    break;
            }
            gunScript.SetGunStatWhenUseSkill();
        }
        else
        {
            if (GameController.Instance.InRangeSound(transform.position))
            {
                GameplaySoundManager.Instance.PlaySkill((SoldierClass)(info.classData.classId), 0.5f);
            }
            // A remote medic's skill heals on this machine: the first hero tagged "Player" within
            // 5 units gets RegenHpFromMedic, but only when this medic is tagged "Friend". The hero
            // is found by parsing its GameObject name as an id.
            if ((SoldierClass)info.classData.classId == SoldierClass.MEDIC && GameManager.Instance.curJoinedGame.mode != (int)GameMode.DEATH_MATCH)
            {
                Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 5f, TagList.forOverlapLayer);
                for (int i = 0; i < cols.Length; i++)
                {
                    Transform scanHit = cols[i].transform.parent;
                    if (scanHit.CompareTag("Player") && scanHit != transform && gameObject.CompareTag("Friend"))
                    {
                        HeroController heroController = GameController.Instance.GetHeroController(int.Parse(scanHit.name));
                        if (heroController)
                        {
                            heroController.RegenHpFromMedic();
                            break;
                        }
                    }
                }
            }
        }
        fury.emit = true;
    }

    /// <summary>
    /// Zombie-mode counterpart of PowerUpSkill; the remote medic heal has no death-match check
    /// here.
    /// </summary>
    private void PowerUpSkillZombie()
    {
        killForSkill = 0;
        isSkillEnable = true;
        zombiePlayerInfo.input.isUsingSkill = true;
        if (!isOtherPlayer)
        {
            GameplaySoundManager.Instance.PlaySkill(zombiePlayerInfo.soldier.soldierClass, 1f);
            UIController.Instance.buttonSkill.gameObject.SetActive(false);
            this.SetOldSpeed();
            switch (zombiePlayerInfo.soldier.soldierClass)
            {
                case SoldierClass.SNIPER:
                    maxSpeed += 0.3f;
                    break;
                case SoldierClass.COMMANDO:
                    maxSpeed += 0.9f;
                    zombiePlayerInfo.soldier.armor += zombiePlayerInfo.soldier.armor * 0.2f;
                    break;
                case SoldierClass.MEDIC:
                    int bonusHp = Mathf.RoundToInt(hpDisplay.MaxHP * 0.2f);
                    GameController.Instance.SetStats(MissionType.HEAL_HP, bonusHp);
                    zombiePlayerInfo.state.hp += bonusHp;
                    if (zombiePlayerInfo.state.hp > hpDisplay.MaxHP)
                    {
                        zombiePlayerInfo.state.hp = hpDisplay.MaxHP;
                    }
                    hpDisplay.SetHp(zombiePlayerInfo.state.hp, false);

                    hpRegenDelayTime = new WaitForSeconds(0.5f);
                    maxSpeed += 0.6f;
                    break;
                case SoldierClass.TANK:
                    zombiePlayerInfo.soldier.armor += zombiePlayerInfo.soldier.armor;
                    hpRegenDelayTime = new WaitForSeconds(0.8f);
                    maxSpeed += 0.45f;
                    break;
            }
            gunScript.SetGunStatWhenUseSkill();
        }
        else
        {
            if (GameController.Instance.InRangeSound(transform.position))
            {
                GameplaySoundManager.Instance.PlaySkill(zombiePlayerInfo.soldier.soldierClass, 0.5f);
            }
            if (zombiePlayerInfo.soldier.soldierClass == SoldierClass.MEDIC)
            {
                Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 5f, TagList.forOverlapLayer);
                for (int i = 0; i < cols.Length; i++)
                {
                    Transform scanHit = cols[i].transform.parent;
                    if (scanHit.CompareTag("Player") && scanHit != transform && gameObject.CompareTag("Friend"))
                    {
                        HeroController heroController = GameController.Instance.GetHeroController(int.Parse(scanHit.name));
                        if (heroController)
                        {
                            heroController.RegenHpFromMedic();
                            break;
                        }
                    }
                }
            }
        }
        fury.emit = true;
    }

    /// <summary>
    /// Re-enables ground checks after the 0.4 s delayTime.
    /// </summary>
    private IEnumerator SetDelayGroundCheck()
    {
        yield return delayTime;
        isDelayGroundCheck = false;
    }

    private WaitForSeconds delayTime;

    /// <summary>
    /// Refreshes the HP bar and shows the heal particles for 4 s.
    /// </summary>
    private IEnumerator ShowRegenHpEffect()
    {
        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            hpDisplay.SetHp(zombiePlayerInfo.state.hp, false);
        }
        else
        {
            hpDisplay.SetHp(info.stateData.Hp, false);
        }
        hpRegenEffect.emit = true;
        yield return waitTime;
        hpRegenEffect.emit = false;
    }

    /// <summary>
    /// Adds hpRegen per tick until HP reaches the bar maximum, clamping and stopping there. With
    /// regen 5 and 92 of 100: 97, then 102 is clamped to 100 and the loop ends. hpRegenDelayTime is
    /// read at every tick, so a skill change affects the next tick.
    /// </summary>
    private IEnumerator RegenHP()
    {
        while (isHpRegening)
        {
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                zombiePlayerInfo.state.hp += zombiePlayerInfo.soldier.hpRegen;
                if (zombiePlayerInfo.state.hp >= hpDisplay.MaxHP)
                {
                    zombiePlayerInfo.state.hp = hpDisplay.MaxHP;
                    isHpRegening = false;
                    hpRegenEffect.emit = false;
                }
                hpDisplay.SetHp(zombiePlayerInfo.state.hp, isOtherPlayer);
            }
            else
            {
                info.stateData.Hp += info.classData.hpRegen;
                if (info.stateData.Hp >= hpDisplay.MaxHP)
                {
                    info.stateData.Hp = hpDisplay.MaxHP;
                    isHpRegening = false;
                    hpRegenEffect.emit = false;
                }
                hpDisplay.SetHp(info.stateData.Hp, isOtherPlayer);
            }
            yield return hpRegenDelayTime;
        }
    }

    /// <summary>
    /// Waits to the end of the frame, then marks the hero dead and stops regeneration; in zombie
    /// mode the local hero sends its final state first and the object is disabled until Respawn
    /// re-enables it.
    /// </summary>
    private IEnumerator SetDead()
    {
        yield return waitToSetDead;
        StopCoroutine(regenHP);
        isDead = true;
        isHpRegening = false;

        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            if (!isOtherPlayer)
            {
                GameManager.Instance.zombiePlayerInfo.SetPositionAndInputData(zombiePlayerInfo);
                GameHubSplitter.SendClientInfo();
            }
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// After 3 s, points the camera at a random living hero outside zombie mode; SetMiddleJoined
    /// uses it when the first pick was this hero.
    /// </summary>
    private IEnumerator ScheduleGetTargetForCameraIfNull()
    {
        yield return undamageableTime;
        Transform t = GameController.Instance.onlineController.GetRandomHeroAliveTransform();
        if (t != null && GameManager.playMode != PlayMode.ZOMBIE)
        {
            GameController.Instance.cameraController.Target = t;
        }
    }

    /// <summary>
    /// Raw damage to the local hero without armor, weapon effects or the spawn-protection check,
    /// used here by the kill floor with 99999. It stops regeneration, and at 0 HP dies as a self
    /// kill.
    /// </summary>
    public void GetDamage(int damage, int damageDealerId, BodyPart gotDamagePart)
    {
        if (isDead || isOtherPlayer)
        {
            return;
        }
        bloodHit.Emit();
        lastHitTime = Time.realtimeSinceStartup;
        isHpRegening = false;
        hpRegenEffect.emit = false;
        StopCoroutine(regenHP);

        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            zombiePlayerInfo.state.GetDamage(damage);
            hpDisplay.SetHp(zombiePlayerInfo.state.hp, isOtherPlayer);
            if (zombiePlayerInfo.state.hp <= 0)
            {
                this.killMethod = KillMethod.SELF;
                Die();
            }
        }
        else
        {
            info.stateData.GetDamage(damage, damageDealerId, gotDamagePart);
            hpDisplay.SetHp(info.stateData.Hp, isOtherPlayer);
            if (info.stateData.Hp <= 0)
            {
                this.killMethod = KillMethod.SELF;
                Die();
            }
        }
    }
    /// <summary>
    /// Damage from a status effect. In zombie and online modes spawn protection blocks it, only the
    /// local hero changes HP, but a remote copy whose record shows 0 HP still dies; the state is
    /// flagged for sending. A red "-N" number floats 1.2 units above the hero, and regeneration
    /// restarts its 3 s wait.
    /// </summary>
    public void GetDamageByEffect(int damage, int damageDealerId, BodyPart gotDamagePart)
    {
        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            if (isDead || zombiePlayerInfo.state.hp <= 0 || undamageableEffect.enabled)
            {
                return;
            }
            if (!isOtherPlayer)
            {
                zombiePlayerInfo.state.GetDamage(damage);
                hpDisplay.SetHp(zombiePlayerInfo.state.hp, isOtherPlayer);
            }
            if (zombiePlayerInfo.state.hp <= 0)
            {
                DieByEffect(damageDealerId);
            }
            isStateChanged = true;
        }
        else if(GameManager.playMode == PlayMode.ONLINE)
        {
            if (isDead || info.stateData.Hp <= 0 || undamageableEffect.enabled)
            {
                return;
            }
            killMethod = KillMethod.EFFECT;
            if (!isOtherPlayer)
            {
                info.stateData.GetDamage(damage, damageDealerId, gotDamagePart);
                hpDisplay.SetHp(info.stateData.Hp, isOtherPlayer);
            }
            if (info.stateData.Hp <= 0)
            {
                DieByEffect(damageDealerId);
            }
            isStateChanged = true;
        }
        else
        {
            if (isDead || isOtherPlayer)
            {
                return;
            }
            bloodHit.Emit();
            info.stateData.GetDamage(damage, damageDealerId, gotDamagePart);
            hpDisplay.SetHp(info.stateData.Hp, isOtherPlayer);
            if (info.stateData.Hp <= 0)
            {
                DieByEffect(damageDealerId);
            }
        }
        bloodHit.Emit();
        damageString.Length = 0;
        damageString.Append("-");
        damageString.Append(damage);
        // Damage numbers come from a pool; a new one is instantiated only when the pool returns
        // null.
        TextEffect damageText = GameController.Instance.damageTextPool.New();
        if (damageText == null)
        {
            damageText = Instantiate(GameController.Instance.damageTextPrefab, transform.position, Quaternion.identity) as TextEffect;
        }
        else
        {
            damageText.gameObject.SetActive(true);
        }
        damageText.transform.parent = transform;
        damageText.transform.localPosition = Vector3.up * 1.2f;
        damageText.textMesh.text = damageString.ToString();
        Color col = Color.red;
        damageText.textMesh.fontSize = 150;
        damageText.textMesh.color = col;

        lastHitTime = Time.realtimeSinceStartup;
        isHpRegening = false;
        hpRegenEffect.emit = false;
        StopCoroutine(regenHP);
    }

    /// <summary>
    /// Main damage path. It skips dead or protected heroes, may roll a weapon debuff or critical
    /// hit for non-grenade damage, cuts damage by armor, shows a coloured number, applies HP to the
    /// local or offline hero, and on reaching 0 HP dies with a push chosen by weapon type.
    /// </summary>
    public void GetDamage(int damage, int damageDealerId, WeaponType weaponType, BodyPart gotDamagePart, Vector3 killerPos, bool isCrit)
    {
        if (GameManager.playMode != PlayMode.ZOMBIE && (isDead || info.stateData.Hp <= 0 || undamageableEffect.enabled))
        {
            return;
        }
        if (GameManager.playMode == PlayMode.ZOMBIE && (isDead || zombiePlayerInfo.state.hp <= 0 || undamageableEffect.enabled))
        {
            return;
        }

        bloodHit.Emit();
        if (weaponType != WeaponType.GRENADE)
        {
            if (GameManager.playMode == PlayMode.ONLINE || GameManager.playMode == PlayMode.ZOMBIE)
            {
                // Online and zombie effects come from the dealer's weapon, found as a hero or else
                // as an AI, looked up by gun id and weapon type; the effect triggers when a roll
                // in 0 to 1 is at most PERCENT.
                WeaponEffectJson eff = null;
                HeroController hbc = GameController.Instance.GetHeroController(damageDealerId);
                AIController desAc = null;
                if (hbc != null)
                {
                    eff = DataLoader.GetWeaponEffectByType(hbc.gunScript.gunID, weaponType);
                }
                else
                {
                    desAc = GameController.Instance.GetAIController(damageDealerId);
                    if (desAc != null)
                    {
                        eff = DataLoader.GetWeaponEffectByType(desAc.GunScript.gunID, weaponType);
                    }
                }

                isEffect = false;
                if (eff != null)
                {
                    typeEff = eff.TYPE_EFFECT;
                    timeEff = eff.TIME_EFFECT;
                    dataEff = eff.DATA_EFFECT;
                    isEffect = UnityEngine.Random.Range(0f, 1f) <= eff.PERCENT;
                }
                if (isEffect)
                {
                    switch ((EffectType)typeEff)
                    {
                        case EffectType.SLOW:
                            statusController.AddDebuff(EffectType.SLOW, timeEff, dataEff, damageDealerId);
                            break;
                        case EffectType.STUN:
                            statusController.AddDebuff(EffectType.STUN, timeEff, dataEff, damageDealerId);
                            break;
                        case EffectType.ARMOR_BREAK:
                            statusController.AddDebuff(EffectType.ARMOR_BREAK, timeEff, dataEff, damageDealerId);
                            break;
                        // Poison and burn strength scales with the hit, e.g. data 0.1 on 40 damage
                        // gives 4.
                        case EffectType.POISON:
                            statusController.AddDebuff(EffectType.POISON, timeEff, dataEff * damage, damageDealerId);
                            break;
                        case EffectType.BURN:
                            statusController.AddDebuff(EffectType.BURN, timeEff, dataEff * damage, damageDealerId);
                            break;
                        // A critical effect raises this hit only when it was not already critical:
                        // 40 with data 0.5 becomes round(40 * 1.5) = 60. The dealer shows its crit
                        // effect and this hero a blood burst.
                        case EffectType.CRITICAL:
                            if (!isCrit)
                            {
                                damage = Mathf.RoundToInt(damage * (1 + dataEff));
                                statusController.AddDebuff(EffectType.CRITICAL, timeEff, dataEff, damageDealerId);
                                if (hbc != null)
                                {
                                    hbc.ShowCritEff();
                                }
                                else
                                {
                                    desAc.ShowCritEff();
                                }
                                this.ShowCritBloodEff();
                            }
                            break;
                    }

                }
            }
            else if (GameManager.playMode == PlayMode.OFFLINE)
            {
                // Offline the dealer is the bot named "AI_" plus its id, and the effect settings
                // are read from its gun.
                AIController curAc = GameController.Instance.offlineController.GetAiControlByGameobjectName(string.Format("AI_{0}", damageDealerId));
                bool isEff = UnityEngine.Random.Range(0f, 1f) <= curAc.GunScript.percentEffect;
                if (isEff)
                {
                    switch ((EffectType)curAc.GunScript.typeEffect)
                    {
                        case EffectType.SLOW:
                            statusController.AddDebuff(EffectType.SLOW, curAc.GunScript.timeEffect, curAc.GunScript.dataEffect, damageDealerId);
                            break;
                        case EffectType.STUN:
                            statusController.AddDebuff(EffectType.STUN, curAc.GunScript.timeEffect, curAc.GunScript.dataEffect, damageDealerId);
                            break;
                        case EffectType.ARMOR_BREAK:
                            statusController.AddDebuff(EffectType.ARMOR_BREAK, curAc.GunScript.timeEffect, curAc.GunScript.dataEffect, damageDealerId);
                            break;
                        case EffectType.POISON:
                            statusController.AddDebuff(EffectType.POISON, curAc.GunScript.timeEffect, curAc.GunScript.dataEffect * damage, damageDealerId);
                            break;
                        case EffectType.BURN:
                            statusController.AddDebuff(EffectType.BURN, curAc.GunScript.timeEffect, curAc.GunScript.dataEffect * damage, damageDealerId);
                            break;
                        case EffectType.CRITICAL:
                            if (!isCrit)
                            {
                                damage = Mathf.RoundToInt(damage * (1f + curAc.GunScript.dataEffect));
                                curAc.ShowCritEff();
                                this.ShowCritBloodEff();
                            }
                            break;
                    }
                }
            }
        }

        // Armor is a fraction: 60 damage with armor 0.25 gives 60 - round(15) = 45 received.
        int receiveDamage = 0;
        if (GameManager.playMode != PlayMode.ZOMBIE)
        {
            receiveDamage = damage - Mathf.RoundToInt(damage * info.classData.armor);
        }
        else
        {
            receiveDamage = damage - Mathf.RoundToInt(damage * zombiePlayerInfo.soldier.armor);
        }
        damageString.Length = 0;
        damageString.Append("-");
        damageString.Append(receiveDamage);
        TextEffect damageText = GameController.Instance.damageTextPool.New();
        if (damageText == null)
        {
            damageText = Instantiate(GameController.Instance.damageTextPrefab, transform.position, Quaternion.identity) as TextEffect;
        }
        else
        {
            damageText.gameObject.SetActive(true);
        }
        damageText.transform.parent = transform;
        damageText.transform.localPosition = Vector3.up * 1.2f;
        damageText.textMesh.text = damageString.ToString();
        Color col = Color.red;
        // Grenades show a larger orange number, critical hits a yellow one, everything else red.
        if (weaponType == WeaponType.GRENADE)
        {
            damageText.textMesh.fontSize = 200;
            col.r = 1;
            col.g = 0.4f;
            col.b = 0;
            damageText.textMesh.color = col;
        }
        else if (isCrit)
        {
            damageText.textMesh.fontSize = 180;
            col.r = 1;
            col.g = 1;
            col.b = 0;
            damageText.textMesh.color = col;
        }
        else
        {
            damageText.textMesh.fontSize = 150;
            damageText.textMesh.color = col;
        }

        // HP changes for the local online hero, any offline hero and the local zombie hero; remote
        // online copies get their HP from snapshots instead.
        if ((GameManager.playMode == PlayMode.ONLINE && !isOtherPlayer) || GameManager.playMode == PlayMode.OFFLINE)
        {
            info.stateData.GetDamage(receiveDamage, damageDealerId, weaponType, gotDamagePart);
            hpDisplay.SetHp(info.stateData.Hp, isOtherPlayer);
        }
        else if (GameManager.playMode == PlayMode.ZOMBIE && !isOtherPlayer)
        {
            zombiePlayerInfo.state.GetDamage(receiveDamage);
            hpDisplay.SetHp(zombiePlayerInfo.state.hp, isOtherPlayer);
        }

        lastHitTime = Time.realtimeSinceStartup;
        isHpRegening = false;
        hpRegenEffect.emit = false;
        StopCoroutine(regenHP);

        if (((GameManager.playMode != PlayMode.ZOMBIE && info.stateData.Hp <= 0) || (GameManager.playMode == PlayMode.ZOMBIE && zombiePlayerInfo.state.hp <= 0)))
        {
            // The push points from the killer's position to this hero, flattened and normalized,
            // with the same per-weapon lift and force as UpdateInfo; a head hit sets the headshot
            // flag for gun kills.
            Vector3 killerDir = transform.position - killerPos;
            killerDir.z = 0;
            killerDir = killerDir.normalized;
            switch (weaponType)
            {
                case WeaponType.GRENADE:
                    killMethod = KillMethod.GRENADE;
                    killerDir.y += 2f;
                    Die(killerDir, damageDealerId, jumpForce, 0, 1, 0);
                    break;
                case WeaponType.GUN_MEDIC:
                    killMethod = KillMethod.GUN;
                    killerDir.y += 2f;
                    Die(killerDir, damageDealerId, jumpForce, (gotDamagePart == BodyPart.HEAD ? 1 : 0), 0, 0);
                    break;
                case WeaponType.GUN_COMMANDO:
                    killMethod = KillMethod.GUN;
                    Die(killerDir, damageDealerId, 75f, (gotDamagePart == BodyPart.HEAD ? 1 : 0), 0, 0);
                    break;
                case WeaponType.PISTOL:
                    killMethod = KillMethod.PISTOL;
                    Die(killerDir, damageDealerId, 75f, (gotDamagePart == BodyPart.HEAD ? 1 : 0), 0, 0);
                    break;
                case WeaponType.GUN_TANK:
                    killMethod = KillMethod.GUN;
                    killerDir.y += 0.7f;
                    Die(killerDir, damageDealerId, 150f, (gotDamagePart == BodyPart.HEAD ? 1 : 0), 0, 0);
                    break;
                case WeaponType.GUN_SNIPER:
                    killMethod = KillMethod.GUN;
                    killerDir.y += 0.7f;
                    Die(killerDir, damageDealerId, 150f, (gotDamagePart == BodyPart.HEAD ? 1 : 0), 0, 0);
                    break;
                case WeaponType.KNIFE:
                    killMethod = KillMethod.KNIFE;
                    Die(killerDir, damageDealerId, 50f, 0, 0, 1);
                    break;
                default:
                    killMethod = KillMethod.GUN;
                    Die();
                    break;
            }
        }
    }

    /// <summary>
    /// Zombie attack: a poison skill adds a 6-unit poison with strength 1 percent of the starting
    /// HP, e.g. 2 for 200; armor cuts the damage, a yellow number is shown, and at 0 HP the hero
    /// dies with a push of 10 and killer id 0.
    /// </summary>
    public void GetDamageByZombie(int damage, Vector3 killerPos, ZombieSkill zombieSkill)
    {
        killMethod = KillMethod.EFFECT;
        if (isDead || zombiePlayerInfo.state.hp <= 0 || undamageableEffect.enabled)
        {
            return;
        }
        bloodHit.Emit();
        if (zombieSkill == ZombieSkill.POISON)
        {
            statusController.AddDebuff(EffectType.POISON, 6, 0.01f * maxHPZombiePlayer, 0);
        }
        int receiveDamage = damage - Mathf.RoundToInt(damage * zombiePlayerInfo.soldier.armor);
        damageString.Length = 0;
        damageString.Append("-");
        damageString.Append(receiveDamage);
        TextEffect damageText = GameController.Instance.damageTextPool.New();
        if (damageText == null)
        {
            damageText = Instantiate(GameController.Instance.damageTextPrefab, transform.position, Quaternion.identity) as TextEffect;
        }
        else
        {
            damageText.gameObject.SetActive(true);
        }
        damageText.transform.parent = transform;
        damageText.transform.localPosition = Vector3.up * 1.2f;
        damageText.textMesh.text = damageString.ToString();
        Color col = Color.red;
        damageText.textMesh.fontSize = 180;
        col.r = 1;
        col.g = 1;
        col.b = 0;
        damageText.textMesh.color = col;
        if (!isOtherPlayer)
        {
            zombiePlayerInfo.state.GetDamage(receiveDamage);
            hpDisplay.SetHp(zombiePlayerInfo.state.hp, isOtherPlayer);
        }

        lastHitTime = Time.realtimeSinceStartup;
        isHpRegening = false;
        hpRegenEffect.emit = false;
        if (regenHP != null)
        {
            StopCoroutine(regenHP);
        }

        if (zombiePlayerInfo.state.hp <= 0)
        {
            Vector3 killerDir = transform.position - killerPos;
            killerDir.z = 0;
            killerDir = killerDir.normalized;
            Die(killerDir, 0, 10f, 0, 0, 0);
        }
    }

    /// <summary>
    /// Plays the crit effect for 1 s on the dealer.
    /// </summary>
    public void ShowCritEff()
    {
        StartCoroutine(WaitHideCritEff());
    }

    /// <summary>
    /// Plays the crit blood burst for 1 s on the victim.
    /// </summary>
    public void ShowCritBloodEff()
    {
        StartCoroutine(WaitShowBloodEff());
    }

    private IEnumerator WaitHideCritEff()
    {
        critEffect.Play();
        yield return timeCrit;
        critEffect.Stop();
    }

    private IEnumerator WaitShowBloodEff()
    {
        critCollis.Play();
        yield return timeCrit;
        critCollis.Stop();
    }

    /// <summary>
    /// Kills count toward the skill only while it is inactive; at two or more the local player's
    /// skill button appears.
    /// </summary>
    public void UpdateKillForSkill(int kills)
    {
        if (!isSkillEnable)
        {
            killForSkill += kills;
        }
        if (killForSkill >= 2 && !isOtherPlayer)
        {
            UIController.Instance.buttonSkill.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Heals 20 percent of the bar maximum, capped, then restarts the 4 s heal display so a second
    /// heal extends it instead of overlapping.
    /// </summary>
    public void RegenHpFromMedic()
    {
        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            zombiePlayerInfo.state.hp += Mathf.RoundToInt(hpDisplay.MaxHP * 0.2f);
            if (zombiePlayerInfo.state.hp > hpDisplay.MaxHP)
            {
                zombiePlayerInfo.state.hp = hpDisplay.MaxHP;
            }
        }
        else
        {
            info.stateData.Hp += Mathf.RoundToInt(hpDisplay.MaxHP * 0.2f);
            if (info.stateData.Hp > hpDisplay.MaxHP)
            {
                info.stateData.Hp = hpDisplay.MaxHP;
            }
        }
        if (regenHpFromMedic != null)
        {
            StopCoroutine(regenHpFromMedic);
        }
        regenHpFromMedic = ShowRegenHpEffect();
        StartCoroutine(regenHpFromMedic);
    }

    /// <summary>
    /// Same as RegenHpFromMedic with a fixed amount, e.g. 100 on 60 of a 150 bar gives 150.
    /// </summary>
    public void RegenHpFromAidKit(int regendHp)
    {
        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            zombiePlayerInfo.state.hp += regendHp;
            if (zombiePlayerInfo.state.hp > hpDisplay.MaxHP)
            {
                zombiePlayerInfo.state.hp = hpDisplay.MaxHP;
            }
        }
        else
        {
            info.stateData.Hp += regendHp;
            if (info.stateData.Hp > hpDisplay.MaxHP)
            {
                info.stateData.Hp = hpDisplay.MaxHP;
            }
        }
        if (regenHpFromMedic != null)
        {
            StopCoroutine(regenHpFromMedic);
        }
        regenHpFromMedic = ShowRegenHpEffect();
        StartCoroutine(regenHpFromMedic);
    }

    /// <summary>
    /// Makes a player who joins mid-match sit out as dead, except in death match, boss and
    /// capture-the-flag modes: gray screen, no input, camera on another hero, object moved to (0,
    /// 10) and disabled.
    /// </summary>
    private void SetMiddleJoined()
    {
        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            return;
        }
        if (!isOtherPlayer && GameManager.Instance.curJoinedGame.mode != (int)GameMode.DEATH_MATCH
                && GameManager.Instance.curJoinedGame.mode != (int)GameMode.BOSS
                && GameManager.Instance.curJoinedGame.mode != (int)GameMode.CAPTURE_THE_FLAG
                && GameManager.Instance.curJoinedGame.state == MatchState.PLAYING)
        {
            UIController.Instance.deadGrayScreen.SetActive(true);
            UIController.Instance.inputPanel.SetActive(false);
            Transform t = GameController.Instance.onlineController.GetRandomHeroAliveTransform();
            // When the random pick is this hero, the camera retries after 3 s.
            if (t != transform)
            {
                GameController.Instance.cameraController.Target = t;
            }
            else
            {
                StartCoroutine(ScheduleGetTargetForCameraIfNull());
            }
            transform.position = new Vector3(0, 10f, 0);
            gameObject.SetActive(false);
            isDead = true;
        }
    }

    /// <summary>
    /// Lets outside code set or clear the send flag and returns the new value.
    /// </summary>
    public bool ChangeStatusOnline(bool isCheck)
    {
        isStateChanged = isCheck;
        return isStateChanged;
    }

    /// <summary>
    /// The indicator is created once on first use, placed as a small child above the hero, and then
    /// only shown or hidden.
    /// </summary>
    public void SetC4Indicator(bool isSet)
    {
        if (c4Indicator == null)
        {
            c4Indicator = Instantiate(C4IndicatorPrefab);
            c4Indicator.transform.parent = transform;
            c4Indicator.transform.localPosition = new Vector3(-0.4f, 1f, 0f);
            c4Indicator.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
        }

        if (isSet)
        {
            c4Indicator.SetActive(true);
        }
        else
        {
            c4Indicator.SetActive(false);
        }
    }

    /// <summary>
    /// The boss particles are created on first use; turning them off does nothing before that.
    /// </summary>
    public void SetBossEffect(bool isBoss)
    {
        if (isBoss)
        {
            if (bossEffect == null)
            {
                GameObject bossEffFb = GameObject.Instantiate(GameController.Instance.bossEffectPrefab);
                bossEffFb.transform.parent = transform;
                bossEffFb.transform.localPosition = new Vector3(0f, 0.1f, -2f);
                bossEffFb.transform.localScale = Vector3.one;
                bossEffect = bossEffFb.GetComponent<ParticleEmitter>();
            }

            bossEffect.emit = true;
        }
        else
        {
            if (bossEffect != null)
            {
                bossEffect.emit = false;
            }
        }
    }

    private GameObject c4Indicator;
    private ParticleEmitter bossEffect;

    private IEnumerator plantC4Coroutine;
    private IEnumerator defuseC4Coroutine;
    private IEnumerator skillCoroutine;

    /// <summary>
    /// Runs the bomb site's planting coroutine to its end, then hides the carrier marker and tells
    /// the server. The coroutine is kept so leaving the site or dying can stop it.
    /// </summary>
    public IEnumerator PlantC4()
    {
        UIController.Instance.ShowDropC4Button(false);
        plantC4Coroutine = curBoomZone.PlantBoom();
        yield return StartCoroutine(plantC4Coroutine);
        SetC4Indicator(false);
        GameManager.Instance.signalR.gameHub.PlantC4(GameManager.Instance.curJoinedGame.name, curBoomZone.boomSideId, info.inGameId.ToString());
    }

    /// <summary>
    /// Runs the site's defusing coroutine to its end, then tells the server. The coroutine is kept
    /// so leaving the site or dying can stop it.
    /// </summary>
    public IEnumerator DefuseC4()
    {
        defuseC4Coroutine = curBoomZone.DefuseBoom(info.inGameId);
        yield return StartCoroutine(defuseC4Coroutine);
        GameManager.Instance.signalR.gameHub.DefuseC4(GameManager.Instance.curJoinedGame.name, info.inGameId.ToString());
    }

    /// <summary>
    /// Drops the C4 only when it exists, is not planted and this hero carries it.
    /// </summary>
    public void DropC4()
    {
        if (GameManager.Instance.curJoinedGame.c4Boom == null)
        {
            return;
        }
        if (GameManager.Instance.curJoinedGame.c4Boom.state == C4Status.PLANTED)
        {
            return;
        }
        if (GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId != info.inGameId)
        {
            return;
        }

        // The drop spot is in front of the fire point and half a unit up; when that lies beyond
        // either camera limit, the hero's own position is used.
        Vector3 dropC4Pos = transform.position + gunScript.firePoint.right + Vector3.up / 2f;
        if (dropC4Pos.x >= GameController.Instance.cameraController.limitPointRight.position.x)
        {
            dropC4Pos = transform.position;
        }
        else if (dropC4Pos.x <= GameController.Instance.cameraController.limitPointLeft.position.x)
        {
            dropC4Pos = transform.position;
        }

        GameController.Instance.c4Controller.Drop(dropC4Pos);
        // Local state is cleared before the server is told, so this hero no longer counts as
        // carrier.
        GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId = -1;
        SetC4Indicator(false);
        UIController.Instance.ShowDropC4Button(false);
        GameManager.Instance.signalR.gameHub.DropC4(GameManager.Instance.curJoinedGame.name, new Position2D(dropC4Pos.x, dropC4Pos.y), info.inGameId.ToString());
    }

    /// <summary>
    /// Marks this hero as carrier, shows the marker and drop button, and tells the server.
    /// </summary>
    public void PickUpC4()
    {
        SetC4Indicator(true);
        GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId = info.inGameId;
        GameController.Instance.c4Controller.PickUp();
        UIController.Instance.ShowDropC4Button(true);
        GameManager.Instance.signalR.gameHub.PickUpC4(GameManager.Instance.curJoinedGame.name, info.inGameId.ToString());
    }

    public void SetOldSpeed()
    {
    }

    /// <summary>
    /// With a debuff passed in and no slow yet held, the default part of the speed is scaled and
    /// bonuses kept: default 3 and skill 3.9 with slow 0.4 give 3 * 0.6 + 0.9 = 2.7. Without an
    /// argument, a held slow that has run out is undone: 2.7 - 1.8 + 3 = 3.9 with the skill active,
    /// defaultSpeed otherwise.
    /// </summary>
    public void CheckSpeedDebuffSlow(DebuffStatus debuffStatus = null)
    {
        if (debuffStatus != null)
        {
            if (statusController.GetDebuff(EffectType.SLOW) == null)
            {
                maxSpeed = (defaultSpeed * (1 - debuffStatus.debuffData)) + maxSpeed - defaultSpeed;
            }
        }
        else
        {
            debuffStatus = statusController.GetDebuff(EffectType.SLOW);
            if (debuffStatus != null && debuffStatus.timeRemaining <= 0)
            {
                if (isSkillEnable)
                {
                    maxSpeed = maxSpeed - defaultSpeed * (1 - debuffStatus.debuffData) + defaultSpeed;
                }
                else
                {
                    maxSpeed = defaultSpeed;
                }
            }
        }
    }

    /// <summary>
    /// Adds one kill-feed entry per life, naming a hero or else an online bot as killer;
    /// isShowKillHistory is cleared again on respawn.
    /// </summary>
    public void ShowKillHistoryOnline()
    {
        if (info.stateData.lastDamageDealerId >= 0)
        {
            HeroController sourcePlayer = GameController.Instance.onlineController.GetHeroControllerByID(info.stateData.lastDamageDealerId);
            if (sourcePlayer)
            {
                string sourcePlayerName = sourcePlayer.info.name;
                int sourceTeamID = sourcePlayer.info.stateData.teamId - 1;

                if (!isShowKillHistory)
                {
                    // send killer & dead guy name to killHistoryDisplay
                    KillHistoryDisplay.Instance.AddKill(sourcePlayerName, info.name, // source -> target
                        (SoldierTeam)sourceTeamID, (SoldierTeam)(info.stateData.teamId - 1), killMethod); // teamID must minus 1 because team on serverSide starts from 1
                    isShowKillHistory = true;
                }
            }
            else
            {
                AIController sourceAiController = GameController.Instance.GetAIController(info.stateData.lastDamageDealerId);
                if (sourceAiController)
                {
                    string sourcePlayerName = sourceAiController.onlineBotInfo.name;
                    int sourceTeamID = sourceAiController.onlineBotInfo.stateData.teamId - 1;

                    if (!isShowKillHistory)
                    {
                        // send killer & dead guy name to killHistoryDisplay
                        KillHistoryDisplay.Instance.AddKill(sourcePlayerName, info.name, // source -> target
                            (SoldierTeam)sourceTeamID, (SoldierTeam)(info.stateData.teamId - 1), killMethod); // teamID must minus 1 because team on serverSide starts from 1
                        isShowKillHistory = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// defaultSpeed always takes the whole bonus; maxSpeed is changed only once statusController
    /// exists, so during Start it is left to Start to copy. A 0.9 bonus under a 0.4 slow adds 0.54.
    /// </summary>
    public void reCaculatorSpeedWhenChangeWeapon(float bonusSpeed)
    {
        defaultSpeed += bonusSpeed;

        if (statusController != null)
        {
            DebuffStatus debuffStatus = statusController.GetDebuff(EffectType.SLOW);
            if (debuffStatus == null)
            {
                maxSpeed += bonusSpeed;
            }
            else
            {
                // While slowed, the bonus is scaled by what the slow leaves, 1 - debuffData.
                maxSpeed += bonusSpeed * (1 - debuffStatus.debuffData);
            }
        }
    }

    /// <summary>
    /// True from PowerUpSkill until the power-down.
    /// </summary>
    public bool isSkillEnable;
    /// <summary>
    /// Base armor from Start, used to take skill bonuses back.
    /// </summary>
    public float defaultAmmor;
    /// <summary>
    /// Starts at 0; the first weapon setup adds 3 or 3.5, and weapon switches move it between 3 and
    /// 3.9.
    /// </summary>
    private float defaultSpeed;
    /// <summary>
    /// Last rolled weapon effect and its type, time and strength.
    /// </summary>
    private bool isEffect;
    private int typeEff;
    private float timeEff;
    private float dataEff;

    /// <summary>
    /// Current regeneration coroutine, replaced by a new iterator each time regeneration starts.
    /// </summary>
    private IEnumerator regenHP;
    /// <summary>
    /// Current heal display coroutine, stopped before a new heal starts another.
    /// </summary>
    private IEnumerator regenHpFromMedic;
    private int curHp;

    private Position2D pos = new Position2D();
    /// <summary>
    /// Kills since the last skill use; two enable the skill button.
    /// </summary>
    private int killForSkill;
    private WaitForSeconds waitTime;
    private WaitForSeconds skillTime;
    private WaitForSeconds timeCrit;
    /// <summary>
    /// Position a remote copy is moved toward; set from snapshots and respawn data.
    /// </summary>
    private Vector3 dest;
    private Position2D speed;
    /// <summary>
    /// Keeps RegenHP looping; damage and death clear it to stop regeneration.
    /// </summary>
    private bool isHpRegening;
    /// <summary>
    /// Gap between regeneration ticks: 1 s normally, 0.5 s or 0.8 s during medic and tank skills.
    /// </summary>
    private WaitForSeconds hpRegenDelayTime;
    private WaitForSeconds undamageableTime;
    private WaitForEndOfFrame waitToSetDead;
    private WaitForFixedUpdate waitForFixedUpdate;
    private int maxHPZombiePlayer;
    /// <summary>
    /// Last bomb site entered; the Die methods cancel its action.
    /// </summary>
    private BoomZone curBoomZone;
    private StringBuilder damageString;
    /// <summary>
    /// Set only in SetupWeaponInArm when the primary weapon is a knife.
    /// </summary>
    private TrailRenderer bladeTrail;
    /// <summary>
    /// Keeps the kill feed to one entry per death.
    /// </summary>
    private bool isShowKillHistory;
    /// <summary>
    /// How the last death happened; set before each Die call and passed to stats and the kill feed.
    /// </summary>
    public KillMethod killMethod = KillMethod.PISTOL;

}
