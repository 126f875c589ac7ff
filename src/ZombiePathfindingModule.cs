using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks a zombie along the graph: CalculatePath finds the path from the node nearest to the
/// zombie, AutoMove steers toward each node in turn and jumps to higher ones. AutoMove returns
/// false once the path is done or given up, so the caller can choose a new one.
/// </summary>
public class ZombiePathfindingModule
{
    /// <summary>
    /// A node counts as reached within this horizontal distance and REACH_HEIGHT vertically.
    /// </summary>
    private const float REACH_DISTANCE = 0.4f;
    private const float REACH_HEIGHT = 1.2f;
    private const float JUMP_HEIGHT = 0.6f;
    /// <summary>
    /// Without getting closer to the node for this long the zombie jumps; for twice as long it
    /// gives the path up.
    /// </summary>
    private const float STUCK_TIME = 1.5f;

    private ZombieAIBehaviour behaviour;
    private List<Node> path;
    private int pathIndex;
    private float stuckTime;
    private float closestDistance;

    public ZombiePathfindingModule(ZombieAIBehaviour behaviour)
    {
        this.behaviour = behaviour;
    }

    public bool HasPath
    {
        get { return path != null && pathIndex < path.Count; }
    }

    /// <summary>
    /// The last node of the path, or null with no path.
    /// </summary>
    public Node Destination
    {
        get { return path != null && path.Count > 0 ? path[path.Count - 1] : null; }
    }

    public bool CalculatePath(Node destination)
    {
        path = null;
        if (behaviour.graph == null || destination == null)
        {
            return false;
        }
        Node start = behaviour.graph.GetNearestNode(behaviour.actionController.transform.position);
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

    public bool AutoMove()
    {
        ZombieController zombie = behaviour.actionController;
        if (!HasPath)
        {
            return false;
        }

        Vector2 direction = path[pathIndex].position - zombie.transform.position;
        if (Mathf.Abs(direction.x) <= REACH_DISTANCE && Mathf.Abs(direction.y) <= REACH_HEIGHT)
        {
            pathIndex++;
            ResetStuck();
            if (!HasPath)
            {
                Stop();
                return false;
            }
            return true;
        }

        if (Mathf.Abs(direction.x) <= 0.1f)
        {
            zombie.Move(0f);
        }
        else
        {
            zombie.MoveByDirection(direction);
        }

        if (direction.y > JUMP_HEIGHT && zombie.IsGrounded())
        {
            zombie.Jump();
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
                Stop();
                return false;
            }
            if (stuckTime >= STUCK_TIME && zombie.IsGrounded())
            {
                zombie.Jump();
            }
        }
        return true;
    }

    public void Stop()
    {
        path = null;
        behaviour.actionController.Move(0f);
    }

    private void ResetStuck()
    {
        stuckTime = 0f;
        closestDistance = float.MaxValue;
    }
}
