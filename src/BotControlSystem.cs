/// <summary>
/// Who drives a bot or zombie: the AI on this machine, or the state that arrives from the network.
/// </summary>
public enum BotControlSystem
{
    AI_SYSTEM,
    NETWORK_SYSTEM
}
