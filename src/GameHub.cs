/*
 * Client side of a SignalR hub for a running match. The constructor binds each server message name
 * to a handler, and the public methods send the player's actions to the server by name through
 * Call. Incoming handlers parse the message arguments, write shared state on GameManager (the
 * current game, its update copy, the local player, latency) and announce the result through
 * EventManager. While ServiceData.isLoading is set, most handlers put an ActionType with a string
 * payload on GameManager.pendingEventQueue instead of firing the event. The full game from
 * JoinGameResult or GetGameInfoResult must arrive before the brief "U" updates can be applied.
 */
using System.Collections.Generic;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using Newtonsoft.Json;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GameHub : Hub
{
    /// <summary>
    /// Bots keyed by an int id. Each SyncBotInfo or SyncBotInfoInGame message replaces the whole
    /// dictionary, and a message that fails to parse leaves the previous dictionary in place.
    /// </summary>
    public Dictionary<int, BotInfo> botInfoList = new Dictionary<int, BotInfo>();

    public GameHub(string name)
        : base(name)
    {
        // Each registration maps the exact message name the server sends to a handler with the
        // (hub, message) signature.
        On("JoinGameResult", JoinGameResult);
        On("NewPlayerJoined", NewPlayerJoined);
        On("NewBotJoined", NewBotJoined);
        On("GetGameInfoResult", GetGameInfoResult);
        On("SyncBotInfo", SyncBotInfo);
        On("SyncBotInfoInGame", SyncBotInfoInGame);
        // The single-letter "U" carries the brief state snapshots that UpdateGameInfo applies.
        On("U", UpdateGameInfo);
        On("RejectPlayerLogin", RejectPlayerLogin);
        On("Respawn", RespawnResult);
        On("Pong", Pong);
        On("KickAfkPlayer", KickAfkPlayer);
        On("KickByNewLoggedPlayer", KickByNewLoggedPlayer);
        On("PickArtifactResult", PickArtifactResult);
        On("ShowArtifact", ShowArtifact);
        On("MoveFlag", MoveFlag);
        // The bomb's moves come back under the names the client sends them with; each carries its
        // player id or, for a plant or an explosion, its side.
        On("PickUpc4", (hub, msg) => EventManager.Instance.Invoke(ActionType.PickUpc4, msg.Arguments[0]));
        On("DropC4", (hub, msg) => EventManager.Instance.Invoke(ActionType.DropC4, msg.Arguments[0]));
        On("PlantC4", (hub, msg) => EventManager.Instance.Invoke(ActionType.PlantC4, msg.Arguments[0]));
        On("DefuseC4", (hub, msg) => EventManager.Instance.Invoke(ActionType.DefuseC4, msg.Arguments[0]));
        On("ExplodeC4", (hub, msg) => EventManager.Instance.Invoke(ActionType.ExplodeC4, msg.Arguments[0]));
        On("StartNewRound", StartNewRound);
        On("StartGame", StartGame);
        On("OnSyncDebuffStatusList", OnSyncDebuffStatusList);
    }

    public void SendClientInfo()
    {
        // Nothing is sent when the serialized player is null or empty, so the server never gets a
        // blank "S" call.
        string json = GameManager.Instance.playerInfo.SerializeInGame();
        if (!string.IsNullOrEmpty(json))
        {
            Call("S", json);
        }
    }

    public void SendBotInfo(List<string> botInfoList)
    {
        // The parameter, not the botInfoList field, is sent. An empty list makes no call;
        // otherwise the list goes as one JSON array string with the current game's name under "B".
        if (botInfoList.Count > 0)
        {
            string botData = JsonConvert.SerializeObject(botInfoList);
            Call("B", GameManager.Instance.curJoinedGame.name, botData);
        }
    }

    public void NotifyAIMasterLive()
    {
        // Reads curJoinedGame.name, so a game must already be joined.
        Call("AIMasterLive", GameManager.Instance.curJoinedGame.name);
    }

    public void JoinGame(string gameName, WaitingPlayer waitingPlayer)
    {
        // Server method names come from the ActionType member names, so renaming an enum member
        // changes which server method is called.
        Call(ActionType.JoinGame.ToString(), gameName, JsonConvert.SerializeObject(waitingPlayer));
    }

    public void LeaveGame(string gameName, int inGameId)
    {
        Call(ActionType.LeaveGame.ToString(), gameName, inGameId.ToString());
    }

    public void ReadyForNewRound(string gameName, string inGameId)
    {
        Call(ActionType.ReadyForNewRound.ToString(), gameName, inGameId);
    }

    public void ReadyForGame(string gameName, string inGameId)
    {
        Call(ActionType.ReadyForGame.ToString(), gameName, inGameId);
    }

    public void PlantC4(string gameName, int boomSide, string inGameId)
    {
        // boomSide goes as an int, unlike the ids and numbers in the other calls here, which are
        // sent as strings.
        Call(ActionType.PlantC4.ToString(), gameName, boomSide, inGameId);
    }

    public void DefuseC4(string gameName, string inGameId)
    {
        Call(ActionType.DefuseC4.ToString(), gameName, inGameId);
    }

    public void DropC4(string gameName, Position2D dropPosition, string inGameId)
    {
        Call(ActionType.DropC4.ToString(), gameName, JsonConvert.SerializeObject(dropPosition), inGameId);
    }

    public void PickUpC4(string gameName, string inGameId)
    {
        // ActionType.PickUpc4 keeps the lower-case c, matching the "PickUpc4" name registered for
        // the server's reply.
        Call(ActionType.PickUpc4.ToString(), gameName, inGameId);
    }

    public void Ping(string gameName, string inGameId)
    {
        // Arguments go as send time, id, then game name, an order unlike the other calls. The
        // server echoes the time back in Pong, where the round trip is measured.
        Call(ActionType.Ping.ToString(), TimeUtils.GetCurrentTimeInMilisecond().ToString(), inGameId, gameName);
    }

    public void PickArtifact(string gameName, int positionId, int inGameId)
    {
        Call(ActionType.PickArtifact.ToString(), gameName, positionId.ToString(), inGameId.ToString());
    }

    public void EnterFlagZone(string gameName, int flagZoneId, int inGameId)
    {
        Call(ActionType.EnterFlagZone.ToString(), gameName, flagZoneId.ToString(), inGameId.ToString());
    }

    public void ExitFlagZone(string gameName, int flagZoneId, int inGameId)
    {
        Call(ActionType.ExitFlagZone.ToString(), gameName, flagZoneId.ToString(), inGameId.ToString());
    }

    public void ReportError(string method, string inputData, string error)
    {
        // Sends a failed handler's name, its raw input and the exception text to the server; the
        // catch blocks below use it.
        Call("ReportError", method, inputData, error);
    }

    public void SyncDebuffStatusList(int playerInGameID, string debuffData)
    {
        // Without a current game there is no name to send, so the call is skipped.
        if (GameManager.Instance.curJoinedGame != null)
        {
            string gamename = GameManager.Instance.curJoinedGame.name;
            Call("SyncDebuffStatusList", gamename, playerInGameID, debuffData);
        }
    }

    private void RejectPlayerLogin(Hub hub, MethodCallMessage msg)
    {
    }

    private void JoinGameResult(Hub hub, MethodCallMessage msg)
    {
        try
        {
            // Arguments[0] is the response code and Arguments[1] the full game JSON.
            ResponseCode code = ServiceResponse.convertToCode(msg.Arguments[0].ToString());
            if (code == ResponseCode.SUCCESS)
            {
                Debug.Log("JoinGameResult data: " + msg.Arguments[1].ToString());
                // The same JSON is parsed twice into two separate Game objects. curJoinedGame is
                // the one the client uses, and updatedGame is the scratch copy that UpdateGameInfo
                // fills from brief updates before applying them.
                GameManager.Instance.curJoinedGame = new Game();
                GameManager.Instance.curJoinedGame.DeserializeFull(msg.Arguments[1].ToString());
                GameManager.Instance.updatedGame = new Game();
                GameManager.Instance.updatedGame.DeserializeFull(msg.Arguments[1].ToString());

                // The local player's record is rebuilt from the game's copy, found by the id
                // already held, and its isMiddleJoined flag is copied to GameManager.
                PlayerInfo player = GameManager.Instance.curJoinedGame.GetPlayerById(GameManager.Instance.playerInfo.id);
                if (player != null)
                {
                    GameManager.Instance.playerInfo = new PlayerInfo(player);
                    GameManager.Instance.isJoinedMiddleGame = player.isMiddleJoined;
                }
                else
                {
                    ReportError("JoinGameResult", msg.Arguments[1].ToString(),
                        "player null:" + GameManager.Instance.playerInfo.name);
                    Debug.LogError("JoinGameResult: this player null");
                }
            }

            // The event fires with failure codes too, so listeners must check the code; the
            // exception path below sends UNKNOWN_ERROR instead.
            EventManager.Instance.Invoke(ActionType.JoinGame, code);
        }
        catch (System.Exception e)
        {
            EventManager.Instance.Invoke(ActionType.JoinGame, ResponseCode.UNKNOWN_ERROR);
            ReportError("JoinGameResult", msg.Arguments[1].ToString(), e.ToString());
            Debug.Log(e);
        }
    }

    private void SyncBotInfo(Hub hub, MethodCallMessage msg)
    {
        try
        {
            botInfoList = JsonConvert.DeserializeObject<Dictionary<int, BotInfo>>(msg.Arguments[0].ToString());
            // During loading the entry is queued with an empty payload; the data itself is already
            // stored in botInfoList.
            if (ServiceData.isLoading)
            {
                GameManager.Instance.pendingEventQueue.Enqueue(
                    new KeyValuePair<ActionType, string>(ActionType.SyncBotInfo, string.Empty));
            }
            else
            {
                EventManager.Instance.Invoke(ActionType.SyncBotInfo);
            }
        }
        catch (System.Exception e)
        {
            // A parse failure is raised as SyncBotInfo with UNKNOWN_ERROR and reported with the
            // raw argument.
            EventManager.Instance.Invoke(ActionType.SyncBotInfo, ResponseCode.UNKNOWN_ERROR);
            ReportError("SyncBotInfo", msg.Arguments[0].ToString(), e.ToString());
            Debug.Log(e);
        }
    }

    private void SyncBotInfoInGame(Hub hub, MethodCallMessage msg)
    {
        try
        {
            botInfoList = JsonConvert.DeserializeObject<Dictionary<int, BotInfo>>(msg.Arguments[0].ToString());
            // This in-game variant never queues, even while loading.
            EventManager.Instance.Invoke(ActionType.SyncBotInfoWhenGamePlaying);
        }
        catch (System.Exception e)
        {
            // Failures here are raised under ActionType.SyncBotInfo, not
            // SyncBotInfoWhenGamePlaying.
            EventManager.Instance.Invoke(ActionType.SyncBotInfo, ResponseCode.UNKNOWN_ERROR);
            ReportError("SyncBotInfoInGame", msg.Arguments[0].ToString(), e.ToString());
            Debug.Log(e);
        }
    }

    private void StartNewRound(Hub hub, MethodCallMessage msg)
    {
        // The server's StartNewRound and StartGame messages are raised as ReadyForNewRound and
        // ReadyForGame, the same ActionTypes that name the client's Ready calls.
        if (ServiceData.isLoading)
        {
            GameManager.Instance.pendingEventQueue.Enqueue(
                new KeyValuePair<ActionType, string>(ActionType.ReadyForNewRound, string.Empty));
        }
        else
        {
            EventManager.Instance.Invoke(ActionType.ReadyForNewRound);
        }
    }

    private void StartGame(Hub hub, MethodCallMessage msg)
    {
        if (ServiceData.isLoading)
        {
            GameManager.Instance.pendingEventQueue.Enqueue(
                new KeyValuePair<ActionType, string>(ActionType.ReadyForGame, string.Empty));
        }
        else
        {
            EventManager.Instance.Invoke(ActionType.ReadyForGame);
        }
    }

    private void NewPlayerJoined(Hub hub, MethodCallMessage msg)
    {
        string joinedPlayer = msg.Arguments[0].ToString();
        // The joined player's data goes on as the raw argument object; a queued entry stores its
        // string form.
        if (ServiceData.isLoading)
        {
            GameManager.Instance.pendingEventQueue.Enqueue(
                new KeyValuePair<ActionType, string>(ActionType.NewPlayerJoined, msg.Arguments[0].ToString()));
        }
        else
        {
            EventManager.Instance.Invoke(ActionType.NewPlayerJoined, msg.Arguments[0]); 
        }
    }

    private void NewBotJoined(Hub hub, MethodCallMessage msg)
    {
        string joinedPlayer = msg.Arguments[0].ToString();
        if (ServiceData.isLoading)
        {
            GameManager.Instance.pendingEventQueue.Enqueue(
                new KeyValuePair<ActionType, string>(ActionType.NewBotJoined, msg.Arguments[0].ToString()));
        }
        else
        {
            EventManager.Instance.Invoke(ActionType.NewBotJoined, msg.Arguments[0]);
        }
    }

    private void GetGameInfoResult(Hub hub, MethodCallMessage msg)
    {
        try
        {
            // Unlike JoinGameResult there is no response code: Arguments[0] is the game JSON
            // itself, and SUCCESS is raised even when the local player is missing from it.
            Debug.Log("start game data: " + msg.Arguments[0].ToString());
            GameManager.Instance.curJoinedGame = new Game();
            GameManager.Instance.curJoinedGame.DeserializeFull(msg.Arguments[0].ToString());
            GameManager.Instance.updatedGame = new Game();
            GameManager.Instance.updatedGame.DeserializeFull(msg.Arguments[0].ToString());
            PlayerInfo player = GameManager.Instance.curJoinedGame.GetPlayerById(GameManager.Instance.playerInfo.id);
            if (player != null)
            {
                GameManager.Instance.playerInfo = new PlayerInfo(player);
            }
            else
            {
                ReportError("GetGameInfoResult", msg.Arguments[0].ToString(),
                    "player null:" + GameManager.Instance.playerInfo.name);
                Debug.LogError("GetGameInfoResult: this player null");
            }

            EventManager.Instance.Invoke(ActionType.GetGameInfo, ResponseCode.SUCCESS);
        }
        catch (System.Exception e)
        {
            EventManager.Instance.Invoke(ActionType.GetGameInfo, ResponseCode.UNKNOWN_ERROR);
            ReportError("GetGameInfoResult", msg.Arguments[0].ToString(), e.ToString());
            Debug.Log(e);
        }
    }

    private void UpdateGameInfo(Hub hub, MethodCallMessage msg)
    {
        // Brief updates need both game objects from a full load; until then they are dropped.
        if (GameManager.Instance.updatedGame == null || GameManager.Instance.curJoinedGame == null)
        {
            return;
        }

        // When DeserializeBrief returns false, both the update and the event are skipped.
        // Otherwise state, then game info, is copied from updatedGame into curJoinedGame.
        if (GameManager.Instance.updatedGame.DeserializeBrief(msg.Arguments[0].ToString()))
        {
            GameManager.Instance.curJoinedGame.UpdateGameState(GameManager.Instance.updatedGame);
            GameManager.Instance.curJoinedGame.SetGameInfo(GameManager.Instance.updatedGame);
            if (ServiceData.isLoading)
            {
                GameManager.Instance.pendingEventQueue.Enqueue(new KeyValuePair<ActionType, string>(
                    ActionType.UpdateGameInfo, string.Empty));
            }
            else
            {
                EventManager.Instance.Invoke(ActionType.UpdateGameInfo);
            }
        }
    }

    private void RespawnResult(Hub hub, MethodCallMessage msg)
    {
        // Arguments[0] is the code and Arguments[1] the player's brief data, which is read only on
        // success.
        ResponseCode code = ServiceResponse.convertToCode(msg.Arguments[0].ToString());
        if (code == ResponseCode.SUCCESS)
        {
            GameManager.Instance.playerInfo.DeserializeBrief(msg.Arguments[1].ToString());
            // A respawn resets the kill streak to 0 and picks the spawn point by the game's mode,
            // cast from its int field.
            GameManager.Instance.playerInfo.statisticData.killInRow = 0;
            GameManager.Instance.playerInfo.stateData.SetRespawnPosition((GameMode) GameManager.Instance.curJoinedGame.mode);
        }

        // The event fires whatever the code, but a queued entry carries an empty string rather
        // than the code.
        if (ServiceData.isLoading)
        {
            GameManager.Instance.pendingEventQueue.Enqueue(new KeyValuePair<ActionType, string>(ActionType.Respawn,string.Empty));
        }
        else
        {
            EventManager.Instance.Invoke(ActionType.Respawn, code);
        }
    }

    private void Pong(Hub hub, MethodCallMessage msg)
    {
        // Arguments[0] echoes the time Ping sent, and Arguments[1] is the round's remaining time
        // in milliseconds. A negative value raises ForcedCloseGame only when no game is joined;
        // otherwise it changes nothing.
        long sentTime = long.Parse(msg.Arguments[0].ToString());
        int remain_time_round = int.Parse(msg.Arguments[1].ToString());
        if(remain_time_round < 0)
        {
            if(GameManager.Instance.curJoinedGame == null)
                EventManager.Instance.Invoke(ActionType.ForcedCloseGame, true);
        }
        else if (GameManager.Instance.curJoinedGame != null && UIController.Instance != null && GameManager.Instance.curJoinedGame.state == GameState.BUYING && remain_time_round/1000 >0)
        {
            UIController.Instance.scorePanel.UpdateTime(remain_time_round/1000);
        }
        // Latency is the full round trip: a message sent at 1000 and answered at 1080 gives 80 ms.
        GameManager.Instance.currentLatency = TimeUtils.GetCurrentTimeInMilisecond() - sentTime;
        EventManager.Instance.Invoke(ActionType.Ping);
    }

    private void KickAfkPlayer(Hub hub, MethodCallMessage msg)
    {
        if (GameManager.Instance.curJoinedGame != null)
        {
            // The game is marked over before the event fires, so anything reading it then sees
            // GAME_OVER.
            GameManager.Instance.curJoinedGame.state = GameState.GAME_OVER;
            GameManager.Instance.curJoinedGame.isOver = true;
        }

        // Unlike the other handlers, this one also queues while the game is paused.
        if (ServiceData.isLoading || GameManager.Instance.isPaused)
        {
            GameManager.Instance.pendingEventQueue.Enqueue(
                new KeyValuePair<ActionType, string>(ActionType.KickAfkPlayer, string.Empty));
        }
        else
        {
            EventManager.Instance.Invoke(ActionType.KickAfkPlayer);
        }
    }

    private void KickByNewLoggedPlayer(Hub hub, MethodCallMessage methodCall)
    {
        // The flag is always set. The Login scene loads at once only when not loading, and nothing
        // is queued otherwise.
        GameManager.Instance.isKickedByLoggedOtherPlayer = true;
        if (!ServiceData.isLoading)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
        }
    }

    private void PickArtifactResult(Hub hub, MethodCallMessage msg)
    {
        int code = int.Parse(msg.Arguments[0].ToString());
        // Any nonzero code is dropped without an event; Arguments[1] is the payload passed on.
        if (code == 0) // SUCCESS = 0
        {
            if (ServiceData.isLoading)
            {
                GameManager.Instance.pendingEventQueue.Enqueue(new KeyValuePair<ActionType, string>(ActionType.PickArtifact,msg.Arguments[1].ToString()));
            }
            else
            {
                EventManager.Instance.Invoke(ActionType.PickArtifact, msg.Arguments[1]);
            }
        }
    }

    private void ShowArtifact(Hub hub, MethodCallMessage msg)
    {
        // Arguments[0] is parsed as a bool that chooses ShowArtifact or HideArtifact, with
        // Arguments[1] as the payload in both cases.
        bool isShowArtifact = bool.Parse(msg.Arguments[0].ToString());
        if (ServiceData.isLoading)
        {
            if (isShowArtifact)
            {
                GameManager.Instance.pendingEventQueue.Enqueue(new KeyValuePair<ActionType, string>(
                    ActionType.ShowArtifact, msg.Arguments[1].ToString()));
            }
            else
            {
                GameManager.Instance.pendingEventQueue.Enqueue(new KeyValuePair<ActionType, string>(
                    ActionType.HideArtifact, msg.Arguments[1].ToString()));
            }
        }
        else
        {
            if (isShowArtifact)
            {
                EventManager.Instance.Invoke(ActionType.ShowArtifact, msg.Arguments[1]);
            }
            else
            {
                EventManager.Instance.Invoke(ActionType.HideArtifact, msg.Arguments[1]);
            }
        }
    }

    private void MoveFlag(Hub hub, MethodCallMessage msg)
    {
        // The int in Arguments[0] is cast to FlagMoveDirection, and values other than STOP, DOWN
        // and UP raise nothing. These events are never queued, even while loading.
        FlagMoveDirection direction = (FlagMoveDirection) int.Parse(msg.Arguments[0].ToString());
        switch (direction)
        {
            case FlagMoveDirection.STOP:
                EventManager.Instance.Invoke(ActionType.StopFlag, msg.Arguments[1]);
                break;
            case FlagMoveDirection.DOWN:
                EventManager.Instance.Invoke(ActionType.MoveDownFlag, msg.Arguments[1]);
                break;
            case FlagMoveDirection.UP:
                EventManager.Instance.Invoke(ActionType.MoveUpFlag, msg.Arguments[1]);
                break;
        }
    }

    private void OnSyncDebuffStatusList(Hub hub, MethodCallMessage msg)
    {
        try
        {
            int playerInGameID = int.Parse(msg.Arguments[0].ToString());
            string debuffData = msg.Arguments[1].ToString();

            // Only the NORMAL and ZOMBIE play modes are handled. In NORMAL mode a human player's
            // controller is looked up before a bot's, and an id found in neither is ignored.
            if (GameManager.playMode == PlayMode.NORMAL)
            {
                // update status on Normal Mode
                // check other Players
                if (GameController.Instance.onlineController.playerCtrlList.ContainsKey(playerInGameID))
                {
                    GameController.Instance.onlineController.playerCtrlList[playerInGameID].statusController
                        .ReceiveDebuffListOfOtherPlayer(debuffData);
                }
                // check BotPlayer
                else if (GameController.Instance.onlineController.botCtrlList.ContainsKey(playerInGameID))
                {
                    GameController.Instance.onlineController.botCtrlList[playerInGameID].statusController
                        .ReceiveDebuffListOfOtherPlayer(debuffData);
                }
            }
            else if(GameManager.playMode == PlayMode.ZOMBIE)
            {
                // update status on Zombie Mode
                if (GameController.Instance.zombieModeController.playerCtrlList.ContainsKey(playerInGameID))
                {
                    GameController.Instance.zombieModeController.playerCtrlList[playerInGameID].statusController
                        .ReceiveDebuffListOfOtherPlayer(debuffData);
                }
            }
        }
        catch (System.Exception e)
        {
            // Any failure, such as an id that does not parse, is only logged, and nothing is
            // reported to the server.
            Debug.Log(e.ToString());
        }
    }
}
