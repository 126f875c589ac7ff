using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of scene nodes: the bots' and zombies' path graph, or a list of spawn, artifact or flag
/// points. nodeList is set in the inspector; left empty, it is filled with the child nodes.
/// </summary>
public class Graph : MonoBehaviour
{
    public List<Node> nodeList = new List<Node>();

    void Awake()
    {
        if (nodeList.Count == 0)
        {
            nodeList.AddRange(GetComponentsInChildren<Node>());
        }
    }

    public Node GetNode(int index)
    {
        return nodeList[index];
    }

    /// <summary>
    /// Null when the graph has no node.
    /// </summary>
    public Node GetNearestNode(Vector3 position)
    {
        Node nearest = null;
        float nearestSqrDistance = float.MaxValue;
        for (int i = 0; i < nodeList.Count; i++)
        {
            if (nodeList[i] == null)
            {
                continue;
            }
            float sqrDistance = (nodeList[i].position - position).sqrMagnitude;
            if (sqrDistance < nearestSqrDistance)
            {
                nearestSqrDistance = sqrDistance;
                nearest = nodeList[i];
            }
        }
        return nearest;
    }

    /// <summary>
    /// Null when the graph has no node.
    /// </summary>
    public Node GetRandomNode()
    {
        if (nodeList.Count == 0)
        {
            return null;
        }
        return nodeList[Random.Range(0, nodeList.Count)];
    }
}
