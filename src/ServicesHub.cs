/*
 * Measures round-trip latency to the server with a ping and pong on method "P", and fetches
 * leaderboard ranges. CheckPing is polled and sends a ping every 3 seconds while no reply is
 * pending. Pong turns each reply into a latency sample, a rolling average over the last 20 samples
 * and a warning level, which ShouldKick and GetNetworkStatus read. GetRank requests a range for
 * one rank type, and GetRankCallback stores the result in rankInfo before raising GET_RANK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;
using UnityEngine;

public class ServicesHub : Hub {

    #region PING_DATA

    private const int SAMPLE_RATE = 20;
    private const float CHECK_PING_RATE = 3f;
    private const float WARNING_PING_TIME = 1000;
    /// <summary>
    /// Serves both as the warning-level ceiling for ShouldKick and, in CheckPing, as the number of
    /// seconds to wait for a pong.
    /// </summary>
    private const float MAXIMUM_WARNING_LEVEL = 15;

    public long latency;
    public long averageLatency;
    private Queue<long> latencySample;

    /// <summary>
    /// lastSendPing is in milliseconds from TimeUtils, while lastCheckPing is in seconds of Unity's
    /// realtimeSinceStartup.
    /// </summary>
    private long lastSendPing;
    private float lastCheckPing;
    private int pingWarningLevel;
    private PingState pingState;

    /// <summary>
    /// Holds one dictionary per rank type, keyed by the ints the server sends; each successful
    /// reply for a type replaces the previous dictionary.
    /// </summary>
    public Dictionary<RankType, Dictionary<int, RankData>> rankInfo;

    #endregion

    #region Initialize
    public ServicesHub(string name) : base(name)
    {
        On("P", Pong);
        On("GetRankCallback", GetRankCallback);
        latencySample = new Queue<long>(SAMPLE_RATE);
        rankInfo = new Dictionary<RankType, Dictionary<int, RankData>>();
    }

    public void CheckPing()
    {
        switch (this.pingState)
        {
            case PingState.READY:
                if (Time.realtimeSinceStartup - lastCheckPing > CHECK_PING_RATE)
                {
                    lastCheckPing = Time.realtimeSinceStartup;
                    Ping();
                }
                break;
            case PingState.WAITING:
                // With no pong within 15 seconds of the last ping, the state returns to READY so a
                // later call can ping again; the lost ping adds no sample.
                if (Time.realtimeSinceStartup - lastCheckPing > MAXIMUM_WARNING_LEVEL)
                {
                    pingState = PingState.READY;
                }
                break;
        }
    }

    public bool ShouldKick()
    {
        // Returns true only once the level passes 15, for example after 16 pongs in a row whose
        // average is above 1000 ms, starting from 0.
        return pingWarningLevel > MAXIMUM_WARNING_LEVEL;
    }

    public NetworkStatus GetNetworkStatus()
    {
        NetworkStatus result = NetworkStatus.NORMAL;

        // For example, an average of 75 ms gives NORMAL; after Reset the average is 0, so the
        // result is GOOD until samples arrive.
        if (averageLatency < 50)
            result = NetworkStatus.GOOD;
        else if (averageLatency < 100)
            result = NetworkStatus.NORMAL;
        else
            result = NetworkStatus.POOR;

        return result;
    }

    public void Reset()
    {
        this.latency = 0;
        this.averageLatency = 0;
        this.latencySample.Clear();
        this.lastSendPing = 0;
        // With this at 0, the next CheckPing sends a ping as soon as more than 3 seconds have
        // passed since startup.
        this.lastCheckPing = 0;
        this.pingWarningLevel = 0;
        this.pingState = PingState.READY;
    }

    public void Ping()
    {
        pingState = PingState.WAITING;
        lastSendPing = TimeUtils.GetCurrentTimeInMilisecond();
        Call("P");
    }

    public void GetRank(RankType rankType, int startIndex, int endIndex)
    {
        Call("GetRank", (int)rankType, startIndex, endIndex);
    }

    #endregion

    #region Callback

    void Pong(Hub hub, MethodCallMessage msg)
    {
        this.latency = TimeUtils.GetCurrentTimeInMilisecond() - lastSendPing;
        pingState = PingState.READY;

        this.latencySample.Enqueue(this.latency);
        if (this.latencySample.Count > SAMPLE_RATE)
        {
            int extraQueue = this.latencySample.Count - SAMPLE_RATE;
            for (int i = 0; i < extraQueue; ++i)
            {
                this.latencySample.Dequeue();
            }
        }

        long sumLatency = 0;
        foreach (long item in latencySample)
        {
            sumLatency += item;
        }

        // Count is at least 1 because a sample was just added, and integer division truncates, so
        // samples of 40 and 45 average to 42.
        averageLatency = sumLatency / latencySample.Count;

        // Each pong moves the level by one step, up while the average exceeds 1000 ms and
        // otherwise down, never below 0.
        if(averageLatency > WARNING_PING_TIME)
        {
            pingWarningLevel++;
        }
        else if(pingWarningLevel > 0)
        {
            pingWarningLevel--;
        }
    }

    void GetRankCallback(Hub hub, MethodCallMessage msg)
    {
        try
        {
            var _callback = JsonConvert.DeserializeObject<Dictionary<string, string>>(msg.Arguments[0].ToString());
            if (((int)ServiceResponse.convertToCode(_callback["0"]) == 0)
                && _callback.ContainsKey("92") && _callback.ContainsKey("95"))
            {
                // Key "95" names which rank type the reply belongs to, and key "92" holds the
                // entries as a nested JSON string.
                RankType rankType = (RankType)(int.Parse(_callback["95"]));
                this.rankInfo[rankType] = JsonConvert.DeserializeObject<Dictionary<int, RankData>>(_callback["92"]);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        // Raised with the raw argument even when parsing fails or the code is not 0.
        EventManager.Instance.Invoke(ActionType.GET_RANK, msg.Arguments[0].ToString());
    }

    #endregion
}
