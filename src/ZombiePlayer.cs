using UnityEngine;

/// <summary>
/// A player of a zombie game. The server sends it packed with DataCompactor, in this order:
/// full data = soldierClass (2), name (length in 6 bits, then each char in 16), maxHp (16),
/// critical (7), aim (12), hpRegen (8), armor (7), primaryWeaponID (14), primary weapon
/// (ZombiePlayerSoldierData.GetDataFromDecompactor), secondaryWeaponID (14), secondary weapon, the
/// damage, fire rate, accuracy and ammo levels of the primary then the secondary weapon (4 each),
/// then the brief data;
/// brief data = hp (16), posX, posY (each a sign bit and 16 bits), respawnPointId (3), aiMaster,
/// isReady, lastDamDealerZombieId + 1 (8), reviveTime (12), kill (12), dead (12), axisX, axisY
/// (each a sign bit and 7 bits), isJumped, isFired, isFacingRight, isThrowGrenade, grenadeType (2),
/// isUsePrimary, isUsingSkill, canUseGrenade. Floats keep two decimals. GetBriefDataToSend writes
/// the brief data of this client's own player.
/// </summary>
public class ZombiePlayer
{
    private const int CLASS_BITS = 2;
    private const int NAME_LENGTH_BITS = 6;
    private const int CHAR_BITS = 16;
    private const int HP_BITS = 16;
    private const int RATIO_BITS = 7;
    private const int AIM_BITS = 12;
    private const int HP_REGEN_BITS = 8;
    private const int WEAPON_ID_BITS = 14;
    private const int LEVEL_BITS = 4;
    private const int POSITION_BITS = 16;
    private const int RESPAWN_POINT_BITS = 3;
    private const int ZOMBIE_ID_BITS = 8;
    private const int REVIVE_TIME_BITS = 12;
    private const int SCORE_BITS = 12;
    private const int AXIS_BITS = 7;
    private const int GRENADE_BITS = 2;

    public int playerID;
    public ZombiePlayerSoldierData soldier = new ZombiePlayerSoldierData();
    public ZombiePlayerState state = new ZombiePlayerState();
    public PlayerStatistic statistic = new PlayerStatistic();
    public ZombiePlayerInput input = new ZombiePlayerInput();
    /// <summary>
    /// Seconds left before a dead player can be revived.
    /// </summary>
    public float reviveTime;

    public ZombiePlayer(int playerID)
    {
        this.playerID = playerID;
    }

    /// <summary>
    /// A copy with its own soldier, state, score and controls.
    /// </summary>
    public ZombiePlayer(ZombiePlayer other)
    {
        playerID = other.playerID;
        soldier = (ZombiePlayerSoldierData)other.soldier.Clone();
        state.SetValue(other.state);
        statistic.SetValue(other.statistic);
        statistic.killInRow = other.statistic.killInRow;
        input.SetValue(other.input);
        reviveTime = other.reviveTime;
    }

    /// <summary>
    /// Takes the hit points, position, last attacker and controls of other; the server's flags
    /// (aiMaster, isReady) stay as they are.
    /// </summary>
    public void SetPositionAndInputData(ZombiePlayer other)
    {
        state.hp = other.state.hp;
        state.posX = other.state.posX;
        state.posY = other.state.posY;
        state.lastDamDealerZombieId = other.state.lastDamDealerZombieId;
        input.SetValue(other.input);
    }

    public void ReceiveFullData(string data)
    {
        DataDecompactor decompactor = new DataDecompactor();
        decompactor.DecompactData(data);

        soldier.soldierClass = (SoldierClass)decompactor.GetInt(CLASS_BITS);
        int nameLength = decompactor.GetInt(NAME_LENGTH_BITS);
        char[] name = new char[nameLength];
        for (int i = 0; i < nameLength; i++)
        {
            name[i] = (char)decompactor.GetInt(CHAR_BITS);
        }
        soldier.name = new string(name);
        soldier.maxHp = decompactor.GetInt(HP_BITS);
        soldier.critical = decompactor.GetFloat(RATIO_BITS);
        soldier.aim = decompactor.GetFloat(AIM_BITS);
        soldier.hpRegen = decompactor.GetInt(HP_REGEN_BITS);
        soldier.armor = decompactor.GetFloat(RATIO_BITS);

        soldier.primaryWeaponID = decompactor.GetInt(WEAPON_ID_BITS);
        soldier.GetDataFromDecompactor(decompactor, soldier.primaryWeaponJson);
        soldier.secondaryWeaponID = decompactor.GetInt(WEAPON_ID_BITS);
        soldier.GetDataFromDecompactor(decompactor, soldier.secondaryWeaponJson);

        soldier.primaryWeaponDamageLevel = decompactor.GetInt(LEVEL_BITS);
        soldier.primaryWeaponFireRateLevel = decompactor.GetInt(LEVEL_BITS);
        soldier.primaryWeaponAccuracyLevel = decompactor.GetInt(LEVEL_BITS);
        soldier.primaryWeaponAmmoLevel = decompactor.GetInt(LEVEL_BITS);
        soldier.secondaryWeaponDamageLevel = decompactor.GetInt(LEVEL_BITS);
        soldier.secondaryWeaponFireRateLevel = decompactor.GetInt(LEVEL_BITS);
        soldier.secondaryWeaponAccuracyLevel = decompactor.GetInt(LEVEL_BITS);
        soldier.secondaryWeaponAmmoLevel = decompactor.GetInt(LEVEL_BITS);

        ReadBriefData(decompactor);
    }

    public void ReceiveBriefDataFromServer(string data)
    {
        DataDecompactor decompactor = new DataDecompactor();
        decompactor.DecompactData(data);
        ReadBriefData(decompactor);
    }

    public string GetBriefDataToSend(DataCompactor compactor)
    {
        compactor.Clear();
        compactor.PutInt(state.hp, HP_BITS);
        PutSigned(compactor, state.posX, POSITION_BITS);
        PutSigned(compactor, state.posY, POSITION_BITS);
        compactor.PutInt(state.respawnPointId, RESPAWN_POINT_BITS);
        compactor.PutBool(state.aiMaster);
        compactor.PutBool(state.isReady);
        compactor.PutInt(state.lastDamDealerZombieId + 1, ZOMBIE_ID_BITS);
        compactor.PutFloat(reviveTime, REVIVE_TIME_BITS);
        compactor.PutInt(statistic.kill, SCORE_BITS);
        compactor.PutInt(statistic.dead, SCORE_BITS);
        PutSigned(compactor, input.axisX, AXIS_BITS);
        PutSigned(compactor, input.axisY, AXIS_BITS);
        compactor.PutBool(input.isJumped);
        compactor.PutBool(input.isFired);
        compactor.PutBool(input.isFacingRight);
        compactor.PutBool(input.isThrowGrenade);
        compactor.PutInt(input.grenadeType, GRENADE_BITS);
        compactor.PutBool(input.isUsePrimary);
        compactor.PutBool(input.isUsingSkill);
        compactor.PutBool(input.canUseGrenade);
        return compactor.CompactData();
    }

    private void ReadBriefData(DataDecompactor decompactor)
    {
        state.hp = decompactor.GetInt(HP_BITS);
        state.posX = GetSigned(decompactor, POSITION_BITS);
        state.posY = GetSigned(decompactor, POSITION_BITS);
        state.respawnPointId = decompactor.GetInt(RESPAWN_POINT_BITS);
        state.aiMaster = decompactor.GetBool();
        state.isReady = decompactor.GetBool();
        state.lastDamDealerZombieId = decompactor.GetInt(ZOMBIE_ID_BITS) - 1;
        reviveTime = decompactor.GetFloat(REVIVE_TIME_BITS);
        statistic.kill = decompactor.GetInt(SCORE_BITS);
        statistic.dead = decompactor.GetInt(SCORE_BITS);
        input.axisX = GetSigned(decompactor, AXIS_BITS);
        input.axisY = GetSigned(decompactor, AXIS_BITS);
        input.isJumped = decompactor.GetBool();
        input.isFired = decompactor.GetBool();
        input.isFacingRight = decompactor.GetBool();
        input.isThrowGrenade = decompactor.GetBool();
        input.grenadeType = decompactor.GetInt(GRENADE_BITS);
        input.isUsePrimary = decompactor.GetBool();
        input.isUsingSkill = decompactor.GetBool();
        input.canUseGrenade = decompactor.GetBool();
    }

    private static void PutSigned(DataCompactor compactor, float value, int bits)
    {
        compactor.PutBool(value < 0f);
        compactor.PutFloat(Mathf.Abs(value), bits);
    }

    private static float GetSigned(DataDecompactor decompactor, int bits)
    {
        bool isNegative = decompactor.GetBool();
        float value = decompactor.GetFloat(bits);
        return isNegative ? -value : value;
    }
}
