/*
 * Writes the offline map chooser's labels once, in Awake, from the ChooseMapOffline data for the
 * current language. There is no static instance and no public refresh method, so a language change
 * made after Awake only shows when the object is created again.
 */
using UnityEngine;
using UnityEngine.UI;
public class ChooseMapOffline_Mapping : MonoBehaviour
{
    public Text maxPlayerLabel;
    public Text targetLabel;
    public Text easyLabel;
    public Text mediumLabel;
    public Text hardLabel;
    public Text teamMathDesc;
    public Text deathMathDesc;
    public Text confirmText;
    public Text headerText;
    public ChooseMapOfflineText dataLanguage;

    private void Awake()
    {
        dataLanguage = (ChooseMapOfflineText)LanguageLoad.GetData(SceneID.ChooseMapOffline, LanguageLoad.currentLanguage);
        maxPlayerLabel.text = dataLanguage.maxPlayerLabel;
        easyLabel.text = dataLanguage.easy;
        mediumLabel.text = dataLanguage.medium;
        hardLabel.text = dataLanguage.hard;
        teamMathDesc.text = dataLanguage.teamMathDesc;
        deathMathDesc.text = dataLanguage.deathMathDesc;
        confirmText.text = dataLanguage.confirmText;
        headerText.text = dataLanguage.headerText;
    }
}
