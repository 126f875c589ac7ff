/// <summary>
/// The player's match results as the server keeps them (GetGameResultData).
/// </summary>
public class GAME_RESULT
{
}
