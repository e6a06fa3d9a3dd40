// Stand-in for Unity: Time, Input, Screen, Camera, Application, Debug and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    // Advanced by the frame runner only, so runs are repeatable
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad => time;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt; realtimeSinceStartup += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi => 420f;
        public static int sleepTimeout { get; set; }
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
        internal static void Reset() { width = 1080; height = 1920; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Input
    {
        enum Kind { Down, Move, Up, KeyDown, KeyUp }
        static readonly List<(Kind kind, Vector3 p, KeyCode key)> queue = new List<(Kind, Vector3, KeyCode)>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static GameObject pressed;

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => 0;
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);

        internal static void Enqueue(int kind, Vector3 p, KeyCode key) => queue.Add(((Kind)kind, p, key));
        internal static void Reset() { queue.Clear(); held.Clear(); down.Clear(); up.Clear(); pressed = null; mousePosition = Vector3.zero; multiTouchEnabled = true; }

        // Applies what the host did since the last frame, in order, then drags
        internal static void BeginFrame()
        {
            var events = queue.ToList();
            queue.Clear();
            bool pressedNow = false, releasedNow = false;
            foreach (var (kind, p, key) in events)
            {
                switch (kind)
                {
                    case Kind.Down:
                        mousePosition = p;
                        if (held.Add(KeyCode.Mouse0)) down.Add(KeyCode.Mouse0);
                        pressed = HitTest(p);
                        pressedNow = true;
                        if (pressed != null) Engine.SendMessage(pressed, "OnMouseDown", null, false, false);
                        break;
                    case Kind.Move: mousePosition = p; break;
                    case Kind.Up:
                        if (held.Remove(KeyCode.Mouse0)) up.Add(KeyCode.Mouse0);
                        releasedNow = true;
                        var g = pressed; pressed = null;
                        if (!Object.IsNull(g))
                        {
                            Engine.SendMessage(g, "OnMouseUp", null, false, false);
                            if (HitTest(mousePosition) == g) Engine.SendMessage(g, "OnMouseUpAsButton", null, false, false);
                        }
                        break;
                    case Kind.KeyDown: if (held.Add(key)) down.Add(key); break;
                    case Kind.KeyUp: if (held.Remove(key)) up.Add(key); break;
                }
            }
            if (!pressedNow && !releasedNow && !Object.IsNull(pressed) && held.Contains(KeyCode.Mouse0))
                Engine.SendMessage(pressed, "OnMouseDrag", null, false, false);
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); }

        // The active object with an enabled BoxCollider2D under the point, nearest the camera
        static GameObject HitTest(Vector3 screen)
        {
            var cam = Camera.main;
            if (cam == null) return null;
            var w = cam.ScreenToWorldPoint(screen);
            GameObject best = null;
            float bestZ = float.MaxValue;
            foreach (var col in Engine.FindObjects(typeof(BoxCollider2D)).Cast<BoxCollider2D>())
            {
                if (!col.enabled) continue;
                var t = col.transform;
                var s = t.lossyScale;
                var c = t.position + new Vector3(col.offset.x * s.x, col.offset.y * s.y, 0);
                float hw = Math.Abs(col.size.x * s.x) / 2, hh = Math.Abs(col.size.y * s.y) / 2;
                if (w.x < c.x - hw || w.x > c.x + hw || w.y < c.y - hh || w.y > c.y + hh) continue;
                if (c.z <= bestZ) { bestZ = c.z; best = col.gameObject; }
            }
            return best;
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    // An orthographic camera at its transform's position, looking along +z
    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float depth;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public static Camera main => Engine.FindObjects(typeof(Camera)).Cast<Camera>()
            .FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
        public static Camera[] allCameras => Engine.FindObjects(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            float h = orthographicSize * 2, w = h * aspect;
            return new Vector3(p.x + (position.x / Screen.width - 0.5f) * w, p.y + (position.y / Screen.height - 0.5f) * h, p.z + position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            float h = orthographicSize * 2, w = h * aspect;
            return new Vector3(((position.x - p.x) / w + 0.5f) * Screen.width, ((position.y - p.y) / h + 0.5f) * Screen.height, position.z - p.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
        public Vector3 WorldToViewportPoint(Vector3 v) { var s = WorldToScreenPoint(v); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isPlaying => true;
        public static string unityVersion => "2017.4.0f1";
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        // From Resources/ProjectSettings.json next to the built game
        public static string identifier => Setting("identifier", "com.example.blocks");
        public static string version => Setting("version", "5.0.0");
        public static string productName => Setting("productName", "Blocks");
        public static string companyName => Setting("companyName", "Belravio");
        static string Setting(string key, string fallback)
        {
            try
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", "ProjectSettings.json");
                if (File.Exists(file) && JObject.Parse(File.ReadAllText(file))[key] is JToken t) return (string)t;
            }
            catch (Exception) { }
            return fallback;
        }

        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("BLOCKS_SAVE_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "blocks-save");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string temporaryCachePath => Path.GetTempPath();
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        // BLOCKS_LANG: "en", "ja", "zh" (simplified), "zh-TW" / "zh-Hant" (traditional), ...
        public static SystemLanguage systemLanguage
        {
            get
            {
                var lang = (Environment.GetEnvironmentVariable("BLOCKS_LANG") ?? "").Trim().ToLowerInvariant().Replace('_', '-');
                if (lang == "") lang = "en";
                if (lang.StartsWith("zh-tw") || lang.StartsWith("zh-hant") || lang.StartsWith("zh-hk") || lang.StartsWith("zh-mo"))
                    return SystemLanguage.ChineseTraditional;
                return Languages.TryGetValue(lang.Split('-')[0], out var l) ? l : SystemLanguage.Unknown;
            }
        }
        static readonly Dictionary<string, SystemLanguage> Languages = new Dictionary<string, SystemLanguage>
        {
            ["af"] = SystemLanguage.Afrikaans, ["ar"] = SystemLanguage.Arabic, ["eu"] = SystemLanguage.Basque, ["be"] = SystemLanguage.Belarusian,
            ["bg"] = SystemLanguage.Bulgarian, ["ca"] = SystemLanguage.Catalan, ["zh"] = SystemLanguage.ChineseSimplified, ["cs"] = SystemLanguage.Czech,
            ["da"] = SystemLanguage.Danish, ["nl"] = SystemLanguage.Dutch, ["en"] = SystemLanguage.English, ["et"] = SystemLanguage.Estonian,
            ["fo"] = SystemLanguage.Faroese, ["fi"] = SystemLanguage.Finnish, ["fr"] = SystemLanguage.French, ["de"] = SystemLanguage.German,
            ["el"] = SystemLanguage.Greek, ["he"] = SystemLanguage.Hebrew, ["hu"] = SystemLanguage.Hungarian, ["is"] = SystemLanguage.Icelandic,
            ["id"] = SystemLanguage.Indonesian, ["it"] = SystemLanguage.Italian, ["ja"] = SystemLanguage.Japanese, ["ko"] = SystemLanguage.Korean,
            ["lv"] = SystemLanguage.Latvian, ["lt"] = SystemLanguage.Lithuanian, ["no"] = SystemLanguage.Norwegian, ["nb"] = SystemLanguage.Norwegian,
            ["pl"] = SystemLanguage.Polish, ["pt"] = SystemLanguage.Portuguese, ["ro"] = SystemLanguage.Romanian, ["ru"] = SystemLanguage.Russian,
            ["sh"] = SystemLanguage.SerboCroatian, ["sr"] = SystemLanguage.SerboCroatian, ["hr"] = SystemLanguage.SerboCroatian,
            ["sk"] = SystemLanguage.Slovak, ["sl"] = SystemLanguage.Slovenian, ["es"] = SystemLanguage.Spanish, ["sv"] = SystemLanguage.Swedish,
            ["th"] = SystemLanguage.Thai, ["tr"] = SystemLanguage.Turkish, ["uk"] = SystemLanguage.Ukrainian, ["vi"] = SystemLanguage.Vietnamese,
        };

        public static void OpenURL(string url) => FrameRunner.Write("[url] " + url);
        public static void Quit() => FrameRunner.QuitRequested = true;
        internal static void Reset() { targetFrameRate = -1; runInBackground = false; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => false;
        public static void Log(object message) => FrameRunner.Write("[log] " + (message ?? "Null"));
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => FrameRunner.Write("[warning] " + (message ?? "Null"));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => FrameRunner.Write("[error] " + (message ?? "Null"));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Engine.WriteException(exception);
        public static void Assert(bool condition) { if (!condition) FrameRunner.Write("[error] Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) FrameRunner.Write("[error] Assertion failed: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    // Unity's JSON: public and [SerializeField] fields only, no properties, no dictionaries
    public static class JsonUtility
    {
        internal sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                var list = new List<MemberInfo>();
                for (var b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)) list.Add(f);
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings);
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, Settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
    }
}
