/// <summary>
/// Older name of the match modes; DIEU_SINH is the death match.
/// </summary>
public enum TeamMode
{
    DIEU_SINH = (int)GameMode.DEATH_MATCH
}
