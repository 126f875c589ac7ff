/// <summary>
/// Game.state as the bots read it: START is the playing state.
/// </summary>
public static class BattleStatus
{
    public const int START = GameState.PLAYING;
}
