/*
 * Shows one knife in the shop and handles its buy, equip, try and enhance buttons. SetInfo stores
 * the weapon data and sets the name, price, rank, icon, lock state and the damage gap to the
 * current primary weapon. The button handlers act on that stored weapon. Buy and equip first run a
 * local check, and only on success call the shop hub and show a waiting dialog; any other result
 * shows a localized message. Enhance and SetStatus read weaponJson without a null check, so
 * SetInfo must first run with non-null data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class KnifeRow : WeaponRow {

	public Text damage;
	public Text damageUp;
	public Image damageStatUp;
	public Image damageStatDown;

	/// <summary>
	/// Set only by SetInfo with a non-null argument; while it is null, the buy, equip and try
	/// handlers only play the button sound.
	/// </summary>
	WeaponJson weaponJson;

	public KnifeRow () {
	}

	/// <summary>
	/// Passes true to TryBuyWeapon for coin; the hub call's third argument is 1 here and 0 in
	/// BuyByDollar, the only difference between the two requests.
	/// </summary>
	public override void BuyByCoin () {
		if (weaponJson != null) {
			ResponseCode responseCode = TryBuyWeapon (this.weaponJson.ID, WeaponCategory.KNIFE, true);
			if (responseCode == ResponseCode.SUCCESS) {
				GameManager.Instance.signalR.shopHub.BuyWeapon (weaponJson.ID, WeaponCategory.KNIFE, 1, CharacterSelector.selectedSoldierClass, 1);
				Shop.Instance.shopDialog.ShowDialog (Shop_Mapping.Instance.dataLanguage.buying + weaponJson.NAME + "...", DialogAction.STAY, false);
			} else if (responseCode == ResponseCode.NOT_ENOUGH_COIN) {
				// Only a coin shortage offers the charge-money dialog; every other failure code
				// gets the generic error text.
				Shop.Instance.shopDialog.ShowDialog (Shop_Mapping.Instance.dataLanguage.notEnoughSilver, DialogAction.CHARGE_MONEY, true);
			} else {
				string message= ServiceResponse.getResponseErrorMessage(responseCode);
				Shop.Instance.shopDialog.ShowDialog (message, DialogAction.STAY, true);
			}
		}
		// Plays on every path, including when no weapon is set.
		MenuSoundManager.Instance.PlayButtonPress ();
	}

	public override void BuyByDollar () {
		if (weaponJson != null) {
			ResponseCode responseCode = TryBuyWeapon (weaponJson.ID, WeaponCategory.KNIFE, false);
			if (responseCode == ResponseCode.SUCCESS) {
                GameManager.Instance.signalR.shopHub.BuyWeapon (weaponJson.ID, WeaponCategory.KNIFE, 0, CharacterSelector.selectedSoldierClass, 1);
				Shop.Instance.shopDialog.ShowDialog (Shop_Mapping.Instance.dataLanguage.buying + weaponJson.NAME + "...", DialogAction.STAY, false);
			} else if (responseCode == ResponseCode.NOT_ENOUGH_DOLLAR) {
				Shop.Instance.shopDialog.ShowDialog (Shop_Mapping.Instance.dataLanguage.notEnoughGold, DialogAction.CHARGE_MONEY, true);
			} else {
				string message= ServiceResponse.getResponseErrorMessage(responseCode);
				Shop.Instance.shopDialog.ShowDialog (message, DialogAction.STAY, true);
			}
		}
		MenuSoundManager.Instance.PlayButtonPress ();
	}

	public override void Equip () {
		if (weaponJson != null) {
			ResponseCode responseCode = TryEquip(weaponJson.ID, WeaponCategory.KNIFE);
			if (responseCode == ResponseCode.SUCCESS) {
				Shop.Instance.shopDialog.ShowDialog (Shop_Mapping.Instance.dataLanguage.equipping + weaponJson.NAME + "...", DialogAction.STAY, false);
                // Knives are equipped through the primary-slot hub call, keyed by the selected
                // soldier class.
                GameManager.Instance.signalR.shopHub.EquipPrimary(weaponJson.ID, CharacterSelector.selectedSoldierClass);
			}  else {
				string message= ServiceResponse.getResponseErrorMessage(responseCode);
				Shop.Instance.shopDialog.ShowDialog (message, DialogAction.STAY, true);
			}
		}
		MenuSoundManager.Instance.PlayButtonPress ();
	}

	public override void TryWeapon () {
		if (weaponJson != null) {
			// Only previews the knife through CharacterSelector; nothing is sent to the hub.
			CharacterSelector.Instance.TryEquipWeapon(weaponJson.ID);
		}
		MenuSoundManager.Instance.PlayButtonPress ();
	}

	public override void Enhance () {
		// A free event knife the player does not own opens the trial-buy screen instead of
		// enhancement.
		if (!DataCache.inventoryController.HaveWeapon (WeaponCategory.KNIFE, weaponJson.ID) && DataCache.eventController.IsFreeWeapon (WeaponCategory.KNIFE, weaponJson.ID)) {
			HeaderMenu.Instance.OpenBuyTrialWeapon(weaponJson.ID, WeaponCategory.KNIFE);
			return;
		}
		// The static selections are set before LoadScene so the Enhancement scene can read which
		// weapon and tab to open.
		EnhancementMenu.selectedWeaponCategory = WeaponCategory.KNIFE;
		EnhancementMenu.selectedEnhanceTab = EnhanceType.ENHANCE_DAMAGE;
		EnhancementMenu.selectedWeaponID = weaponJson.ID;
		SceneManager.LoadScene ("Enhancement");
	}

	public override void SetStatus()
	{
		// An active sale takes priority: the sale label is set and no buttons are changed.
		if (DataCache.eventController.IsInEventTime (GameEventType.WEAPON_SALE) != null) {
			statusText.text = Shop_Mapping.Instance.dataLanguage.saleLabel;
		}
		else if (DataCache.eventController.IsFreeWeapon (WeaponCategory.KNIFE, weaponJson.ID)) {
			// An owned free knife changes nothing here, so its status text stays as it was.
			if (!DataCache.inventoryController.HaveWeapon (WeaponCategory.KNIFE, weaponJson.ID)) {
				statusText.text = Shop_Mapping.Instance.dataLanguage.freeLabel;
				buyByCoinButton.gameObject.SetActive (false);
				buyByDollarButton.gameObject.SetActive (false);
				equipButton.gameObject.SetActive (true);
				enhanceButton.gameObject.SetActive (true);
				statusFrame.gameObject.SetActive (false);
				// Already equipped means the equip button stays visible but disabled.
				if (equipState == WeaponEquipState.EQUIPPED) {
					equipButton.interactable = false;
				} else {
					equipButton.interactable = true;
				}
			}
		}
		else  if (equipState == WeaponEquipState.NONE) {
			statusText.text = Shop_Mapping.Instance.dataLanguage.newLabel;
		}
	}

	public void SetInfo (WeaponJson weaponJson, WeaponLevel weaponLevel) {
		if (weaponJson != null) {
			this.weaponJson = weaponJson;
			weaponName.text = weaponJson.NAME;
			SetPrice (weaponJson);
			DataCache.shopController.SetRank (weaponRank, weaponJson.RANK);
			// Knife IDs are offset by 10000 into the sprite list, e.g. ID 10003 uses sword[3]; an
			// ID below 10000 or past the list end would fail here.
			weaponIcon.sprite = GunSpriteList.Instance.sword[weaponJson.ID - 10000];
			weaponShadow.sprite = GunSpriteList.Instance.sword[weaponJson.ID - 10000];
			// A positive REQUIRED is a soldier-level requirement compared with
			// Shop.Instance.soldier_level.
			if (weaponJson.REQUIRED > 0) {
				// Locked below the required soldier level. A knife that is already owned only
				// hides its buy buttons instead of showing the lock panel.
				if (Shop.Instance.soldier_level < weaponJson.REQUIRED) {                    // locked
					if (equipState == WeaponEquipState.NONE) {
						ActivateLockPanel (true);
						unlockText.text = Shop_Mapping.Instance.dataLanguage.unLockAt + weaponJson.REQUIRED;
						statusFrame.gameObject.SetActive (false);
						buyByCoinButton.interactable = false;
						buyByDollarButton.interactable = false;
					} else {
						ActivateLockPanel (false);
						buyByCoinButton.gameObject.SetActive (false);
						buyByDollarButton.gameObject.SetActive (false);
					}
				} else {
					ActivateLockPanel (false);
					// An owned knife whose level is met keeps its buttons as they were.
					if (equipState == WeaponEquipState.NONE) {
						buyByCoinButton.interactable = true;
						buyByDollarButton.interactable = true;
						buyByCoinButton.gameObject.SetActive (true);
						buyByDollarButton.gameObject.SetActive (true);
					}
				}
			} else {
				if (equipState == WeaponEquipState.NONE) {
					// REQUIRED of -1 shows the "only lucky" lock for knives not owned. Any
					// REQUIRED of zero or less always hides both buy buttons.
					if (weaponJson.REQUIRED == -1) {
						ActivateLockPanel (true);
						unlockText.text = Shop_Mapping.Instance.dataLanguage.onlyLucky;
						statusFrame.gameObject.SetActive (false);
						buyByCoinButton.interactable = false;
						buyByDollarButton.interactable = false;
					}
				} else {
					ActivateLockPanel (false);
				}
				buyByCoinButton.gameObject.SetActive (false);
				buyByDollarButton.gameObject.SetActive (false);
			}

            // Total damage is the base value plus the level bonus, e.g. DAMAGE 40 with a bonus of
            // 5 gives 45; with no weaponLevel it stays 40.
            int damage = weaponJson.DAMAGE;
            if (weaponLevel != null)
            {
                damage += DataLoader.GetDamageByLevel(weaponJson.ID, weaponLevel.damage_level, WeaponCategory.KNIFE);
            }
            
            this.damage.text = damage.ToString ();
            // Compared with the current primary weapon damage: 45 against 50 gives -5, shown as
            // "5" in the down color with the down arrow; a gap of 0 clears the text and hides both
            // arrows.
            int damageStat_1 = damage - Shop.Instance.primaryWeaponDamage;
            if (damageStat_1 > 0) {
                damageUp.text = damageStat_1.ToString ();
                damageUp.color = upStatColor;
                damageStatUp.gameObject.SetActive (true);
                damageStatDown.gameObject.SetActive (false);
            } else  if (damageStat_1 == 0) {
                damageUp.text = string.Empty;
                damageStatUp.gameObject.SetActive (false);
                damageStatDown.gameObject.SetActive (false);
            } else {
                damageUp.text = Mathf.Abs(damageStat_1).ToString ();
                damageUp.color = downStatColor;
                damageStatUp.gameObject.SetActive (false);
                damageStatDown.gameObject.SetActive (true);
            }
            // The effect text is built from the leveled damage, not the base DAMAGE.
            effectDesc.text = ServiceUtils.GetFullEffectDesc(weaponJson, WeaponCategory.KNIFE, damage);
        }
	}
}
