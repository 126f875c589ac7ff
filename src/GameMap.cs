using System.Collections.Generic;

/// <summary>
/// What an online game's map holds: the flags of capture-the-flag and the artifact pick-up points,
/// keyed by their position id.
/// </summary>
public class GameMap
{
    public List<Flag> flags = new List<Flag>();
    public Dictionary<int, ArtifactPoint> artifactPoints = new Dictionary<int, ArtifactPoint>();

    public int artifactPointNum
    {
        get { return artifactPoints == null ? 0 : artifactPoints.Count; }
    }
}
