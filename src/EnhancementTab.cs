/*
 * Drives one stat row of a weapon enhancement screen. SetEnhancementInfo looks up the weapon's
 * upgrade table through DataLoader and shows as many level slots as that stat has upgrade steps.
 * It then writes the current stat value into attributePoint and lights one mark per level already
 * bought. The four-argument overload serves any category and picks the displayed stat from its
 * index argument, while the three-argument overload always uses knives and damage; SelectTab only
 * swaps the highlighted and plain tab images.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

using System;

public class EnhancementTab : MonoBehaviour {
    public Text attributePoint;
    public GameObject[] indexLevelUI;
    public Image[] upgradedLevel;
    public Image activeTab;
    public Image inactiveTab;

    public EnhanceType type;

    /// <summary>
    /// Step counts from the most recent SetEnhancementInfo call; each is only passed straight on to
    /// DisableUILevelLength.
    /// </summary>
    int numberDamageLevel;
    int numberAccuracy;
    int numberFireRateLevel;
    int numberAmmoLevel;

    public void SelectTab(bool isSelected) {
        if (isSelected) {
            activeTab.gameObject.SetActive(true);
            inactiveTab.gameObject.SetActive(false);
        }
        else {
            activeTab.gameObject.SetActive(false);
            inactiveTab.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The slot count follows the type field, but the displayed stat follows i cast to EnhanceType,
    /// so the two agree only when the caller passes the index that matches this tab's type.
    /// </summary>
    public void SetEnhancementInfo(int i, WeaponLevel weaponLevel, WeaponJson weaponJson, WeaponCategory weaponCategory) {
        WeaponUpgradeJson weaponUpgrade = DataLoader.GetWeaponUpgrade(weaponJson.ID, weaponCategory);
        switch (type) {
            case EnhanceType.ENHANCE_DAMAGE:
                numberDamageLevel = weaponUpgrade.DAMAGE.Length;
                DisableUILevelLength(numberDamageLevel);
                break;
            case EnhanceType.ENHANCE_ACCURACY:
                numberAccuracy = weaponUpgrade.ACCURACY.Length;
                DisableUILevelLength(numberAccuracy);
                break;
            case EnhanceType.ENHANCE_FIRE_RATE:
                numberFireRateLevel = weaponUpgrade.FIRE_RATE.Length;
                DisableUILevelLength(numberFireRateLevel);
                break;
            case EnhanceType.ENHANCE_AMMO:
                numberAmmoLevel = weaponUpgrade.AMMO.Length;
                DisableUILevelLength(numberAmmoLevel);
                break;
        }

        // A null weaponLevel means there is no upgrade record, so the else branch shows the base
        // stat from weaponJson with no marks lit; a level of 0 likewise skips the DataLoader
        // lookup and shows the base value.
        if (weaponLevel != null) {
            int damageJson = weaponJson.DAMAGE;
            float accuracyJson = weaponJson.ACCURACY;
            float fireRateJson = weaponJson.FIRE_RATE;
            float ammoJson = weaponJson.AMMO_PER_CLIP;

            if ((EnhanceType)i == EnhanceType.ENHANCE_DAMAGE) {
                if (weaponLevel.damage_level != 0) {
                    damageJson += DataLoader.GetDamageByLevel(weaponJson.ID, weaponLevel.damage_level, weaponCategory);
                    attributePoint.text = damageJson.ToString();
                    SetLevel(weaponLevel.damage_level);
                }
                else {
                    attributePoint.text = damageJson.ToString();
                    SetLevel(0);
                }
            }
            else if ((EnhanceType)i == EnhanceType.ENHANCE_FIRE_RATE) {
                if (weaponLevel.fire_rate_level != 0) {
                    fireRateJson += DataLoader.GetFireRateByLevel(weaponJson.ID, weaponLevel.fire_rate_level, weaponCategory);
                    attributePoint.text = fireRateJson.ToString();                    
                    SetLevel(weaponLevel.fire_rate_level);
                }
                else {
                    attributePoint.text = fireRateJson.ToString();
                    SetLevel(0);
                }                
            }
            else if ((EnhanceType)i == EnhanceType.ENHANCE_ACCURACY) {
                // Accuracy upgrades are subtracted from the base rather than added, and the result
                // is shown as a percentage with one decimal, e.g. 0.1234 becomes 12.34 and then
                // "12.3%".
                if (weaponLevel.accuracy_level != 0) {
                    accuracyJson -= DataLoader.GetAccuracyByLevel(weaponJson.ID, weaponLevel.accuracy_level, weaponCategory);
                    attributePoint.text = Math.Round(accuracyJson * 100, 1) + "%";
                    SetLevel(weaponLevel.accuracy_level);
                }
                else {
                    attributePoint.text = Math.Round(accuracyJson * 100, 1) + "%";
                    SetLevel(0);
                }                    
            }
            else if ((EnhanceType)i == EnhanceType.ENHANCE_AMMO) {
                if (weaponLevel.ammo_level != 0) {
                    ammoJson += DataLoader.GetAmmoByLevel(weaponJson.ID, weaponLevel.ammo_level, weaponCategory);
                    attributePoint.text = ammoJson.ToString();
                    SetLevel(weaponLevel.ammo_level);
                }
                else {
                    attributePoint.text = ammoJson.ToString();
                    SetLevel(0);
                }                    
            }
        }
        else {
            SetLevel(0);
            if ((EnhanceType)i == EnhanceType.ENHANCE_DAMAGE) {
                attributePoint.text = weaponJson.DAMAGE.ToString();
            }
            else if ((EnhanceType)i == EnhanceType.ENHANCE_FIRE_RATE) {
                attributePoint.text = weaponJson.FIRE_RATE.ToString();
            }
            else if ((EnhanceType)i == EnhanceType.ENHANCE_ACCURACY) {
                attributePoint.text = Math.Round(weaponJson.ACCURACY * 100, 1) + "%";
            }
            else if ((EnhanceType)i == EnhanceType.ENHANCE_AMMO) {
                attributePoint.text = weaponJson.AMMO_PER_CLIP.ToString();
            }
        }
    }

    /// <summary>
    /// Needs at least ten entries in indexLevelUI. All ten are shown first, so slots hidden for an
    /// earlier weapon come back, and then the slots from maxLevel up are hidden. With maxLevel 6,
    /// slots 0-5 stay and 6-9 hide; 10 or more shows all ten.
    /// </summary>
    void DisableUILevelLength(int maxLevel) {
        for (int i = 9; i >= 0; i--) {
            indexLevelUI[i].SetActive(true);
        }

        if (maxLevel < 10) {
            for (int i = 9; i >= maxLevel; i--) {
                indexLevelUI[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Knife variant: the category is always KNIFE and the slot count always comes from the DAMAGE
    /// table. Only i == 0 writes any text, so other indices just resize the slots. Unlike the other
    /// overload, it asks DataLoader for the bonus even when damage_level is 0.
    /// </summary>
    public void SetEnhancementInfo(int i, WeaponLevel weaponLevel, WeaponJson weaponJson) {
        WeaponUpgradeJson weaponUpgrade = DataLoader.GetWeaponUpgrade(weaponJson.ID, WeaponCategory.KNIFE);
        numberDamageLevel = weaponUpgrade.DAMAGE.Length;
        DisableUILevelLength(numberDamageLevel);

        if (i == 0) {
            int damageJson = weaponJson.DAMAGE;
            if (weaponLevel != null) {
                damageJson += DataLoader.GetDamageByLevel(weaponJson.ID, weaponLevel.damage_level, WeaponCategory.KNIFE);
                attributePoint.text = damageJson.ToString();
                SetLevel(weaponLevel.damage_level);
            }
            else {
                attributePoint.text = damageJson.ToString();
                SetLevel(0);
            }
        }
    }

    /// <summary>
    /// Lights the first level marks and hides the rest, clamped to upgradedLevel.Length. Level 3
    /// with ten marks lights 0-2 and hides 3-9. A level above the mark count lights all of them and
    /// leaves none to hide, and 0 or less hides every mark.
    /// </summary>
    void SetLevel(int level) {
        int i = 0;
        while (i < level) {
            if (i < upgradedLevel.Length) {
                upgradedLevel[i].gameObject.SetActive(true);
            }
            i++;
        }

        for (int j = i; j < upgradedLevel.Length; j++) {
            upgradedLevel[j].gameObject.SetActive(false);
        }
    }
}
