/*
 * Moves nothing itself: a pooled bullet that other code fills in and activates, then deactivates
 * itself when it has flown past its range or hits something. On a hit, OnTriggerEnter2D uses the
 * tag of the collider's parent (or, for zombies, of the collider itself) and shooterTag to decide
 * whether the target can be hurt. It then finds the target's controller and calls its GetDamage.
 * Every deactivation ends in OnDisable, which hands the bullet back to GameController's
 * bulletHoaCaiPool for reuse.
 */
using System;
using UnityEngine;

public class BulletHoaCai : ExtendBehaviour2D
{
    /// <summary>
    /// Passed as the attacker id in every GetDamage call this bullet makes.
    /// </summary>
    [HideInInspector] public int id;
    /// <summary>
    /// Compared against "Enemy", "Bot" and similar tags to choose which targets this bullet can
    /// hurt; it is also forwarded to AI GetDamage calls.
    /// </summary>
    [HideInInspector] public string shooterTag;
    /// <summary>
    /// Origin of the flight: the range check measures from it, and it is passed to GetDamage as the
    /// position the hit came from.
    /// </summary>
    [HideInInspector] public Vector3 startPoint;
    /// <summary>
    /// Head hits deal damage * 2 and ignore isCrit, so damage 10 always gives 20 to the head. Body
    /// hits deal damageCrit when isCrit is set and damage otherwise.
    /// </summary>
    [HideInInspector] public int damage;
    [HideInInspector] public int damageCrit;
    [HideInInspector] public bool isCrit;
    /// <summary>
    /// True only until the first Start, which uses it to deactivate the freshly created instance.
    /// </summary>
    private bool isStart = true;
    /// <summary>
    /// Range in world units; Update compares squared distances, so the default 3 becomes a
    /// threshold of 9.
    /// </summary>
    [HideInInspector] public float range = 3f;
    /// <summary>
    /// Ham Awake duoc goi khi bat dau game
    /// </summary>
    public override void Awake()
    {
        base.Awake();
    }
    /// <summary>
    /// Ham Start duoc goi trong vong doi cua mot script gameObj
    /// </summary>
    private void Start()
    {
        // Deactivating here fires OnDisable, so each new instance goes straight into the pool and
        // waits there until it is fired.
        if (isStart)
        {
            isStart = false;
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Ham Update duoc goi moi frame
    /// </summary>
    private void Update()
    {
        // Squared magnitude avoids a square root; a bullet 2 units out (4 < 9) keeps flying, one 3
        // units out (9 >= 9) is switched off.
        if ((this.transform.position - startPoint).sqrMagnitude >= range * range)
        {
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Ham trigger khi xay ra va cham
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Hit colliders sit under a character object, and that parent's tag says which side the
        // character is on.
        if (other.transform.parent != null && other.transform.parent.CompareTag("Player"))
        {
            if (string.Equals(this.shooterTag, "Enemy") || string.Equals(this.shooterTag, "Bot"))
            {
                HeroController hc = GameController.Instance.PlayerController;
                // Returning without deactivating lets the bullet pass through a dead player and
                // keep flying.
                if (hc.info.stateData.Hp <= 0)
                {
                    return;
                }
                if (other.name.Equals("Head"))
                { 
                    hc.GetDamage(damage * 2, this.id, WeaponType.GUN_TANK, BodyPart.HEAD, startPoint, false);
                }
                else
                { 
                    hc.GetDamage(this.isCrit ? damageCrit : damage, this.id, WeaponType.GUN_TANK, BodyPart.BODY, startPoint, this.isCrit);
                }
                gameObject.SetActive(false);
            }
        }
        else if (other.transform.parent != null && other.transform.parent.CompareTag("Enemy"))
        {
            // Outside death match, only bullets whose shooterTag is not "Enemy" hurt Enemy
            // characters; in death match every shooter can.
            if ((GameManager.Instance.curJoinedGame.mode != MatchType.DEATH_MATCH && string.Compare(this.shooterTag, "Enemy") != 0)
                   || (GameManager.Instance.curJoinedGame.mode == MatchType.DEATH_MATCH))
            {
                // The parent's name must be a numeric id, because int.Parse throws otherwise;
                // online heroes are looked up first and online AI second.
                var heroController = GameController.Instance.GetHeroController(int.Parse(other.transform.parent.name));
                if (heroController == null)
                {
                    var botController = GameController.Instance.GetAIController(int.Parse(other.transform.parent.name));
                    if (botController)
                    {
                        if (botController.onlineBotInfo.stateData.Hp > 0)
                        {
                            if (other.name.Equals("Head"))
                            {
                                botController.GetDamage(damage * 2, this.id, WeaponType.GUN_TANK, BodyPart.HEAD, startPoint, false, shooterTag);
                            }
                            else
                            {
                                botController.GetDamage(this.isCrit ? damageCrit : damage, this.id, WeaponType.GUN_TANK, BodyPart.BODY, startPoint, this.isCrit, shooterTag);
                            }
                        }
                    }
                }
                else
                {
                    if (heroController.info.stateData.Hp > 0)
                    {
                        if (other.name.Equals("Head"))
                        {
                            heroController.GetDamage(damage * 2, this.id, WeaponType.GUN_TANK, BodyPart.HEAD, startPoint, false);
                        }
                        else
                        {
                            heroController.GetDamage(this.isCrit ? damageCrit : damage, this.id, WeaponType.GUN_TANK, BodyPart.BODY, startPoint, this.isCrit);
                        }
                    }
                }
                // Deactivates even when no controller was found or the target was already dead, so
                // the bullet is always used up on an Enemy collider that passes the team check.
                gameObject.SetActive(false);
            }
        }
        else if (other.transform.parent != null && other.transform.parent.CompareTag("Bot"))
        { 
            // Offline bots are found by the parent object's name rather than by a parsed id.
            AIController bot = GameController.Instance.offlineController.GetAiControlByGameobjectName(other.transform.parent.name);
            // A missing or dead bot returns without deactivating, so the bullet continues through.
            if (bot == null)
            {
                return;
            }
            if (bot.agentInfo.hp <= 0)
            {
                return;
            }
            // In death match any shooter hurts bots; otherwise bots are immune to bullets fired by
            // other bots.
            if (ChooseMapData.ModeName == GameMode.DEATH_MATCH)
            {
                if (other.name.Equals("Head"))
                {
                   bot.GetDamage(damage * 2, this.id, WeaponType.GUN_TANK, BodyPart.HEAD, startPoint, false, shooterTag);
                }
                else
                {
                   bot.GetDamage(this.isCrit ? damageCrit : damage, this.id, WeaponType.GUN_TANK, BodyPart.BODY, startPoint, this.isCrit, shooterTag);
                }
            }
            else if (!string.Equals(this.shooterTag, "Bot"))
            {
                if (other.name.Equals("Head"))
                {
                    bot.GetDamage(damage * 2, this.id, WeaponType.GUN_TANK, BodyPart.HEAD, startPoint, false, shooterTag);
                }
                else
                {
                    bot.GetDamage(this.isCrit ? damageCrit : damage, this.id, WeaponType.GUN_TANK, BodyPart.BODY, startPoint, this.isCrit, shooterTag);
                }
            }
            // Reached even when a bot's bullet hits a bot outside death match, so that bullet
            // stops but deals no damage.
            gameObject.SetActive(false); 
        }
        else if (other.transform.parent != null && other.transform.parent.CompareTag("Friend"))
        {
            // A Friend target is hurt by offline bot bullets or online Enemy bullets; any other
            // shooterTag passes through without deactivating.
            if (string.Equals(this.shooterTag, "Bot"))
            {
                AIController botController = GameController.Instance.offlineController.GetAiControlByGameobjectName(other.transform.parent.name);
                if (botController == null)
                {
                    return;
                }
                if (botController.agentInfo.hp <= 0)
                {
                    return;
                }
                if (other.name.Equals("Head"))
                {
                    botController.GetDamage(damage * 2, this.id, WeaponType.GUN_TANK, BodyPart.HEAD, startPoint, false, shooterTag);
                }
                else
                {
                    botController.GetDamage(this.isCrit ? damageCrit : damage, this.id, WeaponType.GUN_TANK, BodyPart.BODY, startPoint, this.isCrit, shooterTag);
                }
                gameObject.SetActive(false);
            }
            else if (string.Equals(this.shooterTag, "Enemy"))
            { //PLAYER ONLINE
                HeroController heroController = GameController.Instance.GetHeroController(int.Parse(other.transform.parent.name));
                if (heroController == null)
                {
                     AIController botController = GameController.Instance.GetAIController(int.Parse(other.transform.parent.name));
                    if (botController)
                    {
                        if (botController.onlineBotInfo.stateData.Hp > 0)
                        {
                            if (other.name.Equals("Head"))
                            {
                                botController.GetDamage(damage * 2, this.id, WeaponType.GUN_TANK, BodyPart.HEAD, startPoint, false, shooterTag);
                            }
                            else
                            {
                                botController.GetDamage(this.isCrit ? damageCrit : damage, this.id, WeaponType.GUN_TANK, BodyPart.BODY, startPoint, this.isCrit, shooterTag);
                            }
                        }
                    }
                }
                else
                {
                    if (heroController.info.stateData.Hp > 0)
                    {
                        if (other.name.Equals("Head"))
                        {
                            heroController.GetDamage(damage * 2, this.id, WeaponType.GUN_TANK, BodyPart.HEAD, startPoint, false);
                        }
                        else
                        {
                            heroController.GetDamage(this.isCrit ? damageCrit : damage, this.id, WeaponType.GUN_TANK, BodyPart.BODY, startPoint, this.isCrit);
                        }
                    }
                }
                gameObject.SetActive(false);
            }
        }
        else if (other.transform.CompareTag("ZombieHead"))
        {
            ZombieController zombieController = GameController.Instance.zombieModeController.GetZombieControllerById(int.Parse(other.transform.parent.name));
            if (zombieController != null)
            {
                zombieController.GetDamage(damage * 2, this.id, WeaponType.GUN_TANK, BodyPart.HEAD, startPoint, false);
            }
            gameObject.SetActive(false);
        }
        else if (other.transform.CompareTag("Zombie"))
        {
            ZombieController zombieController = GameController.Instance.zombieModeController.GetZombieControllerById(int.Parse(other.transform.parent.name));
            if (zombieController != null)
            {
                zombieController.GetDamage(this.isCrit ? damageCrit : damage, this.id, WeaponType.GUN_TANK, BodyPart.BODY, startPoint, this.isCrit);
            }
            gameObject.SetActive(false);
        }
        else if (other.transform.root.CompareTag("Map"))
        { 
            if (other.CompareTag("Water"))
            {  
                Vector3 pos = transform.position;
                // The ripple sits at the water object's height and the splash 0.2 above it, so
                // both appear at the surface under the bullet's x.
                pos.y = other.transform.position.y;
                GameController.Instance.bulletWaterImpactRipple.transform.position = pos;
                GameController.Instance.bulletWaterImpactRipple.Emit();
                pos.y += 0.2f;
                GameController.Instance.bulletWaterImpact.transform.position = pos;
                GameController.Instance.bulletWaterImpact.Emit();
            }
            else
            { 
                // Scenery that is not water shows sparks at the bullet's current position.
                GameController.Instance.bulletSparkes.transform.position = this.transform.position;
                GameController.Instance.bulletSparkes.Emit(); 
            }
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        // Runs on every deactivation (range, hit, or the first Start), so this is the only place
        // the bullet re-enters the pool.
        GameController.Instance.bulletHoaCaiPool.Store(this);
    }
}
