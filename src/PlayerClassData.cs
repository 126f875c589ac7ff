/// <summary>
/// The soldier an online player or bot plays: its class (a SoldierClass value), stats, and both
/// weapons with their enhancement levels.
/// </summary>
public class PlayerClassData
{
    public int classId;
    public int maxHp;
    public float critical;
    public float aim;
    public int hpRegen;
    public float armor;

    public int primaryWeaponID;
    public WeaponJson primaryWeaponJson = new WeaponJson();
    public int primaryWeaponDamageLevel;
    public int primaryWeaponFireRateLevel;
    public int primaryWeaponAccuracyLevel;
    public int primaryWeaponAmmoLevel;

    public int secondaryWeaponID;
    public WeaponJson secondaryWeaponJson = new WeaponJson();
    public int secondaryWeaponDamageLevel;
    public int secondaryWeaponFireRateLevel;
    public int secondaryWeaponAccuracyLevel;
    public int secondaryWeaponAmmoLevel;
}
