using System.Collections.Generic;

/// <summary>
/// A room waiting for its game to start: its name, mode (GameMode), whether the player only
/// watches (inspector, 1), and its players.
/// </summary>
public class WaitingRoom
{
    public string name;
    public int mode;
    public int inspector;
    public List<WaitingPlayer> playerList = new List<WaitingPlayer>();

    /// <summary>
    /// The player with this user id, or null.
    /// </summary>
    public WaitingPlayer GetUserById(string userId)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].userId == userId)
            {
                return playerList[i];
            }
        }
        return null;
    }
}
