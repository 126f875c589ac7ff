using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A player or bot of an online game as the game server describes it (DeserializeFull), kept up
/// to date by the brief updates (DeserializeBrief); SerializeInGame is what this client sends of
/// its own player and of the bots it drives. Offline, it wraps the local soldier.
/// </summary>
public class PlayerInfo
{
    public int id;
    public string name;
    public int inGameId;
    public string joinedGameName;
    public bool isBot;
    public bool isAIMaster;
    /// <summary>
    /// Set by the server when the player came in while a round was being played.
    /// </summary>
    public bool isMiddleJoined;

    public PlayerClassData classData = new PlayerClassData();
    public PlayerStateData stateData = new PlayerStateData();
    public PlayerStatistic statisticData = new PlayerStatistic();
    public PlayerInputData inputData = new PlayerInputData();

    private AgentInfo agent;

    public PlayerInfo()
    {
    }

    /// <summary>
    /// A copy that shares no data with the original.
    /// </summary>
    public PlayerInfo(PlayerInfo other)
    {
        JsonConvert.PopulateObject(JsonConvert.SerializeObject(other), this);
        statisticData.killInRow = other.statisticData.killInRow;
    }

    /// <summary>
    /// The local soldier of an offline match, on team 1 with full hit points.
    /// </summary>
    public PlayerInfo(SoldierData soldier)
    {
        name = soldier.NAME;
        agent = new AgentInfo(Vector3.zero, (SoldierClass)soldier.ID, false);
        agent.name = name;

        classData.classId = soldier.ID;
        classData.maxHp = agent.maxHP;
        classData.critical = soldier.CRITICAL;
        classData.aim = soldier.AIM;
        classData.hpRegen = soldier.HP_REGEN;
        classData.armor = soldier.ARMOR;

        stateData.Hp = agent.maxHP;
        stateData.teamId = agent.team;
    }

    /// <summary>
    /// The agent the bots see: made from the soldier's class and team the first time it is asked
    /// for.
    /// </summary>
    [JsonIgnore]
    public AgentInfo agentInfo
    {
        get
        {
            if (agent == null)
            {
                agent = new AgentInfo(Vector3.zero, (SoldierClass)classData.classId, false, stateData.teamId);
                agent.id = inGameId;
                agent.name = name;
                agent.maxHP = classData.maxHp;
                agent.hp = stateData.Hp;
            }
            return agent;
        }
    }

    /// <summary>
    /// Reads the whole player; returns whether it joined a round already being played.
    /// </summary>
    public bool DeserializeFull(string data)
    {
        JsonConvert.PopulateObject(data, this);
        return isMiddleJoined;
    }

    /// <summary>
    /// Reads a brief update: what SerializeInGame sends, and the score when the server adds it.
    /// </summary>
    public void DeserializeBrief(string data)
    {
        JsonConvert.PopulateObject(data, this);
    }

    /// <summary>
    /// The in-game id, state and controls as JSON; null when they cannot be written.
    /// </summary>
    public string SerializeInGame()
    {
        try
        {
            return JsonConvert.SerializeObject(new { inGameId, stateData, inputData });
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            return null;
        }
    }

    public void SetPositionAndInputData(PlayerInfo other)
    {
        stateData.SetValue(other.stateData);
        inputData.SetValue(other.inputData);
    }

    /// <summary>
    /// Back to full hit points at a spawn point of the current game, with no hit taken and no
    /// control held.
    /// </summary>
    public void ResetForRespawn()
    {
        stateData.Hp = classData.maxHp;
        stateData.lastDamageDealerId = -1;
        stateData.lastDamagedWeaponId = -1;
        statisticData.killInRow = 0;

        inputData.axisX = 0;
        inputData.axisY = 0;
        inputData.isJumped = false;
        inputData.isFired = false;
        inputData.isThrowGrenade = false;
        inputData.isUsingSkill = false;

        if (GameManager.Instance.curJoinedGame != null)
        {
            stateData.SetRespawnPosition((GameMode)GameManager.Instance.curJoinedGame.mode);
        }
    }
}
