using UnityEngine;

/// <summary>
/// The live state of a player in a zombie game: hit points, position, its spawn node in
/// ZombieModeController.PlayerSpawnPoint, whether the server has it ready and running the zombies
/// (aiMaster), and the zombie that hit it last (-1 for none).
/// </summary>
public class ZombiePlayerState
{
    public int hp;
    public float posX;
    public float posY;
    public int respawnPointId;
    public bool aiMaster;
    public bool isReady;
    public int lastDamDealerZombieId = -1;

    public Vector3 Position()
    {
        return new Vector3(posX, posY, 0f);
    }

    /// <summary>
    /// Moves the player to its spawn node.
    /// </summary>
    public void SetRespawnPosition()
    {
        SetRespawnPosition(GameController.Instance.zombieModeController.PlayerSpawnPoint.nodeList[respawnPointId].position);
    }

    public void SetRespawnPosition(Vector3 position)
    {
        posX = position.x;
        posY = position.y;
    }

    /// <summary>
    /// hp stops at 0.
    /// </summary>
    public void GetDamage(int damage)
    {
        hp = Mathf.Max(0, hp - damage);
    }

    public void SetValue(ZombiePlayerState other)
    {
        hp = other.hp;
        posX = other.posX;
        posY = other.posY;
        respawnPointId = other.respawnPointId;
        aiMaster = other.aiMaster;
        isReady = other.isReady;
        lastDamDealerZombieId = other.lastDamDealerZombieId;
    }
}
