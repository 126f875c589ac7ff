/*
 * Localizes the event panel. The current language's EventPanel JSON resource is deserialized once
 * into a static cache shared by every instance, and the strings are then written onto the Text
 * fields wired in the Inspector. Awake or the Instance getter registers the first object as the
 * static instance and runs Init. Init reloads only when nothing is cached or
 * LanguageLoad.currentLanguage differs from the language last loaded. OnDestroy clears the static
 * instance, so a later Instance call searches the scene again.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class EventPanelLanguageMap : MonoBehaviour
{
	public Text eventPanelTitle;
	public Text firstPurchaseLabel1;
	public Text firstPurchaseLabel2;
	public Text freeGunLabel;
	public Text vipLabel;
	public Text[] timeRemainingLabel;
	public Text midFirstPurLabel;
	public Text freeGunTrialLabel;
	public Text freeGunMessage;
	public Text useGunLabel;
	public Text vipPurchaseLabel;
	public Text newVipPackLabel;
	public Text goldBonus;
	public Text silverBonus;
	public Text endDate1;
	public Text endDate2;
	public Text buyNowWithOnly;

	public EventPanelLanguageData dataLanguage;
	private static EventPanelLanguageData data;
	private static Language currentLanguage;
	private static EventPanelLanguageMap instance;

	// Use this for initialization
	void Awake () {
		// Only the first object to wake registers and gets its labels set; a later copy is not
		// initialized and keeps its Inspector text.
		if (instance == null)
		{
			instance = this;
            Init();
		}
	}

    public static EventPanelLanguageMap Instance
    {
        get
        {
            if (instance == null)
            {
                // Expects an active EventPanelLanguageMap in the loaded scenes; the found object
                // is initialized before it is returned.
                instance = GameObject.FindObjectOfType<EventPanelLanguageMap>();
                instance.Init();
            }
            return instance;
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void Init()
    {
        // Example: the cache was filled for one language and LanguageLoad.currentLanguage now
        // holds another, so the comparison is true and LoadData reads the new file before the
        // labels are rewritten.
        if (data == null || currentLanguage != LanguageLoad.currentLanguage)
        {
            LoadData();
        }
        dataLanguage = data;
        ChangeEventPanelLanguage();
    }

    void LoadData()
    {
        currentLanguage = LanguageLoad.currentLanguage;
        var nameData = "Data/Language/" + LanguageLoad.currentLanguage.ToString() + "/EventPanel";
        data = JsonConvert.DeserializeObject<EventPanelLanguageData>(LanguageLoad.LoadTextFromResource(nameData));
    }

    public void ChangeEventPanelLanguage()
    {
        eventPanelTitle.text = dataLanguage.eventPanelTitle;

        // Both first-purchase labels show the same firstPurchaseLabel string.
        firstPurchaseLabel1.text = dataLanguage.firstPurchaseLabel;

        firstPurchaseLabel2.text = dataLanguage.firstPurchaseLabel;

        freeGunLabel.text = dataLanguage.freeGunLabel;

        vipLabel.text = dataLanguage.vipLabel;

        // Every element gets the same string; an empty array sets nothing.
        for (int i = 0; i < timeRemainingLabel.Length; i++)
        {
            timeRemainingLabel[i].text = dataLanguage.timeRemainingLabel;
        }

        midFirstPurLabel.text = dataLanguage.midFirstPurLabel;

        freeGunTrialLabel.text = dataLanguage.freeGunTrialLabel;

        freeGunMessage.text = dataLanguage.freeGunMessage;

        useGunLabel.text = dataLanguage.useGunLabel;

        vipPurchaseLabel.text = dataLanguage.vipPurchaseLabel;

        newVipPackLabel.text = dataLanguage.newVipPackLabel;

        buyNowWithOnly.text = dataLanguage.buyNowWithOnly;
    }
}
