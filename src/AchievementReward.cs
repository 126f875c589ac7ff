/*
 * Holds the reward tables for six achievement categories. Each is a list of RewardItem entries,
 * and each entry pairs a description and a target with coin and dollar amounts.
 */
using System.Collections.Generic;

public class AchievementReward
{
	public AchievementReward ()
	{
	}
	
	public List<RewardItem> ACHIEVEMENT_LEVEL {
		get;
		set;
	}
	
	public List<RewardItem> ACHIEVEMENT_SHOP {
		get;
		set;
	}
	
	public List<RewardItem> ACHIEVEMENT_CHARGE_MONEY {
		get;
		set;
	}
	
	public List<RewardItem> ACHIEVEMENT_LOGIN_TIME {
		get;
		set;
	}
	
	public List<RewardItem> ACHIEVEMENT_KILL_ROW {
		get;
		set;
	}
	
	public List<RewardItem> ACHIEVEMENT_KILL_SPECIAL {
		get;
		set;
	}
}

public class RewardItem
{
	public RewardItem ()
	{
	}
	
	public string Desc {
		get;
		set;
	}
	
	public int Coin {
		get;
		set;
	}
	
	public int Dollar {
		get;
		set;
	}
	
	public int Target {
		get;
		set;
	}
}
