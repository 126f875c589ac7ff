/// <summary>
/// Reward item state: NORMAL, SCALING_UP, SCALED_UP or SCALING_DOWN, numbered 0 to 3.
/// </summary>
public enum FirstTimePurchaseRewardItemState
{
    NORMAL,
    SCALING_UP,
    SCALED_UP,
    SCALING_DOWN
}
