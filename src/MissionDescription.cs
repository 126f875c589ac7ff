/*
 * Builds the sentence that describes a sub-mission's goal, using text tables that are indexed by
 * the current language. GetDescription takes the sub-mission's requirement at the difficulty in
 * MissionData.difficulty and writes the main clause for its kind. It writes that clause through
 * Append, AppendClassKill or a direct append, and some kinds add a weapon phrase after it. It then
 * adds one phrase for each limit through AppendLimit. Weapon limits are looked up with DataLoader,
 * and a weapon that is not found adds nothing. MissionData.difficulty must be set before a call.
 */
using System.Text;

/// <summary>
/// Writes a sub-mission's goal in the current language, e.g. "Kill 10 enemies by any Gun in 60
/// seconds", from its kind and what it requires at the chosen difficulty (MissionData.difficulty).
/// </summary>
public class MissionDescription
{
    /// <summary>
    /// One shared table of texts; each field is an array with one entry per language, read by the
    /// int value of the language.
    /// </summary>
    private static readonly MissionDescData text = new MissionDescData();

    public static string GetDescription(SubMission subMission)
    {
        int lang = (int)LanguageLoad.currentLanguage;
        // requirement_list is indexed by difficulty, so it needs an entry for every difficulty up
        // to the one chosen.
        Requirement requirement = subMission.requirement_list[(int)MissionData.difficulty];
        int value = requirement.value;
        StringBuilder result = new StringBuilder();

        // A kind that no case covers leaves the main clause empty, but its limits are still
        // appended below.
        switch ((MissionType)subMission.type)
        {
            case MissionType.KILL:
                Append(result, text.kill[lang], value, text.enemySingular, text.enemePlural);
                break;
            case MissionType.DEATH:
                Append(result, text.dieBelow[lang], value, text.timeSingular, text.timePlural);
                break;
            case MissionType.HEAD_SHOT:
                Append(result, text.headShot[lang], value, text.enemySingular, text.enemePlural);
                break;
            case MissionType.KILL_BY_GUN:
                Append(result, text.kill[lang], value, text.enemySingular, text.enemePlural);
                // The weapon phrase is appended with no separator, so any spacing must be in the
                // text itself.
                result.Append(text.anyGun[lang]);
                break;
            case MissionType.KILL_BY_KNIFE:
                Append(result, text.kill[lang], value, text.enemySingular, text.enemePlural);
                result.Append(text.anyKnives[lang]);
                break;
            case MissionType.KILL_BY_GRENADE:
                Append(result, text.kill[lang], value, text.enemySingular, text.enemePlural);
                result.Append(text.byGrenade[lang]);
                break;
            case MissionType.TOTAL_DAMAGE_GUN:
                Append(result, text.deal[lang], value, text.damageSingular, text.damagePlural);
                result.Append(text.anyGun[lang]);
                break;
            case MissionType.TOTAL_DAMAGE_KNIFE:
                Append(result, text.deal[lang], value, text.damageSingular, text.damagePlural);
                result.Append(text.anyKnives[lang]);
                break;
            case MissionType.TOTAL_DAMAGE_GRENADE:
                Append(result, text.deal[lang], value, text.damageSingular, text.damagePlural);
                result.Append(text.byGrenade[lang]);
                break;
            case MissionType.TOTAL_DAMAGE:
                Append(result, text.deal[lang], value, text.damageSingular, text.damagePlural);
                break;
            case MissionType.USE_GRENADE_EXPLOSIVE:
                Append(result, text.useExplosive[lang], value, text.timeSingular, text.timePlural);
                break;
            case MissionType.USE_GRENADE_SMOKE:
                Append(result, text.useSmoke[lang], value, text.timeSingular, text.timePlural);
                break;
            case MissionType.USE_GRENADE_FLASHBANG:
                Append(result, text.useFlashbang[lang], value, text.timeSingular, text.timePlural);
                break;
            case MissionType.WIN_MATCH:
                // Winning the match has no count, so the requirement value is not shown.
                result.Append(text.winMatch[lang]);
                break;
            case MissionType.WIN_ROUND:
                Append(result, text.win[lang], value, text.roundSingular, text.roundPlural);
                break;
            case MissionType.WIN_IN_A_ROW:
                Append(result, text.win[lang], value, text.roundSingular, text.roundPlural);
                result.Append(text.inARow[lang]);
                break;
            case MissionType.HEAL_HP:
                // The hp unit is the same for every value, unlike the singular and plural units
                // used elsewhere.
                result.Append(text.heal[lang]).Append(' ').Append(value).Append(' ').Append(text.hp[lang]);
                break;
            case MissionType.KILL_MEDIC:
                AppendClassKill(result, lang, value, SoldierClass.MEDIC);
                break;
            case MissionType.KILL_COMMANDO:
                AppendClassKill(result, lang, value, SoldierClass.COMMANDO);
                break;
            case MissionType.KILL_TANK:
                AppendClassKill(result, lang, value, SoldierClass.TANK);
                break;
            case MissionType.KILL_ASSASSIN:
                // An assassin kill goal counts kills of the SNIPER class.
                AppendClassKill(result, lang, value, SoldierClass.SNIPER);
                break;
        }

        // Limits are added in list order, each after the text built so far; an empty list adds
        // nothing.
        for (int i = 0; i < requirement.limit.Count; i++)
        {
            AppendLimit(result, lang, requirement.limit[i]);
        }
        return result.ToString();
    }

    /// <summary>
    /// "verb value unit", the unit singular for 1.
    /// </summary>
    private static void Append(StringBuilder result, string verb, int value, string[] singular, string[] plural)
    {
        int lang = (int)LanguageLoad.currentLanguage;
        // The unit is singular only for exactly 1: a value of 1 gives the singular unit, while 0
        // or 10 give the plural.
        result.Append(verb).Append(' ').Append(value).Append(' ').Append(value == 1 ? singular[lang] : plural[lang]);
    }

    private static void AppendClassKill(StringBuilder result, int lang, int value, SoldierClass soldierClass)
    {
        // The class name comes from ServiceUtils, not from the language tables, and is never made
        // plural.
        result.Append(text.kill[lang]).Append(' ').Append(value).Append(' ').Append(ServiceUtils.GetSoldierClassName(soldierClass));
    }

    private static void AppendLimit(StringBuilder result, int lang, Limit limit)
    {
        switch ((MissionLimit)limit.limit_type)
        {
            case MissionLimit.TIME:
                // No space is added before this phrase, unlike the other limits. A limit_value of
                // 60 picks secondPlural and 1 picks secondSingular.
                result.Append(text.inTime[lang]).Append(' ').Append(limit.limit_value).Append(' ')
                    .Append(limit.limit_value == 1 ? text.secondSingular[lang] : text.secondPlural[lang]);
                break;
            case MissionLimit.SOLDIER_CLASS:
                // Here limit_value holds a SoldierClass value rather than a count.
                result.Append(' ').Append(text.bySomthing[lang]).Append(' ').Append(ServiceUtils.GetSoldierClassName((SoldierClass)limit.limit_value));
                break;
            case MissionLimit.GUN:
                // A gun id is searched for in each class category, while pistols and knives each
                // have one category.
                AppendWeapon(result, lang, GetGun(limit.limit_value));
                break;
            case MissionLimit.PISTOL:
                AppendWeapon(result, lang, DataLoader.GetWeapon(limit.limit_value, WeaponCategory.PISTOL));
                break;
            case MissionLimit.SWORD:
                AppendWeapon(result, lang, DataLoader.GetWeapon(limit.limit_value, WeaponCategory.KNIFE));
                break;
        }
    }

    private static void AppendWeapon(StringBuilder result, int lang, WeaponJson weapon)
    {
        // An id that matches no weapon adds nothing, so that limit leaves no trace in the
        // sentence.
        if (weapon != null)
        {
            result.Append(' ').Append(text.bySomthing[lang]).Append(' ').Append(weapon.NAME);
        }
    }

    /// <summary>
    /// A gun limit names a class gun, looked for in the four class categories.
    /// </summary>
    private static WeaponJson GetGun(int weaponID)
    {
        // The order matters: the first category holding the id wins, so an id found in several
        // categories names the medic gun first.
        WeaponCategory[] gunCategories = { WeaponCategory.GUN_MEDIC, WeaponCategory.GUN_SNIPER, WeaponCategory.GUN_TANK, WeaponCategory.GUN_COMMANDO };
        for (int i = 0; i < gunCategories.Length; i++)
        {
            WeaponJson weapon = DataLoader.GetWeapon(weaponID, gunCategories[i]);
            if (weapon != null)
            {
                return weapon;
            }
        }
        // No category has this id.
        return null;
    }
}
