/*
 * Runs a drop-down picker of weapon categories. While it is closed, only the button of
 * EnhancementMenu.selectedWeaponCategory is visible; opening slides every other button along x
 * from the selected position to set slots, and closing slides them back and hides them. Positions
 * in weaponCategory are matched to WeaponCategory by integer cast, so the inspector order must
 * follow the enum. isRunAnimation blocks toggling and picking while a tween runs, and picking a
 * category hands it to EnhancementMenu before the list closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnhancementWeaponCategorySelector: MonoBehaviour {

    public Button[] weaponCategory;
    public RectTransform selectedTransform;

    /// <summary>
    /// isOpen records which direction the last animation ran; isRunAnimation stays true from
    /// StartEffect until the first tween finishes.
    /// </summary>
    bool isOpen;
    bool isRunAnimation;
    /// <summary>
    /// Target x positions for the unselected buttons, filled in order; five slots cover up to six
    /// buttons, since the selected one never takes a slot.
    /// </summary>
    float[] destSelectorItemPos = new float[]{-54, -152, -250, -348, -446};

    /// <summary>
    /// Stacks every button on the selected position so the first opening starts from there, and
    /// shows only the currently selected category.
    /// </summary>
    void Start() {
        for (int i = 0; i < weaponCategory.Length; i++) {
            weaponCategory[i].targetGraphic.rectTransform.anchoredPosition = selectedTransform.anchoredPosition;
            if (i != (int)EnhancementMenu.selectedWeaponCategory) {
                weaponCategory[i].gameObject.SetActive(false);
            }
            else {
                weaponCategory[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// When opening, all buttons are activated before tweening so the moving ones can be seen; when
    /// closing, SetPosTween hides them later.
    /// </summary>
    public void ToggleSelector() {
        if (!isRunAnimation) {
            isOpen = !isOpen;

            if (isOpen) {
                for (int i = 0; i < weaponCategory.Length; i++) {
                    weaponCategory[i].gameObject.SetActive(true);
                }
            }

            StartEffect();
            MenuSoundManager.Instance.PlayButtonPress();
        }
    }

    /// <summary>
    /// Snaps the button of the category now recorded in EnhancementMenu.selectedWeaponCategory onto
    /// the selected position, because StartEffect skips that button and it could still sit in an
    /// open slot.
    /// </summary>
    void CloseSelector() {
        isOpen = false;
        weaponCategory[(int)EnhancementMenu.selectedWeaponCategory].targetGraphic.rectTransform.anchoredPosition = selectedTransform.anchoredPosition;
        StartEffect();
    }

    /// <summary>
    /// Each unselected button gets a 0.5 second easeOutExpo tween of its x: from the selected x to
    /// its slot when opening, and the reverse when closing. index counts only the unselected
    /// buttons, so with position 2 selected, buttons 0, 1, 3, 4 and 5 take slots -54, -152, -250,
    /// -348 and -446. All tweens share OnComplete, so the first one to finish clears
    /// isRunAnimation.
    /// </summary>
    void StartEffect() {
        isRunAnimation = true;
        int index = 0;

        for (int i = 0; i < weaponCategory.Length; i++) {
            if (i != (int)EnhancementMenu.selectedWeaponCategory) {
                if (isOpen) {
                    switch ((WeaponCategory)i)
                    {
                        case WeaponCategory.GUN_MEDIC:
                            LeanTween.value(gameObject, UpdateMedicButton, selectedTransform.anchoredPosition.x, destSelectorItemPos[index], 0.5f).setEase(LeanTweenType.easeOutExpo).onComplete = OnComplete;
                            break;
                        case WeaponCategory.GUN_COMMANDO:
                            LeanTween.value(gameObject, UpdateCommandoButton, selectedTransform.anchoredPosition.x, destSelectorItemPos[index], 0.5f).setEase(LeanTweenType.easeOutExpo).onComplete = OnComplete;
                            break;
                        case WeaponCategory.GUN_TANK:
                            LeanTween.value(gameObject, UpdateTankButton, selectedTransform.anchoredPosition.x, destSelectorItemPos[index], 0.5f).setEase(LeanTweenType.easeOutExpo).onComplete = OnComplete;
                            break;
                        case WeaponCategory.GUN_SNIPER:
                            LeanTween.value(gameObject, UpdateAssassinButton, selectedTransform.anchoredPosition.x, destSelectorItemPos[index], 0.5f).setEase(LeanTweenType.easeOutExpo).onComplete = OnComplete;
                            break;
                        case WeaponCategory.PISTOL:
                            LeanTween.value(gameObject, UpdatePistolButton, selectedTransform.anchoredPosition.x, destSelectorItemPos[index], 0.5f).setEase(LeanTweenType.easeOutExpo).onComplete = OnComplete;
                            break;
                        case WeaponCategory.KNIFE:
                            LeanTween.value(gameObject, UpdateKnifeButton, selectedTransform.anchoredPosition.x, destSelectorItemPos[index], 0.5f).setEase(LeanTweenType.easeOutExpo).onComplete = OnComplete;
                            break;
                    }
                }
                else {
                    switch ((WeaponCategory)i)
                    {
                        case WeaponCategory.GUN_MEDIC:
                            LeanTween.value(gameObject, UpdateMedicButton, destSelectorItemPos[index], selectedTransform.anchoredPosition.x, 0.5f).setEase(LeanTweenType.easeOutExpo).onComplete = OnComplete;
                            break;
                        case WeaponCategory.GUN_COMMANDO:
                            LeanTween.value(gameObject, UpdateCommandoButton, destSelectorItemPos[index], selectedTransform.anchoredPosition.x, 0.5f).setEase(LeanTweenType.easeOutExpo).onComplete = OnComplete;
                            break;
                        case WeaponCategory.GUN_TANK:
                            LeanTween.value(gameObject, UpdateTankButton, destSelectorItemPos[index], selectedTransform.anchoredPosition.x, 0.5f).setEase(LeanTweenType.easeOutExpo).onComplete = OnComplete;
                            break;
                        case WeaponCategory.GUN_SNIPER:
                            LeanTween.value(gameObject, UpdateAssassinButton, destSelectorItemPos[index], selectedTransform.anchoredPosition.x, 0.5f).setEase(LeanTweenType.easeOutExpo).onComplete = OnComplete;
                            break;
                        case WeaponCategory.PISTOL:
                            LeanTween.value(gameObject, UpdatePistolButton, destSelectorItemPos[index], selectedTransform.anchoredPosition.x, 0.5f).setEase(LeanTweenType.easeOutExpo).onComplete = OnComplete;
                            break;
                        case WeaponCategory.KNIFE:
                            LeanTween.value(gameObject, UpdateKnifeButton, destSelectorItemPos[index], selectedTransform.anchoredPosition.x, 0.5f).setEase(LeanTweenType.easeOutExpo).onComplete = OnComplete;
                            break;
                    }
                }
                index++;
            }
        }
    }

    /// <summary>
    /// Each Select method is ignored mid-animation. It forwards its category to EnhancementMenu
    /// before CloseSelector reads EnhancementMenu.selectedWeaponCategory, then closes and plays the
    /// press sound.
    /// </summary>
    public void SelectMedicCategory() {
        if (!isRunAnimation) {
            EnhancementMenu.Instance.SelectWeaponCategory(WeaponCategory.GUN_MEDIC);
            CloseSelector();
            MenuSoundManager.Instance.PlayButtonPress();
        }
    }

    public void SelectCommandoCategory() {
        if (!isRunAnimation) {
            EnhancementMenu.Instance.SelectWeaponCategory(WeaponCategory.GUN_COMMANDO);
            CloseSelector();
            MenuSoundManager.Instance.PlayButtonPress();
        }
    }

    public void SelectTankerCategory() {
        if (!isRunAnimation) {
            EnhancementMenu.Instance.SelectWeaponCategory(WeaponCategory.GUN_TANK);
            CloseSelector();
            MenuSoundManager.Instance.PlayButtonPress();
        }
    }

    public void SelectAssassinCategory() {
        if (!isRunAnimation) {
            EnhancementMenu.Instance.SelectWeaponCategory(WeaponCategory.GUN_SNIPER);
            CloseSelector();
            MenuSoundManager.Instance.PlayButtonPress();
        }
    }

    public void SelectPistolCategory() {
        if (!isRunAnimation) {
            EnhancementMenu.Instance.SelectWeaponCategory(WeaponCategory.PISTOL);
            CloseSelector();
            MenuSoundManager.Instance.PlayButtonPress();
        }
    }

    public void SelectKnifeCategory() {
        if (!isRunAnimation) {
            EnhancementMenu.Instance.SelectWeaponCategory(WeaponCategory.KNIFE);
            CloseSelector();
            MenuSoundManager.Instance.PlayButtonPress();
        }
    }

    /// <summary>
    /// The tween callbacks write to set array positions: medic 0, sniper 1, tank 2, commando 3,
    /// pistol 4, knife 5. These must match the positions that the switch in StartEffect reaches
    /// through the enum cast.
    /// </summary>
    void UpdateMedicButton(float value) {
        SetPosTween(0, value);
    }

    void UpdateCommandoButton(float value) {
        SetPosTween(3, value);
    }

    void UpdateTankButton(float value) {
        SetPosTween(2, value);
    }

    void UpdateAssassinButton(float value) {
        SetPosTween(1, value);
    }

    void UpdatePistolButton(float value) {
        SetPosTween(4, value);
    }

    void UpdateKnifeButton(float value) {
        SetPosTween(5, value);
    }

    /// <summary>
    /// Only x comes from the tween; y is copied from selectedTransform, so every button stays on
    /// the selected row.
    /// </summary>
    void SetPosTween(int index, float value) {
        Vector2 pos = selectedTransform.anchoredPosition;
        pos.x = value;
        weaponCategory[index].targetGraphic.rectTransform.anchoredPosition = pos;

        // While closing, every unselected button is hidden at once as soon as a tweened x passes
        // 22, which happens only if the selected position's x lies above 22.
        if (!isOpen && value > 22) {
            for (int i = 0; i < weaponCategory.Length; i++) {
                if (i != (int)EnhancementMenu.selectedWeaponCategory) {
                    weaponCategory[i].gameObject.SetActive(false);
                }
            }
        }
    }

    void OnComplete() {
        isRunAnimation = false;
    }
}
