// Stand-in for the Unity engine's API: UnityEngine.PlayerPrefs (a JSON file under Application.persistentDataPath).
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // key -> [kind, value]; the game keeps only strings (kind "string")
        static Dictionary<string, string[]> prefs;
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true };

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string[]> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    string file = FilePath;
                    prefs = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)) ?? new Dictionary<string, string[]>()
                        : new Dictionary<string, string[]>();
                }
                return prefs;
            }
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = new[] { "string", value ?? string.Empty };
            // Each call writes the whole file at once in this stub; Unity keeps the change in
            // memory until Save is called or the application quits.
            Save();
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue)
        {
            string[] entry;
            return Prefs.TryGetValue(key, out entry) && entry[0] == "string" ? entry[1] : defaultValue;
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, options));
        }

        /// <summary>Drops the cache so the next use reads the file again.</summary>
        internal static void Reload() { prefs = null; }
    }
}
