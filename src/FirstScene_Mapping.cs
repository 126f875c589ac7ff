/*
 * Localizes the first scene's skip label and supplies its eight talk lines in the current
 * language. It uses a static instance that loads the text when Awake or the Instance getter first
 * claims it.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class FirstScene_Mapping : MonoBehaviour {

	public Text skipLabel;

	private FirstSceneText dataLanguage;

	static FirstScene_Mapping instance;
	public static FirstScene_Mapping Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<FirstScene_Mapping>();
				instance.ChangeFirstSceneLanguage(); ;
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			ChangeFirstSceneLanguage();
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void ChangeFirstSceneLanguage()
	{
		dataLanguage = (FirstSceneText)LanguageLoad.GetData(SceneID.FirstSceneTut, LanguageLoad.currentLanguage);

		skipLabel.text = dataLanguage.skipLabel;
	}

	public string[] GetTalkStrings()
	{
		// Reloads first, so the returned lines follow the language current at call time and not
		// the one set when Awake ran.
		ChangeFirstSceneLanguage();
		string[] st = { dataLanguage.talk0 , dataLanguage.talk1, dataLanguage.talk2, dataLanguage.talk3, dataLanguage.talk4, dataLanguage.talk5, dataLanguage.talk6, dataLanguage.talk7 };

		return st;
	}


}
