/*
 * Fires one weapon held by either a player-side HeroController or a bot AIController, and
 * aimControl.isBot decides which of the two each path uses. StartFire and StopFire only switch a
 * private firing flag and copy it into the owner's input data. Update does the shooting: once per
 * fireRate interval it spawns pooled rocket or pellet projectiles for the medic and tank types, or
 * does an instant line cast for other guns and routes damage by the tag of each hit collider's
 * parent. After a shot the local player's clip drops by one. An empty clip, or being out of combat
 * in offline mode, stops firing and starts a timed reload coroutine, and the skill methods scale
 * damage, crit and fire rate until SetGunStatWhenEndSkill restores them from the initial values.
 */
using UnityEngine;
using System.Collections;

public class Gun : ExtendBehaviour2D
{
    /// <summary>
    /// Besides identifying the gun, picks the medic rocket sprite: index = gunID / 2 clamped to
    /// 0..4, so gunID 7 gives sprite 3 and gunID 12 gives sprite 4.
    /// </summary>
    public int gunID;
    /// <summary>
    /// Selects the firing branch in Update: pooled rocket for GUN_MEDIC, five pellets for GUN_TANK,
    /// nothing for KNIFE, and an instant line cast with a visual bullet or trail for every other
    /// type.
    /// </summary>
    public WeaponType type;
    public bool isPrimaryWeapon;

    /// <summary>
    /// Must be assigned before Start runs, because Start, Update and most public methods read
    /// aimControl.isBot without a null check; Update also applies recoil through it after every
    /// shot.
    /// </summary>
    public AimCircle aimControl { get; set; }
    /// <summary>
    /// Used when aimControl.isBot is false; Start fills it from the parents if it is still null,
    /// and most player-side paths dereference it without checking.
    /// </summary>
    public HeroController playerControl { get; set; }
    /// <summary>
    /// Used when aimControl.isBot is true; Start looks it up in the parents only for bots, so on a
    /// player's gun it normally stays null.
    /// </summary>
    public AIController aiControl { get; set; }

    public GameObject muzzleFlash;
    public Transform firePoint;
    public Transform leftHandNavigator;
    public Transform laser;
    /// <summary>
    /// Only set when the laser is shown for the local, non-bot shooter; LateUpdate draws the laser
    /// only while this is non-null.
    /// </summary>
    private LineRenderer laserRender;

    /// <summary>
    /// Local pose that ResetPosition restores; Start uses it for every type except KNIFE, which is
    /// snapped to the parent origin instead.
    /// </summary>
    public Vector3 GunOriginalPosition;
    public Vector3 GunOriginalRotation;

    #region STATE DATA
    [HideInInspector]
    public SoldierData soldierInfo;
    /// <summary>
    /// Base body-shot damage; head shots pass damage * 2, and body shots that roll a crit use
    /// damageCrit instead.
    /// </summary>
    public int damage { get; set; }
    public int damageCrit { get; set; }
    /// <summary>
    /// Length of the hitscan line cast in Update, and the travel range handed to spawned rockets,
    /// pellets and bullets.
    /// </summary>
    public float range { get; set; }
    /// <summary>
    /// Only consumed by aimControl.SetRecoil after each shot.
    /// </summary>
    public float accuracy { get; set; }
    /// <summary>
    /// Seconds between shots; Update fires when timer reaches this value, and the skill methods
    /// halve or restore it.
    /// </summary>
    public float fireRate { get; set; }
    /// <summary>
    /// Crit chance compared against Random.Range(0f, 1f), so 0.25 crits on roughly a quarter of
    /// body hits, and a value below zero never crits.
    /// </summary>
    public float crit { get; set; }
    /// <summary>
    /// Reserve rounds outside the clip; a reload moves rounds from here into ammoPerClip.
    /// </summary>
    public int ammo { get; set; }
    /// <summary>
    /// Rounds left in the current clip; only the local non-bot player's count drops when firing,
    /// and a value of zero or less ends firing and triggers a reload.
    /// </summary>
    public int ammoPerClip { get; set; }

    public int typeEffect { get; set; }
    public float timeEffect { get; set; }
    public float dataEffect { get; set; }
    public float percentEffect { get; set; }
    #endregion

    /// <summary>
    /// True while shots should come out each interval; StartFire sets it, and StopFire, reloads, an
    /// empty clip and the end-of-interval check in Update clear it.
    /// </summary>
    private bool isFiring;

    /// <summary>
    /// Created once in Start and reused by every StartReload, so no new wait object is allocated
    /// per reload.
    /// </summary>
    private WaitForSeconds reloadTime;
    /// <summary>
    /// Starts high so the first shot after StartFire fires at once for any fireRate up to 10
    /// seconds; Start sets it back to 10 for the same reason.
    /// </summary>
    private float timer = 10f;
    /// <summary>
    /// On first activation Unity runs OnEnable before Start, when aimControl and the owning
    /// controller may not be resolved yet, so OnEnable skips the laser setup until Start has set
    /// this.
    /// </summary>
    private bool isStart = false;
    /// <summary>
    /// Counts targets damaged by the current line cast; a sniper shot stops after 3, every other
    /// type stops after the first.
    /// </summary>
    private int oneShotRow;

    public int initialDamage { get; set; }
    public float initialCrit { get; set; }
    /// <summary>
    /// Full fire rate, used to restore fireRate after a skill and as the duration of the cooldown
    /// button effect for tank, sniper and medic shots.
    /// </summary>
    public float initialFirerate { get; set; }
    /// <summary>
    /// Clip capacity; reloads fill ammoPerClip up to this value and ResetAmmo multiplies it by
    /// initialAmmoClip.
    /// </summary>
    public int initialAmmoPerClip { get; set; }
    /// <summary>
    /// Number of spare clips granted by ResetAmmo.
    /// </summary>
    public int initialAmmoClip { get; set; }

    private GunInitializer gunInitializer;

    public override void Awake()
    {
        base.Awake();
    }

    private void OnEnable()
    {
        // Re-runs the laser visibility choice from Start whenever the gun is enabled again, since
        // OnDisable hides the laser.
        if (laser != null && isStart)
        {
            // Remote players and bots never show the laser. If playerControl is null the first
            // test is false, so aimControl.isBot alone decides.
            if ((playerControl != null && playerControl.isOtherPlayer) || (aimControl.isBot))
            {
                laser.gameObject.SetActive(false);
            }
            else
            {
                laser.gameObject.SetActive(true);
                // Caching the renderer here is what turns on the laser drawing in LateUpdate.
                laserRender = laser.GetComponent<LineRenderer>();
            }
        }

    }

    void Start()
    {
        // Only the controller matching aimControl.isBot is looked up, so the other one may remain
        // null; StopFire and AddAmmo check for that case.
        if (aimControl.isBot)
        {
            if (aiControl == null)
            {
                aiControl = GetComponentInParent<AIController>();
            }
        }
        else
        {
            if (playerControl == null)
            {
                playerControl = GetComponentInParent<HeroController>();
            }
        }

        // Same visibility rule as OnEnable, applied on first start.
        if (laser != null)
        {
            if ((playerControl != null && playerControl.isOtherPlayer) || (aimControl.isBot))
            {
                laser.gameObject.SetActive(false);
            }
            else
            {
                laser.gameObject.SetActive(true);
                laserRender = laser.GetComponent<LineRenderer>();
            }
        }

        // From here on OnEnable may run the laser setup.
        isStart = true;

        gunInitializer = new GunInitializer();

        // Init receives this gun, so it runs after the controllers and laser are resolved above.
        gunInitializer.Init(this);

        // Reload delay in seconds, applied by StartReload before ammo is moved.
        reloadTime = new WaitForSeconds(1.388f);

        isFiring = false;

        // Lets the first shot fire immediately once StartFire is called.
        timer = 10;

        // Knives sit at the parent's origin with no rotation; every other type uses the stored
        // original pose.
        if (type == WeaponType.KNIFE)
        {
            transform.localPosition = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            ResetPosition();
        }
    }

    /// <summary>
    /// Fire timer: accumulates frame time up to fireRate and fires one shot per interval while
    /// isFiring. For example, with fireRate 0.1 and 0.016 s frames, the timer passes 0.1 on the
    /// seventh frame, a shot fires and the timer goes back to 0, so the leftover 0.012 is dropped
    /// and the real interval rounds up to whole frames.
    /// </summary>
    void Update()
    {
        if (timer < fireRate)
        {
            timer += Time.deltaTime;
        }

        // When the timer is ready but isFiring is false nothing happens, and the gun stays ready
        // so the next StartFire shoots on that frame.
        if (timer >= fireRate)
        {
            if (isFiring)
            {
                timer = 0;
                muzzleFlash.SetActive(true);

                // Bots and remote players are heard only when InRangeSound accepts their position,
                // and then at half volume; the local player always hears their own shot at full
                // volume.
                if (aimControl.isBot)
                {
                    if (GameController.Instance.InRangeSound(aiControl.transform.position))
                    {
                        GameplaySoundManager.Instance.PlayShoot(type, 0.5f);
                    }
                }
                else
                {
                    if (playerControl.isOtherPlayer)
                    {
                        if (GameController.Instance.InRangeSound(playerControl.transform.position))
                        {
                            GameplaySoundManager.Instance.PlayShoot(type, 0.5f);
                        }
                    }
                    else
                    {
                        GameplaySoundManager.Instance.PlayShoot(type, 1f);

						// These three types get the button cooldown effect, timed with the
						// unmodified initialFirerate rather than the current fireRate.
						if (type == WeaponType.GUN_TANK
                            || type == WeaponType.GUN_SNIPER
                            || type == WeaponType.GUN_MEDIC)
                        {
                            UIController.Instance.StartCoolDownButtonEffect(initialFirerate);
                        }
                    }
                }

                // Medic shots are a single physics rocket taken from the pool, or instantiated
                // when the pool returns null, then launched at speed 10 along the fire point's
                // right axis.
                if (type == WeaponType.GUN_MEDIC)
                {
                    BulletRocket tempRocket = GameController.Instance.bulletRocketPool.New();

                    if (tempRocket != null)
                    {
                        tempRocket.gameObject.SetActive(true);
                        tempRocket.transform.rotation = firePoint.rotation;
                        tempRocket.transform.position = firePoint.position;
                    }
                    else
                    {
                        tempRocket = Instantiate(GameController.Instance.bulletRocketPrefab, firePoint.position, firePoint.rotation) as BulletRocket;
                    }
                    tempRocket.startPoint = firePoint.position;
                    tempRocket.rigidbody2D.velocity = tempRocket.transform.right * 10;
                    tempRocket.range = range;
                    // Both the shooter tag and the id come from whichever controller matches
                    // aimControl.isBot.
                    tempRocket.shooterTag = aimControl.isBot ? aiControl.tag : playerControl.tag;
                    // In zombie mode the id always comes from playerControl.zombiePlayerInfo, even
                    // on the bot path.
                    if (GameManager.playMode == PlayMode.ZOMBIE)
                    {
                        tempRocket.id = playerControl.zombiePlayerInfo.playerID;
                    }
                    else
                    {
                        tempRocket.id = aimControl.isBot ? aiControl.agentInfo.id : playerControl.info.inGameId;
                    }
                    tempRocket.damage = damage;
                    tempRocket.damageCrit = damageCrit;
                    // The crit is rolled once here, when the rocket spawns, and carried by the
                    // rocket.
                    tempRocket.isCrit = Random.Range(0f, 1f) <= crit ? true : false;

                    // Worked example: gunID 3 gives 3 / 2 = 1 in integer division, so
                    // rocketLevel[1]; any gunID of 8 or more uses rocketLevel[4].
                    int index = Mathf.Clamp((gunID / 2), 0, 4);
                    tempRocket.img.sprite = GameController.Instance.rocketLevel[index];
                }
                else if (type == WeaponType.GUN_TANK)
                {
                    // Tank shots spread five pellets from the fire point. Each one is pooled or
                    // instantiated, turned by a random -10 to 10 degrees around z, launched at
                    // speed 25, and rolls its own crit.
                    for (int i = 0; i < 5; i++)
                    {
                        BulletHoaCai tempBullet = GameController.Instance.bulletHoaCaiPool.New();

                        if (tempBullet != null)
                        {
                            tempBullet.gameObject.SetActive(true);
                            tempBullet.transform.rotation = firePoint.rotation;
                            tempBullet.transform.position = firePoint.position;
                        }
                        else
                        {
                            tempBullet = Instantiate(GameController.Instance.bulletHoaCaiPrefab, firePoint.position, firePoint.rotation) as BulletHoaCai;
                        }
                        // The random spread is added to the pooled rotation, which was just set
                        // from the fire point, so every pellet starts from the barrel angle.
                        Vector3 euler = tempBullet.transform.eulerAngles;
                        euler.z = euler.z + Random.Range(-10f, 10f);
                        tempBullet.transform.eulerAngles = euler;
                        tempBullet.startPoint = firePoint.position;
                        tempBullet.rigidbody2D.velocity = tempBullet.transform.right * 25;
                        tempBullet.range = range;
                        tempBullet.shooterTag = aimControl.isBot ? aiControl.tag : playerControl.tag;
                        if (GameManager.playMode == PlayMode.ZOMBIE)
                        {
                            tempBullet.id = playerControl.zombiePlayerInfo.playerID;
                        }
                        else
                        {
                            tempBullet.id = aimControl.isBot ? aiControl.agentInfo.id : playerControl.info.inGameId;
                        }
                        tempBullet.isCrit = Random.Range(0f, 1f) <= crit ? true : false;
                        tempBullet.damage = damage;
                        tempBullet.damageCrit = damageCrit;
                    }

                    // One casing effect per volley, not one per pellet.
                    if (aimControl.isBot)
                    {
                        aiControl.bulletTrash.Emit();
                    }
                    else
                    {
                        playerControl.bulletTrash.Emit();
                    }

                }
                else if (type == WeaponType.KNIFE)
                {

                }
                else
                {
                    // Hitscan path for every other gun type: casing effect, a line cast over the
                    // full range, damage to the targets hit, then a visual bullet or trail to the
                    // resolved hit point.
                    if (aimControl.isBot)
                    {
                        aiControl.bulletTrash.Emit();
                    }
                    else
                    {
                        playerControl.bulletTrash.Emit();
                    }

                    // Physics2D.LinecastAll returns hits ordered from nearest to farthest, so the
                    // index i also measures how deep into the line a hit is, and the sniper damage
                    // falloff uses it.
                    RaycastHit2D[] hits = Physics2D.LinecastAll(firePoint.position, firePoint.position + firePoint.right * range, GameController.Instance.bulletCollisionLayerMask);
                    // Updated by each hit that counts; if there are no hits it becomes the end of
                    // the range below.
                    Vector3 hitPoint = Vector3.zero;

                    if (hits.Length > 0)
                    {
                        // Reset for every shot so the sniper's three-target limit counts only this
                        // cast.
                        oneShotRow = 0;
                        for (int i = 0; i < hits.Length; i++)
                        {
                            // Character hit boxes are child colliders named "Head" or other body
                            // parts, so the parent identifies the character, and its name holds
                            // the numeric id parsed below.
                            Transform parent = hits[i].collider.transform.parent;
                            // Loại bỏ trường hợp bắn phải chính mình
                            if (aimControl.isBot)
                            {
                                // Skips the shooter's own colliders so a bot cannot hit itself.
                                if (parent == aiControl.transform)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                // Same self-hit skip for the player-side shooter.
                                if (parent == playerControl.transform)
                                {
                                    continue;
                                }
                            }

                            // Loại bỏ 1 vật cản bởi nhiều collider
                            if (i > 0 && parent != null && hits[i - 1].collider.transform.parent != null && parent.name.Equals(hits[i - 1].collider.transform.parent.name))
                            {
                                continue;
                            }

                            // Hits with no parent only spawn sparks and do not break the loop, so
                            // the line goes on to hits behind them and hitPoint moves to the
                            // latest such point.
                            if (parent == null)
                            {
                                // Trường hợp bắn trúng các vật cản không parent (đá, thùng rương...)
                                hitPoint = hits[i].point;

                                GameController.Instance.bulletSparkes.transform.position = hitPoint;
                                GameController.Instance.bulletSparkes.Emit();
                            }
                            else if (parent.CompareTag("Enemy"))
                            {
                                // In death match any shooter may damage an Enemy-tagged target; in
                                // other modes the shooter must not itself be tagged Enemy,
                                // otherwise the hit is ignored and the loop goes on.
                                if (GameManager.Instance.curJoinedGame.mode == (int)GameMode.DEATH_MATCH || (GameManager.Instance.curJoinedGame.mode != (int)GameMode.DEATH_MATCH
                                    && ((playerControl && !playerControl.CompareTag("Enemy")) || (aiControl && !aiControl.CompareTag("Enemy")))))
                                {
                                hitPoint = hits[i].point;

                                // The parent's name is parsed as an integer id; a non-numeric name
                                // makes int.Parse throw a FormatException.
                                HeroController tempPlayer = GameController.Instance.GetHeroController(int.Parse(parent.name));

                                // The id is tried as a hero first; if no hero is found, or that
                                // hero has no HP left, it is tried as an AI controller instead.
                                if (tempPlayer && tempPlayer.info.stateData.Hp > 0)
                                {
                                    if (hits[i].collider.name.Equals("Head"))
                                    {
                                        // Head hits deal double damage and never count as crits;
                                        // for a sniper the falloff applies to the doubled value.
                                        tempPlayer.GetDamage(
                                            CalculateDamageWithMultiHit(damage * 2, i),
                                            aimControl.isBot ? aiControl.onlineBotInfo.inGameId : playerControl.info.inGameId,
                                            type,
                                            BodyPart.HEAD,
                                            firePoint.position,
                                            false);
                                    }
                                    else
                                    {
                                        // Body hits roll the crit per target, so a sniper shot
                                        // through three bodies rolls three times.
                                        var isCrit = Random.Range(0f, 1f) <= crit ? true : false;
                                        var newDmg = isCrit ? CalculateDamageWithMultiHit(damageCrit, i) : CalculateDamageWithMultiHit(damage, i);
                                        tempPlayer.GetDamage(newDmg, aimControl.isBot ? aiControl.onlineBotInfo.inGameId : playerControl.info.inGameId, type, BodyPart.BODY, firePoint.position, isCrit);
                                    }
                                }
                                else
                                {
                                        AIController tempEnemyAi = GameController.Instance.GetAIController(int.Parse(parent.name));

                                        // The damaged AI gets the shooter's tag; if both
                                        // controllers are set, aiControl's tag wins because it is
                                        // assigned last.
                                        string tag = string.Empty;
                                        if (this.playerControl != null)
                                        {
                                            tag = playerControl.tag;
                                        }
                                        if (this.aiControl != null)
                                        {
                                            tag = aiControl.tag;
                                        }

                                        if (tempEnemyAi != null && tempEnemyAi.onlineBotInfo.stateData.Hp > 0)
                                    {
                                        if (hits[i].collider.name.Equals("Head"))
                                        {
                                            tempEnemyAi.GetDamage(
                                                CalculateDamageWithMultiHit(damage * 2, i),
                                                aimControl.isBot ? aiControl.onlineBotInfo.inGameId : playerControl.info.inGameId,
                                                type, BodyPart.HEAD, firePoint.position, false, tag);
                                        }
                                        else
                                        {
                                            var isCrit = Random.Range(0f, 1f) <= crit ? true : false;
                                            tempEnemyAi.GetDamage(
                                                isCrit ? CalculateDamageWithMultiHit(damageCrit, i) : CalculateDamageWithMultiHit(damage, i),
                                                aimControl.isBot ? aiControl.onlineBotInfo.inGameId : playerControl.info.inGameId,
                                                type, BodyPart.BODY, firePoint.position, isCrit, tag);
                                        }
                                    }
                                }

                                // Counts the target even if it was already dead, so corpses still
                                // use up a sniper's three-target limit.
                                oneShotRow++;
                                // Equivalent to breaking unless this is a sniper that has hit
                                // fewer than 3 targets. A rifle stops at the first Enemy, while a
                                // sniper goes on until oneShotRow reaches 3.
                                if (type != WeaponType.GUN_SNIPER || (type == WeaponType.GUN_SNIPER && oneShotRow >= 3))
                                {
                                    break;
                                }

                              }
                            }
                            else if (parent.CompareTag("Player"))
                            {
                                // Đối thủ bắn người chơi

                                HeroController hero = GameController.Instance.PlayerController;

                                // A Player-tagged parent is always treated as GameController's own
                                // PlayerController, not looked up by name.
                                if (aimControl.isBot)
                                {
                                    // Friend-tagged bots pass through the player without damage,
                                    // and the line goes on.
                                    if (aiControl.CompareTag("Friend"))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        hitPoint = hits[i].point;

                                        // Damage is dealt only while the player is alive, but the
                                        // hit still counts toward the target limit.
                                        if (hero.info.stateData.Hp > 0)
                                        {
                                            if (hits[i].collider.name.Equals("Head"))
                                            {
                                                hero.GetDamage(
                                                    CalculateDamageWithMultiHit(damage * 2, i),
                                                    aiControl.agentInfo.id,
                                                    type, BodyPart.HEAD, firePoint.position, false);
                                            }
                                            else
                                            {
                                                var isCrit = Random.Range(0f, 1f) <= crit ? true : false;
                                                hero.GetDamage(
                                                    isCrit ? CalculateDamageWithMultiHit(damageCrit, i) : CalculateDamageWithMultiHit(damage, i),
                                                    aiControl.agentInfo.id,
                                                    type, BodyPart.BODY, firePoint.position, isCrit);
                                            }
                                        }

                                        oneShotRow++;
                                        if (type != WeaponType.GUN_SNIPER || (type == WeaponType.GUN_SNIPER && oneShotRow >= 3))
                                        {
                                            break;
                                        }

                                        // Reached only by a sniper with fewer than 3 targets so
                                        // far.
                                        continue;
                                    }
                                }
                                else
                                {
                                    // A Friend-tagged player-side shooter passes through the
                                    // player without effect.
                                    if (playerControl.CompareTag("Friend"))
                                    {
                                        continue;
                                    }



                                    hitPoint = hits[i].point;

                                    int hitterState;
                                    int hitterId;

                                    // In zombie mode both values come from the hit hero's zombie
                                    // info; otherwise they come from the shooter's own info.
                                    if (GameManager.playMode == PlayMode.ZOMBIE)
                                    {
                                        hitterState = hero.zombiePlayerInfo.state.hp;
                                        hitterId = hero.zombiePlayerInfo.playerID;
                                    }
                                    else
                                    {
                                        hitterState = playerControl.info.stateData.Hp;
                                        hitterId = playerControl.info.inGameId;
                                    }

                                    // Damage applies only when the hero is the local player and
                                    // the HP value chosen above is above zero.
                                    if (!hero.isOtherPlayer && hitterState > 0)
                                    {
                                        if (hits[i].collider.name.Equals("Head"))
                                        {
                                            var finalDmg = CalculateDamageWithMultiHit(damage * 2, i);
                                            hero.GetDamage(
                                                finalDmg,
                                                hitterId,
                                                type, BodyPart.HEAD, firePoint.position, false);
                                        }
                                        else
                                        {
                                            var isCrit = Random.Range(0f, 1f) <= crit ? true : false;
                                            var newDmg = isCrit ? CalculateDamageWithMultiHit(damageCrit, i) : CalculateDamageWithMultiHit(damage, i);
                                            hero.GetDamage(
                                                newDmg,
                                                hitterId,
                                                type, BodyPart.BODY, firePoint.position, isCrit);
                                        }
                                    }

                                    oneShotRow++;
                                    if (type != WeaponType.GUN_SNIPER || (type == WeaponType.GUN_SNIPER && oneShotRow >= 3))
                                    {
                                        break;
                                    }
                                }
                            }
                            else if (parent.CompareTag("Friend"))
                            {
                                // Only a bot tagged "Bot" damages Friend-tagged bots, found by
                                // object name through offlineController; bots with any other tag
                                // ignore them and the line goes on.
                                if (aimControl.isBot)
                                {
                                    if (aiControl.CompareTag("Bot"))
                                    {
                                        hitPoint = hits[i].point;

                                        AIController botFriend = GameController.Instance.offlineController.GetAiControlByGameobjectName(parent.name);

                                        if (botFriend && botFriend.agentInfo.hp > 0)
                                        {
                                            if (hits[i].collider.name.Equals("Head"))
                                            {
                                                botFriend.GetDamage(
                                                    CalculateDamageWithMultiHit(damage * 2, i),
                                                    aiControl.agentInfo.id,
                                                    type, BodyPart.HEAD, firePoint.position, false, "Bot");
                                            }
                                            else
                                            {
                                                var isCrit = Random.Range(0f, 1f) <= crit ? true : false;
                                                botFriend.GetDamage(
                                                    isCrit ? CalculateDamageWithMultiHit(damageCrit, i) : CalculateDamageWithMultiHit(damage, i),
                                                    aiControl.agentInfo.id,
                                                    type, BodyPart.BODY, firePoint.position, isCrit, "Bot");
                                            }
                                        }

                                        oneShotRow++;
                                        if (type != WeaponType.GUN_SNIPER || (type == WeaponType.GUN_SNIPER && oneShotRow >= 3))
                                        {
                                            break;
                                        }

                                        // Reached only by a sniper with fewer than 3 targets so
                                        // far.
                                        continue;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    // A player-side shooter tagged Enemy only triggers a blood
                                    // effect on the Friend target, with no damage; shooters with
                                    // other tags ignore the hit and the line goes on.
                                    if (playerControl.CompareTag("Enemy"))
                                    {
                                        hitPoint = hits[i].point;

                                HeroController tempPlayer = GameController.Instance.GetHeroController(int.Parse(parent.name));
                                // Looked up as a hero first, then as an AI controller, only to
                                // choose whose blood effect plays.
                                if (tempPlayer)
                                {
                                    tempPlayer.bloodHit.Emit();
                                }
                                else
                                {
                                            AIController tempAI = GameController.Instance.GetAIController(int.Parse(parent.name));
                                            if (tempAI)
                                    {
                                                tempAI.bloodHit.Emit();
                                    }
                                }

                                oneShotRow++;
                                if (type != WeaponType.GUN_SNIPER || (type == WeaponType.GUN_SNIPER && oneShotRow >= 3))
                                {
                                    break;
                                }

                                continue;
                            }
                            else
                            {
                                        continue;
                                    }
                                }

                            }
                            else if (parent.CompareTag("Bot"))
                            {
                                // A Bot-tagged target is found by object name through
                                // offlineController, and damage applies only while it has HP left.
                                hitPoint = hits[i].point;

                                AIController botEnemy = GameController.Instance.offlineController.GetAiControlByGameobjectName(parent.name);
                                if (botEnemy && botEnemy.agentInfo.hp > 0)
                                {
                                    if (aimControl.isBot)
                                    {
                                        // In the DIEU_SINH team mode, bots hit every Bot target.
                                        // In other modes only a bot not tagged Bot deals damage.
                                        if ((int)ChooseMapData.ModeName == (int)TeamMode.DIEU_SINH)
                                        {
                                            if (hits[i].collider.name.Equals("Head"))
                                            {
                                                botEnemy.GetDamage(
                                                    CalculateDamageWithMultiHit(damage * 2, i),
                                                    aiControl.agentInfo.id,
                                                    type, BodyPart.HEAD, firePoint.position, false, "Bot");
                                            }
                                            else
                                            {
                                                var isCrit = Random.Range(0f, 1f) <= crit ? true : false;
                                                botEnemy.GetDamage(
                                                    isCrit ? CalculateDamageWithMultiHit(damageCrit, i) : CalculateDamageWithMultiHit(damage, i),
                                                    aiControl.agentInfo.id,
                                                    type, BodyPart.BODY, firePoint.position, isCrit, "Bot");
                                            }
                                        }
                                        else
                                        {
                                            if (!aiControl.CompareTag("Bot"))
                                            {
                                                if (hits[i].collider.name.Equals("Head"))
                                                {
                                                    botEnemy.GetDamage(
                                                    CalculateDamageWithMultiHit(damage * 2, i),
                                                    aiControl.agentInfo.id,
                                                    type, BodyPart.HEAD, firePoint.position, false, "Friend");
                                                }
                                                else
                                                {
                                                    var isCrit = Random.Range(0f, 1f) <= crit ? true : false;
                                                    botEnemy.GetDamage(
                                                        isCrit ? CalculateDamageWithMultiHit(damageCrit, i) : CalculateDamageWithMultiHit(damage, i),
                                                        aiControl.agentInfo.id,
                                                        type, BodyPart.BODY, firePoint.position, isCrit, "Friend");
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Player-side shooters always damage Bot targets and
                                        // report the tag "Player".
                                        if (hits[i].collider.name.Equals("Head"))
                                        {
                                            botEnemy.GetDamage(
                                                CalculateDamageWithMultiHit(damage * 2, i),
                                                playerControl.info.inGameId,
                                                type, BodyPart.HEAD, firePoint.position, false, "Player");
                                        }
                                        else
                                        {
                                            var isCrit = Random.Range(0f, 1f) <= crit ? true : false;
                                            botEnemy.GetDamage(
                                                isCrit ? CalculateDamageWithMultiHit(damageCrit, i) : CalculateDamageWithMultiHit(damage, i),
                                                playerControl.info.inGameId,
                                                type, BodyPart.BODY, firePoint.position, isCrit, "Player");
                                        }
                                    }
                                }

                                // The Bot hit counts toward the target limit even when no damage
                                // was dealt.
                                oneShotRow++;
                                if (type != WeaponType.GUN_SNIPER || (type == WeaponType.GUN_SNIPER && oneShotRow >= 3))
                                {
                                    break;
                                }

                                continue;
                            }
                            else if (parent.CompareTag("Zombie"))
                            {
                                // Zombies are looked up by the numeric parent name, and only
                                // non-bot shooters damage them.
                                hitPoint = hits[i].point;

                                ZombieController zombie = GameController.Instance.zombieModeController.GetZombieControllerById(int.Parse(parent.name));
                                if (zombie && zombie.zombieInfo.hp > 0 && !aimControl.isBot)
                                {
                                    // Zombie heads are found by the collider's tag, unlike other
                                    // characters, whose head is found by collider name.
                                    if (hits[i].collider.transform.CompareTag("ZombieHead"))
                                    {
                                        zombie.GetDamage(
                                            CalculateDamageWithMultiHit(damage * 2, i),
                                            playerControl.zombiePlayerInfo.playerID,
                                            type, BodyPart.HEAD, firePoint.position, false);
                                    }
                                    else
                                    {
                                        var isCrit = Random.Range(0f, 1f) <= crit ? true : false;
                                        zombie.GetDamage(
                                            isCrit ? CalculateDamageWithMultiHit(damageCrit, i) : CalculateDamageWithMultiHit(damage, i),
                                            playerControl.zombiePlayerInfo.playerID,
                                            type, BodyPart.BODY, firePoint.position, isCrit);
                                    }
                                }

                                oneShotRow++;
                                if (type != WeaponType.GUN_SNIPER || (type == WeaponType.GUN_SNIPER && oneShotRow >= 3))
                                {
                                    break;
                                }

                                continue;
                            }
                            else if (hits[i].transform.root.CompareTag("Map") && !hits[i].collider.CompareTag("ArtifactGround"))
                            {
                                hitPoint = hits[i].point;
                                // Water hits get a ripple at the hit point and a splash 0.2 units
                                // higher; other map surfaces get sparks.
                                if (hits[i].collider.CompareTag("Water"))
                                {
                                    Vector3 pos = hitPoint;

                                    GameController.Instance.bulletWaterImpactRipple.transform.position = pos;
                                    GameController.Instance.bulletWaterImpactRipple.Emit();

                                    pos.y = (pos.y + .2f);
                                    GameController.Instance.bulletWaterImpact.transform.position = pos;
                                    GameController.Instance.bulletWaterImpact.Emit();
                                }
                                else
                                {
                                    GameController.Instance.bulletSparkes.transform.position = hits[i].point;
                                    GameController.Instance.bulletSparkes.Emit();
                                }

                                break;
                            }
                        }
                    }
                    else
                    {
                        // Nothing on the collision mask was hit, so the visual bullet travels the
                        // full range.
                        hitPoint = firePoint.position + firePoint.right * range;
                    }

                    // Quyết định đạn là "đạn" hay "đạn theo vết"
                    float sqrDistance = (hitPoint - firePoint.position).sqrMagnitude;

                    // Uses the squared distance, so the limit is about 0.894 units; for example, a
                    // hit 0.5 units away gives 0.25 and draws no bullet or trail.
                    if (sqrDistance > 0.8f)
                    {
                        // Visual bullets start 0.8 units along the barrel with z set to 0.
                        Vector3 bulletStartPoint = firePoint.position + firePoint.right * 0.8f;
                        bulletStartPoint.z = 0f;

                        // Sniper shots draw a smoke trail instead of a travelling bullet. It
                        // starts 0.07 units below the fire point at z = -1, and its length is the
                        // distance from the fire point to hitPoint.
                        if (type == WeaponType.GUN_SNIPER)
                        {
                            SmokeTrailFake bulletTrail = GameController.Instance.bulletTrailPool.New();
                            bulletStartPoint = firePoint.position - firePoint.up * 0.07f;
                            bulletStartPoint.z = -1f;

                            if (bulletTrail == null)
                            {
                                bulletTrail = 
                                    Instantiate(GameController.Instance.smokeTrailPrefab, bulletStartPoint, firePoint.rotation) as SmokeTrailFake;
                            }
                            else
                            {
                                bulletTrail.transform.position = bulletStartPoint;
                                bulletTrail.transform.rotation = firePoint.rotation;
                            }

                            // Tính toán độ dài bullet trail giữa start point và hitpoint
                            bulletTrail.CalculateLineAndActive(Mathf.Sqrt(sqrDistance));
                            bulletTrail.gameObject.SetActive(true);
                        }
                        else
                        {
                            // Other guns show a pooled bullet that travels from the start point to
                            // hitPoint; the pool may return null, and then a new one is
                            // instantiated.
                            Bullet tempBullet = GameController.Instance.bulletPool.New();

                            if (tempBullet != null)
                            {
                                tempBullet.transform.rotation = firePoint.rotation;
                                tempBullet.transform.position = bulletStartPoint;
                            }
                            else
                            {
                                tempBullet = Instantiate(GameController.Instance.bulletPrefab, bulletStartPoint, firePoint.rotation) as Bullet;
                            }

                            tempBullet.range = range;
                            tempBullet.startPoint = bulletStartPoint;
                            tempBullet.endPoint = hitPoint;
                            tempBullet.gameObject.SetActive(true);
                        }
                    }
                }

                // Recoil is applied after every shot, whatever the shot hit.
                aimControl.SetRecoil(accuracy);

                // Only the local human player's clip is spent, so bots and remote players keep the
                // same ammoPerClip while firing.
                if (!aimControl.isBot && !playerControl.isOtherPlayer)
                {
                    ammoPerClip -= 1;
                }

                if (!aimControl.isBot && !playerControl.isOtherPlayer)
                {
                    GameController.Instance.SetTextAmmoInfo(ammoPerClip, ammo);
                }

                // Firing ends when the clip is empty, or in offline mode whenever GameController
                // reports no combat.
                if (ammoPerClip <= 0 || (GameManager.playMode == PlayMode.OFFLINE && !GameController.Instance.InCombat))
                {
                    isFiring = false;
                    if (type != WeaponType.KNIFE)
                    {
                        muzzleFlash.SetActive(false);
                    }

                    // A reload starts only if reserve ammo is left; with an empty reserve the gun
                    // stays empty until AddAmmo or ResetAmmo.
                    if (ammo > 0)
                    {
                        StartCoroutine(StartReload());
                    }
                    // Clears the mirrored fire input only for the local player in zombie or
                    // offline mode, or for an offline bot on Auto control.
                    if (!aimControl.isBot && !playerControl.isOtherPlayer)
                    {
                        if (GameManager.playMode == PlayMode.ZOMBIE)
                        {
                            playerControl.zombiePlayerInfo.input.isFired = false;
                        }
                        else
                        {
                            if (GameManager.playMode == PlayMode.OFFLINE)
                            {
                                playerControl.info.inputData.isFired = false;
                            }
                        }
                    }
                    else if (aimControl.isBot && GameManager.playMode == PlayMode.OFFLINE && aiControl.controlSystem == ControlSystem.Auto)
                    {
                        aiControl.onlineBotInfo.inputData.isFired = false;
                    }
                }
            }
        }
        else if (type != WeaponType.KNIFE)
        {
            // When the remaining wait is no more than this frame's deltaTime, firing is switched
            // off before the next shot is due, so a further shot fires only if StartFire sets the
            // flag again. For example, with fireRate 0.1, timer 0.09 and deltaTime 0.016, 0.01 <=
            // 0.016 and the flag is cleared.
            if (fireRate - timer <= Time.deltaTime)
            {
                isFiring = false;
                if (!aimControl.isBot)
                {
                    if (!playerControl.isOtherPlayer)
                    {
                        if (GameManager.playMode == PlayMode.ZOMBIE)
                        {
                            playerControl.zombiePlayerInfo.input.isFired = false;
                        }
                        else
                        {
                            playerControl.info.inputData.isFired = false;
                        }
                    }
                }
                else if (aimControl.isBot && GameManager.playMode == PlayMode.OFFLINE && aiControl.controlSystem == ControlSystem.Auto)
                {
                    aiControl.onlineBotInfo.inputData.isFired = false;
                }
            }
        }

    }

    /// <summary>
    /// Redraws the laser sight after movement each frame: a 7-unit line from the laser transform
    /// that stops at the first hit on the bullet collision mask, with both points at z = -1.
    /// </summary>
    void LateUpdate()
    {
        if (laserRender != null)
        {
            RaycastHit2D hit = Physics2D.Linecast(laser.position, laser.position + laser.right * 7f, GameController.Instance.bulletCollisionLayerMask);
            if (hit)
            {
                Vector3 start = laser.position;
                start.z = -1f;
                laserRender.SetPosition(0, start);

                Vector3 end = hit.point;
                end.z = -1f;
                laserRender.SetPosition(1, end);
            }
            else
            {
                Vector3 start = laser.position;
                start.z = -1f;
                laserRender.SetPosition(0, start);

                Vector3 end = laser.position + laser.right * 7f;
                end.z = -1f;
                laserRender.SetPosition(1, end);

                laserRender.SetPosition(1, end);
            }
        }
    }

    /// <summary>
    /// Disabling the gun ends firing and hides the laser; OnEnable shows the laser again once Start
    /// has run.
    /// </summary>
    void OnDisable()
    {
        StopFire();

        if (laser) laser.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves rounds from the reserve into the clip. With capacity 30, clip 12 and reserve 50, 18
    /// rounds are needed, so the reserve drops to 32 and the clip becomes 30; with reserve 10 the
    /// clip becomes 22 and the reserve 0. A full clip leaves everything unchanged.
    /// </summary>
    private void CalculateAmmoAndReload()
    {
        if (ammoPerClip < initialAmmoPerClip)
        {
            int reloadAmmo = initialAmmoPerClip - ammoPerClip;
            // A reserve exactly equal to the need takes the else branch and still fills the clip,
            // leaving the reserve at 0.
            if (ammo > reloadAmmo)
            {
                ammo -= reloadAmmo;
                ammoPerClip = initialAmmoPerClip;
            }
            else
            {
                ammoPerClip += ammo;
                ammo = 0;
            }

            if (!aimControl.isBot && !playerControl.isOtherPlayer)
            {
                GameController.Instance.SetTextAmmoInfo(ammoPerClip, ammo);
            }
        }
    }

    /// <summary>
    /// Runs a reload: stops firing at once, plays sound and button cooldown for the local player,
    /// plays the reload animation on every player-side gun, waits reloadTime, then moves the ammo;
    /// bots get no animation or sound here.
    /// </summary>
    private IEnumerator StartReload()
    {
        isFiring = false;

        if (!aimControl.isBot)
        {
            if (!playerControl.isOtherPlayer)
            {
                GameplaySoundManager.Instance.PlayReload();
                UIController.Instance.StartCoolDownReloadButtonEffect();
            }

            playerControl.ChangeWeaponPositionAndReloadAnimation();
        }

        yield return reloadTime;
        CalculateAmmoAndReload();
    }

    /// <summary>
    /// Sniper damage falls by 20% of the base for each earlier entry in the hits array; other types
    /// return the damage unchanged. With 100 damage, index 0 gives 100, index 1 gives 80 and index
    /// 2 gives 60. The index counts skipped hits too, such as own colliders, duplicates and
    /// unparented obstacles.
    /// </summary>
    private int CalculateDamageWithMultiHit(int damageToAffect, int indexHitter)
    {
        if (type != WeaponType.GUN_SNIPER)
        {
            return damageToAffect;
        }

        return Mathf.RoundToInt(damageToAffect - damageToAffect * indexHitter * 0.2f);
    }

    //------- PUBLIC METHOD FOR ALL OTHER SCRIPTS INTERACT WITH THIS SCRIPT -------

    public void ReloadManual()
    {
        // In the tutorial the guards are skipped, so a reload starts even mid-reload, with a full
        // clip, or for a knife, as long as reserve ammo remains.
        if (GameManager.offlineMode != OfflineMode.TUTORIAL)
        {
            if (playerControl.HandAnimationEventControl.IsReloading || ammoPerClip >= initialAmmoPerClip || type == WeaponType.KNIFE)
            {
                return;
            } 
        }

        // Firing stops and the flash hides even when no reload follows because the reserve is
        // empty.
        isFiring = false;
        muzzleFlash.SetActive(false);

        if (ammo > 0)
        {
            StartCoroutine(StartReload());
        }
    }

    public void StartFire()
    {
        // A bot whose right hand is still animating cannot start firing.
        if (aiControl != null && aimControl.isBot && aiControl.IsRightHandInAnimation)
        {
            return;
        }

        if (playerControl != null)
        {
            // Player-side guns refuse to fire while the right hand animates for a non-bot shooter,
            // or when a non-knife clip is empty.
            if ((!aimControl.isBot && playerControl.IsRightHandInAnimation) || (ammoPerClip <= 0 && type != WeaponType.KNIFE))
            {
                return;
            }    
        }

        // Guns only raise the firing flag and let Update time the shots; knives instead start a
        // blade attack on the matching controller straight away.
        if (type != WeaponType.KNIFE)
        {
            isFiring = true;
            // Copies the fire state into the local player's input data, or into an offline Auto
            // bot's data, matching the clearing done in Update and StopFire.
            if (!aimControl.isBot && !playerControl.isOtherPlayer)
            {
                if (GameManager.playMode == PlayMode.ZOMBIE)
                {
                    playerControl.zombiePlayerInfo.input.isFired = true;
                }
                else
                {
                    playerControl.info.inputData.isFired = true;
                }

            }
            else if (aimControl.isBot && GameManager.playMode == PlayMode.OFFLINE && aiControl.controlSystem == ControlSystem.Auto)
            {
                aiControl.onlineBotInfo.inputData.isFired = true;
            }
        }
        else
        {
            if (!aimControl.isBot)
            {
                playerControl.StartBlade();
            }
            else if(aiControl != null)
            {
                aiControl.StartBlade();
            }
        }
    }

    public void StopFire()
    {
        // Returns early when neither controller has been resolved, such as when the gun is
        // disabled before Start has run.
        if (playerControl == null && aiControl == null)
        {
            return;
        }

        isFiring = false;

        if (type != WeaponType.KNIFE)
        {
            muzzleFlash.SetActive(false);
        }

        // The local player's input flag is cleared only in offline and zombie modes; an offline
        // Auto bot clears its own flag.
        if (!aimControl.isBot)
        {
            if (!playerControl.isOtherPlayer)
            {
                if (GameManager.playMode == PlayMode.OFFLINE)
                {
                    playerControl.info.inputData.isFired = false;
                }
                else if (GameManager.playMode == PlayMode.ZOMBIE)
                {
                    playerControl.zombiePlayerInfo.input.isFired = false;
                }
            }
        }
        else if (aimControl.isBot && GameManager.playMode == PlayMode.OFFLINE && aiControl.controlSystem == ControlSystem.Auto)
        {
            aiControl.onlineBotInfo.inputData.isFired = false;
        }
    }

    public void ResetAmmo()
    {
        // Refills the clip and sets the reserve to capacity times spare clips, so capacity 30 with
        // 4 clips gives 30 in the clip and 120 in reserve. Knives are left unchanged.
        if (type != WeaponType.KNIFE)
        {
            ammoPerClip = initialAmmoPerClip;
            ammo = initialAmmoPerClip * initialAmmoClip;

            if (!aimControl.isBot && !playerControl.isOtherPlayer)
            {
                GameController.Instance.SetTextAmmoInfo(ammoPerClip, ammo);
            }
        }
    }

    /// <summary>
    /// Adds whole clips to the reserve; for example, clip = 2 with capacity 30 adds 60 rounds.
    /// </summary>
    public void AddAmmo(int clip)
    {
        // Bot guns, which have no playerControl, get no ammo this way.
        if (playerControl == null)
        {
            return;
        }

        if (type != WeaponType.KNIFE)
        {
            ammo += (initialAmmoPerClip * clip);

            GameController.Instance.SetTextAmmoInfo(ammoPerClip, ammo);

            // The local player reloads automatically when the added ammo arrives while the clip is
            // empty.
            if (!aimControl.isBot && !playerControl.isOtherPlayer && ammoPerClip <= 0)
            {
                ReloadManual();
            }
        }
    }

    /// <summary>
    /// Restores the local pose stored in GunOriginalPosition and GunOriginalRotation.
    /// </summary>
    public void ResetPosition()
    {
        transform.localPosition = GunOriginalPosition;
        transform.localEulerAngles = GunOriginalRotation;
    }

    /// <summary>
    /// Boosts stats by the player's class while a skill is active; the class comes from zombie info
    /// in zombie mode and from class data otherwise. Each call builds on the current values, so two
    /// calls without SetGunStatWhenEndSkill stack, for example fireRate 0.1 halved twice gives
    /// 0.025.
    /// </summary>
    public void SetGunStatWhenUseSkill()
    {
        SoldierClass soldierClass;
        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            soldierClass = playerControl.zombiePlayerInfo.soldier.soldierClass;
        }
        else
        {
            soldierClass = (SoldierClass)playerControl.info.classData.classId;
        }

        switch (soldierClass)
        {
            case SoldierClass.SNIPER:
                // Adds half the damage, rounded by Mathf.RoundToInt, which sends .5 to the even
                // integer: 40 becomes 60, and 45 becomes 45 + 22 = 67.
                damage += Mathf.RoundToInt(damage * 0.5f);
                // Raises crit by a tenth of itself, so 0.2 becomes 0.22.
                crit += crit * 0.1f;
                break;

            case SoldierClass.COMMANDO:
                // Halving the interval doubles the shot rate, for example 0.1 s becomes 0.05 s.
                fireRate = fireRate / 2;
                break;

            case SoldierClass.MEDIC:
                // Adds a fifth of the damage, so 40 becomes 48.
                damage += Mathf.RoundToInt(damage * 0.2f);
                break;

            case SoldierClass.TANK:
                // Drives crit far below zero, so no roll against Random.Range(0f, 1f) can pass and
                // body hits never crit while the skill lasts.
                crit -= 100;
                break;
        }
    }

    /// <summary>
    /// Restores only damage, crit and fireRate from the initial values, which undoes every change
    /// SetGunStatWhenUseSkill can make.
    /// </summary>
    public void SetGunStatWhenEndSkill()
    {
        damage = initialDamage;
        crit = initialCrit;
        fireRate = initialFirerate;
    }
}
