using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A waypoint of a map's graph, placed in the scene. neighbours are the nodes an agent can walk,
/// jump or drop to from here; the links are one-way, so a drop from a ledge needs no way back.
/// </summary>
public class Node : MonoBehaviour
{
    public List<Node> neighbours = new List<Node>();

    public Vector3 position
    {
        get { return transform.position; }
    }
}
