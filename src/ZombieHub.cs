/*
 * Connects the SignalR hub to ZombieHubController in both directions. The constructor registers
 * one handler per server message name, and each handler reads its arguments by position through
 * IntArg or StringArg before calling the controller method of the same name. Every outgoing
 * request except JoinGame and LeaveGame passes gameName first, so JoinGame must run before the
 * others can reach the right game. Packed payloads come from the controller, or from
 * playerCompactor for this client's own player.
 */
using System;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using Newtonsoft.Json;

/// <summary>
/// Client side of the zombie-mode hub. Requests name the joined game; server messages arrive
/// under the names of the ZombieHubController handlers ("OnSyncGameState", ...), which keep the
/// client copy of the zombie game and raise the EventManager actions.
/// </summary>
public class ZombieHub : Hub
{
    /// <summary>
    /// Every handler registered in the constructor forwards to this one instance, so the client
    /// copy of the game lives as long as the hub.
    /// </summary>
    public ZombieHubController controller = new ZombieHubController();

    /// <summary>
    /// The zombie game joined last; the requests after JoinGame are about it.
    /// </summary>
    public string gameName = string.Empty;

    /// <summary>
    /// Reused on each SendZombiePlayerInfo call; GetBriefDataToSend clears it first, so bits from
    /// the previous send do not carry over.
    /// </summary>
    DataCompactor playerCompactor = new DataCompactor();

    public ZombieHub(string name) : base(name)
    {
        // Arguments are read by index, so their order must match the order in the server's call;
        // here the first two arguments are both read as ints.
        On("OnSyncGameState", (hub, msg) => controller.OnSyncGameState(IntArg(msg, 0), IntArg(msg, 1)));
        On("OnSyncWallHP", (hub, msg) => controller.OnSyncWallHP(IntArg(msg, 0)));
        On("OnOtherPlayerJoinGame", (hub, msg) => controller.OnOtherPlayerJoinGame(IntArg(msg, 0), StringArg(msg, 1)));
        On("OnOtherPlayerLeaveGame", (hub, msg) => controller.OnOtherPlayerLeaveGame(IntArg(msg, 0)));
        On("OnReceiveFullPlayerData", (hub, msg) => controller.OnReceiveFullPlayerData(StringArg(msg, 0)));
        On("OnReceiveBriefPlayerData", (hub, msg) => controller.OnReceiveBriefPlayerData(StringArg(msg, 0)));
        On("OnReceiveAFKPlayerList", (hub, msg) => controller.OnReceiveAFKPlayerList(StringArg(msg, 0)));
        // The debuff list arrives as an id and a string, and the string is forwarded to the
        // controller without being parsed here.
        On("OnSyncPlayerDebuffStatusList", (hub, msg) => controller.OnSyncPlayerDebuffStatusList(IntArg(msg, 0), StringArg(msg, 1)));
        On("OnPlayerSelfKill", (hub, msg) => controller.OnPlayerSelfKill(IntArg(msg, 0)));
        On("OnPlayerRevived", (hub, msg) => controller.OnPlayerRevived(StringArg(msg, 0)));
        On("OnPickItem", (hub, msg) => controller.OnPickItem(StringArg(msg, 0)));
        On("OnItemAdded", (hub, msg) => controller.OnItemAdded(StringArg(msg, 0)));
        On("OnItemRemoved", (hub, msg) => controller.OnItemRemoved(StringArg(msg, 0)));
        On("OnItemExpired", (hub, msg) => controller.OnItemExpired(StringArg(msg, 0)));
        On("OnBuyAmmo", (hub, msg) => controller.OnBuyAmmo(StringArg(msg, 0)));
        On("OnBuyRespawn", (hub, msg) => controller.OnBuyRespawn(StringArg(msg, 0)));
        On("OnGetZombieData", (hub, msg) => controller.OnGetZombieData(StringArg(msg, 0)));
        On("OnGetZombieTime", (hub, msg) => controller.OnGetZombieTime(StringArg(msg, 0)));
        On("OnNewWave", (hub, msg) => controller.OnNewWave(IntArg(msg, 0)));
        On("OnReceiveZombieSpawned", (hub, msg) => controller.OnReceiveZombieSpawned(StringArg(msg, 0)));
        On("OnReceiveZombieBrief", (hub, msg) => controller.OnReceiveZombieBrief(StringArg(msg, 0)));
        On("OnReceiveZombieDead", (hub, msg) => controller.OnReceiveZombieDead(StringArg(msg, 0)));
        On("OnReceiveZombieSelfKill", (hub, msg) => controller.OnReceiveZombieSelfKill(StringArg(msg, 0)));
        On("OnReceiveZombieAttackPlayer", (hub, msg) => controller.OnReceiveZombieAttackPlayer(IntArg(msg, 0), IntArg(msg, 1)));
        On("OnSyncZombieDebuffStatusList", (hub, msg) => controller.OnSyncZombieDebuffStatusList(IntArg(msg, 0), StringArg(msg, 1)));
        On("OnGetMiddleGameResult", (hub, msg) => controller.OnGetMiddleGameResult(StringArg(msg, 0)));
        On("OnGetEndGameResult", (hub, msg) => controller.OnGetEndGameResult(StringArg(msg, 0)));
        On("OnSyncMoney", (hub, msg) => controller.OnSyncMoney(IntArg(msg, 0), IntArg(msg, 1)));
    }

    #region Game

    /// <summary>
    /// The server answers with OnReceiveFullPlayerData.
    /// </summary>
    public void JoinGame(string roomName, WaitingPlayer waitingPlayer)
    {
        // gameName is set before the call, so later requests name this room even before the server
        // answers; a second JoinGame replaces it.
        gameName = roomName;
        // Newtonsoft serializes waitingPlayer, so the server receives JSON text rather than an
        // object.
        Call("JoinGame", roomName, JsonConvert.SerializeObject(waitingPlayer));
    }

    public void LeaveGame(string roomName)
    {
        // This uses the roomName argument and leaves gameName unchanged, so requests sent after
        // leaving still name the old room.
        Call("LeaveGame", roomName);
    }

    /// <summary>
    /// Sent once the scene has created the players and zombies it was given.
    /// </summary>
    public void ReadyGame()
    {
        Call("ReadyGame", gameName);
    }

    /// <summary>
    /// This client's own player: position, controls and state, packed.
    /// </summary>
    public void SendZombiePlayerInfo()
    {
        // If GameManager has no zombiePlayerInfo yet, nothing is sent and no error is raised.
        if (GameManager.Instance.zombiePlayerInfo != null)
        {
            // The server method is named "SendPlayerInfo", which differs from this C# method's
            // name.
            Call("SendPlayerInfo", gameName, GameManager.Instance.zombiePlayerInfo.GetBriefDataToSend(playerCompactor));
        }
    }

    public void SyncPlayerDebuffStatusList(int playerID, string debuffData)
    {
        Call("SyncPlayerDebuffStatusList", gameName, playerID, debuffData);
    }

    public void SendPlayerSelfKill(int playerID)
    {
        // The server method is named "PlayerSelfKill", without the "Send" prefix.
        Call("PlayerSelfKill", gameName, playerID);
    }

    public void PickItem(int itemID)
    {
        Call("PickItem", gameName, itemID);
    }

    public void BuyAmmo()
    {
        Call("BuyAmmo", gameName);
    }

    public void BuyRespawn()
    {
        Call("BuyRespawn", gameName);
    }

    #endregion

    #region Zombies (sent by the AI master)

    /// <summary>
    /// Every zombie's position, action and hit points, packed.
    /// </summary>
    public void SendZombieList()
    {
        // The controller packs all of its zombies into a single string, so the server receives the
        // whole list in one call.
        Call("SendZombieList", gameName, controller.GetZombieClientData());
    }

    /// <summary>
    /// The zombie's hit points after this client's hit, with the weapon (-1 for a status effect)
    /// and the body part hit.
    /// </summary>
    public void SendPlayerAttackZombie(ZombieEnemy zombie, int weaponType, BodyPart bodyPart)
    {
        // bodyPart is cast to int, so the server gets the enum's number; the hit points are packed
        // by the controller.
        Call("PlayerAttackZombie", gameName, controller.GetZombieHpData(zombie), weaponType, (int)bodyPart);
    }

    public void SendZombieAttackWall(ZombieEnemy zombie)
    {
        // Only the zombie's id is sent; none of its other state goes with it.
        Call("ZombieAttackWall", gameName, zombie.id);
    }

    public void SendZombieAttackPlayer(ZombieEnemy zombie, int playerID)
    {
        Call("ZombieAttackPlayer", gameName, zombie.id, playerID);
    }

    public void SendZombieSelfKill(ZombieEnemy zombie)
    {
        Call("ZombieSelfKill", gameName, zombie.id);
    }

    public void SyncZombieDebuffStatusList(int zombieID, string debuffData)
    {
        Call("SyncZombieDebuffStatusList", gameName, zombieID, debuffData);
    }

    #endregion

    #region Wall repair and revive

    public void StartRepairWall()
    {
        // The hub keeps no repair state and sends Start, Continue and End in whatever order they
        // are called.
        Call("StartRepairWall", gameName);
    }

    public void ContinueRepairWall()
    {
        Call("ContinueRepairWall", gameName);
    }

    public void EndRepairWall()
    {
        Call("EndRepairWall", gameName);
    }

    public void StartRevivePlayer(int playerID)
    {
        // Like the repair calls, the revive calls keep no state here, and each one names the
        // player being revived.
        Call("StartRevivePlayer", gameName, playerID);
    }

    public void ContinueRevivePlayer(int playerID)
    {
        Call("ContinueRevivePlayer", gameName, playerID);
    }

    public void EndRevivePlayer(int playerID)
    {
        Call("EndRevivePlayer", gameName, playerID);
    }

    #endregion

    static int IntArg(MethodCallMessage msg, int index)
    {
        // Convert.ToInt32 accepts any convertible argument type. For example, a JSON number 3 that
        // arrives as a long gives 3, and a string "12" gives 12. An index past the end of the
        // arguments throws.
        return Convert.ToInt32(msg.Arguments[index]);
    }

    static string StringArg(MethodCallMessage msg, int index)
    {
        object argument = msg.Arguments[index];
        // A null argument stays null instead of becoming an empty string; any other value goes
        // through ToString, so the number 5 becomes "5".
        return argument == null ? null : argument.ToString();
    }
}
