/// <summary>
/// Offline bots' difficulty, kept in ChooseMapData.Difficulty; the level buttons pass its number.
/// </summary>
public enum BotLevel
{
    EASY,
    MEDIUM,
    HARD,
    TUTORIAL
}
