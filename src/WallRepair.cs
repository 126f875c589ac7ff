/*
 * Drives wall repair and the wall's hit effect from 2D trigger contacts. While a collider whose
 * parent is tagged Player stays inside, the zombie hub is told to start repair, continue it every
 * half second, and end it, each only while wallHp is below maxWallHp. Zombie colliders with
 * targetPriority 1 are tracked by id in allIdZombieInArea. Trigger exits and the dead and
 * self-kill events drop ids, and the effect stops when the list empties.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallRepair : MonoBehaviour {
	private static readonly float SEND_WALL_REGEN_INTEVAL = 0.5f;
	public ParticleSystem attackedEffect;
	public List<int> allIdZombieInArea = new List<int>();
	public TextMesh tutFixWall;
	/// <summary>
	/// Seconds since the last ContinueRepairWall. It is reset on exit, so a fresh entry waits a
	/// full interval before the first continue.
	/// </summary>
	float wallRegenDeltaTime = 0;

	bool isPlayerInside = false;

	// Use this for initialization
	void Start () {
		EventManager.Instance.AddListener(ActionType.RECEIVE_ZOMBIE_DEAD, RemoveDeadZombie);
		EventManager.Instance.AddListener(ActionType.RECEIVE_ZOMBIE_SELF_KILL, ZombieSelfKill);
		tutFixWall.text = ZombieGUILanguageMap.Instance.dataLanguage.fixWall;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.transform.parent.CompareTag("Player")) {
			isPlayerInside = true;

			if (GameManager.Instance.signalR.zombieHub.controller.wallHp < GameManager.Instance.signalR.zombieHub.controller.maxWallHp) {
				GameManager.Instance.signalR.zombieHub.StartRepairWall();
			}
		} else if (other.transform.parent.CompareTag("Zombie")) {
			// Zombie ids come from the parent object's name, so int.Parse throws if that name is
			// not a number.
			ZombieController controller = GameController.Instance.zombieModeController.GetZombieControllerById(int.Parse(other.transform.parent.name));
			if (controller != null && controller.zombieInfo.targetPriority == 1) {
				attackedEffect.Play();
				allIdZombieInArea.Add (int.Parse(other.transform.parent.name)); 
			}
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.transform.parent.CompareTag("Player")) {
			if(GameManager.Instance.signalR.zombieHub.controller.wallHp < GameManager.Instance.signalR.zombieHub.controller.maxWallHp) {
				GameManager.Instance.signalR.zombieHub.EndRepairWall();
			}

			isPlayerInside = false;
			wallRegenDeltaTime = 0;
		} else if (other.transform.parent.CompareTag("Zombie")) {
			RemoveOnListZombieInArea (other.transform.parent.name);
		}
	}

	void Update()
	{
		if(isPlayerInside)
		{
			wallRegenDeltaTime += Time.deltaTime;

			// At 60 frames per second deltaTime is about 0.0167, so the 0.5 interval is reached
			// roughly every 30 frames.
			if (wallRegenDeltaTime >= SEND_WALL_REGEN_INTEVAL) {
				if(GameManager.Instance.signalR.zombieHub.controller.wallHp < GameManager.Instance.signalR.zombieHub.controller.maxWallHp) {
					GameManager.Instance.signalR.zombieHub.ContinueRepairWall();
				}
				wallRegenDeltaTime = 0;
			}
		}
	}

	void RemoveDeadZombie(string data)
	{
		// Ignores its argument and takes the id that ZombieHubController.OnReceiveZombieDead
		// writes into deadZombieInfo just before raising RECEIVE_ZOMBIE_DEAD.
		RemoveOnListZombieInArea(GameController.Instance.zombieModeController.deadZombieInfo.zombieID.ToString());
	}
	void ZombieSelfKill(string data)
	{
		RemoveOnListZombieInArea (data);
	}
	public void RemoveOnListZombieInArea(string idZdata)
	{
		int idZ = int.Parse (idZdata);
		for (int i = 0; i < allIdZombieInArea.Count; i++) {
			if (allIdZombieInArea[i] == idZ)
				allIdZombieInArea.RemoveAt (i);
		}
		if (allIdZombieInArea.Count == 0) {
			attackedEffect.Stop ();

		}
	}
}
