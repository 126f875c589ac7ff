/// <summary>
/// Kind of grenade (SOLDIER.equipped_grenade); 0 is none equipped.
/// </summary>
public enum GrenadeType
{
    NONE,
    EXPLOSIVE,
    FLASH_BANG,
    SMOKE,
    NOTHING = NONE
}
