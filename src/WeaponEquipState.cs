/// <summary>
/// State of a weapon in a shop row: not owned, owned, equipped.
/// </summary>
public enum WeaponEquipState
{
    NONE,
    NOT_EQUIPPED,
    EQUIPPED
}
