/*
 * Drives one row of the enhancement weapon list. SetInfo fills the row's name, stars, icon, lock
 * state and "enhancing" arrow, and SelectWeapon makes the row the current selection. The selection
 * lives in the static EnhancementMenu.selectedWeaponID, where knife IDs are stored offset by
 * 10000. FocusWeapon and UnselectWeapon switch the row between its enlarged, glowing look and its
 * normal look.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnhancementItemRow : MonoBehaviour
{
    /// <summary>
    /// Row index, set through SetID; for non-knife categories it is also the weapon ID.
    /// </summary>
    private int id;

    public Image weaponItem;
    public Image[] stars;
    public Image weaponIcon;
    public Image weaponShadow;
    public Text weaponName;
    public Text weaponEffect;
    public Button selectWeaponButton;
    public Image lockImage;
    public Text lockText;
    public Image enhancingNotificationIcon;
    public Image glow;
    private LTDescr tweenPos;
    private LTDescr tweenColor;

    public void SetID(int id)
    {
        this.id = id;
    }

    #region Button handler

    public void SelectWeapon()
    {
        FocusWeapon();

        int weaponID;
        // Example: row 3 gives weaponID 3 outside the knife category and 10003 inside it.
        if (EnhancementMenu.selectedWeaponCategory != WeaponCategory.KNIFE)
        {
            weaponID = id;
        }
        else
        {
            weaponID = id + 10000;
        }

        if (EnhancementMenu.selectedWeaponID != weaponID) //change weapon
        {
            // This local shadows the field and holds the previous selection's row index, with the
            // knife offset removed, e.g. 10003 becomes 3.
            int id = 0;
            if (EnhancementMenu.selectedWeaponID < 10000)
            {
                id = EnhancementMenu.selectedWeaponID;
            }
            else
            {
                id = EnhancementMenu.selectedWeaponID - 10000;
            }

            // Bounds check, so a negative or out-of-range previous selection unselects no row.
            if (id > -1 && id < EnhancementMenu.Instance.enhancementItemRow.Length)
            {
                EnhancementMenu.Instance.enhancementItemRow[id].UnselectWeapon();
            }

            EnhancementMenu.selectedWeaponID = weaponID;
            // Hides the success effect from the last enhancement before RefreshData redraws the
            // menu for the new weapon.
            EnhancementMenu.Instance.enhanceSuccessEffect.SetActive(false);
            EnhancementMenu.Instance.RefreshData();
        }

        // The press sound plays even when the row was already selected; only the focus look is
        // reapplied then.
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public void FocusWeapon()
    {
        // Focused look: height 154 at y -64, against 141 at y -70 in UnselectWeapon.
        weaponItem.rectTransform.sizeDelta = new Vector2(weaponItem.rectTransform.sizeDelta.x, 154);
        Vector2 anchoredPosition = Vector2.zero;
        anchoredPosition.y = -64;
        weaponItem.rectTransform.anchoredPosition = anchoredPosition;
        glow.gameObject.SetActive(true);
    }

    public void UnselectWeapon()
    {
        weaponItem.rectTransform.sizeDelta = new Vector2(weaponItem.rectTransform.sizeDelta.x, 141);
        Vector2 anchoredPosition = Vector2.zero;
        anchoredPosition.y = -70;
        weaponItem.rectTransform.anchoredPosition = anchoredPosition;
        glow.gameObject.SetActive(false);
    }

    #endregion Button handler

    public void SetInfo(WeaponJson weaponJson, WeaponLevel weaponLevel, Sprite icon)
    {
        weaponName.text = weaponJson.NAME;
        DataCache.shopController.SetRank(stars, weaponJson.RANK);
        weaponIcon.sprite = icon;
        weaponShadow.sprite = icon;
        setLock(weaponJson.REQUIRED, weaponJson.ID);
        SetIsEnhancingNotification(weaponJson.ID);
        weaponEffect.text = ServiceUtils.GetShortEffectDesc(weaponJson, EnhancementMenu.selectedWeaponCategory);
    }

    /// <summary>
    /// Unowned weapons get a lock overlay, a disabled button and the unselected look. The lock text
    /// depends on required: a positive value shows the unlock level if the soldier is below it,
    /// otherwise "not bought". A value of -1 shows the lucky-only text. Zero or other negative
    /// values leave lockText as it was.
    /// </summary>
    private void setLock(int required, int weaponID)
    {
        if (!DataCache.inventoryController.HaveWeapon(EnhancementMenu.selectedWeaponCategory, weaponID))
        {
            lockImage.gameObject.SetActive(true);
            selectWeaponButton.interactable = false;
            if (required > 0)
            {
                if (EnhancementMenu.Instance.soldier_level < required)
                {
                    lockText.text = Enhancement_Mapping.Instance.dataLanguage.unlockAtLevel + required;
                }
                else
                {
                    lockText.text = Enhancement_Mapping.Instance.dataLanguage.notBought;
                }
            }
            else if (required == -1)
            {
                lockText.text = Enhancement_Mapping.Instance.dataLanguage.onlyLucky;
            }
            UnselectWeapon();
        }
        else
        {
            lockImage.gameObject.SetActive(false);
            selectWeaponButton.interactable = true;
        }
    }

    private void SetIsEnhancingNotification(int id)
    {
        EnhancingItem item = DataCache.enhancementController.GetEnhancingItem(id, EnhancementMenu.selectedWeaponCategory);
        if (item != null)
        {
            // The arrow bobs between y 35 and 45 while fading white to gray, each half-cycle 0.4
            // s, ping-ponging until cancelled.
            tweenPos = LeanTween.value(gameObject, UpdateArrowPos, 35f, 45f, 0.4f).setEase(LeanTweenType.linear).setLoopPingPong();
            tweenColor = LeanTween.value(gameObject, UpdateArrowColor, Color.white, Color.gray, 0.4f).setEase(LeanTweenType.linear).setLoopPingPong();
        }
        else
        {
            // Null checks cover rows that never started a tween.
            if (tweenPos != null)
            {
                LeanTween.cancel(tweenPos.id);
            }
            if (tweenColor != null)
            {
                LeanTween.cancel(tweenColor.id);
            }
        }
        enhancingNotificationIcon.gameObject.SetActive(item != null);
    }

    private void UpdateArrowPos(float value)
    {
        // anchoredPosition is a Vector2, widened here and narrowed back, so only y changes.
        Vector3 pos = enhancingNotificationIcon.rectTransform.anchoredPosition;
        pos.y = value;
        enhancingNotificationIcon.rectTransform.anchoredPosition = pos;
    }

    private void UpdateArrowColor(Color color)
    {
        enhancingNotificationIcon.color = color;
    }
}
