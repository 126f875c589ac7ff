/// <summary>
/// The offline match the player set up on the map choice screen (or the tutorial): map, mode, the
/// number of soldiers with the player, the bots' level and the kills or rounds to win.
/// </summary>
public class ChooseMapData
{
    public static MapName MapName;
    public static GameMode ModeName = GameMode.DEATH_MATCH;
    public static int NumberPlayer = 6;
    public static BotLevel Difficulty = BotLevel.EASY;
    public static int Target = 10;
}
