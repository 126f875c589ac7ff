/// <summary>
/// One item of a reward mail's data (a JSON array of them): the RewardType as its number, how
/// many, and for an EXP card its ExpCard size.
/// </summary>
public class ChestRewardItem
{
    public int type;
    public int number;
    public int meta;
}
