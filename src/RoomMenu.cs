using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Screen of the Lobby scene (the room list): its notice dialog, the chat and mail badges, the
/// create and join dialogs, and the quick play that another screen can ask for before loading the
/// lobby. Once the player is in a room, the WaitingRoom scene is loaded.
/// </summary>
public class RoomMenu : MonoBehaviour
{
    /// <summary>
    /// Set before loading the Lobby to join a game at once; read and cleared when the lobby starts.
    /// </summary>
    public static bool isAutoQuickPlay = false;

    public BaseNoticeDialog noticeDialog;

    public Image chatImage;
    public Image mailNotificationFrame;
    public Text mailNotificationUnreadNumber;

    #region Room list
    /// <summary>
    /// One entry a row, in the same order: the row and its room name, map, mode and players.
    /// </summary>
    public GameObject[] roomRowList;
    public Text[] roomNameList;
    public Text[] mapNameList;
    public Text[] modeList;
    public Text[] numberPlayerList;

    private List<WaitingRoom> rooms = new List<WaitingRoom>();
    private WaitingRoom selectedRoom;
    #endregion

    #region Create and join dialogs
    public GameObject createRoomDialog;
    public InputField roomNameInput;
    public InputField createPasswordInput;
    public Toggle joinPlayingToggle;
    public Toggle allowChangeTeamToggle;
    public Toggle allowInspectorToggle;
    public Text mapLabel;
    public Text modeLabel;
    public Text numberPlayer;
    public Text target;

    public GameObject joinRoomDialog;
    public InputField joinPasswordInput;

    // The choices of the create dialog, as in the lobby tutorial; the zombie mode too.
    private MapName[] mapCanSelect = { MapName.FACTORY, MapName.REFUGE, MapName.CHINA_TOWN, MapName.BASEMENT, MapName.TRAIN, MapName.JAPAN, MapName.IRONWORK, MapName.JUNGLE };
    private GameMode[] modeCanSelect = { GameMode.DEATH_MATCH, GameMode.TEAM_DEATH_MATCH, GameMode.BOMB, GameMode.BOSS, GameMode.CAPTURE_THE_FLAG };
    private int[] maxPlayerCanSelect = { 4, 6, 8, 10, 12 };
    private int[] killCanSelect = { 40, 50, 60 };
    private int[] roundCanSelect = { 5, 7, 9, 11 };

    private int selectedMapIndex = 2;
    private int selectedModeIndex = 1;
    private int selectedMaxPlayerIndex = 4;
    private int selectedKillIndex = 0;
    private int selectedRoundIndex = 0;
    #endregion

    private static RoomMenu instance;

    public static RoomMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<RoomMenu>();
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
        EventManager.Instance.AddListener(ActionType.UPDATE_LOBBY, UpdateLobbyCallback, true);
        EventManager.Instance.AddListener(ActionType.NEW_ROOM_CREATED, NewRoomCreatedCallback, true);
        EventManager.Instance.AddListener(ActionType.CREATE_ROOM, CreateRoomCallback, true);
        EventManager.Instance.AddListener(ActionType.JOIN_ROOM, JoinRoomCallback, true);

        SetCreateRoomInfo();
        // The server answers with UpdateLobby.
        if (GameManager.Instance != null && GameManager.Instance.signalR != null)
        {
            GameManager.Instance.signalR.roomHub.GetLobby();
        }

        if (isAutoQuickPlay)
        {
            isAutoQuickPlay = false;
            if (GameManager.Instance != null && GameManager.Instance.signalR != null)
            {
                GameManager.Instance.signalR.roomHub.QuickPlay();
            }
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    #region Buttons
    public void QuickPlayOnClick()
    {
        GameManager.Instance.signalR.roomHub.QuickPlay();
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public void CreateRoomOnClick()
    {
        createRoomDialog.SetActive(true);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public void ConfirmCreateRoomOnClick()
    {
        GameManager.Instance.signalR.roomHub.CreateRoom(roomNameInput.text, createPasswordInput.text,
            joinPlayingToggle.isOn ? 1 : 0, allowInspectorToggle.isOn ? 1 : 0,
            (int)mapCanSelect[selectedMapIndex], (int)modeCanSelect[selectedModeIndex],
            maxPlayerCanSelect[selectedMaxPlayerIndex], GetTarget(), allowChangeTeamToggle.isOn ? 1 : 0);
        createRoomDialog.SetActive(false);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// Handler of a row of the room list, with the row's index: opens the join dialog for its room.
    /// </summary>
    public void RoomOnClick(int index)
    {
        if (index < rooms.Count)
        {
            selectedRoom = rooms[index];
            joinPasswordInput.text = string.Empty;
            joinRoomDialog.SetActive(true);
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public void ConfirmJoinRoomOnClick()
    {
        GameManager.Instance.signalR.roomHub.JoinRoom(selectedRoom.id, joinPasswordInput.text);
        joinRoomDialog.SetActive(false);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public void CancelOnClick()
    {
        createRoomDialog.SetActive(false);
        joinRoomDialog.SetActive(false);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public void NextMap()
    {
        selectedMapIndex = (selectedMapIndex + 1) % mapCanSelect.Length;
        SetCreateRoomInfo();
    }

    public void NextMode()
    {
        selectedModeIndex = (selectedModeIndex + 1) % modeCanSelect.Length;
        SetCreateRoomInfo();
    }

    public void NextMaxPlayer()
    {
        selectedMaxPlayerIndex = (selectedMaxPlayerIndex + 1) % maxPlayerCanSelect.Length;
        SetCreateRoomInfo();
    }

    /// <summary>
    /// Only the list of the chosen mode advances: kills for a death match, rounds otherwise.
    /// </summary>
    public void NextTarget()
    {
        if (modeCanSelect[selectedModeIndex] == GameMode.DEATH_MATCH)
        {
            selectedKillIndex = (selectedKillIndex + 1) % killCanSelect.Length;
        }
        else
        {
            selectedRoundIndex = (selectedRoundIndex + 1) % roundCanSelect.Length;
        }
        SetCreateRoomInfo();
    }

    private int GetTarget()
    {
        return modeCanSelect[selectedModeIndex] == GameMode.DEATH_MATCH ? killCanSelect[selectedKillIndex] : roundCanSelect[selectedRoundIndex];
    }

    private void SetCreateRoomInfo()
    {
        mapLabel.text = ServiceUtils.GetMapName(mapCanSelect[selectedMapIndex]);
        modeLabel.text = ServiceUtils.GetModeName(modeCanSelect[selectedModeIndex]);
        numberPlayer.text = maxPlayerCanSelect[selectedMaxPlayerIndex].ToString();
        target.text = GetTarget().ToString();
    }
    #endregion

    #region Server replies
    /// <summary>
    /// The lobby's rooms under "31", each as the waiting room that GetRoomInfo describes; rows
    /// beyond them are hidden.
    /// </summary>
    private void UpdateLobbyCallback(string data)
    {
        try
        {
            Dictionary<string, string> reply = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
            rooms = JsonConvert.DeserializeObject<List<WaitingRoom>>(reply["31"]);
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            return;
        }
        for (int i = 0; i < roomRowList.Length; i++)
        {
            roomRowList[i].SetActive(i < rooms.Count);
            if (i < rooms.Count)
            {
                roomNameList[i].text = rooms[i].name;
                mapNameList[i].text = ServiceUtils.GetMapName((MapName)rooms[i].map);
                modeList[i].text = ServiceUtils.GetModeName((GameMode)rooms[i].mode);
                numberPlayerList[i].text = rooms[i].playerList.Count + "/" + rooms[i].maxPlayer;
            }
        }
    }

    private void NewRoomCreatedCallback(string data)
    {
        GameManager.Instance.signalR.roomHub.GetLobby();
    }

    /// <summary>
    /// The new room's ID comes under "20", as in a quick play that joins a room.
    /// </summary>
    private void CreateRoomCallback(string data)
    {
        Dictionary<string, string> reply = ServiceResponse.ReadReply(data, noticeDialog);
        if (reply != null)
        {
            RoomHub.currentRoomID = int.Parse(reply["20"]);
            SceneManager.LoadScene("WaitingRoom");
        }
    }

    private void JoinRoomCallback(string data)
    {
        if (ServiceResponse.ReadReply(data, noticeDialog) != null)
        {
            SceneManager.LoadScene("WaitingRoom");
        }
    }
    #endregion
}
