/// <summary>
/// Kind of weapon that deals damage; the guns, pistol and knife share WeaponCategory's numbers.
/// </summary>
public enum WeaponType
{
    GUN_MEDIC,
    GUN_SNIPER,
    GUN_TANK,
    GUN_COMMANDO,
    PISTOL,
    KNIFE,
    GRENADE
}
