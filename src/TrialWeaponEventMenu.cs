/*
 * Shows the free trial weapon event: the weapon's name and icon, and a live countdown to the
 * event's end. OnEnable loads the event's first free gun and end time once, then reuses them on
 * later enables. Update redraws the countdown when the remaining whole seconds change. Once time
 * runs out, it asks the events panel to re-check itself. The use-now handler equips the gun on the
 * server and locally, then opens the shop through the Loading screen.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class TrialWeaponEventMenu : MonoBehaviour
{
    public NewEventsPanel newEventPanel;
    public Text gunName;
    public Image gunIcon;
    public Image gunShadow;
    public Text timeRemaining;
    public Button useNowButton;

    private InventoryItem item = null;
    private System.DateTime endTime;
    /// <summary>
    /// Holds the last value shown, so the text is rebuilt only when the whole second changes.
    /// </summary>
    private int cacheRemainingTime = 0;

	private void OnEnable()
    {
		// Loads only once; after a gun is found, re-enabling the panel keeps the old event data.
		if (item == null)
        {
            GameEvent gameEvent = DataCache.eventController.IsInEventTime(GameEventType.TRY_GUN_FREE);
            // Only the first occurrence's end is used. With no occurrences, endTime keeps its
            // previous value.
            if (gameEvent.occurTime.time.Count > 0)
            {
                endTime = gameEvent.occurTime.time[0].end;
            }

            item = DataCache.eventController.GetFirstFreeGun(gameEvent);
			if (item != null)
			{
                gunIcon.sprite = GunSpriteList.Instance.GetWeaponSprite(item.weaponID, item.weaponCategory);
                gunShadow.sprite = GunSpriteList.Instance.GetWeaponSprite(item.weaponID, item.weaponCategory);

                WeaponJson weapon = DataLoader.GetWeapon(item.weaponID, item.weaponCategory);
                gunName.text = weapon.NAME;
            }
        }
    }

	private void Update()
	{
        int currentTime = TimeUtils.GetCurrentTimeInSecond();
        int endTimeInSecond = TimeUtils.ConvertToTimeInSecond(endTime);
        int remainingTime = endTimeInSecond - currentTime;
        if (remainingTime != cacheRemainingTime)
        {
            cacheRemainingTime = remainingTime;
            timeRemaining.text = TimeUtils.FormatTime(remainingTime);
        }
        // This is not inside the change check, so CheckShowEventPanel is called on every frame
        // while the time is zero or negative.
        if (cacheRemainingTime <= 0)
        {
            newEventPanel.CheckShowEventPanel();
        }
    }

	public void OnUseNowClick()
	{
        if (item != null)
        {
            // Pistols go to the secondary slot of the player's current class. Every other category
            // goes to the primary slot of the class chosen below.
            if (item.weaponCategory != WeaponCategory.PISTOL)
            {
                // The MEDIC starting value is also what unlisted categories end up with. Knives
                // use the player's currently selected class.
                SoldierClass soldierClass = SoldierClass.MEDIC;
                switch (item.weaponCategory)
				{
                    case WeaponCategory.GUN_SNIPER:
                        soldierClass = SoldierClass.SNIPER;
                        break;
                    case WeaponCategory.GUN_COMMANDO:
                        soldierClass = SoldierClass.COMMANDO;
                        break;
                    case WeaponCategory.GUN_MEDIC:
                        soldierClass = SoldierClass.MEDIC;
                        break;
                    case WeaponCategory.GUN_TANK:
                        soldierClass = SoldierClass.TANK;
                        break;
                    case WeaponCategory.KNIFE:
                        soldierClass = (SoldierClass)GameManager.Instance.signalR.dataCache.PLAYER.selected_class;
                        break;
                    default:
                        break;
                }

                // The server call and the local shop update both happen, so the cache matches
                // without waiting for a reply.
                GameManager.Instance.signalR.shopHub.EquipPrimary(item.weaponID, soldierClass);
                DataCache.shopController.EquipPrimaryWeapon(soldierClass, item.weaponID);

                CharacterSelector.selectedSoldierClass = soldierClass;
            }
            else
            {
                CharacterSelector.selectedSoldierClass = (SoldierClass)GameManager.Instance.signalR.dataCache.PLAYER.selected_class;
                GameManager.Instance.signalR.shopHub.EquipSecondary(item.weaponID, CharacterSelector.selectedSoldierClass);
                DataCache.shopController.EquipSecondaryWeapon(CharacterSelector.selectedSoldierClass, item.weaponID);
            }

            if (CharacterSelector.Instance != null)
            {
                CharacterSelector.Instance.RefreshData();
            }

            // The shop opens through the Loading screen. The tracking call and the rewarded ad
            // follow in the same call.
            Loading.LoadScene("Shop");

            TrackingManager.TrackEvent(TrackingManager.FREE_GUN, TrackingManager.TRIAL_FREE_GUN, 1);

            AdsController.ShowRewardBasedVideo(ViewAdsReward.TRY_FREE_GUN);
        }

        // Hidden even when no item was loaded, so the button cannot be pressed twice.
        useNowButton.gameObject.SetActive(false);

        MenuSoundManager.Instance.PlayButtonPress();
    }
}
