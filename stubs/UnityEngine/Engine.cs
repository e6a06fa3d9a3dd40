// Stand-in for Unity: the engine core (object registry, scenes, lifecycle calls, destroy, instantiate, frame loop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // A loaded scene: a name and its objects (GameObject.scene points here)
    internal sealed class SceneData
    {
        public readonly string name;
        public bool loaded = true;
        public SceneData(string name) { this.name = name; }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();   // live objects, creation order
        internal static readonly List<SceneData> scenes = new List<SceneData>();      // loaded scenes
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static SceneData active, building, ddol;
        internal static bool suppressAwake;      // while copying; Awake also waits while a scene is built
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(string name, bool additive)> pendingLoads = new List<(string, bool)>();
        static readonly List<(SceneData scene, AsyncOperation op)> pendingUnloads = new List<(SceneData, AsyncOperation)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static SceneData CreationScene => building ?? ActiveScene;
        internal static SceneData ActiveScene
        {
            get
            {
                if (active == null || !active.loaded) { active = new SceneData("Untitled"); scenes.Add(active); }
                return active;
            }
        }
        internal static SceneData DdolScene
        {
            get { if (ddol == null) { ddol = new SceneData("DontDestroyOnLoad"); scenes.Add(ddol); } return ddol; }
        }

        internal static void Register(GameObject g, SceneData s) { g.scene = s; objects.Add(g); }
        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed).ToList();

        internal static void MoveToScene(GameObject g, SceneData s)
        {
            g.scene = s;
            foreach (var c in g.children) MoveToScene(c, s);
        }

        internal static void KeepOnLoad(Object target)
        {
            // A Component target fails on this cast, and a child object is moved while it stays
            // under its parent; Unity applies DontDestroyOnLoad to a component's GameObject and
            // honours it only for root objects, warning otherwise.
            var g = (GameObject)target;
            if (Object.IsNull(g) || g.scene == null) return;
            MoveToScene(g, DdolScene);
        }

        internal static bool IsUI(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.Namespace == "UnityEngine.UI") return true;
            return false;
        }

        // ---- script calls -------------------------------------------------------------

        static MethodInfo[] Methods(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var ms)) return ms;
            var list = new List<MethodInfo>();
            for (var b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                foreach (var m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
                        && !list.Any(x => x.GetParameters().Length == m.GetParameters().Length)) list.Add(m);
            return methodCache[(t, name)] = list.ToArray();
        }

        // Calls a message method (any access) with 0 or 1 argument; exceptions become one [exception] line
        internal static bool Call(Component c, string name, object arg = null, bool hasArg = false)
        {
            var m = Methods(c.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0));
            if (m == null) return false;
            try { m.Invoke(c, hasArg ? new[] { arg } : null); }
            catch (Exception e) { WriteException(e); }
            return true;
        }

        internal static void WriteException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            var site = e.TargetSite != null ? $" (at {e.TargetSite.DeclaringType?.FullName}.{e.TargetSite.Name})" : "";
            FrameRunner.Write("[exception] " + (e.GetType().Name + ": " + e.Message).Replace("\r", " ").Replace("\n", " ") + site);
        }

        internal static void SendMessage(GameObject g, string name, object value, bool hasValue, bool require)
        {
            bool found = false;
            foreach (var c in g.components.ToList())
                if (!c.destroyed && c is MonoBehaviour) found |= Call(c, name, value, hasValue);
            if (!found && require) FrameRunner.Write($"[error] SendMessage {name} has no receiver!");
        }

        internal static void AwakeComponent(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Call(c, "Awake");
        }

        // Awake on every not yet awoken component of the active part of the tree
        internal static void Awaken(GameObject g)
        {
            if (suppressAwake || building != null || g.destroyed || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToList()) if (!c.destroyed && c.go == g) AwakeComponent(c);
            foreach (var ch in g.children.ToList()) Awaken(ch);
        }

        internal static List<MonoBehaviour> Behaviours() =>
            objects.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().Where(c => !c.destroyed)).ToList();

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            var gos = objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();
            return gos.SelectMany(g => g.components.Where(c => !c.destroyed && type.IsInstanceOfType(c))).ToList();
        }

        // ---- destroy ------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj)
        {
            if (!Object.IsNull(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject g)
            {
                var all = new List<GameObject>();
                void Walk(GameObject x) { all.Add(x); foreach (var ch in x.children.ToList()) Walk(ch); }
                Walk(g);
                foreach (var x in all)
                    foreach (var c in x.components.ToList())
                        if (c.awoken && !c.destroyed && c is MonoBehaviour) Call(c, "OnDestroy");
                foreach (var x in all)
                {
                    x.destroyed = true;
                    foreach (var c in x.components) c.destroyed = true;
                    objects.Remove(x);
                }
                g.parentGo?.children.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void ProcessDestroys()
        {
            var due = pendingDestroy.ToList();
            pendingDestroy.Clear();
            foreach (var p in due) DestroyNow(p);
            foreach (var (scene, op) in pendingUnloads.ToList())
            {
                foreach (var g in objects.Where(o => o.scene == scene && o.parentGo == null).ToList()) DestroyNow(g);
                scenes.Remove(scene);
                scene.loaded = false;
                if (active == scene) active = scenes.LastOrDefault(s => s != ddol);
                op.Finish();
            }
            pendingUnloads.Clear();
        }

        // ---- instantiate ----------------------------------------------------------------

        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only GameObjects can be copied here, since a Component original fails on this cast;
            // Unity instead clones the component's GameObject and returns the copied component.
            var srcGo = (GameObject)original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var scene = CreationScene;
            bool oldSuppress = suppressAwake;
            suppressAwake = true;
            GameObject root;
            try
            {
                root = CopyTree(srcGo, scene, map);
                foreach (var kv in map.ToList())
                    if (kv.Key is Component oc) CopyFields(oc, kv.Value, map);
            }
            finally { suppressAwake = oldSuppress; }
            root.name = srcGo.name + "(Clone)";
            if (pos.HasValue) root.transform.position = pos.Value;
            if (rot.HasValue) root.transform.rotation = rot.Value;
            if (root.Live) Awaken(root);
            return root;
        }

        static GameObject CopyTree(GameObject src, SceneData scene, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, scene)
            {
                activeField = src.activeField, tagField = src.tagField, isStatic = src.isStatic,
                localPos = src.localPos, localScl = src.localScl, localAngle = src.localAngle,
                sizeDelta = src.sizeDelta,
            };
            if (src.transform is RectTransform) g.ToRect();
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                var nc = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
                map[c] = nc;
            }
            foreach (var ch in src.children.Where(x => !x.destroyed))
            {
                var nch = CopyTree(ch, scene, map);
                nch.parentGo = g;
                g.children.Add(nch);
            }
            return g;
        }

        static readonly HashSet<Type> baseTypes = new HashSet<Type>
            { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        // Unity's serialization rule: public or [SerializeField] fields (engine stand-ins: all their fields)
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (var t = src.GetType(); t != null && !baseTypes.Contains(t) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (CloneValue(f.GetValue(src), f.FieldType, map, depth, out var v)) f.SetValue(dst, v);
                }
            }
        }

        static bool CloneValue(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = null;
            if (typeof(Delegate).IsAssignableFrom(type) || depth > 10) return false;
            if (typeof(Object).IsAssignableFrom(type))
            {
                result = v is Object o && map.TryGetValue(o, out var copy) ? copy : v;
                return true;
            }
            if (type.IsValueType || type == typeof(string)) { result = v; return true; }
            if (type.IsArray && type.GetArrayRank() > 1) return false; // Unity does not copy 2-D arrays
            if (type.IsArray)
            {
                var et = type.GetElementType();
                if (!Serializable(et)) return false;
                if (v is Array a)
                {
                    var na = Array.CreateInstance(et, a.Length);
                    for (int i = 0; i < a.Length; i++) { CloneValue(a.GetValue(i), et, map, depth + 1, out var e); na.SetValue(e, i); }
                    result = na;
                }
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                if (!Serializable(et)) return false;
                if (v is IList l)
                {
                    var nl = (IList)Activator.CreateInstance(type);
                    foreach (var x in l) { CloneValue(x, et, map, depth + 1, out var e); nl.Add(e); }
                    result = nl;
                }
                return true;
            }
            if (!Serializable(type)) return false;
            if (v != null)
            {
                // The copy is made as the value's runtime type, while Unity without
                // SerializeReference rebuilds such a field as its declared type, so data of a
                // derived class is kept here but lost there.
                result = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, result, map, depth + 1);
            }
            return true;
        }

        static bool Serializable(Type t) =>
            !typeof(Delegate).IsAssignableFrom(t) && (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsClass && !t.IsGenericType && !t.IsAbstract && t.IsSerializable));

        // ---- scenes ----------------------------------------------------------------------

        internal static void QueueLoad(string name, bool additive) => pendingLoads.Add((name, additive));

        internal static AsyncOperation QueueUnload(string name)
        {
            // The last remaining scene can be unloaded here, after which the active scene falls
            // back to a new Untitled one through ActiveScene; Unity refuses to unload the last
            // loaded scene.
            var s = scenes.LastOrDefault(x => x.name == name && x != ddol && !pendingUnloads.Any(p => p.scene == x));
            if (s == null) { Debug.LogError("Scene to unload is invalid: " + name); return null; }
            var op = new AsyncOperation();
            pendingUnloads.Add((s, op));
            return op;
        }

        static void ProcessLoads()
        {
            var loads = pendingLoads.ToList();
            pendingLoads.Clear();
            foreach (var (name, additive) in loads)
            {
                if (!builders.TryGetValue(name, out var build))
                {
                    Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                    continue;
                }
                if (!additive)
                {
                    foreach (var g in objects.Where(o => o.scene != ddol && o.parentGo == null).ToList()) DestroyNow(g);
                    foreach (var s in scenes.Where(s => s != ddol).ToList()) { s.loaded = false; scenes.Remove(s); }
                }
                var scene = new SceneData(name);
                scenes.Add(scene);
                if (!additive || active == null || !active.loaded) active = scene;
                var old = building;
                building = scene;
                try { build(); }
                catch (Exception e) { WriteException(e); }
                finally { building = old; }
                // As in a scene load: every object exists, with its fields set, before the Awake calls
                foreach (var g in objects.Where(o => o.parentGo == null).ToList()) Awaken(g);
            }
        }

        // ---- the frame -------------------------------------------------------------------

        internal static void Frame(float dt)
        {
            // Each frame here calls only Start and Update on scripts; this loop calls neither
            // FixedUpdate nor LateUpdate, both of which Unity also runs every frame.
            Time.Advance(dt);
            ProcessLoads();
            Input.BeginFrame();
            foreach (var b in Behaviours())
                if (!b.started && b.awoken && b.enabledField && !b.destroyed && b.go.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in Behaviours())
                if (b.started && b.enabledField && !b.destroyed && b.go.activeInHierarchy) Call(b, "Update");
            Coroutines.Tick(false);
            Coroutines.Tick(true);
            ProcessDestroys();
            Input.EndFrame();
        }

        internal static void Broadcast(string method, object arg, bool hasArg)
        {
            foreach (var g in objects.Where(o => !o.destroyed).ToList())
                foreach (var c in g.components.ToList())
                    if (c is MonoBehaviour && c.awoken && !c.destroyed) Call(c, method, arg, hasArg);
        }

        internal static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear();
            scenes.Clear();
            builders.Clear();
            active = building = ddol = null;
            suppressAwake = false;
            pendingDestroy.Clear(); pendingLoads.Clear(); pendingUnloads.Clear();
            Coroutines.Clear();
        }
    }
}
