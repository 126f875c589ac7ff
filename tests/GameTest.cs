using System;
using System.IO;
using BestHTTP.SignalR;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a clean engine world and a fresh persistent data folder for each test.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineHost.Reset();
        EngineHost.DataPath = AppContext.BaseDirectory;
        EngineHost.PersistentDataPath = dataFolder;
    }

    /// <summary>
    /// Adds a component to a new object the way a scene holds it: its inspector fields are set before Awake runs.
    /// </summary>
    protected static T InScene<T>(Action<T> inspector = null, string name = null) where T : MonoBehaviour
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        inspector?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// The game manager of a logged-in session (password and salt set as in its inspector), linked to the in-process
    /// game server; returns that server with no call recorded yet.
    /// </summary>
    protected static GameServerStandIn ConnectToServer()
    {
        GameManager gm = InScene<GameManager>(g => { g.password = "pw"; g.saltKey = "salt"; });
        gm.signalR = new SignalRConnector();
        gm.signalR.Connect("http://127.0.0.1:9/", "token", AccountType.GUEST);
        Assert.True(EngineHost.RunUntil(() => gm.signalR.isConnected, 5));
        gm.signalR.connection.Server.ClearCalls();
        return gm.signalR.connection.Server;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(dataFolder))
        {
            Directory.Delete(dataFolder, true);
        }
    }
}
