/*
 * Localizes the lobby tutorial screen: room list headers, mode descriptions, the create-room form
 * and six step texts. Text is fetched from LanguageLoad under SceneID.LobbyTut for the current
 * language. The static instance is claimed by Awake or lazily by the Instance getter, and the
 * claim triggers the first fill; OnDestroy clears it so a later scene can claim again. Calling
 * ChangeLobbyTutLanguage again refetches the data and rewrites every label.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyTutorial_Mapping : MonoBehaviour {

	public Text titleLobby;
	/// <summary>
	/// Several skip buttons share one string; every element must be assigned, or the fill loop
	/// throws on the first null.
	/// </summary>
	public Text[] skip;
	public Text createRoom;
	public Text quickPlay;

	public Text headerRoom;
	public Text headerMap;
	public Text headerMode;
	public Text headerPlayer;
	public Text headerStatus;

	public Text deadthMathDesc;
	public Text teamMathDesc;
	public Text bombDesc;
	public Text bossDesc;
	public Text captureFlagDesc;

	public Text roomNameLabel;
	public Text createMaxPlayer;
	public Text passwordLabel;
	public Text passwordPlaceHoldLabel;
	public Text joinPlaying;
	public Text allowChangeTeam;
	public Text allowInspector;
	public Text confirm;

	//STEP
	public Text step0;
	public Text step1;
	public Text step2;
	public Text step3;
	public Text step4;
	public Text step5;

	/// <summary>
	/// Holds the last fetched strings, replaced on each ChangeLobbyTutLanguage call.
	/// </summary>
	[HideInInspector] public LobbyTutorialText dataLanguage;

	static LobbyTutorial_Mapping instance;
	public static LobbyTutorial_Mapping Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<LobbyTutorial_Mapping>();
				instance.ChangeLobbyTutLanguage();
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			ChangeLobbyTutLanguage();
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void ChangeLobbyTutLanguage()
	{
		dataLanguage = (LobbyTutorialText)LanguageLoad.GetData(SceneID.LobbyTut, LanguageLoad.currentLanguage);

		for (int i = 0; i < skip.Length; i++)
		{
			skip[i].text = dataLanguage.skip;
		}
		
		titleLobby.text = dataLanguage.title;
		createRoom.text = dataLanguage.createRoom;
		quickPlay.text = dataLanguage.quickPlay;

		headerRoom.text = dataLanguage.headerRoom;
		headerMap.text = dataLanguage.headerMap;
		headerMode.text = dataLanguage.headerMode;
		headerPlayer.text = dataLanguage.headerNumberPlayer;
		headerStatus.text = dataLanguage.headerStatus;

		deadthMathDesc.text = dataLanguage.deadthMathDesc;
		teamMathDesc.text = dataLanguage.teamMathDesc;
		bombDesc.text = dataLanguage.bombDesc;
		captureFlagDesc.text = dataLanguage.captureFlagDesc;
		bossDesc.text = dataLanguage.bossDesc;

		// The create-room form reuses the list header strings for room name and max players, so
		// changing those entries changes both places.
		roomNameLabel.text =		dataLanguage.headerRoom;
		createMaxPlayer.text =	dataLanguage.headerNumberPlayer;
		// Placeholder and label show the same password string.
		passwordPlaceHoldLabel.text =		dataLanguage.passwordLabel;
		passwordLabel.text =		dataLanguage.passwordLabel;
		joinPlaying.text =		dataLanguage.joinPlaying;
		allowChangeTeam.text =			dataLanguage.allowChangeTeam;
		allowInspector.text =	dataLanguage.allowInspector;
		confirm.text =		dataLanguage.confirm;
		//STEP
		step0.text = dataLanguage.step0;
		step1.text = dataLanguage.step1;
		step2.text = dataLanguage.step2;
		step3.text = dataLanguage.step3;
		step4.text = dataLanguage.step4;
		step5.text = dataLanguage.step5;
		
	}
}
