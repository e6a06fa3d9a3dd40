// Stand-in for Unity: Resources.Load, reading plain JSON files from <AppContext.BaseDirectory>/Resources/<path>.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    // A prefab file: {name, tag?, active?, isStatic?, components:[{type:"Full.TypeName", member: value, ...}], children:[...]}.
    // A ScriptableObject file: its fields (enums by name). Anything else read as TextAsset gives the text.
    // Values: numbers, strings, bools, [x,y(,z)] vectors, [r,g,b(,a)] colours, enums by name; an object reference is a
    // string: the name (or a/b path) of an object in the same prefab, else a Resources path; AudioClip/Sprite/Texture
    // strings are named placeholders. A UnityEvent (Button.onClick) takes [{target, method, argument?}].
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

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            if (cache.TryGetValue((path, type), out var hit) && !Object.IsNull(hit)) return hit;
            if (typeof(Component).IsAssignableFrom(type) && cache.TryGetValue((path, typeof(GameObject)), out var pf) && !Object.IsNull(pf))
                return ((GameObject)pf).GetComponent(type);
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
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }

        static Object Build(string text, string name, Type type, string path)
        {
            if (type == typeof(TextAsset)) return new TextAsset(text) { name = name };
            if (type == typeof(AudioClip)) return AudioClip.Named(name);
            if (type == typeof(Sprite)) return Sprite.Named(name);
            if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D(100, 100) { name = name };
            JToken tok;
            try { tok = JToken.Parse(text); } catch (JsonException) { tok = null; }
            var obj = tok as JObject;
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject) && !type.IsAbstract)
                return Asset(type, obj, name);
            if (obj != null && (obj["components"] != null || obj["children"] != null))
            {
                var go = Prefab(obj, name, path);
                if (type == typeof(Object) || type == typeof(GameObject)) return go;
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            }
            if (obj?["type"] is JValue tn && FindType((string)tn) is Type st && typeof(ScriptableObject).IsAssignableFrom(st))
                return type.IsAssignableFrom(st) ? Asset(st, obj, name) : null;
            return type == typeof(Object) ? new TextAsset(text) { name = name } : null;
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
                    if (p.Name != "type") Set(c, p.Name, p.Value, root);
            return root;
        }

        static GameObject MakeGo(JObject o, string fallbackName, GameObject parent, List<(Component, JObject)> pending)
        {
            var go = new GameObject((string)o["name"] ?? fallbackName, (SceneData)null);
            if (o["tag"] != null) go.tag = (string)o["tag"];
            if (o["active"] != null) go.activeField = (bool)o["active"];
            if (o["isStatic"] != null) go.isStatic = (bool)o["isStatic"];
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

        // Sets a field or property (any access) by name
        static void Set(Component c, string key, JToken value, GameObject root)
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var ignoreCase in new[] { false, true })
                for (var t = c.GetType(); t != null; t = t.BaseType)
                {
                    var cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                    var p = t.GetProperties(F).FirstOrDefault(x => string.Equals(x.Name, key, cmp) && x.GetIndexParameters().Length == 0);
                    var f = p == null ? t.GetFields(F).FirstOrDefault(x => string.Equals(x.Name, key, cmp)) : null;
                    if (p == null && f == null) continue;
                    var mt = p?.PropertyType ?? f.FieldType;
                    try
                    {
                        if (typeof(UnityEventBase).IsAssignableFrom(mt))
                        {
                            var ev = (UnityEventBase)(p != null ? p.GetValue(c) : f.GetValue(c));
                            AddCalls(ev, value, c.gameObject, root);
                            return;
                        }
                        var v = Convert(value, mt, root);
                        var setter = p?.GetSetMethod(true);
                        if (p != null && setter == null) continue;
                        if (p != null) setter.Invoke(c, new[] { v }); else f.SetValue(c, v);
                    }
                    catch (Exception e) { Debug.LogWarning($"Resources: {c.GetType().Name}.{key}: {e.Message}"); }
                    return;
                }
            Debug.LogWarning($"Resources: {c.GetType().Name} has no member '{key}'");
        }

        static void AddCalls(UnityEventBase ev, JToken value, GameObject self, GameObject root)
        {
            foreach (var call in (value as JArray ?? new JArray(value)).OfType<JObject>())
            {
                var target = (string)call["target"];
                ev.persistentCalls.Add(new PersistentCall
                {
                    target = string.IsNullOrEmpty(target) ? self : FindInTree(root, target) ?? self,
                    methodName = (string)call["method"],
                    argument = (string)call["argument"],
                    hasArgument = call["argument"] != null,
                });
            }
        }

        static object Convert(JToken value, Type t, GameObject root)
        {
            if (value.Type == JTokenType.Null) return null;
            if (typeof(Object).IsAssignableFrom(t)) return value.Type == JTokenType.String ? Ref((string)value, t, root) : null;
            var et = t.IsArray ? t.GetElementType()
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (et != null && typeof(Object).IsAssignableFrom(et) && value is JArray arr)
            {
                var items = arr.Select(x => Convert(x, et, root)).ToList();
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            return value.ToObject(t, Serializer);
        }

        // An object reference: an object of the same prefab by name or path, else a resource
        internal static Object Ref(string s, Type t, GameObject root)
        {
            if (string.IsNullOrEmpty(s)) return null;
            var found = root != null ? FindInTree(root, s) : null;
            if (found != null)
            {
                if (t == typeof(GameObject) || t == typeof(Object)) return found;
                if (typeof(Component).IsAssignableFrom(t)) return found.GetComponent(t);
            }
            var name = Path.GetFileName(s);
            if (t == typeof(AudioClip)) return AudioClip.Named(name);
            if (t == typeof(Sprite)) return Sprite.Named(name);
            if (typeof(Texture).IsAssignableFrom(t)) return new Texture2D(100, 100) { name = name };
            if (typeof(Component).IsAssignableFrom(t)) return (Load(s, typeof(GameObject)) as GameObject)?.GetComponent(t);
            return Load(s, t);
        }

        static GameObject FindInTree(GameObject root, string s)
        {
            if (s.Contains('/'))
            {
                var tr = root.transform.Find(s);
                return tr != null ? tr.gameObject : null;
            }
            if (root.name == s) return root;
            foreach (var ch in root.children) { var f = FindInTree(ch, s); if (f != null) return f; }
            return null;
        }

        // "Full.Name" in any loaded assembly; a short name tries UnityEngine, UnityEngine.UI, then a unique match
        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (types.TryGetValue(name, out var t)) return t;
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            t = asms.Select(a => a.GetType(name, false)).FirstOrDefault(x => x != null)
                ?? asms.Select(a => a.GetType("UnityEngine." + name, false) ?? a.GetType("UnityEngine.UI." + name, false)).FirstOrDefault(x => x != null);
            if (t == null)
            {
                var all = asms.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                    .Where(x => x.Name == name || x.FullName == name.Replace('.', '+')).ToList();
                if (all.Count == 1) t = all[0];
            }
            if (t != null) types[name] = t;
            return t;
        }
    }

    // Vectors and colours as arrays; object references as strings (resource paths / placeholder names)
    internal sealed class ValueConverter : JsonConverter
    {
        public override bool CanConvert(Type t) =>
            t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || typeof(Object).IsAssignableFrom(t);
        public override bool CanWrite => false;
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

        public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
        {
            var tok = JToken.Load(reader);
            if (typeof(Object).IsAssignableFrom(t)) return tok.Type == JTokenType.String ? Resources.Ref((string)tok, t, null) : null;
            float[] n;
            if (tok is JArray a) n = a.Select(x => (float)x).ToArray();
            else if (tok is JObject o)
                n = (t == typeof(Color) ? new[] { "r", "g", "b", "a" } : new[] { "x", "y", "z" })
                    .Select(k => o[k] != null ? (float)o[k] : k == "a" ? 1f : 0f).ToArray();
            else if (t == typeof(Color) && tok.Type == JTokenType.String && ColorUtility.TryParseHtmlString((string)tok, out var c)) return c;
            else throw new JsonSerializationException($"cannot read {t.Name} from {tok}");
            float At(int i, float d) => i < n.Length ? n[i] : d;
            if (t == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
            if (t == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
            return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
        }
    }

    public static class ColorUtility
    {
        // "#RRGGBB" or "#RRGGBBAA"
        public static bool TryParseHtmlString(string s, out Color color)
        {
            color = Color.white;
            s = s?.TrimStart('#');
            if (s == null || (s.Length != 6 && s.Length != 8) || !uint.TryParse(s, System.Globalization.NumberStyles.HexNumber, null, out var v)) return false;
            if (s.Length == 6) v = (v << 8) | 0xFF;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
        public static string ToHtmlStringRGB(Color c) =>
            $"{(int)Math.Round(Mathf.Clamp01(c.r) * 255):X2}{(int)Math.Round(Mathf.Clamp01(c.g) * 255):X2}{(int)Math.Round(Mathf.Clamp01(c.b) * 255):X2}";
    }
}
