using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen of the Mission scene: the mission rows on the map, filled from the game's missions
/// (DataLoader.missionInfoList) with the player's stars from the server's MISSION data (asked for
/// again when DataCache says so), the map previews they show and the notice dialog; the selected
/// mission's goals and rewards at the chosen difficulty, and the player's energy, which gold or a
/// watched video buys. Start asks the server to start the selected mission; once it agrees, the
/// mission's controller and match are set and its map opens in mission mode.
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

    /// <summary>
    /// Goal of each sub-mission of the selected mission, by sub-mission.
    /// </summary>
    public Text[] requirementTexts;

    /// <summary>
    /// Reward slots, three a sub-mission as on the battle's mission board: slot i * 3 + j shows
    /// the j-th reward of sub-mission i; slots the chosen difficulty does not use are hidden.
    /// </summary>
    public Image[] missionRewards;
    public Text[] textNumberOfRewards;
    public RewardSpriteList rewardSpriteList;

    public Text energyText;

    [HideInInspector]
    public int selectedMissionID = -1;

    /// <summary>
    /// Start was pressed while the cached energy was stale: it is checked again once, when the
    /// fresh MISSION data arrives.
    /// </summary>
    private bool isStartPending;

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
        EventManager.Instance.AddListener(ActionType.BUY_ENERGY, BuyEnergyCallback, true);
        EventManager.Instance.AddListener(ActionType.VIEW_ADS_GET_ENERGY, ViewAdsGetEnergyCallback, true);
        EventManager.Instance.AddListener(ActionType.VIDEO_ADS_VIEW_COMPLETED, VideoAdsViewCompleted, true);
        EventManager.Instance.AddListener(ActionType.VIDEO_ADS_FAILED_TO_LOAD, VideoAdsFailedToLoad, true);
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
        ShowMissionInfo();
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
            ShowMissionInfo();
        }
    }

    /// <summary>
    /// Start button. When energy may have been restored since the cached MISSION data, the data
    /// is asked for again and the start goes on once it is shown.
    /// </summary>
    public void OnStartMission()
    {
        isStartPending = !GameManager.Instance.signalR.achievementHub.CheckMissionEnergy();
        if (!isStartPending)
        {
            GameManager.Instance.signalR.achievementHub.StartMission(MissionData.chapterID, MissionData.missionID, MissionData.difficulty);
        }
    }

    /// <summary>
    /// Buy-energy button: energyPack is the pack the server sells (sent under "19").
    /// </summary>
    public void BuyEnergyOnClick(int energyPack)
    {
        GameManager.Instance.signalR.achievementHub.BuyEnergy(energyPack);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// Free button: energy for a watched rewarded video.
    /// </summary>
    public void FreeEnergyOnClick()
    {
        AdsController.ShowRewardBasedVideo(ViewAdsReward.ENERGY);
        MenuSoundManager.Instance.PlayButtonPress();
    }

    /// <summary>
    /// The selected mission's goals and rewards at the chosen difficulty, the rewards as the
    /// battle's mission board shows them (UIController.SetupMissionRewards): repeat rewards for
    /// sub-missions already done.
    /// </summary>
    private void ShowMissionInfo()
    {
        MissionInfo missionInfo = DataLoader.missionInfoList[MissionData.missionID];
        for (int i = 0; i < requirementTexts.Length && i < missionInfo.sub_mission.Count; i++)
        {
            requirementTexts[i].text = MissionDescription.GetDescription(missionInfo.sub_mission[i]);
        }
        for (int i = 0; i < missionRewards.Length; i++)
        {
            missionRewards[i].gameObject.SetActive(false);
        }
        UIController.SetupMissionRewards(DataLoader.missionRewardList[MissionData.missionID], missionRewards, textNumberOfRewards, rewardSpriteList);
    }

    private void ShowEnergy()
    {
        energyText.text = GameManager.Instance.signalR.dataCache.MISSION.energy.ToString();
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
        ShowMissionInfo();
        ShowEnergy();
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
        if (isStartPending)
        {
            isStartPending = false;
            if (GameManager.Instance.signalR.achievementHub.CheckMissionEnergy())
            {
                GameManager.Instance.signalR.achievementHub.StartMission(MissionData.chapterID, MissionData.missionID, MissionData.difficulty);
            }
        }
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
            // The match is set for the mission, not left from the last one: team death match, as
            // only it counts "win match", a goal of every mission. The bots the mission lists for
            // the difficulty are the enemy side, and the player's side is as large (the player and
            // allied bots): NumberPlayer = 2 x listed bots gives botList (NumberPlayer - 1) room
            // for all of them and each side the alive count (NumberPlayer / 2) a round starts
            // with. The match is won at 5 rounds, the fewest a team match offers (RoomMenu): 5
            // rounds against the 5 bots every mission lists give 25 enemies, more than any count
            // goal asks for.
            int bots = 0;
            foreach (MissionBot bot in MissionData.missionController.missionInfo.bot_difficulty[(int)MissionData.difficulty])
            {
                bots += bot.number;
            }
            ChooseMapData.ModeName = GameMode.TEAM_DEATH_MATCH;
            ChooseMapData.NumberPlayer = bots * 2;
            ChooseMapData.Target = 5;
            // The bots' reaction and guns follow the mission's difficulty, LEGENDARY as HARD (the
            // bots' hardest level).
            ChooseMapData.Difficulty = (BotLevel)Mathf.Min((int)MissionData.difficulty, (int)BotLevel.HARD);
            Loading.LoadScene(ServiceUtils.GetMapScene((MapName)MissionData.missionController.missionInfo.map));
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            missionDialog.ShowErrorDialog(ResponseCode.BAD_FORMAT_DATA);
        }
    }

    #region Energy
    // No code fixes these replies; the format chosen: the code under "0", the energy the player
    // has now under "57" (as StartMission's reply) and, for a purchase, the gold left under "15"
    // (as the shop's replies). Too little gold comes back as NOT_ENOUGH_DOLLAR.

    private void BuyEnergyCallback(string data)
    {
        Dictionary<string, string> reply = ServiceResponse.ReadReply(data, missionDialog);
        if (reply != null)
        {
            GameManager.Instance.signalR.dataCache.PLAYER.dollar = int.Parse(reply["15"]);
            HeaderMenu.SetMoney();
            SetEnergy(reply);
        }
    }

    private void ViewAdsGetEnergyCallback(string data)
    {
        Dictionary<string, string> reply = ServiceResponse.ReadReply(data, missionDialog);
        if (reply != null)
        {
            SetEnergy(reply);
        }
    }

    private void SetEnergy(Dictionary<string, string> reply)
    {
        GameManager.Instance.signalR.dataCache.MISSION.energy = int.Parse(reply["57"]);
        ShowEnergy();
    }

    private void VideoAdsViewCompleted(string data)
    {
        if (AdsController.viewAdsRewardType == ViewAdsReward.ENERGY)
        {
            GameManager.Instance.signalR.achievementHub.ViewAdsGetEnergy();
        }
    }

    private void VideoAdsFailedToLoad(string data)
    {
        missionDialog.ShowDialog(Mission_Mapping.Instance.dataLanguage.noVideo, DialogAction.STAY, true);
    }
    #endregion
}
