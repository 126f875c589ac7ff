/// <summary>
/// What the game server tells of each player of a game in SyncBotInfo: whether it is a bot, and
/// whether it is the client that runs the bots (the AI master).
/// </summary>
public class BotInfo
{
    public bool isBot;
    public bool isAIMaster;
}
