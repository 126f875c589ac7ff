/*
 * Reacts to animation callbacks on a hero or bot: it tracks throw and reload flags, spawns
 * grenades and deals knife hits. Start finds the owning HeroController or AIController in the
 * parent chain, according to isBot, and caches the owner's ID, which is used later as the thrower
 * and attacker ID. The other methods rely on that lookup. Grenades are taken from GameController
 * pools, with a new instance created when a pool returns null, and are launched from a point
 * beside and above the owner. Knife damage is found with an overlap circle around the blade and
 * sent to each victim according to the tag on its parent.
 */
using UnityEngine;

public class HeroAnimationEvent : MonoBehaviour
{
    /// <summary>
    /// Chooses which controller, AIController or HeroController, every method here talks to.
    /// </summary>
    [HideInInspector]
    public bool isBot;
    [HideInInspector]
    public GrenadeType type;

    /// <summary>
    /// Set when a throw or a reload starts and cleared by EndThrowNade, Reloaded or ResetAnim, so
    /// IsThrowing also reads true during a reload.
    /// </summary>
    private bool isThrowing = false;
    public bool IsThrowing
    {
        get
        {
            return isThrowing;
        }
    }

    private bool isReloading = false;
    public bool IsReloading
    {
        get
        {
            return isReloading;
        }
    }

    /// <summary>
    /// HeroController
    /// </summary>
    private HeroController heroControl;
    private AIController aiControl;
    private int ID;

    /// <summary>
    /// Heroes use their zombie player ID in zombie mode and their in-game ID otherwise; bots use
    /// their agent ID.
    /// </summary>
    void Start()
    {
        if (!this.isBot)
        {
            heroControl = this.GetComponentInParent<HeroController>();
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                ID = heroControl.zombiePlayerInfo.playerID;
            }
            else
            {
                ID = heroControl.info.inGameId;
            }
        }
        else
        {
            aiControl = this.GetComponentInParent<AIController>();
            ID = aiControl.agentInfo.id;
        }
    }

    void StartThrowNade()
    {
        this.isThrowing = true;
    }

    /// <summary>
    /// A reload raises both flags; only Reloaded or ResetAnim clear them.
    /// </summary>
    void StartReload()
    {
        this.isReloading = true;
        this.isThrowing = true;
    }

    /// <summary>
    /// Clears the throw flag and passes the end of the throw to the owning controller.
    /// </summary>
    public void EndThrowNade()
    {
        this.isThrowing = false;
        if (this.isBot)
        {
            this.aiControl.EndThrowNade();
        }
        else
        {
            this.heroControl.EndThrowNade();
        }
    }

    /// <summary>
    /// Create the nade and push force.
    /// </summary>
    public void CreateNade()
    {
        // Each grenade type has its own pool and prefab; a type other than these three spawns
        // nothing.
        switch (this.type)
        {
            case GrenadeType.EXPLOSIVE:
                
                // A pooled grenade is re-enabled and moved to the launch point, while a new
                // instance is created already in place, so only its velocity and spin are set.
                // Only explosive grenades record a thrower ID.
                Grenade element = GameController.Instance.grenadePool.New();
                if (element != null)
                {
                    element.gameObject.SetActive(true);
                    if (GameManager.playMode == PlayMode.ZOMBIE)
                    {
                        // In zombie mode a hero is identified by its zombie player ID and a bot
                        // by its agent ID.
                        element.throwerId = this.isBot ? aiControl.agentInfo.id : heroControl.zombiePlayerInfo.playerID;
                    }
                    else
                    {
                        element.throwerId = this.isBot ? aiControl.agentInfo.id : heroControl.info.inGameId;
                        
                    }
                    this.SetPositionAndVelocityForNade(element.rigidbody2D, true);
                    
                }
                else
                {
                    element = Instantiate(GameController.Instance.grenadePrefab, this.PositionCreateNade(), Quaternion.identity) as Grenade;
                    if (GameManager.playMode == PlayMode.ZOMBIE)
                    {
                        element.throwerId = this.isBot ? aiControl.agentInfo.id : heroControl.zombiePlayerInfo.playerID;
                    }
                    else
                    {
                        element.throwerId = this.isBot ? aiControl.agentInfo.id : heroControl.info.inGameId;

                    }
                    this.SetPositionAndVelocityForNade(element.rigidbody2D, false);
                }
                // Stats and inventory change only for the local human player; in mission mode the
                // cached explosive count drops by one and never below zero.
                if (!this.isBot)
                {
                    if (!this.heroControl.isOtherPlayer)
                    {
                        GameController.Instance.SetStats(MissionType.USE_GRENADE_EXPLOSIVE, 1);
                        if (GameManager.offlineMode == OfflineMode.MISSION)
                        {
                            if (GameManager.Instance.signalR.dataCache.INVENTORY.grenade_explosive > 0)
                            {
                                GameManager.Instance.signalR.dataCache.INVENTORY.grenade_explosive-=1;
                            }
                        }
                        
                    }
                        
                }
                break;
            case GrenadeType.SMOKE:
                // Smoke follows the same pool-or-instantiate pattern as the explosive grenade, but
                // records no thrower.
                Rigidbody2D smokeElement = GameController.Instance.smokePool.New();
                if (smokeElement != null)
                {
                    smokeElement.gameObject.SetActive(true);
                    this.SetPositionAndVelocityForNade(smokeElement, true);
                }
                else
                {
                    smokeElement = Instantiate(GameController.Instance.smokePrefab, this.PositionCreateNade(), Quaternion.identity) as Rigidbody2D;
                    this.SetPositionAndVelocityForNade(smokeElement, false);
                }

                // The same local-player stat and mission inventory rule applies to the smoke
                // count.
                if (!this.isBot)
                {
                    if (!this.heroControl.isOtherPlayer)
                    {
                        GameController.Instance.SetStats(MissionType.USE_GRENADE_SMOKE, 1);
                        if (GameManager.offlineMode == OfflineMode.MISSION)
                        {
                            if (GameManager.Instance.signalR.dataCache.INVENTORY.grenade_smoke > 0)
                            {
                                GameManager.Instance.signalR.dataCache.INVENTORY.grenade_smoke -= 1;
                            }
                        }
                    }
                        
                }
                break;
            case GrenadeType.FLASH_BANG:
                // Flashbang follows the same pattern, with its own pool, prefab, stat and
                // inventory count.
                Rigidbody2D flashBroPrefab = GameController.Instance.flashbangPool.New();
                if (flashBroPrefab != null)
                {
                    flashBroPrefab.gameObject.SetActive(true);
                    this.SetPositionAndVelocityForNade(flashBroPrefab, true);
                }
                else
                {
                    flashBroPrefab = Instantiate(GameController.Instance.flashbangPrefab, this.PositionCreateNade(), Quaternion.identity) as Rigidbody2D;
                    this.SetPositionAndVelocityForNade(flashBroPrefab, false);
                }

                if (!this.isBot)
                {
                    if (!this.heroControl.isOtherPlayer)
                    {
                        GameController.Instance.SetStats(MissionType.USE_GRENADE_FLASHBANG, 1);
                        if (GameManager.offlineMode == OfflineMode.MISSION)
                        {
                            if (GameManager.Instance.signalR.dataCache.INVENTORY.grenade_flashbang > 0)
                            {
                                GameManager.Instance.signalR.dataCache.INVENTORY.grenade_flashbang -= 1;
                            }
                        }

                    }
                        
                }
                break;
        }
        
        
    }

    /// <summary>
    /// Used to reset position blade
    /// </summary>
    public void ResetBlade()
    {
        // Both blade helpers only forward the call to the owning controller.
        if (this.isBot)
        {
            this.aiControl.ResetBladePosition();
        }
        else
        {
            this.heroControl.ResetBladePosition();
        }
    }

    public void StartEffectBlade()
    {
        if (this.isBot)
        {
            this.aiControl.StartBladeTrailEffect();
        }
        else
        {
            this.heroControl.StartBladeTrailEffect();
        }
    }

    /// <summary>
    /// Used to affect to body players
    /// </summary>
    public void AffectToBody()
    {
        // Bots only raise the blade flag on their aim control; heroes also deal knife damage right
        // away.
        if (this.isBot)
        {
            this.aiControl.GunScript.aimControl.AffectBodyWhenBlade = true;
        }
        else
        {
            this.heroControl.GunScript.aimControl.AffectBodyWhenBlade = true;
            this.AffectDameWhenUseBlade();
        }
    }

    /// <summary>
    /// Uses to stop affect 
    /// </summary>
    public void StopAffectDame()
    {
        // Lowers the same blade flag that AffectToBody raised.
        if (this.isBot)
        {
            this.aiControl.GunScript.aimControl.AffectBodyWhenBlade = false;
        }
        else
        {
            this.heroControl.GunScript.aimControl.AffectBodyWhenBlade = false;
        }
    }

    /// <summary>
    /// Uses to reset animation
    /// </summary>
    public void ResetAnim()
    {
        // Unlike StopAffectDame, this checks the controllers for null, since they are assigned
        // only in Start.
        this.isThrowing = false;
        this.isReloading = false;
        if (isBot)
        {
            if (aiControl != null)
            {
                aiControl.GunScript.aimControl.AffectBodyWhenBlade = false;
            }
        }
        else
        {
            if (heroControl != null)
            {
                heroControl.GunScript.aimControl.AffectBodyWhenBlade = false;
            }
        }
    }


    /// <summary>
    /// The end of a reload clears both flags; only heroes are notified through EndThrowNade.
    /// </summary>
    void Reloaded()
    {
        this.isReloading = false;
        this.isThrowing = false;
        if (!isBot)
        {
            heroControl.EndThrowNade();
        }
    }

    /// <summary>
    /// Sets the position and velocity for Nade.
    /// </summary>
    /// <param name="rid">Rigidbody2D</param>
    private void SetPositionAndVelocityForNade(Rigidbody2D rid, bool isNeedSetPosition)
    {
        // Facing is read once and used for both the launch position and the spin direction.
        bool isFacingRight = this.isBot ? this.aiControl.IsFacingRight : this.heroControl.IsFacingRight;

        if (isNeedSetPosition)
        {
            rid.position = PositionCreateNade(isFacingRight);
        }

        // Angular velocity is cleared before the torque is added, so a reused pooled body starts
        // without its old spin.
        rid.angularVelocity = 0;
        // Launch speed is 7.5: bots throw along their normalized ShootDir and heroes along the gun
        // fire point's right axis.
        rid.velocity = this.isBot ? (this.aiControl.ShootDir).normalized * 7.5f : this.heroControl.GunScript.firePoint.right * 7.5f;
        // The torque is -5 when facing right and +5 when facing left.
        rid.AddTorque(isFacingRight ? -5 : 5);

        
    }

    /// <summary>
    /// Calculate the position of the nade when it is created
    /// </summary>
    /// <returns></returns>
    private Vector3 PositionCreateNade()
    {
        // The launch point is 0.18 toward the facing side and 0.8 up: a hero at (2, 1, 0) facing
        // left gives (1.82, 1.8, 0).
        bool isFacingRight = this.isBot ? this.aiControl.IsFacingRight : this.heroControl.IsFacingRight;
        Vector3 nadePosition = this.isBot ? this.aiControl.transform.position : this.heroControl.transform.position;
        nadePosition.x += isFacingRight ? 0.18f : -0.18f;
        nadePosition.y += 0.8f;
        return nadePosition;
    }

    /// <summary>
    /// Same offset, with the facing direction supplied by the caller.
    /// </summary>
    private Vector3 PositionCreateNade(bool facing)
    {
        Vector3 nadePosition = this.isBot ? this.aiControl.transform.position : this.heroControl.transform.position;
        nadePosition.x += facing ? 0.18f : -0.18f;
        nadePosition.y += 0.8f;
        return nadePosition;
    }

    /// <summary>
    /// Lead to players are affected by blade attack
    /// </summary>
    private void AffectDameWhenUseBlade()
    {
        // Reached only from the hero branch of AffectToBody; it hits colliders on
        // explosionAffectLayer within 0.6 of the blade pivot.
        Collider2D[] cols;
        Vector3 bladePosition = Vector3.zero;
        if (!isBot)
        {
            bladePosition = heroControl.bladePivot.position;
        }
        cols = Physics2D.OverlapCircleAll(bladePosition, 0.6f, (int)GameController.Instance.explosionAffectLayer);
        for (int i = 0; i < cols.Length; i++)
        {
            HeroController victim;
            // Kill me. kill not my partner in online
            if (cols[i].transform.parent.CompareTag("Player"))
            {
                // A parent tagged Player is the local player, hit only when the attacker is tagged
                // Enemy; the damage goes to GameController's PlayerController.
                if (heroControl.CompareTag("Enemy"))
                {
                    GameController.Instance.PlayerController.GetDamage(heroControl.GunScript.damage, ID, WeaponType.KNIFE, BodyPart.BODY, this.transform.position, false);
                    
                }
            }
            // Kill partner
            else if (cols[i].transform.parent.CompareTag("Enemy") && cols[i].transform.parent != this.heroControl.transform)
            {
                // A non-Enemy attacker hits an Enemy other than itself; the bot fallback passes
                // the attacker's tag along.
                if (!heroControl.CompareTag("Enemy"))
                {
                    // Remote hero and online bot objects are named by their numeric ID, looked up
                    // as a hero first and as a bot second. int.Parse throws on any other name.
                    victim = GameController.Instance.GetHeroController(int.Parse(cols[i].transform.parent.name));
                    if (victim)
                    {
                        victim.GetDamage(heroControl.GunScript.damage, ID, WeaponType.KNIFE, BodyPart.BODY, transform.position, false);
                        
                    }
                    else
                    {
                        AIController victimBot = GameController.Instance.GetAIController(int.Parse(cols[i].transform.parent.name));
                        if (victimBot)
                        {
                            victimBot.GetDamage(heroControl.GunScript.damage, ID, WeaponType.KNIFE, BodyPart.BODY, transform.position, false, heroControl.tag);
                        }
                    }
                }
            }
            // Kill friend in Online
            else if (cols[i].transform.parent.CompareTag("Friend"))
            {
                // Friends are hit only by an Enemy attacker, using the same hero-then-bot lookup.
                if (heroControl.CompareTag("Enemy"))
                {
                    victim = GameController.Instance.GetHeroController(int.Parse(cols[i].transform.parent.name));
                    if (victim)
                    {
                        victim.GetDamage(heroControl.GunScript.damage, ID, WeaponType.KNIFE, BodyPart.BODY, transform.position, false);
                        
                    }
                    else
                    {
                        AIController victimBot = GameController.Instance.GetAIController(int.Parse(cols[i].transform.parent.name));
                        if (victimBot)
                        {
                            victimBot.GetDamage(heroControl.GunScript.damage, ID, WeaponType.KNIFE, BodyPart.BODY, transform.position, false, heroControl.tag);
                        }
                    }
                }
            }
            // Kill Bot
            else if (cols[i].transform.parent.CompareTag("Bot"))
            {
                // Offline bots are found by GameObject name, and the damage is marked as coming
                // from Player.
                AIController victimAI = GameController.Instance.offlineController.GetAiControlByGameobjectName(cols[i].transform.parent.name);
                if (victimAI)
                {
                    victimAI.GetDamage(heroControl.GunScript.damage, ID, WeaponType.KNIFE, BodyPart.BODY, transform.position, false, "Player");
                }
            }
            // Kill Zombie
            else if (cols[i].transform.parent.CompareTag("Zombie"))
            {
                // Zombies are looked up by the numeric name of the parent and take the hero's gun
                // damage.
                ZombieController victimZombie = GameController.Instance.zombieModeController.GetZombieControllerById(int.Parse(cols[i].transform.parent.name));
                if (victimZombie != null)
                {
                    victimZombie.GetDamage(heroControl.GunScript.damage, ID, WeaponType.KNIFE, BodyPart.BODY, transform.position, false);
                }
            }
        }
    }
}
