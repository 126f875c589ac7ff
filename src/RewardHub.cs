/*
 * Sends reward requests (spins, gifts, reward data) to a SignalR hub and routes each server
 * callback to an EventManager action. The class also holds reward state that PlayerHub's full data
 * load writes: the reward day, the random EXP card list, the daily reward content and a multiplier
 * string. Most callbacks forward the raw first argument. GetRewardDataCallback and
 * GetFirstTimePurchaseGiftCallback decrypt first and update dataCache, while
 * GetFirstTimePurchaseRewardDataCallback parses plain JSON.
 */
using System;
using System.Collections.Generic;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using Newtonsoft.Json;
using UnityEngine;

public class RewardHub : Hub
{
    /// <summary>
    /// rewardContent and randomEXPCardList stay null until a full player data load supplies their
    /// keys.
    /// </summary>
    public DailyReward rewardContent;
    public List<SoldierClass> randomEXPCardList;
    /// <summary>
    /// These defaults give defined values before any player data load has set them.
    /// </summary>
    public RewardDayOfWeek rewardDay = RewardDayOfWeek.NOTHING;
    public string rewardMultiplierStr = "0";

    public RewardHub (string name) : base(name)
    {
        On ("SpinCallback", SpinCallback);
        On ("CanSpinCallback", CanSpinCallback);
        On ("ClaimSundayGiftCallback", ClaimSundayGiftCallback);
        On ("SpinByViewVideoCallback", SpinByViewVideoCallback);
        On ("GetRewardDataCallback", GetRewardDataCallback);
        On ("ClaimOnlineTimeGiftCallback", ClaimOnlineTimeGiftCallback);
        On ("GetFirstTimePurchaseGiftCallback", GetFirstTimePurchaseGiftCallback);
        On ("ClaimSundayGiftCallback", ClaimSundayGiftCallback);
        On ("GetInviteFriendGiftCallback", GetInviteFriendGiftCallback);
        On ("GetFirstTimePurchaseRewardDataCallback", GetFirstTimePurchaseRewardDataCallback);

    }

    public void Spin ()
    {
        Call ("Spin");
    }

    public void SpinByViewVideo ()
    {
        // The video reward data from AdsController is the only argument, and the result arrives in
        // SpinByViewVideoCallback.
        Call ("SpinByViewVideo", AdsController.GetVideoRewardData ());
    }

    public void CanSpin ()
    {
        Call ("CanSpin");
    }

    public void GetRewardData ()
    {
        Call ("GetRewardData");
    }

    public void ClaimOnlineTimeGift ()
    {
        Call ("ClaimOnlineTimeGift");

    }

    /// <summary>
    /// On success the callback adds the weapon using the ids the server returns, not these
    /// arguments.
    /// </summary>
    public void GetFirstTimePurchaseGift (int weaponCategory, int weaponId)
    {
        Call ("GetFirstTimePurchaseGift", weaponCategory, weaponId);
    }

    public void ClaimSundayGift ()
    {
        Call ("ClaimSundayGift");
    }

    public  void GetInviteFriendGift (int invitedFriendNum)
    {
        Call ("GetInviteFriendGift", invitedFriendNum);
    }

    public void GetFirstTimePurchaseRewardData ()
    {
        Call ("GetFirstTimePurchaseRewardData");
    }

    /// <summary>
    /// Spin the specified hub and msg.
    /// index: int
    /// </summary>
    /// <param name="hub">Hub.</param>
    /// <param name="msg">Message.</param>
    public void SpinCallback (Hub hub, MethodCallMessage msg)
    {
        // The first argument is passed on as text without parsing, and SPIN_REWARD listeners
        // decode it.
        string res = msg.Arguments [0].ToString ();
        EventManager.Instance.Invoke (ActionType.SPIN_REWARD, res);
    }

    public void CanSpinCallback (Hub hub, MethodCallMessage msg)
    {
        string res = msg.Arguments [0].ToString ();
        EventManager.Instance.Invoke (ActionType.CAN_SPIN, res);
    }

    public void GetRewardDataCallback (Hub hub, MethodCallMessage msg)
    {
        // REWARD and timeFromPlayerCreated change only when decryption yields text that
        // deserializes. If deserialization throws, the exception is logged and REWARD keeps its
        // previous value. GET_REWARD_DATA always fires with the decrypted string, which is null
        // when decryption fails.
        string s = GameManager.Instance.dataEncryption.Decrypt (msg.Arguments [0].ToString ());
        try {
            if (s != null) {
                GameManager.Instance.signalR.dataCache.REWARD = JsonConvert.DeserializeObject<REWARD> (s);
                int curr_time = TimeUtils.GetCurrentTimeInSecond ();
                // This follows the same rule as the full player load: a current time of 2,000 and
                // a created_time of 1,400 give 600.
                GameManager.Instance.timeFromPlayerCreated = curr_time - GameManager.Instance.signalR.dataCache.REWARD.created_time;
            }
        } catch (Exception e) {
            Debug.Log (e.ToString ());
        }
        EventManager.Instance.Invoke (ActionType.GET_REWARD_DATA, s);

    }

    public void ClaimOnlineTimeGiftCallback (Hub hub, MethodCallMessage msg)
    {
        string res = msg.Arguments [0].ToString ();
        EventManager.Instance.Invoke (ActionType.CLAIM_ONLINE_TIME_GIFT, res);
    }

    public void GetFirstTimePurchaseGiftCallback (Hub hub, MethodCallMessage msg)
    {
        // This handler raises an event only when decryption returns text and no exception occurs;
        // otherwise the failure is only logged. The event carries the raw "0" value, not the
        // converted code.
        string s = GameManager.Instance.dataEncryption.Decrypt (msg.Arguments [0].ToString ());
        try {
            if (s != null) {
                Dictionary<string,string> dict = JsonConvert.DeserializeObject<Dictionary<string, string>> (s);
                ResponseCode res = ServiceResponse.convertToCode (dict ["0"]);
                if (res == ResponseCode.SUCCESS) {
                    // On SUCCESS the weapon category comes from "41" and the id from "40", and
                    // REWARD is marked as having claimed the first-purchase gift.
                    DataCache.inventoryController.AddWeapon ((WeaponCategory)(int.Parse (dict ["41"])), int.Parse (dict ["40"]));
                    GameManager.Instance.signalR.dataCache.REWARD.is_claim_first_purchase_gift = true;
                }
                EventManager.Instance.Invoke (ActionType.VIEW_FIRST_TIME_PURCHASE_GIFT, dict ["0"]);
            }

        } catch (Exception e) {
            Debug.Log (e.ToString ());
        }

    }

    public void ClaimSundayGiftCallback (Hub hub, MethodCallMessage msg)
    {
        string res = msg.Arguments [0].ToString ();
        EventManager.Instance.Invoke (ActionType.CLAIM_SUNDAY_GIFT, res);
    }

    public void SpinByViewVideoCallback (Hub hub, MethodCallMessage msg)
    {
        string res = msg.Arguments [0].ToString ();
        EventManager.Instance.Invoke (ActionType.SPIN_BY_VIEW_VIDEO, res);
    }

    private void GetInviteFriendGiftCallback (Hub hub, MethodCallMessage msg)
    {
        string res = msg.Arguments [0].ToString ();
        EventManager.Instance.Invoke (ActionType.INVITE_FRIEND_REWARD, res);
    }

    private void GetFirstTimePurchaseRewardDataCallback (Hub hub, MethodCallMessage msg)
    {
        // This payload is plain JSON with no decryption step.
        string res = msg.Arguments [0].ToString ();
        Dictionary<string,string> dict = JsonConvert.DeserializeObject<Dictionary<string, string>> (res);
        // The "0" entry is parsed as an integer and cast straight to ResponseCode instead of going
        // through convertToCode.
        ResponseCode code = (ResponseCode)(int.Parse (dict ["0"]));
        if (code == ResponseCode.SUCCESS) {
            // firstTimePurchaseRewardData is replaced only on SUCCESS, and the event carries the
            // ResponseCode itself instead of a string.
            GameManager.Instance.signalR.dataCache.firstTimePurchaseRewardData = JsonConvert.DeserializeObject<List<FIRST_TIME_PURCHASE_REWARD>> (dict ["97"]);
        }

        EventManager.Instance.Invoke (ActionType.GET_FIRST_TIME_PURCHASE_REWARD_DATA, code);
    }
}
