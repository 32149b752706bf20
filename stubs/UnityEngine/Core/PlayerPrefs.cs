// Stand-in for Unity's PlayerPrefs: an int/float/string store kept in <persistentDataPath>/PlayerPrefs.json on Save, read back from there on first use.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Store
        {
            get
            {
                if (loadedFrom != Application.persistentDataPath)
                {
                    loadedFrom = Application.persistentDataPath;
                    if (File.Exists(FilePath))
                        foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                            values[kv.Key] = kv.Value[0] == "int" ? int.Parse(kv.Value[1], CultureInfo.InvariantCulture)
                                : kv.Value[0] == "float" ? float.Parse(kv.Value[1], CultureInfo.InvariantCulture) : (object)kv.Value[1];
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) => Store[key] = value;
        public static void SetFloat(string key, float value) => Store[key] = value;
        public static void SetString(string key, string value) => Store[key] = value ?? "";
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Store.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Store.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Store.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Store.ContainsKey(key);
        public static void DeleteKey(string key) => Store.Remove(key);

        /// <summary>
        /// Values reach the file only when Save is called, whereas Unity also writes them on its
        /// own when the application quits.
        /// </summary>
        public static void Save()
        {
            var data = new Dictionary<string, string[]>();
            foreach (var kv in Store)
                data[kv.Key] = kv.Value is int i ? new[] { "int", i.ToString(CultureInfo.InvariantCulture) }
                    : kv.Value is float f ? new[] { "float", f.ToString("R", CultureInfo.InvariantCulture) } : new[] { "string", (string)kv.Value };
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
        }

        internal static void ResetMemory() { values.Clear(); loadedFrom = null; }
    }
}
