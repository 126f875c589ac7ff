/// <summary>
/// Fixed rules of the online battles.
/// </summary>
public class GameData
{
    /// <summary>
    /// Time from planting the C4 to its explosion, in milliseconds like the game's c4Boom.waitingTime.
    /// </summary>
    public const float C4_TIME = 40000f;

    /// <summary>
    /// Seconds it takes to plant, or to defuse, the C4.
    /// </summary>
    public const float C4_PLANTING_TIME = 3f;

    /// <summary>
    /// Number of close warnings from the server after which the game is closed.
    /// </summary>
    public const int FORCED_CLOSE_COUNT = 3;
}
