/*
 * Each method switches on the SoldierClass to pick one of four per-class fields of the SOLDIER
 * record held in GameManager's signalR data cache, fetched afresh through the Soldier property on
 * every call, so reads and writes both act on that shared cached object. Levels are never stored:
 * GetSoldierLevel reads the class's EXP and divides it by EXP_PER_LEVEL. A class value outside the
 * four cases reads as 0, and a write for it changes nothing. Weapon choices and added EXP change
 * only the cache; no method here contacts the server.
 */
using UnityEngine;

/// <summary>
/// Reads and updates the per-class soldier record (SOLDIER): experience, level and the equipped
/// weapons. A level takes EXP_PER_LEVEL experience, so 2500 EXP is level 2, halfway to level 3.
/// </summary>
public class SoldierDataController
{
    /// <summary>
    /// Every level costs the same amount of experience, so the level and the progress within it
    /// come from one division and one remainder.
    /// </summary>
    public const int EXP_PER_LEVEL = 1000;

    SOLDIER Soldier
    {
        // Read on each access rather than kept in a field, so the methods act on whatever SOLDIER
        // object the cache holds at the time.
        get { return GameManager.Instance.signalR.dataCache.SOLDIER; }
    }

    public int GetSoldierEXP(SoldierClass soldierClass)
    {
        SOLDIER soldier = Soldier;
        switch (soldierClass)
        {
            case SoldierClass.MEDIC:
                return soldier.medic_exp;
            case SoldierClass.SNIPER:
                // SNIPER is kept in the assassin fields and TANK in the tanker fields; every
                // switch below uses the same mapping.
                return soldier.assassin_exp;
            case SoldierClass.TANK:
                return soldier.tanker_exp;
            case SoldierClass.COMMANDO:
                return soldier.commando_exp;
        }
        // Reached only for a value outside the four classes, which then counts as 0 EXP and so
        // level 0.
        return 0;
    }

    public int GetSoldierLevel(SoldierClass soldierClass)
    {
        return GetLevelByExp(GetSoldierEXP(soldierClass));
    }

    public int GetLevelByExp(int exp)
    {
        // Negative EXP counts as 0, and integer division rounds down, e.g. 2500 / 1000 = 2 and 999
        // / 1000 = 0.
        return Mathf.Max(0, exp) / EXP_PER_LEVEL;
    }

    /// <summary>
    /// EXP gained since the current level was reached.
    /// </summary>
    public int GetEXPProgressForLevelUp(int exp)
    {
        // The remainder within the current level, e.g. 2500 % 1000 = 500; a negative EXP gives 0.
        return Mathf.Max(0, exp) % EXP_PER_LEVEL;
    }

    /// <summary>
    /// EXP needed to go from this level to the next.
    /// </summary>
    public int GetEXPRequiredForLevelUp(int level)
    {
        return EXP_PER_LEVEL;
    }

    /// <summary>
    /// The highest EXP among the player's four soldiers, which sets the player's level.
    /// </summary>
    public int FindMaxEXPOfCurrentPlayer()
    {
        int maxExp = 0;
        // Casts 0 to 3 to SoldierClass, which covers the enum's four members in declaration order.
        for (int i = 0; i < 4; i++)
        {
            maxExp = Mathf.Max(maxExp, GetSoldierEXP((SoldierClass)i));
        }
        return maxExp;
    }

    /// <summary>
    /// Adds EXP the server has granted to the cached record.
    /// </summary>
    public void AddEXPToSoldier(SoldierClass soldierClass, int exp)
    {
        SOLDIER soldier = Soldier;
        switch (soldierClass)
        {
            case SoldierClass.MEDIC:
                // The amount is added as given, so a negative value lowers the stored EXP.
                soldier.medic_exp += exp;
                break;
            case SoldierClass.SNIPER:
                soldier.assassin_exp += exp;
                break;
            case SoldierClass.TANK:
                soldier.tanker_exp += exp;
                break;
            case SoldierClass.COMMANDO:
                soldier.commando_exp += exp;
                break;
        }
    }

    public int GetPrimaryWeaponID(SoldierClass soldierClass)
    {
        SOLDIER soldier = Soldier;
        switch (soldierClass)
        {
            case SoldierClass.MEDIC:
                return soldier.medic_primary;
            case SoldierClass.SNIPER:
                return soldier.assassin_primary;
            case SoldierClass.TANK:
                return soldier.tanker_primary;
            case SoldierClass.COMMANDO:
                return soldier.commando_primary;
        }
        return 0;
    }

    public int GetSecondaryWeaponID(SoldierClass soldierClass)
    {
        SOLDIER soldier = Soldier;
        switch (soldierClass)
        {
            case SoldierClass.MEDIC:
                return soldier.medic_secondary;
            case SoldierClass.SNIPER:
                return soldier.assassin_secondary;
            case SoldierClass.TANK:
                return soldier.tanker_secondary;
            case SoldierClass.COMMANDO:
                return soldier.commando_secondary;
        }
        return 0;
    }

    /// <summary>
    /// Changes only the cached field; the class's other weapon slot is left as it is.
    /// </summary>
    public void SetPrimaryWeaponID(SoldierClass soldierClass, int weaponID)
    {
        SOLDIER soldier = Soldier;
        switch (soldierClass)
        {
            case SoldierClass.MEDIC:
                soldier.medic_primary = weaponID;
                break;
            case SoldierClass.SNIPER:
                soldier.assassin_primary = weaponID;
                break;
            case SoldierClass.TANK:
                soldier.tanker_primary = weaponID;
                break;
            case SoldierClass.COMMANDO:
                soldier.commando_primary = weaponID;
                break;
        }
    }

    public void SetSecondaryWeaponID(SoldierClass soldierClass, int weaponID)
    {
        SOLDIER soldier = Soldier;
        switch (soldierClass)
        {
            case SoldierClass.MEDIC:
                soldier.medic_secondary = weaponID;
                break;
            case SoldierClass.SNIPER:
                soldier.assassin_secondary = weaponID;
                break;
            case SoldierClass.TANK:
                soldier.tanker_secondary = weaponID;
                break;
            case SoldierClass.COMMANDO:
                soldier.commando_secondary = weaponID;
                break;
        }
    }
}
