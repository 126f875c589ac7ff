/// <summary>
/// Kind of one item in a combo pack (COMBO_ITEM.type); 0 is a weapon.
/// </summary>
public enum ComboItem
{
    WEAPON,
    GRENADE,
    SILVER,
    CHEST
}
