/*
 * Localizes the daily gift panel from the DailyGift data for the current language: its tab titles,
 * the online time and Sunday gift headings, each row's receive button and the Sunday claim text.
 * The component registers itself in a static field from Awake or from the first Instance read,
 * whichever comes first, and OnDestroy clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyGift_Mapping : MonoBehaviour
{
    public Text achievementText;
    public Text dailyGiftText;
    public Text spinText;
    public Text onlineTimeText;
    public Text sundayGiftText;
    public Text[] receiveRows;
    public Text claimSundayDesc;
    public Text claimLabel;
    public DailyGiftText dataLanguage;

    static DailyGift_Mapping instance;
    public static DailyGift_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<DailyGift_Mapping>();
                instance.ChangeDailyGiftLanguage();

            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            ChangeDailyGiftLanguage();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ChangeDailyGiftLanguage()
    {
        dataLanguage = (DailyGiftText)LanguageLoad.GetData(SceneID.DailyGift, LanguageLoad.currentLanguage);
        achievementText.text = dataLanguage.achievementText;
        dailyGiftText.text = dataLanguage.dailyGiftText;
        spinText.text = dataLanguage.spinText;
        onlineTimeText.text = dataLanguage.onlineTimeText;
        sundayGiftText.text = dataLanguage.sundayGiftText;
        // receiveRows may be empty; each entry, however many there are, gets the one receiveText
        // string.
        foreach(var item in receiveRows)
        {
            item.text = dataLanguage.receiveText;
        }
        claimSundayDesc.text = dataLanguage.claimSundayDesc;
        // The claim button reads the claimText key, not claimLabel.
        claimLabel.text = dataLanguage.claimText;
    }
}
