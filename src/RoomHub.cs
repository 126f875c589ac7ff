/*
 * Client side of the room and lobby SignalR hub: outgoing methods send requests to the server, and
 * handlers registered in the constructor turn server pushes into EventManager events. Most room
 * requests put their arguments into a string-to-string dictionary with numeric keys, serialize it
 * to JSON and send it as one argument, encrypted through GameManager's dataEncryption. Replies
 * come back on separate callbacks, each of which passes the first argument on under a matching
 * ActionType, so a request and its answer are linked only by that event. The static currentRoomID
 * joins these together: JoinRoom and QuickPlayCallback set it, and later room requests read it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomHub : Hub
{
    /// <summary>
    /// Time of the last NEW_ROOM_CREATED event raised by NotifyNewRoomCreated, used to let at most
    /// one through per 60 seconds.
    /// </summary>
    public DateTime lastNotifyNewRoomCreated;

    /// <summary>
    /// -1 until JoinRoom, a QuickPlay join or the lobby (for the room it created) sets it;
    /// GetRoomInfo, KickPlayer, StartGame, ReadyGame, ChangeTeam and ChangeSoldierClass all send
    /// whatever value it holds, so calling them before a room is set sends -1.
    /// </summary>
    public static int currentRoomID = -1;
    /// <summary>
    /// Set only by GetRoomInfoCallback when the server reports success, and nothing here clears it,
    /// so after a failed or unparsable reply it still holds the previous room.
    /// </summary>
    public static WaitingRoom cachedWaitingRoom { get; set; }

    public RoomHub(string name) : base(name)
    {
        // Each name must match a method the server invokes on this hub; the short name "N" is the
        // new-room notice, which is throttled rather than forwarded directly.
        On("JoinLobbyCallback", JoinLobbyCallback);
        On("UpdateLobby", UpdateLobby);
        On("UpdateRoom", UpdateRoom);
        On("CreateRoomCallback", CreateRoomCallback);
        On("JoinRoomCallback", JoinRoomCallback);
        On("QuickPlayCallback", QuickPlayCallback);
        On("GetRoomInfoCallback", GetRoomInfoCallback);
        On("KickPlayerCallback", KickPlayerCallback);
        On("LeaveRoomCallback", LeaveRoomCallback);
        On("StartGameCallback", StartGameCallback);
        On("ReadyGameCallback", ReadyGameCallback);
        On("StartNowCallback", StartNowCallback);
        On("ChangeTeamCallback", ChangeTeamCallback);
        On("ChangeSoldierClassCallback", ChangeSoldierClassCallback);
        On("RoomAutoDestructCallback", RoomAutoDestructCallback);
        On("ForceDisconnect", ForceDisconnect);
        On("N", NotifyNewRoomCreated);
        // Starting 60 seconds back lets the first notification through at once: if it arrives half
        // a second after construction, the elapsed time is 60.5 s, which exceeds 60.
        lastNotifyNewRoomCreated = TimeUtils.GetCurrentDateTime().AddSeconds(-60);
    }

    public void SetUserToken(string token)
    {
        this.Call("SetUserToken", token);
    }

    public void JoinPreLobby()
    {
        this.Call("JP");
    }

    public void JoinLobby()
    {
        this.Call("JL");
    }

    public void GetLobby()
    {
        this.Call("GetLobby");
    }

    /// <summary>
    /// The nine settings go in as strings under keys "22" to "30", with the int flags sent as their
    /// decimal text, so 1 becomes "1"; the result arrives through CreateRoomCallback, not as a
    /// return value.
    /// </summary>
    public void CreateRoom(string roomName, string password, int joinWhenPlaying, int allowInspector, int mapID, int modeID, int maxPlayers, int target, int allowChangeTeam)
    {
        Dictionary<string, string> _args = new Dictionary<string, string>();
        _args.Add("22", roomName);
        _args.Add("23", password);
        _args.Add("24", joinWhenPlaying.ToString());
        _args.Add("25", allowInspector.ToString());
        _args.Add("26", mapID.ToString());
        _args.Add("27", modeID.ToString());
        _args.Add("28", maxPlayers.ToString());
        _args.Add("29", target.ToString());
        _args.Add("30", allowChangeTeam.ToString());
        string _data = JsonConvert.SerializeObject(_args);
        this.Call("CreateRoom", GameManager.Instance.dataEncryption.Encrypt(_data));
    }

    public void JoinRoom(int roomID, string password)
    {
        Dictionary<string, string> _args = new Dictionary<string, string>();
        _args.Add("20", roomID.ToString());
        _args.Add("23", password);
        string _data = JsonConvert.SerializeObject(_args);
        this.Call("JoinRoom", GameManager.Instance.dataEncryption.Encrypt(_data));
        // Set when the request is sent, not when JoinRoomCallback reports the result, so it keeps
        // roomID even if the server refuses the join.
        currentRoomID = roomID;
    }

    public void QuickPlay()
    {
        // Sends no arguments; QuickPlayCallback works out from the reply whether a room was
        // created or joined.
        this.Call("QuickPlay");
    }

    /// <summary>
    /// The reply arrives in GetRoomInfoCallback, which also refreshes cachedWaitingRoom.
    /// </summary>
    public void GetRoomInfo()
    {
        Dictionary<string, string> _args = new Dictionary<string, string>();
        _args.Add("20", currentRoomID.ToString());
        string _data = JsonConvert.SerializeObject(_args);
        this.Call("GetRoomInfo", GameManager.Instance.dataEncryption.Encrypt(_data));
    }

    public void KickPlayer(string masterID, string kickPlayerID, string kickPlayerConnectionID)
    {
        Dictionary<string, string> _args = new Dictionary<string, string>();
        _args.Add("20", currentRoomID.ToString());
        _args.Add("33", masterID);
        _args.Add("34", kickPlayerID);
        _args.Add("35", kickPlayerConnectionID);
        string _data = JsonConvert.SerializeObject(_args);
        this.Call("KickPlayer", GameManager.Instance.dataEncryption.Encrypt(_data));
    }

    public void StartGame(string masterID)
    {
        Dictionary<string, string> _args = new Dictionary<string, string>();
        _args.Add("20", currentRoomID.ToString());
        _args.Add("33", masterID);
        string _data = JsonConvert.SerializeObject(_args);
        this.Call("StartGame", GameManager.Instance.dataEncryption.Encrypt(_data));
    }

    public void ReadyGame(string playerID)
    {
        Dictionary<string, string> _args = new Dictionary<string, string>();
        _args.Add("20", currentRoomID.ToString());
        _args.Add("36", playerID);
        string _data = JsonConvert.SerializeObject(_args);
        this.Call("ReadyGame", GameManager.Instance.dataEncryption.Encrypt(_data));
    }

    public void ChangeTeam(string playerID)
    {
        Dictionary<string, string> _args = new Dictionary<string, string>();
        _args.Add("20", currentRoomID.ToString());
        _args.Add("36", playerID);
        string _data = JsonConvert.SerializeObject(_args);
        this.Call("ChangeTeam", GameManager.Instance.dataEncryption.Encrypt(_data));
    }

    public void ChangeSoldierClass(SoldierClass selectedSoldierClass)
    {
        Dictionary<string, string> _args = new Dictionary<string, string>();
        _args.Add("20", currentRoomID.ToString());
        // The player id comes from the SignalR data cache rather than a parameter, and the class
        // is sent as its enum integer, so a member with value 2 is sent as "2".
        _args.Add("36", GameManager.Instance.signalR.dataCache.PLAYER.user_id);
        _args.Add("44", ((int)selectedSoldierClass).ToString());
        string _data = JsonConvert.SerializeObject(_args);
        this.Call("ChangeSoldierClass", GameManager.Instance.dataEncryption.Encrypt(_data));
    }

    void JoinLobbyCallback(Hub hub, MethodCallMessage msg)
    {
        // Like the other plain callbacks, this forwards the raw first argument unchanged, and
        // listeners parse it themselves.
        string _message = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.JOIN_LOBBY, _message);
    }

    void UpdateLobby(Hub hub, MethodCallMessage msg)
    {
        string _message = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.UPDATE_LOBBY, _message);
    }

    void UpdateRoom(Hub hub, MethodCallMessage msg)
    {
        string _message = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.UPDATE_ROOM, _message);
    }

    void CreateRoomCallback(Hub hub, MethodCallMessage msg)
    {
        string _message = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.CREATE_ROOM, _message);
    }

    void JoinRoomCallback(Hub hub, MethodCallMessage msg)
    {
        string _message = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.JOIN_ROOM, _message);
    }

    void QuickPlayCallback(Hub hub, MethodCallMessage msg)
    {
        string _message = msg.Arguments[0].ToString();
        if (_message != null)
        {
            // Only a success code of 0 raises an event; any other code is dropped here without
            // notifying listeners.
            var _callback = JsonConvert.DeserializeObject<Dictionary<string, string>>(_message);
            if ((int)ServiceResponse.convertToCode(_callback["0"]) == 0)
            {
                // Key "21" equal to "0" is reported as CREATE_ROOM; any other value is reported as
                // JOIN_ROOM, with the room id read from key "20".
                if (_callback["21"] == "0")
                {
                    EventManager.Instance.Invoke(ActionType.CREATE_ROOM, _message);
                }
                else
                {
                    EventManager.Instance.Invoke(ActionType.JOIN_ROOM, _message);
                    // Stored after the event is raised; int.Parse throws if key "20" is missing or
                    // not a number.
                    currentRoomID = int.Parse(_callback["20"]);
                }
            }
        }
        else
        {
            EventManager.Instance.Invoke(ActionType.CREATE_ROOM, _message);
        }
    }

    void GetRoomInfoCallback(Hub hub, MethodCallMessage msg)
    {
        string _message = msg.Arguments[0].ToString();
        if (_message != null)
        {
            try
            {
                var _callback = JsonConvert.DeserializeObject<Dictionary<string, string>>(_message);
                // Unlike the other callbacks, this parses the code with int.Parse, so a missing
                // key, a non-numeric code or bad JSON falls into the catch below.
                if (int.Parse(_callback["0"]) == 0)
                {
                    // Key "32" holds the room as a nested JSON string, so it is deserialized a
                    // second time.
                    WaitingRoom waitingRoom = JsonConvert.DeserializeObject<WaitingRoom>(_callback["32"]);
                    cachedWaitingRoom = waitingRoom;
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }
        // Raised whether or not parsing succeeded or the code was 0, and always with the raw
        // message; on success the cache has already been updated by this point.
        EventManager.Instance.Invoke(ActionType.GET_ROOM_INFO, _message);
    }

    void KickPlayerCallback(Hub hub, MethodCallMessage msg)
    {
        string _message = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.KICK_PLAYER, _message);
    }

    void LeaveRoomCallback(Hub hub, MethodCallMessage msg)
    {
        string _message = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.LEAVE_ROOM, _message);
    }

    void StartGameCallback(Hub hub, MethodCallMessage msg)
    {
        string _message = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.START_GAME, _message);
    }

    void ReadyGameCallback(Hub hub, MethodCallMessage msg)
    {
        string _message = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.READY_GAME, _message);
    }

    void StartNowCallback(Hub hub, MethodCallMessage msg)
    {
        // Raises the event with no payload; any arguments from the server are ignored.
        EventManager.Instance.Invoke(ActionType.START_NOW);
    }

    void ChangeTeamCallback(Hub hub, MethodCallMessage msg)
    {
        string _message = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.CHANGE_TEAM, _message);
    }

    void ChangeSoldierClassCallback(Hub hub, MethodCallMessage msg)
    {
        string _message = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.CHANGE_SOLDIER_CLASS_IN_ROOM, _message);
    }

    void RoomAutoDestructCallback(Hub hub, MethodCallMessage msg)
    {
        // Switches straight to the Lobby scene, without raising an event or resetting
        // currentRoomID.
        SceneManager.LoadScene("Lobby");
    }

    void ForceDisconnect(Hub hub, MethodCallMessage msg)
    {
        // The flag is set before disconnecting, so it is already true while the disconnect and the
        // load of the Login scene happen.
        GameManager.Instance.isForceDisconnect = true;
        GameManager.Instance.signalR.Disconnect();
        SceneManager.LoadScene("Login");
    }

    void NotifyNewRoomCreated(Hub hub, MethodCallMessage msg)
    {
        // With a notice raised at 0 s, notices at 30 s and 59 s are dropped, not queued, and one
        // at 61 s is raised again.
        if ((TimeUtils.GetCurrentDateTime() - lastNotifyNewRoomCreated).TotalSeconds > 60)
        {
            lastNotifyNewRoomCreated = TimeUtils.GetCurrentDateTime();
            EventManager.Instance.Invoke(ActionType.NEW_ROOM_CREATED);
        }
    }
}
