/*
 * Loads the Loading screen's language data into dataLanguage for the current language, either in
 * Awake or lazily through Instance. ChangeLoadingLanguage writes none of the three tip Text
 * fields, so the strings are reached only by reading dataLanguage.
 */
using UnityEngine;
using UnityEngine.UI;
public class Loading_Mapping : MonoBehaviour
{
    public Text tip1;
    public Text tip2;
    public Text tip3;
    public LoadingText dataLanguage;

    static Loading_Mapping instance;
    public static Loading_Mapping Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Loading_Mapping>();
                instance.ChangeLoadingLanguage();

            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            ChangeLoadingLanguage();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ChangeLoadingLanguage()
    {
        dataLanguage = (LoadingText)LanguageLoad.GetData(SceneID.Loading, LanguageLoad.currentLanguage);
    }
}
