using System.Collections.Generic;

/// <summary>
/// A room waiting for its game to start: its ID, name, map (MapName), mode (GameMode), largest
/// number of players, host (masterId, a user id), whether the player only watches (inspector, 1),
/// and its players. The lobby lists the rooms in the same form.
/// </summary>
public class WaitingRoom
{
    public int id;
    public string name;
    public int map;
    public int mode;
    public int maxPlayer;
    public string masterId;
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
