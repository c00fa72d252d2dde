// Stand-in for Unity's PlayerPrefs; not the real library. The values are kept in a JSON file (the
// path in the environment variable PLAYERPREFS_FILE, else playerprefs.json in the working folder),
// read on first use and written on each change, so that they survive a restart as on a phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Each Set removes the key from all three typed tables first, so a key lives in one table and
    /// a Get of another type returns that type's default; HasKey checks all three.
    /// </summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store;

        private static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";

        private static Store Data => store ?? (store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store());

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Data.ints[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            Data.floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Data.strings[key] = value;
            Save();
        }

        public static int GetInt(string key)
        {
            return Data.ints.TryGetValue(key, out int value) ? value : 0;
        }

        public static float GetFloat(string key)
        {
            return Data.floats.TryGetValue(key, out float value) ? value : 0f;
        }

        public static string GetString(string key)
        {
            return Data.strings.TryGetValue(key, out string value) ? value : "";
        }

        public static bool HasKey(string key)
        {
            return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }

        /// <summary>
        /// Private in this stub, unlike Unity, where PlayerPrefs.DeleteKey is public.
        /// </summary>
        private static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        private static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }
}
