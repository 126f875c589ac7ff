/// <summary>
/// State of a zombie game as the server numbers it.
/// </summary>
public enum ZombieGameState
{
    INIT,
    WAIT_PLAYER_SPAWN,
    PLAYING,
    PREPARING_FOR_NEW_WAVE,
    GAME_OVER
}
