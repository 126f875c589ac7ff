/// <summary>
/// A weapon the first purchase gives: its id and WeaponCategory.
/// </summary>
public class FIRST_TIME_PURCHASE_REWARD
{
    public int weaponId { get; set; }
    public int weaponCategory { get; set; }
}
