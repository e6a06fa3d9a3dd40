// Stand-in for Core.Biz.DataSerializer (a key/value store of serialised objects), written from the
// game's calls. Values live in memory as objects plus their JSON (Newtonsoft.Json); a save writes
// every value to <Application.persistentDataPath>/DataSerializer.json, read back at first use.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Biz
{
    public static class DataSerializer
    {
        const string FileName = "DataSerializer.json";

        class Entry
        {
            public string Json;    // what is saved; GetData<T> deserialises it into T
            public object Value;   // last object set or read, handed back when it is a T
            public bool HasValue;
        }

        static Dictionary<string, Entry> entries;   // null = not read yet

        static DataSerializer()
        {
            // After a reset the next use reads the file again.
            UnityEngine.FrameRunner.Resetting += () => entries = null;
        }

        public static T GetData<T>(string key)
        {
            if (!Entries.TryGetValue(key, out var e)) return default;
            if (e.HasValue && e.Value is T same) return same;
            var value = JsonConvert.DeserializeObject<T>(e.Json);
            e.Value = value;
            e.HasValue = true;
            return value;
        }

        public static void SetData<T>(string key, T value, bool save)
        {
            Entries[key] = new Entry { Json = JsonConvert.SerializeObject(value), Value = value, HasValue = true };
            if (save) write();
        }

        public static void RemoveData(string key, bool save)
        {
            Entries.Remove(key);
            if (save) write();
        }

        static Dictionary<string, Entry> Entries => entries ??= load();

        // File: one JSON object, a property per key holding that value's JSON.
        static void write()
        {
            string dir = UnityEngine.Application.persistentDataPath;
            Directory.CreateDirectory(dir);
            using (var writer = new JsonTextWriter(new StreamWriter(Path.Combine(dir, FileName))))
            {
                writer.WriteStartObject();
                foreach (var pair in entries)
                {
                    writer.WritePropertyName(pair.Key);
                    writer.WriteRawValue(pair.Value.Json);
                }
                writer.WriteEndObject();
            }
        }

        static Dictionary<string, Entry> load()
        {
            var result = new Dictionary<string, Entry>();
            string path = Path.Combine(UnityEngine.Application.persistentDataPath, FileName);
            if (!File.Exists(path)) return result;
            // Dates stay text, so values come back as they were written.
            using var reader = new JsonTextReader(new StreamReader(path)) { DateParseHandling = DateParseHandling.None };
            foreach (var pair in JObject.Load(reader))
                result[pair.Key] = new Entry { Json = pair.Value.ToString(Formatting.None) };
            return result;
        }
    }
}
