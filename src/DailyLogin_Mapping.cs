/*
 * Sets the daily login header and reward title from the DailyLogin data for the current language.
 * Awake registers the first component in a static field and applies the text, and Instance does
 * the same lazily through FindObjectOfType. OnDestroy empties the field so a destroyed object is
 * not returned.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyLogin_Mapping : MonoBehaviour
{
    public Text dailyHeaderText;
    public Text rewardTitle;
    public DailyLoginText dataLanguage;

    static DailyLogin_Mapping instance;
    public static DailyLogin_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<DailyLogin_Mapping>();
                instance.ChangeDailyLoginLanguage();

            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            ChangeDailyLoginLanguage();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ChangeDailyLoginLanguage()
    {
        dataLanguage = (DailyLoginText)LanguageLoad.GetData(SceneID.DailyLogin, LanguageLoad.currentLanguage);
        dailyHeaderText.text = dataLanguage.dailyHeaderText;
        rewardTitle.text = dataLanguage.rewardTitle;
    }
}
