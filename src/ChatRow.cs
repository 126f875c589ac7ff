/*
 * Fills one chat row from a message, or hides the row when given null. Sprites come from the
 * ChatDialog reached through MessageMenu.Instance. The team flag chooses between the terrorist and
 * swat arrays, and out-of-range indices fall back to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatRow : MonoBehaviour 
{
	private static readonly Color otherPlayerColor = new Color32(188, 238, 255, 255);
	private static readonly Color currentPlayerColor = new Color32(251, 255, 000, 255);

	public Text timeReceive;
	public Text userName;
	public Text chatMessage;

	public Image soldierAvatar;
	public Image soldierRank;
	public Image chatFrame;

	public void UpdateMessage(ChatMessage message)
	{
		if(message != null)
		{
			gameObject.SetActive(true);

			userName.text = message.name;
			chatMessage.text = message.message;
			timeReceive.text = message.time;

			//soldier
			//rank
			int rank = message.rank;
			// Rank is bounded by the length of the terrorist rank array but also indexes swatRank,
			// so both arrays need at least that many entries.
			if(rank < 0 || rank >= MessageMenu.Instance.chatDialog.terroristRank.Length)
			{
				rank = 0;
			}

			//avatar
			int soldier = message.soldier;
			// Only soldier values 0 to 3 are kept, so each avatar array needs four sprites; for
			// example, 5 becomes 0.
			if(soldier < 0 || soldier > 3)
			{
				soldier = 0;
			}

			// Any isTerrorist value other than 1 selects the swat sprites.
			if(message.isTerrorist == 1)
			{
				soldierRank.sprite = MessageMenu.Instance.chatDialog.terroristRank[rank];
				soldierAvatar.sprite = MessageMenu.Instance.chatDialog.terroristAvatar[soldier];
			}
			else
			{
				soldierRank.sprite = MessageMenu.Instance.chatDialog.swatRank[rank];
				soldierAvatar.sprite = MessageMenu.Instance.chatDialog.swatAvatar[soldier];
			}

			//highlight yourself
			if(message.isMe)
			{
				userName.color = currentPlayerColor;
			}
			else
			{
				userName.color = otherPlayerColor;
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
