/*
 * Shop row for one gun in either the primary or the pistol slot. SetInfo must run first. It stores
 * the weapon, slot and category that every button handler reads, and fills the stat labels with
 * base values plus level bonuses. It also shows how each stat differs from the values Shop holds
 * for the primary or secondary slot. Buy and equip handlers check locally and call the shop hub
 * only on SUCCESS, otherwise they show a dialog, while SetStatus adjusts the label and buttons for
 * sales, free-event weapons and the NONE equip state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GunRow : WeaponRow
{
    public Text damage;
    public Text accuracy;
    public Text fireRate;
    public Text ammo;

    public Text damageUp;
    public Image damageStatUp;
    public Image damageStatDown;

    public Text accuracyUp;
    public Image accuracyStatUp;
    public Image accuracyStatDown;

    public Text fireRateUp;
    public Image fireRateStatUp;
    public Image fireRateStatDown;

    public Text ammoUp;
    public Image ammoStatUp;
    public Image ammoStatDown;

    private WeaponJson weaponJson;
    private WeaponCategory weaponCategory;
    /// <summary>
    /// Chooses EquipPrimary or EquipSecondary, the sprite source, and which set of Shop stats the
    /// deltas compare against.
    /// </summary>
    private bool isPrimaryWeapon = true;

    public override void BuyByCoin()
    {
        // Until SetInfo stores a weapon, the buy handlers do nothing but play the press sound.
        if (weaponJson != null)
        {
            ResponseCode responseCode = TryBuyWeapon(weaponJson.ID, weaponCategory, true);
            if (responseCode.Equals(ResponseCode.SUCCESS))
            {
                // The third argument is 1 for coin and 0 for dollar, as in BuyByDollar, and the
                // selected soldier class is sent along.
                GameManager.Instance.signalR.shopHub.BuyWeapon(weaponJson.ID, weaponCategory, 1, CharacterSelector.selectedSoldierClass, 1);
                Shop.Instance.shopDialog.ShowDialog(Shop_Mapping.Instance.dataLanguage.buying + weaponJson.NAME + "...", DialogAction.STAY, false);
            }
            else if (responseCode.Equals(ResponseCode.NOT_ENOUGH_COIN))
            {
                Shop.Instance.shopDialog.ShowDialog(Shop_Mapping.Instance.dataLanguage.notEnoughSilver, DialogAction.CHARGE_MONEY, true);
            }
            else
            {
                string message = ServiceResponse.getResponseErrorMessage(responseCode);
                Shop.Instance.shopDialog.ShowDialog(message, DialogAction.STAY, true);
            }
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public override void BuyByDollar()
    {
        if (weaponJson != null)
        {
            ResponseCode responseCode = TryBuyWeapon(weaponJson.ID, weaponCategory, false);
            if (responseCode.Equals(ResponseCode.SUCCESS))
            {
                GameManager.Instance.signalR.shopHub.BuyWeapon(weaponJson.ID, weaponCategory, 0, CharacterSelector.selectedSoldierClass, 1);
                Shop.Instance.shopDialog.ShowDialog(Shop_Mapping.Instance.dataLanguage.buying + weaponJson.NAME + "...", DialogAction.STAY, false);
            }
            else if (responseCode.Equals(ResponseCode.NOT_ENOUGH_DOLLAR))
            {
                Shop.Instance.shopDialog.ShowDialog(Shop_Mapping.Instance.dataLanguage.notEnoughGold, DialogAction.CHARGE_MONEY, true);
            }
            else
            {
                string message = ServiceResponse.getResponseErrorMessage(responseCode);
                Shop.Instance.shopDialog.ShowDialog(message, DialogAction.STAY, true);
            }
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public override void Equip()
    {
        if (weaponJson != null)
        {
            // TryEquip is consulted before any dialog appears, and on failure its code is turned
            // into a message.
            ResponseCode responseCode = TryEquip(weaponJson.ID, weaponCategory);
            if (responseCode.Equals(ResponseCode.SUCCESS))
            {
                Shop.Instance.shopDialog.ShowDialog(Shop_Mapping.Instance.dataLanguage.equipping + weaponJson.NAME + "...", DialogAction.STAY, false);
                // The slot stored by SetInfo picks which hub call is made.
                if (isPrimaryWeapon)
                {
                    GameManager.Instance.signalR.shopHub.EquipPrimary(weaponJson.ID, CharacterSelector.selectedSoldierClass);
                }
                else
                {
                    GameManager.Instance.signalR.shopHub.EquipSecondary(weaponJson.ID, CharacterSelector.selectedSoldierClass);
                }
            }
            else
            {
                string message = ServiceResponse.getResponseErrorMessage(responseCode);
                Shop.Instance.shopDialog.ShowDialog(message, DialogAction.STAY, true);
            }
        }
        MenuSoundManager.Instance.PlayButtonPress();
    }

    public override void TryWeapon()
    {
        if (weaponJson != null)
        {
            // Pistols are never previewed on the character, and for them no press sound plays
            // either.
            if(weaponCategory != WeaponCategory.PISTOL)
            {
                CharacterSelector.Instance.TryEquipWeapon(weaponJson.ID);
                MenuSoundManager.Instance.PlayButtonPress();
            }
        }
    }

    public override void Enhance()
    {
        // An unowned weapon that a running event makes free is routed to the trial purchase
        // instead of to enhancement.
        if(!DataCache.inventoryController.HaveWeapon(weaponCategory, weaponJson.ID) && DataCache.eventController.IsFreeWeapon(weaponCategory, weaponJson.ID))
        {
            HeaderMenu.Instance.OpenBuyTrialWeapon(weaponJson.ID, weaponCategory);
            return;
        }

        // These static fields are set before the scene change so the Enhancement scene can read
        // the selection after loading. It opens on the damage tab.
        EnhancementMenu.selectedWeaponCategory = weaponCategory;
        EnhancementMenu.selectedEnhanceTab = EnhanceType.ENHANCE_DAMAGE;
        EnhancementMenu.selectedWeaponID = weaponJson.ID;
        SceneManager.LoadScene("Enhancement");
    }

    public override void SetStatus()
    {
        // A weapon sale takes precedence: while it runs only the label changes, and the
        // free-weapon branch is skipped.
        if (DataCache.eventController.IsInEventTime(GameEventType.WEAPON_SALE) != null)
        {
            statusText.text = Shop_Mapping.Instance.dataLanguage.saleLabel;
        }
        else if (DataCache.eventController.IsFreeWeapon(weaponCategory, weaponJson.ID))
        {
            // A free but unowned weapon is shown as usable. Buy buttons are hidden, equip and
            // enhance are shown, the lock panel is removed, and equip is disabled only if
            // equipState is already EQUIPPED.
            if (!DataCache.inventoryController.HaveWeapon(weaponCategory, weaponJson.ID))
            {
                statusText.text = Shop_Mapping.Instance.dataLanguage.freeLabel;
                buyByCoinButton.gameObject.SetActive(false);
                buyByDollarButton.gameObject.SetActive(false);
                equipButton.gameObject.SetActive(true);
                enhanceButton.gameObject.SetActive(true);
                statusFrame.gameObject.SetActive(true);
                ActivateLockPanel(false);
                if (equipState.Equals(WeaponEquipState.EQUIPPED))
                {
                    equipButton.interactable = false;
                }
                else
                {
                    equipButton.interactable = true;
                }
            }
        }
        else if (equipState.Equals(WeaponEquipState.NONE))
        {
            // Reached only with no sale and no free event running.
            statusText.text = Shop_Mapping.Instance.dataLanguage.newLabel;
        }
    }

    /// <summary>
    /// A null weaponJson leaves the row and its stored fields unchanged. The lock and buy-button
    /// logic below reads equipState as it is already set on the row.
    /// </summary>
    public void SetInfo(WeaponJson weaponJson, bool isPrimaryWeapon, WeaponLevel weaponLevel, WeaponCategory weaponCategory)
    {
        if(weaponJson != null)
        {
            this.weaponJson = weaponJson;
            this.isPrimaryWeapon = isPrimaryWeapon;
            this.weaponCategory = weaponCategory;           
            weaponName.text = weaponJson.NAME;

            SetPrice(weaponJson);
            DataCache.shopController.SetRank(weaponRank, weaponJson.RANK);

            int cellDamage = weaponJson.DAMAGE;
            float cellAccuracy = weaponJson.ACCURACY;
            float cellFireRate = weaponJson.FIRE_RATE;
            int cellAmmoPerClip = weaponJson.AMMO_PER_CLIP;

            // Level bonuses are added per stat only when a level record exists; without one the
            // base values are shown.
            if (weaponLevel != null)
            {
                cellDamage += DataLoader.GetDamageByLevel(weaponJson.ID, weaponLevel.damage_level, weaponCategory);
                cellAccuracy += DataLoader.GetAccuracyByLevel(weaponJson.ID, weaponLevel.accuracy_level, weaponCategory);
                cellFireRate += DataLoader.GetFireRateByLevel(weaponJson.ID, weaponLevel.fire_rate_level, weaponCategory);
                cellAmmoPerClip += DataLoader.GetAmmoByLevel(weaponJson.ID, weaponLevel.ammo_level, weaponCategory);
            }

            damage.text = cellDamage.ToString();
            // Accuracy is a fraction shown as a percent to one decimal, e.g. 0.725 becomes 72.5%.
            accuracy.text = System.Math.Round(cellAccuracy * 100, 1) + "%";
            fireRate.text = System.Math.Round(cellFireRate, 2).ToString();
            // Shows per-clip and total ammo, e.g. 30 per clip with 4 clips gives 30/120.
            ammo.text = cellAmmoPerClip + "/" + (cellAmmoPerClip * weaponJson.NUMBER_AMMO_CLIP);

            // Differences from the compared slot's stats: a positive value means higher than the
            // compared value.
            int upDamage = 0;
            float upAccuracy = 0f;
            int upAmmo = 0;
            float upFireRate = 0;

            if(isPrimaryWeapon)
            {
                // Primary icons come from Shop's list indexed by weapon ID, while pistols use
                // GunSpriteList.
                weaponIcon.sprite = Shop.Instance.gunSpriteList[weaponJson.ID];
                weaponShadow.sprite = Shop.Instance.gunSpriteList[weaponJson.ID];
                upDamage = cellDamage - Shop.Instance.primaryWeaponDamage;
                upAccuracy = cellAccuracy - Shop.Instance.primaryWeaponAccuracy;
                upFireRate = cellFireRate - Shop.Instance.primaryWeaponFireRate;
                // Ammo is compared as total carried ammo, not per clip.
                upAmmo = cellAmmoPerClip * weaponJson.NUMBER_AMMO_CLIP - Shop.Instance.primaryWeaponAmmo;
            }
            else
            {
                weaponIcon.sprite = GunSpriteList.Instance.pistol[weaponJson.ID];
                weaponShadow.sprite = GunSpriteList.Instance.pistol[weaponJson.ID];
                upDamage = cellDamage - Shop.Instance.secondaryWeaponDamage;
                upAccuracy = cellAccuracy - Shop.Instance.secondaryWeaponAccuracy;
                upFireRate = cellFireRate - Shop.Instance.secondaryWeaponFireRate;
                upAmmo = cellAmmoPerClip * weaponJson.NUMBER_AMMO_CLIP - Shop.Instance.secondaryWeaponAmmo;
            }

            // A positive REQUIRED is a level threshold compared with Shop.soldier_level.
            if(weaponJson.REQUIRED > 0)
            {
                if(Shop.Instance.soldier_level < weaponJson.REQUIRED)
                {
                    // Below the level, a row in the NONE state is locked, showing the unlock level
                    // with both buy buttons disabled. Any other state just hides the buy buttons.
                    if (equipState.Equals(WeaponEquipState.NONE))
                    {
                        ActivateLockPanel(true);
                        unlockText.text = Shop_Mapping.Instance.dataLanguage.unLockAt + weaponJson.REQUIRED;
                        statusFrame.gameObject.SetActive(false);
                        buyByCoinButton.interactable = false;
                        buyByDollarButton.interactable = false;
                    }
                    else
                    {
                        ActivateLockPanel(false);
                        buyByCoinButton.gameObject.SetActive(false);
                        buyByDollarButton.gameObject.SetActive(false);
                    }
                }
                else
                {
                    ActivateLockPanel(false);
                    // At or above the level, NONE rows get their buy buttons shown and
                    // interactable again, undoing what the locked branch sets.
                    if (equipState.Equals(WeaponEquipState.NONE))
                    {
                        buyByCoinButton.interactable = true;
                        buyByDollarButton.interactable = true;
                        buyByCoinButton.gameObject.SetActive(true);
                        buyByDollarButton.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                // With REQUIRED zero or below, both buy buttons end up hidden, and -1 in the NONE
                // state also shows the onlyLucky lock text.
                if (equipState.Equals(WeaponEquipState.NONE))
                {
                    if(weaponJson.REQUIRED == -1)
                    {
                        ActivateLockPanel(true);
                        unlockText.text = Shop_Mapping.Instance.dataLanguage.onlyLucky;
                        statusFrame.gameObject.SetActive(false);
                        buyByCoinButton.interactable = false;
                        buyByDollarButton.interactable = false;
                    }                                     
                }
                else
                {
                    ActivateLockPanel(false);
                }
                buyByCoinButton.gameObject.SetActive(false);
                buyByDollarButton.gameObject.SetActive(false);
            }

            //Set Bonus Effect
            if(upDamage > 0)
            {
                // Deltas are shown as magnitudes, and the arrow and color from SetStatArrow carry
                // the sign, e.g. -12 damage shows 12 with the down arrow.
                damageUp.text = upDamage.ToString();
            }
            else if(upDamage < 0)
            {
                damageUp.text = Mathf.Abs(upDamage).ToString();
            }
            SetStatArrow(upDamage, damageUp, damageStatUp, damageStatDown);

            if (upAccuracy > 0f)
            {
                // Uses the same percent scaling as the accuracy label, e.g. a delta of -0.05 shows
                // 5%.
                accuracyUp.text = System.Math.Round(upAccuracy * 100, 1) + "%";
            }
            else if (upAccuracy < 0f)
            {
                accuracyUp.text = System.Math.Round(Mathf.Abs(upAccuracy * 100), 1) + "%";
            }
            SetStatArrow(upAccuracy, accuracyUp, accuracyStatUp, accuracyStatDown);

            if (upFireRate > 0f)
            {
                fireRateUp.text = System.Math.Round(upFireRate, 2).ToString();
            }
            else if (upFireRate < 0f)
            {
                fireRateUp.text = System.Math.Round(Mathf.Abs(upFireRate), 2).ToString();
            }
            SetStatArrow(upFireRate, fireRateUp, fireRateStatUp, fireRateStatDown);

            if (upAmmo > 0)
            {
                ammoUp.text = upAmmo.ToString();
            }
            else if(upAmmo < 0)
            {
                ammoUp.text = Mathf.Abs(upAmmo).ToString();
            }
            // The int delta is widened to float for SetStatArrow, and a zero delta ends with empty
            // text.
            SetStatArrow(upAmmo, ammoUp, ammoStatUp, ammoStatDown);
            // The effect description uses the leveled damage, not the base value.
            effectDesc.text = ServiceUtils.GetFullEffectDesc(weaponJson, weaponCategory, cellDamage);
        }
    }

    /// <summary>
    /// Colors the delta text and shows at most one arrow. Zero hides both arrows and empties the
    /// text, so an unchanged stat shows nothing.
    /// </summary>
    private void SetStatArrow(float value, Text statText, Image statUp, Image statDown)
    {
        if (value > 0f)
        {
            statText.color = upStatColor;
            statUp.gameObject.SetActive(true);
            statDown.gameObject.SetActive(false);
        }
        else if (value == 0)
        {
            statText.text = string.Empty;
            statUp.gameObject.SetActive(false);
            statDown.gameObject.SetActive(false);
        }
        else
        {
            statText.color = downStatColor;
            statUp.gameObject.SetActive(false);
            statDown.gameObject.SetActive(true);
        }
    }
}
