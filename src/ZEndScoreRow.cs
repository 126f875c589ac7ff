/*
 * Fills an end-of-game score row with a name and score, either from given strings or from a result
 * whose name comes from that player's hero. The local player's row is highlighted by tinting every
 * background image, and the isChangedColor flag keeps repeated calls from repainting.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZEndScoreRow : MonoBehaviour {
	public Text name;
	public Text score;
	public Image[] imageBackgroundRow;
	private Color32 oldColor;
	private Color32 isMeColor = new Color32 (255, 179, 82, 255);
	public bool isChangedColor;

	private void Awake () {
		// Only the first image's color is saved, and restoring sets every image to it.
		if (imageBackgroundRow.Length > 0)
			oldColor = imageBackgroundRow [0].color;
		name.text = string.Empty;
		score.text = string.Empty;
	}
	
	public void SetInfo(string name, string score) {
		this.name.text = name;
		this.score.text = score;
	}
	
	public void SetInfo(ZombiePlayerEndGameResult data) {
		string nameTank = GameController.Instance.GetHeroController (data.playerID).zombiePlayerInfo.soldier.name;
		name.text = nameTank ;
		score.text = data.score.ToString();

		if (data.playerID == GameManager.Instance.zombiePlayerInfo.playerID) {
			SetColorMe();
		} else {
			RecoveryDefaultColor();
		}
	}

	public void SetColorMe() {
		if (!isChangedColor)  {
			for (int i = 0; i < imageBackgroundRow.Length; i++) {
				imageBackgroundRow [i].color = isMeColor; 
			}	
		}
		isChangedColor = true;
	}
	
	public void RecoveryDefaultColor() {
		if (isChangedColor) {
			for (int i = 0; i < imageBackgroundRow.Length; i++) {
				imageBackgroundRow [i].color = oldColor; 
			}	
		}
		isChangedColor = false;
	}
}
