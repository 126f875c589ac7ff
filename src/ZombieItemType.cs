/// <summary>
/// Values follow declaration order: GOLD is 0, AMMO_BOX 1, MED_KIT 2.
/// </summary>
public enum ZombieItemType
{
    GOLD,
    AMMO_BOX,
    MED_KIT
}
