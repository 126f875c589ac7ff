/// <summary>
/// Round states of an online game as the server numbers them (Game.state).
/// </summary>
public static class GameState
{
    public const int PLAYING = 0;
    public const int END_ROUND = 1;
    public const int GAME_OVER = 2;
    public const int RESTART_ROUND = 3;
    public const int BUYING = 4;
}
