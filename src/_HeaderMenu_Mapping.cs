/*
 * Localizes the header menu and its rate and invite dialogs. The HeaderMenu JSON resource for the
 * current language is deserialized into _HeaderMenuText and held in a static cache shared by all
 * instances. Awake or the Instance getter registers the first object and runs Init. Init reloads
 * only when the cache is empty or the language changed, copies the cache into dataHeaderInstance
 * and writes the Text fields.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

/// <summary>
/// Only the fields from guideText to leaderBoardTitle have matching Text fields in
/// _HeaderMenu_Mapping.
/// </summary>
public class _HeaderMenuText
{
    public string guideText;
    public string trainingText;
    public string feedBackText;
    public string switchRegionText;
    public string rateText;
    public string rateDialogTitle;
    public string rateDialogMessage0;
    public string rateDialogMessage1;
    public string rateDialogMessage2;
    public string acceptInviteText;
    public string later;
    public string inviteTitle;
    public string pendingInvite;
    public string leaderBoardTitle;
    public string quitRoomQuestion;
    public string trialPeriod;
    public string trialWeapon;
    public string expired;
    public string cannotUpgrade;
    public string buySuccess;
    public string buyFailed;
}

public class _HeaderMenu_Mapping : MonoBehaviour
{
    /// <summary>
    /// Language the static cache was loaded for, compared in Init to decide on a reload.
    /// </summary>
    private static Language curentLanguage;
    public _HeaderMenuText dataHeaderInstance;
    private static _HeaderMenuText dataHeader = null;
    public Text guideText;
    public Text trainingText;
    public Text feedBackText;
    public Text switchRegionText;
    public Text rateText;
    public Text rateDialogTitle;
    public Text rateDialogMessage0;
    public Text rateDialogMessage1;
    public Text rateDialogMessage2;
    public Text acceptInviteText;
    public Text later;
    public Text inviteTitle;
    public Text pendingInvite;
    public Text leaderBoardTitle;
    private static _HeaderMenu_Mapping instance;

    void Awake()
    {
        // Only the first object to wake registers; a later copy is not initialized and keeps its
        // Inspector text.
        if (instance == null)
        {
            instance = this;
            Init();
        }
    }

    public static _HeaderMenu_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                // Expects an active _HeaderMenu_Mapping in the loaded scenes; it is initialized
                // before it is returned.
                instance = GameObject.FindObjectOfType<_HeaderMenu_Mapping>();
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
        if (dataHeader == null || curentLanguage != LanguageLoad.currentLanguage)
        {
            LoadData();
        }
        dataHeaderInstance = dataHeader;
        ChangeHeaderLanguage();
    }

    public void LoadData()
    {
        curentLanguage = LanguageLoad.currentLanguage;
        var nameData = "Data/Language/" + LanguageLoad.currentLanguage.ToString() + "/HeaderMenu";
        dataHeader = JsonConvert.DeserializeObject<_HeaderMenuText>(LanguageLoad.LoadTextFromResource(nameData));
    }

    /// <summary>
    /// Reads the static dataHeader rather than dataHeaderInstance, so it always shows the most
    /// recent load; Init or LoadData must have run first, or dataHeader is null.
    /// </summary>
    public void ChangeHeaderLanguage()
    {
        guideText.text = dataHeader.guideText;

        trainingText.text = dataHeader.trainingText;

        feedBackText.text = dataHeader.feedBackText;

        switchRegionText.text = dataHeader.switchRegionText;

        rateText.text = dataHeader.rateText;

        rateDialogTitle.text = dataHeader.rateDialogTitle;

        rateDialogMessage0.text = dataHeader.rateDialogMessage0;

        rateDialogMessage1.text = dataHeader.rateDialogMessage1;

        rateDialogMessage2.text = dataHeader.rateDialogMessage2;

        acceptInviteText.text = dataHeader.acceptInviteText;

        later.text = dataHeader.later;

        inviteTitle.text = dataHeader.inviteTitle;

        pendingInvite.text = dataHeader.pendingInvite;

        leaderBoardTitle.text = dataHeader.leaderBoardTitle;
        
    }
}
