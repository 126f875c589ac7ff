/// <summary>
/// Size of an EXP card reward (the reward's meta value).
/// </summary>
public enum ExpCard
{
    SMALL
}
