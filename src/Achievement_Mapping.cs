/*
 * Fills the achievement screen's labels with strings for the current language, read through
 * LanguageLoad.GetData for SceneID.Achievement. One component is kept in a static field, and
 * whichever runs first, Awake or the Instance getter, stores it and applies the text. OnDestroy
 * clears the field so a later access searches the scene again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement_Mapping : MonoBehaviour
{
    public Text archievementText;
    public Text dailyGiftText;
    public Text spinText;
    public Text killArchivementText;
    public Text shopArchivementText;
    public Text rankArchivementText;
    public Text loginArchivementText;
    public Text moneyArchivementText;
    public Text rampageArchivementText;

    public AchievementRow[] achievementRows;
    public AchievementText dataLanguage;
    static Achievement_Mapping instance;
    public static Achievement_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                // FindObjectOfType returns null when no active object of this type exists, and the
                // next line would then have nothing to call on, so the scene must contain one.
                instance = FindObjectOfType<Achievement_Mapping>();
                // If Instance is read before this object's Awake, the text is applied here, and
                // Awake then finds the field set and skips its own call.
                instance.ChangeAchievementLanguage();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            ChangeAchievementLanguage();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ChangeAchievementLanguage()
    {
        dataLanguage = (AchievementText)LanguageLoad.GetData(SceneID.Achievement, LanguageLoad.currentLanguage);
        archievementText.text = dataLanguage.achievementText;
        dailyGiftText.text = dataLanguage.dailyGiftText;
        spinText.text = dataLanguage.spinText;
        killArchivementText.text = dataLanguage.killArchivementText;
        shopArchivementText.text = dataLanguage.shopArchivementText;
        rankArchivementText.text = dataLanguage.rankArchivementText;
        loginArchivementText.text = dataLanguage.loginArchivementText;
        moneyArchivementText.text = dataLanguage.moneyArchivementText;
        rampageArchivementText.text = dataLanguage.rampageArchivementText;

        // Every row gets the same receive string.
        foreach (var item in achievementRows)
        {
            item.receiveText.text = dataLanguage.receiveText;
        }
    }
}
