/*
 * Holds one fighter's state: team, HP, score counters, grenade type, trait and transform. The
 * constructor picks a bot level from the offline mode and difficulty, and derives max HP from the
 * class's soldier data. InitTrait then sets the id, rolls a weighted random trait from the class's
 * trait table, and names bots. AIManager calls InitAgent and InitTrait after construction.
 */
using UnityEngine;

public class AgentInfo
{
    public int id;
    public string name;
    public Vector3 position;
    public SoldierClass className;
    public bool isComputer;

    public int team;
    public int hp;

    public int kill;
    public int death;
    public int headShot;
    public int grenadeKill;
    public int knifeKill;

    public GrenadeType grenadeType;

    public BotTrait trait;

    public SoldierData soldierData;

    public int maxHP;
    public Transform transform;

    public AgentInfo(Vector3 position, SoldierClass className, bool isComputer,int team = 1)
    {
        this.position = position;
        this.className = className;

        // The player keeps level 50. So does a bot in any mode or difficulty not matched below.
        int lvBot = 50;  //HARD MODE

        this.isComputer = isComputer;
        if(isComputer)
        {
            switch (GameManager.offlineMode)
            {
                case OfflineMode.NORMAL:
                    switch (ChooseMapData.Difficulty)
                    {
                        case BotLevel.EASY:
                            lvBot = 5;
                            break;
                        case BotLevel.MEDIUM:
                            lvBot = 25;
                            break;
                        case BotLevel.HARD:
                            lvBot = 50;
                            break;
                    }
                    break;

                case OfflineMode.TUTORIAL:
                    lvBot = 1;
                    break;

                case OfflineMode.MISSION:
                    lvBot = 25;
                    break;
            }
        }

        // The soldier class enum value indexes the loaded soldier data table.
        soldierData = DataLoader.soldierData[(int)className];      

        // Worked example with HP 100 and HP_ADD_LEVEL_UP 2: an EASY bot (level 5) gets 110, and a
        // HARD bot gets 200.
        maxHP = soldierData.HP + lvBot* soldierData.HP_ADD_LEVEL_UP;

        hp = maxHP;
        this.team = team;    
    }

    /// <summary>
    /// Recomputes max HP with the constructor's formula for the given level, then refills HP to it.
    /// </summary>
    public void SetLevel(int level)
    {
        maxHP = soldierData.HP + level * soldierData.HP_ADD_LEVEL_UP;
        hp = maxHP;
    }

    public void InitAgent(Transform transform)
    {
        this.transform = transform;
    }

    public void InitTrait(int id)
    {
        this.id = id;

        // Unity's float Random.Range includes both ends, so 1.0 can be drawn.
        float randomValue = Random.Range(0f, 1f);

        if (ChooseMapData.ModeName == GameModeName.DEATH_MATCH)
        {    
            // Thresholds are running sums of the class weights. For example, weights 0.4, 0.3, 0.2
            // and 0.1 give 0.4, 0.7, 0.9 and 1.0, and a roll of 0.75 selects BALANCE.
            float[] threshold = new float[4];
            threshold[0] = DataLoader.agentTraitData[(int)className].OFFENSIVE;
            threshold[1] = DataLoader.agentTraitData[(int)className].DEFENSIVE + threshold[0];
            threshold[2] = DataLoader.agentTraitData[(int)className].BALANCE + threshold[1];
            threshold[3] = DataLoader.agentTraitData[(int)className].TROLLER + threshold[2];

            int traitIndex = GetRoleIndex(threshold, randomValue);
            switch (traitIndex)
            {
                case 0:
                    trait = BotTrait.OFFENSIVE;
                    break;
                case 1:
                    trait = BotTrait.DEFENSIVE;
                    break;
                case 2:
                    trait = BotTrait.BALANCE;
                    break;
                case 3:
                    trait = BotTrait.TROLLER;
                    break;
            }
        }
        else
        {
            // Team modes use five team-role weights, built into running sums the same way.
            float[] threshold = new float[5];
            threshold[0] = DataLoader.agentTraitData[(int)className].SUPPORTER;
            threshold[1] = DataLoader.agentTraitData[(int)className].GANKER + threshold[0];
            threshold[2] = DataLoader.agentTraitData[(int)className].TANKER + threshold[1];
            threshold[3] = DataLoader.agentTraitData[(int)className].CAMPER + threshold[2];
            threshold[4] = DataLoader.agentTraitData[(int)className].TEAM_TROLLER + threshold[3];

            int traitIndex = GetRoleIndex(threshold, randomValue);
            switch (traitIndex) {
                case 0:
                    trait = BotTrait.SUPPORTER;
                    break;
                case 1:
                    trait = BotTrait.GANKER;
                    break;
                case 2:
                    trait = BotTrait.TANKER;
                    break;
                case 3:
                    trait = BotTrait.CAMPER;
                    break;
                case 4:
                    trait = BotTrait.TEAM_TROLLER;
                    break;
            }
        }

        if (isComputer)
        {
            if (GameManager.offlineMode != OfflineMode.TUTORIAL)
                this.name = NameUtils.GetRandomName();
            else
            {
                // Tutorial bots with ids 0 to 2 get fixed names. Any other id leaves the name
                // unchanged.
                switch (id)
                {
                    case 0:
                        name = "Billy the Kid";
                        break;
                    case 1:
                        name = "NoobGamer";
                        break;
                    case 2:
                        name = "Love1999";
                        break;
                }
            }
        }
    }

    public void SetGrenadeType(GrenadeType type)
    {
        grenadeType = type;
    }

    /// <summary>
    /// Returns the first index whose running sum is above the roll. If no threshold is above it,
    /// for example a roll of 1.0 against a total of 1.0, it falls back to index 0.
    /// </summary>
    public static int GetRoleIndex(float[] threshold, float randomNumber)
    {
        for (int i = 0; i < threshold.Length; i++)
        {
            if (randomNumber < threshold[i])
            {
                return i;
            }
        }
        return 0;
    }
}
