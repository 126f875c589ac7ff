/// <summary>
/// Reward panel state: NOT_PURCHASED, PURCHASED or CLAIMED, numbered 0 to 2.
/// </summary>
public enum FistTimeRewardPanelState
{
    NOT_PURCHASED,
    PURCHASED,
    CLAIMED
}
