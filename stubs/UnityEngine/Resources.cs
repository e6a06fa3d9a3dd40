// Stand-in for Unity: Resources.Load, reading plain JSON files from <AppContext.BaseDirectory>/Resources/<path>.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    // A prefab file: {name, components:[{type:"Full.TypeName", property: value, ...}], children:[...]}.
    // A ScriptableObject file: its fields (enums by name). Anything else read as TextAsset gives the text.
    // Values: numbers, strings, bools, [x,y] vectors, [r,g,b,a] colours, enums by name; AudioClip strings are
    // named placeholders.
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static string Dir => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new JsonUtility.FieldResolver(),
            Converters = { new StringEnumConverter(), new ValueConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        internal static void Reset() { cache.Clear(); }

        /// <summary>
        /// With the plain Object type, only prefab files load here, and a ScriptableObject or text
        /// file gives null, unlike Unity, which loads any asset type this way.
        /// </summary>
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out var hit) && !Object.IsNull(hit)) return hit;
            // Only files ending in .json are found, unlike Unity, which also loads text assets
            // from .txt, .bytes and other extensions.
            var file = Path.Combine(Dir, path.Replace('/', Path.DirectorySeparatorChar) + ".json");
            if (!File.Exists(file)) return null;
            var text = File.ReadAllText(file);
            var name = Path.GetFileName(path);
            Object result;
            try { result = Build(text, name, type, path); }
            catch (Exception e) { Debug.LogError($"Resources.Load(\"{path}\"): {e.Message}"); return null; }
            if (result != null) cache[(path, type)] = result;
            return result;
        }

        static Object Build(string text, string name, Type type, string path)
        {
            if (type == typeof(TextAsset)) return new TextAsset(text) { name = name };
            JToken tok;
            try { tok = JToken.Parse(text); } catch (JsonException) { tok = null; }
            var obj = tok as JObject;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return Asset(type, obj, name);
            if (obj != null && (obj["components"] != null || obj["children"] != null)) return Prefab(obj, name, path);
            return null;
        }

        static Object Asset(Type type, JObject obj, string name)
        {
            var so = ScriptableObject.CreateInstance(type);
            so.name = name;
            if (obj != null) using (var r = obj.CreateReader()) Serializer.Populate(r, so);
            return so;
        }

        // ---- prefabs: inactive templates, in no scene ------------------------------------

        static GameObject Prefab(JObject obj, string name, string path)
        {
            var pending = new List<(Component c, JObject values)>();
            var root = MakeGo(obj, name, null, pending);
            cache[(path, typeof(GameObject))] = root;
            foreach (var (c, values) in pending)
                foreach (var p in values.Properties())
                    if (p.Name != "type") Set(c, p.Name, p.Value);
            return root;
        }

        static GameObject MakeGo(JObject o, string fallbackName, GameObject parent, List<(Component, JObject)> pending)
        {
            var go = new GameObject((string)o["name"] ?? fallbackName, (SceneData)null);
            if (parent != null) { go.parentGo = parent; parent.children.Add(go); }
            foreach (var c in (o["components"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var t = FindType((string)c["type"]);
                if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogWarning($"Resources: unknown component type '{c["type"]}'"); continue; }
                pending.Add((go.AddComponent(t), c));
            }
            foreach (var ch in (o["children"] as JArray ?? new JArray()).OfType<JObject>()) MakeGo(ch, "GameObject", go, pending);
            return go;
        }

        // Sets a property (any access) by name
        static void Set(Component c, string key, JToken value)
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = c.GetType(); t != null; t = t.BaseType)
            {
                var p = t.GetProperties(F).FirstOrDefault(x => x.Name == key);
                if (p == null) continue;
                try { p.GetSetMethod(true).Invoke(c, new[] { value.ToObject(p.PropertyType, Serializer) }); }
                catch (Exception e) { Debug.LogWarning($"Resources: {c.GetType().Name}.{key}: {e.Message}"); }
                return;
            }
            Debug.LogWarning($"Resources: {c.GetType().Name} has no member '{key}'");
        }

        // "Full.Name" in any loaded assembly
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)).FirstOrDefault(x => x != null);
            if (t != null) types[name] = t;
            return t;
        }
    }

    // Vectors and colours as arrays; audio clips as strings (placeholder names)
    internal sealed class ValueConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(Vector2) || t == typeof(Color) || t == typeof(AudioClip);
        public override bool CanWrite => false;
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

        public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
        {
            var tok = JToken.Load(reader);
            if (t == typeof(AudioClip)) return AudioClip.Named((string)tok);
            var n = ((JArray)tok).Select(x => (float)x).ToArray();
            if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
            return new Color(n[0], n[1], n[2], n[3]);
        }
    }
}
