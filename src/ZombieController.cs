/*
 * Runs one pooled zombie body. It resets and configures the body on spawn, hands its control to
 * either the AI or the network behaviour, and carries out its movement, jumping, attacking, damage
 * and death. Awake caches the components, Start creates the status controller, and Init must run
 * before the zombie is used. Update checks the ground, ticks status effects and drives the attack
 * timer and walk animation, while FixedUpdate applies forces only on the client flagged aiMaster.
 * Damage and kills from the local player are applied here and sent to the zombie hub, and other
 * clients catch up through UpdateZombieInfo. After death, Disappear returns the object to the
 * pool.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections;
using System.Text;
using System.Collections.Generic;

public class ZombieController : ExtendBehaviour2D
{
    public Transform groundCheck;
    public HpDisplay hpDisplay;
    public ParticleEmitter bloodHit;
    public ParticleSystem critCollis;
    public ParticleSystem stunEffect;
    public ParticleSystem stunCollis;
    public ParticleSystem slowEffect;
    public ParticleSystem poisonEffect;
    public ParticleSystem burnEffect;
    public ParticleSystem breakAmourEffect;
    public ParticleSystem breakAmourCollis;

    public Transform head;
    public Transform body;
    public Transform leg;
    [HideInInspector]
    public float lastHitTime;

    public ZombieStatusController statusController { get; set; }
    public ZombieSkill skill;
    public float prepareToLandingDistance;

    [HideInInspector] public ZombieEnemy zombieInfo;
    [HideInInspector] public bool facingRight;
    [HideInInspector] public bool isJumpAnimation;
    [HideInInspector] public bool isAttacking;
    [HideInInspector] public bool isWalking;
    public float maxSpeed;
    public float armor;
    public float defaultArmor;
    public float defaultSpeed;

    public bool isStuned;

    /// <summary>
    /// Cached zero vector that Stop and the jump coroutine use to clear velocity.
    /// </summary>
    private Vector2 vetor2Zero = Vector2.zero;
    /// <summary>
    /// Set only by StartAttack when it is given a player. It is cleared by StopAttack and handed to
    /// ApplyDamage as the player to hit.
    /// </summary>
    private HeroController targetPlayer;
    private ZombieAIBehaviour aiBehaviour;
    private IEnumerator aiDelayShootCoroutine;
    private Animator animatorController;
    private BotControlSystem controlSystem;
    private StringBuilder damageString;
    private WaitForSeconds delayTime;
    private bool grounded;
    private WaitForSeconds hpRegenDelayTime;
    private bool isDead;
    /// <summary>
    /// Stays true for delayTime after a jump starts. During that window CheckGrounded skips its
    /// linecast, so the body is not seen as grounded while it is still touching the floor at
    /// liftoff.
    /// </summary>
    private bool isDelayGroundCheck;
    /// <summary>
    /// Set by Jump and consumed by FixedUpdate, which starts the jump coroutine once.
    /// </summary>
    private bool isJumpForce;
    /// <summary>
    /// Set when the landing trigger fires in mid-air, so the trigger fires only once per fall. It
    /// is cleared once the body is grounded and no jump animation is running.
    /// </summary>
    private bool isLanding;
    private float jumpForce;
    private float moveForce;
    private float attackCoolDownTime;
    private float attackTimeCounter;
    private float moveHorizontalAmount;
    private ZombieNetworkBehaviour networkBehaviour;
    private IEnumerator regenHP;
    private SkeletonUtility skeletonUtility;

    /// <summary>
    /// typeEff, timeEff, dataEff and isEffect hold the last weapon-effect roll from GetDamage.
    /// </summary>
    private bool isEffect;
    private int typeEff;
    private float timeEff;
    private float dataEff;
    /// <summary>
    /// Cached local positions of the head, body and leg colliders. FlipBodyCollider mirrors them,
    /// so they must match the transforms, and Init re-reads them on every spawn.
    /// </summary>
    private Vector3 headLocalPos;
    private Vector3 legLocalPos;
    private Vector3 bodyLocalPos;
    private WaitForSeconds timeCrit;
    private WaitForSeconds waitToDisappear;
    private WaitForSeconds waitToApplyDamage;

    /// <summary>
    /// Resets every state flag first, because the object comes from a pool and may still carry
    /// flags from its last life.
    /// </summary>
    public void Init(BotControlSystem _controlSystem, ZombieEnemy _zombieInfo, Vector3 _spawnPosition)
    {
        body.gameObject.SetActive(true);
        isAttacking = false;
        isJumpAnimation = false;
        isDead = false;
        isEffect = false;
        isStuned = false;
        isWalking = false;
        isDelayGroundCheck = false;
        isJumpForce = false;
        isLanding = false;

        // aiBehaviour comes from Awake, so Init must run after Awake. This rebuilds the AI state
        // machine on every spawn.
        aiBehaviour.Init(AStarPathfinding.graph, this);
        targetPlayer = null;
    
        headLocalPos = head.localPosition;
        bodyLocalPos = body.localPosition;
        legLocalPos  = leg.localPosition;

        // Builds the zombie's info from the spawn info and the hub's data for its zombie_type. An
        // unknown type fails on that lookup.
        zombieInfo = new ZombieEnemy(_zombieInfo, GameManager.Instance.signalR.zombieHub.controller.zombieData[_zombieInfo.zombie_type]);
        gameObject.name = zombieInfo.id.ToString();

        transform.position = _spawnPosition;
        moveForce = GameController.Instance.zombieModeController.ZOMBIE_DEFAULT_MOVE_FORCE;
        jumpForce = GameController.Instance.zombieModeController.ZOMBIE_DEFAULT_JUMP_FORCE;
        // Speed and cooldown are scaled by the zombie's stats. For example, move_speed 1.5 with a
        // default max of 4 gives maxSpeed 6. A default cooldown of 2 with attack_speed 0.5 gives
        // 4, so damage lands 2 after each swing starts.
        maxSpeed = (float)(zombieInfo.zombieStat.move_speed * GameController.Instance.zombieModeController.ZOMBIE_DEFAULT_MAX_SPEED);
        defaultSpeed = maxSpeed;
        attackCoolDownTime = GameController.Instance.zombieModeController.ZOMBIE_DEFAULT_ATTACK_COOLDOWN_TIME / (float)zombieInfo.zombieStat.attack_speed;
        waitToApplyDamage = new WaitForSeconds(attackCoolDownTime / 2f);
        armor = zombieInfo.zombieStat.armor;
        defaultArmor = armor;
        skill = (ZombieSkill)zombieInfo.zombieStat.skill;
        // The collider offsets are mirrored only when the head's x sign disagrees with the new
        // facing. A reused body left facing right with a head at x 0.3 that spawns facing left
        // gets FlipX set and its head moved to x -0.3.
        if (!zombieInfo.isFacingRight)
        {
            skeletonUtility.skeletonRenderer.skeleton.FlipX = true;
            facingRight = false;
            if (headLocalPos.x > 0)
            {
                FlipBodyCollider();
            }
        }
        else
        {
            skeletonUtility.skeletonRenderer.skeleton.FlipX = false;
            facingRight = true;
            if (headLocalPos.x < 0)
            {
                FlipBodyCollider();
            }
        }

        animatorController.SetFloat(ZombieAnimationTrigger.MoveSpeed, (float)zombieInfo.zombieStat.move_speed);
        animatorController.SetFloat(ZombieAnimationTrigger.AttackSpeed, (float)zombieInfo.zombieStat.attack_speed);

        // The HP bar starts hidden and is shown on the first hit or on the first HP change from
        // the network.
        hpDisplay.MaxHP = zombieInfo.zombieStat.hp;
        hpDisplay.gameObject.SetActive(false);
        SwitchToControlSystem(_controlSystem);
    }

    /// <summary>
    /// Only one of the AI or network behaviours is left enabled. Choosing AI also moves the state
    /// machine into its prepare phase.
    /// </summary>
    public void SwitchToControlSystem(BotControlSystem newCtrlSystem)
    {
        controlSystem = newCtrlSystem;
        switch (controlSystem)
        {
            case BotControlSystem.AI_SYSTEM:
                {
                    aiBehaviour.enabled = true;
                    networkBehaviour.enabled = false;
                    aiBehaviour.StartCalculate();
                    break;
                }
            case BotControlSystem.NETWORK_SYSTEM:
                {
                    // The machine is moved to its stop phase before the AI component is disabled,
                    // because a disabled component no longer ticks the machine.
                    aiBehaviour.StopCalculate();
                    aiBehaviour.enabled = false;
                    networkBehaviour.enabled = true;
                    break;
                }
        }
    }

    /// <summary>
    /// Pauses the zombie without killing it. Stop only zeroes velocity when the body is grounded,
    /// but both behaviours are disabled either way.
    /// </summary>
    public void Deactivate()
    {
        switch (controlSystem)
        {
            case BotControlSystem.AI_SYSTEM:
                {
                    aiBehaviour.StopCalculate();
                    break;
                }
            case BotControlSystem.NETWORK_SYSTEM:
                {
                    break;
                }
        }

        Stop();
        StopAttack();

        aiBehaviour.enabled = false;
        networkBehaviour.enabled = false;
    }

    /// <summary>
    /// Re-enables whichever behaviour controlSystem names, so the zombie resumes under the same
    /// control it had before Deactivate.
    /// </summary>
    public void Activate()
    {
        switch (controlSystem)
        {
            case BotControlSystem.AI_SYSTEM:
                {
                    aiBehaviour.enabled = true;
                    networkBehaviour.enabled = false;
                    aiBehaviour.StartCalculate();
                    break;
                }
            case BotControlSystem.NETWORK_SYSTEM:
                {
                    aiBehaviour.enabled = false;
                    networkBehaviour.enabled = true;
                    break;
                }
        }
    }

    /// <summary>
    /// When the argument is null, the previously stored target is kept. The counter is reset, so
    /// the first swing comes one full cooldown after this call.
    /// </summary>
    public void StartAttack(HeroController playerCtrl = null)
    {
        isAttacking = true;
        attackTimeCounter = 0;
        if(playerCtrl != null)
        {
            targetPlayer = playerCtrl;
        }
        Stop();
        Move(0f);
    }

    public void StopAttack()
    {
        isAttacking = false;
        targetPlayer = null;
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so val is 0 or 1, and each attack
    /// animation is picked about half the time.
    /// </summary>
    void Attack(ZombieTargetPriority target, HeroController playerCtrl = null)
    {
        int val = UnityEngine.Random.Range(0, 2);
        if (val == 0)
        {
            animatorController.SetTrigger(ZombieAnimationTrigger.AttackingTrigger1);
        }
        else
        {
            animatorController.SetTrigger(ZombieAnimationTrigger.AttackingTrigger2);
        }

        if (GameManager.Instance.zombiePlayerInfo.state.aiMaster)
        {
            // Only the aiMaster client schedules damage, while every client plays the animation
            // and sound. The coroutine is handed the stored targetPlayer, not the playerCtrl
            // argument.
            StartCoroutine(ApplyDamage(target, targetPlayer));
        }

        if(ZombieSoundManager.Instance != null)
        {
            ZombieSoundManager.Instance.PlaySoundAttack(zombieInfo.zombie_type);
        }
    }

    IEnumerator ApplyDamage(ZombieTargetPriority target, HeroController playerCtrl = null)
    {
        // Damage lands halfway through the cooldown, after the swing animation has started.
        yield return waitToApplyDamage;

        switch (target)
        {
            case ZombieTargetPriority.WALL:
                {
                    GameManager.Instance.signalR.zombieHub.SendZombieAttackWall(zombieInfo);
                    break;
                }
            case ZombieTargetPriority.PLAYER:
                {
                    if (playerCtrl != null)
                    {
                        // A positive dirX means the zombie is to the right of the player, so a
                        // zombie facing right flips to face left, and the reverse also holds.
                        float dirX = transform.position.x - playerCtrl.transform.position.x;
                        if (dirX > 0 && facingRight)
                        {
                            Flip();
                        }
                        else if (dirX <= 0 && !facingRight)
                        {
                            Flip();
                        }
                        // A hit on the local player is applied here directly. A hit on any other
                        // player is sent through the hub instead.
                        if (playerCtrl.zombiePlayerInfo.playerID == GameController.Instance.PlayerController.zombiePlayerInfo.playerID)
                        {
                            playerCtrl.GetDamageByZombie(zombieInfo.zombieStat.damage, transform.position, (ZombieSkill)zombieInfo.zombieStat.skill);
                        }
                        else
                        {
                            GameManager.Instance.signalR.zombieHub.SendZombieAttackPlayer(zombieInfo, playerCtrl.zombiePlayerInfo.playerID);
                        }
                    }
                    
                    break;
                }
        }
    }

    /// <summary>
    /// Does not check isDead, so calling it twice starts a second disappear coroutine. The Die
    /// overload below guards against that.
    /// </summary>
    public void Die()
    {
        isAttacking = false;
        isJumpAnimation = false;
        isDead = true;
        hpDisplay.gameObject.SetActive(false);
        body.gameObject.SetActive(false);
        if (ZombieSoundManager.Instance != null)
        {
            ZombieSoundManager.Instance.PlaySoundDie(zombieInfo.zombie_type);
        }
        if (aiBehaviour.enabled)
        {
            aiBehaviour.StopCalculate();
        }
        // The body is made non-kinematic so that the physics engine can move the corpse and the
        // kill force can push it.
        rigidbody2D.isKinematic = false;
        animatorController.SetTrigger(ZombieAnimationTrigger.DieTrigger);
        StartCoroutine(Disappear());
    }

    /// <summary>
    /// After waitToDisappear (2 seconds), the object is disabled and handed back to the pool, where
    /// Init later resets it.
    /// </summary>
    IEnumerator Disappear()
    {
        yield return waitToDisappear;
        gameObject.SetActive(false);
        GameController.Instance.zombieModeController.poolController.SaveBackPool(this);
    }

    /// <summary>
    /// Applies the kill force along kdir. Kill marks are shown only to the player who dealt the
    /// kill, checked in the order headshot, then grenade, then knife.
    /// </summary>
    public void Die(Vector3 kdir, int damageDealerId, float force, bool headShot, bool greanade, bool knife)
    {
        if (isDead)
        {
            return;
        }

        Die();
        rigidbody2D.AddForce(force * kdir);

        if (GameManager.Instance.zombiePlayerInfo.playerID == damageDealerId)
        {
            if (headShot)
            {
                UIZombieController.Instance.ShowHeadshotKillMark();
            }
            else if (greanade)
            {
                UIZombieController.Instance.ShowGrenadeKillMark();
            }
            else if(knife)
            {
                UIZombieController.Instance.ShowKnifeKillMark();
            }
        }

        if(GameController.Instance.InRangeSound(transform.position))
        {
            GameplaySoundManager.Instance.PlayDie(true, 0.75f);
        }

    }

    public bool IsDead()
    {
        return isDead;
    }

    public bool IsGrounded()
    {
        return grounded;
    }

    /// <summary>
    /// Only starts the animation and raises isJumpForce. The actual push happens later in
    /// WaitAnimationToJump, started from FixedUpdate.
    /// </summary>
    public void Jump()
    {
        if (isDead)
        {
            return;
        }
        if (!grounded)
        {
            return;
        }

        if (!isJumpAnimation)
        {
            Walk(false);
            animatorController.SetTrigger(ZombieAnimationTrigger.JumpingTrigger);
            isJumpAnimation = true;
            isJumpForce = true;
        }
    }

    /// <summary>
    /// The animator bool is written only when it changes.
    /// </summary>
    public void Walk(bool isWalk)
    {
        bool isWalkAnim = animatorController.GetBool(ZombieAnimationTrigger.IsWalking);
        if (isWalkAnim != isWalk)
            animatorController.SetBool(ZombieAnimationTrigger.IsWalking, isWalk);
        isWalking = isWalk;
    }

    public void Flip()
    {
        skeletonUtility.skeletonRenderer.skeleton.FlipX = !skeletonUtility.skeletonRenderer.skeleton.FlipX;
        facingRight = !facingRight;
        FlipBodyCollider();
    }

    /// <summary>
    /// Mirrors each collider's local x so that the head, body and leg hitboxes follow the flipped
    /// skeleton.
    /// </summary>
    void FlipBodyCollider()
    {
        headLocalPos.x = -headLocalPos.x;
        head.localPosition = headLocalPos;
        legLocalPos.x = -legLocalPos.x;
        leg.localPosition = legLocalPos;
        bodyLocalPos.x = -bodyLocalPos.x;
        body.localPosition = bodyLocalPos;
    }
    /// <summary>
    /// Any non-zero input makes the body dynamic again after Stop has made it kinematic. Move(0)
    /// leaves the kinematic state as it is.
    /// </summary>
    public void Move(float x)
    {
        if (x != 0 && rigidbody2D.isKinematic)
        {
            rigidbody2D.isKinematic = false;
        }
        moveHorizontalAmount = x;
    }

    /// <summary>
    /// Values inside ±0.1 are ignored and leave the previous amount in place. A grounded body snaps
    /// to a full ±1, while an airborne one keeps the raw value, such as 0.5. Airborne input does
    /// not add force in ProcessInputForMoving and only turns the zombie to face it.
    /// </summary>
    public void MoveByDirection(Vector2 direction)
    {
        if (direction.x >= 0)
        {
            if (direction.x > 0.1f)
            {
                if (IsGrounded())
                {
                    Move(1);
                }
                else
                {
                    Move(direction.x);
                }
            }
        }
        else
        {
            if (direction.x < -0.1f)
            {
                if (IsGrounded())
                {
                    Move(-1);
                }
                else
                {
                    Move(direction.x);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing while airborne, so a zombie stopped in mid-air keeps its velocity and its
    /// input.
    /// </summary>
    public void Stop()
    {
        if (grounded)
        {
            rigidbody2D.velocity = vetor2Zero;
            rigidbody2D.angularVelocity = 0f;
            rigidbody2D.isKinematic = true;
            Move(0);
            Walk(false);
        }
    }

    public void Respawn(Vector3 newPosition)
    {
        transform.position = newPosition;
        animatorController.SetTrigger(ZombieAnimationTrigger.RespawnTrigger);
    }

    /// <summary>
    /// Only the client of the player who dealt the damage lowers HP, with a floor of 0, and reports
    /// the hit with weapon type -1. Every client plays the blood effect and shows the damage text.
    /// </summary>
    public void GetDamageByEffect(int damage, int damageDealerId, BodyPart gotDamagePart)
    {
        if (isDead)
        {
            return;
        }

        bloodHit.Emit();

        if (damageDealerId == GameController.Instance.PlayerController.zombiePlayerInfo.playerID)
        {
            zombieInfo.hp -= damage;
            if (zombieInfo.hp < 0)
            {
                zombieInfo.hp = 0;
            }
            GameManager.Instance.signalR.zombieHub.SendPlayerAttackZombie(zombieInfo, -1, gotDamagePart);
        }

        hpDisplay.SetHp(zombieInfo.hp, false);
        lastHitTime = Time.realtimeSinceStartup;

        damageString.Length = 0;
        damageString.Append("-");
        damageString.Append(damage);

        // The pool may return null, in which case a new text object is made from the prefab.
        // Either way, the text is parented to the zombie 1.2 units above it.
        TextEffect t = GameController.Instance.damageTextPool.New();
        if(t == null)
        {
            t = Instantiate(GameController.Instance.damageTextPrefab, transform.position, Quaternion.identity) as TextEffect;
        }
        else
        {
            t.gameObject.SetActive(true);
        }
        t.transform.parent = transform;
        t.transform.localPosition = Vector3.up * 1.2f;
        t.textMesh.text = damageString.ToString();
        Color c = Color.red;
        t.textMesh.fontSize = 150;
        t.textMesh.color = c;
    }

    public void GetDamage(int damage, int damageDealerId, WeaponType weaponType, BodyPart gotDamagePart, Vector3 killerPos, bool isCrit)
    {
        // Skips the hit entirely once HP reaches 0, even before Die has set isDead.
        if (isDead || zombieInfo.hp <= 0)
        {
            return;
        }

        bloodHit.Emit();
        // The bar is turned off here and back on further down, so after any hit that passes the
        // check above, it ends up active.
        if (hpDisplay.gameObject.activeInHierarchy)
        {
            hpDisplay.gameObject.SetActive(false);
        }

        if (damageDealerId == GameController.Instance.PlayerController.zombiePlayerInfo.playerID)
        {
            if(weaponType == WeaponType.GRENADE)
            {
                GameController.Instance.SetStats(MissionType.TOTAL_DAMAGE_GRENADE, damage);
            }
            else if(weaponType == WeaponType.KNIFE)
            {
                GameController.Instance.SetStats(MissionType.TOTAL_DAMAGE_KNIFE, damage);
            }
            else
            {
                GameController.Instance.SetStats(MissionType.TOTAL_DAMAGE_GUN, damage);
            }
        }
        
        // Effects are rolled only for non-grenade hits while the AI controls the zombie. The hero
        // looked up by damageDealerId supplies the gun used for the effect lookup.
        if (weaponType != WeaponType.GRENADE && controlSystem == BotControlSystem.AI_SYSTEM)
        {
            HeroController hero = GameController.Instance.GetHeroController(damageDealerId);
            WeaponEffectJson w = DataLoader.GetWeaponEffectByType(hero.gunScript.gunID, weaponType);
            typeEff = w.TYPE_EFFECT;
            timeEff = w.TIME_EFFECT;
            dataEff = w.DATA_EFFECT;
            // The float Random.Range includes both ends, so a PERCENT of 0.3 triggers the effect
            // about 30% of the time, and a PERCENT of 1 always triggers it.
            isEffect = UnityEngine.Random.Range(0f, 1f) <= w.PERCENT;
            if (isEffect)
            {
                switch ((EffectType)typeEff)
                {
                    case EffectType.SLOW:
                        {
                            statusController.AddDebuff(EffectType.SLOW, timeEff, dataEff, damageDealerId);
                            break;
                        }
                    case EffectType.STUN:
                        {
                            statusController.AddDebuff(EffectType.STUN, timeEff, dataEff, damageDealerId);
                            break;
                        }
                    case EffectType.ARMOR_BREAK:
                        {
                            statusController.AddDebuff(EffectType.ARMOR_BREAK, timeEff, dataEff, damageDealerId);
                            break;
                        }
                    case EffectType.POISON:
                        {
                            // Poison and burn scale the effect's data by the hit's damage. For
                            // example, dataEff 0.2 with damage 50 passes 10.
                            statusController.AddDebuff(EffectType.POISON, timeEff, dataEff * damage, damageDealerId);
                            break;
                        }
                    case EffectType.BURN:
                        {
                            statusController.AddDebuff(EffectType.BURN, timeEff, dataEff * damage, damageDealerId);
                            break;
                        }
                    case EffectType.CRITICAL:
                        {
                            // A rolled crit applies only to a hit that is not already a crit.
                            // Damage 40 with dataEff 0.5 becomes 60. isCrit stays false, so the
                            // text uses the plain style.
                            if (!isCrit)
                            {
                                statusController.AddDebuff(EffectType.CRITICAL, timeEff, dataEff, damageDealerId);
                                damage = Mathf.RoundToInt(damage * (1 + dataEff));
                                ShowCritBloodEff();
                                hero.ShowCritEff();
                            }
                        }
                        break;
                }
            }
        }

        if (!hpDisplay.gameObject.activeInHierarchy)
        {
            hpDisplay.gameObject.SetActive(true);
        }

        // Armor removes a rounded fraction of the damage. Damage 60 with armor 0.25 gives 60 - 15
        // = 45. Only the dealer's client applies and reports the hit, and other clients receive
        // the new HP through UpdateZombieInfo.
        if (damageDealerId == GameController.Instance.PlayerController.zombiePlayerInfo.playerID)
        {
            int ac = damage - Mathf.RoundToInt(damage * armor);
            zombieInfo.GetDamge(ac);
            SetDamageText(ac, weaponType, isCrit);
            hpDisplay.SetZombieHp(zombieInfo.hp);
            GameManager.Instance.signalR.zombieHub.SendPlayerAttackZombie(zombieInfo, (int)weaponType, gotDamagePart);
        }
    }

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
    /// The grenade check comes first, so a grenade crit shows the large orange style rather than
    /// the yellow crit style.
    /// </summary>
    void SetDamageText(int damage, WeaponType weaponType, bool isCrit)
    {
        damageString.Length = 0;
        damageString.Append("-");
        damageString.Append(damage);

        TextEffect t = GameController.Instance.damageTextPool.New();
        if (t == null)
        {
            t = Instantiate(GameController.Instance.damageTextPrefab, transform.position, Quaternion.identity) as TextEffect;
        }
        else
        {
            t.gameObject.SetActive(true);
        }
        t.transform.parent = transform;
        t.transform.localPosition = Vector3.up * 1.2f;
        t.textMesh.text = damageString.ToString();
        Color c = Color.red;
        if (weaponType == WeaponType.GRENADE)
        {
            t.textMesh.fontSize = 200;
            c.r = 1;
            c.g = 0.4f;
            c.b = 0;
            t.textMesh.color = c;
        }
        else if (isCrit)
        {
            t.textMesh.fontSize = 180;
            c.r = 1;
            c.g = 1;
            c.b = 0;
            t.textMesh.color = c;
        }
        else
        {
            t.textMesh.fontSize = 150;
            t.textMesh.color = c;
        }
    }

    public void SetDieByWeaponType(Vector3 killerPos, WeaponType weaponType, int damageDealerId, BodyPart gotDamagePart)
    {
        // Tinh khoang cach nhan vat va zombie roi nhan len luc
        Vector3 temp = (transform.position - killerPos);
        // z is cleared before normalizing so that the push stays in the 2D plane.
        temp.z = 0;
        temp = temp.normalized;
        switch (weaponType)
        {
            case WeaponType.GRENADE:
                {
                    Die(temp, damageDealerId, jumpForce, false, true, false);
                    break;
                }
            case WeaponType.GUN_MEDIC:
                {
                    Die(temp, damageDealerId, jumpForce, gotDamagePart == BodyPart.HEAD ? true : false, false, false);
                    break;
                }
            case WeaponType.GUN_COMMANDO:
                {
                    Die(temp, damageDealerId, 75, gotDamagePart == BodyPart.HEAD ? true : false, false, false);
                    break;
                }
            case WeaponType.PISTOL:
                {
                    Die(temp, damageDealerId, 75, gotDamagePart == BodyPart.HEAD ? true : false, false, false);
                    break;
                }
            case WeaponType.GUN_TANK:
                {
                    Die(temp, damageDealerId, 150, gotDamagePart == BodyPart.HEAD ? true : false, false, false);
                    break;
                }
            case WeaponType.GUN_SNIPER:
                {
                    // The sniper lifts the direction after it is normalized. For example, (1, 0,
                    // 0) becomes (1, 0.7, 0), which throws the body upward and slightly harder.
                    temp.y += 0.7f;
                    Die(temp, damageDealerId, 150, gotDamagePart == BodyPart.HEAD ? true : false, false, false);
                    break;
                }
            case WeaponType.KNIFE:
                {
                    Die(temp, damageDealerId, 50, false, false, true);
                    break;
                }
            default:
                {
                    // Weapon types with no case here die without any force or kill mark.
                    Die();
                    break;
                }
        }
    }

    void CheckGrounded()
    {
        if (!isDelayGroundCheck)
        {
            // A RaycastHit2D converts to true when the linecast hits a collider on the ground
            // mask.
            RaycastHit2D temp = Physics2D.Linecast(transform.position, groundCheck.position, GameController.Instance.playerGroundCheckLayerMask);
            grounded = temp;

            if (GetJumpHeight())
            {
                isLanding = true;
                animatorController.SetTrigger(ZombieAnimationTrigger.LandingTrigger);
            }
        }
    }

    /// <summary>
    /// True only while the zombie is airborne and has not yet started landing, when ground lies
    /// within prepareToLandingDistance below groundCheck.
    /// </summary>
    bool GetJumpHeight()
    {
        if (grounded || isLanding)
        {
            return false;
        }
        RaycastHit2D hit = Physics2D.Raycast(groundCheck.position, Vector2.down, prepareToLandingDistance, GameController.Instance.playerGroundCheckLayerMask);

        return hit.collider != null? true: false;
    }

    void ProcessInputForAnimation()
    {
        if (isAttacking)
        {
            // The timer counts on every client while isAttacking is set, which UpdateZombieInfo
            // copies from the network. The attack target comes from zombieInfo.targetPriority.
            attackTimeCounter += Time.deltaTime;
            if (attackTimeCounter >= attackCoolDownTime)
            {
                Attack((ZombieTargetPriority)zombieInfo.targetPriority, null);
                attackTimeCounter = 0;
            }
        }

        if (!isJumpAnimation && grounded)
        {
            isLanding = false;
            float horizontalAmount = moveHorizontalAmount;
            float horizontalSpeed = rigidbody2D.velocity.x;
            // Walking shows only when the body is actually moving faster than 0.04 and there is
            // input above 0.01, so pushing against a wall looks idle.
            if (Mathf.Abs(horizontalSpeed) > 0.04f && Mathf.Abs(horizontalAmount) > 0.01f)
            {
                Walk(true);
            }
            else
            {
                Walk(false);
            }
        }
    }

    void ProcessInputForMoving()
    {
        // Physics forces run only on the aiMaster client.
        if (!GameManager.Instance.zombiePlayerInfo.state.aiMaster)
        {
            return;
        }

        if (isJumpForce)
        {
            if (ZombieSoundManager.Instance != null)
            {
                ZombieSoundManager.Instance.PlaySoundStep();
            }
            // The frame that starts a jump applies no horizontal force.
            StartCoroutine(WaitAnimationToJump());
            return;
        }

        float horizontalAmount = moveHorizontalAmount;

        // The product is the velocity along the input. With input 1, velocity 5 and maxSpeed 6, 5
        // is below 6, so force is added. Moving against the input gives a negative product, so
        // force is always added to turn the body around.
        if (horizontalAmount * rigidbody2D.velocity.x < maxSpeed && System.Math.Abs(horizontalAmount) > 0.4f && grounded)
        {
            rigidbody2D.AddForce(Vector2.right * horizontalAmount * moveForce);
        }

        // Clamps horizontal speed to maxSpeed and keeps the sign, but only on the ground.
        if (Mathf.Abs(rigidbody2D.velocity.x) > maxSpeed && grounded)
        {
            rigidbody2D.velocity = new Vector2(Mathf.Sign(rigidbody2D.velocity.x) * maxSpeed, rigidbody2D.velocity.y);
        }

        if (horizontalAmount > 0 && !facingRight)
        {
            Flip();
        }
        else if (horizontalAmount < 0 && facingRight)
        {
            Flip();
        }
    }

    IEnumerator SetDelayGroundCheck()
    {
        yield return delayTime;
        isDelayGroundCheck = false;
    }

    IEnumerator WaitAnimationToJump()
    {
        // isJumpForce is cleared first so that the next FixedUpdate does not start a second
        // coroutine during the wait.
        isJumpForce = false;
        Stop();
        yield return new WaitForSeconds(0.2f);
        rigidbody2D.isKinematic = false;
        isJumpAnimation = false;
        isDelayGroundCheck = true;
        // The body is marked airborne, and the ground check is paused for delayTime, so
        // CheckGrounded cannot undo this at liftoff.
        grounded = false;
        rigidbody2D.velocity = vetor2Zero;
        rigidbody2D.angularVelocity = 0f;

        Vector2 forceDir;

        // The push combines a fixed sideways force of 120 toward the facing direction with an
        // upward force of jumpForce.
        forceDir.x = (facingRight ? 1 : -1) *120;
        forceDir.y = jumpForce;

        rigidbody2D.AddForce(forceDir);
        if (ZombieSoundManager.Instance != null)
        {
            ZombieSoundManager.Instance.PlaySoundJump();
        }
        StartCoroutine(SetDelayGroundCheck());
    }

    /// <summary>
    /// Applies state from the network. The HP bar appears only when the HP value has changed, and
    /// isAttacking follows the remote state, which starts or stops the local attack timer.
    /// </summary>
    public void UpdateZombieInfo(ZombieEnemy newInfo)
    {
        if (newInfo.hp != zombieInfo.hp)
        {
            if (!hpDisplay.gameObject.activeInHierarchy)
            {
                hpDisplay.gameObject.SetActive(true);
            }

            hpDisplay.SetZombieHp(newInfo.hp);
        }

        zombieInfo.SetValue(newInfo);
        isAttacking = zombieInfo.isAttacking;
    }

    public override void Awake()
    {
        base.Awake();
        animatorController = GetComponent<Animator>();
        skeletonUtility = GetComponent<SkeletonUtility>();
        aiBehaviour = GetComponent<ZombieAIBehaviour>();
        networkBehaviour = GetComponent<ZombieNetworkBehaviour>();

        damageString = new StringBuilder();
        waitToDisappear = new WaitForSeconds(2f);
        // attackCoolDownTime is still 0 here, so this wait is 0 until Init rebuilds it from the
        // real cooldown.
        waitToApplyDamage = new WaitForSeconds(attackCoolDownTime / 2f);
     
    }

    public void Start()
    {
        timeCrit = new WaitForSeconds(1f);
        delayTime = new WaitForSeconds(0.4f);
        // Update calls statusController every frame, so it must exist before the first Update,
        // which Start guarantees.
        statusController = new ZombieStatusController(this);
    }


    void Update()
    {
        // A dead zombie stops status ticks, ground checks and animation input, while its corpse
        // still falls under physics.
        if (isDead)
        {
            return;
        }

        statusController.Update(Time.deltaTime);

        CheckGrounded();
        ProcessInputForAnimation();
    }

    private void FixedUpdate()
    {
        if (isDead)
        {
            return;
        }
        ProcessInputForMoving();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Touching a collider tagged "Finish" makes the aiMaster client report a self-kill. The
        // zombie is not killed locally here.
        if (other.CompareTag("Finish"))
        {
            if (GameManager.Instance.zombiePlayerInfo.state.aiMaster)
            {
                GameManager.Instance.signalR.zombieHub.SendZombieSelfKill(zombieInfo);
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
    }
}
