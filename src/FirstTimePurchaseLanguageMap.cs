/*
 * Holds the first-time-purchase strings for the current language. They are loaded from the
 * FirstTimePurchase JSON resource into a static cache shared by all instances and reloaded only
 * when LanguageLoad.currentLanguage changes. The first object to wake, or the one found by
 * Instance, becomes the static instance and runs Init.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

/// <summary>
/// First time purchase language data.
/// </summary>
public class FirstTimePurchaseLanguageData : IText
{
	public string firstPurchase_Title;
	public string firstPurchase_Topup;
	public string purchase;
	public string claimLabel;
	public string accept;
	public string possessedText;
}

/// <summary>
/// First time purchase language map.
/// </summary>
public class FirstTimePurchaseLanguageMap : MonoBehaviour
{
	public FirstTimePurchaseLanguageData dataLanguage;
	private static FirstTimePurchaseLanguageData data;
	private static Language currentLanguage;
	private static FirstTimePurchaseLanguageMap instance;

	void Awake ()
	{
		if (instance == null)
		{
			instance = this;
            Init();
		}
	}

    public static FirstTimePurchaseLanguageMap Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<FirstTimePurchaseLanguageMap>();
                instance.Init();
            }
            return instance;
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Init only copies the cached data into dataLanguage; it writes no Text component.
    /// </summary>
    public void Init()
    {
        if (data == null || currentLanguage != LanguageLoad.currentLanguage)
        {
            LoadData();
        }
        dataLanguage = data;
    }

    void LoadData()
    {
        currentLanguage = LanguageLoad.currentLanguage;
        // The path uses the language enum's name, as in Data/Language/<name>/FirstTimePurchase.
        var nameData = "Data/Language/" + LanguageLoad.currentLanguage.ToString() + "/FirstTimePurchase";
        data = JsonConvert.DeserializeObject<FirstTimePurchaseLanguageData>(LanguageLoad.LoadTextFromResource(nameData));
    }

	public void ChangeFirstTimePurchaseLanguage()
	{
	}
}
