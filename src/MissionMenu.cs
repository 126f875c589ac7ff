using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Screen of the Mission scene: the mission rows on the map, filled from the game's missions
/// (DataLoader.missionInfoList) with the player's stars from the server's MISSION data (asked for
/// again when DataCache says so), the map previews they show and the notice dialog. Start asks the
/// server to start the selected mission; once it agrees, the mission's controller is set and its
/// map opens in mission mode.
/// </summary>
public class MissionMenu : MonoBehaviour
{
    public BaseNoticeDialog missionDialog;

    /// <summary>
    /// Map pictures indexed by MissionInfo.map.
    /// </summary>
    public Sprite[] mapPreview;

    public MissionRow[] missionRows;

    /// <summary>
    /// Where each row's map picture sits, by row.
    /// </summary>
    public MissionMapPositionItem[] missionMapPositions;

    [HideInInspector]
    public int selectedMissionID = -1;

    private static MissionMenu instance;

    public static MissionMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MissionMenu>();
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
        EventManager.Instance.AddListener(ActionType.GET_MISSION_DATA, GetMissionDataCallback, true);
        EventManager.Instance.AddListener(ActionType.START_MISSION, StartMissionCallback, true);
        if (DataCache.isNeedRefreshMission)
        {
            GameManager.Instance.signalR.achievementHub.UpdateMission();
        }
        else
        {
            SetMissionRows();
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Called by the row the player picked (which has already lit itself and set
    /// MissionData.missionID); every other row is dimmed, and the difficulty goes back to EASY.
    /// </summary>
    public void OnSelectMissionRow(int id)
    {
        selectedMissionID = id;
        MissionData.difficulty = MissionDifficulty.EASY;
        for (int i = 0; i < missionRows.Length; i++)
        {
            if (missionRows[i].id != id)
            {
                missionRows[i].OnMissionRowSelected(false);
            }
        }
    }

    /// <summary>
    /// Difficulty button (0 EASY to 3 LEGENDARY): taken only when the selected mission has it
    /// unlocked.
    /// </summary>
    public void OnSelectDifficulty(int difficulty)
    {
        MissionDataRow missionData = DataCache.missionController.GetMissionData(MissionData.chapterID, MissionData.missionID);
        if (MissionUtils.IsDifficultyUnlocked(missionData, (MissionData.MISSION_DIFFICULTY)difficulty))
        {
            MissionData.difficulty = (MissionDifficulty)difficulty;
        }
    }

    /// <summary>
    /// Start button. When energy may have been restored since the cached MISSION data, the data
    /// is asked for again and the player starts once it is shown.
    /// </summary>
    public void OnStartMission()
    {
        if (GameManager.Instance.signalR.achievementHub.CheckMissionEnergy())
        {
            GameManager.Instance.signalR.achievementHub.StartMission(MissionData.chapterID, MissionData.missionID, MissionData.difficulty);
        }
    }

    /// <summary>
    /// Fills each row from the mission of the same index; the row of MissionData.missionID stays
    /// lit and the others are dimmed.
    /// </summary>
    private void SetMissionRows()
    {
        selectedMissionID = MissionData.missionID;
        for (int i = 0; i < missionRows.Length && i < DataLoader.missionInfoList.Count; i++)
        {
            MissionInfo missionInfo = DataLoader.missionInfoList[i];
            missionRows[i].id = missionInfo.id;
            missionRows[i].SetInfo(missionInfo, missionMapPositions[i]);
            missionRows[i].SetStar(GetStar(missionInfo.id), MissionData.difficulty);
            if (missionInfo.id == selectedMissionID)
            {
                missionRows[i].FocusMissionRow();
            }
            else
            {
                missionRows[i].OnMissionRowSelected(false);
            }
        }
    }

    /// <summary>
    /// One star per sub-mission done at each difficulty, e.g. all three at EASY and one at MEDIUM
    /// gives 4 (of 12).
    /// </summary>
    private int GetStar(int missionID)
    {
        MissionDataRow missionData = DataCache.missionController.GetMissionData(MissionData.chapterID, missionID);
        int star = 0;
        for (int difficulty = 0; difficulty < 4; difficulty++)
        {
            int subMissions = DataCache.missionController.GetMissionDataByDifficulty((MissionDifficulty)difficulty, missionData);
            for (int i = 0; i < 3; i++)
            {
                if (BitOperationUtils.IsOn(subMissions, i))
                {
                    star++;
                }
            }
        }
        return star;
    }

    private void GetMissionDataCallback(string data)
    {
        if (DataCache.isNeedRefreshMission)
        {
            // The reply could not be applied: no MISSION data to show.
            missionDialog.ShowErrorDialog(ResponseCode.BAD_FORMAT_DATA);
            return;
        }
        SetMissionRows();
    }

    /// <summary>
    /// The server has taken the energy ("57" is what is left): the chosen mission's controller is
    /// set and its map opens in mission mode.
    /// </summary>
    private void StartMissionCallback(string data)
    {
        try
        {
            Dictionary<string, string> result = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
            if (ServiceResponse.convertToCode(result["0"]) != ResponseCode.OK)
            {
                missionDialog.ShowErrorDialog(result);
                return;
            }
            MISSION mission = GameManager.Instance.signalR.dataCache.MISSION;
            mission.energy = int.Parse(result["57"]);
            mission.last_restore = TimeUtils.GetCurrentTimeInSecond();
            MissionData.missionController = new MissionData.MissionController(DataLoader.missionInfoList[MissionData.missionID], DataLoader.missionRewardList[MissionData.missionID]);
            GameManager.playMode = PlayMode.OFFLINE;
            GameManager.offlineMode = OfflineMode.MISSION;
            Loading.LoadScene(ServiceUtils.GetMapScene((MapName)MissionData.missionController.missionInfo.map));
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            missionDialog.ShowErrorDialog(ResponseCode.BAD_FORMAT_DATA);
        }
    }
}
