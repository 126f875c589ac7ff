/*
 * Fills the enhancement tutorial's UI Text labels with strings in the current language. The
 * strings come from LanguageLoad under SceneID.EnhancementTut, cast to EnhancementTutorialText.
 * Either Awake or the lazy Instance getter (via FindObjectOfType) claims the static instance, and
 * whichever does runs the first fill; OnDestroy releases it. dataLanguage stays public so other
 * code can read the loaded strings after a fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnhancementTutorial_Mapping : MonoBehaviour {

	public Text enhanceTitle;
	public Text damageTabName;
	public Text fireRateTabName;
	public Text accuracyTabName;
	public Text ammoTabName;
	public Text upgradeButtonText;
	public Text finishBtnText;
	public Text skilLabel;
	public Text enhancementTutTitle;
	public Text attributeName;

	[HideInInspector] public EnhancementTutorialText dataLanguage;

	static EnhancementTutorial_Mapping instance;
	public static EnhancementTutorial_Mapping Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<EnhancementTutorial_Mapping>();
				instance.ChangeEnhancementLanguage(); ;
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			ChangeEnhancementLanguage();
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void ChangeEnhancementLanguage()
	{
		dataLanguage = (EnhancementTutorialText)LanguageLoad.GetData(SceneID.EnhancementTut, LanguageLoad.currentLanguage);

		enhanceTitle.text = dataLanguage.enhanceTitle;
		damageTabName.text = dataLanguage.damageTabName;
		fireRateTabName.text = dataLanguage.fireRateTabName;
		accuracyTabName.text = dataLanguage.accuracyTabName;
		ammoTabName.text = dataLanguage.ammoTabName;
		upgradeButtonText.text = dataLanguage.upgradeButtonText;
		finishBtnText.text = dataLanguage.finishBtnText;
		skilLabel.text = dataLanguage.skipLabel;
		enhancementTutTitle.text = dataLanguage.enhancementTutTitle;
		// attributeName reuses the damage tab text instead of a separate entry.
		attributeName.text = dataLanguage.damageTabName;
	}
}
