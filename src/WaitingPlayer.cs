/// <summary>
/// A player in a waiting room, as the room lists it and as JoinGame hands it to the game server.
/// </summary>
public class WaitingPlayer
{
    public string userId;
    public string name;
    public int teamId;
    public int classId;
}
