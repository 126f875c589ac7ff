using System;
using System.IO;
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

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(dataFolder))
        {
            Directory.Delete(dataFolder, true);
        }
    }
}
