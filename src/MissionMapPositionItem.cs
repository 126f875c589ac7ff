/// <summary>
/// Where a mission's map picture sits on the mission screen: anchored position and scale.
/// </summary>
[System.Serializable]
public class MissionMapPositionItem
{
    public float x;
    public float y;
    public float w;
    public float h;
}
