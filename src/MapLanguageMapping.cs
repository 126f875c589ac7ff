/*
 * Localizes the in-match map UI. The Map-scene strings for the current language are fetched from
 * LanguageLoad.GetData, cached statically across instances, and copied onto the Text fields wired
 * in the Inspector. Awake or the Instance getter sets the first-come static instance and runs
 * Init, which reloads only when the cache is empty or the language changed, then applies the
 * strings. MapLanguageText is the data shape; it carries more strings than ChangeMapLanguage
 * writes, so entries such as talkingText are only reachable through dataLanguage.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class MapLanguageMapping : MonoBehaviour 
{
	public Text surrenderLabel;
	public Text coverMeLabel;
	public Text holdPossitionLabel;
	public Text topLabel;
	public Text bottomLabel;
	public Text rightLabel;
	public Text leftLabel;
	public Text stayCloseLabel;
	public Text goodGameLabel;
	public Text allAttackLabel;
	public Text retreatLabel;
	public Text okLabel;
	public Text resumeLabel;
	public Text declineLabel;
	public Text leaveLabel;
	public Text doubleReward;
	public Text playerNameLabel;
	public Text waitingText;
	public Text dynamicJoystickLabel;
	public Text customizeUILabel;
	public Text rateLabel;
	public Text feedbackLabel;
	public Text resetLabel;
	public Text setingDesc;
	public Text uiTransparentTitle;
	public Text confirmLabel;

	public Text tut1Text;
	public Text tut1Title;

	public Text tut2Text;
	public Text tut2Title;

	public Text tut3Text;
	public Text tut3Title;

	public Text tut4Text;
	public Text tut4Title;

	public Text tut5Text;
	public Text tut5Title;

	public Text tut6Text;
	public Text tut6Title;

	public Text skipLabel;
	public Text moveRight;

	public Text failLabel;
	public Text exitLabel;

	public Text preparing;
	public Text emoticonTitle;
	public Text instroductionTitle;

	public Text[] gotItlabel;
	public MapLanguageText dataLanguage;
	private static MapLanguageText data;
	/// <summary>
	/// Public, unlike the other language caches; assigning it a value other than
	/// LanguageLoad.currentLanguage makes the next Init reload.
	/// </summary>
	public static Language currentLanguage;
	private static MapLanguageMapping instance;

	void Awake()
	{
		// A second MapLanguageMapping that wakes while one is registered is skipped, so its labels
		// keep their Inspector text.
		if (instance == null)
		{
			instance = this;
            Init();
		}
	}

    public static MapLanguageMapping Instance
    {
        get
        {
            if (instance == null)
            {
                // Expects an active MapLanguageMapping in the loaded scenes; the found object runs
                // Init before it is returned.
                instance = GameObject.FindObjectOfType<MapLanguageMapping>();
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
        // holds another, so the comparison is true and LoadData runs before the labels are
        // rewritten.
        if (data == null || currentLanguage != LanguageLoad.currentLanguage)
        {
            LoadData();
        }
        // dataLanguage refers to the shared static object, so every initialized instance reads the
        // same strings.
        dataLanguage = data;
        ChangeMapLanguage();
	}

	public void LoadData()
	{
		currentLanguage = LanguageLoad.currentLanguage;
		// The cast turns the generic result into MapLanguageText. An object of any other type
		// throws InvalidCastException, while null is stored as is and makes ChangeMapLanguage
		// throw on its first read.
		data = (MapLanguageText)LanguageLoad.GetData(SceneID.Map, LanguageLoad.currentLanguage);
	}

	/// <summary>
	/// Copies strings field by field. Each Text field must be assigned in the Inspector, since a
	/// null reference throws and stops the remaining assignments.
	/// </summary>
	public void ChangeMapLanguage()
	{
		surrenderLabel.text = dataLanguage.surrenderLabel;

		coverMeLabel.text = dataLanguage.coverMeLabel;

		holdPossitionLabel.text = dataLanguage.holdPossitionLabel;

		topLabel.text = dataLanguage.topLabel;

		bottomLabel.text = dataLanguage.bottomLabel;

		rightLabel.text = dataLanguage.rightLabel;

		leftLabel.text = dataLanguage.leftLabel;

		stayCloseLabel.text = dataLanguage.stayCloseLabel;

		goodGameLabel.text = dataLanguage.goodGameLabel;

		allAttackLabel.text = dataLanguage.allAttackLabel;

		retreatLabel.text = dataLanguage.retreatLabel;

		okLabel.text = dataLanguage.okLabel;

		declineLabel.text = dataLanguage.declineLabel;

		leaveLabel.text = dataLanguage.leaveLabel;

		doubleReward.text = dataLanguage.doubleReward;

		playerNameLabel.text = dataLanguage.playerNameLabel;

		waitingText.text = dataLanguage.waitingText;

		dynamicJoystickLabel.text = dataLanguage.dynamicJoystickLabel;
		customizeUILabel.text = dataLanguage.customizeUILabel;
		rateLabel.text = dataLanguage.rateLabel;
		feedbackLabel.text = dataLanguage.feedbackLabel;
		setingDesc.text = dataLanguage.setingDesc;
		uiTransparentTitle.text = dataLanguage.uiTransparentTitle;
		confirmLabel.text = dataLanguage.confirmLabel;
		resetLabel.text = dataLanguage.resetLabel;

		// Every element receives the same gotItlabel string; an empty array leaves nothing set.
		for (int i = 0; i < gotItlabel.Length; i++)
		{
			gotItlabel [i].text = dataLanguage.gotItlabel;
		}

		// Each tutorial step has a text and a title, filled in pairs for steps 1 to 6.
		tut1Text.text = dataLanguage.tut1Text;
		tut1Title.text = dataLanguage.tut1Title;

		tut2Text.text = dataLanguage.tut2Text;
		tut2Title.text = dataLanguage.tut2Title;

		tut3Text.text = dataLanguage.tut3Text;
		tut3Title.text = dataLanguage.tut3Title;

		tut4Text.text = dataLanguage.tut4Text;
		tut4Title.text = dataLanguage.tut4Title;

		tut5Text.text = dataLanguage.tut5Text;
		tut5Title.text = dataLanguage.tut5Title;

		tut6Text.text = dataLanguage.tut6Text;
		tut6Title.text = dataLanguage.tut6Title;

		skipLabel.text = dataLanguage.skipLabel;
		moveRight.text = dataLanguage.moveRight;

		failLabel.text = dataLanguage.failLabel;
		exitLabel.text = dataLanguage.exitLabel;

		preparing.text = dataLanguage.preparing;
		emoticonTitle.text = dataLanguage.emoticonTitle;
		instroductionTitle.text = dataLanguage.instroductionTitle;
	}
}

/// <summary>
/// Plain string container for the Map scene, returned by LanguageLoad.GetData and cast back in
/// LoadData; ChangeMapLanguage copies only the subset that has matching Text fields.
/// </summary>
public class MapLanguageText : IText
{
	public string surrenderLabel;
	public string coverMeLabel;
	public string holdPossitionLabel;
	public string topLabel;
	public string bottomLabel;
	public string rightLabel;
	public string leftLabel;
	public string stayCloseLabel;
	public string goodGameLabel;
	public string allAttackLabel;
	public string retreatLabel;
	public string okLabel;
	public string declineLabel;
	public string side;
	public string resumeLabel;
	public string nextLabel;
	public string continueLabel;
	public string leaveLabel;
	public string doubleReward;
	public string playerNameLabel;
	public string waitingText;
	public string dynamicJoystickLabel;
	public string customizeUILabel;
	public string rateLabel;
	public string feedbackLabel;
	public string setingDesc;
	public string uiTransparentTitle;
	public string confirmLabel;
	public string retryLabel;
	public string resetLabel;
	public string missionSuccess;
	public string missionFailed;
	public string quitQuestion;
	public string startMissonFailed;
	public string noVideo;
	public string failedX2;
	public string win;
	public string lose;
	public string round;
	public string spectator;

	public string tut1Text;
	public string tut1Title;

	public string tut2Text;
	public string tut2Title;

	public string tut3Text;
	public string tut3Title;

	public string tut4Text;
	public string tut4Title;

	public string tut5Text;
	public string tut5Title;

	public string tut6Text;
	public string tut6Title;

	public string gotItlabel;

	public string skipLabel;
	public string moveRight;

	public string failLabel;
	public string exitLabel;

	public string preparing;
	public string emoticonTitle;
	public string instroductionTitle;

	public string pingSlowNetwork;
	public string slowKickedMessage;
	public string afkKickedMessage;
	public string[] talkingText;

	public string somethingStatus;
	public string includeLinkGame;
}
