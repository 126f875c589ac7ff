/// <summary>
/// What watching a rewarded video gives.
/// </summary>
public enum ViewAdsReward
{
    DOUBLE_REWARD,
    TRY_FREE_GUN,
    GOLD,
    SILVER,
    GRENADE,
    SPIN,
    ENERGY
}
