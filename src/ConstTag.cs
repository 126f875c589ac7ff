/// <summary>
/// Object tags given to bots: BOT for an enemy bot, FRIEND for a bot on the player's team.
/// </summary>
public static class ConstTag
{
    public const string BOT = "Bot";
    public const string FRIEND = "Friend";
}
