/*
 * Localizes a notice dialog's title and confirm button. Each instance's Awake loads the
 * NoticeDialog JSON resource into a static cache when the cache is empty or the language changed,
 * then applies it. There is no singleton registration.
 */
using UnityEngine;

public class _NoticeDialogText
{
    public string title;
    public string confirmText;
    public string message;
}

public class _NoticeDialog_Mapping : MonoBehaviour
{
    public UnityEngine.UI.Text title;
    public UnityEngine.UI.Text confirmText;
    public _NoticeDialogText dataNotice;
    private static _NoticeDialogText data;
    private static Language currentLanguage;

    // Use this for initialization
    void Awake()
    {
        if (data == null || currentLanguage != LanguageLoad.currentLanguage)
        {
            LoadData();
        }
        dataNotice = data;
        ChangeNoticeLanguage();
    }

    public void LoadData()
    {
        currentLanguage = LanguageLoad.currentLanguage;
        var nameData = "Data/Language/" + LanguageLoad.currentLanguage.ToString() + "/NoticeDialog";
        // Uses Unity's JsonUtility, which fills the public fields of _NoticeDialogText by name.
        data = JsonUtility.FromJson<_NoticeDialogText>(LanguageLoad.LoadTextFromResource(nameData));
    }


    public void ChangeNoticeLanguage()
    {
        title.text = dataNotice.title;

        confirmText.text = dataNotice.confirmText;
    }
}
