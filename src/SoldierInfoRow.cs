/*
 * Shows a soldier's level, experience bar and rank from a raw experience total, and picks the rank
 * icon set from the currently selected character side.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoldierInfoRow : MonoBehaviour
{
    public Text  level;
    public Image expFrame;
    public Text  soldierRankName;
    public Image soldierRankIcon;

    public void SetInfo(int exp )
    {
        var level = DataCache.soldierController.GetLevelByExp(exp);
        this.level.text = "LEVEL " + level;

        // The fill is the experience gained toward the next level divided by what this level
        // requires. The float cast keeps integer division from truncating partial progress to 0.
        expFrame.fillAmount = DataCache.soldierController.GetEXPProgressForLevelUp(exp) / (float)DataCache.soldierController.GetEXPRequiredForLevelUp(level);

        soldierRankName.text = DataLoader.generalLanguage.soldierRankName[ServiceUtils.GetSoldierRankIndex(level)].ToString().Replace('_',' ').ToUpper();

        if ( CharacterSelector.selectedCharacterSide == CharacterSelector.CharacterSide.SWAT )
            soldierRankIcon.sprite = HeaderMenu.Instance.swatRankSprite[ServiceUtils.GetSoldierRankIndex(level)];
        else
            soldierRankIcon.sprite = HeaderMenu.Instance.terroristRankSprite[ServiceUtils.GetSoldierRankIndex(level)];
    }
}
