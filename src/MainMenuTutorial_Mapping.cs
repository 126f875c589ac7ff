/*
 * Localizes the main menu tutorial's team, equipment, stat, multiplayer and step labels for the
 * current language, fetched under SceneID.MainMenuTut. The first claim of the static instance, by
 * Awake or the Instance getter, triggers the fill, and OnDestroy frees the slot. Calling
 * ChangeMainMenuTutLanguage again rewrites every label from freshly fetched data.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuTutorial_Mapping : MonoBehaviour {

	public Text changeTeam;
	public Text equipmentTitle;
	public Text HPStat;
	public Text criticalStat;
	public Text aimStat;
	public Text regenStat;
	public Text armorStat;
	public Text multiPlayer;
	public Text playNow;
	//SKIPS
	public Text[] skipLabels;
	//STEP
	public Text step0;
	public Text step1;
	public Text step2;

	/// <summary>
	/// Replaced on every fill; read by other code after the labels are set.
	/// </summary>
	[HideInInspector] public MainMenuTutorialText dataLanguage;

	static MainMenuTutorial_Mapping instance;
	public static MainMenuTutorial_Mapping Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<MainMenuTutorial_Mapping>();
				instance.ChangeMainMenuTutLanguage();
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			ChangeMainMenuTutLanguage();
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void ChangeMainMenuTutLanguage()
	{
		dataLanguage = (MainMenuTutorialText)LanguageLoad.GetData(SceneID.MainMenuTut, LanguageLoad.currentLanguage);

		changeTeam.text = dataLanguage.changeTeam;
		equipmentTitle.text =	dataLanguage.equipmentTitle;
		HPStat.text =		dataLanguage.HPStat ;
		criticalStat.text =		dataLanguage.criticalStat ;
		aimStat.text =		dataLanguage.aimStat ;
		regenStat.text =		dataLanguage.regenStat ;
		armorStat.text =		dataLanguage.armorStat ;
		multiPlayer.text =		dataLanguage.multiPlayer;
		playNow.text =		dataLanguage.playNow ;
		//SKIPS
		for (int i = 0; i < skipLabels.Length; i++)
		{
			// Every skip button gets the same string, so adding one only needs an entry in the
			// array.
			skipLabels[i].text = dataLanguage.skipLabel;
		}
		//STEP
		step0.text = dataLanguage.step0;
		step1.text = dataLanguage.step1;
		step2.text = dataLanguage.step2;
	}
}
