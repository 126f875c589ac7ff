// Stand-in for the Unity engine's API: UnityEngine.Resources (TextAssets from EngineHost.DataPath/Resources/<path>.json|.txt|.bytes).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] extensions = { ".json", ".txt", ".bytes" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only a TextAsset can be loaded here, and any other requested type gives null; Unity
            // loads any kind of asset found under Resources.
            if (string.IsNullOrEmpty(path) || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            string basePath = Path.Combine(EngineHost.DataPath ?? AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            foreach (string ext in extensions)
            {
                string file = basePath + ext;
                if (!File.Exists(file)) continue;
                TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                asset.name = Path.GetFileName(path);
                return asset;
            }
            return null;
        }

        /// <summary>Nothing to unload.</summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
