using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class AIManager : MonoBehaviour {

    public Graph graph;
    public AgentInfo mainPlayerInfo;
    /// <summary>
    /// Một mảng Bot cho trò chơi 
    /// </summary>
    public BaseAgent[] computerPlayer;
    [HideInInspector]
    public OfflineModeController offlineModeController;

    private void Awake()
    {
        // Pathfinding is set up in Awake so the graph exists before InitAI hands it to the bots.
        AStarPathfinding.Init(graph);
    }

    /// <summary>
    /// Khởi tạo các module cho các bot
    /// </summary>
    public void InitAI(AgentInfo player,Transform playerTransform,BaseAgent[] computer,OfflineModeController offlineController)
    {
        offlineModeController = offlineController;
        //Khởi tạo Agent Info cho Player
        mainPlayerInfo = player;
        mainPlayerInfo.InitAgent(playerTransform);
        // The player gets id 1000. Ally and enemy lookups compare ids, so bot ids must differ from
        // it.
        mainPlayerInfo.InitTrait(1000);
        //Khởi tạo Agent Info cho cac Bot
        computerPlayer = computer;
        if (computerPlayer != null)
        {
            // Every bot gets its transform in this first pass, before any ally or enemy list is
            // built in the second.
            for (int i = 0; i < computerPlayer.Length; i++)
            {
                computerPlayer[i].Init(i, AStarPathfinding.graph, this);
                computerPlayer[i].agentInfo.InitAgent(computerPlayer[i].gameObject.transform);
            }
            for (int i = 0; i < computerPlayer.Length; i++)
            {
                List<AgentInfo> setAllies = GetAlliesList(computerPlayer[i].agentInfo);
                List<AgentInfo> setEnemies = GetEnemiesList(computerPlayer[i].agentInfo);
                computerPlayer[i].behaviourModule.Init(setAllies, setEnemies);
            }
        }
    }

    /// <summary>
    /// Trả về một list các bot trong cùng team với bot đang gọi tới nó
    /// </summary>
    /// <param name="computer"></param>
    /// <returns></returns>
    public List<AgentInfo> GetAlliesList(AgentInfo computer)
    {
        List<AgentInfo> result = new List<AgentInfo>();
        // In death match the ally list is always empty.
        if (ChooseMapData.ModeName != GameModeName.DEATH_MATCH)
        {
            if(computer.team == mainPlayerInfo.team)
            {
                result.Add(mainPlayerInfo);
            }
            for (int i = 0; i < computerPlayer.Length; i++)
            {
                // The caller is excluded by id, not by reference.
                if (computer.id != computerPlayer[i].agentInfo.id && computer.team == computerPlayer[i].agentInfo.team)
                {
                    result.Add(computerPlayer[i].agentInfo);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Trả về một list các bot đối đầu với bot đang goi tới nó
    /// </summary>
    /// <param name="computer"></param>
    /// <returns></returns>
    public List<AgentInfo> GetEnemiesList(AgentInfo computer)
    {
        List<AgentInfo> result = new List<AgentInfo>();
        // In death match everyone else is an enemy, including the player.
        if (ChooseMapData.ModeName == GameModeName.DEATH_MATCH)
        {
            result.Add(mainPlayerInfo);
            for (int i = 0; i < computerPlayer.Length; i++)
            {
                if (computer.id != computerPlayer[i].agentInfo.id)
                {
                    result.Add(computerPlayer[i].agentInfo);
                }
            }
        }
        else
        {
            if (computer.team != mainPlayerInfo.team)
            {
                result.Add(mainPlayerInfo);
            }
            for (int i = 0; i < computerPlayer.Length; i++)
            {
                if (computer.id != computerPlayer[i].agentInfo.id && computer.team != computerPlayer[i].agentInfo.team)
                {
                    result.Add(computerPlayer[i].agentInfo);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Phá hủy các bot sau khi TrainingMatchController được xóa đi 
    /// </summary>
    public void AutoDestroy()
    {
        Destroy(gameObject);
    }
}
