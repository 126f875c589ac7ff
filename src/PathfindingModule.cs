using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks a bot along the graph: CalculatePath finds the path from the node nearest to the bot,
/// AutoMove steers toward each node in turn, jumping to higher ones. At the end of the path, or
/// when the bot stays stuck, the bot goes back to WAITING so that a new destination is chosen.
/// </summary>
public class PathfindingModule : BaseAIModule
{
    /// <summary>
    /// A node counts as reached within this horizontal distance and REACH_HEIGHT vertically.
    /// </summary>
    private const float REACH_DISTANCE = 0.4f;
    private const float REACH_HEIGHT = 1.2f;
    /// <summary>
    /// A node higher than this above the bot is jumped to.
    /// </summary>
    private const float JUMP_HEIGHT = 0.6f;
    /// <summary>
    /// Without getting closer to the node for this long the bot jumps; for twice as long it gives
    /// the path up.
    /// </summary>
    private const float STUCK_TIME = 1.5f;

    private List<Node> path;
    private int pathIndex;
    private float stuckTime;
    private float closestDistance;

    public PathfindingModule(BaseAgent baseAgent) : base(baseAgent)
    {
    }

    /// <summary>
    /// False, and no path kept, when there is no graph, no destination or no way to it.
    /// </summary>
    public bool CalculatePath(Node destination)
    {
        path = null;
        if (graph == null || destination == null)
        {
            return false;
        }
        Node start = graph.GetNearestNode(baseAgent.transform.position);
        List<Node> newPath = AStarPathfinding.FindPath(start, destination);
        if (newPath == null)
        {
            return false;
        }
        path = newPath;
        pathIndex = 0;
        ResetStuck();
        return true;
    }

    public void StartMoving()
    {
        baseAgent.behaviourModule.ChangePhase(BehaviourPhase.EXECUTE_BEHAVIOUR);
    }

    public void AutoMove()
    {
        if (path == null || pathIndex >= path.Count)
        {
            FinishPath();
            return;
        }

        Vector2 direction = path[pathIndex].position - baseAgent.transform.position;
        if (Mathf.Abs(direction.x) <= REACH_DISTANCE && Mathf.Abs(direction.y) <= REACH_HEIGHT)
        {
            pathIndex++;
            ResetStuck();
            if (pathIndex >= path.Count)
            {
                FinishPath();
            }
            return;
        }

        // MoveByDirection leaves the last input on for a node straight above or below, so the bot
        // is stopped here instead.
        if (Mathf.Abs(direction.x) <= 0.1f)
        {
            baseAgent.Move(0f);
        }
        else
        {
            baseAgent.MoveByDirection(direction);
        }

        if (direction.y > JUMP_HEIGHT && baseAgent.IsGrounded())
        {
            baseAgent.Jump();
        }

        float distance = direction.magnitude;
        if (distance < closestDistance - 0.05f)
        {
            closestDistance = distance;
            stuckTime = 0f;
        }
        else
        {
            stuckTime += Time.deltaTime;
            if (stuckTime >= 2f * STUCK_TIME)
            {
                FinishPath();
            }
            else if (stuckTime >= STUCK_TIME && baseAgent.IsGrounded())
            {
                baseAgent.Jump();
            }
        }
    }

    private void FinishPath()
    {
        path = null;
        baseAgent.Move(0f);
        baseAgent.behaviourModule.ChangePhase(BehaviourPhase.WAITING);
    }

    private void ResetStuck()
    {
        stuckTime = 0f;
        closestDistance = float.MaxValue;
    }
}
