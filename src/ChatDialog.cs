/*
 * Drives the world chat window. Outgoing text becomes a message that is queued in the chat hub's
 * shared queue, drawn into a fixed set of rows and then sent through the hub. Because the queue
 * lives on the hub, each method that changes it calls UpdateHistoryPanel afterwards to trim the
 * queue and refresh the rows. The dialog slides in and out by tweening its anchored y position.
 * The isOpen flag decides whether the menu's chat icon may be switched between the new-message and
 * empty sprites.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class ChatDialog : MonoBehaviour 
{
	public RectTransform chatDialog;
	public InputField chatInput;

	public ChatRow[] chatRowList;

	public Sprite[] swatAvatar;
	public Sprite[] terroristAvatar;

	public Sprite[] swatRank;
	public Sprite[] terroristRank;

	public ScrollRect chatHistoryScrollPanel;

	public Sprite noChatSprite;
	public Sprite haveNewChatSprite;

	private bool isOpen;

	void Start () 
	{
		// Registers for update-chat events, then draws whatever the hub queue already holds.
		EventManager.Instance.AddListener(ActionType.UPDATE_CHAT, UpdateChatCallback, true);

		UpdateHistoryPanel();
	}

	public void SendChatOnClick()
	{
		string message = chatInput.text.Trim();

		if(!string.IsNullOrEmpty(message))
		{
			ChatMessage chatMessage = new ChatMessage();
			chatMessage.name = ProfileManager.userProfile.userName;
			chatMessage.message = message;
			chatMessage.isMe = true;
			chatMessage.soldier = (int) CharacterSelector.selectedSoldierClass;
			// Rank comes from the level of the currently selected soldier class and is sent along
			// with the text, together with the team flag.
			int level = DataCache.soldierController.GetSoldierLevel(CharacterSelector.selectedSoldierClass);
			int rank = ServiceUtils.GetSoldierRankIndex(level);
			chatMessage.rank = rank;
			
			//team
			if(CharacterSelector.selectedCharacterSide == SoldierTeam.TERRORIST)
			{
				chatMessage.isTerrorist = 1;	
			}
			else
			{
				chatMessage.isTerrorist = 0;
			}

			DateTime timestamp = TimeUtils.GetCurrentDateTime();
			chatMessage.time = timestamp.ToString(TimeUtils.GetDateTimeFormat());
			
			// The player's own message is queued and drawn before ChatWorld is called, so it shows
			// without a round trip; isMe makes ChatRow highlight the name.
			GameManager.Instance.signalR.chatHub.chatMessageList.Enqueue(chatMessage);
			UpdateHistoryPanel();

			GameManager.Instance.signalR.chatHub.ChatWorld(message, rank, chatMessage.isTerrorist);
		}

		chatInput.text = string.Empty;

		MenuSoundManager.Instance.PlayButtonPress();
	}

	public void ClearChatOnClick()
	{
		GameManager.Instance.signalR.chatHub.chatMessageList.Clear();
		UpdateHistoryPanel();

		chatInput.text = string.Empty;

		MenuSoundManager.Instance.PlayButtonPress();
	}

	public void OpenChatDialog()
	{
		// This runs before isOpen is set because SetChatNotification does nothing while the dialog
		// is marked open; it resets the icon to the empty sprite.
		SetChatNotification(false);

		isOpen = true;
		
		chatDialog.gameObject.SetActive(true);
		Vector3 dialogPosition = chatDialog.anchoredPosition;
		dialogPosition.y = -720.0f;
		chatDialog.anchoredPosition = dialogPosition;
		LeanTween.value(gameObject, UpdateChatAnimation, -950.0f, 0.0f, 0.75f).setEase(LeanTweenType.easeOutBounce);	
	}

	public void CloseChatDialog()
	{
		// The isOpen guard keeps repeated close calls from starting another tween or replaying the
		// click sound.
		if(isOpen)
		{
			isOpen = false;

			// This runs after isOpen is cleared for the same reason, so the icon shows the empty
			// sprite once closing starts.
			SetChatNotification(false);

			// The dialog is deactivated only when the slide-out completes, so it stays visible
			// while it animates.
			LeanTween.value(gameObject, UpdateChatAnimation, 0.0f, -950.0f, 0.5f).setEase(LeanTweenType.easeInOutExpo).onComplete = OnCompleteCloseChat;
			MenuSoundManager.Instance.PlayButtonPress();
		}
	}

	private void OnCompleteCloseChat()
	{
		chatDialog.gameObject.SetActive(false);
	}

	public bool IsChatOpen()
	{
		return isOpen;
	}

	private void UpdateChatAnimation(float value)
	{
		Vector3 dialogPosition = chatDialog.anchoredPosition;
		dialogPosition.y = value;
		chatDialog.anchoredPosition = dialogPosition;
	}

	public void UpdateAllHistory(List<ChatMessage> chatMessages)
	{
		foreach(ChatMessage message in chatMessages)
		{
			GameManager.Instance.signalR.chatHub.chatMessageList.Enqueue(message);
		}

		UpdateHistoryPanel();
	}

	public void UpdateChatHistory()
	{
		//if already opened then set user as having read the message
		if(chatDialog.gameObject.activeSelf)
		{
			// The flag is cleared only while the dialog object is active, which includes the whole
			// close tween.
			GameManager.Instance.signalR.chatHub.haveNewChat = false;
		}

		UpdateHistoryPanel();
	}

	private void UpdateHistoryPanel()
	{
		//limit the chat messages to 50 messages
		int amount = GameManager.Instance.signalR.chatHub.chatMessageList.Count - 50;
		// Drops the oldest messages until at most 50 remain. For example, 57 queued gives an
		// amount of 7 and seven dequeues; a negative amount skips the loop.
		for(int i = 0; i < amount; i++)
		{
			GameManager.Instance.signalR.chatHub.chatMessageList.Dequeue();
		}

		//display the chat message on each row
		int j = 0;
		// Rows are filled from the head of the queue, so the oldest messages come first. Messages
		// beyond chatRowList.Length stay queued but are not shown.
		foreach(ChatMessage message in GameManager.Instance.signalR.chatHub.chatMessageList)
		{
			if(j < chatRowList.Length)
			{
				chatRowList[j].UpdateMessage(message);
				j++;
			}
			else
			{
				break;
			}
		}

		//hide the other row
		for(int k = j; k < chatRowList.Length; k++)
		{
			// A null message makes the row deactivate itself.
			chatRowList[k].UpdateMessage(null);
		}
	}

	private void SetChatNotification(bool haveNewChat)
	{
		if(!isOpen)
		{
			// GetChatImage returns null outside the three menu scenes, so the icon is left
			// unchanged there.
			Image chatImage = GetChatImage();
			if(chatImage != null)
			{
				//show the new message
				if(haveNewChat)
				{
					chatImage.sprite = haveNewChatSprite;
				}
				else //or the no message picture
				{
					chatImage.sprite = noChatSprite;
				}
			}
		}
	}

	public Image GetChatImage()
	{
		string sceneName = SceneManager.GetActiveScene().name;
		switch(sceneName)
		{
			case "MainMenu":
				return MainMenu.Instance.chatImage;
			case "Lobby":
				return RoomMenu.Instance.chatImage;
			case "WaitingRoom":
				return WaitingRoomMenu.Instance.chatImage;
			default:
				return null;
		}
	}

	/// <summary>
	/// The data string is not read; the rows are rebuilt from the hub queue. The new-message sprite
	/// is shown whenever the queue is non-empty, and only while the dialog is closed.
	/// </summary>
	public void UpdateChatCallback(string data)
	{
		UpdateChatHistory();

		//show that there are new message is the chat dialog is close
		if(GameManager.Instance.signalR.chatHub.chatMessageList.Count > 0)
		{
			SetChatNotification(true);
		}
		else //show that there are no messages
		{
			SetChatNotification(false);
		}
	}
}
