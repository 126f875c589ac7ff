/*
 * Holds one scoreboard entry's statistics, copied from a PlayerInfo or an AgentInfo and refreshed
 * by the matching SetValue overload. CompareTo ranks entries so an ascending sort places the
 * strongest record last.
 */
using UnityEngine;
public class GamePausePlayer : System.IComparable {
	public int id;
	public string name;
	public int teamID;
	public int kill;
	public int death;
	public int headshot;
	public int exp;
	public int silver;
	public SoldierClass className;
	
	public GamePausePlayer (PlayerInfo player, bool isShowExpGold)
	{
		id = player.inGameId;
		name = player.name;
		teamID = player.stateData.teamId;
		kill = player.statisticData.kill;
		death = player.statisticData.dead;
		headshot = player.statisticData.headShot;
		if (isShowExpGold)
		{
			exp = player.statisticData.exp;
			silver = player.statisticData.silver;
		}
		else
		{
			exp = (0);
			silver = (0);
		}
		className = (SoldierClass)(player.classData.classId);
		
	}
	
	public GamePausePlayer (AgentInfo player)
	{
		id = player.id;
		name = player.name;
		teamID = player.team;
		kill = player.kill;
		death = player.death;
		headshot = player.headShot;
		exp = (0);
		silver = (0);
		className = player.className;
	}
	
	public void SetValue (PlayerInfo player, bool isShowExpGold)
	{
		kill = player.statisticData.kill;
		death = player.statisticData.dead;
		headshot = player.statisticData.headShot;
		// With the flag off, existing exp and silver are left unchanged rather than reset, unlike
		// the constructor.
		if (isShowExpGold)
		{
			exp = player.statisticData.exp;
			silver = player.statisticData.silver;
		}
		
	}
	
	public void SetValue (AgentInfo player)
	{
		kill = player.kill;
		death = player.death;
		headshot = player.headShot;
		exp = (0);
		silver = (0);
	}
	
	/// <summary>
	/// Ranks by kills minus deaths, then by kills, then by fewer deaths, then by name; for example
	/// 5/2 beats 4/1 because both give 3 and 5 kills exceed 4. A null argument ranks below this
	/// entry, and any other argument that is not a GamePausePlayer throws on the cast.
	/// </summary>
	public int CompareTo (System.Object obj)
	{
		if (obj == null) {
			return 1;
		} else {
			GamePausePlayer player = (GamePausePlayer)obj;
			int tKD = kill - death - (player.kill - player.death);
			if (tKD > 0) {
				return 1;
			} else if (tKD < 0) {
				return -1;
			} else {
				if (kill > player.kill) {
					return 1;
				} else if (kill < player.kill) {
					return -1;
				} else {
					if (death < player.death) {
						return 1;
					} else if (death > player.death) {
						return -1;
					} else {
						return name.CompareTo (player.name);
					}
				}
			}
		}
	}
}
