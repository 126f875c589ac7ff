/*
 * Runs one bot soldier in a 2D shooter: movement physics, lower-body animation, weapon setup,
 * damage, death, respawn and online sync, in both offline and online play. Init (called from
 * Start) equips two weapons, chosen at random offline or from onlineBotInfo.classData online.
 * Update then handles ground and lift detection, footstep and run/idle animation, and the start of
 * HP regen, while FixedUpdate applies forces, jumps and facing, and LateUpdate copies the position
 * into onlineBotInfo for other clients. The GetDamage overloads lower hp, which lives in agentInfo
 * offline and in onlineBotInfo.stateData online, and at zero they call one of the Die variants to
 * enable the ragdoll and report the kill. controlSystem decides whether this client simulates the
 * bot (AI_SYSTEM) or only mirrors state passed to UpdateInfo (NETWORK_SYSTEM); InitAIController is
 * where agentInfo and the cached delays used by the coroutines are created, and Init reads
 * agentInfo.
 */
using UnityEngine;
using System.Collections;
using System.Text;

/// <summary>
/// Overrides BaseAgent's Awake, Update, Dead and the input entry points (Move, Jump, Shoot,
/// ThrowNade and the rest) through which movement and combat are requested for this bot.
/// </summary>
public class AIController : BaseAgent
{
    #region Variables

    #region Public

    #region Public Properties

    /// <summary>
    /// Created at the end of Init and used by the weapon-effect branch of GetDamage to add debuffs,
    /// so it is null until Init has run.
    /// </summary>
    public StatusController statusController { get; set; }

    /// <summary>
    /// The currently equipped weapon; it is null until InitAIGunOffline or InitAIGunOnline assigns
    /// weaponsList[0].
    /// </summary>
    public Gun GunScript
    {
        get { return gunScript; }
    }

    public Puppet2D_GlobalControl PuppetGlobalControl
    {
        get { return puppetControl; }
    }

    /// <summary>
    /// Setting this only changes the flag, whereas Flip also toggles puppetControl.flip and mirrors
    /// the value into onlineBotInfo, so the two can disagree if the setter is used alone.
    /// </summary>
    public bool IsFacingRight
    {
        get
        {
            return isFacingRight;
        }
        set
        {
            isFacingRight = value;
        }
    }

    /// <summary>
    /// Dereferences gunScript, so reading it before a weapon is equipped throws a
    /// NullReferenceException.
    /// </summary>
    public Transform GunTransform
    {
        get
        {
            return gunScript.transform;
        }
    }

    /// <summary>
    /// Written by Shoot and ThrowNade; EndShoot and EndThrowNade zero only y, and StopGoBackward
    /// treats y == 0 as the sign that aiming is over.
    /// </summary>
    public Vector2 ShootDir
    {
        get
        {
            return shootDir;
        }
    }

    /// <summary>
    /// True while the hand animation events report a reload or a grenade throw, the two actions
    /// that take over the right hand.
    /// </summary>
    public bool IsRightHandInAnimation
    {
        get
        {
            if (handAnimationEventControl.IsReloading || handAnimationEventControl.IsThrowing)
                return true;
            else
                return false;
        }
    }

    #endregion

    #region Public Variables

    /// <summary>
    /// Horizontal force added each physics step while below maxSpeed; see FixedUpdate.
    /// </summary>
    public float moveForce = 40f;
    /// <summary>
    /// Used as the jump impulse, and also as the ragdoll force for grenade and medic-gun kills.
    /// </summary>
    public float jumpForce = 265f;
    /// <summary>
    /// Cap on horizontal speed, both in the force condition and in the hard clamp in FixedUpdate.
    /// </summary>
    public float maxSpeed = 3f;
    public ParticleSystem inWaterEffect;
    /// <summary>
    /// Update runs a Linecast from the bot's pivot to this point, and a hit means the bot is
    /// grounded.
    /// </summary>
    public Transform groundCheck;
    public Puppet2D_GlobalControl puppetControl;
    /// <summary>
    /// Overwritten in Init with the GameObject's tag.
    /// </summary>
    public string shooterTag = string.Empty;
    public Animation lowerBodyAnimation;
    public TextMesh nameDisplay;
    public HpDisplay hpDisplay;
    public ParticleEmitter bloodHit;
    public ParticleEmitter hpRegenEffect;
    public ParticleEmitter bulletTrash;
    // effect crit blood
    public ParticleSystem critEffect;
    public ParticleSystem critCollis;
    public ParticleSystem stunEffect;
    public ParticleSystem stunCollis;
    public ParticleSystem slowEffect;
    public ParticleSystem poisonEffect;
    public ParticleSystem burnEffect;
    public ParticleSystem breakAmourEffect;
    public ParticleSystem breakAmourCollis;

    /// <summary>
    /// When true, Move, Jump, Shoot and ThrowNade ignore their calls; nothing in this class sets
    /// it.
    /// </summary>
    public bool isStuned = false;

    [HideInInspector]
    public float lastHitTime = 0f;
    [HideInInspector]
    public bool jump = false;
    [HideInInspector]
    public int gunIndex = 0;   // index of equiped gun

    /// <summary>
    /// Offline and for network-driven bots this is set the moment the bot dies; for online AI bots
    /// SetDead sets it only after the bot info has been sent.
    /// </summary>
    public bool isDead = false;

    public GameObject C4IndicatorPrefab;

    #endregion

    #region Private Veriables 

    /// <summary>
    /// True while the bot is parented to a lift with a kinematic rigidbody; horizontal motion is
    /// then done by moving the transform, not by forces.
    /// </summary>
    private bool isOnTheLift = false;
    /// <summary>
    /// Cleared when the bot reaches the blocked edge of a lift, which stops both the lift movement
    /// and the run animation.
    /// </summary>
    private bool isAnimMoveOnLift = true;
    private bool isFacingRight = true;
    /// <summary>
    /// Allows only one StopGoBackward coroutine at a time; it is cleared when one starts and set
    /// again when it finishes.
    /// </summary>
    private bool needCheckBackward = true;
    /// <summary>
    /// Cached delay for AiDelayShoot, so no new WaitForSeconds is allocated on each use.
    /// </summary>
    private WaitForSeconds aiDelayShoot = new WaitForSeconds(0.1f);
    /// <summary>
    /// Cached delay used by AutoDropC4 before a carried bomb is dropped.
    /// </summary>
    private WaitForSeconds waitFor4Sec = new WaitForSeconds(4f);

    /// <summary>
    /// While true, Update skips the ground Linecast, so a jump or BlowUp launch is not grounded
    /// again on the same frames; SetDelayGroundCheck clears it after delayTime.
    /// </summary>
    private bool isDelayGroundCheck = false;
    private bool grounded = false;
    /// <summary>
    /// Set on entering a BlowUp trigger and cleared on leaving it; while set, Update damps
    /// horizontal velocity and LateUpdate reports the bot as jumped online.
    /// </summary>
    private bool isInZeroGraviy = false;

    /// <summary>
    /// Assigned in InitAIController: 0.4 s for the ground-check delay, 1 s for stopBackwardTime and
    /// for timeCrit.
    /// </summary>
    private WaitForSeconds delayTime;
    private WaitForSeconds stopBackwardTime;
    private WaitForSeconds timeCrit;

    /// <summary>
    /// Index 0 holds the class primary or a blade, and index 1 holds a gun from commonGuns; the
    /// array is filled by the weapon-init methods.
    /// </summary>
    private Gun[] weaponsList = null;   // []1 primary weapon, []2 secondary weapon
    /// <summary>
    /// The init methods always set this to weaponsList[0].
    /// </summary>
    private Gun gunScript;

    /// <summary>
    /// Created on first use by SetBossEffect and parented to the bot.
    /// </summary>
    private ParticleEmitter bossEffect;
    public RagdollController ragdoll;
    public HeroAnimationEvent handAnimationEventControl;
    public Transform leftHand;
    public Transform rightHand;
    public Animation righHandAnimation;
    public AimCircle aimControl;
    public Transform bladeParentBackpack;
    public Transform bladeHandOnAnimation;
    /// <summary>
    /// Assigned only when the primary weapon is a knife, so it stays null for gun users.
    /// </summary>
    private TrailRenderer bladeTrail;

    /// <summary>
    /// Guards against starting a second RegenHP loop; damage clears it, and RegenHP clears it on
    /// reaching max hp.
    /// </summary>
    private bool isHpRegening = false;
    /// <summary>
    /// Interval between regen ticks, 3 s, assigned in InitAIController.
    /// </summary>
    private WaitForSeconds hpRegenDelayTime;

    private Vector2 shootDir;
    /// <summary>
    /// Last input from Move; its sign drives facing and force direction, and on a lift it scales
    /// the direct position change.
    /// </summary>
    private float moveHorizontalAmount = 0;
    /// <summary>
    /// While true, facing follows shootDir instead of the move direction, so the bot can retreat
    /// while aiming back.
    /// </summary>
    private bool isBackward = false;

    /// <summary>
    /// Shared buffer for floating damage text, cleared with Length = 0 before each message is
    /// built.
    /// </summary>
    private StringBuilder damageString = null;

    /// <summary>
    /// Results of the last weapon-effect roll in GetDamage: whether it fired, its type, duration
    /// and strength.
    /// </summary>
    private bool isEffect;
    private int typeEff;
    private float timeEff;
    private float dataEff;

    /// <summary>
    /// Makes Init run its body only once, although both Start and outside callers may call it.
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// How the last death happened; callers set it before calling a Die variant, and it goes into
    /// the offline kill stats and the online kill feed.
    /// </summary>
    private KillMethod killMethod = KillMethod.GUN;
    /// <summary>
    /// Reused position holder written into onlineBotInfo.stateData.position by LateUpdate.
    /// </summary>
    private Position2D pos = new Position2D();
    /// <summary>
    /// Created lazily by SetC4Indicator and then only toggled on or off.
    /// </summary>
    private GameObject c4Indicator;

    public AudioSource footStep;

    #endregion

    #region armor variable
    /// <summary>
    /// Copied from soldierData.ARMOR in Init; damage reduction itself reads soldierData.ARMOR
    /// directly.
    /// </summary>
    public float defaultAmour = 0;
    #endregion

    #endregion

    #region Network variables
    // networkking class
    public PlayerInfo onlineBotInfo = null;
    /// <summary>
    /// Raised whenever this client changes the bot's online state; LateUpdate sets it every frame
    /// for a live AI bot and clears it once the bot is dead.
    /// </summary>
    public bool isStateChanged = false;
    
    /// <summary>
    /// Fetched in Awake; disabled offline and under AI_SYSTEM, and enabled only under
    /// NETWORK_SYSTEM.
    /// </summary>
    public BotNetworkBehaviour botNetworkBehaviour;
    /// <summary>
    /// AI_SYSTEM means this client simulates the bot; NETWORK_SYSTEM means Update stops after the
    /// ground check and FixedUpdate does nothing in online play.
    /// </summary>
    public BotControlSystem controlSystem;

    #endregion

    #region variable corountines

    /// <summary>
    /// Keeps the running RegenHP enumerator so StopRegenHP can stop that exact coroutine.
    /// </summary>
    private IEnumerator regenHP;
    /// <summary>
    /// Ensures ShowKillHistoryOnline adds only one kill-feed entry per death; ResetAttribute clears
    /// it.
    /// </summary>
    private bool isShowKillHistory = false;
    

    #endregion

    #endregion

    #region Functions

    #region Unity functions

    /// <summary>
    /// Creates the text buffer and caches BotNetworkBehaviour before Start, because Init disables
    /// that component in offline play.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        damageString = new StringBuilder();
        botNetworkBehaviour = GetComponent<BotNetworkBehaviour>();
    }

    /// <summary>
    /// Initialises weapons and state, then moves a locally simulated bot to the origin if it
    /// spawned outside the camera's limit rectangle.
    /// </summary>
    void Start()
    {
        Init();

        if (controlSystem == BotControlSystem.AI_SYSTEM)
        {
            if (transform.position.y > GameController.Instance.cameraController.limitPointTop.position.y
                || transform.position.y < GameController.Instance.cameraController.limitPointBottom.position.y
                || transform.position.x < GameController.Instance.cameraController.limitPointLeft.position.x
                || transform.position.x > GameController.Instance.cameraController.limitPointRight.position.x)
            {
                Debug.LogError("bot is out of box ");
                transform.position = Vector3.zero;
            }
        }
        if (gameObject.name.Trim() == "SWAT NEW")
        {
            transform.position = new Vector3(0, 100, 0);
        }

        // A bot that already carries the bomb when it starts in Search and Destroy will drop it
        // automatically after four seconds.
        if (GameManager.playMode == PlayMode.ONLINE)
        {
            if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.SEARCH_AND_DESTROY
                && GameManager.Instance.curJoinedGame.c4Boom != null
                && GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId == onlineBotInfo.inGameId)
            {
                StartCoroutine(AutoDropC4());
            }
        }
    }

    /// <summary>
    /// Weapon setup depends on play mode; the rest copies the tag, armor and a footstep volume of
    /// 0.3 × soundVolume (so a volume of 1 gives 0.3), prepares a regen enumerator, and calls Flip
    /// for team 2 because isFacingRight starts true.
    /// </summary>
    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            if (GameManager.playMode == PlayMode.OFFLINE)
            {
                InitAIGunOffline();
                botNetworkBehaviour.enabled = false;
            }
            else if (GameManager.playMode == PlayMode.ONLINE)
            {
                InitAIGunOnline();
            }


            shooterTag = gameObject.tag;
            defaultAmour = agentInfo.soldierData.ARMOR;
            footStep.volume = (float)ProfileManager.settingProfile.soundVolume * 0.3f;
            // Gives StopRegenHP a non-null enumerator to stop even before regen has ever run.
            regenHP = RegenHP();
            if (agentInfo.team == 2)
                Flip();

            // Built last, after the weapons and agent data it may rely on are ready.
            statusController = new StatusController(this);
        }
    }

    /// <summary>
    /// Dead bots and bots of a kicked client do nothing; otherwise ground detection runs for every
    /// bot, and only AI_SYSTEM bots go on to animation, lift movement and regen.
    /// </summary>
    public override void Update()
    {
        if (isDead)
            return;

        if (GameManager.playMode == PlayMode.ONLINE)
        {
            if (GameController.Instance.onlineController.IsKicked)
                return;
        }

        if (!isDelayGroundCheck)
        {
            // A hit is any collider on playerGroundCheckLayerMask between the pivot and
            // groundCheck; the hit collider's tag then selects water or lift handling.
            RaycastHit2D hit = Physics2D.Linecast(transform.position, groundCheck.position, GameController.Instance.playerGroundCheckLayerMask);
            grounded = hit ? true : false;

            if (grounded)
            {
                jump = false;
                // Landing clears the online jumped flag; LateUpdate raises it again while the bot
                // is airborne.
                if (GameManager.playMode == PlayMode.ONLINE) onlineBotInfo.inputData.isJumped = false;

                // in water
                if (inWaterEffect.isStopped && hit.collider.CompareTag("Water"))
                {
                    inWaterEffect.Play(true);
                }
                if (inWaterEffect.isPlaying && !hit.collider.CompareTag("Water"))
                {
                    inWaterEffect.Stop(true);
                }
            }
            else
            {
                if (footStep.isPlaying)
                {
                    footStep.Stop();
                }
            }

            // on the Lift 
            if (transform.parent == null && grounded && hit.collider.CompareTag("Lift"))
            {
                isOnTheLift = true;
                transform.parent = hit.collider.transform;
                rigidbody2D.velocity = Vector2.zero;
                rigidbody2D.angularVelocity = 0.0f;
                rigidbody2D.isKinematic = true;
            }
        }

        // Network-driven bots get their animation and position from BotNetworkBehaviour, so local
        // movement, animation and regen are skipped.
        if (controlSystem == BotControlSystem.NETWORK_SYSTEM)
        {
            return;
        }

        base.Update();

        // anim for foot
        if (!jump && grounded)
        {
            if (!isOnTheLift)
            {
                if (Mathf.Abs(rigidbody2D.velocity.x) > 0.04f && Mathf.Abs(moveHorizontalAmount) > 0.01f)
                {
                    if (!footStep.isPlaying)
                    {
                        // Footsteps start only inside sound range with a non-zero volume, and stop
                        // as soon as the bot leaves sound range.
                        if (GameController.Instance.InRangeSound(transform.position) && ProfileManager.settingProfile.soundVolume > 0)
                        {
                            footStep.Play();
                        }
                    }
                    else
                    {
                        if (!GameController.Instance.InRangeSound(transform.position))
                            footStep.Stop();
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
            else
            {
                if (Mathf.Abs(moveHorizontalAmount) > 0.02f && isAnimMoveOnLift)
                {
                    if (!footStep.isPlaying)
                    {
                        if (GameController.Instance.InRangeSound(transform.position) && ProfileManager.settingProfile.soundVolume > 0)
                        {
                            footStep.Play();
                        }
                    }
                    else
                    {
                        if (!GameController.Instance.InRangeSound(transform.position))
                            footStep.Stop();
                    }
                    lowerBodyAnimation.CrossFade("Run", 0.2f);
                }
                else
                {
                    if (footStep.isPlaying)
                    {
                        footStep.Stop();
                    }
                    lowerBodyAnimation.CrossFade("Idle", 0.2f);
                }
            }
        }

        // zero grav 
        if (isInZeroGraviy)
        {
            Vector2 newVelocity1 = rigidbody2D.velocity;
            newVelocity1.x = Mathf.Lerp(newVelocity1.x, 0, 4 * Time.deltaTime);
            rigidbody2D.velocity = newVelocity1;
        }


        // on the lift
        if (isOnTheLift)
        {
            // move down from the lift 
            if (!grounded)
            {
                isOnTheLift = false;
                transform.parent = null;
                rigidbody2D.velocity = Vector2.zero;
                rigidbody2D.angularVelocity = 0.0f;
                rigidbody2D.isKinematic = false;
            }
            else
            {
                //not allow move left in the right lift
                if (transform.localPosition.x < -0.415f && !isFacingRight && transform.parent.name == "LiftL")
                {
                    isAnimMoveOnLift = false;
                }
                else if (transform.localPosition.x < -0.415f && isFacingRight && transform.parent.name == "LiftR")
                {
                    isAnimMoveOnLift = false;
                }
                else
                {
                    isAnimMoveOnLift = true;
                    // move on the lift
                    Vector2 newPosition = transform.position;
                    // Moves by transform because the body is kinematic: input 1 at 60 fps moves
                    // 2.3/60 ≈ 0.038 units per frame.
                    newPosition.x += moveHorizontalAmount * 2.3f * Time.deltaTime;
                    transform.position = newPosition;
                }
            }
        }

        // hp regen
        if (Time.realtimeSinceStartup - lastHitTime >= 3.0f && agentInfo.hp < agentInfo.maxHP
                                    && !isHpRegening && !isDead)
        {
            isHpRegening = true;
            hpRegenEffect.emit = true;
            regenHP = RegenHP();
            StartCoroutine(regenHP);
        }
    }

    /// <summary>
    /// In online play this runs only for AI_SYSTEM bots, only while the battle state is START, and
    /// not after a kick.
    /// </summary>
    void FixedUpdate()
    {
        if (GameManager.playMode == PlayMode.ONLINE)
        {
            if (controlSystem == BotControlSystem.NETWORK_SYSTEM || GameManager.Instance.curJoinedGame.state != (int)BattleStatus.START
                    || GameController.Instance.onlineController.IsKicked)
                return;
        }

        if (isDead)
            return;

        if (!isOnTheLift)
        {
            float h = this.moveHorizontalAmount;

            // Pushes only while h × vx is below maxSpeed: with h = 1 and vx = 3 no force is added,
            // while h = −1 and vx = 3 gives −3, so the push is allowed and brakes.
            if (h * rigidbody2D.velocity.x < maxSpeed)
                rigidbody2D.AddForce(Vector2.right * h * moveForce);

            // Hard clamp that keeps the sign and the vertical speed, so vx = 3.4 with maxSpeed 3
            // becomes 3.
            if (Mathf.Abs(rigidbody2D.velocity.x) > maxSpeed)
                rigidbody2D.velocity = new Vector2(Mathf.Sign(rigidbody2D.velocity.x) * maxSpeed, rigidbody2D.velocity.y);
        }

        if (jump)
        {
            // Vertical speed is zeroed before the impulse so that a jump started while falling
            // gets the same lift as one started from rest.
            Vector2 newVelocity = rigidbody2D.velocity;
            newVelocity.y = 0;
            rigidbody2D.velocity = newVelocity;
            rigidbody2D.AddForce(Vector2.up * jumpForce);

            jump = false;
        }

        // While aiming backward the bot faces shootDir.x; once it already faces that way, a single
        // StopGoBackward timer is started to leave backward mode later.
        if (isBackward)
        {
            if (shootDir.x > 0 && !isFacingRight)
                Flip();
            else if (shootDir.x < 0 && isFacingRight)
                Flip();
            else
            {
                if (needCheckBackward)
                {
                    needCheckBackward = false;
                    StartCoroutine(StopGoBackward());
                }
            }
        }
        else
        {
            // A zero move amount leaves the facing as it is.
            if (moveHorizontalAmount > 0 && !isFacingRight)
                Flip();
            else if (moveHorizontalAmount < 0 && isFacingRight)
                Flip();
        }
    }

    /// <summary>
    /// Publishes the AI bot's position every frame, marks it as jumped while airborne or in a
    /// BlowUp zone, and flags the state as changed for other clients.
    /// </summary>
    void LateUpdate()
    {
        if (GameManager.playMode == PlayMode.ONLINE)
        {
            if (controlSystem == BotControlSystem.AI_SYSTEM)
            {
                if (!isDead)
                {
                    // send data to other clients
                    pos.x = transform.position.x;
                    pos.y = transform.position.y;
                    onlineBotInfo.stateData.position = pos;
                    if (grounded == false || isInZeroGraviy == true)
                    {
                        onlineBotInfo.inputData.isJumped = true;
                    }

                    isStateChanged = true;
                }
                else
                {
                    isStateChanged = false;
                }
            }
        }
    }

    /// <summary>
    /// Dead bots ignore all triggers; the tag decides between launch, kill zone, teleport, pickup,
    /// bomb pickup and flag-zone entry.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (isDead)
            return;

        // Entering a BlowUp zone clears vertical speed, starts the horizontal damping and suspends
        // the ground check for delayTime, so the launch is not cancelled at once.
        if (other.CompareTag("BlowUp"))
        {
            Vector2 newVelocity1 = rigidbody2D.velocity;
            newVelocity1.y = 0;
            rigidbody2D.velocity = newVelocity1;
            isInZeroGraviy = true;
            rigidbody2D.angularVelocity = 0.0f;
            isDelayGroundCheck = true;
            grounded = false;

            lowerBodyAnimation.CrossFade("Jump", 0.2f);
            StartCoroutine(SetDelayGroundCheck());
        }
        else if (other.CompareTag("Finish"))
        {
            if (GameManager.playMode == PlayMode.OFFLINE)
            {
                GetDamage(99999, -1000, BodyPart.BODY);
            }
            else if (GameManager.playMode == PlayMode.ONLINE)
            {
                if (controlSystem == BotControlSystem.AI_SYSTEM)
                {
                    GetDamage(99999, onlineBotInfo.inGameId, BodyPart.BODY);
                }
            }
        }
        else if (other.CompareTag("Respawn"))
        {
            transform.position = GameController.Instance.GetRespawnPoint(agentInfo.team);
        }

        //ai set artifact picked
        if (other.CompareTag("Kit") && controlSystem == BotControlSystem.AI_SYSTEM)
        {
            var artifactController = other.GetComponent<ArtifactController>();
            if (GameManager.playMode == PlayMode.ONLINE)
            {
                GameManager.Instance.signalR.gameHub.PickArtifact(GameManager.Instance.curJoinedGame.name, artifactController.artifactInfo.positionId, onlineBotInfo.inGameId);
                artifactController.Appear(false);
            }
            else
            {
                if (other.name.Equals("AID"))
                {
                    RegenHpFromAidKit(100);
                }
                else
                {
                    gunScript.AddAmmo(2);
                }
            }
            artifactController.DelayActiveSelf();
            other.gameObject.SetActive(false);
        }

        // Only the AI master client lets a bot pick up a dropped bomb, and only for a
        // terrorist-team bot.
        if (other.CompareTag("C4")
                && GameController.Instance.PlayerController.info.isAIMaster
                && GameManager.Instance.curJoinedGame.c4Boom.state == (int)ObjectState.DROPPED
                && onlineBotInfo.stateData.teamId == (int)TeamID.TERRORIST)
        {
            PickUpC4();
        }

        // Flag-zone entry and exit are reported to the game hub by the AI master client alone, so
        // each event is reported once.
        if (other.CompareTag("Flag")
                && GameController.Instance.PlayerController.info.isAIMaster)
        {
            FlagZone flag = other.GetComponent<FlagZone>();
            GameManager.Instance.signalR.gameHub.EnterFlagZone(GameManager.Instance.curJoinedGame.name, flag.id, onlineBotInfo.inGameId);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (isDead)
            return;

        if (other.CompareTag("BlowUp"))
        {
            // Leaving the BlowUp zone ends the horizontal damping; the ground check comes back
            // through its own timer.
            isInZeroGraviy = false;
        }

        if (other.CompareTag("Flag")
                && GameController.Instance.PlayerController.info.isAIMaster)
        {
            FlagZone flag = other.GetComponent<FlagZone>();
            GameManager.Instance.signalR.gameHub.ExitFlagZone(GameManager.Instance.curJoinedGame.name, flag.id, onlineBotInfo.inGameId);
        }
    }

    #endregion

    #region private function 

    /// <summary>
    /// Keeps the logic flag, the puppet's visual flip and the online facing value changing
    /// together.
    /// </summary>
    public void Flip()
    {
        isFacingRight = !isFacingRight;
        puppetControl.flip = !puppetControl.flip;

        if (GameManager.playMode == PlayMode.ONLINE)
        {
            onlineBotInfo.inputData.isFacingRight = isFacingRight;
        }
    }

    /// <summary>
    /// Re-enables the ground Linecast once delayTime has passed after a jump or launch.
    /// </summary>
    private IEnumerator SetDelayGroundCheck()
    {
        yield return delayTime;
        isDelayGroundCheck = false;
    }

    /// <summary>
    /// After stopBackwardTime, backward mode ends only if aiming has stopped (EndShoot sets
    /// shootDir.y to 0); another check may then be scheduled.
    /// </summary>
    private IEnumerator StopGoBackward()
    {
        yield return stopBackwardTime;
        if (isBackward)
        {
            if (shootDir.y == 0)
                isBackward = false;
        }
        needCheckBackward = true;
    }

    /// <summary>
    /// Death with no killer impulse and KillMethod.SELF: the burn effect is moved to the bot's x
    /// and emitted, and offline the bot is reported as both killer and victim.
    /// </summary>
    private void Die()
    {
        base.Dead();
        footStep.Stop();
        righHandAnimation.Stop();

        if (GameController.Instance.burnEffect != null)
        {
            Vector3 efPos = GameController.Instance.burnEffect.transform.position;
            efPos.x = transform.position.x;
            GameController.Instance.burnEffect.transform.position = efPos;
            GameController.Instance.burnEffect.Emit();
        }

        if (GameController.Instance.InRangeSound(transform.position))
            GameplaySoundManager.Instance.PlayDie(agentInfo.className != SoldierClass.MEDIC, 0.75f);

        // A dead knife user's blade goes back to the backpack bone with its trail hidden.
        if (gunScript.type == WeaponType.KNIFE)
        {
            bladeTrail.enabled = false;
            weaponsList[gunIndex].transform.parent = bladeParentBackpack;
            weaponsList[gunIndex].ResetPosition();
        }

        // An AI-simulated online bot marks itself dead only after its info is sent (SetDead) and
        // drops the bomb if the round is running; a network-driven bot is marked dead right away.
        if (GameManager.playMode == PlayMode.ONLINE)
        {
            if (controlSystem == BotControlSystem.AI_SYSTEM)
            {
                StartCoroutine(SetDead());

                if (GameManager.Instance.curJoinedGame.state == (int)BattleStatus.START)
                {
                    DropC4();
                }
            }
            else
            {
                isDead = true;
            }

            if (GameManager.Instance.curJoinedGame.c4Boom != null && GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId == onlineBotInfo.inGameId)
            {
                SetC4Indicator(false);
            }
        }
        else
        {
            isDead = true;
        }

        // Enables the ragdoll, hides the name and hp bar, clears the water and boss effects, and
        // stops firing and backward mode.
        ragdoll.enabled = true;
        nameDisplay.gameObject.SetActive(false);
        hpDisplay.gameObject.SetActive(false);
        inWaterEffect.Clear(true);
        inWaterEffect.Stop(true);
        SetBossEffect(false);

        EndShoot();
        isBackward = false;

        if (GameManager.playMode != PlayMode.ONLINE)
        {
            GameController.Instance.offlineController.SetKillDeathInGame(agentInfo.id, agentInfo.id, 0, 0, 0, KillMethod.SELF);
        }
        else
        {
            ShowKillHistoryOnline();
        }
    }

    /// <summary>
    /// Same sequence as Die, except that it records KillMethod.EFFECT, checks gunScript for null,
    /// skips the burn effect, and credits killerID offline except in the tutorial.
    /// </summary>
    private void DieByEffect(int killerID)
    {
        killMethod = KillMethod.EFFECT;

        base.Dead();
        footStep.Stop();
        righHandAnimation.Stop();

        if (GameController.Instance.InRangeSound(transform.position))
            GameplaySoundManager.Instance.PlayDie(agentInfo.className != SoldierClass.MEDIC, 0.75f);

        if (gunScript != null && gunScript.type == WeaponType.KNIFE)
        {
            bladeTrail.enabled = false;
            weaponsList[gunIndex].transform.parent = bladeParentBackpack;
            weaponsList[gunIndex].ResetPosition();
        }

        if (GameManager.playMode == PlayMode.ONLINE)
        {
            if (controlSystem == BotControlSystem.AI_SYSTEM)
            {
                StartCoroutine(SetDead());

                if (GameManager.Instance.curJoinedGame.state == (int)BattleStatus.START)
                {
                    DropC4();
                }
            }
            else
            {
                isDead = true;
            }

            if (GameManager.Instance.curJoinedGame.c4Boom != null && GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId == onlineBotInfo.inGameId)
            {
                SetC4Indicator(false);
            }
        }
        else
        {
            isDead = true;
        }

        ragdoll.enabled = true;
        nameDisplay.gameObject.SetActive(false);
        hpDisplay.gameObject.SetActive(false);
        inWaterEffect.Clear(true);
        inWaterEffect.Stop(true);
        SetBossEffect(false);

        EndShoot();
        isBackward = false;

        if (GameManager.playMode == PlayMode.OFFLINE && GameManager.offlineMode != OfflineMode.TUTORIAL)
        {
            GameController.Instance.offlineController.SetKillDeathInGame(killerID, agentInfo.id, 0, 0, 0, KillMethod.EFFECT);
        }
        else if (GameManager.playMode == PlayMode.ONLINE)
        {
            ShowKillHistoryOnline();
        }
    }

    /// <summary>
    /// Lethal hit from a weapon: the ragdoll gets killerDir and force through TungXac, and
    /// killMethod must already be set by the caller, since it is passed to the stats and the kill
    /// feed.
    /// </summary>
    private void Die(Vector3 killerDir, int killerID, float force, int headShot, int grenade, int knife)
    {
        base.Dead();
        footStep.Stop();
        righHandAnimation.Stop();

        if (GameController.Instance.InRangeSound(transform.position))
            GameplaySoundManager.Instance.PlayDie(agentInfo.className != SoldierClass.MEDIC, 0.75f);

        if (gunScript.type == WeaponType.KNIFE)
        {
            bladeTrail.enabled = false;
            weaponsList[gunIndex].transform.parent = bladeParentBackpack;
            weaponsList[gunIndex].ResetPosition();
        }

        if (GameManager.playMode == PlayMode.ONLINE)
        {
            if (controlSystem == BotControlSystem.AI_SYSTEM)
            {
                StartCoroutine(SetDead());

                if (GameManager.Instance.curJoinedGame.state == (int)BattleStatus.START)
                {
                    DropC4();
                }
            }
            else
            {
                isDead = true;
            }

            if (GameManager.Instance.curJoinedGame.c4Boom != null && GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId == onlineBotInfo.inGameId)
            {
                SetC4Indicator(false);
            }
        }
        else
        {
            isDead = true;
        }

        ragdoll.enabled = true;
        ragdoll.TungXac(killerDir, force);
        nameDisplay.gameObject.SetActive(false);
        hpDisplay.gameObject.SetActive(false);
        inWaterEffect.Clear(true);
        inWaterEffect.Stop(true);
        SetBossEffect(false);

        EndShoot();
        isBackward = false;

        if (GameManager.playMode == PlayMode.OFFLINE && GameManager.offlineMode != OfflineMode.TUTORIAL)
        {
            GameController.Instance.offlineController.SetKillDeathInGame(killerID, agentInfo.id, headShot, grenade, knife, killMethod);
        }
        else if (GameManager.playMode == PlayMode.ONLINE)
        {
            ShowKillHistoryOnline();
        }
    }

    /// <summary>
    /// Nested StartCoroutine waits until IESendBotInfo has finished before isDead is set; in death
    /// match, boss and capture-the-flag modes with a running battle, the object is reactivated and
    /// IERespawn schedules the respawn.
    /// </summary>
    private IEnumerator SetDead()
    {
        yield return StartCoroutine(GameController.Instance.onlineController.IESendBotInfo());

        isDead = true;

        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.DEATH_MATCH ||
                GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOSS_MODE ||
                GameManager.Instance.curJoinedGame.mode == (int)GameMode.CAPTURE_THE_FLAG)
        {
            if (GameManager.Instance.curJoinedGame.state == (int)BattleStatus.START)
            {
                if (!gameObject.activeInHierarchy)
                    gameObject.SetActive(true);

                StartCoroutine(IERespawn());
            }
        }
    }

    #endregion

    #region public function 

    /// <summary>
    /// Puts facing and lift state back to default and reattaches the weapon: a knife to the
    /// animated blade holder, a primary gun to the right hand, otherwise weaponsList[1].
    /// </summary>
    public void ClearForReborn()
    {
        // Only the flag is reset here; ResetAttribute sets puppetControl.flip to false so the
        // visual matches.
        isFacingRight = true;
        transform.parent = null;
        isOnTheLift = false;
        isAnimMoveOnLift = true;
        isBackward = false;

        if (gunScript == null)
            return;

        if (gunScript.type == WeaponType.KNIFE)
        {
            GunTransform.parent = bladeHandOnAnimation;
            GunTransform.localPosition = Vector3.zero;
            GunTransform.localEulerAngles = Vector3.zero;
            ResetBladePosition();
        }
        else
        {
            if (gunScript.isPrimaryWeapon)
            {
                GunTransform.parent = rightHand;
                gunScript.ResetPosition();
            }
            else
            {
                weaponsList[1].transform.parent = rightHand;
                weaponsList[1].ResetPosition();
            }
        }
        aimControl.ResetRightHandControl();
    }

    /// <summary>
    /// Revives the bot: clears the death flags, stops regen, restores the grenade type and the UI,
    /// refills both weapons' ammo and turns off the ragdoll, then places it by mode and calls
    /// Reborn.
    /// </summary>
    public void ResetAttribute()
    {
        puppetControl.flip = false;
        isDead = false;
        isShowKillHistory = false;
        StopRegenHP();
        SetGrenadeType();
        isHpRegening = false;
        hpRegenEffect.emit = false;
        nameDisplay.gameObject.SetActive(true);

        // Offline shows the hp bar again; in online play it is left as it is here.
        if (GameManager.playMode == PlayMode.OFFLINE)
            hpDisplay.gameObject.SetActive(true);

        weaponsList[0].ResetAmmo();
        weaponsList[1].ResetAmmo();
        gunScript.enabled = true;
        ragdoll.enabled = false;
        handAnimationEventControl.ResetAnim();

        // Offline hp goes back to maxHP at the team respawn point; online the position and max
        // come from onlineBotInfo, and terrorists are flipped to match the team-2 flip used
        // offline.
        if (GameManager.playMode != PlayMode.ONLINE)
        {
            transform.position = GameController.Instance.GetRespawnPoint(agentInfo.team);
            agentInfo.hp = agentInfo.maxHP;
            hpDisplay.SetHp(agentInfo.maxHP);
            if (agentInfo.team == 2)
                Flip();
        }
        else
        {
            transform.position = onlineBotInfo.stateData.position.Vector3();
            hpDisplay.SetHp(onlineBotInfo.classData.maxHp);
            if (onlineBotInfo.stateData.teamId == (int)TeamID.TERRORIST)
                Flip();
        }

        Reborn();
    }

    /// <summary>
    /// Plain damage with no armor, effects or floating text; online only an AI_SYSTEM bot changes
    /// its stateData, and exactly zero hp leads to Die with KillMethod.SELF.
    /// </summary>
    public void GetDamage(int damage, int damageDealerId, BodyPart gotDamagePart)
    {
        if (isDead)
            return;

        bloodHit.Emit();

        if (GameManager.playMode == PlayMode.ONLINE)
        {
            if (controlSystem == BotControlSystem.AI_SYSTEM)
            {
                onlineBotInfo.stateData.GetDamage(damage, damageDealerId, gotDamagePart);
                hpDisplay.SetHp(onlineBotInfo.stateData.Hp);
                isStateChanged = true;
            }
        }
        else
        {
            agentInfo.hp -= damage;
            if (agentInfo.hp < 0)
                agentInfo.hp = 0;
            hpDisplay.SetHp(agentInfo.hp);
        }

        if ((GameManager.playMode == PlayMode.OFFLINE && agentInfo.hp == 0) ||
                GameManager.playMode == PlayMode.ONLINE && onlineBotInfo.stateData.Hp == 0)
        {
            killMethod = KillMethod.SELF;
            Die();
        }

        // Any hit stamps the time, ends the regen state and stops the regen coroutine, which
        // restarts the 3-second wait in Update.
        lastHitTime = Time.realtimeSinceStartup;
        isHpRegening = false;
        hpRegenEffect.emit = false;
        StopRegenHP();
    }

    /// <summary>
    /// Damage over time from debuffs: not reduced by armor, and death goes to DieByEffect crediting
    /// damageDealerId; killMethod is set even when the bot is already dead.
    /// </summary>
    public void GetDamageByEffect(int damage, int damageDealerId, BodyPart gotDamagePart)
    {
        killMethod = KillMethod.EFFECT;

        if (isDead)
            return;

        bloodHit.Emit();
        if (GameManager.playMode == PlayMode.ONLINE)
        {
            if (controlSystem == BotControlSystem.AI_SYSTEM)
            {
                onlineBotInfo.stateData.GetDamage(damage, damageDealerId, gotDamagePart);

                if (onlineBotInfo.stateData.Hp == 0)
                {
                    DieByEffect(damageDealerId);
                }

                hpDisplay.SetHp(onlineBotInfo.stateData.Hp);
                isStateChanged = true;
            }
        }
        else
        {
            agentInfo.hp -= damage;
            if (agentInfo.hp < 0)
                agentInfo.hp = 0;
            hpDisplay.SetHp(agentInfo.hp);

            if (agentInfo.hp == 0)
            {
                DieByEffect(damageDealerId);
            }
        }

        lastHitTime = Time.realtimeSinceStartup;
        isHpRegening = false;
        hpRegenEffect.emit = false;
        StopRegenHP();

        // Builds the floating text in the shared buffer, for example damage 12 gives "-12".
        damageString.Length = 0;
        damageString.Append("-");
        damageString.Append(damage);

        // The pool returns null when it has nothing free, and then a new text object is
        // instantiated from the prefab; the text is parented 1.2 units above the bot.
        TextEffect textEfefct = GameController.Instance.damageTextPool.New();
        if (textEfefct == null)
        {
            textEfefct = Instantiate(GameController.Instance.damageTextPrefab,
                                                            transform.position, Quaternion.identity) as TextEffect;
        }
        else
        {
            textEfefct.gameObject.SetActive(true);
        }
        textEfefct.transform.parent = transform;
        textEfefct.transform.localPosition = Vector3.up * 1.2f;
        textEfefct.textMesh.text = damageString.ToString();

        var color1 = Color.red;
        textEfefct.textMesh.fontSize = 150;
        textEfefct.textMesh.color = color1;
    }

    /// <summary>
    /// Full weapon hit: optional debuff or crit roll from the shooter's gun, armor reduction,
    /// floating text, hp change, then a ragdoll death aimed away from killerPos.
    /// </summary>
    public void GetDamage(int damage, int damageDealerId, WeaponType weaponType, BodyPart gotDamagePart, Vector3 killerPos,
                                            bool isCrit, string shooterTag = null)
    {
        // While UIController's step equals 8, every hit deals 999.
        if (UIController.Instance.step == 8)
        {
            damage = 999;
        }

        // Medic-gun hits from the bot itself do nothing.
        if (weaponType == WeaponType.GUN_MEDIC
                && damageDealerId.Equals(agentInfo.id))
        {
            // dont damage yourself
            return;
        }

        if (isDead)
            return;

        // Offline damage dealt by the local player counts toward mission stats by weapon type,
        // using the damage before crit and armor.
        if (GameManager.playMode != PlayMode.ONLINE && damageDealerId == GameController.Instance.PlayerController.info.inGameId)
        {
            if (weaponType == WeaponType.GRENADE)
            {
                GameController.Instance.SetStats(MissionType.TOTAL_DAMAGE_GRENADE, damage);
            }
            else if (weaponType == WeaponType.KNIFE)
            {
                GameController.Instance.SetStats(MissionType.TOTAL_DAMAGE_KNIFE, damage);
            }
            else
            {
                GameController.Instance.SetStats(MissionType.TOTAL_DAMAGE_GUN, damage);
            }
        }

        bloodHit.Emit();

        WeaponEffectJson effect = null;

        // Grenades skip weapon effects; bot shooters are found by the object name "AI_{id}"
        // offline or by id online, with a hero controller as the fallback.
        if (weaponType != WeaponType.GRENADE)
        {
            if (string.CompareOrdinal(shooterTag, "Friend") == 0
                    || string.CompareOrdinal(shooterTag, "Bot") == 0
                    || string.CompareOrdinal(shooterTag, "Enemy") == 0)
            {
                HeroController shooter = null;
                AIController shooterAI = null;

                if (GameManager.playMode == PlayMode.OFFLINE)
                {
                    shooterAI = GameController.Instance.offlineController.GetAiControlByGameobjectName(string.Format("AI_{0}", damageDealerId));
                }
                else if (GameManager.playMode == PlayMode.ONLINE)
                {
                    shooterAI = GameController.Instance.GetAIController(damageDealerId);
                }

                if (shooterAI == null)
                {
                    shooter = GameController.Instance.GetHeroController(damageDealerId);
                }

                if (shooterAI)
                {
                    effect = DataLoader.GetWeaponEffectByType(shooterAI.gunScript.gunID, weaponType);
                }
                else if (shooter)
                {
                    effect = DataLoader.GetWeaponEffectByType(shooter.gunScript.gunID, weaponType);
                }

                // The roll succeeds when a uniform value in [0,1] is at most PERCENT, so a PERCENT
                // of 0.25 fires about one hit in four.
                typeEff = effect.TYPE_EFFECT;
                timeEff = effect.TIME_EFFECT;
                dataEff = effect.DATA_EFFECT;
                isEffect = UnityEngine.Random.Range(0.0f, 1.0f) <= effect.PERCENT;


                // Debuffs are applied only where this client owns the bot's hp: offline, or online
                // under AI_SYSTEM.
                if (GameManager.playMode == PlayMode.OFFLINE || (GameManager.playMode == PlayMode.ONLINE && controlSystem == BotControlSystem.AI_SYSTEM))
                {
                    if (isEffect)
                    {
                        switch (typeEff)
                        {
                            case (int)EffectType.SLOW:
                                {
                                    statusController.AddDebuff(EffectType.SLOW, timeEff, dataEff, damageDealerId);
                                    break;
                                }
                            case (int)EffectType.STUN:
                                {
                                    statusController.AddDebuff(EffectType.STUN, timeEff, dataEff, damageDealerId);
                                    break;
                                }
                            case (int)EffectType.ARMOR_BREAK:
                                {
                                    statusController.AddDebuff(EffectType.ARMOR_BREAK, timeEff, dataEff, damageDealerId);
                                    break;
                                }
                            case (int)EffectType.POISON:
                                {
                                    // Poison and burn strength scales with the hit: DATA_EFFECT
                                    // 0.1 on a 40-damage hit passes 4.
                                    statusController.AddDebuff(EffectType.POISON, timeEff, dataEff * damage, damageDealerId);
                                    break;
                                }
                            case (int)EffectType.BURN:
                                {
                                    statusController.AddDebuff(EffectType.BURN, timeEff, dataEff * damage, damageDealerId);
                                    break;
                                }
                            case (int)EffectType.CRITICAL:
                                {
                                    // A rolled crit applies only when the hit is not already a
                                    // crit: 40 damage with DATA_EFFECT 0.5 becomes round(40 × 1.5)
                                    // = 60; the victim shows crit blood and the shooter shows the
                                    // crit effect.
                                    if (!isCrit)
                                    {
                                        damage = Mathf.RoundToInt(damage * (1.0f + dataEff));
                                        StartCoroutine(WaitShowBloodCrit());
                                        if (shooterAI)
                                        {
                                            shooterAI.ShowCritEff();
                                        }
                                        else
                                        {
                                            shooter.ShowCritEff();
                                        }
                                    }
                                    break;
                                }
                        }
                    }
                }
            }
            else if (string.CompareOrdinal(shooterTag, "Player") == 0)
            {
                var shooter = GameController.Instance.GetHeroController(damageDealerId);
                effect = DataLoader.GetWeaponEffectByType(shooter.gunScript.gunID, weaponType);
                typeEff = effect.TYPE_EFFECT;
                timeEff = effect.TIME_EFFECT;
                dataEff = effect.DATA_EFFECT;
                isEffect = UnityEngine.Random.Range(0.0f, 1.0f) <= effect.PERCENT;

                if (GameManager.playMode == PlayMode.OFFLINE || GameManager.playMode == PlayMode.ONLINE && controlSystem == BotControlSystem.AI_SYSTEM)
                {
                    if (isEffect)
                    {
                        switch (typeEff)
                        {
                            case (int)EffectType.SLOW:
                                {
                                    statusController.AddDebuff(EffectType.SLOW, timeEff, dataEff, damageDealerId);
                                    break;
                                }
                            case (int)EffectType.STUN:
                                {
                                    statusController.AddDebuff(EffectType.STUN, timeEff, dataEff, damageDealerId);

                                    break;
                                }
                            case (int)EffectType.ARMOR_BREAK:
                                {
                                    statusController.AddDebuff(EffectType.ARMOR_BREAK, timeEff, dataEff, damageDealerId);

                                    break;
                                }
                            case (int)EffectType.POISON:
                                {
                                    statusController.AddDebuff(EffectType.POISON, timeEff, dataEff * damage, damageDealerId);

                                    break;
                                }
                            case (int)EffectType.BURN:
                                {
                                    statusController.AddDebuff(EffectType.BURN, timeEff, dataEff * damage, damageDealerId);

                                    break;
                                }
                            case (int)EffectType.CRITICAL:
                                {
                                    if (!isCrit)
                                    {
                                        damage = Mathf.RoundToInt(damage * (1.0f + dataEff));
                                        StartCoroutine(WaitShowBloodCrit());
                                        shooter.ShowCritEff();
                                    }
                                    break;
                                }
                        }
                    }
                }
            }
        }

        // Armor removes a rounded share of the damage: 60 with ARMOR 0.2 gives 60 − 12 = 48, and
        // this reduced value is both shown and applied.
        int dmg = damage - Mathf.RoundToInt(damage * agentInfo.soldierData.ARMOR);
        damageString.Length = 0;
        damageString.Append("-");
        damageString.Append(dmg);

        TextEffect textEfefct = GameController.Instance.damageTextPool.New();
        if (textEfefct == null)
        {
            textEfefct = Instantiate(GameController.Instance.damageTextPrefab,
                                                                transform.position, Quaternion.identity) as TextEffect;
        }
        else
        {
            textEfefct.gameObject.SetActive(true);
        }
        textEfefct.transform.parent = transform;
        textEfefct.transform.localPosition = Vector3.up * 1.2f;
        textEfefct.textMesh.text = damageString.ToString();

        var color1 = Color.red;
        // Grenade text is orange at size 200; otherwise the isCrit argument picks yellow at size
        // 180 or red at size 150, so a crit rolled above still shows red.
        if (weaponType == WeaponType.GRENADE)
        {
            textEfefct.textMesh.fontSize = 200;
            color1.r = 1;
            color1.g = 0.4f;
            color1.b = 0;
            textEfefct.textMesh.color = color1;
        }
        else
        {
            if (isCrit)
            {
                textEfefct.textMesh.fontSize = 180;
                color1.r = 1;
                color1.g = 1;
                color1.b = 0;
                textEfefct.textMesh.color = color1;
            }
            else
            {
                textEfefct.textMesh.fontSize = 150;
                textEfefct.textMesh.color = color1;
            }
        }

        // The hp change mirrors the simple overload: online it goes through stateData for
        // AI_SYSTEM bots only, offline it is clamped at zero.
        if (GameManager.playMode == PlayMode.ONLINE)
        {
            if (controlSystem == BotControlSystem.AI_SYSTEM)
            {
                onlineBotInfo.stateData.GetDamage(dmg, damageDealerId, weaponType, gotDamagePart);
                hpDisplay.SetHp(onlineBotInfo.stateData.Hp);
                isStateChanged = true;
            }
        }
        else
        {
            agentInfo.hp -= dmg;
            if (agentInfo.hp < 0)
                agentInfo.hp = 0;
            hpDisplay.SetHp(agentInfo.hp);
        }

        lastHitTime = Time.realtimeSinceStartup;
        isHpRegening = false;
        hpRegenEffect.emit = false;
        StopRegenHP();

        // Offline death impulse: the direction from killer to victim is normalised and biased
        // upward per weapon, so a killer directly to the left with a grenade gives (1, 2, 0) at
        // jumpForce; weapon types outside this switch leave the bot at zero hp without calling
        // Die.
        if (GameManager.playMode != PlayMode.ONLINE)
        {
            if (agentInfo.hp <= 0)
            {
                var dir = transform.position - killerPos;
                dir.z = 0;
                dir = dir.normalized;

                switch ((WeaponType)weaponType)
                {
                    case WeaponType.GRENADE:
                        killMethod = KillMethod.GRENADE;
                        dir.y += 2f;
                        Die(dir, damageDealerId, jumpForce, 0, 1, 0);
                        break;

                    case WeaponType.GUN_MEDIC:
                        killMethod = KillMethod.GUN;
                        dir.y += 2f;
                        Die(dir, damageDealerId, jumpForce, (gotDamagePart == BodyPart.HEAD) ? 1 : 0, 0, 0);
                        break;

                    case WeaponType.GUN_COMMANDO:
                        killMethod = KillMethod.GUN;
                        Die(dir, damageDealerId, 75f, (gotDamagePart == BodyPart.HEAD) ? 1 : 0, 0, 0);
                        break;

                    case WeaponType.PISTOL:
                        killMethod = KillMethod.PISTOL;
                        Die(dir, damageDealerId, 75f, (gotDamagePart == BodyPart.HEAD) ? 1 : 0, 0, 0);
                        break;

                    case WeaponType.GUN_TANK:
                        killMethod = KillMethod.GUN;
                        dir.y += 0.7f;
                        Die(dir, damageDealerId, 150f, (gotDamagePart == BodyPart.HEAD) ? 1 : 0, 0, 0);
                        break;

                    case WeaponType.GUN_SNIPER:
                        killMethod = KillMethod.GUN;
                        dir.y += 0.7f;
                        Die(dir, damageDealerId, 150f, (gotDamagePart == BodyPart.HEAD) ? 1 : 0, 0, 0);
                        break;

                    case WeaponType.KNIFE:
                        killMethod = KillMethod.KNIFE;
                        Die(dir, damageDealerId, 50f, 0, 0, 1);
                        break;
                }

                // When the local player kills a bot, a class kill is counted for missions; a
                // SNIPER victim counts as KILL_ASSASSIN.
                if (damageDealerId == GameController.Instance.PlayerController.info.inGameId)
                {
                    switch ((SoldierClass)agentInfo.className)
                    {
                        case SoldierClass.SNIPER:
                            GameController.Instance.SetStats(MissionType.KILL_ASSASSIN, 1);
                            break;
                        case SoldierClass.COMMANDO:
                            GameController.Instance.SetStats(MissionType.KILL_COMMANDO, 1);
                            break;
                        case SoldierClass.MEDIC:
                            GameController.Instance.SetStats(MissionType.KILL_MEDIC, 1);
                            break;
                        case SoldierClass.TANK:
                            GameController.Instance.SetStats(MissionType.KILL_TANK, 1);
                            break;
                    }
                }
            }
        }
        else
        {
            if (onlineBotInfo.stateData.Hp <= 0 && controlSystem == BotControlSystem.AI_SYSTEM)
            {
                var dir = transform.position - killerPos;
                dir.z = 0;
                dir = dir.normalized;

                switch ((WeaponType)weaponType)
                {
                    case WeaponType.GRENADE:
                        killMethod = KillMethod.GRENADE;
                        dir.y += 2f;
                        Die(dir, damageDealerId, jumpForce, 0, 1, 0);
                        break;

                    case WeaponType.GUN_MEDIC:
                        killMethod = KillMethod.GUN;
                        dir.y += 2f;
                        Die(dir, damageDealerId, jumpForce, (gotDamagePart == BodyPart.HEAD) ? 1 : 0, 0, 0);
                        break;

                    case WeaponType.GUN_COMMANDO:
                        killMethod = KillMethod.GUN;
                        Die(dir, damageDealerId, 75f, (gotDamagePart == BodyPart.HEAD) ? 1 : 0, 0, 0);
                        break;

                    case WeaponType.PISTOL:
                        killMethod = KillMethod.PISTOL;
                        Die(dir, damageDealerId, 75f, (gotDamagePart == BodyPart.HEAD) ? 1 : 0, 0, 0);
                        break;

                    case WeaponType.GUN_TANK:
                        killMethod = KillMethod.GUN;
                        dir.y += 0.7f;
                        Die(dir, damageDealerId, 150f, (gotDamagePart == BodyPart.HEAD) ? 1 : 0, 0, 0);
                        break;

                    case WeaponType.GUN_SNIPER:
                        killMethod = KillMethod.GUN;
                        dir.y += 0.7f;
                        Die(dir, damageDealerId, 150f, (gotDamagePart == BodyPart.HEAD) ? 1 : 0, 0, 0);
                        break;

                    case WeaponType.KNIFE:
                        killMethod = KillMethod.KNIFE;
                        Die(dir, damageDealerId, 50f, 0, 0, 1);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Plays this bot's crit effect for timeCrit (1 s); called on the shooter when its hit crits.
    /// </summary>
    public void ShowCritEff()
    {
        StartCoroutine(WaitShowCrit());
    }

    IEnumerator WaitShowCrit()
    {
        critEffect.Play();
        yield return timeCrit;
        critEffect.Stop();
    }

    /// <summary>
    /// Plays the crit-hit particles on the victim for timeCrit.
    /// </summary>
    public void ShowCritBloodEff()
    {
        StartCoroutine(WaitShowBloodCrit());
    }

    IEnumerator WaitShowBloodCrit()
    {
        critCollis.Play();
        yield return timeCrit;
        critCollis.Stop();
    }

    /// <summary>
    /// Puts the animated blade holder back at its rest pose (120° about z), hides the trail and,
    /// for the online AI master, clears the fired flag that StartBlade set.
    /// </summary>
    public void ResetBladePosition()
    {
        aimControl.ResetRightHandControl();
        bladeHandOnAnimation.localPosition = Vector3.zero;
        bladeHandOnAnimation.localEulerAngles = Vector3.forward * 120f;

        bladeTrail.enabled = false;

        if (aimControl.isBot && GameManager.playMode == PlayMode.ONLINE
                && GameController.Instance.PlayerController.info.isAIMaster)
        {
            onlineBotInfo.inputData.isFired = false;
        }
    }

    public void StartBladeTrailEffect()
    {
        bladeTrail.enabled = true;
    }

    /// <summary>
    /// The first tick happens at once and then every 3 s: hp 80, max 100, HP_REGEN 15 gives 95,
    /// then 110 clamped to 100, which ends the loop after the next wait.
    /// </summary>
    private IEnumerator RegenHP()
    {
        while (isHpRegening)
        {
            agentInfo.hp += agentInfo.soldierData.HP_REGEN;
            if (agentInfo.hp >= agentInfo.maxHP)
            {
                agentInfo.hp = agentInfo.maxHP;
                isHpRegening = false;
                hpRegenEffect.emit = false;
            }
            hpDisplay.SetHp(agentInfo.hp);

            yield return hpRegenDelayTime;
        }
    }

    /// <summary>
    /// When no enumerator exists it only creates one without starting it; callers clear
    /// isHpRegening themselves.
    /// </summary>
    public void StopRegenHP()
    {
        if (regenHP == null)
            regenHP = RegenHP();
        else
            StopCoroutine(regenHP);
    }

    /// <summary>
    /// The primary is drawn from a band of the class gun list set by difficulty, in quarters for
    /// missions and thirds otherwise; with 12 guns, mission MEDIUM gives round(3) to round(6), that
    /// is indices 3 to 5, because the integer Random.Range excludes its maximum.
    /// </summary>
    private void InitAIGunOffline()
    {
        //random weapons     
        weaponsList = new Gun[2];      // 1 primary weapon, 2 secondary wepon

        SoldierClass classIndex = (SoldierClass)agentInfo.className;
        int minIndex = 0;
        // If the difficulty matches no case, the defaults keep the whole list.
        int maxIndex = GameController.Instance.heros[(int)classIndex].listGuns.Length;
        if (GameManager.offlineMode == OfflineMode.MISSION)
        {
            switch (MissionData.difficulty)
            {
                case MissionDifficulty.EASY:
                    minIndex = 0;
                    maxIndex = Mathf.RoundToInt(GameController.Instance.heros[(int)classIndex].listGuns.Length / 4.0f);
                    break;
                case MissionDifficulty.MEDIUM:
                    minIndex = Mathf.RoundToInt(GameController.Instance.heros[(int)classIndex].listGuns.Length / 4.0f);
                    maxIndex = Mathf.RoundToInt(2f * GameController.Instance.heros[(int)classIndex].listGuns.Length / 4.0f);
                    break;
                case MissionDifficulty.HARD:
                    minIndex = Mathf.RoundToInt(2f * GameController.Instance.heros[(int)classIndex].listGuns.Length / 4.0f);
                    maxIndex = Mathf.RoundToInt(3f * GameController.Instance.heros[(int)classIndex].listGuns.Length / 4.0f);
                    break;
                case MissionDifficulty.LEGENDARY:
                    minIndex = Mathf.RoundToInt(3f * GameController.Instance.heros[(int)classIndex].listGuns.Length / 4.0f);
                    maxIndex = GameController.Instance.heros[(int)classIndex].listGuns.Length;
                    break;
            }
        }
        else
        {
            switch (ChooseMapData.Difficulty)
            {
                case BotLevel.EASY:
                    minIndex = 0;
                    maxIndex = Mathf.RoundToInt(GameController.Instance.heros[(int)classIndex].listGuns.Length / 3.0f);
                    break;
                case BotLevel.MEDIUM:
                    minIndex = Mathf.RoundToInt(GameController.Instance.heros[(int)classIndex].listGuns.Length / 3.0f);
                    maxIndex = Mathf.RoundToInt(2f * GameController.Instance.heros[(int)classIndex].listGuns.Length / 3.0f);
                    break;
                case BotLevel.HARD:
                    minIndex = Mathf.RoundToInt(2f * GameController.Instance.heros[(int)classIndex].listGuns.Length / 3.0f);
                    maxIndex = GameController.Instance.heros[(int)classIndex].listGuns.Length;
                    break;
            }
        }


        var tempIndex = UnityEngine.Random.Range(minIndex, maxIndex);
        // Indices of 10000 or more select bladeAndSword[index − 10000]; the drawn index is stored
        // as gunID either way.
        if (tempIndex >= 10000)
        {
            weaponsList[0] = (Instantiate(GameController.Instance.bladeAndSword[tempIndex - 10000],
                                                                Vector3.zero, Quaternion.identity) as Gun);
        }
        else
        {
            weaponsList[0] = (Instantiate(GameController.Instance.heros[(int)classIndex].listGuns[tempIndex],
                                                                Vector3.zero, Quaternion.identity) as Gun);
        }

        weaponsList[0].gunID = tempIndex;

        // The secondary is drawn uniformly from every common gun.
        tempIndex = UnityEngine.Random.Range(0, GameController.Instance.commonGuns.Length);
        weaponsList[1] = (Instantiate(GameController.Instance.commonGuns[tempIndex],
                                                            Vector3.zero, Quaternion.identity) as Gun);
        weaponsList[1].gunID = tempIndex;

        // Both weapons share one AimCircle, which is marked as a bot and enabled; the primary
        // becomes the active gun.
        gunScript = weaponsList[0];
        gunScript.aimControl = aimControl;
        gunScript.aimControl.isBot = true;
        gunScript.aimControl.enabled = true;

        weaponsList[1].aimControl = aimControl;
        weaponsList[0].soldierInfo = agentInfo.soldierData;
        weaponsList[1].soldierInfo = agentInfo.soldierData;

        hpDisplay.MaxHP = agentInfo.maxHP;
        hpDisplay.SetHp(agentInfo.maxHP);

        // A knife goes on the animated blade holder and its trail is cached; guns and the
        // secondary go in the right hand.
        if (weaponsList[0].type != WeaponType.KNIFE)
        {
            weaponsList[0].transform.parent = rightHand;
        }
        else
        {
            weaponsList[0].transform.parent = bladeHandOnAnimation;
            bladeTrail = weaponsList[0].GetComponentInChildren<TrailRenderer>();
        }

        weaponsList[1].transform.parent = rightHand;
    }

    /// <summary>
    /// Same setup as the offline version, but the class and weapon ids come from
    /// onlineBotInfo.classData, and the primary also gets a back-reference to this controller.
    /// </summary>
    private void InitAIGunOnline()
    {
        //weapon
        weaponsList = new Gun[2];      // 1 primary weapon, 2 secondary weapon

        int classIndex = onlineBotInfo.classData.classId;
        int tempIndex = onlineBotInfo.classData.primaryWeaponID;
        if (tempIndex >= 10000)
        {
            weaponsList[0] = (Instantiate(GameController.Instance.bladeAndSword[tempIndex - 10000],
                                                                    Vector3.zero, Quaternion.identity) as Gun);
        }
        else
        {
            weaponsList[0] = (Instantiate(GameController.Instance.heros[classIndex].listGuns[tempIndex],
                                                                Vector3.zero, Quaternion.identity) as Gun);
        }
        weaponsList[0].gunID = tempIndex;

        tempIndex = onlineBotInfo.classData.secondaryWeaponID;
        weaponsList[1] = (Instantiate(GameController.Instance.commonGuns[tempIndex],
                                                            Vector3.zero, Quaternion.identity) as Gun);
        weaponsList[1].gunID = tempIndex;

        gunScript = weaponsList[0];
        gunScript.aimControl = aimControl;
        gunScript.aimControl.isBot = true;
        gunScript.aimControl.enabled = true;

        gunScript.aiControl = this;

        weaponsList[1].aimControl = aimControl;
        weaponsList[0].soldierInfo = agentInfo.soldierData;
        weaponsList[1].soldierInfo = agentInfo.soldierData;

        hpDisplay.MaxHP = agentInfo.maxHP;
        hpDisplay.SetHp(agentInfo.maxHP);

        if (weaponsList[0].type != WeaponType.KNIFE)
        {
            weaponsList[0].transform.parent = rightHand;
        }
        else
        {
            weaponsList[0].transform.parent = bladeHandOnAnimation;
            bladeTrail = weaponsList[0].GetComponentInChildren<TrailRenderer>();
        }

        weaponsList[1].transform.parent = rightHand;
    }

    /// <summary>
    /// Places the bot at its team respawn point, creates its AgentInfo and the cached delays, and
    /// picks a grenade type: from the network online, 50/50 flash or explosive on low graphics,
    /// otherwise 80% explosive, 10% flash and 10% smoke (a roll of 0.85 gives flash).
    /// </summary>
    public override void InitAIController(SoldierClass className, int team)
    {
        transform.position = GameController.Instance.GetRespawnPoint(team);
        agentInfo = new AgentInfo(transform.position, className, true, team);

        // create delay time
        delayTime = new WaitForSeconds(0.4f);
        timeCrit = new WaitForSeconds(1.0f);
        stopBackwardTime = new WaitForSeconds(1f);
        hpRegenDelayTime = new WaitForSeconds(3.0f);

        ragdoll.isBot = true;
        handAnimationEventControl.isBot = true;

        if (GameManager.playMode == PlayMode.ONLINE)
        {
            handAnimationEventControl.type = (GrenadeType)onlineBotInfo.inputData.grenadeType;
        }
        else
        {
            if (ServiceData.isLowGraphics)
            {
                float rdGrenadeType = UnityEngine.Random.Range(0.0f, 1.0f);
                if (rdGrenadeType < 0.5f)
                {
                    //flashbang
                    handAnimationEventControl.type = GrenadeType.FLASH_BANG;
                }
                else
                {
                    //exploside
                    handAnimationEventControl.type = GrenadeType.EXPLOSIVE;
                }
            }
            else
            {
                float rdGrenadeType = UnityEngine.Random.Range(0.0f, 1.0f);
                if (rdGrenadeType < 0.8f)
                {
                    //exploside
                    handAnimationEventControl.type = GrenadeType.EXPLOSIVE;
                }
                else if (rdGrenadeType < 0.9f)
                {
                    //flashbang
                    handAnimationEventControl.type = GrenadeType.FLASH_BANG;
                }
                else
                {
                    //smoke
                    handAnimationEventControl.type = GrenadeType.SMOKE;
                }
            }
        }

        SetGrenadeType();

        hpDisplay.MaxHP = agentInfo.maxHP;
    }

    /// <summary>
    /// Raising the level changes maxHP, so the hp bar's maximum is read again.
    /// </summary>
    public override void SetEnemyLevelInMission(int level)
    {
        agentInfo.SetLevel(level);
        hpDisplay.MaxHP = agentInfo.maxHP;
    }

    /// <summary>
    /// Ally level follows mission difficulty; an unmatched difficulty leaves level 1.
    /// </summary>
    public override void SetAllyLevelInMission(MissionDifficulty difficulty)
    {
        int level = 1;
        switch (difficulty)
        {
            case MissionDifficulty.EASY:
                level = 10;
                break;
            case MissionDifficulty.MEDIUM:
                level = 50;
                break;
            case MissionDifficulty.HARD:
                level = 100;
                break;
            case MissionDifficulty.LEGENDARY:
                level = 150;
                break;
        }
        agentInfo.SetLevel(level);
        hpDisplay.MaxHP = agentInfo.maxHP;
    }

    /// <summary>
    /// The object name "AI_&lt;id&gt;" is what the offline shooter lookup in GetDamage searches
    /// for; death match shows every bot red with tag BOT, team death match colours team 1 green and
    /// tags teammates of the main player FRIEND.
    /// </summary>
    public override void SetAgentName()
    {
        nameDisplay.text = agentInfo.name;
        name = "AI_" + agentInfo.id;

        if (ChooseMapData.ModeName == GameMode.DEATH_MATCH)
        {
            nameDisplay.color = Color.red;
            tag = ConstTag.BOT;
        }
        else if (ChooseMapData.ModeName == GameMode.TEAM_DEATH_MATCH)
        {
            nameDisplay.color = (agentInfo.team == 1 ? Color.green : Color.red);
            tag = (agentInfo.team == GameController.Instance.offlineController.aiManager.mainPlayerInfo.team ? ConstTag.FRIEND : ConstTag.BOT);
        }
    }

    public override void ResetRagdoll()
    {
        ragdoll.Reborn();
    }

    /// <summary>
    /// Restores agentInfo's grenade from the animation control, undoing the NOTHING that ThrowNade
    /// sets; ResetAttribute calls it on every revive.
    /// </summary>
    public override void SetGrenadeType()
    {
        agentInfo.SetGrenadeType(handAnimationEventControl.type);
    }

    /// <summary>
    /// use move
    /// </summary>
    public override void Move(float x)
    {
        // While stunned the previous amount is kept, so the bot keeps its last movement.
        if (!isStuned)
            moveHorizontalAmount = x;
    }

    /// <summary>
    /// use jump
    /// </summary>
    public override void Jump()
    {
        // Leaves any lift and makes the body dynamic, sets the jump flag for FixedUpdate, and
        // suspends the ground check; otherwise the next Update could see the ground and clear jump
        // before physics applied it.
        if (isStuned) return;
        if (isDead) return;

        inWaterEffect.Stop();
        isOnTheLift = false;
        transform.parent = null;

        if (rigidbody2D.isKinematic)
            rigidbody2D.isKinematic = false;

        if (GameManager.playMode == PlayMode.ONLINE
                && GameController.Instance.PlayerController.info.isAIMaster)
        {
            onlineBotInfo.inputData.isJumped = true;
        }

        jump = true;
        isDelayGroundCheck = true;
        grounded = false;
        lowerBodyAnimation.CrossFade("Jump", 0.2f);
        StartCoroutine(SetDelayGroundCheck());
    }

    /// <summary>
    /// Starts firing after the cached 0.1-second delay.
    /// </summary>
    private IEnumerator AiDelayShoot()
    {
        yield return aiDelayShoot;
        gunScript.StartFire();
    }

    /// <summary>
    /// x, y = shoot direction
    /// </summary>
    public override void Shoot(float x, float y)
    {
        // Out of combat, or after an offline game ends, firing is stopped; online before the
        // battle starts the call simply returns without stopping.
        if (isStuned) return;

        if (!GameController.Instance.InCombat)
        {
            EndShoot();
            return;
        }

        if (GameManager.playMode == PlayMode.OFFLINE)
        {
            if (GameController.Instance.offlineController.IsEndGame)
            {
                EndShoot();
                return;
            }
        }
        else if (GameManager.playMode == PlayMode.ONLINE)
        {
            if (GameManager.Instance.curJoinedGame != null
                    && GameManager.Instance.curJoinedGame.state != (int)BattleStatus.START)
            {
                return;
            }
        }

        // Enters backward mode so FixedUpdate turns the bot toward shootDir; an online AI bot also
        // publishes the aim axes.
        isBackward = true;
        shootDir.x = x;
        shootDir.y = y;

        if (GameManager.playMode == PlayMode.ONLINE
                && controlSystem == BotControlSystem.AI_SYSTEM)
        {
            onlineBotInfo.inputData.axisX = shootDir.x;
            onlineBotInfo.inputData.axisY = shootDir.y;
        }

        gunScript.StartFire();
    }

    public override void EndShoot()
    {
        // Clearing y lets StopGoBackward end backward mode on its next check.
        shootDir.y = 0;
        gunScript.StopFire();
    }

    /// <summary>
    /// The gun moves to the left hand while the throw animation plays, and the grenade slot is
    /// emptied until SetGrenadeType restores it.
    /// </summary>
    public override void ThrowNade(float x, float y)
    {
        if (isStuned) return;
        if (isDead || GameController.Instance.offlineController.IsEndGame || !GameController.Instance.InCombat)
            return;

        isBackward = true;
        shootDir.x = x;
        shootDir.y = y;

        GunTransform.parent = leftHand;
        righHandAnimation.Play("ThrowNade");

        if (GameManager.playMode == PlayMode.ONLINE)
        {
            if (GameController.Instance.PlayerController.info.isAIMaster)
            {
                onlineBotInfo.inputData.isThrowGrenade = true;
                isStateChanged = true;
            }
        }

        agentInfo.grenadeType = GrenadeType.NOTHING;
    }

    //use by <AnimEvent> or by AI 
    public override void EndThrowNade()
    {
        if (isDead)
            return;

        // Ends backward mode and puts the weapon back: a gun to its original right-hand pose, a
        // knife to the blade holder at rest.
        isBackward = false;
        shootDir.y = 0;

        if (gunScript.type != WeaponType.KNIFE)
        {
            GunTransform.parent = rightHand;
            GunTransform.localPosition = gunScript.GunOriginalPosition;
            GunTransform.localEulerAngles = gunScript.GunOriginalRotation;
        }
        else
        {
            weaponsList[gunIndex].transform.parent = bladeHandOnAnimation;
            weaponsList[gunIndex].transform.localPosition = Vector3.zero;
            weaponsList[gunIndex].transform.localEulerAngles = Vector3.zero;
            ResetBladePosition();
        }

        if (GameManager.playMode == PlayMode.ONLINE
                && GameController.Instance.PlayerController.info.isAIMaster)
        {
            onlineBotInfo.inputData.isThrowGrenade = false;
        }

        aimControl.ResetRightHandControl();
    }

    //use by <AnimEvent> or by AI 
    public override void StartBlade()
    {
        // Raises the online fired flag for the blade swing; ResetBladePosition clears it.
        if (aimControl.isBot && GameManager.playMode == PlayMode.ONLINE
                && GameController.Instance.PlayerController.info.isAIMaster)
        {
            onlineBotInfo.inputData.isFired = true;
        }
    }

    /// <summary>
    /// use to switch weapon between 0,1
    /// </summary>
    public override void SwitchWeapon()
    {
        // Only reports gunIndex online; the equipped gun is not changed here.
        if (GameManager.playMode == PlayMode.ONLINE && GameController.Instance.PlayerController.info.isAIMaster)
        {
            onlineBotInfo.inputData.gunIndex = gunIndex;
        }
    }

    /// <summary>
    /// use to reload gun
    /// </summary>
    public override void Reload()
    {

    }

    /// <summary>
    /// Use skill of class
    /// </summary>
    public override void UseSkill()
    {

    }

    /// <summary>
    /// After four seconds the online record is reset for respawn and the ragdoll is reborn.
    /// </summary>
    public IEnumerator IERespawn()
    {
        yield return new WaitForSeconds(4f);
        onlineBotInfo.ResetForRespawn();
        ResetRagdoll();
    }

    public override bool IsDead()
    {
        return isDead;
    }

    public override bool IsGrounded()
    {
        return grounded;
    }

    public override void Dead()
    {
        // BaseAgent's Dead runs here, and again inside Die when this lethal damage kills the bot.
        base.Dead();

        GetDamage(99999, -1000, BodyPart.BODY);
    }

    public override float GetWeaponRange()
    {
        // Range of the currently equipped gun.
        return gunScript.range;
    }

    /// <summary>
    /// Switch between 2 type : AI and Network
    /// </summary>
    public void SwitchToControlSystem(BotControlSystem newCtrlSystem)
    {
        // Switching to AI either schedules a respawn for a dead bot in respawning modes or makes a
        // live bot dynamic and restarts decision-making; switching to network stops calculation
        // and hands control to BotNetworkBehaviour.
        controlSystem = newCtrlSystem;

        switch (controlSystem)
        {
            case BotControlSystem.AI_SYSTEM:
                {
                    botNetworkBehaviour.enabled = false;
                    if (isDead)
                    {
                        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.DEATH_MATCH ||
                                GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOSS_MODE ||
                                GameManager.Instance.curJoinedGame.mode == (int)GameMode.CAPTURE_THE_FLAG)
                        {
                            if (GameManager.Instance.curJoinedGame.state == (int)BattleStatus.START)
                            {
                                if (!gameObject.activeInHierarchy)
                                    gameObject.SetActive(true);

                                StartCoroutine(IERespawn());
                            }
                        }
                    }
                    else
                    {
                        rigidbody2D.isKinematic = false;
                        StartCalculateImmidiately();
                    }
                }
                break;

            case BotControlSystem.NETWORK_SYSTEM:
                {
                    StopCalculate();
                    botNetworkBehaviour.enabled = true;
                }
                break;
        }
    }

    public void StartCalculateImmidiately()
    {
        // Puts BaseAgent's phase straight into CALCULATING.
        behaviourPhase = BehaviourPhase.CALCULATING;
    }

    public void Deactivate()
    {
        // Stops local decision-making for AI bots; the network behaviour is disabled in both
        // modes.
        switch (controlSystem)
        {
            case BotControlSystem.AI_SYSTEM:
                {
                    StopCalculate();
                }
                break;

            case BotControlSystem.NETWORK_SYSTEM:
                {
                }
                break;
        }
        botNetworkBehaviour.enabled = false;
    }

    public void Activate()
    {
        // Turns on whichever of the two control paths controlSystem selects and turns the other
        // off.
        switch (controlSystem)
        {
            case BotControlSystem.AI_SYSTEM:
                {
                    botNetworkBehaviour.enabled = false;
                    StartCalculateImmidiately();
                }
                break;

            case BotControlSystem.NETWORK_SYSTEM:
                {
                    botNetworkBehaviour.enabled = true;
                    StopCalculate();
                }
                break;
        }
    }

    /// <summary>
    /// Applies remote state to a mirrored bot: the hp bar updates when hp differs, then position
    /// and input are copied, and zero hp leads to a death aimed away from the last damage dealer,
    /// while a dead bot with hp above zero is respawned.
    /// </summary>
    public void UpdateInfo(PlayerInfo _info)
    {
        if (onlineBotInfo.stateData.Hp != _info.stateData.Hp)
        {
            hpDisplay.SetHp(_info.stateData.Hp, true);
        }

        if (onlineBotInfo == _info)
        {
            return;
        }

        onlineBotInfo.SetPositionAndInputData(_info);

        if (onlineBotInfo.stateData.Hp <= 0)
        {
            // The killer is looked up among heroes first, then among online bots; if neither is
            // found the direction stays zero and only the upward bias of the switch remains.
            Transform shooterTransform = GameController.Instance.onlineController.GetHeroTransformByID(onlineBotInfo.stateData.lastDamageDealerId);
            if (shooterTransform == null)
            {
                AIController shooterAI = GameController.Instance.onlineController.GetOnlineAIControllerById(onlineBotInfo.stateData.lastDamageDealerId);
                if (shooterAI != null)
                {
                    shooterTransform = shooterAI.transform;
                }
            }

            Vector3 dir = Vector3.zero;

            if (shooterTransform)
            {
                dir = transform.position - shooterTransform.position;
            }

            dir.z = 0;
            dir = dir.normalized;

            // Uses the same impulse table as GetDamage but passes killer id 0 and no headshot;
            // other weapon ids count as a self kill when the dealer is this bot, and as an effect
            // kill otherwise.
            switch ((WeaponType)onlineBotInfo.stateData.lastDamagedWeaponId)
            {
                case WeaponType.GRENADE:
                    killMethod = KillMethod.GRENADE;
                    dir.y += 2f;
                    Die(dir, 0, jumpForce, 0, 1, 0);
                    break;

                case WeaponType.GUN_MEDIC:
                    killMethod = KillMethod.GUN;
                    dir.y += 2f;
                    Die(dir, 0, jumpForce, 0, 0, 0);
                    break;

                case WeaponType.GUN_COMMANDO:
                    killMethod = KillMethod.GUN;
                    Die(dir, 0, 75f, 0, 0, 0);
                    break;

                case WeaponType.PISTOL:
                    killMethod = KillMethod.PISTOL;
                    Die(dir, 0, 75f, 0, 0, 0);
                    break;

                case WeaponType.GUN_TANK:
                    killMethod = KillMethod.GUN;
                    dir.y += 0.7f;
                    Die(dir, 0, 150f, 0, 0, 0);
                    break;

                case WeaponType.GUN_SNIPER:
                    killMethod = KillMethod.GUN;
                    dir.y += 0.7f;
                    Die(dir, 0, 150f, 0, 0, 0);
                    break;

                case WeaponType.KNIFE:
                    killMethod = KillMethod.KNIFE;
                    Die(dir, 0, 50f, 0, 0, 1);
                    break;

                default:
                    {
                        bloodHit.Emit();

                        if (onlineBotInfo.stateData.lastDamageDealerId == onlineBotInfo.inGameId)
                        {
                            killMethod = KillMethod.SELF;
                            Die();
                        }
                        else
                        {
                            killMethod = KillMethod.EFFECT;
                            DieByEffect(onlineBotInfo.stateData.lastDamageDealerId);
                        }
                    }
                    break;
            }
        }
        else if (isDead)
        {
            if (!gameObject.activeInHierarchy)
                gameObject.SetActive(true);

            onlineBotInfo.stateData.SetRespawnPosition((GameMode)GameManager.Instance.curJoinedGame.mode);

            ResetRagdoll();

            return;
        }
    }

    /// <summary>
    /// Online only: adds hp and caps it at the hp bar's maximum, so 450 + 100 with a max of 500
    /// gives 500.
    /// </summary>
    public void RegenHpFromAidKit(int regendHp)
    {
        if (GameManager.playMode == PlayMode.ONLINE)
        {
            onlineBotInfo.stateData.Hp += regendHp;

            if (onlineBotInfo.stateData.Hp > hpDisplay.MaxHP)
                onlineBotInfo.stateData.Hp = hpDisplay.MaxHP;
        }
    }

    /// <summary>
    /// Online only: heals 20% of the hp bar's maximum, 100 for a max of 500, capped at that
    /// maximum.
    /// </summary>
    public void RegenHpFromMedic()
    {
        if (GameManager.playMode == PlayMode.ONLINE)
        {
            onlineBotInfo.stateData.Hp += Mathf.RoundToInt(hpDisplay.MaxHP * 0.2f);

            if (onlineBotInfo.stateData.Hp > hpDisplay.MaxHP)
                onlineBotInfo.stateData.Hp = hpDisplay.MaxHP;
        }
    }

    /// <summary>
    /// The boss particles are created once at local (0, 0.1, −2); turning them off only stops
    /// emission.
    /// </summary>
    public void SetBossEffect(bool isBoss)
    {
        if (isBoss)
        {
            if (bossEffect == null)
            {
                GameObject emitter = GameObject.Instantiate(GameController.Instance.bossEffectPrefab) as GameObject;
                emitter.transform.parent = transform;
                emitter.transform.localPosition = new Vector3(0, 0.1f, -2);
                emitter.transform.localScale = Vector3.one;
                bossEffect = emitter.GetComponent<ParticleEmitter>();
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

    /// <summary>
    /// Waits for the end of the frame, then respawns the online bot; in boss mode a boss bot gets
    /// 500 hp and the boss effect, and in Search and Destroy the C4 indicator follows the current
    /// carrier.
    /// </summary>
    public IEnumerator RespawnImmediately()
    {
        yield return new WaitForEndOfFrame();

        onlineBotInfo.stateData.SetRespawnPosition((GameMode)GameManager.Instance.curJoinedGame.mode);
        ResetRagdoll();
        hpDisplay.MaxHP = onlineBotInfo.classData.maxHp;

        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.BOSS_MODE)
        {
            if (onlineBotInfo.inGameId == GameManager.Instance.curJoinedGame.swatBossId
                    || onlineBotInfo.inGameId == GameManager.Instance.curJoinedGame.terroristBossId)
            {
                hpDisplay.MaxHP = 500;
                onlineBotInfo.stateData.Hp = 500;
                hpDisplay.SetHp(onlineBotInfo.stateData.Hp);
                SetBossEffect(true);
            }
            else
            {
                SetBossEffect(false);
            }
        }

        if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.SEARCH_AND_DESTROY
                && GameManager.Instance.curJoinedGame.c4Boom != null
                && GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId == onlineBotInfo.inGameId)
        {
            SetC4Indicator(true);
        }
        else
        {
            SetC4Indicator(false);
        }
    }

    public void DropC4()
    {
        // Does nothing when there is no bomb, when it has exploded, or when this bot is not
        // carrying it.
        if (GameManager.Instance.curJoinedGame.c4Boom == null)
            return;

        if (GameManager.Instance.curJoinedGame.c4Boom.state == (int)ObjectState.EXPLODED)
            return;

        if (GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId != onlineBotInfo.inGameId)
            return;

        // bot drop C4
        Vector3 dropC4Pos = transform.position + gunScript.firePoint.right + Vector3.up / 2.0f;
        if (dropC4Pos.x >= GameController.Instance.cameraController.limitPointRight.position.x)
        {
            dropC4Pos = transform.position;
        }
        else if (dropC4Pos.x <= GameController.Instance.cameraController.limitPointLeft.position.x)
        {
            dropC4Pos = transform.position;
        }

        GameController.Instance.c4Controller.Drop(dropC4Pos);
        // Clears the carrier locally; only the AI master client sends the drop to the game hub.
        GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId = -1;
        SetC4Indicator(false);

        if (GameController.Instance.PlayerController.info.isAIMaster)
        {
            GameManager.Instance.signalR.gameHub.DropC4(GameManager.Instance.curJoinedGame.name,
                                                    new Position2D(dropC4Pos.x, dropC4Pos.y), onlineBotInfo.inGameId.ToString());
        }
    }

    /// <summary>
    /// Records the pickup locally, informs the game hub and starts the automatic drop four seconds
    /// later.
    /// </summary>
    public void PickUpC4()
    {
        SetC4Indicator(true);
        GameManager.Instance.curJoinedGame.c4Boom.carriedPlayerId = onlineBotInfo.inGameId;
        GameController.Instance.c4Controller.PickUp();
        GameManager.Instance.signalR.gameHub.PickUpC4(GameManager.Instance.curJoinedGame.name,
                                                    onlineBotInfo.inGameId.ToString());

        StartCoroutine(AutoDropC4());
    }

    private IEnumerator AutoDropC4()
    {
        yield return waitFor4Sec;
        // The automatic drop happens only if the bot is still alive and still simulated locally.
        if (!isDead && controlSystem == BotControlSystem.AI_SYSTEM)
        {
            DropC4();
        }
    }

    public void SetC4Indicator(bool isSet)
    {
        // Created on first use and placed above the bot at reduced scale.
        if (c4Indicator == null)
        {
            c4Indicator = (GameObject)Instantiate(C4IndicatorPrefab);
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
    /// Adds one kill-feed entry per death; a negative dealer id shows nothing, and team ids are
    /// shifted down by one to SoldierTeam, so teamId 2 maps to SoldierTeam value 1.
    /// </summary>
    public void ShowKillHistoryOnline()
    {
        if (!isShowKillHistory)
        {
            isShowKillHistory = true;

            if (onlineBotInfo.stateData.lastDamageDealerId >= 0)
            {
                HeroController killer = GameController.Instance.onlineController.GetHeroControllerByID(onlineBotInfo.stateData.lastDamageDealerId);

                if (killer)
                {
                    string killerName = killer.info.name;
                    int killerTeam = killer.info.stateData.teamId - 1;
                    isShowKillHistory = true;
                    KillHistoryDisplay.Instance.AddKill(killerName, onlineBotInfo.name,
                                                        (SoldierTeam)killerTeam,
                                                        (SoldierTeam)(onlineBotInfo.stateData.teamId - 1),
                                                        killMethod);
                }
                else
                {
                    // When no hero matches the dealer id, the killer is looked up among bots.
                    AIController killer2 = GameController.Instance.GetAIController(onlineBotInfo.stateData.lastDamageDealerId);
                    if (killer2)
                    {
                        string killerName = killer2.onlineBotInfo.name;
                        int killerTeam = killer2.onlineBotInfo.stateData.teamId - 1;

                        KillHistoryDisplay.Instance.AddKill(killerName, onlineBotInfo.name,
                                                            (SoldierTeam)killerTeam,
                                                            (SoldierTeam)(onlineBotInfo.stateData.teamId - 1), killMethod);
                    }
                }
            }
        }
    }

    #endregion

    #endregion
}
