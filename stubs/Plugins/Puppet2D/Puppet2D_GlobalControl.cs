// Stand-in for the Puppet2D plug-in (2D character rig): the rig's global control, holding its settings.
using UnityEngine;

public class Puppet2D_GlobalControl : MonoBehaviour
{
    /// <summary>Whether the rig faces the other way.</summary>
    public bool flip;
}
