// Stand-in for Unity's PlayerPrefs: int and string values by key, written to playerprefs.json in
// Application.persistentDataPath on every change so they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true };
        static Store store;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        // The values of the current data folder, read from its file (if there is one) on first use.
        static Store Data
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
                }
                return store;
            }
        }

        /// <summary>
        /// Forgets the values in memory: the next call reads the file of the current data folder.
        /// </summary>
        internal static void Reload()
        {
            store = null;
        }

        static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options));
        }

        public static bool HasKey(string key)
        {
            Store s = Data;
            return s.ints.ContainsKey(key) || s.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            DeleteOther(key);
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        // A key holds one value: setting it as one type drops a value of another type.
        public static void SetInt(string key, int value)
        {
            DeleteOther(key);
            Data.ints[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            DeleteOther(key);
            Data.strings[key] = value;
            Save();
        }

        static void DeleteOther(string key)
        {
            Store s = Data;
            s.ints.Remove(key);
            s.strings.Remove(key);
        }
    }
}
