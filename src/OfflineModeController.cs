/*
 * Runs an offline match between the local hero and AI bots: Start spawns the hero and the bots,
 * sets the round clock, looks up any mission time limit and places support kits.
 * SetKillDeathInGame is the path every death takes. It updates kill and death counters, kill marks
 * and the kill feed, and through UpdateNumberAliveTeam it moves the alive counts that close team
 * deathmatch rounds. GamePlayControl ticks the clock once a second and on timeout starts NewRound
 * or EndMatch. EndMatch sets isEndGame after a delay, which ends that loop and shows results. The
 * waitingForEndGame and isRespawning flags keep EndMatch and NewRound from starting twice.
 */
using UnityEngine;
using System.Collections;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// Team number 1 is treated as SWAT and 2 as terrorist throughout, as PlayerRoundWin,
/// UpdateNumberAliveTeam and NewRound show.
/// </summary>
public class OfflineModeController : MonoBehaviour
{ 
	public AIManager aiManager;
	public ArtifactController aidKit;
	public ArtifactController ammoKit;
    /// <summary>
    /// Both prefab arrays are indexed by soldier class; bot creation draws indices 0 to 3, so each
    /// needs at least four entries.
    /// </summary>
    public BaseAgent[] aiSwatPrefabs;
    public BaseAgent[] aiTerroristPrefabs;

    [HideInInspector]
    public bool isGoingToShopTutorial;

	/// <summary>
	/// Bots created by CreatePlayerAndAI; in mission mode the array is shrunk to the number
	/// actually created, so its length can be below NumberPlayer - 1.
	/// </summary>
	private BaseAgent[] botList;
	/// <summary>
	/// Yield instructions are built once in Awake and reused by the coroutines instead of being
	/// allocated on every wait.
	/// </summary>
	private WaitForSeconds oneSec;
	private WaitForSeconds delayForEndMatch;
	private WaitForSeconds delayForEndRound;
	/// <summary>
	/// Round countdown read and decremented by GamePlayControl; reset by CreatePlayerAndAI and
	/// NewRound.
	/// </summary>
	private int roundDurationInSecond;
	private bool isEndGame;
	/// <summary>
	/// True for the whole NewRound coroutine, so deaths or timeouts during the round break cannot
	/// start a second NewRound.
	/// </summary>
	private bool isRespawning;
	/// <summary>
	/// Alive counters are only decremented in team deathmatch, and reset to half of NumberPlayer
	/// each round.
	/// </summary>
	private int numberSwatAlive;
	private int numberTerroristAlive;
	private int swatWin;
	private int terroristWin;
	/// <summary>
	/// Player kill streak; reset when the player dies or a new round starts, and used to pick the
	/// normal kill mark.
	/// </summary>
	private int killCountInRow;
	private bool isFirstKill = true;
	/// <summary>
	/// Set by EndMatch before its first yield, so later checks in the same frame already see it and
	/// do not start EndMatch again.
	/// </summary>
	private bool waitingForEndGame;
	private MissionLimit limitTypeKillInTime;
	/// <summary>
	/// Keys are "AI_" plus the bot id, the format GetNextBotAliveTransform parses back into a
	/// number.
	/// </summary>
	private Dictionary<string, AIController> listAiController;

	public bool IsEndGame {
		get {
			return isEndGame;
		}
	}

	/// <summary>
	/// Returns the round wins of the main player's team: terroristWin for team 2, swatWin for
	/// anything else.
	/// </summary>
	public int PlayerRoundWin {
		get {
			if(aiManager.mainPlayerInfo.team == 2)
			{
				return terroristWin;
			}
			return swatWin;
		}
	}

	public int playTimeInSecond; // only for mission mode
	public int killInTimeOnARound;// only for mission mode
	public int knifeKillInTimeOnARound;
	public int GrenadeKillInTimeOnARound;
	/// <summary>
	/// Stays -1 when the mission has no TIME_IN_SECOND limit, which turns off the play-time check
	/// in SetKillDeathInGame.
	/// </summary>
	public int missionLimitKillInTime = -1;

	/// <summary>
	/// Consecutive round wins of the player's team, reported as the WIN_IN_A_ROW stat by NewRound
	/// and EndMatch.
	/// </summary>
	private int winInRow;

	void Awake ()
	{
		oneSec = new WaitForSeconds(1);
		delayForEndMatch = new WaitForSeconds(4);
		delayForEndRound = new WaitForSeconds(3);
	}

	/// <summary>
	/// Multiplayer and zombie modes disable this component (and tear down the AI manager) before
	/// any offline setup runs.
	/// </summary>
	void Start ()
	{
		if(GameManager.playMode == PlayMode.MULTI_PLAY || GameManager.playMode == PlayMode.ZOMBIE)
		{
			if(aiManager != null)
			{
				aiManager.AutoDestroy ();
			}
			enabled = false;
			return;
		}
		// Each side gets half the players, rounded down: 10 players give 5 per side, 9 give 4.
		numberSwatAlive = ChooseMapData.NumberPlayer / 2;
		numberTerroristAlive = numberSwatAlive;
		// The dictionary and alive counts must exist before CreatePlayerAndAI, which registers
		// bots here and shows the alive counts on the score panel.
		listAiController = new Dictionary<string, AIController>();
		waitingForEndGame = false;
		CreatePlayerAndAI ();
		if(ChooseMapData.ModeName == GameMode.DEATH_MATCH)
		{
			UIController.Instance.scorePanel.UpdateScoreDeathMatch(aiManager.mainPlayerInfo.kill, aiManager.mainPlayerInfo.death);
		}
		else
		{
			UIController.Instance.scorePanel.UpdateScoreTeamMatch(0, 0);
		}
		UIController.Instance.SetTextModeInfo (ChooseMapData.ModeName);

		if(MissionData.missionController != null)
		{
			UIController.Instance.missionProgress.Init ();
			// Scans sub-missions in order and keeps the first TIME_IN_SECOND limit found; isFound
			// breaks both loops. limitTypeKillInTime is left holding the last limit type
			// inspected.
			bool isFound = false;
			for(int i = 0; i < MissionData.missionController.missionInfo.sub_mission.Count; i++)
			{
				Requirement requirement = MissionData.missionController.GetMissionRequirements(i, MissionData.difficulty);
				for(int j = 0; j < requirement.limit.Count; j++)
				{
					limitTypeKillInTime = (MissionLimit)requirement.limit[j].limit_type;
					if(limitTypeKillInTime == MissionLimit.TIME_IN_SECOND)
					{
						missionLimitKillInTime = requirement.limit[j].limit_value;
						isFound = true;
						break;
					}
				}
				if(isFound)
				{
					break;
				}
			}
		}
		CreateSupportKit ();

		// The START_MISSION response is handled by StartMissionCallback below.
		EventManager.Instance.AddListener(ActionType.START_MISSION, StartMissionCallback, true);
	}

    /// <summary>
    /// Status controllers are not updated on their own; this ticks the hero's and every registered
    /// bot's with the frame time.
    /// </summary>
    private void Update()
    {
        if (GameController.Instance.PlayerController != null && GameController.Instance.PlayerController.statusController != null)
        {
            GameController.Instance.PlayerController.statusController.Update(Time.deltaTime);
        }
        if (listAiController != null)
        {
            foreach (KeyValuePair<string, AIController> kp in listAiController)
            {
                if (kp.Value.statusController != null)
                {
                    kp.Value.statusController.Update(Time.deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// Single entry point for a death. It splits into suicide, player kills bot, bot kills player
    /// and bot kills bot. Counters, UI and alive counts are updated for each case, and a deathmatch
    /// ends once someone reaches ChooseMapData.Target kills. Calls outside combat are dropped.
    /// </summary>
    public void SetKillDeathInGame (int killerID, int deadID, int headShot, int grenade, int knife, KillMethod killMethod)
	{
		if(!GameController.Instance.InCombat)
		{
			return;
		}
		// Same id on both sides means a self-kill: only the death is counted, and the feed lists
		// the agent as killer and victim.
		if (killerID == deadID) {
			if(killerID == aiManager.mainPlayerInfo.id)
			{
				killCountInRow = 0;
				aiManager.mainPlayerInfo.death ++;
				UpdateNumberAliveTeam(aiManager.mainPlayerInfo.team);
				if(ChooseMapData.ModeName == GameMode.DEATH_MATCH)
				{
					UIController.Instance.scorePanel.UpdateScoreDeathMatch(aiManager.mainPlayerInfo.kill, aiManager.mainPlayerInfo.death);
				}
				// Team numbers 1 and 2 become SoldierTeam values 0 and 1 through the team - 1
				// cast.
				KillHistoryDisplay.Instance.AddKill(aiManager.mainPlayerInfo.name, aiManager.mainPlayerInfo.name, (SoldierTeam)(aiManager.mainPlayerInfo.team-1), (SoldierTeam)(aiManager.mainPlayerInfo.team-1), killMethod);

			}
			else
			{
				for(int i = 0; i < aiManager.computerPlayer.Length; i ++)
				{
					if(killerID == aiManager.computerPlayer[i].agentInfo.id)
					{
						aiManager.computerPlayer[i].agentInfo.death ++;
						UpdateNumberAliveTeam(aiManager.computerPlayer[i].agentInfo.team);
						KillHistoryDisplay.Instance.AddKill(aiManager.computerPlayer[i].agentInfo.name, aiManager.computerPlayer[i].agentInfo.name, (SoldierTeam)(aiManager.computerPlayer[i].agentInfo.team-1), (SoldierTeam)(aiManager.computerPlayer[i].agentInfo.team-1), killMethod);
						break;
					}
				}
			}
		} else {
			if(killerID == aiManager.mainPlayerInfo.id) // player kill bot
			{
				killCountInRow ++;
				// Only one mark is shown, in order headshot, grenade, knife, then normal. A normal
				// mark appears on the match's first kill or on a streak above one. So after the
				// first kill, a lone kill following a death (streak 1) shows no mark.
				if(headShot > 0) // headshot
				{
					UIController.Instance.ShowHeadshotKillMark();
				}
				else if (grenade > 0)
				{
					UIController.Instance.ShowGrenadeKillMark();
				}
				else if (knife > 0)
				{
					UIController.Instance.ShowKnifeKillMark();
				}
				else if(isFirstKill)
				{
					UIController.Instance.ShowNormalKillMark(killCountInRow);
				}
				else if(killCountInRow > 1)
				{
					UIController.Instance.ShowNormalKillMark(killCountInRow);
				}
				aiManager.mainPlayerInfo.kill ++;
				aiManager.mainPlayerInfo.headShot += headShot;
				aiManager.mainPlayerInfo.grenadeKill += grenade;
				aiManager.mainPlayerInfo.knifeKill += knife;

				// stat
				GameController.Instance.HeroStats.kill ++;
				GameController.Instance.HeroStats.headShot += headShot;
				GameController.Instance.HeroStats.grenadeKill += grenade;
				GameController.Instance.HeroStats.knifeKill += knife;
				// Once this round's play time has reached the mission time limit, every further
				// player kill calls SetNewRound on the hero stats.
				if(playTimeInSecond >= missionLimitKillInTime && missionLimitKillInTime > 0)
				{
					GameController.Instance.HeroStats.SetNewRound();
				}
				GameController.Instance.PlayerController.UpdateKillForSkill(1);
				for(int i = 0; i < aiManager.computerPlayer.Length; i ++)
				{
					if(deadID == aiManager.computerPlayer[i].agentInfo.id)
					{
						aiManager.computerPlayer[i].agentInfo.death ++;
						UpdateNumberAliveTeam(aiManager.computerPlayer[i].agentInfo.team);
						KillHistoryDisplay.Instance.AddKill(aiManager.mainPlayerInfo.name, aiManager.computerPlayer[i].agentInfo.name, (SoldierTeam)(aiManager.mainPlayerInfo.team-1), (SoldierTeam)(aiManager.computerPlayer[i].agentInfo.team-1), killMethod);
						break;
					}
				}
				
				if(ChooseMapData.ModeName == GameMode.DEATH_MATCH)
				{
					UIController.Instance.scorePanel.UpdateScoreDeathMatch(aiManager.mainPlayerInfo.kill, aiManager.mainPlayerInfo.death);
					if(aiManager.mainPlayerInfo.kill >= ChooseMapData.Target && !waitingForEndGame)
					{
						StartCoroutine(EndMatch());
					}
				}
			}
			else
			{
				if(deadID == aiManager.mainPlayerInfo.id) // bot kill player
				{
					killCountInRow = 0;
					aiManager.mainPlayerInfo.death ++;
					for(int i = 0; i < aiManager.computerPlayer.Length; i ++)
					{
						if(killerID == aiManager.computerPlayer[i].agentInfo.id)
						{
							KillHistoryDisplay.Instance.AddKill(aiManager.computerPlayer[i].agentInfo.name, aiManager.mainPlayerInfo.name, (SoldierTeam)(aiManager.computerPlayer[i].agentInfo.team-1), (SoldierTeam)(aiManager.mainPlayerInfo.team-1), killMethod);
							break;
						}
					}
					UpdateNumberAliveTeam(aiManager.mainPlayerInfo.team);
					if(ChooseMapData.ModeName == GameMode.DEATH_MATCH)
					{
						UIController.Instance.scorePanel.UpdateScoreDeathMatch(aiManager.mainPlayerInfo.kill, aiManager.mainPlayerInfo.death);
					}
	            }
				else // bot kill bot
	            {
	                int killerIndex = 0;
	                int deadIndex = 0;
					for(int i = 0; i < aiManager.computerPlayer.Length; i ++)
					{
						if(deadID == aiManager.computerPlayer[i].agentInfo.id)
						{
							aiManager.computerPlayer[i].agentInfo.death ++;
	                        deadIndex = i;
							UpdateNumberAliveTeam(aiManager.computerPlayer[i].agentInfo.team);
						}
						else if(aiManager.computerPlayer[i].agentInfo.id == killerID)
						{
							killerIndex = i;
						}
	                }
	                KillHistoryDisplay.Instance.AddKill(aiManager.computerPlayer[killerIndex].agentInfo.name, aiManager.computerPlayer[deadIndex].agentInfo.name, (SoldierTeam)(aiManager.computerPlayer[killerIndex].agentInfo.team-1), (SoldierTeam)(aiManager.computerPlayer[deadIndex].agentInfo.team-1), killMethod);
				}

				// Runs for both bot-killer cases: credits the killing bot and, in deathmatch, ends
				// the match when that bot reaches the kill target.
				for(int i = 0; i < aiManager.computerPlayer.Length; i ++)
				{
					if(killerID == aiManager.computerPlayer[i].agentInfo.id)
					{
						aiManager.computerPlayer[i].agentInfo.kill ++;
						aiManager.computerPlayer[i].agentInfo.headShot += headShot;
						aiManager.computerPlayer[i].agentInfo.grenadeKill += grenade;
						aiManager.computerPlayer[i].agentInfo.knifeKill += knife;
						if(aiManager.computerPlayer[i].agentInfo.kill >= ChooseMapData.Target && ChooseMapData.ModeName == GameMode.DEATH_MATCH && !waitingForEndGame)
						{
							StartCoroutine(EndMatch());
						}
						break;
					}
				}
			}

			// Cleared after any kill that is not a self-kill, including bot kills, so it only
			// marks the very first kill of the match.
			isFirstKill = false;
		}
	}

	/// <summary>
	/// GamePlayControl is the round clock. StopAllCoroutines in UpdateNumberAliveTeam and in
	/// GamePlayControl itself also stops it, so after a round change it only runs again through
	/// this method.
	/// </summary>
	public void StartGamePlayControl ()
	{
		StartCoroutine (GamePlayControl ());
	}

	public void StopGamePlayControl()
	{
		StopAllCoroutines ();
	}

	/// <summary>
	/// Returns the first living bot in array order, not a random one, and sets its name as the
	/// spectated name; null if all are dead.
	/// </summary>
	public Transform GetRandomBotAliveTransform ()
	{
		Transform randomBot = null;
		for(int i = 0; i < aiManager.computerPlayer.Length; i ++)
		{
			if(!aiManager.computerPlayer[i].IsDead())
			{
				randomBot = aiManager.computerPlayer[i].transform;
				UIController.Instance.ChangeSpecName(aiManager.computerPlayer[i].agentInfo.name);
				break;
			}
		}
		return randomBot;
	}

	/// <summary>
	/// Linear search by agent id; returns null and leaves the spectated name unchanged when no bot
	/// matches.
	/// </summary>
	public Transform GetBotTransformByID (int ID)
	{
		Transform botTransform = null;
		for(int i = 0; i < aiManager.computerPlayer.Length; i ++)
		{
			if(ID == aiManager.computerPlayer[i].agentInfo.id)
			{
				botTransform = aiManager.computerPlayer[i].transform;
				UIController.Instance.ChangeSpecName(aiManager.computerPlayer[i].agentInfo.name);
				break;
			}
		}
		return botTransform;
	}

	/// <summary>
	/// int.Parse throws if the text after the first three characters is not a number. The parsed
	/// value is used directly as an array position. Returns null when every bot is dead.
	/// </summary>
	public Transform GetNextBotAliveTransform (string name)
	{
		Transform nextBot = null;
		// Starting one past the index after "AI_" and running Length steps visits every bot once,
		// e.g. 4 bots, name "AI_2": positions 3, 0, 1, 2.
		int index = (int.Parse(name.Substring(3)) + 1) % aiManager.computerPlayer.Length;
		int count = aiManager.computerPlayer.Length + index;
		for(int i = index; i < count; i ++)
		{
			int pos = i % aiManager.computerPlayer.Length;
			if(!aiManager.computerPlayer[pos].IsDead())
			{
				nextBot = aiManager.computerPlayer[pos].transform;
				UIController.Instance.ChangeSpecName (aiManager.computerPlayer[pos].agentInfo.name);
				break;
			}
		}
		return nextBot;
	}

	/// <summary>
	/// With a team given, bots are compared by casting the FlagOwner value to the same int used for
	/// agent team numbers.
	/// </summary>
	public void KillAllBot (FlagOwner deadTeam = FlagOwner.NO_TEAM)
	{
		if(deadTeam == FlagOwner.NO_TEAM)
		{
			for(int i = 0; i < botList.Length; i ++)
			{
				botList[i].Dead();
			}
		}
		else
		{
			for(int i = 0; i < botList.Length; i ++)
			{
				if(botList[i].agentInfo.team == (int)deadTeam)
				{
					botList[i].Dead();
				}
			}
		}
	}

	public void StartCalculateAI()
	{
		for(int i = 0; i < botList.Length; i ++)
		{
			botList[i].StartCalculate();
		}
	}

	public void StopCalculateAI()
	{
		for(int i = 0; i < botList.Length; i ++)
		{
			botList[i].StopCalculate();
		}
	}

	public AIController GetAiControlByGameobjectName(string nameID)
	{
		if(!listAiController.ContainsKey(nameID))
		{
			return null;
		}
		return listAiController[nameID];
	}
	
	/// <summary>
	/// A numberBot of zero or below lifts the cap. In the all-teams branch the cap counts array
	/// positions, so numberBot 2 moves botList[0] and botList[1].
	/// </summary>
	public void TeleportAllBot (Vector3 newPosition, FlagOwner deadTeam = FlagOwner.NO_TEAM, int numberBot = 0)
	{
		if(numberBot <= 0)
		{
			numberBot = 10000;
		}
		
		if(deadTeam == FlagOwner.NO_TEAM)
		{
			for(int i = 0; i < botList.Length; i ++)
			{
				botList[i].transform.position = newPosition;
				if(i + 1 >= numberBot)
				{
					break;
				}
			}
		}
		else
		{
			int movedCount = 0;
			for(int i = 0; i < botList.Length; i ++)
			{
				if(botList[i].agentInfo.team == (int)deadTeam)
				{
					botList[i].transform.position = newPosition;
					// Here the cap counts matching bots moved, not array positions.
					if(++movedCount >= numberBot)
					{
						break;
					}
				}
			}
		}
	}
	
	public void RebornAllBot()
	{
		for(int i = 0; i < botList.Length; i ++)
		{
			botList[i].ResetRagdoll();
		}
	}

	private ArtifactController[] supportKits;

	/// <summary>
	/// Kits alternate by spawn point: even indices get an aid kit and odd ones an ammo kit, so 5
	/// points give AID, AMMO, AID, AMMO, AID. supportKits[i] stays paired with nodeList[i], and
	/// ActiveAllSupportKit relies on that.
	/// </summary>
	private void CreateSupportKit()
	{
		supportKits = new ArtifactController[GameController.Instance.artifactPoints.nodeList.Count];
		for(int i = 0; i < GameController.Instance.artifactPoints.nodeList.Count; i ++)
		{
			ArtifactController artifactController = null;
			if(i % 2 == 0)
			{
				artifactController = Instantiate(aidKit, GameController.Instance.artifactPoints.nodeList[i].position, Quaternion.identity) as ArtifactController;
				artifactController.name = "AID";
			}
			else
			{
				artifactController = Instantiate(ammoKit, GameController.Instance.artifactPoints.nodeList[i].position, Quaternion.identity) as ArtifactController;
				artifactController.name = "AMMO";
			}
			supportKits[i] = artifactController;
			supportKits[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Moves each kit back to its paired artifact point and shows it again.
	/// </summary>
	private void ActiveAllSupportKit()
	{
		for(int i = 0; i < supportKits.Length; i ++)
		{
			supportKits[i].transform.position = GameController.Instance.artifactPoints.nodeList[i].position;
			supportKits[i].gameObject.SetActive(true);
		}
	}

    private void ResetAllSupportKit()
    {
        for (int i = 0; i < supportKits.Length; i++)
        {
            supportKits[i].ResetItem();
        }
    }

    /// <summary>
    /// Counts only in team deathmatch. Team 1 lowers the SWAT count and any other value the
    /// terrorist count. When a side reaches zero, the other side wins the round, and reaching
    /// ChooseMapData.Target wins ends the match. For example, Target 3 with terroristWin going from
    /// 2 to 3 starts EndMatch.
    /// </summary>
    private void UpdateNumberAliveTeam(int team)
	{
		if(ChooseMapData.ModeName == GameMode.TEAM_DEATH_MATCH)
		{
			if(team == 1)
			{
				numberSwatAlive --;
			}
			else
			{
				numberTerroristAlive --;
			}
			UIController.Instance.scorePanel.UpdateTeam(numberTerroristAlive, numberSwatAlive);
			if(numberSwatAlive <= 0)
			{
				terroristWin ++;
				if(terroristWin >= ChooseMapData.Target)
				{
					if(!waitingForEndGame)
					{
						StartCoroutine(EndMatch());
					}
				}
				else if(!isRespawning)
				{
					// Stopping every coroutine also halts the GamePlayControl clock, so it does
					// not tick through the round break.
					StopAllCoroutines();
					StartCoroutine(NewRound(true));
				}
			}
			else if(numberTerroristAlive <= 0)
			{
				swatWin ++;
				if(swatWin >= ChooseMapData.Target)
				{
					if(!waitingForEndGame)
					{
						StartCoroutine(EndMatch(false));
					}
				}
				else if(!isRespawning)
				{
					StopAllCoroutines();
					StartCoroutine(NewRound(false));
				}
			}
		}
	}

	/// <summary>
	/// Round break sequence. It leaves combat and freezes bots, then announces the winner and
	/// updates the win streak. After two 3-second waits it resets kits, ragdolls, alive counts and
	/// the clock, and starts the 3-2-1 count. isRespawning stays true throughout.
	/// </summary>
	private IEnumerator NewRound (bool isTerroristWin)
	{
		isRespawning = true;
		GameController.Instance.InCombat = false;
		StopCalculateAI();
		// count win
		if(isTerroristWin)
		{
			UIController.Instance.gamePausePanel.SetWinTeam (SoldierTeam.TERRORIST);
			GameplaySoundManager.Instance.PlayWin(SoldierTeam.TERRORIST);
			if(aiManager.mainPlayerInfo.team == 2)
			{
				winInRow ++;
			}
			else
			{
				winInRow = 0;
			}
		}
		else
		{
			UIController.Instance.gamePausePanel.SetWinTeam (SoldierTeam.SWAT);
			GameplaySoundManager.Instance.PlayWin(SoldierTeam.SWAT);
			if(aiManager.mainPlayerInfo.team == 1)
			{
				winInRow ++;
			}
			else
			{
				winInRow = 0;
			}
		}
		GameController.Instance.SetStats(MissionType.WIN_IN_A_ROW, winInRow);
		UIController.Instance.inputPanel.SetActive(false);
		yield return delayForEndRound;
		UIController.Instance.gamePausePanel.EndRound ();
		// Runs a full collection while the end-of-round panel is shown, between the two waits.
		System.GC.Collect();
		yield return delayForEndRound;
        killCountInRow = 0;
        ResetAllSupportKit();
        UIController.Instance.gamePausePanel.Pause ();
		UIController.Instance.SetupGuiForCount ();
		UIController.Instance.StartCount321 ();
		// The round number shown is the total of both teams' wins.
		UIController.Instance.SetTextEndRound(isTerroristWin, (swatWin + terroristWin));

		for (int i = 0; i < aiManager.computerPlayer.Length; i++) {
			aiManager.computerPlayer [i].ResetRagdoll ();
		}
		GameController.Instance.PlayerController.RagDoll.Reborn ();
		numberSwatAlive = ChooseMapData.NumberPlayer / 2;
		numberTerroristAlive = numberSwatAlive;
		UIController.Instance.scorePanel.UpdateTeam(numberTerroristAlive, numberSwatAlive);
		UIController.Instance.scorePanel.UpdateScoreTeamMatch(swatWin, terroristWin);
		if(GameManager.offlineMode != OfflineMode.MISSION)
		{
			// One second more than the 120 set for the first round in CreatePlayerAndAI; the
			// mission branch likewise adds 1 to the configured duration.
			roundDurationInSecond = 121;
		}
		else // continue mission
		{
			GameController.Instance.HeroStats.SetNewRound();
			UIController.Instance.missionProgress.NewRound = true;
			// Mission play time measures time within the current round, however the last one ended.
			playTimeInSecond = 0;
			roundDurationInSecond = MissionData.missionController.missionInfo.time_Difficulty[(int)MissionData.difficulty].duration + 1;
		}
		isRespawning = false;
	}

	/// <summary>
	/// The default true credits the terrorists for the streak stat; team deathmatch passes false
	/// when SWAT took the last round. isEndGame is set only after the 4-second wait, and
	/// GamePlayControl checks it to finish.
	/// </summary>
	private IEnumerator EndMatch(bool isTerroristWinLastRound = true)
	{
		if(isTerroristWinLastRound)
		{
			if(aiManager.mainPlayerInfo.team == 2)
			{
				winInRow ++;
			}
			else
			{
				winInRow = 0;
			}
		}
		else
		{
			if(aiManager.mainPlayerInfo.team == 1)
			{
				winInRow ++;
			}
			else
			{
				winInRow = 0;
			}
		}
		GameController.Instance.SetStats(MissionType.WIN_IN_A_ROW, winInRow);
		GameController.Instance.InCombat = false;
		waitingForEndGame = true;
		StopCalculateAI();
		if(ChooseMapData.ModeName == GameMode.TEAM_DEATH_MATCH)
		{
			UIController.Instance.scorePanel.UpdateScoreTeamMatch(swatWin, terroristWin);
		}
		UIController.Instance.inputPanel.SetActive(false);
		yield return delayForEndMatch;
		isEndGame = true;
	}

	/// <summary>
	/// Each pass shows the time, waits one second, then counts down; in the tutorial the clock
	/// never decreases. At zero, deathmatch ends the match. Team deathmatch awards the round to the
	/// side with more players alive, ties going to the terrorists: 3 SWAT against 3 terrorists is a
	/// terrorist round win.
	/// </summary>
	private IEnumerator GamePlayControl()
	{
		while(!isEndGame)
		{
			// tinh thoi gian round
			UIController.Instance.scorePanel.UpdateTime(roundDurationInSecond);
			yield return oneSec;
			if(roundDurationInSecond > 0 && GameManager.offlineMode != OfflineMode.TUTORIAL)
			{
				roundDurationInSecond --;
				playTimeInSecond ++;
			}

            // what win condition for each mission
            if (roundDurationInSecond <= 0)
			{
				if(ChooseMapData.ModeName == GameMode.DEATH_MATCH)
				{
					if(!waitingForEndGame)
					{
						StartCoroutine(EndMatch());
					}
				}
				else if(!isRespawning)
				{
					if(numberSwatAlive <= numberTerroristAlive)
					{
						terroristWin ++;
						if(terroristWin >= ChooseMapData.Target)
						{
							if(!waitingForEndGame)
							{
								StartCoroutine(EndMatch ());
							}
						}
						else
						{
							StopAllCoroutines();
							StartCoroutine(NewRound(true));
						}
					}
					else
					{
						swatWin ++;
						if(swatWin >= ChooseMapData.Target)
						{
							if(!waitingForEndGame)
							{
								StartCoroutine(EndMatch (false));
							}
						}
						else
						{
							StopAllCoroutines();
							StartCoroutine(NewRound(false));
						}
					}
				}
			}
		}
		// After the loop, SWAT is the match winner only if it reached the target; otherwise the
		// terrorists are shown as winners. Flag sprites change only when the player's team won.
		if(ChooseMapData.ModeName == GameMode.TEAM_DEATH_MATCH)
		{
			bool isSwatWinThisGame = swatWin >= ChooseMapData.Target;
			if(isSwatWinThisGame)
			{
				UIController.Instance.gamePausePanel.SetWinTeam(SoldierTeam.SWAT);
				bool playerWin = aiManager.mainPlayerInfo.team == 1;
				GameController.Instance.SetStats (MissionType.WIN_MATCH, playerWin);
				if(playerWin)
				{
					if(GameManager.offlineMode != OfflineMode.MISSION)
					{
						UIController.Instance.LaunchFireWorks();
					}
					UIController.Instance.swatFlag.sprite = UIController.Instance.winSprite;
					UIController.Instance.terroristFlag.sprite = UIController.Instance.loseSprite;
				}
			}
			else
			{
				UIController.Instance.gamePausePanel.SetWinTeam(SoldierTeam.TERRORIST);
				bool playerWin = aiManager.mainPlayerInfo.team == 2;
				GameController.Instance.SetStats (MissionType.WIN_MATCH, playerWin);
				if(playerWin)
				{
					if(GameManager.offlineMode != OfflineMode.MISSION)
					{
						UIController.Instance.LaunchFireWorks();
					}
					UIController.Instance.swatFlag.sprite = UIController.Instance.loseSprite;
					UIController.Instance.terroristFlag.sprite = UIController.Instance.winSprite;
				}
			}
			UIController.Instance.swatFlag.gameObject.SetActive(true);
			UIController.Instance.terroristFlag.gameObject.SetActive(true);
		}
		UIController.Instance.gamePausePanel.GameOver ();
		UIController.Instance.inputPanel.SetActive (false);
		UIController.Instance.scorePanel.gameObject.SetActive (false);

        if (GameManager.offlineMode == OfflineMode.MISSION)
        {
            // The first three flags of the mission progress result are sent to SaveMission and
            // then shown in the mission GUI.
            bool[] missions = GameController.Instance.CalculateMissionProgress();
            GameManager.Instance.signalR.achievementHub.SaveMission(MissionData.chapterID, MissionData.missionID, MissionData.difficulty, missions[0], missions[1], missions[2]);
            UIController.Instance.missionProgress.LastCheck();
            UIController.Instance.SetupMissionGUI(missions);
        }
	}

	/// <summary>
	/// Builds the hero, then the bots. Tutorial and mission use the saved class, and other modes
	/// pick a random class 0 to 3. Random.Range with ints excludes the upper bound. botList gets
	/// one slot less than NumberPlayer, since the hero takes one.
	/// </summary>
	private void CreatePlayerAndAI()
	{
		bool isTutorialMap = GameManager.offlineMode == OfflineMode.TUTORIAL;

		int player_selected_class = 0;
		if(isTutorialMap || GameManager.offlineMode == OfflineMode.MISSION)
		{
			player_selected_class = GameManager.Instance.signalR.dataCache.PLAYER.selected_class;
		}
		else
		{
			player_selected_class = UnityEngine.Random.Range(0, 4);
		}
		PlayerInfo playerInfo = new PlayerInfo(DataLoader.soldierData[player_selected_class]);
		// The hero always gets in-game id 1000.
		playerInfo.inGameId = 1000;

		if(GameManager.offlineMode == OfflineMode.MISSION && (bool)ProfileManager.userProfile.inviteFriendBonus)
		{
			// Invite bonus adds 30% max HP, rounded: 100 becomes 130. State HP and class max HP
			// are then set to match.
			playerInfo.agentInfo.maxHP += Mathf.RoundToInt(playerInfo.agentInfo.maxHP * 0.3f);
		}

		playerInfo.stateData.Hp = playerInfo.agentInfo.maxHP;
		playerInfo.classData.maxHp = playerInfo.agentInfo.maxHP;

		if(!string.IsNullOrEmpty(ProfileManager.userProfile.userName))
		{
			playerInfo.agentInfo.name = ProfileManager.userProfile.userName;
		}
		else
		{
			playerInfo.agentInfo.name = playerInfo.name;
		}

		HeroController hero = null;
		if(playerInfo.agentInfo.team == 1)
		{
			// Prefab and spawn point follow the team already set in playerInfo: team 1 uses the
			// SWAT prefab and spawn 1, otherwise the terrorist ones.
			hero = Instantiate(GameController.Instance.heros[player_selected_class].swatPrefab, GameController.Instance.GetRespawnPoint(1), Quaternion.identity) as HeroController;
		}
		else
		{
			hero = Instantiate(GameController.Instance.heros[player_selected_class].terroristPrefab, GameController.Instance.GetRespawnPoint(2), Quaternion.identity) as HeroController;
		}
		hero.info = playerInfo;
		GameController.Instance.playerTrans = hero.transform;
		GameController.Instance.PlayerController = hero;

		if(aiManager != null)
		{
			botList = new BaseAgent[ChooseMapData.NumberPlayer - 1];
			int mission_diff = (int)MissionData.difficulty;
			if(ChooseMapData.ModeName == GameMode.DEATH_MATCH)
			{
				if(GameManager.offlineMode != OfflineMode.MISSION)
				{
					// Outside missions, deathmatch lasts 420 seconds and each team round 120;
					// missions read the duration for the chosen difficulty.
					roundDurationInSecond = 420;
				}
				else // mission data
				{
					roundDurationInSecond = MissionData.missionController.missionInfo.time_Difficulty[mission_diff].duration;
				}
				hero.nameDisplay.color = Color.green;
				UIController.Instance.scorePanel.UpdateTeam (0, 0);
			}
			else
			{
				if(GameManager.offlineMode != OfflineMode.MISSION)
				{
					roundDurationInSecond = 120;
				}
				else // mission data
				{
					roundDurationInSecond = MissionData.missionController.missionInfo.time_Difficulty[mission_diff].duration;
				}
				hero.nameDisplay.color = playerInfo.agentInfo.team == 1 ? Color.green : Color.red;
				UIController.Instance.scorePanel.UpdateTeam (numberTerroristAlive, numberSwatAlive);
			}
			if(GameManager.offlineMode == OfflineMode.MISSION)
			{
				// Each bot_difficulty entry adds its number of enemy bots of one class and level,
				// filling botList from index 0. Filling stops early once botList is full, and
				// breakFor carries that out of the outer loop.
				int soldierIndex = 0;
				bool breakFor = false;
				for(int i = 0; i < MissionData.missionController.missionInfo.bot_difficulty[mission_diff].Count; i ++)
				{
					for(int j = 0; j < MissionData.missionController.missionInfo.bot_difficulty[mission_diff][i].number; j ++)
					{
						int soldierClassIndex = MissionData.missionController.missionInfo.bot_difficulty[mission_diff][i].soldier;
						if(playerInfo.agentInfo.team == 1)
						{
							// Mission bots from bot_difficulty go on the enemy side. If the list
							// is shorter than botList, team deathmatch fills the rest with allies
							// below. In deathmatch botList is trimmed to the bots created.
							botList[soldierIndex] = Instantiate(aiTerroristPrefabs[soldierClassIndex], Vector3.zero, Quaternion.identity) as BaseAgent;
						}
						else
						{
							botList[soldierIndex] = Instantiate(aiSwatPrefabs[soldierClassIndex], Vector3.zero, Quaternion.identity) as BaseAgent;
						}
						botList[soldierIndex].InitAIController((SoldierClass)soldierClassIndex, playerInfo.agentInfo.team == 1 ? 2 : 1);
						botList[soldierIndex].SetEnemyLevelInMission(MissionData.missionController.missionInfo.bot_difficulty[mission_diff][i].level);
						soldierIndex ++;
						if(soldierIndex == botList.Length)
						{
							breakFor = true;
							break;
						}
					}
					if(breakFor)
					{
						break;
					}
				}
				// Only team deathmatch fills the remaining slots, with allies of random class
				// levelled by mission difficulty; Array.Resize then trims botList to soldierIndex.
				if(ChooseMapData.ModeName == GameMode.TEAM_DEATH_MATCH)
				{
					for(; soldierIndex < botList.Length; soldierIndex ++)
					{
						int soldierClassIndex = UnityEngine.Random.Range(0, 4);
						if(playerInfo.agentInfo.team == 1)
						{
							botList[soldierIndex] = Instantiate(aiSwatPrefabs[soldierClassIndex], Vector3.zero, Quaternion.identity) as BaseAgent;
						}
						else
						{
							botList[soldierIndex] = Instantiate(aiTerroristPrefabs[soldierClassIndex], Vector3.zero, Quaternion.identity) as BaseAgent;
						}
						botList[soldierIndex].InitAIController((SoldierClass)soldierClassIndex, playerInfo.agentInfo.team);
						botList[soldierIndex].SetAllyLevelInMission(MissionData.difficulty);
					}
				}
				Array.Resize(ref botList, soldierIndex);
			}
			else
			{
				// Outside missions the first half of botList (rounded down) are allies and the
				// rest enemies. NumberPlayer 10 gives 9 bots: 4 allies plus the hero against 5
				// enemies. In the tutorial, bots 0 to 2 use classes 0, 1 and 2, and any later bot
				// uses class 0.
				for(int i = 0; i < botList.Length; i ++)
				{
					int soldierIndex = 0;
					if(GameManager.offlineMode != OfflineMode.TUTORIAL)
					{
						soldierIndex = UnityEngine.Random.Range(0, 4);
					}
					else
					{
						switch(i)
						{
							case 0:
								soldierIndex = 0;
								break;
							case 1:
								soldierIndex = 1;
								break;
							case 2:
								soldierIndex = 2;
								break;
						}
					}
					if(i < botList.Length / 2)
					{
						if(playerInfo.agentInfo.team == 1)
						{
							botList[i] = Instantiate(aiSwatPrefabs[soldierIndex], Vector3.zero, Quaternion.identity) as BaseAgent;
						}
						else
						{
							botList[i] = Instantiate(aiTerroristPrefabs[soldierIndex], Vector3.zero, Quaternion.identity) as BaseAgent;
						}
						botList[i].InitAIController((SoldierClass)soldierIndex, playerInfo.agentInfo.team);
					}
					else
					{
						if(playerInfo.agentInfo.team == 1)
						{
							botList[i] = Instantiate(aiTerroristPrefabs[soldierIndex], Vector3.zero, Quaternion.identity) as BaseAgent;
						}
						else
						{
							botList[i] = Instantiate(aiSwatPrefabs[soldierIndex], Vector3.zero, Quaternion.identity) as BaseAgent;
						}
						botList[i].InitAIController((SoldierClass)soldierIndex, playerInfo.agentInfo.team == 1 ? 2 : 1);
					}
				}
			}
			// Bots are named after InitAI. Their AIController is then registered under "AI_" plus
			// the id. Dictionary.Add throws if two bots share an id.
			aiManager.InitAI(GameController.Instance.PlayerController.info.agentInfo, GameController.Instance.PlayerController.transform, botList, this);
			for(int i = 0; i < botList.Length; i ++)
			{
				botList[i].SetAgentName();
				AIController ai = botList[i].GetComponent<AIController>();
				listAiController.Add("AI_" + botList[i].agentInfo.id, ai);
			}
		}
	}

	/// <summary>
	/// The response JSON is read as a string map, with key "0" holding the result code. On success
	/// it stamps the mission restore time, loads the mission's map scene and stores key "57" as
	/// energy. A null response, a missing key or a parse failure shows the start-failed dialog with
	/// an exit action.
	/// </summary>
	public void StartMissionCallback(string data)
	{
		try
        {
            if (data != null)
            {
                Dictionary<string, string> resultKeyValue = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
                if (ServiceResponse.convertToCode(resultKeyValue["0"]) == ServiceResponse.Code.Success)
                {
                    MISSION m = GameManager.Instance.signalR.dataCache.MISSION;
                    m.last_restore = TimeUtils.GetCurrentTimeInSecond();
                    Loading.LoadScene(ServiceUtils.GetMapScene((MapName)MissionData.missionController.missionInfo.map));
                    GameManager.Instance.signalR.dataCache.MISSION.energy = int.Parse(resultKeyValue["57"]);
                    TrackingManager.TrackEvent(TrackingManager.SELECTED_CLASS, ((SoldierClass)GameManager.Instance.signalR.dataCache.PLAYER.selected_class).ToString(), 1);
                }
                else
                {
                    UIController.Instance.gamePausePanel.ingameDialog.ShowErrorDialog(resultKeyValue);
                }
            }
            else
            {
                UIController.Instance.gamePausePanel.ingameDialog.ShowDialog(MapLanguageMapping.Instance.dataLanguage.startMissonFailed, DialogAction.EXIT, true);
            }
        }
        catch (Exception ex)
        {
            UIController.Instance.gamePausePanel.ingameDialog.ShowDialog(MapLanguageMapping.Instance.dataLanguage.startMissonFailed, DialogAction.EXIT, true);
            Debug.Log(ex.ToString());
        }
    }
}
