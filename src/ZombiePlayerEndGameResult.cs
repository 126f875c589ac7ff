/*
 * One player's end-game result, which Newtonsoft reads from the JSON keys "0" to "3" instead of
 * the property names.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ZombiePlayerEndGameResult {
  [JsonProperty("0")]
  public int playerID { get; set; }
  [JsonProperty("1")]
  public int score { get; set; }
  [JsonProperty("2")]
  public int bonusSilver { get; set; }
  [JsonProperty("3")]
  public int bonusGold { get; set; }
}
