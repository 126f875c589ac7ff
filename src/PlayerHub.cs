/*
 * Sends player requests to a SignalR hub and handles the server callbacks, turning encrypted JSON
 * replies into cached game data and event notifications. Name changes and VIP purchases send a
 * one-entry dictionary that is serialized to JSON and encrypted with GameManager's dataEncryption;
 * the other calls pass plain arguments. Most reply handlers decrypt the first argument, parse it
 * as a string-to-string dictionary, and take the presence of a "0" key as a failure reply;
 * otherwise they deserialize single entries into the shared dataCache. Each handler reports its
 * outcome through EventManager under an ActionType, so callers send a request and then wait for
 * that event instead of a return value.
 */
using System;
using System.Collections.Generic;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using Newtonsoft.Json;
using UnityEngine;

public class PlayerHub : Hub
{
    /// <summary>
    /// Each server method name is bound to its handler here, and the names must match what the
    /// server invokes or the reply is not routed to this class.
    /// </summary>
    public PlayerHub (string name) : base(name)
    {
        On("GetPlayerDataCallback", GetPlayerDataCallback);
        On("RefreshPlayerDataCallback", RefreshPlayerDataCallback);
        On("GetPlayerInfoResult", GetPlayerInfoResult);
        On ("ChangeNameCallback", ChangeNameCallback);
        On ("BuyVipCallback", BuyVipCallback);
        On ("GetGameResultDataCallback", GetGameResultDataCallback);
    }

    //--------------------- player

    public void GetPlayerData (AccountType accountType)
    {
        // The integer 14 is sent before the account type, which goes as its int value; the reply
        // arrives in GetPlayerDataCallback.
        Call ("GetPlayerData", 14, (int)accountType);
    }

    public void RefreshPlayerData ()
    {
        Call ("RefreshPlayerData");
    }

    public void GetGameResultData ()
    {
        Call ("GetGameResultData");
    }

    public void ChangeName (string playerName)
    {
        // The new name is wrapped as {"38": name}, serialized and encrypted, so the server
        // receives one string; the outcome arrives in ChangeNameCallback.
        Dictionary<string,string> dic = new Dictionary<string, string> ();
        dic.Add ("38", playerName);
        string content = JsonConvert.SerializeObject (dic);
        Call ("ChangeName", GameManager.Instance.dataEncryption.Encrypt (content));
    }

    public void BuyVIP (Vip vip)
    {
        Dictionary<string,string> dic = new Dictionary<string, string> ();
        // This uses the same envelope as ChangeName, with the enum sent as integer text: a Vip
        // member whose value is 2 becomes {"64":"2"} before encryption.
        dic.Add ("64", ((int)vip).ToString ());
        string content = JsonConvert.SerializeObject (dic);
        Call ("BuyVIP", GameManager.Instance.dataEncryption.Encrypt (content));
    }


    /// <summary>
    /// This handler loads the full player data. An empty or undecryptable payload reports
    /// RESPONSE_NULL, and a "0" key forwards that value. A missing key, bad number or malformed
    /// JSON inside the try reports BAD_FORMAT_DATA. Because the assignments run in sequence,
    /// entries set before a failing line stay set.
    /// </summary>
    private void GetPlayerDataCallback (Hub hub, MethodCallMessage msg)
    {

        // Emptiness is checked on the raw encrypted text, so an empty reply never reaches Decrypt.
        if (String.IsNullOrEmpty (msg.Arguments [0].ToString ())) {
            EventManager.Instance.Invoke (ActionType.GET_PLAYER_DATA, ResponseCode.RESPONSE_NULL);
            return;
        }
        string s = GameManager.Instance.dataEncryption.Decrypt (msg.Arguments [0].ToString ());
        if (s != null) {
            try {
                Dictionary<string,string> DataDict = JsonConvert.DeserializeObject<Dictionary<string, string>> (s);
                if (!DataDict.ContainsKey ("0")) {
                    TimeUtils.Setup (int.Parse (DataDict ["13"]));
                    GameManager.Instance.signalR.dataCache.PLAYER = JsonConvert.DeserializeObject <PLAYER> (DataDict ["2"]);

                    GameManager.Instance.signalR.dataCache.SOLDIER = JsonConvert.DeserializeObject <SOLDIER> (DataDict ["3"]);
                    GameManager.Instance.signalR.dataCache.INVENTORY = JsonConvert.DeserializeObject <INVENTORY> (DataDict ["4"]);
                    GameManager.Instance.signalR.dataCache.ENHANCEMENT = JsonConvert.DeserializeObject <ENHANCEMENT> (DataDict ["11"]);
                    GameManager.Instance.signalR.dataCache.ACHIEVEMENT = JsonConvert.DeserializeObject<ACHIEVEMENT> (DataDict ["9"]);

                    GameManager.Instance.signalR.dataCache.REWARD = JsonConvert.DeserializeObject<REWARD> (DataDict ["10"]);
                    // The elapsed time is the current time minus REWARD.created_time, so REWARD
                    // must be assigned first. For example, a current time of 1,000,500 and a
                    // created_time of 1,000,000 gives 500.
                    GameManager.Instance.timeFromPlayerCreated = TimeUtils.GetCurrentTimeInSecond () - GameManager.Instance.signalR.dataCache.REWARD.created_time;
                    GameManager.Instance.signalR.dataCache.GAME_FEATURES_LOCKED_LIST = JsonConvert.DeserializeObject<List<GAME_FEATURES_LOCKED>> (DataDict ["6"]);

                    DataCache.enhancementController.InitEnhancement ();
                    DataCache.inventoryController.InitInventory ();
                    DataCache.achievementController.InitAchievement ();
                    // PlayerOnlineTime is built from the REWARD just cached, after the controllers
                    // are initialised from the new entries.
                    GameManager.Instance.signalR.dataCache.playerOnlineTime = new PlayerOnlineTime (GameManager.Instance.signalR.dataCache.REWARD);
                    // The server's player name overwrites the local profile name and is saved on
                    // every full load.
                    ProfileManager.userProfile.userName.Set (GameManager.Instance.signalR.dataCache.PLAYER.player_name);
                    ProfileManager.SaveAll ();

                    // Key "46" is optional. When it is present, it sets rewardDay and rebuilds
                    // randomEXPCardList from "47_1" and "47_2", adding only the keys present, so
                    // the list holds zero to two cards. The login event is counted only in this
                    // branch.
                    if (DataDict.ContainsKey ("46")) {
                        GameManager.Instance.signalR.rewardHub.rewardDay = (RewardDayOfWeek)(int.Parse (DataDict ["46"]));
                        GameManager.Instance.signalR.rewardHub.randomEXPCardList = new List<SoldierClass> ();
                        for (int i = 1; i <= 2; i++) {
                            if (DataDict.ContainsKey ("47" + "_" + i)) {
                                GameManager.Instance.signalR.rewardHub.randomEXPCardList.Add ((SoldierClass)(int.Parse (DataDict ["47" + "_" + i])));
                            }
                        }
                        GooglePlayServicesUtils.IncreaseLoginEvent ();
                    }

                    // Keys "73" and "74" are optional and independent; when either is absent,
                    // RewardHub keeps its earlier value.
                    if (DataDict.ContainsKey ("73")) {
                        GameManager.Instance.signalR.rewardHub.rewardContent = JsonConvert.DeserializeObject<DailyReward> (DataDict ["73"]);
                    }

                    if (DataDict.ContainsKey ("74")) {
                        GameManager.Instance.signalR.rewardHub.rewardMultiplierStr = DataDict ["74"];
                    }

                    // The success event fires before the rank requests are sent, so listeners see
                    // the player data before any rank reply.
                    EventManager.Instance.Invoke (ActionType.GET_PLAYER_DATA);


                    // Four rank requests follow, daily and weekly for both match types, each with
                    // the arguments 0 and 99.
                    GameManager.Instance.signalR.servicesHub.GetRank (RankType.DEAD_MATCH_THIS_DAY, 0, 99);
                    GameManager.Instance.signalR.servicesHub.GetRank (RankType.TEAM_MATCH_THIS_DAY, 0, 99);
                    GameManager.Instance.signalR.servicesHub.GetRank (RankType.DEAD_MATCH_THIS_WEEK, 0, 99);
                    GameManager.Instance.signalR.servicesHub.GetRank (RankType.TEAM_MATCH_THIS_WEEK, 0, 99);
                } else {
                    // This failure path forwards the raw string under "0", while the other failure
                    // paths pass a ResponseCode.
                    EventManager.Instance.Invoke (ActionType.GET_PLAYER_DATA, DataDict ["0"]);

                }
            } catch (Exception) {
                EventManager.Instance.Invoke (ActionType.GET_PLAYER_DATA, ResponseCode.BAD_FORMAT_DATA);
            }

        } else {
            EventManager.Instance.Invoke (ActionType.GET_PLAYER_DATA, ResponseCode.RESPONSE_NULL);
        }
    }

    /// <summary>
    /// This handler refreshes PLAYER, SOLDIER, INVENTORY, ENHANCEMENT and the locked-feature list,
    /// and reinitialises only enhancement and inventory. REWARD, ACHIEVEMENT, time setup, profile
    /// and RewardHub fields stay as they were. It reports under GET_PLAYER_DATA like the full load,
    /// and a "0" key maps to VERSION_CODE_MISMATCH whatever its value.
    /// </summary>
    private void RefreshPlayerDataCallback (Hub hub, MethodCallMessage msg)
    {

        string s = GameManager.Instance.dataEncryption.Decrypt (msg.Arguments [0].ToString ());
        if (s != null) {
            try {
                Dictionary<string,string> DataDict = JsonConvert.DeserializeObject<Dictionary<string, string>> (s);
                if (!DataDict.ContainsKey ("0")) {
                    GameManager.Instance.signalR.dataCache.PLAYER = JsonConvert.DeserializeObject <PLAYER> (DataDict ["2"]);

                    GameManager.Instance.signalR.dataCache.SOLDIER = JsonConvert.DeserializeObject <SOLDIER> (DataDict ["3"]);
                    GameManager.Instance.signalR.dataCache.INVENTORY = JsonConvert.DeserializeObject <INVENTORY> (DataDict ["4"]);
                    GameManager.Instance.signalR.dataCache.ENHANCEMENT = JsonConvert.DeserializeObject <ENHANCEMENT> (DataDict ["11"]);

                    GameManager.Instance.signalR.dataCache.GAME_FEATURES_LOCKED_LIST = JsonConvert.DeserializeObject<List<GAME_FEATURES_LOCKED>> (DataDict ["6"]);
                    DataCache.enhancementController.InitEnhancement ();
                    DataCache.inventoryController.InitInventory ();

                    EventManager.Instance.Invoke (ActionType.GET_PLAYER_DATA);
                } else {
                    EventManager.Instance.Invoke (ActionType.GET_PLAYER_DATA, ResponseCode.VERSION_CODE_MISMATCH);

                }
            } catch (Exception) {
                EventManager.Instance.Invoke (ActionType.GET_PLAYER_DATA, ResponseCode.BAD_FORMAT_DATA);
            }

        } else {
            EventManager.Instance.Invoke (ActionType.GET_PLAYER_DATA, ResponseCode.RESPONSE_NULL);
        }
    }

    /// <summary>
    /// Gets the player infomation result
    /// res: ResponseCode
    /// 0: SUCCESS
    /// 00: DATA
    /// </summary>
    /// <param name="msg">Message.</param>
    private void GetPlayerInfoResult (Hub hub, MethodCallMessage msg)
    {
        // A new PlayerInfo is built from the second argument only on SUCCESS, so on failure
        // GameManager.playerInfo keeps its previous value; the event always carries the code.
        ResponseCode res = ServiceResponse.convertToCode (msg.Arguments [0].ToString ());
        if (res == ResponseCode.SUCCESS) {

            GameManager.Instance.playerInfo = new PlayerInfo ();
            GameManager.Instance.playerInfo.DeserializeFull (msg.Arguments [1].ToString ());
        }

        EventManager.Instance.Invoke (ActionType.GetPlayerInfoResult, res);
    }

    private void ChangeNameCallback (Hub hub, MethodCallMessage msg)
    {
        // The first argument is forwarded as plain text without decryption, and CHANGE_NAME
        // listeners interpret it.
        string res = msg.Arguments [0].ToString ();
        EventManager.Instance.Invoke (ActionType.CHANGE_NAME, res);
    }

    private void BuyVipCallback (Hub hub, MethodCallMessage msg)
    {
        string res = msg.Arguments [0].ToString ();
        EventManager.Instance.Invoke (ActionType.BUY_VIP, res);
    }

    private void GetGameResultDataCallback (Hub hub, MethodCallMessage msg)
    {
        // GET_GAME_RESULT_DB always fires with the decrypted string, which may be null.
        // GAME_RESULT and CompleteLoadGameResult are touched only when the payload parses and has
        // no "0" key, and exceptions are logged instead of reported.
        string s = GameManager.Instance.dataEncryption.Decrypt (msg.Arguments [0].ToString ());
        if (s != null) {
            try {
                Dictionary<string,string> DataDict = JsonConvert.DeserializeObject<Dictionary<string, string>> (s);
                if (!DataDict.ContainsKey ("0")) {
                    GameManager.Instance.signalR.dataCache.GAME_RESULT = JsonConvert.DeserializeObject <GAME_RESULT> (DataDict ["5"]);
                    DataCache.CompleteLoadGameResult ();
                }

            } catch (Exception e) {
                Debug.Log (e);
            }
        }
        EventManager.Instance.Invoke (ActionType.GET_GAME_RESULT_DB, s);
    }
}
