/*
 * Routes a player's game calls by the mode of RoomHub.cachedWaitingRoom: ZOMBIE_APOCALYPSE rooms
 * go to zombieHub, all other modes to gameHub.
 */
using UnityEngine;

public class GameHubSplitter
{
    public GameHubSplitter()
    {
    }

    public static void JoinGame()
    {
        // JoinGame and SendClientInfo read cachedWaitingRoom without a null check, so a cached
        // room must already exist.
        WaitingPlayer player = RoomHub.cachedWaitingRoom.GetUserById(GameManager.Instance.signalR.dataCache.PLAYER.user_id);
        if (RoomHub.cachedWaitingRoom.mode != (int)GameMode.ZOMBIE_APOCALYPSE)
        {
            GameManager.Instance.signalR.gameHub.JoinGame(RoomHub.cachedWaitingRoom.name, player);
        }
        else
        {
            GameManager.Instance.signalR.zombieHub.JoinGame(RoomHub.cachedWaitingRoom.name, player);
        }
    }

    public static void LeaveGame()
    {
        if (GameManager.Instance.playerInfo != null)
        {
            // The gameHub leave is sent whenever playerInfo exists, so a zombie room gets this
            // call as well as the zombieHub one below.
            GameManager.Instance.signalR.gameHub.LeaveGame(GameManager.Instance.playerInfo.joinedGameName,
                GameManager.Instance.playerInfo.inGameId);
        }

        if (RoomHub.cachedWaitingRoom != null &&
            RoomHub.cachedWaitingRoom.mode == (int) GameMode.ZOMBIE_APOCALYPSE)
        {
            GameManager.Instance.signalR.zombieHub.LeaveGame(RoomHub.cachedWaitingRoom.name);
        }
    }

    public static void SendClientInfo()
    {
        if (RoomHub.cachedWaitingRoom.mode != (int) GameMode.ZOMBIE_APOCALYPSE)
        {
            GameManager.Instance.signalR.gameHub.SendClientInfo();
        }
        else
        {
            GameManager.Instance.signalR.zombieHub.SendZombiePlayerInfo();
        }
    }
}
