/*
 * Fills a mid-game score row with five columns: name, kill, support, protect and score. Texts come
 * either from strings or from a result, with the name taken from the soldier of that player's
 * hero. The row whose playerID matches the local player is tinted. The isChangedColor flag means
 * each color loop runs only when the highlight state actually flips.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZTopScoreRow : MonoBehaviour {
	public Text name;
	public Text kill;
	public Text support;
	public Text protect;
	public Text score;
	public Image[] imageBackgroundRow;
	private Color32 oldColor;
	private Color32 isMeColor = new Color32 (255, 179, 82, 255);
	private bool isChangedColor ;

	private void Awake () {
		if (imageBackgroundRow.Length > 0)
			oldColor = imageBackgroundRow [0].color;
		name.text = string.Empty;
		kill.text = string.Empty;
		support.text = string.Empty;
		protect.text = string.Empty;
		score.text = string.Empty;
	}

	public void SetInfo(string name, string kill, string support, string project, string score) {
		this.name.text = name;
		this.kill.text = kill;
		this.support.text = support;
		// The parameter named project is written into the protect column.
		this.protect.text = project;
		this.score.text = score;
	}

	public void SetInfo(ZombiePlayerMiddleGameResult data) {
		string nameTank = GameController.Instance.GetHeroController (data.playerID).zombiePlayerInfo.soldier.name;
		name.text = nameTank ;
		kill.text = data.kill.ToString();
		support.text = data.support.ToString();
		protect.text = data.protect.ToString();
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
