/// <summary>
/// Tracks the player's match stats against the current mission. Kill, Dead, HeadShot, KnifeKill and
/// GrenadeKill are read live from GameController's agent info, while the other counters build up in
/// fields through SetStats. SetNewRound walks the mission's sub-missions and calls ResetValue for
/// unmet ones that carry a limit of type 0. isDone checks one mission type against its requirement
/// at the current difficulty, using GameController's current value and limit check.
/// </summary>
public class HeroStats
{

	public HeroStats ()
	{
	}

	public int Kill {
		get {
			return GameController.Instance.PlayerController.info.agentInfo.kill;
		}
	}
	
	public int Dead {
		get {
			return GameController.Instance.PlayerController.info.agentInfo.death;
		}
	}
	
	/// <summary>
	/// ResetValue clears these fields for KILL, KILL_BY_GUN and HEAD_SHOT, but the Kill and
	/// HeadShot properties read agent info and not these fields.
	/// </summary>
	public int kill, headShot;
	public int HeadShot {
		get {
			return GameController.Instance.PlayerController.info.agentInfo.headShot;
		}
	}
	
	/**
	 * So luong grenade da su dung
	 **/
	public int NumberSmokeUsed;

	public int NumberGrenadeUsed;

	public int NumberFlashbangUsed;

	/// <summary>
	/// Sums the three grenade counters; for example, 1 flashbang, 2 explosive and 0 smoke give 3.
	/// </summary>
	public int TotalGrenadeUsed {
		get {
			return NumberFlashbangUsed + NumberGrenadeUsed + NumberSmokeUsed;
		}
	}
	
	public int TotalDamageGunGivenToEnemy;

	public int TotalDamageKnifeGivenToEnemy;

	public int TotalDamageGrenadeGivenToEnemy;

	/// <summary>
	/// Sums gun, knife and grenade damage; resetting TOTAL_DAMAGE zeroes all three parts.
	/// </summary>
	public int TotalDamageGivenToEnemy {
		get {
			return TotalDamageGunGivenToEnemy + TotalDamageKnifeGivenToEnemy + TotalDamageGrenadeGivenToEnemy;
		}
	}
	
	/**
	 * Luong hp da duoc hoi phuc tu heal item
	 **/
	public int TotalSelfHealing;
	
	public bool UseGunRequiredInMission;
	
	/**
	 * Win game
	 **/
	public bool WinGame;
	
	/**
	 * Luong round liep tuc thang
	 **/
	public int RoundWinInRow;
	
	/**
	 * So lan chem
	 **/
	public int knifeKill;
	public int KnifeKill {
		get {
			return GameController.Instance.PlayerController.info.agentInfo.knifeKill;
		}
	}
	
	/**
	 * So lan no
	 **/
	public int grenadeKill;
	public int GrenadeKill {
		get {
			return GameController.Instance.PlayerController.info.agentInfo.grenadeKill;
		}
	}
	
	/**
	 * KillMedic
	 **/
	public int KillMedic;

	public int KillComando;

	public int KillTank;

	public int KillAssassin;
	
	/**
	 * Set value
	 **/
	public void SetStats (MissionType type, int value)
	{
		// Most types add value to their counter, WIN_IN_A_ROW replaces it, and types not listed
		// here are ignored.
		switch (type) {
		case MissionType.HEAL_HP:
			TotalSelfHealing += value;
			break;
		case MissionType.USE_GRENADE_SMOKE:
			NumberSmokeUsed += value;
			break;
		case MissionType.USE_GRENADE_EXPLOSIVE:
			NumberGrenadeUsed += value;
			break;
		case MissionType.TOTAL_DAMAGE_GUN:
			TotalDamageGunGivenToEnemy += value;
			break;
		case MissionType.TOTAL_DAMAGE_KNIFE:
			TotalDamageKnifeGivenToEnemy += value;
			break;
		case MissionType.TOTAL_DAMAGE_GRENADE:
			TotalDamageGrenadeGivenToEnemy += value;
			break;
		case MissionType.WIN_IN_A_ROW:
			// A higher streak always replaces the stored one; a lower or equal value replaces it
			// only while the mission is not done. For example, stored 5 with the mission done and
			// value 0 stays 5, but if the mission is not done it drops to 0.
			if (RoundWinInRow < value) {
				RoundWinInRow = value;
			} else if (!isDone (type)) {
				RoundWinInRow = value;
			}
			break;
		case MissionType.KILL_MEDIC:
			KillMedic += value;
			break;
		case MissionType.KILL_COMMANDO:
			KillComando += value;
			break;
		case MissionType.KILL_TANK:
			KillTank += value;
			break;
		case MissionType.KILL_ASSASSIN:
			KillAssassin += value;
			break;
		case MissionType.USE_GRENADE_FLASHBANG:
			NumberFlashbangUsed += value;
			break;
		}
	}
	
	public void SetStats (MissionType type, bool value)
	{
		// Only WIN_MATCH is stored; every other type falls through and changes nothing.
		switch (type) {
		case MissionType.WIN_MATCH:
			WinGame = value;
			break;
		default:
			break;
		}
	}
	
	public void SetNewRound ()
	{
		for (int i = 0; i < MissionData.missionController.missionInfo.sub_mission.Count; i++) {
			MissionType type = (MissionType)MissionData.missionController.missionInfo.sub_mission [i].type;
			int target = GameController.Instance.GetCurrentValueForType (type);
			// requirement_list is indexed by the difficulty cast to int, so each sub-mission needs
			// an entry for every difficulty in use.
			Requirement requirement = MissionData.missionController.missionInfo.sub_mission [i].requirement_list [(int)MissionData.difficulty];
			// Sub-missions whose current value already meets the requirement are skipped, so their
			// progress is kept.
			if (target >= requirement.value) {
				continue;
			}
			
			foreach (Limit temp in requirement.limit) {
				// A limit of type 0 triggers a reset; several such limits just reset the same
				// counter again.
				if (temp.limit_type == 0) {
					ResetValue (type);
				}
			}
		}
	}
	
	public void ResetValue (MissionType type)
	{
		// DEATH and the three WIN types leave state unchanged, and TOTAL_DAMAGE clears every
		// damage field.
		switch (type) {
		case MissionType.KILL:
			kill = 0;
			break;
		case MissionType.DEATH:
			break;
		case MissionType.HEAD_SHOT:
			headShot = 0;
			break;
		case MissionType.KILL_BY_GUN:
			kill = 0;
			break;
		case MissionType.KILL_BY_KNIFE:
			knifeKill = 0;
			break;
		case MissionType.KILL_BY_GRENADE:
			grenadeKill = 0;
			break;
		case MissionType.TOTAL_DAMAGE_GUN:
			TotalDamageGunGivenToEnemy = 0;
			break;
		case MissionType.TOTAL_DAMAGE_KNIFE:
			TotalDamageKnifeGivenToEnemy = 0;
			break;
		case MissionType.TOTAL_DAMAGE_GRENADE:
			TotalDamageGrenadeGivenToEnemy = 0;
			break;
		case MissionType.USE_GRENADE_EXPLOSIVE:
			NumberGrenadeUsed = 0;
			break;
		case MissionType.USE_GRENADE_SMOKE:
			NumberSmokeUsed = 0;
			break;
		case MissionType.USE_GRENADE_FLASHBANG:
			NumberFlashbangUsed = 0;
			break;
		case MissionType.WIN_MATCH:
			break;
		case MissionType.WIN_ROUND:
			break;
		case MissionType.WIN_IN_A_ROW:
			break;
		case MissionType.HEAL_HP:
			TotalSelfHealing = 0;
			break;
		case MissionType.TOTAL_DAMAGE:
			TotalDamageGunGivenToEnemy = 0;
			TotalDamageKnifeGivenToEnemy = 0;
			TotalDamageGrenadeGivenToEnemy = 0;
			break;
		case MissionType.KILL_MEDIC:
			KillMedic = 0;
			break;
		case MissionType.KILL_COMMANDO:
			KillComando = 0;
			break;
		case MissionType.KILL_TANK:
			KillTank = 0;
			break;
		case MissionType.KILL_ASSASSIN:
			KillAssassin = 0;
			break;
		default:
			break;
		}
	}
	
	public bool isDone (MissionType type)
	{
		// Only the first sub-mission with a matching type decides the result, and a type with no
		// sub-mission gives false.
		for (int i = 0; i < MissionData.missionController.missionInfo.sub_mission.Count; i++) {
			if ((int)type == MissionData.missionController.missionInfo.sub_mission [i].type) {
				int target = GameController.Instance.GetCurrentValueForType (type);
				Requirement requirement = MissionData.missionController.missionInfo.sub_mission [i].requirement_list [(int)MissionData.difficulty];
				// Done means the requirement value is reached and GameController's limit check
				// also passes.
				if (target >= requirement.value && GameController.Instance.CheckRequirementLimit (requirement.limit)) {
					return true;
				} else {
					return false;
				}
			}
		}
		return false;
	}
}
