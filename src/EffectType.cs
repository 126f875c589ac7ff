/// <summary>
/// Weapon effect (WeaponEffectJson.TYPE_EFFECT) and debuff kind. Starts at 1, so 0 names no effect.
/// </summary>
public enum EffectType
{
    SLOW = 1,
    STUN = 2,
    ARMOR_BREAK = 3,
    POISON = 4,
    BURN = 5,
    CRITICAL = 6
}
