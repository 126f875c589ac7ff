/*
 * Localizes the lucky wheel screen's free spin, spin now, reward, achievement, gift and wheel
 * title labels from the SpinReward data for the current language. Awake or the first Instance read
 * stores the component in a static field and applies the strings. OnDestroy clears the field so a
 * later Instance read finds the new scene's object.
 */
using UnityEngine;
using UnityEngine.UI;
public class SpinReward_Mapping : MonoBehaviour
{
    public Text freeSpinLabel;
    public Text spinNowLabel;
    public Text nextFreeSpin;
    public Text rewardLabel;
    public Text achievementLabel;
    public Text giftLabel;
    public Text luckyWheelLabel;
    public SpinRewardText dataLanguage;

    static SpinReward_Mapping instance;
    public static SpinReward_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SpinReward_Mapping>();
                instance.ChangeSpinRewardLanguage();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            ChangeSpinRewardLanguage();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ChangeSpinRewardLanguage()
    {
        // The JSON is re-read on every call, so calling this after a language change refreshes
        // these labels.
        dataLanguage = (SpinRewardText)LanguageLoad.GetData(SceneID.SpinReward, LanguageLoad.currentLanguage);
        freeSpinLabel.text = dataLanguage.freeSpinLabel;
        spinNowLabel.text = dataLanguage.spinNowLabel;
        rewardLabel.text = dataLanguage.rewardLabel;
        achievementLabel.text = dataLanguage.achievementLabel;
        giftLabel.text = dataLanguage.giftLabel;
        luckyWheelLabel.text = dataLanguage.luckyWheelLabel;
    }
}
