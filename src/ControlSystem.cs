/// <summary>
/// Older names of the bot control systems, as values of AIController.controlSystem. Both name a
/// bot run by this machine's AI: always so offline, and online on the AI master, which also
/// broadcasts the bot's state.
/// </summary>
public static class ControlSystem
{
    public const BotControlSystem Auto = BotControlSystem.AI_SYSTEM;
    public const BotControlSystem PLAYER = BotControlSystem.AI_SYSTEM;
}
