/*
 * Base for bot AI modules. It keeps the owning agent and copies that agent's graph reference at
 * construction, so the agent's graph must be set first.
 */
using UnityEngine;

public class BaseAIModule
{
    protected BaseAgent baseAgent;
    protected Graph graph;
    public BaseAIModule(BaseAgent baseAgent)
    {
        this.baseAgent = baseAgent;
        this.graph = baseAgent.graph;
    }
}
