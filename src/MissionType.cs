/// <summary>
/// Goal of a sub-mission (MissionDataRow.type).
/// </summary>
public enum MissionType
{
    /// <summary>
    /// The values are implicit and count up from 0 in the order written, so KILL is 0 and
    /// KILL_ASSASSIN is 20.
    /// </summary>
    KILL,
    DEATH,
    HEAD_SHOT,
    KILL_BY_GUN,
    KILL_BY_KNIFE,
    KILL_BY_GRENADE,
    TOTAL_DAMAGE_GUN,
    TOTAL_DAMAGE_KNIFE,
    TOTAL_DAMAGE_GRENADE,
    USE_GRENADE_EXPLOSIVE,
    USE_GRENADE_SMOKE,
    USE_GRENADE_FLASHBANG,
    WIN_MATCH,
    WIN_ROUND,
    WIN_IN_A_ROW,
    HEAL_HP,
    TOTAL_DAMAGE,
    KILL_MEDIC,
    KILL_COMMANDO,
    KILL_TANK,
    KILL_ASSASSIN
}
