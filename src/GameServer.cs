/// <summary>
/// Which game server the client connects to.
/// </summary>
public enum GameServer
{
}
