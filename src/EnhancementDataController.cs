/*
 * Holds the player's weapon enhancement state, parsed from the cached ENHANCEMENT record, and
 * answers level, queue, cost and timing questions about it. InitEnhancement turns each category's
 * JSON string into a WeaponLevel list and the running enhancements into an EnhancingItem list.
 * Lookups go from the category list, to the weapon by ID, to the field for an EnhanceType. Costs
 * index the WeaponUpgradeJson tables by the current level and then pass through the event sale
 * price. The Try methods check the weapon, category and tab selected in EnhancementMenu against
 * the queue and PLAYER.dollar, and change no state.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnhancementDataController
{
	/// <summary>
	/// One list per weapon category. Each stays null until InitEnhancement parses a non-null JSON
	/// string for it, and lookups treat null as no level data.
	/// </summary>
	private List<WeaponLevel> medic_WeaponLevelList;
	private List<WeaponLevel> assassin_WeaponLevelList;
	private List<WeaponLevel> tanker_WeaponLevelList;
	private List<WeaponLevel> commando_WeaponLevelList;
	private List<WeaponLevel> common_WeaponLevelList;
	private List<WeaponLevel> knife_WeaponLevelList;

	/// <summary>
	/// Enhancements in progress, searched by weapon ID, category and type. TryEnhanceItem refuses a
	/// new one once this holds 4 or more.
	/// </summary>
	public List<EnhancingItem> enhancingItemList = null;

	public void InitEnhancement()
	{
		// Cleared first, so a missing section or a parse failure leaves null instead of data from
		// the previous call.
		medic_WeaponLevelList = null;
		assassin_WeaponLevelList = null;
		tanker_WeaponLevelList = null;
		commando_WeaponLevelList = null;
		common_WeaponLevelList = null;
		knife_WeaponLevelList = null;
		enhancingItemList = null;

		try
		{
			ENHANCEMENT enhancement = GameManager.Instance.signalR.dataCache.ENHANCEMENT;
			if ( enhancement != null )
			{
				if ( enhancement.medic != null )
				{
					medic_WeaponLevelList = JsonConvert.DeserializeObject<List<WeaponLevel>>( enhancement.medic );
				}
				if ( enhancement.assassin != null )
				{
					assassin_WeaponLevelList = JsonConvert.DeserializeObject<List<WeaponLevel>>( enhancement.assassin );
				}
				if ( enhancement.tank != null )
				{
					tanker_WeaponLevelList = JsonConvert.DeserializeObject<List<WeaponLevel>>( enhancement.tank );
				}
				if ( enhancement.commando != null )
				{
					commando_WeaponLevelList = JsonConvert.DeserializeObject<List<WeaponLevel>>( enhancement.commando );
				}
				if ( enhancement.common != null )
				{
					common_WeaponLevelList = JsonConvert.DeserializeObject<List<WeaponLevel>>( enhancement.common );
				}
				if ( enhancement.knife != null )
				{
					knife_WeaponLevelList = JsonConvert.DeserializeObject<List<WeaponLevel>>( enhancement.knife );
				}
				if ( enhancement.current_enhance != null )
				{
					enhancingItemList = JsonConvert.DeserializeObject<List<EnhancingItem>>( enhancement.current_enhance );
				}
			}
		}
		catch ( Exception ex )
		{
			// A failing parse is logged and skips the remaining assignments. Lists parsed before
			// it keep their new values, and later ones stay null.
			Debug.Log( ex );
		}

	}

	public List<WeaponLevel> GetWeaponLevelList( WeaponCategory category )
	{
		List<WeaponLevel> weaponList = null;
		// Categories without a case return null.
		switch ( category )
		{
			case WeaponCategory.GUN_MEDIC:
				weaponList = medic_WeaponLevelList;
				break;
			case WeaponCategory.GUN_SNIPER:
				weaponList = assassin_WeaponLevelList;
				break;
			case WeaponCategory.GUN_TANK:
				weaponList = tanker_WeaponLevelList;
				break;
			case WeaponCategory.GUN_COMMANDO:
				weaponList = commando_WeaponLevelList;
				break;
			case WeaponCategory.PISTOL:
				weaponList = common_WeaponLevelList;
				break;
			case WeaponCategory.KNIFE:
				weaponList = knife_WeaponLevelList;
				break;
		}
		return weaponList;
	}

	public WeaponLevel GetWeaponLevelObject( int weaponID, WeaponCategory category )
	{
		List<WeaponLevel> weaponList = GetWeaponLevelList( category );
		// Never returns null. When the list is null or has no entry with this ID, it returns a new
		// WeaponLevel whose id is the only field this method sets.
		WeaponLevel weaponLevel = new WeaponLevel();
		weaponLevel.id = weaponID;

		if ( weaponList != null )
		{
			for ( int i = 0; i < weaponList.Count; i++ )
			{
				if ( weaponList[i].id == weaponID )
				{
					weaponLevel = weaponList[i];
					break;
				}
			}
		}
		return weaponLevel;
	}

	private int GetWeaponLevel( EnhancingItem enhancingItem )
	{
		// Casts the stored integer category and enhance type back to enums. A null item gives
		// level 0.
		if ( enhancingItem != null )
			return GetWeaponLevel( enhancingItem.id, (WeaponCategory)enhancingItem.category, (EnhanceType)enhancingItem.enhance_type );

		return 0;
	}

	/// <summary>
	/// Returns 0 when no level data exists for the weapon.
	/// </summary>
	public int GetWeaponLevel( int weaponID, WeaponCategory category, EnhanceType type )
	{
		int weaponLevel = 0;
		if ( GetWeaponLevelList( category ) != null )
		{
			WeaponLevel weaponObj = GetWeaponLevelObject( weaponID, category );
			if ( weaponObj != null )
			{
				// An EnhanceType with no case leaves the level at 0.
				switch ( type )
				{
					case EnhanceType.ENHANCE_DAMAGE:
						weaponLevel = weaponObj.damage_level;
						break;
					case EnhanceType.ENHANCE_FIRE_RATE:
						weaponLevel = weaponObj.fire_rate_level;
						break;
					case EnhanceType.ENHANCE_ACCURACY:
						weaponLevel = weaponObj.accuracy_level;
						break;
					case EnhanceType.ENHANCE_AMMO:
						weaponLevel = weaponObj.ammo_level;
						break;
				}
			}
		}

		return weaponLevel;
	}

	public EnhancingItem GetEnhancingItem( int weaponID, WeaponCategory category, EnhanceType type )
	{
		if ( enhancingItemList != null )
		{
			int weaponCategory = (int)category;
			int enhanceType = (int)type;
			for ( int i = 0; i < enhancingItemList.Count; i++ )
			{
				// The first match wins. The two-argument overload below ignores the enhance type
				// and returns the first running enhancement of the weapon, of any type.
				if ( enhancingItemList[i].id == weaponID
					&& enhancingItemList[i].category == weaponCategory
					&& enhancingItemList[i].enhance_type == enhanceType )
				{
					return enhancingItemList[i];
				}
			}
		}

		return null;
	}

	public EnhancingItem GetEnhancingItem( int weaponID, WeaponCategory category )
	{
		if ( enhancingItemList != null )
		{
			int weaponCategory = (int)category;
			for ( int i = 0; i < enhancingItemList.Count; i++ )
			{
				if ( enhancingItemList[i].id == weaponID
					&& enhancingItemList[i].category == weaponCategory )
				{
					return enhancingItemList[i];
				}
			}
		}

		return null;
	}

	public int GetEnhancementCost( int weaponID, WeaponCategory weaponCategory, EnhanceType enhanceType )
	{
		int weaponLevel = GetWeaponLevel( weaponID, weaponCategory, enhanceType );
		WeaponUpgradeJson weaponUpgradeJson = DataLoader.GetWeaponUpgrade( EnhancementMenu.selectedWeaponID, EnhancementMenu.selectedWeaponCategory );

		int goldNumber = 0;
		// The gold table is indexed by the current level, so level 2 reads entry 2. Knives always
		// use GOLD_DAMAGE, whatever tab is selected.
		if ( EnhancementMenu.selectedWeaponCategory != WeaponCategory.KNIFE )
		{
			switch ( EnhancementMenu.selectedEnhanceTab )
			{
				case EnhanceType.ENHANCE_DAMAGE:
					goldNumber = weaponUpgradeJson.GOLD_DAMAGE[weaponLevel];
					break;
				case EnhanceType.ENHANCE_FIRE_RATE:
					goldNumber = weaponUpgradeJson.GOLD_FIRE_RATE[weaponLevel];
					break;
				case EnhanceType.ENHANCE_ACCURACY:
					goldNumber = weaponUpgradeJson.GOLD_ACCURACY[weaponLevel];
					break;
				case EnhanceType.ENHANCE_AMMO:
					goldNumber = weaponUpgradeJson.GOLD_AMMO[weaponLevel];
					break;
			}
		}
		else
		{
			goldNumber = weaponUpgradeJson.GOLD_DAMAGE[weaponLevel];
		}

		// The table price goes through the ENHANCE_WEAPON event sale price before it is returned.
		goldNumber = DataCache.eventController.GetSalePrice( GameEventType.ENHANCE_WEAPON, goldNumber );
		return goldNumber;
	}

	public int GetFinishNowCost( EnhancingItem enhancingItem )
	{
		int timeConsuming = GetFinishTimeOfEnhancement( enhancingItem );
		int currentTimestamp = TimeUtils.GetCurrentTimeInSecond();

		// Seconds left until the finish time. Once the finish time has passed, the value is
		// negative, matches no branch and costs 0.
		int deltaTime = timeConsuming - currentTimestamp;
		int goldNeeded = 0;

		if ( deltaTime == 0 )
		{
			goldNeeded = 0;
		}
		else if ( deltaTime > 0 && deltaTime <= 60 )
		{
			goldNeeded = 1;
		}
		else if ( deltaTime > 60 && deltaTime <= 3600 )
		{
			// The scaled value is truncated. For example, 600 seconds left gives 0.0053672316 *
			// 540 + 1 = 3.9, so 3 gold.
			goldNeeded = (int)( 0.0053672316f * ( deltaTime - 60f ) + 1f );
		}
		else if ( deltaTime > 3600 && deltaTime <= 86400 )
		{
			// For example, 7200 seconds left gives 0.0028985508 * 3600 + 20 = 30.4, so 30.
			goldNeeded = (int)( 0.0028985508f * ( deltaTime - 3600f ) + 20f );
		}
		else if ( deltaTime > 86400 )
		{
			// For example, 90000 seconds left gives 0.0014274692 * 3600 + 260 = 265.1, so 265.
			goldNeeded = (int)( 0.0014274692f * ( deltaTime - 86400f ) + 260f );
		}

		goldNeeded = DataCache.eventController.GetSalePrice( GameEventType.ENHANCE_WEAPON, goldNeeded );
		return goldNeeded;
	}


	public ResponseCode TryEnhanceItem()
	{
		DataCache dataCache = GameManager.Instance.signalR.dataCache;
		EnhancingItem enhancingItem = GetEnhancingItem( EnhancementMenu.selectedWeaponID, EnhancementMenu.selectedWeaponCategory, EnhancementMenu.selectedEnhanceTab );

		// Checks run in order: the same weapon and type already running, then a full queue, then
		// the price against PLAYER.dollar. The first failing check's code is returned.
		if ( enhancingItem != null )
		{
			return ResponseCode.WEAPON_IS_ENHANCING;
		}

		if ( enhancingItemList != null )
		{
			// A null queue skips this check.
			if ( enhancingItemList.Count >= 4 )
				return ResponseCode.MAX_ENHANCEMENT_QUEUE_REACHED;
		}

		int price = GetEnhancementCost( EnhancementMenu.selectedWeaponID, EnhancementMenu.selectedWeaponCategory, EnhancementMenu.selectedEnhanceTab );
		if ( dataCache.PLAYER.dollar < price )
			return ResponseCode.NOT_ENOUGH_DOLLAR;

		return ResponseCode.SUCCESS;
	}

	public ResponseCode TryFinishNowEnhanceItem()
	{
		DataCache dataCache = GameManager.Instance.signalR.dataCache;
		EnhancingItem enhancingItem = GetEnhancingItem( EnhancementMenu.selectedWeaponID, EnhancementMenu.selectedWeaponCategory, EnhancementMenu.selectedEnhanceTab );
		if ( enhancingItem == null )
		{
			return ResponseCode.ENHANCING_ITEM_NOT_FOUND;
		}

		// The price uses the seconds remaining at the moment of the call, so it drops as the
		// enhancement runs.
		int price = GetFinishNowCost( enhancingItem );
		if ( dataCache.PLAYER.dollar < price )
			return ResponseCode.NOT_ENOUGH_DOLLAR;

		return ResponseCode.SUCCESS;
	}

	public int GetFinishTimeOfEnhancement( EnhancingItem enhancingItem )
	{
		// enhancingItem.time is added to a duration from the table at the current level.
		// GetFinishNowCost compares the sum with TimeUtils.GetCurrentTimeInSecond, so both are
		// counted in seconds.
		int weaponLevel = GetWeaponLevel( enhancingItem );

		WeaponUpgradeJson weaponUpgradeJson = DataLoader.GetWeaponUpgrade( enhancingItem.id, (WeaponCategory)enhancingItem.category );
		int finishTimeSecond = 0;
		// Category value 5 always uses TIME_DAMAGE. Other categories pick the table by enhance
		// type, and a type without a case leaves the result at 0.
		if ( enhancingItem.category != 5 )
		{
			switch ( (EnhanceType)enhancingItem.enhance_type )
			{
				case EnhanceType.ENHANCE_DAMAGE:
					finishTimeSecond = enhancingItem.time + weaponUpgradeJson.TIME_DAMAGE[weaponLevel];
					break;
				case EnhanceType.ENHANCE_FIRE_RATE:
					finishTimeSecond = enhancingItem.time + weaponUpgradeJson.TIME_FIRE_RATE[weaponLevel];
					break;
				case EnhanceType.ENHANCE_ACCURACY:
					finishTimeSecond = enhancingItem.time + weaponUpgradeJson.TIME_ACCURACY[weaponLevel];
					break;
				case EnhanceType.ENHANCE_AMMO:
					finishTimeSecond = enhancingItem.time + weaponUpgradeJson.TIME_AMMO[weaponLevel];
					break;
			}
		}
		else
		{
			finishTimeSecond = enhancingItem.time + weaponUpgradeJson.TIME_DAMAGE[weaponLevel];
		}

		return finishTimeSecond;
	}
}
