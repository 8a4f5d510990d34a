// Stand-in for the Unity engine's PlayerPrefs, kept in one file in the data folder, written on Save() and on quit.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's PlayerPrefs, this stub has no SetFloat or GetFloat, so only int and string
    /// values are kept.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        static Dictionary<string, string> strings = new Dictionary<string, string>();

        class Stored
        {
            public Dictionary<string, int> Ints { get; set; }
            public Dictionary<string, string> Strings { get; set; }
        }

        static string FilePath { get { return Path.Combine(Engine.DataFolder, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            var stored = File.Exists(FilePath) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(FilePath)) : new Stored();
            ints = stored.Ints ?? new Dictionary<string, int>();
            strings = stored.Strings ?? new Dictionary<string, string>();
        }

        public static void Save()
        {
            var stored = new Stored { Ints = ints, Strings = strings };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stored, new JsonSerializerOptions { WriteIndented = true }));
        }

        static void Forget(string key) { ints.Remove(key); strings.Remove(key); }

        public static void SetInt(string key, int value) { Forget(key); ints[key] = value; }

        public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out var v) ? v : defaultValue; }

        public static void SetString(string key, string value) { Forget(key); strings[key] = value; }

        public static string GetString(string key, string defaultValue = "") { return strings.TryGetValue(key, out var v) ? v : defaultValue; }

        public static bool HasKey(string key) { return ints.ContainsKey(key) || strings.ContainsKey(key); }

        public static void DeleteKey(string key) { Forget(key); }

        public static void DeleteAll() { ints.Clear(); strings.Clear(); }
    }
}
