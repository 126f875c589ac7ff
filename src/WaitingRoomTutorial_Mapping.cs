/*
 * Localizes the waiting room tutorial: column headers for both teams, kick and ready buttons, step
 * texts with their titles, and every skip button. Strings come from LanguageLoad under
 * SceneID.WaitingRoomTut for the current language. Awake or the lazy Instance getter claims the
 * static instance and runs the first fill; OnDestroy clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitingRoomTutorial_Mapping : MonoBehaviour {

	//HEADER
	public Text headerClassSwat;
	/// <summary>
	/// Each header pair shows one shared string, so the SWAT and terrorist columns always match.
	/// </summary>
	public Text headerClassTerrorist;
	public Text headerNameSwat;
	public Text headerNameTerrorist;
	public Text headerReadySwat;
	public Text headerReadyTerrorist;
	//BUTTON
	public Text kickLabel;
	public Text readyLabel;
	//SKIPS
	public Text[] skipLabels;
	//STEP
	public Text step0Title;
	/// <summary>
	/// Only steps 0, 4 and 5 carry a title label; steps 1 to 3 have body text alone.
	/// </summary>
	public Text step4Title;
	public Text step5Title;
	public Text step0;
	public Text step1;
	public Text step2;
	public Text step3;
	public Text step4;
	public Text step5;
	[HideInInspector] public WaitingRoomTutorialText dataLanguage;
	static WaitingRoomTutorial_Mapping instance;

	public static WaitingRoomTutorial_Mapping Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<WaitingRoomTutorial_Mapping>();
				instance.ChangeWaitingRoomTutLanguage(); ;
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			ChangeWaitingRoomTutLanguage();
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void ChangeWaitingRoomTutLanguage()
	{
		dataLanguage = (WaitingRoomTutorialText)LanguageLoad.GetData(SceneID.WaitingRoomTut, LanguageLoad.currentLanguage);

		headerClassSwat.text = dataLanguage.headerClass;
		headerNameSwat.text = dataLanguage.headerName;
		headerReadySwat.text = dataLanguage.headerReady;
		headerClassTerrorist.text = dataLanguage.headerClass;
		headerNameTerrorist.text = dataLanguage.headerName;
		headerReadyTerrorist.text = dataLanguage.headerReady;
		kickLabel.text = dataLanguage.kickLabel;
		readyLabel.text = dataLanguage.readyLabel;
		//STEP
		step0Title.text = dataLanguage.step0Title;
		step4Title.text = dataLanguage.step4Title;
		step5Title.text = dataLanguage.step5Title;
		step0.text = dataLanguage.step0;
		step1.text = dataLanguage.step1;
		step2.text = dataLanguage.step2;
		step3.text = dataLanguage.step3;
		step4.text = dataLanguage.step4;
		step5.text = dataLanguage.step5;
		//SKIP
		for (int i = 0; i < skipLabels.Length; i++)
		{
			// Every skip button receives the same string; an empty array sets none.
			skipLabels[i].text = dataLanguage.skipLabel;
		}

	}
}
