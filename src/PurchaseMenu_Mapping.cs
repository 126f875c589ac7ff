/*
 * Sets the purchase menu title from the PurchaseMenu data for the current language. Awake or the
 * first Instance read stores the component in a static field and applies the title, and OnDestroy
 * clears the field. ChangePurchaseLanguage re-reads the data when called again after a language
 * change.
 */
using UnityEngine;
using UnityEngine.UI;
public class PurchaseMenu_Mapping : MonoBehaviour
{
    public Text purchaseTitle;
    public PurchaseMenuText dataLanguage;

    static PurchaseMenu_Mapping instance;
    public static PurchaseMenu_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PurchaseMenu_Mapping>();
                instance.ChangePurchaseLanguage();

            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            ChangePurchaseLanguage();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ChangePurchaseLanguage()
    {
        dataLanguage = (PurchaseMenuText)LanguageLoad.GetData(SceneID.PurchaseMenu, LanguageLoad.currentLanguage);
        purchaseTitle.text = dataLanguage.purchaseTitle;
    }
}
