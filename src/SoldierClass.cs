/// <summary>
/// Soldier class. The value indexes DataLoader.soldierData and is what the server stores
/// (PLAYER.selected_class), in the order of the SOLDIER fields.
/// </summary>
public enum SoldierClass
{
    MEDIC,
    SNIPER,
    TANK,
    COMMANDO
}
