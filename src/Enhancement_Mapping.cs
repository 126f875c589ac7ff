/*
 * Localizes the weapon enhancement screen from the Enhancement data for the current language: its
 * title, the damage, fire rate, accuracy and ammo tabs, and the upgrade and finish buttons. A
 * static field keeps the registered component, and the first of Awake or Instance stores it and
 * applies the strings.
 */
using UnityEngine;
using UnityEngine.UI;
public class Enhancement_Mapping : MonoBehaviour
{
    public Text enhanceTitle;
    public Text damageTabName;
    public Text fireRateTabName;
    public Text accuracyTabName;
    public Text ammoTabName;
    public Text upgradeButtonText;
    public Text finishBtnText;
    public EnhancementText dataLanguage;

    static Enhancement_Mapping instance;
    public static Enhancement_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Enhancement_Mapping>();
                instance.ChangeEnhancementLanguage();

            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Only the component that fills the empty static field applies text here; another copy
            // whose Awake runs later leaves its labels as they were.
            ChangeEnhancementLanguage();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ChangeEnhancementLanguage()
    {
        dataLanguage = (EnhancementText)LanguageLoad.GetData(SceneID.Enhancement, LanguageLoad.currentLanguage);
        enhanceTitle.text = dataLanguage.enhanceTitle;
        damageTabName.text = dataLanguage.damageTabName;
        fireRateTabName.text = dataLanguage.fireRateTabName;
        accuracyTabName.text = dataLanguage.accuracyTabName;
        ammoTabName.text = dataLanguage.ammoTabName;
        upgradeButtonText.text = dataLanguage.upgradeButtonText;
        finishBtnText.text = dataLanguage.finishBtnText;
    }
}
