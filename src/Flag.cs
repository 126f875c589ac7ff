/*
 * Holds the server's state for one capture flag, deserialized from JSON keys "1" to "5". FlagZone
 * treats its two times as milliseconds. The copy constructor copies all five fields.
 */
using UnityEngine;
using Newtonsoft.Json;

public class Flag
{
    [JsonProperty("1")]
    public int id;

    [JsonProperty("2")]
    public int state;

    [JsonProperty("3")]
    public int capturedTeam;

    [JsonProperty("4")]
    public int moveUpTime;

    [JsonProperty("5")]
    public int moveDownTime;

    public Flag()
    {

    }

    public Flag(Flag other)
    {
        this.id = other.id;
        this.state = other.state;
        this.capturedTeam = other.capturedTeam;
        this.moveUpTime = other.moveUpTime;
        this.moveDownTime = other.moveDownTime;
    }
}
