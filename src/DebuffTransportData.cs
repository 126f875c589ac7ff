/*
 * Wire form of one debuff entry, serialized by Json.NET under the keys "0" to "3".
 */
using Newtonsoft.Json;
using UnityEngine;

public class DebuffTransportData
{
    [JsonProperty("0")]
    public int type;

    [JsonProperty("1")]
    public float time;

    [JsonProperty("2")]
    public float data;

    [JsonProperty("3")]
    public int dealer;
}
