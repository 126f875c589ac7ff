// Stand-in for the Unity engine's API: UnityEngine.PlayerPrefs (a JSON file under Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // key -> [kind ("int", "float", "string"), value]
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

        static void Set(string key, string kind, string value)
        {
            Prefs[key] = new[] { kind, value };
            Save();
        }

        static string Get(string key, string kind)
        {
            string[] entry;
            return Prefs.TryGetValue(key, out entry) && entry[0] == kind ? entry[1] : null;
        }

        public static void SetString(string key, string value) { Set(key, "string", value ?? string.Empty); }
        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "int");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, "float");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Prefs.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, options));
        }

        /// <summary>Drops the cache so the next use reads the file again.</summary>
        internal static void Reload() { prefs = null; }
    }
}
