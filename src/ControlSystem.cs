/// <summary>
/// Older names of the bot control systems, as values of AIController.controlSystem. PLAYER names a
/// bot run by this machine's AI (online, the AI master's, which also broadcasts the bot's state).
/// Auto names a bot driven from the network: Gun tests it only offline, where every bot is run by
/// this machine's AI and has no online info to mark its firing in.
/// </summary>
public static class ControlSystem
{
    public const BotControlSystem Auto = BotControlSystem.NETWORK_SYSTEM;
    public const BotControlSystem PLAYER = BotControlSystem.AI_SYSTEM;
}
