using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

public class ChatPanel : MonoBehaviour 
{
	private const float CHAT_FADE_OUT_TIME = 5f;

	public static string userName;

	//a list of animations to display emoticon on first person view
	public CanvasImageAnimation[] emoticonAnimation;

	//the chat panel that display the chat history and instructions 
	public GameObject chatPanel;

	//a list of chat history row that display the message histroy
	public ChatHistoryRow[] chatHistoryRow;

	//the order list to display the chat message history
	Queue<ChatRoomMessage> chatHistoryList;

	void Start () 
	{
		chatHistoryList = new Queue<ChatRoomMessage>();

		if(GameManager.Instance != null)
		{
			//register event only in Domination or Zombie mode
			if(GameManager.playMode == PlayMode.DOMINATION || GameManager.playMode == PlayMode.ZOMBIE)
			{
				//event for receiving new instruction message from SignalR
				EventManager.Instance.AddListener(ActionType.CHAT_INSTRUCTION_ROOM, ChatInstructionRoomCallback, true);
				//event for receiving new emoticon message from SignalR
				EventManager.Instance.AddListener(ActionType.CHAT_EMOTICON_ROOM, ChatEmoticonRoomCallback, true);
			}
		}
		
		userName = ProfileManager.userProfile.userName;
	}

	void Update () 
	{
		//close chat panel when press escape
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			chatPanel.SetActive(false);
		}

		//clear chat history when the history is over the delay time
		if(chatHistoryList.Count > 0)
		{
			// Only the oldest message is checked and at most one is removed per frame, so messages
			// fade out in the order they arrived.
			if(Time.timeSinceLevelLoad - chatHistoryList.Peek().lastUpdate > CHAT_FADE_OUT_TIME)
			{
				chatHistoryList.Dequeue();
				UpdateChatHistory();
			}
		}
	}

	//show the instruction panel
	public void ChatOnClick()
	{
		chatPanel.SetActive(true);		
		GameplaySoundManager.Instance.PlayButtonPress();
	}

	//close chat panel
	public void CloseChatOnClick()
	{
		chatPanel.SetActive(false);		
		GameplaySoundManager.Instance.PlayButtonPress();
	}

	//add a message to the chat history and display it
	public void AddChatMessageToHistory(ChatRoomMessage chatRoomMessage)
	{
		// Keeps only the newest three messages; for example a fifth message with four queued
		// leaves the last three.
		chatHistoryList.Enqueue(chatRoomMessage);

		//clear the extra chat message that the row could not display
		if(chatHistoryList.Count > 3)
		{
			int amount = chatHistoryList.Count - 3;
			for(int i = 0; i < amount; i++)
			{
				chatHistoryList.Dequeue();
			}
		}

		UpdateChatHistory();
	}

	//update the chat history and display it on the history panel
	private void UpdateChatHistory()
	{
		//display the chat message on each row
		int i = 0;
		foreach(ChatRoomMessage message in chatHistoryList)
		{
			// Rows are filled oldest first; any messages beyond the row count are not shown.
			if(i < chatHistoryRow.Length)
			{
				chatHistoryRow[i].UpdateMessage(message);
				i++;
			}
			else
			{
				break;
			}
		}

		//hide the other row
		for(int j = i; j < chatHistoryRow.Length; j++)
		{
			chatHistoryRow[j].UpdateMessage(null);
		}
	}

	//convert the instruction id to the text to display
	public static string ConvertCodeToInstruction(int id)
	{
		// Ids outside 0 to 13 return an empty string.
		string text = string.Empty;
		switch(id)
		{
			case 0 : 
				text = MapLanguageMapping.Instance.dataLanguage.coverMeLabel;
				break;
			case 1 : 
				text = MapLanguageMapping.Instance.dataLanguage.holdPossitionLabel;
				break;
			case 2 : 
				text = MapLanguageMapping.Instance.dataLanguage.topLabel;
				break;
			case 3 : 
				text = MapLanguageMapping.Instance.dataLanguage.bottomLabel;
				break;
			case 4 : 
				text = MapLanguageMapping.Instance.dataLanguage.rightLabel;
				break;
			case 5 : 
				text = MapLanguageMapping.Instance.dataLanguage.leftLabel;
				break;
			case 6 : 
				text = MapLanguageMapping.Instance.dataLanguage.stayCloseLabel;
				break;
			case 7 : 
				text = MapLanguageMapping.Instance.dataLanguage.goodGameLabel;
				break;
			case 8 : 
				text = MapLanguageMapping.Instance.dataLanguage.allAttackLabel;
				break;
			case 9 : 
				text = MapLanguageMapping.Instance.dataLanguage.retreatLabel;
				break;
			case 10 : 
				text = MapLanguageMapping.Instance.dataLanguage.okLabel;
				break;
			case 11 : 
				text = MapLanguageMapping.Instance.dataLanguage.declineLabel;
				break;
			case 12 : 
				// Ids 12 and 13 prefix a fixed letter to the localized side label instead of using
				// a label of their own.
				text = "A " + MapLanguageMapping.Instance.dataLanguage.side;
				break;
			case 13 : 
				text = "B " + MapLanguageMapping.Instance.dataLanguage.side;
				break;
		}

		return text;
	}

	//EVENT: fire when received a new instruction message from SignalR
	public void ChatInstructionRoomCallback(string data)
	{
		// A bad payload or a message that is not an integer is logged and dropped, so the callback
		// never throws into the event system.
		try
		{
			ChatMessage chatMessage = JsonConvert.DeserializeObject<ChatMessage>(data);
			ChatRoomMessage message = new ChatRoomMessage(false);
			message.userName = chatMessage.name;
			message.chatID = int.Parse(chatMessage.message);

			AddChatMessageToHistory(message);
		}
		catch(System.Exception e)
		{
			Debug.Log(e.ToString());
		}
	}

	//EVENT: fire when received a new emoticon message from SignalR
	public void ChatEmoticonRoomCallback(string data)
	{
		try
		{
			ChatMessage chatMessage = JsonConvert.DeserializeObject<ChatMessage>(data);
			// Same as the instruction callback except the message is flagged as an emoticon.
			ChatRoomMessage message = new ChatRoomMessage(true);
			message.userName = chatMessage.name;
			message.chatID = int.Parse(chatMessage.message);

			AddChatMessageToHistory(message);
		}
		catch(System.Exception e)
		{
			Debug.Log(e.ToString());
		}
	}
}

public class ChatRoomMessage
{
	public string userName;
	public bool isEmoticon;
	public int chatID;
	public float lastUpdate;

	public ChatRoomMessage(bool isEmoticon)
	{
		this.isEmoticon = isEmoticon;
		// Stamps creation time in level time, which Update compares against the fade delay.
		lastUpdate = Time.timeSinceLevelLoad;
	}
}
