// Stand-in for the Unity engine's API: UnityEngine.SceneManagement (a loaded scene holds only what the host puts in it).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        readonly string sceneName;
        readonly int index;

        internal Scene(string name, int buildIndex) { sceneName = name; index = buildIndex; }

        public string name { get { return sceneName; } }

        /// <summary>Given in the order the names are first loaded, from 0; -1 for the unnamed start scene.</summary>
        public int buildIndex { get { return index; } }
    }

    public static class SceneManager
    {
        static readonly List<string> sceneNames = new List<string>();
        internal static Scene activeScene = new Scene(string.Empty, -1);

        /// <summary>Raised after a load, once the old objects are gone.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return activeScene; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { Request(sceneName, mode); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Request(NameOf(sceneBuildIndex), mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Request(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Request(NameOf(sceneBuildIndex), LoadSceneMode.Single); }

        static string NameOf(int index)
        {
            if (index < 0 || index >= sceneNames.Count)
                throw new ArgumentException("Scene with build index " + index + " couldn't be loaded: no scene of that index has been loaded by name yet.");
            return sceneNames[index];
        }

        static AsyncOperation Request(string name, LoadSceneMode mode)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Scene name is empty");
            AsyncOperation op = new AsyncOperation();
            Engine.sceneRequests.Add(new Engine.SceneRequest { name = name, mode = mode, operation = op });
            return op;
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

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Action<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler == null) return;
            foreach (Action<Scene, LoadSceneMode> h in handler.GetInvocationList())
            {
                try { h(scene, mode); }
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
