using Newtonsoft.Json;

/// <summary>
/// The player's match results as the server keeps them (GetGameResultData, whose reply holds them
/// under "5"). No code fixed their keys: they are chosen here, numbered from "0" as PLAYER's are.
/// </summary>
public class GAME_RESULT
{
    [JsonProperty("0")]
    public int won_rounds { get; set; }
    [JsonProperty("1")]
    public int lost_rounds { get; set; }
    [JsonProperty("2")]
    public int won_matches { get; set; }
    [JsonProperty("3")]
    public int lost_matches { get; set; }
}
