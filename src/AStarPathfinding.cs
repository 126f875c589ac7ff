using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A* search on the map's graph (AIManager.Awake hands it over with Init). A link costs the
/// distance between its two nodes and the straight distance to the goal is the estimate, so the
/// path found is the shortest one along the links.
/// </summary>
public static class AStarPathfinding
{
    public static Graph graph;

    public static void Init(Graph mapGraph)
    {
        graph = mapGraph;
    }

    /// <summary>
    /// The nodes from start to goal, both included; null when goal cannot be reached from start.
    /// </summary>
    public static List<Node> FindPath(Node start, Node goal)
    {
        if (start == null || goal == null)
        {
            return null;
        }

        Dictionary<Node, float> costSoFar = new Dictionary<Node, float>();
        Dictionary<Node, Node> cameFrom = new Dictionary<Node, Node>();
        HashSet<Node> closed = new HashSet<Node>();
        PriorityQueue<Node, float> open = new PriorityQueue<Node, float>();

        costSoFar[start] = 0f;
        open.Enqueue(start, Vector3.Distance(start.position, goal.position));

        while (open.Count > 0)
        {
            Node current = open.Dequeue();
            if (current == goal)
            {
                return BuildPath(cameFrom, start, goal);
            }
            // A node can sit in the queue more than once; only its cheapest entry is expanded.
            if (!closed.Add(current))
            {
                continue;
            }

            for (int i = 0; i < current.neighbours.Count; i++)
            {
                Node next = current.neighbours[i];
                if (next == null || closed.Contains(next))
                {
                    continue;
                }
                float cost = costSoFar[current] + Vector3.Distance(current.position, next.position);
                float knownCost;
                if (!costSoFar.TryGetValue(next, out knownCost) || cost < knownCost)
                {
                    costSoFar[next] = cost;
                    cameFrom[next] = current;
                    open.Enqueue(next, cost + Vector3.Distance(next.position, goal.position));
                }
            }
        }
        return null;
    }

    private static List<Node> BuildPath(Dictionary<Node, Node> cameFrom, Node start, Node goal)
    {
        List<Node> path = new List<Node>();
        Node node = goal;
        path.Add(node);
        while (node != start)
        {
            node = cameFrom[node];
            path.Add(node);
        }
        path.Reverse();
        return path;
    }
}
