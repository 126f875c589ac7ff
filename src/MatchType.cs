/// <summary>
/// Game.mode values as the bullets read them.
/// </summary>
public static class MatchType
{
    public const int DEATH_MATCH = (int)GameMode.DEATH_MATCH;
}
