/*
 * Drives a tutorial copy of the lobby's create-room screen. An inherited step index moves forward
 * and back through step objects, showing one at a time, and stepping past either end loads another
 * scene. Alongside the steps, the player cycles through fixed option arrays for map, mode, player
 * count and a target whose meaning depends on the mode. The selected indices are only read on
 * confirm, which copies the chosen values into ChooseMapData and loads the tutorial waiting room.
 * Looping tweens feed their current value into callbacks that slide two arrows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;

public class LobbyTutorial : BaseTutorialMenu
{
	protected MapName[] mapCanSelect;
	protected GameMode[] modeCanSelect;
	protected int[] maxPlayerCanSelect;
	protected int[] killCanSelect;
	protected int[] roundCanSelect;

	/// <summary>
	/// Starting choices point into the arrays built in Start. Map 2 is CHINA_TOWN, mode 1 is
	/// TEAM_DEATH_MATCH and player index 4 gives 12. Any new default must stay within those arrays
	/// and within the preview arrays.
	/// </summary>
	int selectedMapIndex = 2;
	int selectedModeIndex = 1;
	int selectedMaxPlayerIndex = 4;
	int selectedKillIndex = 0;
	int selectedRoundIndex = 0;

	public GameObject createRoomDialog;

	public GameObject footerMenu;
	public GameObject contentMenu;

	public GameObject[] mapPreview;
	public GameObject[] modePreview;

	public Text numberPlayer;
	public Text target;

	public Text targetLabel;

	public Text mapLabel;
	public Text modeLabel;

	public Image createRoomArrow;
	public Image confirmCreateRoomArrow;
	
	void Start()
	{

		// Localized step texts, in the same order as the tutorial steps.
		desc = new string[]
		{
			LobbyTutorial_Mapping.Instance.dataLanguage.step0,
			LobbyTutorial_Mapping.Instance.dataLanguage.step1,
			LobbyTutorial_Mapping.Instance.dataLanguage.step2,
			LobbyTutorial_Mapping.Instance.dataLanguage.step3,
			LobbyTutorial_Mapping.Instance.dataLanguage.step4,
			LobbyTutorial_Mapping.Instance.dataLanguage.step5,
		};
		this.mapCanSelect = new MapName[]
		{
			MapName.FACTORY, MapName.REFUGE, MapName.CHINA_TOWN, MapName.BASEMENT, MapName.TRAIN, MapName.JAPAN, MapName.IRONWORK, MapName.JUNGLE
		};

		this.modeCanSelect = new GameMode[]
		{
			GameMode.DEATH_MATCH, GameMode.TEAM_DEATH_MATCH, GameMode.BOMB, GameMode.BOSS, GameMode.CAPTURE_THE_FLAG
		};

		this.maxPlayerCanSelect = new int[]
		{
			4, 6, 8, 10, 12
		};

		this.roundCanSelect = new int[]
		{
			5, 7, 9, 11
		};

		killCanSelect = new int[]
		{
			40, 50, 60
		};

		// Each tween runs 0.5 s one way and then back, forever. The first arrow swings between 0
		// and 15 on x, the confirm arrow between 0 and -15.
		LeanTween.value(gameObject, UpdateArrow, 0f, 15f, 0.5f).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();
		LeanTween.value(gameObject, UpdateConfirmCreateRoomArrow, 0f, -15f, 0.5f).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();

		LeanTween.value(gameObject, UpdateGlow, 1f, 0.5f, 0.5f).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();

		StartCoroutine(UpdateDescription());


		// Hides every step and shows only the current one, if the inherited index is in range.
		for (int i = 0; i < this.tutorialStepObject.Length; i++)
		{
			this.tutorialStepObject[i].gameObject.SetActive(false);
		}

		if(this.localTutorialStep < this.tutorialStepObject.Length)
		{
			this.tutorialStepObject[localTutorialStep].gameObject.SetActive(true);
		}

		// These index into the option arrays, so they must run after those arrays are built above.
		this.SetMapInfo();
		this.SetModeInfo();
		this.SetMaxPlayer();
		this.SetTargetInfo();
	}

	public void NextTutorial()
	{
		descIndex = 0;

		this.localTutorialStep++;
		for (int i = 0; i < this.tutorialStepObject.Length; i++)
		{
			this.tutorialStepObject[i].gameObject.SetActive(false);
		}

		if(this.localTutorialStep < this.tutorialStepObject.Length)
		{
			this.tutorialStepObject[localTutorialStep].gameObject.SetActive(true);
		}
		else
		{
			// Advancing past the last step finishes the tutorial by confirming the room with the
			// current selections.
			ConfirmCreateRoomDialogOnClick();
		}

		// Reaching step 2 swaps the lobby menus for the create-room dialog. PrevTutorial undoes
		// this when returning to step 1.
		switch(localTutorialStep)
		{
			case 2:
				createRoomDialog.SetActive(true);
				footerMenu.SetActive(false);
				contentMenu.SetActive(false);
			break;
		}
		MenuSoundManager.Instance.PlayButtonPress();
	}

	public void PrevTutorial()
	{
		descIndex = 0;

		localTutorialStep--;
		for (int i = 0; i < this.tutorialStepObject.Length; i++)
		{
			this.tutorialStepObject[i].gameObject.SetActive(false);
		}

		// Going back from step 0 leaves for the main menu tutorial scene. The switch below still
		// runs with the index at -1.
		if(this.localTutorialStep > -1)
		{
			this.tutorialStepObject[localTutorialStep].gameObject.SetActive(true);
		}
		else
		{
			SceneManager.LoadScene("MainMenu Tutorial");
		}

		switch(localTutorialStep)
		{
			case 1:
				createRoomDialog.SetActive(false);
				footerMenu.SetActive(true);
				contentMenu.SetActive(true);
			break;
		}
		MenuSoundManager.Instance.PlayButtonPress();
	}

	public void SkipTutorial()
	{
		SceneManager.LoadScene("MainMenu");
		MenuSoundManager.Instance.PlayButtonPress();
	}
	

	public void CreateRoomOnClick()
	{
		// Opens the dialog directly, then advances the step. If that lands on step 2, the same
		// panel state is applied again.
		createRoomDialog.SetActive(true);
		footerMenu.SetActive(false);
		contentMenu.SetActive(false);

		NextTutorial();
		MenuSoundManager.Instance.PlayButtonPress();
	}

	public void ConfirmCreateRoomDialogOnClick()
	{
		// With the default indices this stores CHINA_TOWN, TEAM_DEATH_MATCH, a target of
		// roundCanSelect[0] = 5 and 12 players.
		ChooseMapData.MapName = mapCanSelect[selectedMapIndex];
		ChooseMapData.ModeName = modeCanSelect[selectedModeIndex];
		// Only death match uses a kill count. Every other mode stores a round count.
		if ((int)modeCanSelect[selectedModeIndex] == (int)GameMode.DEATH_MATCH)
		{
			ChooseMapData.Target = killCanSelect[selectedKillIndex];
		}
		else
		{
			ChooseMapData.Target = roundCanSelect[selectedRoundIndex];
		}
		ChooseMapData.NumberPlayer = maxPlayerCanSelect[selectedMaxPlayerIndex];
		ChooseMapData.Difficulty = BotLevel.TUTORIAL;
		SceneManager.LoadScene("WaitingRoom Tutorial");
		MenuSoundManager.Instance.PlayButtonPress();
	}

	public void NextMap()
	{
		// Wraps forward, so with 8 maps index 7 becomes 8 % 8 = 0.
		selectedMapIndex = (selectedMapIndex + 1) % mapCanSelect.Length;
		SetMapInfo();
		MenuSoundManager.Instance.PlayButtonPress();
	}

	public void PrevMap()
	{
		// Wraps backward, so index 0 becomes 7.
		selectedMapIndex--;
		if (selectedMapIndex < 0)
		{
			selectedMapIndex = mapCanSelect.Length - 1;
		}
		SetMapInfo();
		MenuSoundManager.Instance.PlayButtonPress();
	}

	public void NextMode()
	{
		selectedModeIndex = (selectedModeIndex + 1) % modeCanSelect.Length;
		SetModeInfo();
		MenuSoundManager.Instance.PlayButtonPress();
	}

	public void PrevMode()
	{
		selectedModeIndex--;
		if (selectedModeIndex < 0)
		{
			selectedModeIndex = modeCanSelect.Length - 1;
		}
		SetModeInfo();
		MenuSoundManager.Instance.PlayButtonPress();
	}

	public void NextMaxPlayer()
	{
		// Cycles in one direction only, so 12 goes back to 4.
		selectedMaxPlayerIndex = (selectedMaxPlayerIndex + 1) % maxPlayerCanSelect.Length;
		SetMaxPlayer();
		MenuSoundManager.Instance.PlayButtonPress();
	}

	public void NextTarget()
	{
		// Advances only the list for the current mode. The other index keeps its value and shows
		// again if the mode switches back.
		if ((int)modeCanSelect[selectedModeIndex] == (int)GameMode.DEATH_MATCH)
		{
			selectedKillIndex = (selectedKillIndex + 1) % killCanSelect.Length;
		}
		else
		{
			selectedRoundIndex = (selectedRoundIndex + 1) % roundCanSelect.Length;
		}
		SetTargetInfo();
		MenuSoundManager.Instance.PlayButtonPress();
	}

	/// <summary>
	/// Previews are indexed by the map index, so mapPreview must follow the order of mapCanSelect.
	/// </summary>
	private void SetMapInfo()
	{
		for (int i = 0; i < mapPreview.Length; i++)
		{
			this.mapPreview[i].gameObject.SetActive(false);
		}
		this.mapPreview[selectedMapIndex].gameObject.SetActive(true);
		this.mapLabel.text = ServiceUtils.GetMapName(mapCanSelect[selectedMapIndex]);
	}

	/// <summary>
	/// Previews are indexed the same way, so modePreview must follow the order of modeCanSelect.
	/// </summary>
	private void SetModeInfo()
	{
		for (int i = 0; i < modePreview.Length; i++)
		{
			this.modePreview[i].gameObject.SetActive(false);
		}
		this.modePreview[selectedModeIndex].gameObject.SetActive(true);
		this.modeLabel.text = ServiceUtils.GetModeName(modeCanSelect[selectedModeIndex]);
		if ((int)modeCanSelect[selectedModeIndex] == (int)GameMode.DEATH_MATCH)
		{
			this.targetLabel.text = LobbyTutorial_Mapping.Instance.dataLanguage.headerTargetKills;
		}
		else
		{
			this.targetLabel.text = LobbyTutorial_Mapping.Instance.dataLanguage.headerTargetRounds;
		}
		// A mode change can switch between kills and rounds, so the target value is refreshed too.
		SetTargetInfo();
	}

	private void SetMaxPlayer()
	{
		this.numberPlayer.text = maxPlayerCanSelect[selectedMaxPlayerIndex].ToString();
	}

	private void SetTargetInfo()
	{
		if ((int)modeCanSelect[selectedModeIndex] == (int)GameMode.DEATH_MATCH)
		{
			this.target.text = killCanSelect[selectedKillIndex].ToString();
		}
		else
		{
			this.target.text = roundCanSelect[selectedRoundIndex].ToString();
		}
	}

	/// <summary>
	/// Tween callback. It moves only x and keeps y, then reapplies the shared glowColor.
	/// </summary>
	void UpdateArrow(float hi)
	{
		var pos = createRoomArrow.rectTransform.anchoredPosition;
		pos.x = hi;
		this.createRoomArrow.rectTransform.anchoredPosition = pos;
		this.createRoomArrow.color = glowColor;
	}

	/// <summary>
	/// Same as UpdateArrow, for the confirm arrow, driven by the tween that runs toward -15.
	/// </summary>
	void UpdateConfirmCreateRoomArrow(float hi)
	{
		var pos = confirmCreateRoomArrow.rectTransform.anchoredPosition;
		pos.x = hi;
		this.confirmCreateRoomArrow.rectTransform.anchoredPosition = pos;
		this.confirmCreateRoomArrow.color = glowColor;
	}
}
