/*
 * Applies the region chooser's title, recommended label and play button text for the current
 * language in Awake. ChangeChooseRegionLanguage is public and re-reads the data, so calling it
 * after the language changes refreshes the labels.
 */
using UnityEngine;
using UnityEngine.UI;
public class ChooseRegion_Mapping : MonoBehaviour
{
    public Text regionsTitle;
    public Text recommenderText;
    public Text playText;
    public ChooseRegionText dataLanguage;

    private void Awake()
    {
        ChangeChooseRegionLanguage();
    }

    public void ChangeChooseRegionLanguage()
    {
        dataLanguage = (ChooseRegionText)LanguageLoad.GetData(SceneID.ChooseRegion, LanguageLoad.currentLanguage);
        regionsTitle.text = dataLanguage.regionsTitle;
        recommenderText.text = dataLanguage.recommenderText;
        playText.text = dataLanguage.playText;
    }
}
