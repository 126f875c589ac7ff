/// <summary>
/// Physics layer masks the scripts query with: the project's layer 8 holds the soldiers' body
/// colliders and layer 9 the map's walls and floors.
/// </summary>
public class TagList
{
    public static readonly int forOverlapLayer = 1 << 8;
    public static readonly int mapLayer = 1 << 9;
}
