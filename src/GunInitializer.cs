/*
 * Sets up a Gun's type, stats, critical chance, effect and ammo from weapon data. The data source
 * depends on the play mode (offline, online or zombie) and on whether the gun is primary or
 * secondary. Init is the only entry point. The private helpers pass data through the weaponJson
 * and weaponCategory fields, so the primary or secondary step must run before the effect, stats
 * and enhancement steps read them. Level bonuses are added onto the base stats, fireRate is then
 * replaced by its reciprocal, and the final numbers are copied into the gun's initial fields.
 */
using UnityEngine;

public class GunInitializer
{
    /// <summary>
    /// Set by the primary or secondary init step and read by the effect lookup, the enhancement
    /// helpers and the tracking call; it is a field, so it keeps its value between Init calls.
    /// </summary>
    WeaponCategory weaponCategory;
    /// <summary>
    /// Base data for the gun being set up; its stats are copied into the gun and its ID keys every
    /// level-bonus lookup.
    /// </summary>
    WeaponJson weaponJson;

    /// <summary>
    /// Uses to init initial parameters for gun or knife
    /// </summary>
    public void Init(Gun gun)
    {
        if (gun.isPrimaryWeapon)
        {
            // A play mode other than these three leaves weaponJson and weaponCategory untouched
            // here.
            switch (GameManager.playMode)
            {
                case PlayMode.OFFLINE:
                    InitPrimaryWeaponOffline(gun);
                    break;
                case PlayMode.ONLINE:
                    InitPrimaryWeaponOnline(gun);
                    break;
                    
                case PlayMode.ZOMBIE:
                    InitPrimaryWeaponZombie(gun);
                    break;
            }
        }
        else
        {
            InitSecondaryWeapon(gun);
        }
        
        // Crit is read per play mode, and the effect lookup depends on the weaponCategory chosen
        // just above.
        InitWeaponCrit(gun);
        InitWeaponEffect(gun);

        // Init for each type weapon
        if (gun.type != WeaponType.KNIFE)
        {
            gun.damage = weaponJson.DAMAGE;
            gun.accuracy = weaponJson.ACCURACY;
            gun.range = weaponJson.RANGE;
            gun.fireRate = weaponJson.FIRE_RATE;
            gun.ammoPerClip = weaponJson.AMMO_PER_CLIP;
            gun.initialAmmoClip = weaponJson.NUMBER_AMMO_CLIP;
            // The enhancement helpers add level bonuses onto the base values copied just above, so
            // those assignments must come first.
            switch (GameManager.playMode)
            {
                case PlayMode.OFFLINE:
                    InitGunEnhancementOffline(gun);
                    break;
                case PlayMode.ONLINE:
                    InitGunEnhancementOnline(gun);
                    break;
                case PlayMode.ZOMBIE:
                    InitGunEnhancementZombie(gun);
                    break;
            }

            // Crit damage is 1.5 times the enhanced damage, rounded to an int: damage 30 gives 45.
            gun.damageCrit = Mathf.RoundToInt(gun.damage * 1.5f);

            // Reserve ammo is the data's clip count times the enhanced clip size: 3 clips of 30
            // plus an ammo bonus of 5 give 3 × 35 = 105.
            gun.ammo = weaponJson.NUMBER_AMMO_CLIP * gun.ammoPerClip;
        }


        
        // Init ammo display player
        if (!gun.aimControl.isBot && !gun.playerControl.isOtherPlayer && gun.isPrimaryWeapon)
        {
            if (gun.type != WeaponType.KNIFE)
            {
                GameController.Instance.SetTextAmmoInfo(gun.ammoPerClip, gun.ammo);
            }
            else
            {
                GameController.Instance.SetTextAmmoInfo(0, 0);
            }
        }

        // This snapshot is taken after all bonuses and the fire-rate inversion, so the initial
        // values are the final enhanced ones.
        gun.initialDamage = gun.damage;
        gun.initialAmmoPerClip = gun.ammoPerClip;
        gun.initialCrit = gun.crit;
        gun.initialFirerate = gun.fireRate;


        // Bot guns are not tracked; the weapon name is looked up with the same gunID and
        // weaponCategory used above.
        if (!gun.aimControl.isBot)
        {
            TrackingManager.TrackEvent(TrackingManager.WEAPON_USED, DataLoader.GetWeapon(gun.gunID, weaponCategory).NAME, 1);
        }
    }

    /// <summary>
    /// IDs of 10000 and up are knives, indexed into knifeList by gunID minus 10000, so 10002 reads
    /// entry 2; other IDs get their type and category from the soldier class.
    /// </summary>
    private void InitPrimaryWeaponOffline(Gun gun)
    {
        if (gun.gunID >= 10000)
        {
            gun.type = WeaponType.KNIFE;
            weaponCategory = WeaponCategory.KNIFE;
            gun.damage = DataLoader.knifeList[gun.gunID - 10000].DAMAGE;
            // Only mission mode adds the knife's damage-level bonus from the enhancement cache.
            if (GameManager.offlineMode == OfflineMode.MISSION)
            {
                int level_damage = DataCache.enhancementController.GetWeaponLevel(gun.gunID, WeaponCategory.KNIFE, EnhanceType.ENHANCE_DAMAGE);
                gun.damage += DataLoader.GetDamageByLevel(gun.gunID, level_damage, WeaponCategory.KNIFE);
            }
        }
        else
        {
            InitWeaponCategory(gun, (SoldierClass)gun.soldierInfo.ID);
        }


        // weaponJson is loaded by gunID and the category chosen above, knives included.
        weaponJson = DataLoader.GetWeapon(gun.gunID, weaponCategory);
    }

    /// <summary>
    /// Online primary: the player data comes from the human player's info or, failing that, from
    /// the bot's online info.
    /// </summary>
    private void InitPrimaryWeaponOnline(Gun gun)
    {
        PlayerInfo i = null;
        if (gun.playerControl != null)
        {
            i = gun.playerControl.info;
        }
        else if (gun.aiControl != null)
        {
            i = gun.aiControl.onlineBotInfo;
        }
        // When neither is present, the method returns without setting the gun type, weaponJson or
        // weaponCategory.
        if (i == null) return;
        int gunID = i.classData.primaryWeaponID;
        weaponJson = i.classData.primaryWeaponJson;
        // The same 10000 knife rule as offline applies, but the damage level comes straight from
        // the class data.
        if (gunID >= 10000)
        {
            gun.type = WeaponType.KNIFE;
            weaponCategory = WeaponCategory.KNIFE;
            gun.damage = DataLoader.knifeList[gunID - 10000].DAMAGE;
            gun.damage += DataLoader.GetDamageByLevel(gunID, i.classData.primaryWeaponDamageLevel, WeaponCategory.KNIFE);
        }
        else
        {
            InitWeaponCategory(gun, (SoldierClass)i.classData.classId);
            weaponJson = i.classData.primaryWeaponJson;
        }
    }

    /// <summary>
    /// Zombie primary: everything is read from the zombie player's soldier, with the same 10000
    /// knife rule.
    /// </summary>
    private void InitPrimaryWeaponZombie(Gun gun)
    {
        int gunID = gun.playerControl.zombiePlayerInfo.soldier.primaryWeaponID;
        weaponJson = gun.playerControl.zombiePlayerInfo.soldier.primaryWeaponJson;
        if (gunID >= 10000)
        {
            gun.type = WeaponType.KNIFE;
            weaponCategory = WeaponCategory.KNIFE;
            gun.damage = DataLoader.knifeList[gunID - 10000].DAMAGE;
            gun.damage += DataLoader.GetDamageByLevel(gunID, gun.playerControl.zombiePlayerInfo.soldier.primaryWeaponDamageLevel, WeaponCategory.KNIFE);
        }
        else
        {
            InitWeaponCategory(gun, gun.playerControl.zombiePlayerInfo.soldier.soldierClass);
            weaponJson = gun.playerControl.zombiePlayerInfo.soldier.primaryWeaponJson;
        }
    }

    /// <summary>
    /// A secondary weapon is always a pistol. Offline it is looked up by gunID in pistolGunList,
    /// online it comes from the bot's or the player's class data, and in zombie mode it comes from
    /// the soldier.
    /// </summary>
    private void InitSecondaryWeapon(Gun gun)
    {
        gun.type = WeaponType.PISTOL;
        weaponCategory = WeaponCategory.PISTOL;
        switch (GameManager.playMode)
        {
            case PlayMode.OFFLINE:
                weaponJson = DataLoader.pistolGunList[gun.gunID];
                break;
            case PlayMode.ONLINE:
                if (gun.aimControl.isBot)
                {
                    weaponJson = gun.aiControl.onlineBotInfo.classData.secondaryWeaponJson;
                }
                else
                {
                    weaponJson = gun.playerControl.info.classData.secondaryWeaponJson;
                }
                break;
            case PlayMode.ZOMBIE:
                weaponJson = gun.playerControl.zombiePlayerInfo.soldier.secondaryWeaponJson;
                break;
        }

        // The secondary gun's GameObject starts out inactive.
        gun.gameObject.SetActive(false);
    }

    /// <summary>
    /// Init Category by solderclass
    /// </summary>
    /// <param name="soldierClass"></param>
    private void InitWeaponCategory(Gun gun, SoldierClass soldierClass)
    {
        // Any other soldier class leaves gun.type and weaponCategory as they were.
        switch (soldierClass)
        {
            case SoldierClass.MEDIC:
                gun.type = WeaponType.GUN_MEDIC;
                weaponCategory = WeaponCategory.GUN_MEDIC;
                break;
            case SoldierClass.SNIPER:
                gun.type = WeaponType.GUN_SNIPER;
                weaponCategory = WeaponCategory.GUN_SNIPER;
                break;
            case SoldierClass.COMMANDO:
                gun.type = WeaponType.GUN_COMMANDO;
                weaponCategory = WeaponCategory.GUN_COMMANDO;
                break;
            case SoldierClass.TANK:
                gun.type = WeaponType.GUN_TANK;
                weaponCategory = WeaponCategory.GUN_TANK;
                break;
        }
    }

    /// <summary>
    /// Init Critical
    /// </summary>
    /// <param name="gun"></param>
    private void InitWeaponCrit(Gun gun)
    {
        // Offline reads crit from soldierInfo, online from the bot's or the player's class data,
        // and zombie mode from the soldier.
        switch (GameManager.playMode)
        {
            case PlayMode.OFFLINE:
                gun.crit = gun.soldierInfo.CRITICAL;
                break;
            case PlayMode.ONLINE:
                if (gun.aimControl.isBot)
                {
                    gun.crit = gun.aiControl.onlineBotInfo.classData.critical;
                }
                else
                {
                    gun.crit = gun.playerControl.info.classData.critical;
                }
                break;
            case PlayMode.ZOMBIE:
                gun.crit = gun.playerControl.zombiePlayerInfo.soldier.critical;
                break;
        }
    }

    /// <summary>
    /// Init weapon effect
    /// </summary>
    /// <param name="gun">gun</param>
    private void InitWeaponEffect(Gun gun)
    {
        // Reads weaponCategory, so it has to run after the primary or secondary init step has set
        // it.
        WeaponEffectJson weaponEffectJson = DataLoader.GetWeaponEffectByCategory(gun.gunID, weaponCategory);
        gun.typeEffect = weaponEffectJson.TYPE_EFFECT;
        gun.timeEffect = weaponEffectJson.TIME_EFFECT;
        gun.dataEffect = weaponEffectJson.DATA_EFFECT;
        gun.percentEffect = weaponEffectJson.PERCENT;
    }

    /// <summary>
    /// Initialize gun enhancement from offline mode.
    /// </summary>
    /// <param name="gun">gun</param>
    private void InitGunEnhancementOffline(Gun gun)
    {
        // Only mission mode applies enhancement levels, read from the local enhancement cache; a
        // secondary gun's levels are looked up under the PISTOL category.
        if (GameManager.offlineMode == OfflineMode.MISSION)
        {
            WeaponLevel weaponLevel;
            if (gun.isPrimaryWeapon)
            {
                weaponLevel = DataCache.enhancementController.GetWeaponLevelObject(gun.gunID, weaponCategory);
            }
            else
            {
                weaponLevel = DataCache.enhancementController.GetWeaponLevelObject(gun.gunID, WeaponCategory.PISTOL);
            }

            // Each bonus is looked up by weaponJson.ID, the stat's level and weaponCategory, then
            // added to the base stat.
            gun.damage += DataLoader.GetDamageByLevel(weaponJson.ID, weaponLevel.damage_level, weaponCategory);
            gun.accuracy += DataLoader.GetAccuracyByLevel(weaponJson.ID, weaponLevel.accuracy_level, weaponCategory);
            gun.ammoPerClip += DataLoader.GetAmmoByLevel(weaponJson.ID, weaponLevel.ammo_level, weaponCategory);
            gun.fireRate += DataLoader.GetFireRateByLevel(weaponJson.ID, weaponLevel.fire_rate_level, weaponCategory);
            // fireRate is stored as a reciprocal after the bonus: a base of 4 plus a bonus of 1
            // gives 5, stored as 0.2.
            gun.fireRate = 1f / gun.fireRate;

            // The invite-friend bonus adds 20% of the already enhanced damage, rounded: damage 47
            // gains 9 and becomes 56.
            if ((bool)ProfileManager.userProfile.inviteFriendBonus)
            {
                gun.damage += Mathf.RoundToInt(gun.damage*0.2f);
            }
        }
        else
        {
            // Other offline modes keep the base stats and only invert fireRate.
            gun.fireRate = 1f / gun.fireRate;
        }
    }

    /// <summary>
    /// Initialize gun enhancement from online mode. Also use for both player and bot in online
    /// </summary>
    /// <param name="gun">gun</param>
    private void InitGunEnhancementOnline(Gun gun)
    {
        int level_damage, level_accuracy, level_ammo_per_clip, level_fire_rate;
        PlayerInfo playerInfo = null;
        // The player data comes from the hero's info or, for bots, from the online bot info.
        if (!gun.aimControl.isBot)
        {
            playerInfo = gun.playerControl.info;
        }
        else
        {
            playerInfo = gun.aiControl.onlineBotInfo;
        }

        // Without info, no bonus is added and fireRate keeps its raw data value.
        if (playerInfo != null)
        {
            // Primary and secondary weapons have separate level sets in the class data.
            if (gun.isPrimaryWeapon)
            {
                level_damage = playerInfo.classData.primaryWeaponDamageLevel;
                level_accuracy = playerInfo.classData.primaryWeaponAccuracyLevel;
                level_ammo_per_clip = playerInfo.classData.primaryWeaponAmmoLevel;
                level_fire_rate = playerInfo.classData.primaryWeaponFireRateLevel;
            }
            else
            {
                level_damage = playerInfo.classData.secondaryWeaponDamageLevel;
                level_accuracy = playerInfo.classData.secondaryWeaponAccuracyLevel;
                level_ammo_per_clip = playerInfo.classData.secondaryWeaponAmmoLevel;
                level_fire_rate = playerInfo.classData.secondaryWeaponFireRateLevel;
            }

            gun.damage += DataLoader.GetDamageByLevel(weaponJson.ID, level_damage, weaponCategory);
            gun.accuracy += DataLoader.GetAccuracyByLevel(weaponJson.ID, level_accuracy, weaponCategory);
            gun.ammoPerClip += DataLoader.GetAmmoByLevel(weaponJson.ID, level_ammo_per_clip, weaponCategory);
            gun.fireRate += DataLoader.GetFireRateByLevel(weaponJson.ID, level_fire_rate, weaponCategory);
            gun.fireRate = 1f / gun.fireRate;
        }
    }

    /// <summary>
    /// Zombie mode always applies the soldier's levels, chosen by primary or secondary, then
    /// inverts fireRate.
    /// </summary>
    private void InitGunEnhancementZombie(Gun gun)
    {
        int level_damage, level_accuracy, level_ammo_per_clip, level_fire_rate;
        if (gun.isPrimaryWeapon)
        {
            level_damage = gun.playerControl.zombiePlayerInfo.soldier.primaryWeaponDamageLevel;
            level_accuracy = gun.playerControl.zombiePlayerInfo.soldier.primaryWeaponAccuracyLevel;
            level_ammo_per_clip = gun.playerControl.zombiePlayerInfo.soldier.primaryWeaponAmmoLevel;
            level_fire_rate = gun.playerControl.zombiePlayerInfo.soldier.primaryWeaponFireRateLevel;
        }
        else
        {
            level_damage = gun.playerControl.zombiePlayerInfo.soldier.secondaryWeaponDamageLevel;
            level_accuracy = gun.playerControl.zombiePlayerInfo.soldier.secondaryWeaponAccuracyLevel;
            level_ammo_per_clip = gun.playerControl.zombiePlayerInfo.soldier.secondaryWeaponAmmoLevel;
            level_fire_rate = gun.playerControl.zombiePlayerInfo.soldier.secondaryWeaponFireRateLevel;
        }
        gun.damage += DataLoader.GetDamageByLevel(weaponJson.ID, level_damage, weaponCategory);
        gun.accuracy += DataLoader.GetAccuracyByLevel(weaponJson.ID, level_accuracy, weaponCategory);
        gun.ammoPerClip += DataLoader.GetAmmoByLevel(weaponJson.ID, level_ammo_per_clip, weaponCategory);
        gun.fireRate += DataLoader.GetFireRateByLevel(weaponJson.ID, level_fire_rate, weaponCategory);
        gun.fireRate = 1f / gun.fireRate;
    }
}
