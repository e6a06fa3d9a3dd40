// Stand-in for Unity: UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        static int nextId;
        int id = ++nextId;
        string objName = "";

        public virtual string name { get => objName; set => objName = value ?? ""; }
        public int GetInstanceID() => id;
        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

        // A destroyed object compares equal to null, as in Unity
        internal static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is null ? destroyed : ReferenceEquals(this, other);
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.ScheduleDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, null, null, parent);
        public static Object Instantiate(Object original) => Engine.Instantiate(original, null, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Engine.Instantiate(original, position, rotation, null);

        // Active objects of the loaded scenes only
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Engine.FindObjects(type).ToArray();
        public static T FindObjectOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).Cast<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData scene;                // null: a prefab template, not live
        internal bool activeField = true;
        internal string tagField = "Untagged";
        // Transform state lives here so a Transform replaced by a RectTransform stays valid
        internal GameObject parentGo;
        internal readonly List<GameObject> children = new List<GameObject>();
        internal Vector3 localPos, localScl = Vector3.one;
        internal float localAngle;            // degrees about z
        internal Vector2 sizeDelta = new Vector2(100, 100), pivot = new Vector2(0.5f, 0.5f),
            anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Engine.CreationScene) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            Attach(new Transform());
            if (scene != null) Engine.Register(this, scene);
        }

        public bool isStatic { get; set; }
        public int layer { get; set; }
        public string tag { get => tagField; set => tagField = value; }
        public bool CompareTag(string t) => tagField == t;
        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => activeField;
        public bool activeInHierarchy => activeField && (parentGo == null || parentGo.activeInHierarchy);
        internal bool Live => scene != null && !destroyed;

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            activeField = value;
            if (value && Live && activeInHierarchy) Engine.Awaken(this);
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return componentType == typeof(RectTransform) ? ToRect() : transform;
            if (Engine.IsUI(componentType)) ToRect();
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (Live && activeInHierarchy && !Engine.suppressAwake && Engine.building == null) Engine.AwakeComponent(c);
            return c;
        }

        // Swaps the plain Transform for a RectTransform (UI objects)
        internal RectTransform ToRect()
        {
            if (components[0] is RectTransform r) return r;
            r = new RectTransform { go = this };
            components[0] = r;
            return r;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            if (type == typeof(RectTransform)) return ToRect();
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        // Self first, then depth first
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> list)
        {
            if (g.destroyed || (!inactive && !g.activeInHierarchy)) return;
            foreach (var c in g.components) if (!c.destroyed && c is T t) list.Add(t);
            foreach (var ch in g.children.ToList()) Collect(ch, inactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var g = this; g != null; g = g.parentGo)
                foreach (var c in g.components) if (!c.destroyed && c is T t) return t;
            return default;
        }

        // Calls the method, whatever its access, on every component; one optional argument
        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false, true);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true, true);
        public void SendMessage(string methodName, SendMessageOptions options) =>
            Engine.SendMessage(this, methodName, null, false, options == SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options) =>
            Engine.SendMessage(this, methodName, value, true, options == SendMessageOptions.RequireReceiver);

        // Active objects only; a plain name (a path is matched against the last part and its parents)
        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            foreach (var g in Engine.LiveObjects())
            {
                if (!g.activeInHierarchy || g.name != parts[^1]) continue;
                var p = g.parentGo; bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--, p = p?.parentGo) ok = p != null && p.name == parts[i];
                if (ok && (!name.StartsWith("/") || p == null)) return g;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.LiveObjects().Where(g => g.activeInHierarchy && g.tagField == tag).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled { get => enabledField; set => enabledField = value; }
        public bool isActiveAndEnabled => enabledField && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);
        public void StopAllCoroutines() => Coroutines.StopAll(this);
        public void Invoke(string methodName, float time) => Engine.InvokeLater(this, methodName, time);
        public void CancelInvoke() => Engine.CancelInvokes(this);
        public static void print(object message) => Debug.Log(message);
    }

    // A data asset; Resources.Load fills its fields from JSON
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; internal set; } = "";
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public override string ToString() => text;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }

    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; set; }
    }
}
