/*
 * Localizes the mission screen from the Mission data for the current language: difficulty names,
 * story, reward, requirement, start and invite labels, energy texts, chapter title and
 * description, and the change soldier button. The component registers itself in a static field
 * from Awake or from the first Instance read, and OnDestroy clears it.
 */
using UnityEngine;
using UnityEngine.UI;
public class Mission_Mapping : MonoBehaviour
{
    public Text easyText;
    public Text mediumText;
    public Text hardText;
    public Text lengendText;
    public Text storyLabel;  
    public Text[] rewardLabel;  
    public Text requirementLabel1;  
    public Text requirementLabel2;  
    public Text requirementLabel3;  
    public Text startLabel;  
    public Text inviteLabel;
    public Text[] energyTexts;
    public Text freeLabel;
    public Text energyCostText;
    public Text chapterTitle;
    public Text chapterDesc;
    public Text ChangeSoldier;
    public MissionText dataLanguage;

    static Mission_Mapping instance;
    public static Mission_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Mission_Mapping>();
                instance.ChangeMissonLanguage();

            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            ChangeMissonLanguage();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ChangeMissonLanguage()
    {
        dataLanguage = (MissionText)LanguageLoad.GetData(SceneID.Mission, LanguageLoad.currentLanguage);
        easyText.text = dataLanguage.easyText;
        mediumText.text = dataLanguage.mediumText;
        hardText.text = dataLanguage.hardText;
        lengendText.text = dataLanguage.lengendText;
        storyLabel.text = dataLanguage.storyLabel;
        // Every reward label gets the same rewardLabel string.
        for (int i = 0; i < rewardLabel.Length; i++)
        {
            rewardLabel[i].text = dataLanguage.rewardLabel;
        }
        // Each energy Text's current content serves as a format string, with energyText as
        // argument {0}. For content "{0} 5" the result is energyText followed by " 5". Once
        // formatted the {0} is gone, so a later call leaves these texts unchanged. Content with
        // unmatched braces makes string.Format throw FormatException.
        for (int i = 0; i < energyTexts.Length; i++)
        {
            energyTexts[i].text = string.Format(energyTexts[i].text, dataLanguage.energyText);
        }
        freeLabel.text = dataLanguage.freeLabel;
        requirementLabel1.text = dataLanguage.requirementLabel1;
        requirementLabel2.text = dataLanguage.requirementLabel2;
        requirementLabel3.text = dataLanguage.requirementLabel3;
        startLabel.text = dataLanguage.startLabel;
        inviteLabel.text = dataLanguage.inviteLabel;
        energyCostText.text = dataLanguage.energyCostText;
        chapterTitle.text = dataLanguage.chapterTitle;
        chapterDesc.text = dataLanguage.chapterDesc;
        ChangeSoldier.text = dataLanguage.changeSoldier;
    }
}
