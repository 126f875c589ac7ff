/*
 * Fills a soldier-class panel with rank, level, name, description and five stat values, and their
 * bars show ratios against reference classes. SetStatInfo animates the bars and the experience
 * fill from their current fills. FinishScroll writes the same final fills at once and cancels all
 * running LeanTween tweens, so it snaps the panel to its end state. The private Update methods are
 * the tween callbacks that write each bar's fillAmount.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoldierStatInfo : MonoBehaviour
{
    public Image  soldierRankIcon;
    public Text   soldierRankName;
    public Text   soldierLevel;
    public Image  soldierEXP;
    public Text   soldierName;
    public Text   soldierDesc;
    public Text   hp;
    public Text   critical;
    public Text   aim;
    public Text   hpRegen;
    public Text   armor;
    public Image  hpProgress;
    public Image  criticalProgress;
    public Image  aimProgress;
    public Image  hpRegenProgress;
    public Image  armorProgress;

    /// <summary>
    /// Each tween runs for 0.25 seconds with ease-out and starts from the bar's present fill.
    /// Switching classes therefore animates from the previous class's values, not from zero.
    /// </summary>
    public void SetStatInfo( SoldierClass selectedClass )
    {
        var exp   = DataCache.soldierController.GetSoldierEXP   ( selectedClass );
        var level = DataCache.soldierController.GetSoldierLevel ( selectedClass );

        soldierRankIcon.sprite = HeaderMenu.Instance.GetSoldierRankIcon( level );

        soldierRankName.text = DataLoader.generalLanguage.soldierRankName[ServiceUtils.GetSoldierRankIndex(level)].ToString().Replace('_',' ').ToUpper();
        soldierLevel.text    = "LEVEL " + level;

        LeanTween.value( gameObject , UpdateEXPProgress , soldierEXP.fillAmount , DataCache.soldierController.GetEXPProgressForLevelUp(exp) / (float)DataCache.soldierController.GetEXPRequiredForLevelUp(level) , 0.25f ).setEase( LeanTweenType.easeOutQuad );

        this.soldierName.text = ServiceUtils.GetSoldierClassName(selectedClass);
        this.soldierDesc.text = GetSoldierDesc(selectedClass);

        var soldierData = DataLoader.soldierData[(int)selectedClass];

        // HP grows linearly with level; for example, base 100, a per-level bonus of 10 and level 3
        // show 130. Critical and armor are fractions shown as rounded percentages, so 0.15 shows
        // "15%".
        hp.text       = ( soldierData.HP + soldierData.HP_ADD_LEVEL_UP * level ).ToString();
        critical.text = Mathf.Round ( soldierData.CRITICAL * 100 ) + "%";
        aim.text      = soldierData.AIM.ToString() + " meters";
        hpRegen.text  = soldierData.HP_REGEN.ToString() + " hp/s";
        armor.text    = Mathf.Round( soldierData.ARMOR * 100 ) + "%";

        // Bars are scaled against fixed classes: COMMANDO for HP and armor, SNIPER for critical
        // and aim, MEDIC for HP regen. The HP bar uses base HP without the level bonus.
        // Image.fillAmount clamps to 0..1, so any class above its reference shows a full bar.
        var maxHPSoldier = DataLoader.soldierData[(int)SoldierClass.COMMANDO];
        LeanTween.value( gameObject , UpdateHPProgress       , hpProgress.fillAmount       , soldierData.HP    / (float)maxHPSoldier.HP    , 0.25f ).setEase( LeanTweenType.easeOutQuad );
        LeanTween.value( gameObject , UpdateArmorProgress    , armorProgress.fillAmount    , soldierData.ARMOR / maxHPSoldier.ARMOR            , 0.25f ).setEase( LeanTweenType.easeOutQuad );

        var maxAimSoldier = DataLoader.soldierData[(int)SoldierClass.SNIPER];
        LeanTween.value( gameObject , UpdateCriticalProgress , criticalProgress.fillAmount , soldierData.CRITICAL / maxAimSoldier.CRITICAL      , 0.25f ).setEase( LeanTweenType.easeOutQuad );
        LeanTween.value( gameObject , UpdateAimProgress      , aimProgress.fillAmount      , soldierData.AIM / maxAimSoldier.AIM               , 0.25f ).setEase( LeanTweenType.easeOutQuad );


        var maxHPRegenSoldier = DataLoader.soldierData[(int)SoldierClass.MEDIC];
        LeanTween.value( gameObject , UpdateHPRegenProgress  , hpRegenProgress.fillAmount  , soldierData.HP_REGEN / (float)maxHPRegenSoldier.HP_REGEN , 0.25f ).setEase( LeanTweenType.easeOutQuad );
    }

    /// <summary>
    /// Sets the same target fills as SetStatInfo directly, then cancels every LeanTween tween, not
    /// only this object's. A tween still running can then no longer overwrite these final values.
    /// </summary>
    public void FinishScroll( SoldierClass selectedClass )
    {
        var maxHPSoldier = DataLoader.soldierData[(int)SoldierClass.COMMANDO];
        var maxAimSoldier = DataLoader.soldierData[(int)SoldierClass.SNIPER];
        var maxHPRegenSoldier = DataLoader.soldierData[(int)SoldierClass.MEDIC];


        var soldierData = DataLoader.soldierData[(int)selectedClass];


        hpProgress.fillAmount       = soldierData.HP    / (float)maxHPSoldier.HP;
        armorProgress.fillAmount    = soldierData.ARMOR / maxHPSoldier.ARMOR;

        criticalProgress.fillAmount = soldierData.CRITICAL / maxAimSoldier.CRITICAL;
        aimProgress.fillAmount      = soldierData.AIM / maxAimSoldier.AIM;

        hpRegenProgress.fillAmount  = soldierData.HP_REGEN / ( float )maxHPRegenSoldier.HP_REGEN;



        var exp = DataCache.soldierController.GetSoldierEXP(selectedClass);
        soldierEXP.fillAmount = DataCache.soldierController.GetEXPProgressForLevelUp(exp) / ( float )DataCache.soldierController.GetEXPRequiredForLevelUp( DataCache.soldierController.GetSoldierLevel( selectedClass ) );

        LeanTween.cancelAll();
    }


    /// <summary>
    /// Returns the localized skill text for the four listed classes. Any other class yields an
    /// empty string.
    /// </summary>
    private string GetSoldierDesc( SoldierClass selectedClass )
    {
        string desc = string.Empty;

        switch ( selectedClass )
        {
            case SoldierClass.MEDIC    :
                desc = UserInfo_Mapping.Instance.dataLanguage.medicSkill;
                break;
            case SoldierClass.SNIPER   :
                desc = UserInfo_Mapping.Instance.dataLanguage.assassinSkill;
                break;
            case SoldierClass.TANK     :
                desc = UserInfo_Mapping.Instance.dataLanguage.tankSkill;
                break;
            case SoldierClass.COMMANDO :
                desc = UserInfo_Mapping.Instance.dataLanguage.commandoSkill;
                break;
        }

        return desc;
    }
    /// <summary>
    /// Each callback receives the interpolated value on every tween update and writes it to one
    /// bar.
    /// </summary>
    private void UpdateHPProgress       ( float value ) {  hpProgress.fillAmount = value;       }
    private void UpdateCriticalProgress ( float value ) {  criticalProgress.fillAmount = value; }
    private void UpdateAimProgress      ( float value ) {  aimProgress.fillAmount = value;      }
    private void UpdateHPRegenProgress  ( float value ) {  hpRegenProgress.fillAmount = value;  }
    private void UpdateArmorProgress    ( float value ) {  armorProgress.fillAmount = value;    }
    private void UpdateEXPProgress      ( float value ) {  soldierEXP.fillAmount = value;       }
}
