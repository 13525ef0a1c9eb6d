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
        static string store_folder;

        static string FilePath(string folder)
        {
            return Path.Combine(folder, "playerprefs.json");
        }

        // The values of the current data folder, read from its file on first use (none without a
        // folder or a readable file).
        static Store Data
        {
            get
            {
                string folder = Application.persistentDataPath;
                if (store == null || store_folder != folder)
                {
                    store = null;
                    store_folder = folder;
                    if (!string.IsNullOrEmpty(folder) && File.Exists(FilePath(folder)))
                    {
                        try
                        {
                            store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath(folder)), options);
                        }
                        catch (JsonException)
                        {
                        }
                    }
                    store = store ?? new Store();
                    store.ints = store.ints ?? new Dictionary<string, int>();
                    store.strings = store.strings ?? new Dictionary<string, string>();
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
            store_folder = null;
        }

        static void Save()
        {
            Store s = Data;
            if (string.IsNullOrEmpty(store_folder))
            {
                return;
            }
            Directory.CreateDirectory(store_folder);
            string path = FilePath(store_folder);
            File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(s, options));
            File.Move(path + ".tmp", path, true);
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
            Data.strings[key] = value ?? "";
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
