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
        string objName = "";

        public virtual string name { get => objName; set => objName = value ?? ""; }

        // A destroyed object compares equal to null, as in Unity
        internal static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);

        public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Instantiate(original, position, rotation);

        // Active objects of the loaded scenes only
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).Cast<T>().ToArray();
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
        internal Vector2 sizeDelta = new Vector2(100, 100);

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
        /// <summary>
        /// Any string is stored as the tag here, unlike Unity, which throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get => tagField; set => tagField = value; }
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
            if (componentType == typeof(RectTransform)) return ToRect();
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

        public T GetComponent<T>()
        {
            // Asking for a RectTransform swaps the plain Transform for one and returns it, unlike
            // Unity, which returns null when the object has no RectTransform.
            if (typeof(T) == typeof(RectTransform)) return (T)(object)ToRect();
            foreach (var c in components) if (!c.destroyed && c is T t) return t;
            return default;
        }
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

        // Calls the method, whatever its access, on every component; one optional argument
        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false, true);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true, true);

        // Active objects only; a plain name
        public static GameObject Find(string name) => Engine.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        /// <summary>
        /// A tag that is not defined just matches nothing here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.LiveObjects().Where(g => g.activeInHierarchy && g.tagField == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public void SendMessage(string methodName) => go.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        /// <summary>
        /// Setting enabled only stores the flag, unlike Unity, which also calls OnEnable or
        /// OnDisable.
        /// </summary>
        public bool enabled { get => enabledField; set => enabledField = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);
    }

    // A data asset; Resources.Load fills its fields from JSON
    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here, unlike Unity, which also calls Awake and OnEnable on the
        /// new instance.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; internal set; } = "";
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        /// <summary>
        /// Only the parameterless constructor exists in this stub, unlike Unity, whose attribute
        /// also takes a RuntimeInitializeLoadType.
        /// </summary>
        public RuntimeInitializeOnLoadMethodAttribute() { }
    }
}
