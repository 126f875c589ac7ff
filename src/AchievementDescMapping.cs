/*
 * Loads the current language's achievement descriptions from a JSON resource into a
 * string-to-string dictionary and answers lookups by key. Whichever of Awake or the Instance
 * getter first claims the static slot fills the dictionary once, and OnDestroy empties the slot so
 * the next access searches the scene again.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class AchievementDescMapping : MonoBehaviour {

	public Dictionary<string, string> descAchievement;
	static AchievementDescMapping instance;
	public static AchievementDescMapping Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType<AchievementDescMapping>();
				instance.SetDescAchievement();
			}
			return instance;
		}
	}

	private void Awake()
	{
		if(instance == null)
		{
			instance = this;
			SetDescAchievement();
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	void SetDescAchievement()
	{
		//FIND DATA REL PATH Data/Language/2/AchievementDesc
		string dataRelPath = "Data/Language/" + LanguageLoad.currentLanguage.ToString() + "/AchievementDesc";
		//GET DATA
		string dataJson = LanguageLoad.LoadTextFromResource(dataRelPath);
		descAchievement = JsonConvert.DeserializeObject<Dictionary<string, string>>(dataJson);
	}

	public string GetDesc(string key)
	{
		// A key missing from the JSON makes the dictionary indexer throw KeyNotFoundException
		// rather than return null.
		string value =  descAchievement[key].ToString();
		return value;
	}
}
