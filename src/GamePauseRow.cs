/*
 * Fills one pause-screen scoreboard row from a GamePausePlayer and styles it by characterSide,
 * taking icon, frame and marker sprites from the GamePausePanel.Instance singleton. SetTeamColor
 * applies the side's base palette and sprites. HighlightCurrentPlayer then swaps the team frames
 * for selected ones and recolours the text, so calling SetTeamColor afterwards would overwrite the
 * highlighted name colour.
 */
using UnityEngine;
using UnityEngine.UI;
public class GamePauseRow : MonoBehaviour {

	public Text playerName;
	public Text kill_death;
	public Text headshot;
	public Text exp;
	public Text gold;
	public Image characterIcon;
	public Image teamFrame;
	public Image selectedFrame;
	public Image teamMarker;
	public Image selectedMarker;

	/// <summary>
	/// Selects the palette and sprites; any value other than TERRORIST takes the else branches.
	/// </summary>
	public SoldierTeam characterSide = SoldierTeam.TERRORIST;

	static readonly Color grayColor = new Color32((byte)36, (byte)36, (byte)36, (byte)255);
	static readonly Color swatColor = new Color32((byte)0, (byte)216, (byte)255, (byte)255);
	static readonly Color terroristColor = new Color32((byte)109, (byte)23, (byte)0, (byte)255);

	public void DisplayData (GamePausePlayer player)
	{
		if (player != null) {
			gameObject.SetActive (true);
			
			playerName.text = player.name;
			kill_death.text = (player.kill + "/" + player.death);
			headshot.text = (player.headshot.ToString ());
			exp.text = (player.exp.ToString ());
			gold.text = (player.silver.ToString ());
			// Icons are laid out four per team, starting at team 1: team 2 with class value 1
			// gives (2-1)*4+1 = 5. Any index outside the array falls back to icon 0, which must
			// therefore exist.
			int iconIndex = (player.teamID - 1) * 4 + ((int)player.className);
			if (iconIndex > -1 && iconIndex < GamePausePanel.Instance.characterIcon.Length) {
				characterIcon.sprite = GamePausePanel.Instance.characterIcon [iconIndex];
			} else {
				characterIcon.sprite = GamePausePanel.Instance.characterIcon [0];
			}
		} else {
			// A null entry hides the row instead of showing stale values.
			gameObject.SetActive (false);
		}
	}

	public void HighlightCurrentPlayer (bool isMine)
	{
		teamFrame.gameObject.SetActive(!isMine);
		selectedFrame.gameObject.SetActive(isMine);
		teamMarker.gameObject.SetActive(!isMine);
		selectedMarker.gameObject.SetActive(isMine);

		// For the local player the name is always white, while the stat text keeps the side's
		// usual white or gray.
		if (isMine) {
			if(characterSide == SoldierTeam.TERRORIST)
			{
				kill_death.color = Color.white;
				headshot.color = Color.white;
				exp.color = Color.white;
				gold.color = Color.white;
			}
			else
			{
				kill_death.color = grayColor;
				headshot.color = grayColor;
				exp.color = grayColor;
				gold.color = grayColor;
				
				
			}
			playerName.color = Color.white;
			
		} else if (characterSide == SoldierTeam.TERRORIST) {
			kill_death.color = Color.white;
			headshot.color = Color.white;
			exp.color = Color.white;
			gold.color = Color.white;

			playerName.color = swatColor;
		} else {
			kill_death.color = grayColor;
			headshot.color = grayColor;
			exp.color = grayColor;
			gold.color = grayColor;

			playerName.color = terroristColor;
		}
	}

	public void SetTeamColor () {
		if (characterSide == SoldierTeam.TERRORIST) {
			playerName.color = swatColor;
			teamFrame.sprite = GamePausePanel.Instance.swatFrameSprite;
			teamMarker.sprite = GamePausePanel.Instance.swatMarkerSprite;
			kill_death.color = Color.white;
			headshot.color = Color.white;
			exp.color = Color.white;
			gold.color = Color.white;
		} else {
			playerName.color = terroristColor;
			teamFrame.sprite = GamePausePanel.Instance.terroristFrameSprite;
			teamMarker.sprite = GamePausePanel.Instance.terroristMarkerSprite;
			kill_death.color = grayColor;
			headshot.color = grayColor;
			exp.color = grayColor;
			gold.color = grayColor;
		}
	}
}
