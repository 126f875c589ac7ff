/*
 * Localizes the message menu. The MessageMenu JSON resource for the current language is
 * deserialized with Newtonsoft.Json into a static cache shared by all instances, then copied onto
 * the menu's Text fields. The first object to wake, or the one located by Instance, becomes the
 * static instance and runs Init. Init reloads only when the cache is empty or the language has
 * changed since the last load. The data class also holds messages that have no Text field here;
 * these stay readable through dataLanguage.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

/// <summary>
/// Message menu language data.
/// </summary>
public class MessageMenuLanguageData : IText
{
	public string chat_World;
	public string chat_System;
	public string chat_Mail;
	public string chatPlaceHolder;
	public string sendLabel;
	public string openLabel;
	public string claimLabel;
	public string deleteLabel;
	public string viewInShopLabel;
	public string damageLabel;
	public string fireRateLabel;
	public string recoilLabel;
	public string ammoLabel;
	public string cgzGrenadesSuccess;
	public string getGrenadeFailes;
	public string receiveMailRewardSuccess;
	public string receiveMailRewardError;
}

/// <summary>
/// Message menu language map.
/// </summary>
public class MessageMenuLanguageMap : MonoBehaviour
{
	public Text chat_World;
	public Text chat_System;
	public Text chat_Mail;
	public Text chatPlaceHolder;
	public Text sendLabel;
	public Text openLabel;
	public Text claimLabel;
	public Text deleteLabel;
	public Text viewInShopLabel;
	public Text damageLabel;
	public Text fireRateLabel;
	public Text recoilLabel;
	public Text ammoLabel;
	public MessageMenuLanguageData dataLanguage;
	private static MessageMenuLanguageData data;
	private static Language currentLanguage;
	private static MessageMenuLanguageMap instance;

	void Awake ()
	{
		if (instance == null)
		{
			instance = this;
            Init();
		}
	}

    public static MessageMenuLanguageMap Instance
    {
        get
        {
            // Requires an active MessageMenuLanguageMap in the loaded scenes; OnDestroy nulls
            // instance, so the next access searches again.
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<MessageMenuLanguageMap>();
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
        if (data == null || currentLanguage != LanguageLoad.currentLanguage)
        {
            LoadData();
        }
        dataLanguage = data;
        ChangeMessageMenuLanguage();
    }

    void LoadData()
    {
        currentLanguage = LanguageLoad.currentLanguage;
        var nameData = "Data/Language/" + LanguageLoad.currentLanguage.ToString() + "/MessageMenu";
        // DeserializeObject maps JSON keys onto the public fields by name; keys with no matching
        // field are ignored, and fields absent from the JSON remain null.
        data = JsonConvert.DeserializeObject<MessageMenuLanguageData>(LanguageLoad.LoadTextFromResource(nameData));
    }

	public void ChangeMessageMenuLanguage()
	{
		chat_World.text = dataLanguage.chat_World;

		chat_System.text = dataLanguage.chat_System;

		chat_Mail.text = dataLanguage.chat_Mail;

		chatPlaceHolder.text = dataLanguage.chatPlaceHolder;

		sendLabel.text = dataLanguage.sendLabel;
		openLabel.text = dataLanguage.openLabel;
		claimLabel.text = dataLanguage.claimLabel;
		deleteLabel.text = dataLanguage.deleteLabel;
		viewInShopLabel.text = dataLanguage.viewInShopLabel;
		damageLabel.text = dataLanguage.damageLabel;
		fireRateLabel.text = dataLanguage.fireRateLabel;
		recoilLabel.text = dataLanguage.recoilLabel;
		ammoLabel.text = dataLanguage.ammoLabel;
	}
}
