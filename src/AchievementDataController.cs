/*
 * Derives achievement progress numbers from the cached server data, and reads and writes the
 * packed reward state of each achievement type. InitAchievement parses the per-class inventory
 * JSON strings into weapon ID lists, which the shop checks then scan. Kill and rampage progress
 * map a flat achievement index onto one player counter by walking the lengths of the threshold
 * arrays in order. Reward state is one long per AchievementType: GetAchievementData reads it,
 * CountAchievementRewardStatus counts it two bits per reward, and SaveAchievementData writes it
 * back.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementDataController
{
	// Shop

	private List<int> medicWeaponList;
	private List<int> assassinWeaponList;
	private List<int> tankerWeaponList;
	private List<int> commandoWeaponList;
	private List<int> commonWeaponList;

	// Kill

	private int[] thresholdKill = { 20, 100, 500, 1000 };
	private int[] thresholdGrenadeKill = { 1, 20, 100, 500 };
	private int[] thresholdHeadshot = { 20, 100, 300, 500, 1000 };
	private int[] thresholdKnifeKill = { 1, 20, 100, 500, 1000 };


	// Rampage

	private int[] thresholdDoubleKill = { 1, 20, 100, 1000 };
	private int[] thresholdTripleKill = { 1, 20, 100, 1000 };
	private int[] thresholdQuadraKill = { 1, 20, 100, 1000 };
	private int[] thresholdPentaKill = { 1, 20, 100, 1000 };

	// init Achievement data
	public void InitAchievement()
	{
		// Each inventory field holds a JSON array of integer IDs. Every call replaces the lists,
		// so calling again after the cache changes picks up new purchases.
		medicWeaponList = JsonConvert.DeserializeObject<List<int>>(GameManager.Instance.signalR.dataCache.INVENTORY.medic);
		assassinWeaponList = JsonConvert.DeserializeObject<List<int>>(GameManager.Instance.signalR.dataCache.INVENTORY.assassin);
		tankerWeaponList = JsonConvert.DeserializeObject<List<int>>(GameManager.Instance.signalR.dataCache.INVENTORY.tank);
		commandoWeaponList = JsonConvert.DeserializeObject<List<int>>(GameManager.Instance.signalR.dataCache.INVENTORY.commando);
		commonWeaponList = JsonConvert.DeserializeObject<List<int>>(GameManager.Instance.signalR.dataCache.INVENTORY.common);
	}

	// Get Achievement progress
	public int GetAchievementProgress( int index, AchievementType achievementType )
	{
		// ACHIEVEMENT_CHARGE_MONEY has no case here and falls to the default level progress. Money
		// progress is read separately, as a double, through GetAchievementMoneyProgress.
		switch ( achievementType )
		{
			case AchievementType.ACHIEVEMENT_LEVEL:
				return GetAchievementLevelProgress();
			case AchievementType.ACHIEVEMENT_SHOP:
				return GetAchievementShopProgress( index );
			case AchievementType.ACHIEVEMENT_LOGIN_TIME:
				return GetAchievementLoginProgress();
			case AchievementType.ACHIEVEMENT_KILL_ROW:
				return GetAchievementRampageProgress( index );
			case AchievementType.ACHIEVEMENT_KILL_SPECIAL:
				return GetAchievementKillProgress( index );
			default:
				return GetAchievementLevelProgress();
		}
	}

	private int GetAchievementLevelProgress()
	{
		// Progress here is a level, computed by GetLevelByExp from the EXP value that
		// FindMaxEXPOfCurrentPlayer returns.
		return DataCache.soldierController.GetLevelByExp( DataCache.soldierController.FindMaxEXPOfCurrentPlayer() );
	}

	// Các vũ khí trang bị, vũ khí kiếm tính là mua
	private int GetAchievementShopProgress( int index )
	{
		// Indexes 0 and 1 give 0 or 1. Any other index counts the classes that own gun ID index -
		// 1; for example, index 3 checks ID 2 and returns 2 if only the medic and tanker lists
		// contain it.
		switch ( index )
		{
			case 0:
				if ( IsBuyFirstGun( medicWeaponList, assassinWeaponList, tankerWeaponList, commandoWeaponList, commonWeaponList ) )
				{
					return 1;
				}
				return 0;
			case 1:
				if ( IsBuyFirstSword( commonWeaponList ) )
				{
					return 1;
				}
				return 0;
			default:
				return CheckBuyAllGunByID( index - 1, medicWeaponList, assassinWeaponList, tankerWeaponList, commandoWeaponList );
		}
	}

	/// <summary>
	/// In the common list only non-zero IDs below 10000 count, so larger common IDs are left to
	/// IsBuyFirstSword.
	/// </summary>
	private bool IsBuyFirstGun( List<int> medicWeaponList, List<int> assassinWeaponList, List<int> tankerWeaponList, List<int> commandoWeaponList, List<int> commonWeaponList )
	{
		// Kiểm tra trong cả 4 class có vũ khí nào ID > 0 tức lần đầu đã mua súng
		foreach ( var item in medicWeaponList )
		{
			if ( item != 0 )
			{
				return true;
			}
		}

		foreach ( var item in assassinWeaponList )
		{
			if ( item != 0 )
			{
				return true;
			}
		}

		foreach ( var item in tankerWeaponList )
		{
			if ( item != 0 )
			{
				return true;
			}
		}

		foreach ( var item in commandoWeaponList )
		{
			if ( item != 0 )
			{
				return true;
			}
		}

		foreach ( var item in commonWeaponList )
		{
			if ( item != 0 && item < 10000 )
			{
				return true;
			}
		}
		return false;
	}

	private bool IsBuyFirstSword( List<int> commonWeaponList )
	{
		foreach ( var item in commonWeaponList )
		{
			if ( item > 10000 )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The result ranges from 0 to 4, one for each of the four class lists that contains the ID.
	/// The common list is not scanned.
	/// </summary>
	private int CheckBuyAllGunByID( int index, List<int> medicWeaponList, List<int> assassinWeaponList, List<int> tankerWeaponList, List<int> commandoWeaponList )
	{
		int gunType = 0;

		if ( IsBuyGunInCategory( index, medicWeaponList ) )
		{
			gunType++;
		}

		if ( IsBuyGunInCategory( index, assassinWeaponList ) )
		{
			gunType++;
		}

		if ( IsBuyGunInCategory( index, tankerWeaponList ) )
		{
			gunType++;
		}

		if ( IsBuyGunInCategory( index, commandoWeaponList ) )
		{
			gunType++;
		}

		return gunType;
	}

	/// <summary>
	/// Scans the whole list without stopping at the first match. It returns whether any entry
	/// equals index, and false for an empty list.
	/// </summary>
	private bool IsBuyGunInCategory( int index, List<int> gunList )
	{
		bool isBuyGunCategory = false;

		foreach ( var gun in gunList )
		{
			if ( gun == index )
			{
				isBuyGunCategory = true;
			}
		}

		if ( !isBuyGunCategory )
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	// Những lần đăng nhập thì luôn lưu ở ACHIEVEMENT.number_login
	private int GetAchievementLoginProgress()
	{
		return GameManager.Instance.signalR.dataCache.ACHIEVEMENT.number_login;
	}

	// Tổng số tiền đã nạp, lưu ở ACHIEVEMENT.money_charged
	public double GetAchievementMoneyProgress()
	{
		return GameManager.Instance.signalR.dataCache.ACHIEVEMENT.money_charged;
	}

	private int GetAchievementKillProgress( int index )
	{
		// Adds the next array's length to a running bound, so each counter covers a consecutive
		// block of indices. For example, index 9 fails 9 < 4 and 9 < 8, passes 9 < 13 and returns
		// head_shot. Indices past 17 fall back to kill.
		int killLength = thresholdKill.Length;
		if ( index < killLength )
		{
			return GameManager.Instance.signalR.dataCache.PLAYER.kill;
		}

		killLength += thresholdGrenadeKill.Length;
		if ( index < killLength )
		{
			return GameManager.Instance.signalR.dataCache.PLAYER.grenade_kill;
		}

		killLength += thresholdHeadshot.Length;
		if ( index < killLength )
		{
			return GameManager.Instance.signalR.dataCache.PLAYER.head_shot;
		}

		killLength += thresholdKnifeKill.Length;
		if ( index < killLength )
		{
			return GameManager.Instance.signalR.dataCache.PLAYER.knife_kill;
		}

		return GameManager.Instance.signalR.dataCache.PLAYER.kill;
	}

	private int GetAchievementRampageProgress( int index )
	{
		// Uses the same cumulative-bound walk as the kill progress. Index 13 first passes at 13 <
		// 16 and returns penta_kill, and index 16 or more returns the plain kill count.
		int rampageLength = thresholdDoubleKill.Length;
		if ( index < rampageLength )
		{
			return GameManager.Instance.signalR.dataCache.PLAYER.double_kill;
		}

		rampageLength += thresholdTripleKill.Length;
		if ( index < rampageLength )
		{
			return GameManager.Instance.signalR.dataCache.PLAYER.triple_kill;
		}

		rampageLength += thresholdQuadraKill.Length;
		if ( index < rampageLength )
		{
			return GameManager.Instance.signalR.dataCache.PLAYER.quadra_kill;
		}

		rampageLength += thresholdPentaKill.Length;
		if ( index < rampageLength )
		{
			return GameManager.Instance.signalR.dataCache.PLAYER.penta_kill;
		}

		return GameManager.Instance.signalR.dataCache.PLAYER.kill;
	}

	// Count Achievement reward status
	public static int CountAchievementRewardStatus( AchievementType achievementType, AchievementStatus achievementStatus )
	{
		// The reward count comes from DataLoader's list for the type, so only that many two-bit
		// slots of the packed value are inspected.
		int achievementRewardCount = DataLoader.GetAchievementRewardList( achievementType ).Count;
		int rewardStatusCount = 0;
		long achievementData = GetAchievementData( achievementType );

		for ( int i = 0; i < achievementRewardCount; ++i )
		{
			// Slot i is the part from bit i*2 up to i*2+2, shifted down by i*2 so it can be
			// compared with an AchievementStatus value. For example, i = 3 takes bits 6 and 7 and
			// shifts by 6.
			long currentStatus = BitOperationUtils.GetPart( achievementData, i * 2, i * 2 + 2 ) >> i * 2;
			if ( (int)currentStatus == (int)achievementStatus )
			{
				rewardStatusCount++;
			}
		}
		return rewardStatusCount;
	}

	// Count Achievement Not Receive
	public static int GetNotReceivedAchievementNumber()
	{
		int total = 0;

		// Sums NOT_RECEIVED rewards over the AchievementType values 0 through 5, cast from the
		// loop counter.
		for ( int i = 0; i < 6; i++ )
		{
			total += CountAchievementRewardStatus( (AchievementType)i, AchievementStatus.NOT_RECEIVED );
		}
		return total;
	}

	// Gets the correct type of achievement data
	public static long GetAchievementData( AchievementType achievementType )
	{
		ACHIEVEMENT achievement = GameManager.Instance.signalR.dataCache.ACHIEVEMENT;

		// Any type without a case returns achievement_level, matching the default of
		// GetAchievementProgress.
		switch ( achievementType )
		{
			case AchievementType.ACHIEVEMENT_LEVEL:
				return achievement.achievement_level;
			case AchievementType.ACHIEVEMENT_SHOP:
				return achievement.achievement_shop;
			case AchievementType.ACHIEVEMENT_CHARGE_MONEY:
				return achievement.achievement_charge_money;
			case AchievementType.ACHIEVEMENT_LOGIN_TIME:
				return achievement.achievement_login_time;
			case AchievementType.ACHIEVEMENT_KILL_ROW:
				return achievement.achievement_kill_row;
			case AchievementType.ACHIEVEMENT_KILL_SPECIAL:
				return achievement.achievement_kill_special;
			default:
				return achievement.achievement_level;
		}
	}

	// Saves the correct type of achievement data
	public static void SaveAchievementData( AchievementType achievementType, long data )
	{
		ACHIEVEMENT achievement = GameManager.Instance.signalR.dataCache.ACHIEVEMENT;

		// Uses the same type-to-field pairing as GetAchievementData. A type with no case here
		// writes nothing, while the read side falls back to achievement_level.
		switch ( achievementType )
		{
			case AchievementType.ACHIEVEMENT_LEVEL:
				achievement.achievement_level = data;
				break;
			case AchievementType.ACHIEVEMENT_SHOP:
				achievement.achievement_shop = data;
				break;
			case AchievementType.ACHIEVEMENT_CHARGE_MONEY:
				achievement.achievement_charge_money = data;
				break;
			case AchievementType.ACHIEVEMENT_LOGIN_TIME:
				achievement.achievement_login_time = data;
				break;
			case AchievementType.ACHIEVEMENT_KILL_ROW:
				achievement.achievement_kill_row = data;
				break;
			case AchievementType.ACHIEVEMENT_KILL_SPECIAL:
				achievement.achievement_kill_special = data;
				break;
		}
	}
}
