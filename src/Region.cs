/// <summary>
/// A region the player can play in, set in the region chooser's inspector: its name and the
/// address of the proxy that names a game server in it.
/// </summary>
[System.Serializable]
public class Region
{
    public string name;
    public string proxyURL;
}
