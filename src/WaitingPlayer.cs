/// <summary>
/// A player in a waiting room, as the room lists it and as JoinGame hands it to the game server;
/// the host kicks a player by user id and connection id.
/// </summary>
public class WaitingPlayer
{
    public string userId;
    public string connectionId;
    public string name;
    public int teamId;
    public int classId;
    public bool isReady;
}
