/// <summary>
/// Zombie mode data.
/// </summary>
public class ZombieModeData
{
	public const int MAX_PLAYER = 5;
	public const int MAX_ZOMBIE_IN_SCREEN = 40;
	public const int ZOMBIE_ENEMY_ID_POOL_COUNT = 127;

	public const int NUMBER_PLAYER_SPAWN_POINT = 6;
	public const int NUMBER_ZOMBIE_SPAWN_POINT = 6;

	/// <summary>
	/// The ZombieHubController constructor starts wallHp from WALL_HP.
	/// </summary>
	public const int WALL_HP = 2000;
	public const int REPAIR_WALL_HP_PER_SECOND = 10;
	public const int REVIVE_OTHER_PLAYER_SCORE = 10;
	public const int WALL_REPAIR_SCORE_PER_SECOND = 1;

	public const int AMMO_KIT_CLIP_NUM = 1;
	public const int GOLD_ITEM = 1;
	public const int AMMO_GOLD_PRICE = 2;

	/// <summary>
	/// Each is written as a count times 1000; for example, WAIT_FIRST_READY_FROM_PLAYER_TIME is 20
	/// * 1000 = 20000.
	/// </summary>
	public const int WAIT_FIRST_READY_FROM_PLAYER_TIME = 20 * 1000;
	public const int WAIT_PLAYER_READY_TIME = 5 * 1000;
	public const int PREPARING_NEW_WAVE_TIME = 5 * 1000;

	/// <summary>
	/// The minimum stays below the maximum, giving a 200 to 500 range.
	/// </summary>
	public const int ZOMBIE_SPAWN_MIN_DELTA = 200;//milisec
	public const int ZOMBIE_SPAWN_MAX_DELTA = 500;//milisec
	public const int ZOMBIE_SPAWN_CHANGE_TARGET_TIME = 120 * 1000;
	public const int ZOMBIE_AI_MASTER_CHANGE_TIME = 5 * 1000;
	public const int ZOMBIE_MAX_LIVE_TIME = 600 * 1000;

	public const int WAIT_PLAYER_SPAWN_TIME = 5 * 1000;
	public const int AI_MASTER_SWITCH_TIME = 500;

	/// <summary>
	/// REPAIR_WALL_TIMEOUT and REVIVE_PLAYER_TIMEOUT are both 2 * 1000 = 2000, and
	/// REVIVE_PLAYER_TIME is 10 * 1000 = 10000.
	/// </summary>
	public const int REPAIR_WALL_TIMEOUT = 2 * 1000;

	public const int REVIVE_PLAYER_TIME = 10 * 1000;
	public const int REVIVE_PLAYER_TIMEOUT = 2 * 1000;
}
