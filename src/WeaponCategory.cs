/// <summary>
/// Weapon group as the server and the data number it: the four class guns in SoldierClass order,
/// then pistols and knives. The enhancement selector buttons follow this order.
/// </summary>
public enum WeaponCategory
{
    GUN_MEDIC,
    GUN_SNIPER,
    GUN_TANK,
    GUN_COMMANDO,
    PISTOL,
    KNIFE
}
