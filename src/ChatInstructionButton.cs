using UnityEngine;
public class ChatInstructionButton : MonoBehaviour 
{
	public ChatPanel chatPanel;

	public int chatID;

	//set on the emoticon buttons: chatID is then the emoticon's id
	public bool isEmoticon;

	//fired when a user clicks on the instruction or emoticon button on the chat panel
	public void OnClick()
	{
		// Closes the panel before the message is built, so the quick command panel is hidden
		// whether or not the player is logged in.
		chatPanel.CloseChatOnClick();
		
		ChatRoomMessage message = new ChatRoomMessage(isEmoticon);

		//if logged in
		if(GameManager.Instance.signalR != null)
		{
			// Only the logged-in path sends to the room; offline the message is just added to the
			// local history.
			if(isEmoticon)
			{
				GameManager.Instance.signalR.chatHub.ChatEmoticonRoom(chatID);
			}
			else
			{
				GameManager.Instance.signalR.chatHub.ChatInstructionRoom(chatID);
			}
			message.userName = GameManager.Instance.signalR.dataCache.PLAYER.player_name;
		}
		else
		{
			message.userName = ChatPanel.userName;
		}
		message.chatID = chatID;

		chatPanel.AddChatMessageToHistory(message);

		GameplaySoundManager.Instance.PlayButtonPress();
	}
}
