/// <summary>
/// Game.state as the heroes read it.
/// </summary>
public static class MatchState
{
    public const int PLAYING = GameState.PLAYING;
}
