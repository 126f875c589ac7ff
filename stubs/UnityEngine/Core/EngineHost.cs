// Stand-in for the Unity engine's API, host-facing entry (not Unity API): the Player and the tests run frames through it.
using System;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Folder holding Resources/ (default: the program's folder).</summary>
        public static string DataPath = AppContext.BaseDirectory;

        static string persistentDataPath;

        /// <summary>Application.persistentDataPath (PlayerPrefs live there); default DataPath/PersistentData.</summary>
        public static string PersistentDataPath
        {
            get { return persistentDataPath ?? Path.Combine(DataPath ?? AppContext.BaseDirectory, "PersistentData"); }
            set { persistentDataPath = value; }
        }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get { return Application.quitRequested; } }

        /// <summary>The last URL given to Application.OpenURL (nothing is opened).</summary>
        public static string LastOpenedURL { get { return Application.lastOpenedURL; } }

        /// <summary>
        /// Destroys every object (OnDisable/OnDestroy run), empties the queues and the sceneLoaded handlers, back to
        /// the unnamed start scene, time zero, timeScale 1, quit flag off, default screen; PlayerPrefs are read
        /// from the file again on next use.
        /// </summary>
        public static void Reset()
        {
            Engine.Reset();
            SceneManagement.SceneManager.Reset();
            Time.Reset();
            Application.Reset();
            Screen.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>
        /// One frame: posted actions, Start of new behaviours, FixedUpdate, Update, coroutines, Invoke timers,
        /// LateUpdate, WaitForEndOfFrame, pending destroys, OnApplicationQuit after a quit request, scene loads.
        /// </summary>
        public static void Frame() { Engine.Frame(); }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        /// <summary>Runs frames until done() is true (checked before the first and after each frame).</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            if (done()) return true;
            for (int i = 0; i < maxFrames; i++)
            {
                Engine.Frame();
                if (done()) return true;
            }
            return false;
        }

        /// <summary>Thread-safe: the action runs on the main thread early in the next frame.</summary>
        public static void Post(Action action) { Engine.Post(action); }
    }
}
