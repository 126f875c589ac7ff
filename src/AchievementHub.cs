/*
 * Wraps a SignalR hub for achievements, energy purchases, missions and grenade use. Most request
 * methods build a small string dictionary, serialize it to JSON, encrypt it with GameManager's
 * dataEncryption and call the server method of the same name. The constructor registers a callback
 * for the replies. Most callbacks forward the raw first argument to EventManager under a matching
 * ActionType. The achievement and mission updates first parse the reply and refresh the DataCache
 * held by GameManager.Instance.signalR. Callers therefore learn results only through EventManager
 * events, never through return values.
 */
using UnityEngine;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using BestHTTP.SignalR.Transports;
using Newtonsoft.Json;
using System.Collections.Generic;

public class AchievementHub : Hub
{
    #region Instance Field

    /// <summary>
    /// Hold the type and id of the most recent ReceiveAchievementReward request; they are written
    /// right after the call is issued and no callback in this class changes them.
    /// </summary>
    public int achievementID;
    public AchievementType achievementType;
    

    /// <summary>
    /// Each string passed to On must match the name the server uses when calling back; a reply
    /// under a name not registered here reaches none of the callbacks below.
    /// </summary>
    public AchievementHub(string name) : base(name)
    {
        this.On("UpdateAchievementCallback", UpdateAchievementCallback);
        this.On("ReceiveAchievementRewardCallback", ReceiveAchievementRewardCallback);


        this.On("BuyEnergyCallback", BuyEnergyCallback);
        this.On("ViewAdsGetEnergyCallback", ViewAdsGetEnergyCallback);

        this.On("UpdateMissionCallback", UpdateMissionCallback);
        this.On("StartMissionCallback", StartMissionCallback);
        this.On("SaveMissionCallback", SaveMissionCallback);
    }

    #endregion

    /**
     * Hub methods
     */

    #region Achievement

    public void UpdateAchievement()
    {
        this.Call("UpdateAchievement");
    }

    /// <summary>
    /// Enums are sent as their integer value in text form, e.g. a type with value 2 and id 5 give a
    /// body mapping "51" to "2" and "50" to "5" before encryption.
    /// </summary>
    public void ReceiveAchievementReward(AchievementType type, int id)
    {
        Dictionary<string, string> requestBodyMap = new Dictionary<string, string>();
        requestBodyMap.Add("51", ((int)type).ToString());
        requestBodyMap.Add("50", id.ToString());
        string jsonBody = JsonConvert.SerializeObject(requestBodyMap);

        this.Call("ReceiveAchievementReward", GameManager.Instance.dataEncryption.Encrypt(jsonBody));
        achievementType = type;
        achievementID = id;
    }

    #endregion

    #region Energy & Shop

    /// <summary>
    /// Only the pack number goes into the encrypted body; the reply arrives in BuyEnergyCallback
    /// and is raised as ActionType.BUY_ENERGY.
    /// </summary>
    public void BuyEnergy(int energyPack)
    {
        Dictionary<string, string> requestBodyMap = new Dictionary<string, string>();
        requestBodyMap.Add("19", energyPack.ToString());
        string jsonBody = JsonConvert.SerializeObject(requestBodyMap);

        this.Call("BuyEnergy", GameManager.Instance.dataEncryption.Encrypt(jsonBody));
    }

    public void ViewAdsGetEnergy()
    {
        // Sends whatever AdsController.GetVideoRewardData returns as is, without the
        // JSON-and-encrypt wrapping the other requests use.
        this.Call("ViewAdsGetEnergy", AdsController.GetVideoRewardData());
    }

    #endregion

    #region Mission

    public void UpdateMission()
    {
        this.Call("UpdateMission");
    }

    /// <summary>
    /// Returns true while fewer than 360 seconds have passed since the cached MISSION.last_restore;
    /// otherwise it requests fresh mission data and returns false, so the cache is refreshed only
    /// after GET_MISSION_DATA fires. Example: last_restore 1000 and now 1400 gives 400 / 360 = 1,
    /// so UpdateMission runs; now 1300 gives 300 / 360 = 0 and true.
    /// </summary>
    public bool CheckMissionEnergy()
    {
        int currentTime = TimeUtils.GetCurrentTimeInSecond();
        int totalSecondSinceLastInteract = currentTime - GameManager.Instance.signalR.dataCache.MISSION.last_restore;
        int restoreTime = totalSecondSinceLastInteract / 360;
        if (restoreTime > 0)
        {
            UpdateMission();
            return false;
        }
        return true;
    }

    public void StartMission(int chapterID, int missionID, MissionDifficulty missionDifficulty)
    {
        Dictionary<string, string> requestBodyMap = new Dictionary<string, string>();
        requestBodyMap.Add("54", chapterID.ToString());
        requestBodyMap.Add("53", missionID.ToString());
        requestBodyMap.Add("55", ((int)missionDifficulty).ToString());
        string jsonBody = JsonConvert.SerializeObject(requestBodyMap);

        this.Call("StartMission", GameManager.Instance.dataEncryption.Encrypt(jsonBody));
    }

    /// <summary>
    /// The three completion flags are packed into one integer sent under "56" with chapter, mission
    /// and difficulty; tracking and the rate prompt flag are then updated locally without waiting
    /// for the server reply.
    /// </summary>
    public void SaveMission(int chapterID, int missionID, MissionDifficulty missionDifficulty, bool mission_1_completed, bool mission_2_completed, bool mission_3_completed)
    {
        Dictionary<string, string> requestBodyMap = new Dictionary<string, string>();
        requestBodyMap.Add("54", chapterID.ToString());
        requestBodyMap.Add("53", missionID.ToString());
        requestBodyMap.Add("55", ((int)missionDifficulty).ToString());

        // Flags one, two and three are passed to TurnOn as bit positions 0, 1 and 2, starting from
        // 0, so each completed flag contributes its own position.
        int missionStateValue = 0;
        if (mission_1_completed) { missionStateValue = BitOperationUtils.TurnOn(missionStateValue, 0); }
        if (mission_2_completed) { missionStateValue = BitOperationUtils.TurnOn(missionStateValue, 1); }
        if (mission_3_completed) { missionStateValue = BitOperationUtils.TurnOn(missionStateValue, 2); }

        requestBodyMap.Add("56", missionStateValue.ToString());
        string jsonBody = JsonConvert.SerializeObject(requestBodyMap);

        this.Call("SaveMission", GameManager.Instance.dataEncryption.Encrypt(jsonBody));
        // Any single completed flag counts as a win for tracking; only all three false counts as a
        // loss. The class is logged as the SoldierClass name of the cached PLAYER.selected_class.
        if (mission_1_completed || mission_2_completed || mission_3_completed)
        {
            TrackingManager.TrackEvent(TrackingManager.WIN, ((SoldierClass)GameManager.Instance.signalR.dataCache.PLAYER.selected_class).ToString(), 1);
        }
        else
        {
            TrackingManager.TrackEvent(TrackingManager.LOSE, ((SoldierClass)GameManager.Instance.signalR.dataCache.PLAYER.selected_class).ToString(), 1);
        }
        // Only a three-of-three result sets the static flag on RateMenu; this method never clears
        // it.
        if (mission_1_completed && mission_2_completed && mission_3_completed)
        {
            RateMenu.isCompleteMission3Star = true;
        }
    }

    #endregion

    /// <summary>
    /// Reports grenade use as the integer grenade type plus a count; the constructor registers no
    /// callback for this call.
    /// </summary>
    public void SaveGrenade(GrenadeType grenadeType, int numberGrenadeUsed)
    {
        Dictionary<string, string> requestBodyMap = new Dictionary<string, string>();
        requestBodyMap.Add("42", ((int)grenadeType).ToString());
        requestBodyMap.Add("43", numberGrenadeUsed.ToString());
        string jsonBody = JsonConvert.SerializeObject(requestBodyMap);

        this.Call("SaveGrenade", GameManager.Instance.dataEncryption.Encrypt(jsonBody));
    }

    /**
     * Callback methods
     */

    #region Achievement

    private void UpdateAchievementCallback(Hub hub, MethodCallMessage msg)
    {
        // The reply is a JSON object of strings: key "0" carries a status converted by
        // ServiceResponse.convertToCode, and only status 0 replaces the cached ACHIEVEMENT with
        // the object serialized under key "9".
        string response = msg.Arguments[0].ToString();

        if (response != null)
        {
            try
            {
                var jsonResponse = JsonConvert.DeserializeObject<Dictionary<string, string>>(response);
                int errorCode = (int)ServiceResponse.convertToCode(jsonResponse["0"]);
                if(errorCode == 0)
                {
                    GameManager.Instance.signalR.dataCache.ACHIEVEMENT = JsonConvert.DeserializeObject<ACHIEVEMENT>(jsonResponse["9"]);
                    // The controller is rebuilt before CompleteLoadAchievement is signaled, so
                    // anything reacting to that signal sees the new data.
                    DataCache.achievementController.InitAchievement();
                    DataCache.CompleteLoadAchievement();
                }
                
            }
            catch (System.Exception ex)
            {
                // A malformed reply or missing key is only logged; the cached achievements stay as
                // they were.
                Debug.Log(ex);
            }
        }

        // Raised on every reply, whether success, error status or parse failure, with the raw
        // text, so listeners must check the status themselves.
        EventManager.Instance.Invoke(ActionType.UPDATE_ACHIEVEMENT, response);
    }

    private void ReceiveAchievementRewardCallback(Hub hub, MethodCallMessage msg)
    {
        // Reward, energy, start and save replies are not parsed here; the raw first argument goes
        // straight to EventManager.
        string response = msg.Arguments[0].ToString();

        EventManager.Instance.Invoke(ActionType.RECEIVE_ACHIEVEMENT_REWARD, response);
    }

    #endregion

    #region Energy & Shop

    private void BuyEnergyCallback(Hub hub, MethodCallMessage msg)
    {
        string response = msg.Arguments[0].ToString();

        EventManager.Instance.Invoke(ActionType.BUY_ENERGY, response);
    }

    private void ViewAdsGetEnergyCallback(Hub hub, MethodCallMessage msg)
    {
        string response = msg.Arguments[0].ToString();

        EventManager.Instance.Invoke(ActionType.VIEW_ADS_GET_ENERGY, response);
    }

    #endregion

    #region Mission

    private void UpdateMissionCallback(Hub hub, MethodCallMessage msg)
    {
        // Same pattern as the achievement update, but status 0 stores key "8" as the cached
        // MISSION, which supplies the last_restore read by CheckMissionEnergy.
        string response = msg.Arguments[0].ToString();
        if (response != null)
        {
            try
            {
                var jsonResponse = JsonConvert.DeserializeObject<Dictionary<string, string>>(response);
                int errorCode = (int)ServiceResponse.convertToCode(jsonResponse["0"]);
                if(errorCode == 0)
                {
                    GameManager.Instance.signalR.dataCache.MISSION = JsonConvert.DeserializeObject<MISSION>(jsonResponse["8"]);
                    DataCache.CompleteLoadMission();
                }

            }
            catch (System.Exception ex)
            {
                Debug.Log(ex);
            }
        }

        // Fires GET_MISSION_DATA for every reply, including ones that failed to parse.
        EventManager.Instance.Invoke(ActionType.GET_MISSION_DATA, response);

    }

    private void StartMissionCallback(Hub hub, MethodCallMessage msg)
    {
        string response = msg.Arguments[0].ToString();

        EventManager.Instance.Invoke(ActionType.START_MISSION, response);
    }

    private void SaveMissionCallback(Hub hub, MethodCallMessage msg)
    {
        string response = msg.Arguments[0].ToString();

        EventManager.Instance.Invoke(ActionType.SAVE_MISSION, response);
    }

    #endregion
}
