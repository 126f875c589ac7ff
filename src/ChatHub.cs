/*
 * Handles world and room chat, system notices, game events and mail over a SignalR hub. Chat calls
 * pass plain arguments, while mail actions send an encrypted JSON body keyed by the mail id.
 * Replies come back through callbacks registered in the constructor. Chat messages and system
 * notices are kept in public collections and flagged through haveNewChat. Game events and mail
 * lists are written into the shared DataCache, and game events may trigger further calls on the
 * reward and shop hubs. Most callbacks finish by raising an EventManager action with the reply
 * text.
 */
using System;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using BestHTTP.SignalR.Transports;
using System.Collections.Generic;
using Newtonsoft.Json;

public class ChatHub : Hub
{
    /// <summary>
    /// Chat messages in arrival order; UpdateChatWorldCallback appends through GameManager's
    /// chatHub, and nothing in this class removes entries.
    /// </summary>
    public Queue<ChatMessage> chatMessageList = new Queue<ChatMessage>();
    public List<SystemNotice> systemNoticeList = new List<SystemNotice>();

    /// <summary>
    /// Set true when a chat message or a first batch of notices arrives; nothing in this class
    /// resets it.
    /// </summary>
    public bool haveNewChat { get; set; }


    public ChatHub(string name)
        : base(name)
    {
        this.On("UpdateChatWorldCallback", UpdateChatWorldCallback);
        this.On("ChatInstructionRoomCallback", ChatInstructionRoomCallback);
        this.On("ChatEmoticonRoomCallback", ChatEmoticonRoomCallback);
        this.On("GetSystemNotificationCallback", GetSystemNotificationCallback);
        this.On("GetGameEventCallback", GetGameEventCallback);

        this.On("GetMailDataCallback", GetMailDataCallback);
        this.On("ReadMailCallback", ReadMailCallback);
        this.On("DeleteMailCallback", DeleteMailCallback);
        this.On("ClaimRewardCallback", ClaimRewardCallback);
        this.On("OpenChestCallback", OpenChestCallback);
    }

    /**
     * Hub methods
     */

    #region Chat

    public void ChatWorld(string message, int rank, int isTerrorist)
    {
        // The soldier class comes from CharacterSelector at send time, not from a parameter, and
        // is sent as its integer value right after the text.
        this.Call("ChatWorld", message, (int)CharacterSelector.selectedSoldierClass, rank, isTerrorist);
    }

    public void ChatInstructionRoom(int messsageID)
    {
        // Room chat needs a cached waiting room; with none the call is skipped silently and no
        // callback follows.
        if (RoomHub.cachedWaitingRoom != null)
        {
            this.Call("ChatInstructionRoom", messsageID, RoomHub.cachedWaitingRoom.name);
        }
    }

    public void ChatEmoticonRoom(int messsageID)
    {
        if (RoomHub.cachedWaitingRoom != null)
        {
            this.Call("ChatEmoticonRoom", messsageID, RoomHub.cachedWaitingRoom.name);
        }
    }

    #endregion

    #region Event

    public void GetGameEvent()
    {
        this.Call("GetGameEvent");
    }

    #endregion

    #region Mail

    public void GetMailData()
    {
        this.Call("GetMailData");
    }


    /// <summary>
    /// The four mail actions send the same encrypted body, the mail id under "68", and differ only
    /// in the server method called; claim and open call ClaimReward and OpenChest.
    /// </summary>
    public void ReadMail(MAIL mail)
    {
        Dictionary<string, string> requestBodyMap = new Dictionary<string, string>();
        requestBodyMap.Add("68", mail.id.ToString());

        string jsonBody = JsonConvert.SerializeObject(requestBodyMap);

        this.Call("ReadMail", GameManager.Instance.dataEncryption.Encrypt(jsonBody));
    }

    public void DeleteMail(MAIL mail)
    {
        Dictionary<string, string> requestBodyMap = new Dictionary<string, string>();
        requestBodyMap.Add("68", mail.id.ToString());

        string jsonBody = JsonConvert.SerializeObject(requestBodyMap);

        this.Call("DeleteMail", GameManager.Instance.dataEncryption.Encrypt(jsonBody));
    }

    public void ClaimRewardMail(MAIL mail)
    {
        Dictionary<string, string> requestBodyMap = new Dictionary<string, string>();
        requestBodyMap.Add("68", mail.id.ToString());

        string jsonBody = JsonConvert.SerializeObject(requestBodyMap);

        this.Call("ClaimReward", GameManager.Instance.dataEncryption.Encrypt(jsonBody));
    }

    public void OpenChestMail(MAIL mail)
    {
        Dictionary<string, string> requestBodyMap = new Dictionary<string, string>();
        requestBodyMap.Add("68", mail.id.ToString());

        string jsonBody = JsonConvert.SerializeObject(requestBodyMap);

        this.Call("OpenChest", GameManager.Instance.dataEncryption.Encrypt(jsonBody));
    }

    #endregion


    /**
     * Callback methods
     */

    #region Chat

    private void UpdateChatWorldCallback(Hub hub, MethodCallMessage msg)
    {
        string response = msg.Arguments[0].ToString();
        if (response != null)
        {
            haveNewChat = true;
            // The arrival time is stamped locally in TimeUtils' format, replacing any time value
            // parsed from the message.
            ChatMessage chatMessage = JsonConvert.DeserializeObject<ChatMessage>(response);
            DateTime currentTime = TimeUtils.GetCurrentDateTime();
            chatMessage.time = currentTime.ToString(TimeUtils.GetDateTimeFormat());
            GameManager.Instance.signalR.chatHub.chatMessageList.Enqueue(chatMessage);

            EventManager.Instance.Invoke(ActionType.UPDATE_CHAT, response);
        }
    }

    private void ChatInstructionRoomCallback(Hub hub, MethodCallMessage msg)
    {
        string response = msg.Arguments[0].ToString();
        if (response != null)
        {
            EventManager.Instance.Invoke(ActionType.CHAT_INSTRUCTION_ROOM, response);
        }
    }

    private void ChatEmoticonRoomCallback(Hub hub, MethodCallMessage msg)
    {
        string response = msg.Arguments[0].ToString();
        if (response != null)
        {
            EventManager.Instance.Invoke(ActionType.CHAT_EMOTICON_ROOM, response);
        }
    }

    public void GetSystemNotificationCallback(Hub hub, MethodCallMessage msg)
    {
        string response = msg.Arguments[0].ToString();

        try
        {
            if (!string.IsNullOrEmpty(response))
            {
                // Each non-empty reply replaces the notice list rather than merging into it.
                List<SYSTEM_NOTICE> notificationList = JsonConvert.DeserializeObject<List<SYSTEM_NOTICE>>(response);

                // An empty list with a non-empty reply sets haveNewChat; a filled list is cleared
                // and refilled without touching haveNewChat, so 2 notices on first load flag new
                // chat but a later reply of 3 does not.
                if (systemNoticeList.Count == 0)
                {
                    if (notificationList.Count > 0)
                    {
                        haveNewChat = true;
                        for (int i = 0; i < notificationList.Count; i++)
                        {
                            systemNoticeList.Add(new SystemNotice(notificationList[i]));
                        }
                       
                    }
                }
                else
                {
                    // A later reply with zero notices leaves the list empty.
                    systemNoticeList.Clear();
                    for (int i = 0; i < notificationList.Count; i++)
                    {
                        systemNoticeList.Add(new SystemNotice(notificationList[i]));
                    }
                    
                }
            }

            // Inside the try, so a parse failure logs the exception and raises no
            // UPDATE_SYSTEM_NOTICE.
            EventManager.Instance.Invoke(ActionType.UPDATE_SYSTEM_NOTICE, response);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.Log(ex);
        }

       
    }

    #endregion

    #region Event

    public void GetGameEventCallback(Hub hub, MethodCallMessage msg)
    {
        // Unlike the chat replies, game event and mail data replies are decrypted before use.
        string response = GameManager.Instance.dataEncryption.Decrypt(msg.Arguments[0].ToString());

        try
        {
            // The cached list is replaced before parsing, so an empty reply or a parse failure
            // leaves EVENT_LIST empty or partly filled.
            GameManager.Instance.signalR.dataCache.EVENT_LIST = new List<GameEvent>();

            if (!string.IsNullOrEmpty(response))
            {
                List<EVENT> eventList = JsonConvert.DeserializeObject<List<EVENT>>(response);

                // The first-time purchase check runs once per reply, before events are added, and
                // asks the reward hub for its data when it passes.
                if (DataCache.eventController.IsShowFirstTimePurchase())
                {
                    GameManager.Instance.signalR.rewardHub.GetFirstTimePurchaseRewardData();
                }

                for (int i = 0; i < eventList.Count; i++)
                {
                    GameEvent gameEvent = new GameEvent(eventList[i]);
                    GameManager.Instance.signalR.dataCache.EVENT_LIST.Add(gameEvent);
                    // Two event ids get extra handling: 15 goes to eventController.AddFreeGun, and
                    // 17 with a "6" entry asks the shop hub for that combo pack id. A non-numeric
                    // "6" value makes int.Parse throw, which ends the loop through the catch
                    // below.
                    if (gameEvent.EVENT.event_id == 15)
                    {
                        DataCache.eventController.AddFreeGun(gameEvent);
                    }

                    if (gameEvent.EVENT.event_id == 17 && gameEvent.eventData.ContainsKey("6")) // combo pack
                    {
                        int comboPackID = int.Parse(gameEvent.eventData["6"]);
                        GameManager.Instance.signalR.shopHub.GetComboPackInfo(comboPackID);
                    }

                }
            }
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.Log(ex);
        }

        // Raised after the try, so listeners get GET_GAME_EVENT with the decrypted text even when
        // parsing failed.
        EventManager.Instance.Invoke(ActionType.GET_GAME_EVENT, response);
    }

    #endregion

    #region Mail

    private void GetMailDataCallback(Hub hub, MethodCallMessage msg)
    {
        string response = GameManager.Instance.dataEncryption.Decrypt(msg.Arguments[0].ToString());
        if (response != null)
        {
            try
            {
                var jsonResponse = JsonConvert.DeserializeObject<Dictionary<string, string>>(response);
                // A "0" key marks a status reply, so the mail cache is replaced only when that key
                // is absent and the list is present under "12"; only then is isNeedRefreshMail
                // cleared.
                if (!jsonResponse.ContainsKey("0") && jsonResponse.ContainsKey("12"))
                {
                    GameManager.Instance.signalR.dataCache.mailList = JsonConvert.DeserializeObject<List<MAIL>>(jsonResponse["12"]);
                    DataCache.isNeedRefreshMail = false;
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(ex);
            }
        }
        EventManager.Instance.Invoke(ActionType.GET_MAIL_DATA, response);
    }

    private void ReadMailCallback(Hub hub, MethodCallMessage msg)
    {
        string response = msg.Arguments[0].ToString();
        // The read, delete, claim and open callbacks forward the reply unparsed and do not touch
        // mailList or isNeedRefreshMail.
        EventManager.Instance.Invoke(ActionType.READ_MAIL, response);

    }

    private void DeleteMailCallback(Hub hub, MethodCallMessage msg)
    {

        string response = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.DELETE_MAIL, response);

    }

    private void ClaimRewardCallback(Hub hub, MethodCallMessage msg)
    {

        string response = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.CLAIM_REWARD_MAIL, response);

    }

    private void OpenChestCallback(Hub hub, MethodCallMessage msg)
    {
        string response = msg.Arguments[0].ToString();
        EventManager.Instance.Invoke(ActionType.OPEN_CHEST_MAIL, response);

    }

    #endregion
}
