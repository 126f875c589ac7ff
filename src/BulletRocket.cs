/*
 * Drives a pooled rocket that explodes and deals area damage once it reaches its range or hits a
 * target or the map. OnTriggerEnter2D and Update only decide when to explode. ApplyDamage gathers
 * colliders within a 1.5-unit circle and applies the same team rules to each one. OnDisable plays
 * the explosion effect and camera shake, parks the rocket and returns it to bulletRocketPool. The
 * isStart flag stays set until the first OnDisable, so the deactivation triggered by Start returns
 * the rocket to the pool without an explosion.
 */
using System;
using UnityEngine;

public class BulletRocket : ExtendBehaviour2D
{
    [HideInInspector] public int id;
    [HideInInspector] public string shooterTag;
    [HideInInspector] public Vector3 startPoint;
    [HideInInspector] public int damage;
    [HideInInspector] public int damageCrit;
    [HideInInspector] public bool isCrit;
    public SpriteRenderer img;
    private bool isStart = true;
    /// <summary>
    /// Compared squared, so the default 5 means the rocket explodes 5 units from startPoint (25
    /// squared).
    /// </summary>
    [HideInInspector] public float range = 5f;
    /// <summary>
    /// Reused buffer for the overlap query; at most 12 colliders are handled per explosion.
    /// </summary>
    private Collider2D[] colls = new Collider2D[12];

    public override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        // isStart is cleared in OnDisable, not here, so the OnDisable this call triggers still
        // sees true and skips the explosion effects.
        if (isStart)
        {
            gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if ((this.transform.position - this.startPoint).sqrMagnitude >= this.range * this.range)
        {
            // Running out of range explodes in mid-air, dealing area damage before deactivating.
            ApplyDamage();
            gameObject.SetActive(false);
        }
    }

    private void FixedUpdate()
    {
        // Sets the sprite's z rotation to the velocity's angle above the horizontal; a velocity of
        // (1, 1) gives 45 degrees whether the rocket moves left or right.
        Quaternion rot =  Quaternion.LookRotation(rigidbody2D.velocity);
        Vector3 eulers = this.transform.eulerAngles;
        eulers.z = -rot.eulerAngles.x;
        this.transform.eulerAngles = eulers;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Each branch only decides whether to detonate; who is actually hurt is decided again per
        // collider in ApplyDamage.
        if (other.transform.parent.CompareTag("Player"))
        {
            if (string.Equals(this.shooterTag, "Enemy") || string.Equals(this.shooterTag, "Bot"))
            {
                ApplyDamage();
                gameObject.SetActive(false);
            }
        }
        else if (other.transform.parent.CompareTag("Enemy"))
        {
            if (string.Equals(shooterTag, "Friend") || string.Equals(this.shooterTag, "Player")
                || (GameManager.Instance.curJoinedGame.mode == MatchType.DEATH_MATCH))
            {
                ApplyDamage();
                gameObject.SetActive(false);
            }
        }
        else if (other.transform.parent.CompareTag("Bot"))
        {
            
            if (ChooseMapData.ModeName == GameMode.DEATH_MATCH)
            {
                ApplyDamage();
                gameObject.SetActive(false);      
            }
            else if (!string.Equals(this.shooterTag, "Bot"))
            {
                ApplyDamage();
                gameObject.SetActive(false);
            }
        }
        else if (other.transform.parent.CompareTag("Friend"))
        {
            if (string.Equals(this.shooterTag, "Enemy") || string.Equals(this.shooterTag, "Bot"))
            {
                ApplyDamage();
                gameObject.SetActive(false);
            }
        }
        else if (other.transform.parent.CompareTag("Zombie"))
        {
            // Unlike the plain bullet, zombies are matched here by their parent's tag, and only
            // Friend or Player rockets detonate on them.
            if (string.Equals(shooterTag, "Friend") || string.Equals(this.shooterTag, "Player"))
            {
                ApplyDamage();
                gameObject.SetActive(false);  
            }
        }
        else if (other.transform.root.CompareTag("Map"))
        {
            // Any scenery under a Map root detonates the rocket regardless of shooter.
            ApplyDamage();
            gameObject.SetActive(false);
        }
    }   

    private void OnDisable()
    {
        // If any of these references is missing, the method returns early, so the rocket is
        // neither pooled nor has its isStart cleared.
        if(GameController.Instance == null || GameController.Instance.explosionS == null || GameController.Instance.playerTrans == null || GameController.Instance.cameraController == null || GameController.Instance.bulletRocketPool == null)
        {
            return;
        }

        // Skipped on the deactivation that follows creation, so unfired rockets make no explosion
        // or shake.
        if (!isStart)
        {
            GameController.Instance.explosionS.transform.position = transform.position;
            GameController.Instance.explosionS.Emit();

            // This is a squared distance, so the 64 below means within 8 units of the player.
            float distance = (transform.position - GameController.Instance.playerTrans.position).sqrMagnitude;

            if (distance <= 64)
            {
                // Shake fades with squared distance: 30 gives 0.22 - 0.1 = 0.12, 64 gives about
                // 0.007, and 0 gives 0.22, which AddShake caps at 0.2.
                GameController.Instance.cameraController.AddShake(0.22f - distance / 100 / 3);
            }
        }
      
        transform.position = Vector3.up * 500;
        GameController.Instance.bulletRocketPool.Store(this);
        // From here on, every deactivation is treated as a real detonation.
        isStart = false;
    }

    private void ApplyDamage()
    {
        // Only layers in explosionAffectLayer are found; the sound plays only when InRangeSound
        // accepts the blast position.
        int numberColliders = Physics2D.OverlapCircleNonAlloc(transform.position, 1.5f, colls, GameController.Instance.explosionAffectLayer);
        if (GameController.Instance.InRangeSound(transform.position))
        {
            GameplaySoundManager.Instance.PlayExplosion();
        }
        for (int idx = 0; idx < numberColliders; idx++)
        {
            var firstParent = colls[idx].transform.parent;
            // A Player collider always damages the local PlayerController, using the explosion
            // point as the hit position and always BodyPart.BODY.
            if (firstParent.CompareTag("Player"))
            {
                if (string.Equals(this.shooterTag, "Enemy") || string.Equals(this.shooterTag, "Bot"))
                {
                    GameController.Instance.PlayerController.GetDamage(this.isCrit ? this.damageCrit : damage, this.id, WeaponType.GUN_MEDIC, BodyPart.BODY, transform.position, this.isCrit);
                }
            }
            else if (firstParent.CompareTag("Enemy"))
            {
                // Same rule as the trigger: Enemy targets are hurt by Friend or Player rockets, or
                // by anyone in death match.
                if (!(string.Equals(shooterTag, "Friend") || string.Equals(this.shooterTag, "Player")
                    || (GameManager.Instance.curJoinedGame.mode == MatchType.DEATH_MATCH)))
                {
                    continue;
                }
                var heroController = GameController.Instance.GetHeroController(int.Parse(firstParent.name));
                if (heroController)
                {
                    // Skips the hero whose inGameId equals this rocket's id, so an online shooter
                    // is not hurt by their own blast.
                    if (heroController.info.inGameId != this.id)
                    {
                        heroController.GetDamage(this.isCrit ? this.damageCrit : damage, this.id, WeaponType.GUN_MEDIC, BodyPart.BODY, transform.position, this.isCrit);
                    }
                }
                else
                {
                    // Online AI is the fallback when no hero has that id, and it is hurt only
                    // while its Hp is above zero.
                    var botController = GameController.Instance.GetAIController(int.Parse(firstParent.name));
                    if (botController)
                    {
                        if (botController.onlineBotInfo.stateData.Hp > 0)
                        {
                            botController.GetDamage(this.isCrit ? this.damageCrit : damage, this.id, WeaponType.GUN_MEDIC, BodyPart.BODY, transform.position, this.isCrit, shooterTag);
                        }
                    }
                }
            }
            else if (firstParent.CompareTag("Bot"))
            {
                // Offline bots are not checked for remaining hp here; the team rule matches the
                // one in the trigger.
                var botController = GameController.Instance.offlineController.GetAiControlByGameobjectName(firstParent.name);
                if(botController)
                {
                    if (ChooseMapData.ModeName == GameMode.DEATH_MATCH)
                    {
                        botController.GetDamage(this.isCrit ? this.damageCrit : damage, this.id, WeaponType.GUN_MEDIC, BodyPart.BODY, transform.position, this.isCrit, shooterTag);
                    }
                    else if(!string.Equals(this.shooterTag,"Bot"))
                    {
                        botController.GetDamage(this.isCrit ? this.damageCrit : damage, this.id, WeaponType.GUN_MEDIC, BodyPart.BODY, transform.position, this.isCrit, shooterTag);
                    }
                }
            }
            else if (firstParent.CompareTag("Friend"))
            {
                // Offline bot rockets hurt offline Friend bots, and online Enemy rockets hurt
                // online heroes (except the shooter) or online AI.
                if (string.Equals(this.shooterTag, "Bot"))
                {
                    var botController = GameController.Instance.offlineController.GetAiControlByGameobjectName(firstParent.name);
                    if (botController)
                    {
                        botController.GetDamage(this.isCrit ? this.damageCrit : damage, this.id, WeaponType.GUN_MEDIC, BodyPart.BODY, transform.position, this.isCrit, shooterTag);
                    }
                }
                else if (string.Equals(this.shooterTag, "Enemy"))
                { //PLAYER ONLINE
                    var heroController = GameController.Instance.GetHeroController(int.Parse(firstParent.name));
                    if (heroController)
                    {
                        if (heroController.info.inGameId != this.id)
                        {
                            heroController.GetDamage(this.isCrit ? this.damageCrit : damage, this.id, WeaponType.GUN_MEDIC, BodyPart.BODY, transform.position, this.isCrit);
                        }
                    }
                    else
                    {
                        var botController = GameController.Instance.GetAIController(int.Parse(firstParent.name));
                        if (botController)
                        {
                            if(botController.onlineBotInfo.stateData.Hp > 0)
                            {
                               botController.GetDamage(this.isCrit ? this.damageCrit : damage, this.id, WeaponType.GUN_MEDIC, BodyPart.BODY, transform.position, this.isCrit, shooterTag);
                            }
                        }
                    }
                }
            }
            else if (firstParent.CompareTag("Zombie"))
            {
                if (string.Equals(this.shooterTag, "Friend") || string.Equals(this.shooterTag, "Player"))
                {
                    ZombieController zombieController = GameController.Instance.zombieModeController.GetZombieControllerById(int.Parse(firstParent.name));
                    if (zombieController != null)
                    {
                        zombieController.GetDamage(this.isCrit ? this.damageCrit : damage, this.id, WeaponType.GUN_MEDIC, BodyPart.BODY, transform.position, this.isCrit);
                    }
                }
            }
            else if (colls[idx].transform.CompareTag("Water"))
            {  
                Vector3 pos = transform.position;
                pos.y = colls[idx].transform.position.y;
                GameController.Instance.bulletWaterImpactRipple.transform.position = pos;
                GameController.Instance.bulletWaterImpactRipple.Emit();
                GameController.Instance.bulletWaterImpact.transform.position = pos + Vector3.up * 0.2f;
                GameController.Instance.bulletWaterImpact.Emit();

                // Subtracting 0.3 and then adding 0.6 places the three splashes at x - 0.3, x and
                // x + 0.3.
                pos.x -= 0.3f;
                GameController.Instance.bulletWaterImpactRipple.transform.position = pos;
                GameController.Instance.bulletWaterImpactRipple.Emit();
                GameController.Instance.bulletWaterImpact.transform.position = pos + Vector3.up * 0.2f;
                GameController.Instance.bulletWaterImpact.Emit();

                pos.x += 0.6f;
                GameController.Instance.bulletWaterImpactRipple.transform.position = pos;
                GameController.Instance.bulletWaterImpactRipple.Emit();
                GameController.Instance.bulletWaterImpact.transform.position = pos + Vector3.up * 0.2f;
                GameController.Instance.bulletWaterImpact.Emit();
            }
        }
    }
}
