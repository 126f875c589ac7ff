using Newtonsoft.Json;

/// <summary>
/// A pickup dropped in zombie mode, as the server sends it; itemType is a ZombieItemType. The keys
/// are the server's field ids, as in its pick-item reply ("91" item id, "87" item type).
/// </summary>
public class ZombieItem
{
    [JsonProperty("91")]
    public int id;

    [JsonProperty("87")]
    public int itemType;

    public float posX;

    public float posY;
}
