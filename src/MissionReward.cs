/// <summary>
/// One reward of a sub-mission: its kind (RewardType), amount, and meta (the ExpCard of an EXP
/// card).
/// </summary>
public class MissionReward
{
    public int type { get; set; }
    public int number { get; set; }
    public int meta { get; set; }
}
