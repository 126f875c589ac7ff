/// <summary>
/// The numeric order indexes ZombiePrefabSO.zombies and the ZombieSoundManager clip arrays, so
/// reordering these values mismatches those arrays.
/// </summary>
public enum ZombieType
{
    MAN_1,
    MAN_2,
    BABY,
    BIG_BOY,
    HOUND_1,
    HOUND_2
}
