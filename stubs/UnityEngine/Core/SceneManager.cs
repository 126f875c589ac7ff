// Stand-in for the Unity engine's API: UnityEngine.SceneManagement (a loaded scene holds only what the host puts in it).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        readonly string sceneName;

        /// <summary>The build index (sent with OnLevelWasLoaded): given in the order the names are first loaded, from 0; -1 for the unnamed start scene.</summary>
        internal readonly int index;

        internal Scene(string name, int buildIndex) { sceneName = name; index = buildIndex; }

        public string name { get { return sceneName; } }
    }

    public static class SceneManager
    {
        static readonly List<string> sceneNames = new List<string>();
        internal static Scene activeScene = new Scene(string.Empty, -1);

        /// <summary>Raised after a load, once the old objects are gone.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return activeScene; }

        public static void LoadScene(string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName)) throw new ArgumentException("Scene name is empty");
            Engine.sceneRequests.Add(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        internal static Scene Register(string name)
        {
            int index = sceneNames.IndexOf(name);
            if (index < 0)
            {
                sceneNames.Add(name);
                index = sceneNames.Count - 1;
            }
            return new Scene(name, index);
        }

        internal static void RaiseSceneLoaded(Scene scene)
        {
            Action<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler == null) return;
            foreach (Action<Scene, LoadSceneMode> h in handler.GetInvocationList())
            {
                try { h(scene, LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Reset()
        {
            sceneNames.Clear();
            activeScene = new Scene(string.Empty, -1);
            sceneLoaded = null;
        }
    }
}
