/// <summary>
/// A weapon as an event or the inventory hands it out: id, group, and the soldier class that
/// owns it.
/// </summary>
public class InventoryItem
{
    public int weaponID;
    public WeaponCategory weaponCategory;
    public SoldierClass ownerSoldierClass;
}
