/// <summary>
/// The stat an enhancement raises. EnhancementTab indexes its tabs in this order.
/// </summary>
public enum EnhanceType
{
    ENHANCE_DAMAGE,
    ENHANCE_FIRE_RATE,
    ENHANCE_ACCURACY,
    ENHANCE_AMMO
}
