/*
 * Sets the placeholder, confirm and random-name labels of the name-change screen from the
 * ChangeName data for LanguageLoad.currentLanguage. A static field holds one component, filled by
 * Awake or lazily by Instance, and OnDestroy empties it. ChangeNameLanguage re-reads the data on
 * each call, so calling it again picks up a changed language.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeName_Mapping : MonoBehaviour
{
    public Text placeHolder;
    public Text confirmName;
    public Text randomName;
    public ChangeNameText dataLanguage;
    static ChangeName_Mapping instance;
    public static ChangeName_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ChangeName_Mapping>();
                instance.ChangeNameLanguage();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            ChangeNameLanguage();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ChangeNameLanguage()
    {
        dataLanguage = (ChangeNameText)LanguageLoad.GetData(SceneID.ChangeName, LanguageLoad.currentLanguage);
        placeHolder.text = dataLanguage.placeHolder;
        confirmName.text = dataLanguage.confirmName;
        randomName.text = dataLanguage.randomName;
    }
}
