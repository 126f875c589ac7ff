using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bot's decisions: how long it waits and prepares between moves, where it goes next (by its
/// trait) and whom it shoots on the way. Allies and enemies are given by Init.
/// </summary>
public class BehaviourModule : BaseAIModule
{
    /// <summary>
    /// A grenade is thrown only at an enemy this close, at most once per GRENADE_COOLDOWN.
    /// </summary>
    private const float GRENADE_RANGE = 6f;
    private const float GRENADE_COOLDOWN = 8f;
    /// <summary>
    /// Aim goes to the chest rather than the feet.
    /// </summary>
    private static readonly Vector3 aimOffset = new Vector3(0f, 0.8f, 0f);

    private List<AgentInfo> allies = new List<AgentInfo>();
    private List<AgentInfo> enemies = new List<AgentInfo>();
    private float phaseTime;
    private float grenadeTime;

    public BehaviourModule(BaseAgent baseAgent) : base(baseAgent)
    {
    }

    /// <summary>
    /// The lists are kept, not copied, so agents added to them later are seen.
    /// </summary>
    public void Init(List<AgentInfo> allies, List<AgentInfo> enemies)
    {
        this.allies = allies;
        this.enemies = enemies;
    }

    public void ChangePhase(BehaviourPhase phase)
    {
        baseAgent.BehaviourPhase = phase;
        phaseTime = 0f;
    }

    public void UpdateWait(float deltaTime)
    {
        phaseTime += deltaTime;
        if (phaseTime >= GetWaitTime())
        {
            ChangePhase(BehaviourPhase.PREPARE_CALCULATE);
        }
    }

    /// <summary>
    /// The preparing time is the bot's reaction time, shorter at a higher difficulty.
    /// </summary>
    public void UpdatePrepareCalculate(float deltaTime)
    {
        phaseTime += deltaTime;
        if (phaseTime >= GetReactionTime())
        {
            ChangePhase(BehaviourPhase.CALCULATING);
        }
    }

    /// <summary>
    /// Attackers go for an enemy, supporters stay by an ally, campers hold a spot near where they
    /// are and trolls wander. Null when the graph has no node.
    /// </summary>
    public Node SelectDestination()
    {
        if (graph == null)
        {
            return null;
        }

        AgentInfo target = null;
        switch (baseAgent.agentInfo.trait)
        {
            case BotTrait.OFFENSIVE:
            case BotTrait.BALANCE:
            case BotTrait.TANKER:
                target = GetNearest(enemies);
                break;
            case BotTrait.GANKER:
                target = GetWeakest(enemies);
                break;
            case BotTrait.DEFENSIVE:
            case BotTrait.SUPPORTER:
                target = GetNearest(allies);
                if (target == null)
                {
                    target = GetNearest(enemies);
                }
                break;
            case BotTrait.CAMPER:
                return GetNodeNear(baseAgent.transform.position, 4f);
            case BotTrait.TROLLER:
            case BotTrait.TEAM_TROLLER:
                return graph.GetRandomNode();
        }

        if (target == null)
        {
            return graph.GetRandomNode();
        }
        return graph.GetNearestNode(target.transform.position);
    }

    /// <summary>
    /// Shoots the nearest living enemy in weapon range and in sight, and now and then throws a
    /// grenade at a close one; with no such enemy the bot stops shooting.
    /// </summary>
    public void ChooseBehaviour()
    {
        grenadeTime += Time.deltaTime;

        Vector3 origin = baseAgent.transform.position + aimOffset;
        AgentInfo enemy = GetTargetInSight(origin, baseAgent.GetWeaponRange());
        if (enemy == null)
        {
            baseAgent.EndShoot();
            return;
        }

        Vector3 direction = (enemy.transform.position + aimOffset - origin);
        float distance = direction.magnitude;
        direction.Normalize();

        if (distance <= GRENADE_RANGE && grenadeTime >= GRENADE_COOLDOWN
            && baseAgent.agentInfo.grenadeType != GrenadeType.NOTHING && baseAgent.agentInfo.grenadeType != GrenadeType.NONE)
        {
            grenadeTime = 0f;
            baseAgent.ThrowNade(direction.x, direction.y + 0.5f);
            return;
        }

        baseAgent.Shoot(direction.x, direction.y);
    }

    private float GetWaitTime()
    {
        return baseAgent.agentInfo.trait == BotTrait.CAMPER ? 3f : 0.5f;
    }

    private float GetReactionTime()
    {
        switch (ChooseMapData.Difficulty)
        {
            case BotLevel.TUTORIAL:
                return 1.5f;
            case BotLevel.EASY:
                return 1f;
            case BotLevel.MEDIUM:
                return 0.6f;
            default:
                return 0.3f;
        }
    }

    private AgentInfo GetTargetInSight(Vector3 origin, float range)
    {
        AgentInfo result = null;
        float nearest = range;
        for (int i = 0; i < enemies.Count; i++)
        {
            if (!IsAlive(enemies[i]))
            {
                continue;
            }
            Vector3 target = enemies[i].transform.position + aimOffset;
            float distance = Vector3.Distance(origin, target);
            if (distance <= nearest && !Physics2D.Linecast(origin, target, TagList.mapLayer))
            {
                nearest = distance;
                result = enemies[i];
            }
        }
        return result;
    }

    private AgentInfo GetNearest(List<AgentInfo> agents)
    {
        AgentInfo result = null;
        float nearest = float.MaxValue;
        for (int i = 0; i < agents.Count; i++)
        {
            if (!IsAlive(agents[i]))
            {
                continue;
            }
            float distance = (agents[i].transform.position - baseAgent.transform.position).sqrMagnitude;
            if (distance < nearest)
            {
                nearest = distance;
                result = agents[i];
            }
        }
        return result;
    }

    private AgentInfo GetWeakest(List<AgentInfo> agents)
    {
        AgentInfo result = null;
        for (int i = 0; i < agents.Count; i++)
        {
            if (IsAlive(agents[i]) && (result == null || agents[i].hp < result.hp))
            {
                result = agents[i];
            }
        }
        return result;
    }

    private Node GetNodeNear(Vector3 position, float radius)
    {
        List<Node> nodes = new List<Node>();
        for (int i = 0; i < graph.nodeList.Count; i++)
        {
            if (graph.nodeList[i] != null && Vector3.Distance(graph.nodeList[i].position, position) <= radius)
            {
                nodes.Add(graph.nodeList[i]);
            }
        }
        if (nodes.Count == 0)
        {
            return graph.GetNearestNode(position);
        }
        return nodes[Random.Range(0, nodes.Count)];
    }

    /// <summary>
    /// An agent counts while it has hp, its object is in play and, for a bot or a hero, it is not
    /// dead.
    /// </summary>
    private bool IsAlive(AgentInfo agent)
    {
        if (agent == null || agent.transform == null || !agent.transform.gameObject.activeInHierarchy || agent.hp <= 0)
        {
            return false;
        }
        BaseAgent bot = agent.transform.GetComponent<BaseAgent>();
        if (bot != null)
        {
            return !bot.IsDead();
        }
        HeroController hero = agent.transform.GetComponent<HeroController>();
        return hero == null || !hero.isDead;
    }
}
