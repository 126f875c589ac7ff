using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen of the WaitingRoom scene: its notice dialog, the chat and mail badges that the message
/// menu updates while the player waits in a room, and the room's players by team. The host kicks
/// and starts, the others get ready, each picks his soldier class; when the game starts, it is
/// joined and its map loaded.
/// </summary>
public class WaitingRoomMenu : MonoBehaviour
{
    public WaitingRoomNoticeDialog noticeDialog;

    public Image chatImage;
    public Image mailNotificationFrame;
    public Text mailNotificationUnreadNumber;

    /// <summary>
    /// One entry a player slot, in the same order: the first half are the SWAT column, the second
    /// half the terrorist column.
    /// </summary>
    public Text[] nameList;
    public Text[] classList;
    public GameObject[] readyList;
    public GameObject[] kickList;

    public GameObject startButton;
    public GameObject readyButton;

    private WaitingPlayer[] slotPlayers = new WaitingPlayer[0];

    private static WaitingRoomMenu instance;

    public static WaitingRoomMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<WaitingRoomMenu>();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        EventManager.Instance.AddListener(ActionType.UPDATE_ROOM, UpdateRoomCallback, true);
        EventManager.Instance.AddListener(ActionType.GET_ROOM_INFO, GetRoomInfoCallback, true);
        EventManager.Instance.AddListener(ActionType.CHANGE_TEAM, ChangeTeamCallback, true);
        EventManager.Instance.AddListener(ActionType.CHANGE_SOLDIER_CLASS_IN_ROOM, ChangeSoldierClassCallback, true);
        EventManager.Instance.AddListener(ActionType.READY_GAME, ReadyGameCallback, true);
        EventManager.Instance.AddListener(ActionType.KICK_PLAYER, KickPlayerCallback, true);
        EventManager.Instance.AddListener(ActionType.START_GAME, StartGameCallback, true);

        if (GameManager.Instance != null && GameManager.Instance.signalR != null)
        {
            GameManager.Instance.signalR.roomHub.GetRoomInfo();
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private string MyUserId
    {
        get { return GameManager.Instance.signalR.dataCache.PLAYER.user_id; }
    }

    #region Buttons
    public void ChangeTeamOnClick()
    {
        GameManager.Instance.signalR.roomHub.ChangeTeam(MyUserId);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// Handler of a soldier class's button, with its SoldierClass.
    /// </summary>
    public void ChangeSoldierClassOnClick(int soldierClass)
    {
        GameManager.Instance.signalR.roomHub.ChangeSoldierClass((SoldierClass)soldierClass);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public void ReadyOnClick()
    {
        GameManager.Instance.signalR.roomHub.ReadyGame(MyUserId);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public void StartOnClick()
    {
        GameManager.Instance.signalR.roomHub.StartGame(MyUserId);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// Handler of a slot's kick button, with the slot's index.
    /// </summary>
    public void KickOnClick(int slot)
    {
        WaitingPlayer player = slotPlayers[slot];
        GameManager.Instance.signalR.roomHub.KickPlayer(MyUserId, player.userId, player.connectionId);
        MenuSoundManager.Instance.PlayButtonPress();
    }
    #endregion

    /// <summary>
    /// Fills each team's column in the room's order; the start and kick buttons are the host's,
    /// the ready button the others'.
    /// </summary>
    private void ShowRoom(WaitingRoom room)
    {
        bool isHost = room.masterId == MyUserId;
        startButton.SetActive(isHost);
        readyButton.SetActive(!isHost);

        int half = nameList.Length / 2;
        int[] nextSlot = { 0, half };
        slotPlayers = new WaitingPlayer[nameList.Length];
        foreach (WaitingPlayer player in room.playerList)
        {
            int team = player.teamId == (int)TeamID.TERRORIST ? 1 : 0;
            if (nextSlot[team] < half * (team + 1))
            {
                slotPlayers[nextSlot[team]++] = player;
            }
        }

        for (int i = 0; i < slotPlayers.Length; i++)
        {
            WaitingPlayer player = slotPlayers[i];
            nameList[i].text = player != null ? player.name : string.Empty;
            classList[i].text = player != null ? ServiceUtils.GetSoldierClassName((SoldierClass)player.classId) : string.Empty;
            readyList[i].SetActive(player != null && player.isReady);
            kickList[i].SetActive(isHost && player != null && player.userId != MyUserId);
        }
    }

    /// <summary>
    /// Joins the started game on the hub of the room's mode and opens its map.
    /// </summary>
    private void StartBattle()
    {
        WaitingRoom room = RoomHub.cachedWaitingRoom;
        GameManager.playMode = room.mode == (int)GameMode.ZOMBIE_APOCALYPSE ? PlayMode.ZOMBIE : PlayMode.ONLINE;
        GameHubSplitter.JoinGame();
        Loading.LoadScene(ServiceUtils.GetMapScene((MapName)room.map));
    }

    #region Server replies
    private void UpdateRoomCallback(string data)
    {
        GameManager.Instance.signalR.roomHub.GetRoomInfo();
    }

    /// <summary>
    /// A failed reply leaves the room that was shown.
    /// </summary>
    private void GetRoomInfoCallback(string data)
    {
        if (RoomHub.cachedWaitingRoom != null)
        {
            ShowRoom(RoomHub.cachedWaitingRoom);
        }
    }

    private void ChangeTeamCallback(string data)
    {
        ServiceResponse.ReadReply(data, noticeDialog);
    }

    /// <summary>
    /// No code fixes this reply's format; it is taken as the request's: the player under "36" and
    /// the class under "44". The player's row shows the class, which joining the game then sends.
    /// </summary>
    private void ChangeSoldierClassCallback(string data)
    {
        Dictionary<string, string> reply = ServiceResponse.ReadReply(data, noticeDialog);
        if (reply != null)
        {
            RoomHub.cachedWaitingRoom.GetUserById(reply["36"]).classId = int.Parse(reply["44"]);
            ShowRoom(RoomHub.cachedWaitingRoom);
        }
    }

    private void ReadyGameCallback(string data)
    {
        ServiceResponse.ReadReply(data, noticeDialog);
    }

    /// <summary>
    /// The kicked player is named under "34", as in the host's request.
    /// </summary>
    private void KickPlayerCallback(string data)
    {
        Dictionary<string, string> reply = ServiceResponse.ReadReply(data, noticeDialog);
        if (reply != null && reply["34"] == MyUserId)
        {
            noticeDialog.ShowDialog(WaitingRoom_Mapping.Instance.dataLanguage.kickedMessage, DialogAction.KICKED_FROM_ROOM);
        }
    }

    private void StartGameCallback(string data)
    {
        if (ServiceResponse.ReadReply(data, noticeDialog) != null)
        {
            StartBattle();
        }
    }
    #endregion
}
