using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the in-battle chat history: who sent it and either the quick command text or the
/// emoticon picture.
/// </summary>
public class ChatHistoryRow : MonoBehaviour
{
    public Text userName;
    public Text chatMessage;
    public Image emoticon;

    /// <summary>
    /// Emoticon pictures indexed by the message's chatID.
    /// </summary>
    public Sprite[] emoticonSprites;

    /// <summary>
    /// A null message hides the row.
    /// </summary>
    public void UpdateMessage(ChatRoomMessage message)
    {
        if (message == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        userName.text = message.userName;

        if (message.isEmoticon)
        {
            chatMessage.text = string.Empty;
            bool hasSprite = message.chatID >= 0 && message.chatID < emoticonSprites.Length;
            if (hasSprite)
            {
                emoticon.sprite = emoticonSprites[message.chatID];
            }
            emoticon.gameObject.SetActive(hasSprite);
        }
        else
        {
            chatMessage.text = ChatPanel.ConvertCodeToInstruction(message.chatID);
            emoticon.gameObject.SetActive(false);
        }
    }
}
