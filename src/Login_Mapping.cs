/*
 * Sets the login screen's choose region and training labels from the Login data for the current
 * language. Awake or the first Instance read stores the component in a static field and applies
 * the text. OnDestroy clears the field so the next access searches the scene again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Login_Mapping : MonoBehaviour
{
    static Login_Mapping instance;
    public Text chooseRegion;
    public Text training;
    public LoginText dataLanguage;

    public static Login_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Login_Mapping>();
                instance.ChangeLoginLanguage();

            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            ChangeLoginLanguage();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ChangeLoginLanguage()
    {
        dataLanguage = (LoginText)LanguageLoad.GetData(SceneID.Login, LanguageLoad.currentLanguage);
        chooseRegion.text = dataLanguage.chooseRegion;
        training.text = dataLanguage.training;
    }
}
