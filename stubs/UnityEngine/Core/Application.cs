// Stand-in for the Unity engine's API: UnityEngine.Application (quit request, settings kept as given, paths).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool quitRequested;
        internal static string lastOpenedURL;

        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>A writable folder (created when asked for): EngineHost.PersistentDataPath.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = EngineHost.PersistentDataPath;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Asks the host to stop; OnApplicationQuit is sent at the end of the frame.</summary>
        public static void Quit() { quitRequested = true; }

        /// <summary>Opens nothing; the URL is kept in EngineHost.LastOpenedURL.</summary>
        public static void OpenURL(string url) { lastOpenedURL = url; }

        internal static void Reset()
        {
            quitRequested = false;
            lastOpenedURL = null;
            targetFrameRate = -1;
            runInBackground = false;
        }
    }
}
