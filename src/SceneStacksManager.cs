using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the stack of scenes the player went through, newest last. It lives across scene loads
/// and pushes every scene that is loaded; a screen that must not be returned to takes itself off
/// with RemoveScene.
/// </summary>
public class SceneStacksManager : MonoBehaviour
{
    private static SceneStacksManager instance;

    public List<string> sceneStack = new List<string>();

    public static SceneStacksManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SceneStacksManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        // Only the first manager survives scene loads; later copies destroy themselves.
        if (instance == null || instance == this)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            AddScene(SceneManager.GetActiveScene().name);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnLevelWasLoaded(int level)
    {
        if (instance == this)
        {
            AddScene(SceneManager.GetActiveScene().name);
        }
    }

    /// <summary>
    /// Pushes a scene unless it is already on top, so reloading a scene does not stack it twice.
    /// </summary>
    public void AddScene(string sceneName)
    {
        if (string.IsNullOrEmpty(sceneName))
        {
            return;
        }
        if (sceneStack.Count == 0 || sceneStack[sceneStack.Count - 1] != sceneName)
        {
            sceneStack.Add(sceneName);
        }
    }

    /// <summary>
    /// Takes the newest entry of the scene off the stack; does nothing when it is not there.
    /// </summary>
    public void RemoveScene(string sceneName)
    {
        int index = sceneStack.LastIndexOf(sceneName);
        if (index >= 0)
        {
            sceneStack.RemoveAt(index);
        }
    }
}
