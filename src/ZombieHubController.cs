/*
 * Keeps the client's copy of a zombie-mode match and applies server messages to it. Most On*
 * handlers parse a payload with Json.NET, update the player, enemy or item dictionaries, wall HP,
 * wave or game state, and then raise an EventManager action. The dictionaries stay null until
 * OnReceiveFullPlayerData, OnReceiveZombieSpawned or OnItemAdded builds them, and ClearData nulls
 * them again, so several handlers do nothing while theirs is null. Incoming enemy records are read
 * through one shared DataDecompactor and outgoing ones written through one shared DataCompactor,
 * each only under its own write lock.
 */
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using System.Linq;
using System;

public class ZombieHubController
{
	/// <summary>
	/// Stays -1 after construction or ClearData until OnNewWave supplies a wave number.
	/// </summary>
	private int waveID = -1;
	private ZombieGameState gameState;

	public Dictionary<int, ZOMBIE_STAT> zombieData;
	public List<ZOMBIE_TIME> zombieTimeList;
	public Dictionary<int, ZombiePlayer> playerList;
	public Dictionary<int, ZombieEnemy> zombieList;
	public Dictionary<int, ZombieItem> itemList;
	public List<ZombiePlayerEndGameResult> endGameResult;

	/// <summary>
	/// One compactor and one decompactor are reused for every enemy record, so each holds state
	/// between calls. The two locks below guard them, and every use in this class takes the
	/// matching write lock.
	/// </summary>
	DataCompactor enemyCompactor = new DataCompactor();
	DataDecompactor enemyDecompactor = new DataDecompactor();
	ReaderWriterLockSlim enemyCompactorLock = new ReaderWriterLockSlim();
	ReaderWriterLockSlim enemyDecompactorLock = new ReaderWriterLockSlim();
	public ZombieHubController()
	{
		// Starts at WALL_HP, which is 2000. maxWallHp and maxReviveTime keep their default of 0
		// until OnReceiveFullPlayerData reads them.
		wallHp = ZombieModeData.WALL_HP;
	}

	public ZombieGameState GameState { get { return gameState; } }
	public int WaveID { get { return waveID; } }
	public int wallHp { get; private set; }
	public int maxWallHp{ get; private set; }
	public int maxReviveTime{ get; private set; }

	public void ClearData()
	{
		// Returns to a pre-match state. After this, player handlers ignore messages until
		// OnReceiveFullPlayerData builds playerList again, while the item and enemy dictionaries
		// are recreated on the next OnItemAdded or OnReceiveZombieSpawned.
		gameState = ZombieGameState.INIT;
		waveID = -1;
		wallHp = 2000;

		if (playerList != null) {
			playerList.Clear ();
			playerList = null;
		}

		if (zombieList != null) {
			zombieList.Clear ();
			zombieList = null;
		}

		if (itemList != null) {
			itemList.Clear ();
			itemList = null;
		}

		enemyDecompactor.Clear ();
		enemyCompactor.Clear ();
	}

	public void OnSyncGameState(int state, int hp)
	{
		gameState = (ZombieGameState)state;
		wallHp = hp;

		EventManager.Instance.Invoke (ActionType.ON_SYNC_GAME_STATE);
	}

	public void OnSyncWallHP(int hp)
	{
		// Once the state is GAME_OVER, wall HP updates are dropped and no ON_SYNC_WALL_HP is
		// raised.
		if (GameState != ZombieGameState.GAME_OVER) {
			wallHp = hp;
			EventManager.Instance.Invoke (ActionType.ON_SYNC_WALL_HP, wallHp);
		}
	}

	public void OnOtherPlayerJoinGame(int playerID, string userData)
	{
		if (playerList != null) {
			ZombiePlayer player = new ZombiePlayer (playerID);

			player.ReceiveFullData (userData);
			playerList.Add (playerID, player);

			EventManager.Instance.Invoke (ActionType.ON_OTHER_PLAYER_JOIN_ZOMBIE_GAME, playerID);
		}
	}

	public void OnOtherPlayerLeaveGame(int playerID)
	{
		if (playerList != null) {
			playerList.Remove (playerID);

			EventManager.Instance.Invoke (ActionType.ON_OTHER_PLAYER_LEAVE_ZOMBIE_GAME, playerID);
		}
	}

	public void OnReceiveFullPlayerData(string data)
	{
		// State is set to INIT before parsing. If the response code is not Success, the
		// dictionaries and wall values are left as they were and ON_CREATE_ZOMBIE_GAME still fires
		// with that code.
		gameState = ZombieGameState.INIT;

		Dictionary<string, string> dto = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
		ResponseCode code = ServiceResponse.convertToCode (dto ["0"]);

		if (code == ResponseCode.Success) {
			Dictionary<int, string> otherPlayers = JsonConvert.DeserializeObject<Dictionary<int, string>>(dto ["82"]);
			// playerList is replaced, not merged, so players absent from this payload are dropped.
			playerList = new Dictionary<int, ZombiePlayer>();
			foreach (KeyValuePair<int, string> kvp in otherPlayers) {
				ZombiePlayer newPlayer = new ZombiePlayer (kvp.Key);
				newPlayer.ReceiveFullData (kvp.Value);
				playerList.Add (kvp.Key, newPlayer);
			}

			if (dto.ContainsKey ("83")) {
				enemyDecompactorLock.EnterWriteLock ();

				try {
					List<string> enemies = JsonConvert.DeserializeObject<List<string>> (dto ["83"]);
					zombieList = new Dictionary<int, ZombieEnemy> ();

					int enemyId;
					for (int i = 0; i < enemies.Count; i++) {
						// Cleared before each record so fields from the previous enemy are not
						// read for this one. Field 7 is taken as the enemy id, and a repeated id
						// keeps the first record.
						enemyDecompactor.Clear ();
						enemyDecompactor.DecompactData (enemies [i]);

						enemyId = enemyDecompactor.GetInt(7);
						if (!zombieList.ContainsKey (enemyId)) {
							ZombieEnemy newEnemy = new ZombieEnemy ();
							newEnemy.id = enemyId;
							newEnemy.ReceiveFullData (enemyDecompactor);
							zombieList.Add (enemyId, newEnemy);
						}
					}
				} finally {
					enemyDecompactorLock.ExitWriteLock ();
				}
			}

			if (dto.ContainsKey ("86")) {
				List<ZombieItem> items = JsonConvert.DeserializeObject<List<ZombieItem>> (dto ["86"]);
				itemList = new Dictionary<int, ZombieItem>();

				for (int i = 0; i < items.Count; i++) {
					itemList.Add (items[i].id, items[i]);
				}
			}

			// These keys are read without ContainsKey, so a success payload missing any of them
			// throws KeyNotFoundException before ON_CREATE_ZOMBIE_GAME is raised.
			wallHp = int.Parse(dto["84"]);
			gameState = (ZombieGameState)(int.Parse(dto["93"]));
			maxWallHp = int.Parse(dto["85"]);
			maxReviveTime = int.Parse(dto["94"]);
		} 

		EventManager.Instance.Invoke (ActionType.ON_CREATE_ZOMBIE_GAME, code);
	}

	public void OnReceiveBriefPlayerData(string data)
	{
		if (playerList != null) {
			Dictionary<int, string> otherPlayersData = JsonConvert.DeserializeObject<Dictionary<int, string>>(data);

			foreach (KeyValuePair<int, string> kvp in otherPlayersData)
			{
				// Ids not already known from full data or a join are skipped rather than added.
				if (playerList.ContainsKey (kvp.Key)) {
					playerList [kvp.Key].ReceiveBriefDataFromServer (kvp.Value);
				}
			}

			EventManager.Instance.Invoke (ActionType.RECEIVE_BRIEF_DATA_ZOMBIE_PLAYER, data);
		}
	}

	public void OnReceiveAFKPlayerList(string data)
	{
		if (playerList != null) {
			List<int> afkPlayers = JsonConvert.DeserializeObject<List<int>>(data);

			for(int i = 0; i < afkPlayers.Count; i++) {
				// Remove simply returns false for ids not in playerList, so unknown AFK ids are
				// harmless.
				playerList.Remove(afkPlayers[i]);
			}

			EventManager.Instance.Invoke (ActionType.RECEIVE_AFK_ZOMBIE_PLAYER, data);
		}
	}

	public void OnSyncPlayerDebuffStatusList(int playerID, string debuffData)
	{
		HeroController hero = GameController.Instance.GetHeroController(playerID);
		if(hero != null) {
			hero.statusController.ReceiveDebuffListOfOtherPlayer (debuffData);
		}
	}

	public void OnPlayerSelfKill(int playerID)
	{
		if(playerList != null && playerList.ContainsKey(playerID))
		{
			// Only the hp field is zeroed; the player stays in playerList.
			playerList[playerID].state.hp = 0;
			EventManager.Instance.Invoke (ActionType.RECEIVE_PLAYER_SELF_KILL, playerID);
		}
	}

	public void OnPlayerRevived(string data)
	{
		EventManager.Instance.Invoke (ActionType.RECEIVE_PLAYER_REVIVED, data);
	}

	public void OnPickItem(string data)
	{
		Dictionary<string, string> dto = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
		ResponseCode code = ServiceResponse.convertToCode (dto["0"]);

		if (code == ResponseCode.Success) {
			int itemID = int.Parse (dto["91"]);

			itemList.Remove (itemID);

			// The picked item's id and type are copied into the shared zombieItem on
			// zombieModeController, since ON_PICK_ZOMBIE_ITEM is raised without an argument.
			GameController.Instance.zombieModeController.zombieItem.id = itemID;
			GameController.Instance.zombieModeController.zombieItem.itemType = int.Parse (dto ["87"]);
			GameManager.Instance.signalR.dataCache.PLAYER.dollar = int.Parse (dto ["15"]);

			EventManager.Instance.Invoke (ActionType.ON_PICK_ZOMBIE_ITEM);
		}
	}

	public void OnItemAdded(string data)
	{
		// An item can arrive before any full data, so the dictionary is created on demand. A known
		// id is ignored and raises no event.
		if (itemList == null) {
			itemList = new Dictionary<int, ZombieItem> ();
		}

		ZombieItem item =  JsonConvert.DeserializeObject<ZombieItem>(data);

		if (!itemList.ContainsKey (item.id)) {
			itemList.Add (item.id, item);

			EventManager.Instance.Invoke (ActionType.ON_ZOMBIE_ITEM_ADDED, item.id);
		}
	}

	public void OnItemRemoved(string data)
	{
		int itemID =  int.Parse(data);
		if (itemList != null) {
			itemList.Remove (itemID);
		}

		EventManager.Instance.Invoke (ActionType.ON_ZOMBIE_ITEM_REMOVED, itemID);
	}

	public void OnItemExpired(string data)
	{
		List<int> expiredItems =  JsonConvert.DeserializeObject<List<int>>(data);

		// The null check sits in the loop condition, so with no itemList nothing is removed, but
		// ON_ZOMBIE_ITEM_EXPIRED is still raised with the raw list.
		for(int i = 0; itemList != null && i < expiredItems.Count; i++)
		{
			itemList.Remove (expiredItems[i]);
		}

		EventManager.Instance.Invoke (ActionType.ON_ZOMBIE_ITEM_EXPIRED, data);
	}

	public void OnBuyAmmo(string data)
	{
		Dictionary<string, string> dto = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
		ResponseCode code = ServiceResponse.convertToCode (dto["0"]);

		if (code == ResponseCode.Success) {
			GameManager.Instance.signalR.dataCache.PLAYER.dollar = int.Parse (dto ["15"]);
		}

		// Raised on failure too, carrying the raw response code string rather than the parsed
		// code.
		EventManager.Instance.Invoke (ActionType.ON_BUY_AMMO, dto ["0"]);
	}

	public void OnBuyRespawn(string data)
	{
		Dictionary<string, string> dto = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
		ResponseCode code = ServiceResponse.convertToCode (dto["0"]);

		if (code == ResponseCode.Success) {
			GameManager.Instance.signalR.dataCache.PLAYER.dollar = int.Parse (dto ["15"]);
		}

		EventManager.Instance.Invoke (ActionType.ON_BUY_RESPAWN, dto ["0"]);
	}

	/// <summary>
	/// Copies each local ZombieController's position, facing and attack flag into the matching
	/// zombieList entry so GetZombieClientData can send them, skipping ids missing from zombieList.
	/// Returns false only when zombieList is null or empty. actionID is chosen as DIE before JUMP
	/// before WALK and left unchanged when none applies, so a dead zombie that is also walking gets
	/// DIE.
	/// </summary>
	public bool SetZombieData(Dictionary<int, ZombieController> zombieCtrlList)
	{
		if (zombieList == null || zombieList.Count == 0) {
			return false;
		} 

		int[] zombieKeys = zombieCtrlList.Keys.ToArray ();
		for (int i = 0; i < zombieKeys.Length; i++) {
			ZombieEnemy temp;
			zombieList.TryGetValue (zombieKeys [i], out temp);

			if (temp != null) {
				temp.posX = zombieCtrlList [zombieKeys [i]].transform.position.x;
				temp.posY = zombieCtrlList [zombieKeys [i]].transform.position.y;
				temp.isFacingRight = zombieCtrlList [zombieKeys [i]].facingRight;
				temp.isAttacking = zombieCtrlList [zombieKeys [i]].isAttacking;
				if (zombieCtrlList [zombieKeys [i]].IsDead ()) {
					temp.actionID = (int)ENEMY_ACTION.DIE;
				} else if (zombieCtrlList[zombieKeys[i]].isJumpAnimation)
				{
					temp.actionID = (int)ENEMY_ACTION.JUMP;
				}
				else if (zombieCtrlList [zombieKeys [i]].isWalking) {
					temp.actionID = (int)ENEMY_ACTION.WALK;
				}
			} 
		}

		return true;
	}

	public void OnGetZombieData(string zombieStatData)
	{
		if (!String.IsNullOrEmpty (zombieStatData)) {
			List<ZOMBIE_STAT> zombieStats = JsonConvert.DeserializeObject<List<ZOMBIE_STAT>> (zombieStatData);
			zombieData = new Dictionary<int, ZOMBIE_STAT> ()
;
			// Rebuilt on every non-empty payload, and a repeated zombie_id keeps its first entry.
			for (int i = 0; i < zombieStats.Count; i++) {
				if (!zombieData.ContainsKey (zombieStats [i].zombie_id)) {
					zombieData.Add (zombieStats [i].zombie_id, zombieStats [i]);
				}
			}
		}
	}

	public void OnGetZombieTime(string zombieTimeData)
	{
		if (!String.IsNullOrEmpty (zombieTimeData)) {
			zombieTimeList =  JsonConvert.DeserializeObject<List<ZOMBIE_TIME>> (zombieTimeData);

			EventManager.Instance.Invoke (ActionType.ON_GET_ZOMBIE_TIME);
		}
	}
		
	public void OnNewWave(int wave)
	{
		waveID = wave;

		// Every new wave starts with an empty enemy dictionary; the dictionary object itself is
		// kept.
		if (zombieList != null) {
			zombieList.Clear ();
		}

		EventManager.Instance.Invoke (ActionType.RECEIVE_NEW_ZOMBIE_WAVE, wave);
	}

	public void OnReceiveZombieSpawned(string data)
	{
		if (zombieList == null) {
			zombieList = new Dictionary<int, ZombieEnemy> ();
		}

		// Same decoding as the full-data path. RECEIVE_ZOMBIE_SPAWNED is raised only for an id not
		// already present, and while the write lock is still held.
		enemyDecompactorLock.EnterWriteLock ();

		try {
			enemyDecompactor.Clear ();
			enemyDecompactor.DecompactData (data);

			int enemyId = enemyDecompactor.GetInt (7);
			if (!zombieList.ContainsKey (enemyId)) {
				ZombieEnemy newEnemy = new ZombieEnemy ();
				newEnemy.id = enemyId;
				newEnemy.ReceiveFullData (enemyDecompactor);
				zombieList.Add (enemyId, newEnemy);

				EventManager.Instance.Invoke (ActionType.RECEIVE_ZOMBIE_SPAWNED, enemyId);
			}
		} finally {
			enemyDecompactorLock.ExitWriteLock();
		}
	}

	public void OnReceiveZombieBrief(string data)
	{
		if (zombieList != null) {
			List<string> zombies = JsonConvert.DeserializeObject<List<string>>(data);
			enemyDecompactorLock.EnterWriteLock ();
			try {
				int enemyId;
				for (int i = 0; i < zombies.Count; i++) {
					enemyDecompactor.Clear ();
					enemyDecompactor.DecompactData (zombies [i]);

					// Brief updates apply only to enemies already known; unknown ids are skipped.
					// The event carries the whole raw payload.
					enemyId = enemyDecompactor.GetInt (7);
					if (zombieList.ContainsKey (enemyId)) {
						zombieList [enemyId].ReceiveBriefData (enemyDecompactor);
					}
				}

				EventManager.Instance.Invoke (ActionType.RECEIVE_BRIEF_DATA_ZOMBIE, data);
			} finally {
				enemyDecompactorLock.ExitWriteLock ();
			}
		}
	}

	public void OnReceiveZombieDead(string data)
	{
		if (zombieList != null) {
			Dictionary<string, string> dto = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
			// deadZombieInfo must be filled before the event, because WallRepair's
			// RECEIVE_ZOMBIE_DEAD handler reads the zombie id from it.
			GameController.Instance.zombieModeController.deadZombieInfo.zombieID = int.Parse (dto ["88"]);
			GameController.Instance.zombieModeController.deadZombieInfo.lastDamagedWeaponId = int.Parse (dto ["89"]);
			GameController.Instance.zombieModeController.deadZombieInfo.lastShotPart = int.Parse (dto ["90"]);
			GameController.Instance.zombieModeController.deadZombieInfo.damageDealerID = int.Parse (dto ["36"]);
			zombieList.Remove (GameController.Instance.zombieModeController.deadZombieInfo.zombieID);

			EventManager.Instance.Invoke (ActionType.RECEIVE_ZOMBIE_DEAD);
		}
	}

	public void OnReceiveZombieSelfKill(string data)
	{
		if (zombieList != null) {
			int zombieID = int.Parse (data);

			zombieList.Remove (zombieID);

			EventManager.Instance.Invoke (ActionType.RECEIVE_ZOMBIE_SELF_KILL, zombieID);
		}
	}

	public void OnReceiveZombieAttackPlayer(int zombieID, int playerID)
	{
		// Json.NET writes the pair as an object whose Key holds the zombie id and whose Value
		// holds the player id.
		KeyValuePair<int, int> data = new KeyValuePair<int, int>(zombieID, playerID);

		EventManager.Instance.Invoke (ActionType.RECEIVE_ZOMBIE_ATTACK_PLAYER, JsonConvert.SerializeObject(data));
	}

	public void OnSyncZombieDebuffStatusList(int zombieID, string debuffData)
	{
		ZombieController zombie = GameController.Instance.zombieModeController.GetZombieControllerById ( zombieID);
		if (zombie != null) {
			zombie.statusController.ReceiveDebuffListOfZombie (debuffData);
		}
	}

	public string GetZombieClientData()
	{
		List<string> zombieBriefData = new List<string>();
		enemyCompactorLock.EnterWriteLock ();
		try {
			// Produces one compacted brief string per enemy, in dictionary order, serialized as a
			// JSON array of strings.
			foreach (KeyValuePair<int, ZombieEnemy> kvp in zombieList) {
				zombieBriefData.Add (kvp.Value.GetBriefDataToSend (enemyCompactor));
			}
		} finally {
			enemyCompactorLock.ExitWriteLock ();
		}
			
		string dataToSend = JsonConvert.SerializeObject (zombieBriefData);

		return dataToSend;
	}

	public string GetZombieHpData(ZombieEnemy zombieEnemy)
	{
		enemyCompactorLock.EnterWriteLock ();
		string dataToSend = string.Empty;
		try {
			dataToSend = zombieEnemy.GetZombieHpData(enemyCompactor);
		} finally {
			enemyCompactorLock.ExitWriteLock ();
		}

		return dataToSend;
	}

	public void OnGetMiddleGameResult(string middleGameResultData)
	{
		EventManager.Instance.Invoke (ActionType.GET_MIDDLE_ZOMBIE_GAME_RESULT, middleGameResultData);
	}

	public void OnGetEndGameResult(string endGameResultData)
	{
		endGameResult = JsonConvert.DeserializeObject<List<ZombiePlayerEndGameResult>>(endGameResultData);

		EventManager.Instance.Invoke (ActionType.RECEIVE_END_ZOMBIE_GAME_RESULT, endGameResultData);
	}

	public void OnSyncMoney(int gold, int silver)
	{
		GameManager.Instance.signalR.dataCache.PLAYER.dollar = gold;
		GameManager.Instance.signalR.dataCache.PLAYER.coin = silver;

		EventManager.Instance.Invoke (ActionType.SYNC_ZOMBIE_MONEY);
	}

	/// <summary>
	/// Only times of day are compared, both window ends are inclusive, and the first window
	/// containing now decides. For example, with a 19:00 to 20:00 window and now at 19:30 today, a
	/// last join today at 19:10 gives false, while one today at 18:00 or yesterday at 19:10 gives
	/// true. If no window contains now, the result is false.
	/// </summary>
	public bool IsCanJoinZombieMode(DateTime lastJoinedZombieMode)
	{
		DateTime now = TimeUtils.GetCurrentDateTime ();

		for (int i = 0; i < zombieTimeList.Count; i++) {
			DateTime start = zombieTimeList [i].start;
			DateTime end = zombieTimeList [i].end;

			if(TimeSpan.Compare(now.TimeOfDay, start.TimeOfDay) >= 0 && TimeSpan.Compare(now.TimeOfDay, end.TimeOfDay) <= 0)
			{
				if(lastJoinedZombieMode.Date == now.Date)
				{
					if(TimeSpan.Compare(lastJoinedZombieMode.TimeOfDay, start.TimeOfDay) >= 0 && TimeSpan.Compare(lastJoinedZombieMode.TimeOfDay, end.TimeOfDay) <= 0)
					{
						return false;
					}
					else
					{
						return true;
					}
				}
				else
				{
					return true;
				}
			}
		}

		return false;
	}
}
