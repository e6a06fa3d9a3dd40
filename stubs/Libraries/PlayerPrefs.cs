// Stand-in for PreviewLabs.PlayerPrefs (a file-backed replacement for Unity's PlayerPrefs),
// written from the game's calls. Values live in memory; Save writes them all to
// <Application.persistentDataPath>/PlayerPrefs.json, read back at first use.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        static Dictionary<string, object> values;   // bool, int, long or string; null = not read yet

        static PlayerPrefs()
        {
            // After a reset the next use reads the file again.
            UnityEngine.FrameRunner.Resetting += () => values = null;
        }

        public static bool GetBool(string key) => GetBool(key, false);
        public static bool GetBool(string key, bool defaultValue) => Values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;

        public static int GetInt(string key, int defaultValue)
        {
            if (!Values.TryGetValue(key, out var v)) return defaultValue;
            return v is int i ? i : v is long l ? (int)l : defaultValue;
        }

        public static long GetLong(string key, long defaultValue)
        {
            if (!Values.TryGetValue(key, out var v)) return defaultValue;
            return v is long l ? l : v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void SetBool(string key, bool value) => Values[key] = value;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetLong(string key, long value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? string.Empty;

        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        // File: {"key": {"int": 5}, "flag": {"bool": true}, ...}, the type kept with each value.
        public static void Save()
        {
            var root = new JObject();
            foreach (var pair in Values)
            {
                string type = pair.Value switch { bool => "bool", int => "int", long => "long", _ => "string" };
                root[pair.Key] = new JObject { [type] = JToken.FromObject(pair.Value) };
            }
            string dir = UnityEngine.Application.persistentDataPath;
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, FileName), root.ToString(Formatting.Indented));
        }

        static Dictionary<string, object> Values => values ??= load();

        static Dictionary<string, object> load()
        {
            var result = new Dictionary<string, object>();
            string path = Path.Combine(UnityEngine.Application.persistentDataPath, FileName);
            if (!File.Exists(path)) return result;
            using var reader = new JsonTextReader(new StreamReader(path)) { DateParseHandling = DateParseHandling.None };
            foreach (var pair in JObject.Load(reader))
            {
                var entry = ((JObject)pair.Value).First as JProperty;
                result[pair.Key] = entry.Name switch
                {
                    "bool" => entry.Value.Value<bool>(),
                    "int" => entry.Value.Value<int>(),
                    "long" => entry.Value.Value<long>(),
                    _ => entry.Value.Value<string>(),
                };
            }
            return result;
        }
    }
}
