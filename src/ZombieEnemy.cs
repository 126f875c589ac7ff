using UnityEngine;

/// <summary>
/// One zombie of the wave as the server and the AI master client share it. Its packed form
/// (DataCompactor) always starts with the id in 7 bits, which ZombieHubController reads first:
/// full data = id, zombie_type (3), spawnLocationID (3), targetPriority (2), then the brief data;
/// brief data = id, hp (16), isFacingRight, isAttacking, actionID (3), posX, posY (each a sign bit
/// and 16 bits, two decimals); hp data = id, hp (16).
/// </summary>
public class ZombieEnemy
{
    private const int ID_BITS = 7;
    private const int TYPE_BITS = 3;
    private const int SPAWN_LOCATION_BITS = 3;
    private const int TARGET_BITS = 2;
    private const int HP_BITS = 16;
    private const int ACTION_BITS = 3;
    private const int POSITION_BITS = 16;

    public int id;
    public int zombie_type;
    public int hp;
    public int spawnLocationID;
    public int targetPriority;
    public bool isFacingRight;
    public bool isAttacking;
    public int actionID;
    public float posX;
    public float posY;
    public ZOMBIE_STAT zombieStat;

    public ZombieEnemy()
    {
    }

    /// <summary>
    /// A copy of info with the stats of its zombie type.
    /// </summary>
    public ZombieEnemy(ZombieEnemy info, ZOMBIE_STAT stat)
    {
        id = info.id;
        zombie_type = info.zombie_type;
        spawnLocationID = info.spawnLocationID;
        SetValue(info);
        zombieStat = stat;
    }

    /// <summary>
    /// Takes the state that changes while the zombie lives.
    /// </summary>
    public void SetValue(ZombieEnemy info)
    {
        hp = info.hp;
        targetPriority = info.targetPriority;
        isFacingRight = info.isFacingRight;
        isAttacking = info.isAttacking;
        actionID = info.actionID;
        posX = info.posX;
        posY = info.posY;
    }

    public void GetDamge(int damage)
    {
        hp -= damage;
        if (hp < 0)
        {
            hp = 0;
        }
    }

    public Vector3 Position()
    {
        return new Vector3(posX, posY, 0f);
    }

    /// <summary>
    /// The id has already been read by the caller.
    /// </summary>
    public void ReceiveFullData(DataDecompactor decompactor)
    {
        zombie_type = decompactor.GetInt(TYPE_BITS);
        spawnLocationID = decompactor.GetInt(SPAWN_LOCATION_BITS);
        targetPriority = decompactor.GetInt(TARGET_BITS);
        ReceiveBriefData(decompactor);
    }

    /// <summary>
    /// The id has already been read by the caller.
    /// </summary>
    public void ReceiveBriefData(DataDecompactor decompactor)
    {
        hp = decompactor.GetInt(HP_BITS);
        isFacingRight = decompactor.GetBool();
        isAttacking = decompactor.GetBool();
        actionID = decompactor.GetInt(ACTION_BITS);
        posX = GetPosition(decompactor);
        posY = GetPosition(decompactor);
    }

    public string GetBriefDataToSend(DataCompactor compactor)
    {
        compactor.Clear();
        compactor.PutInt(id, ID_BITS);
        compactor.PutInt(hp, HP_BITS);
        compactor.PutBool(isFacingRight);
        compactor.PutBool(isAttacking);
        compactor.PutInt(actionID, ACTION_BITS);
        PutPosition(compactor, posX);
        PutPosition(compactor, posY);
        return compactor.CompactData();
    }

    public string GetZombieHpData(DataCompactor compactor)
    {
        compactor.Clear();
        compactor.PutInt(id, ID_BITS);
        compactor.PutInt(hp, HP_BITS);
        return compactor.CompactData();
    }

    private static void PutPosition(DataCompactor compactor, float value)
    {
        compactor.PutBool(value < 0f);
        compactor.PutFloat(Mathf.Abs(value), POSITION_BITS);
    }

    private static float GetPosition(DataDecompactor decompactor)
    {
        bool isNegative = decompactor.GetBool();
        float value = decompactor.GetFloat(POSITION_BITS);
        return isNegative ? -value : value;
    }
}
