using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// One player's mid-game tally, which Newtonsoft reads from the JSON keys "0" to "4". The numeric
/// keys, not the property names, decide which value fills which property.
/// </summary>
public class ZombiePlayerMiddleGameResult {
  [JsonProperty("0")]
  public int playerID { get; set; }
  [JsonProperty("1")]
  public int kill { get; set; }
  [JsonProperty("2")]
  public int support { get; set; }
  [JsonProperty("3")]
  public int protect { get; set; }
  [JsonProperty("4")]
  public int score { get; set; }
}
