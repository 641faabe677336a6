// Stand-in for Unity's PlayerPrefs: typed values in memory, written through to a JSON file when EngineLoop.PrefsFile is set.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string file;

        internal static void Open(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path) || File.ReadAllText(path).Trim().Length == 0) return;   // a blank file holds no prefs
            foreach (var p in JObject.Parse(File.ReadAllText(path)).Properties())
                values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)(int)p.Value : (float)p.Value;
        }

        /// <summary>
        /// Each Set rewrites the whole file at once whenever a file path is set, whereas Unity
        /// keeps changes in memory until Save is called or the application quits.
        /// </summary>
        static void Put(string key, object value) { values[key] = value; Save(); }
        static T Get<T>(string key, T fallback) => values.TryGetValue(key, out var v) && v is T t ? t : fallback;

        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetFloat(string key, float value) => Put(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() { values.Clear(); Save(); }

        public static void Save()
        {
            if (file == null) return;
            var jo = new JObject();
            foreach (var kv in values)
                jo[kv.Key] = kv.Value is float f ? new JValue((double)f) : JToken.FromObject(kv.Value);
            File.WriteAllText(file, jo.ToString(Formatting.Indented));
        }
    }
}
