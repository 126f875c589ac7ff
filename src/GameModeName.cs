/// <summary>
/// Mode names as the offline bots compare them with ChooseMapData.ModeName.
/// </summary>
public static class GameModeName
{
    public const GameMode DEATH_MATCH = GameMode.DEATH_MATCH;
}
