/// <summary>
/// A pickup spot of an online map as the server describes it: the index of its scene node in
/// GameController.artifactPoints and its ArtifactType.
/// </summary>
public class ArtifactPoint
{
    public int positionId;
    public int type;
}
