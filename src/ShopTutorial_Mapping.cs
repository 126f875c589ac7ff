/*
 * Localizes the shop tutorial. The stat, status, equip and upgrade labels are arrays because the
 * same caption repeats across several item rows, and each element gets the one matching string.
 * Data comes from LanguageLoad under SceneID.ShopTut for the current language. Awake or the
 * Instance getter claims the static instance and runs the first fill; OnDestroy releases it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopTutorial_Mapping : MonoBehaviour {

	public Text changeTeamText;
	/// <summary>
	/// Arrays may be empty, in which case the matching loop simply sets nothing, but any null
	/// element throws during the fill.
	/// </summary>
	public Text[] damageLabel;
	public Text[] recoilLabel;
	public Text[] fireRateLabel;
	public Text[] ammoLabel;
	public Text[] statusLabel;
	public Text multiplayerLabel;
	public Text missonLabel;
	public Text[] equipLabels;
	public Text[] upgradeLabels;
	//STEP
	public Text step0;
	/// <summary>
	/// Populated by ChangeShopTutLanguage before any label is written, so readers see the strings
	/// that are on screen.
	/// </summary>
	[HideInInspector] public ShopTutorialText dataLanguage;
	static ShopTutorial_Mapping instance;

	public static ShopTutorial_Mapping Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<ShopTutorial_Mapping>();
				instance.ChangeShopTutLanguage(); ;
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			ChangeShopTutLanguage();
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void ChangeShopTutLanguage()
	{
		dataLanguage = (ShopTutorialText)LanguageLoad.GetData(SceneID.ShopTut, LanguageLoad.currentLanguage);

		changeTeamText.text = dataLanguage.changeTeamText;

		// Each loop copies a single string into every row of its group; for example, three damage
		// labels all receive dataLanguage.damageLabel.
		for (int i = 0; i < damageLabel.Length; i++)
		{
			damageLabel[i].text = dataLanguage.damageLabel;
		}
		for (int i = 0; i < recoilLabel.Length; i++)
		{
			recoilLabel[i].text = dataLanguage.recoilLabel;
		}
		for (int i = 0; i < fireRateLabel.Length; i++)
		{
			fireRateLabel[i].text = dataLanguage.fireRateLabel;
		}
		for (int i = 0; i < ammoLabel.Length; i++)
		{
			ammoLabel[i].text = dataLanguage.ammoLabel;
		}
		for (int i = 0; i < statusLabel.Length; i++)
		{
			statusLabel[i].text = dataLanguage.statusLabel;
		}
		for (int i = 0; i < equipLabels.Length; i++)
		{
			equipLabels[i].text = dataLanguage.equipLabel;
		}
		for (int i = 0; i < upgradeLabels.Length; i++)
		{
			upgradeLabels[i].text = dataLanguage.upgradeLabel;
		}

		multiplayerLabel.text = dataLanguage.multiplayerLabel;
		missonLabel.text = dataLanguage.missonLabel;
		//STEP
		step0.text = dataLanguage.step0;
	}
}
