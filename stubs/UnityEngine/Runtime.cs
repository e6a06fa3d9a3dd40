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
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            frameCount++;
            // The real-time clock advances by the same simulated dt as game time, unlike Unity,
            // where realtimeSinceStartup follows the wall clock.
            realtimeSinceStartup += dt;
            deltaTime = dt; time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; frameCount = 0; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1080 by 1920 until SetResolution is called, unlike Unity, which
        /// reports the actual display or window size.
        /// </summary>
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// The fullscreen argument is ignored and only the two sizes change, unlike Unity, where it
        /// also sets the window mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
        internal static void Reset() { width = 1080; height = 1920; }
    }

    public static class Input
    {
        enum Kind { Down, Move, Up, KeyDown, KeyUp }
        static readonly List<(Kind kind, Vector3 p, KeyCode key)> queue = new List<(Kind, Vector3, KeyCode)>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static GameObject pressed;

        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        internal static void Enqueue(int kind, Vector3 p, KeyCode key) => queue.Add(((Kind)kind, p, key));
        internal static void Reset() { queue.Clear(); held.Clear(); up.Clear(); pressed = null; mousePosition = Vector3.zero; multiTouchEnabled = true; }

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
                        held.Add(KeyCode.Mouse0);
                        pressed = HitTest(p);
                        pressedNow = true;
                        if (pressed != null) Engine.SendMessage(pressed, "OnMouseDown", null, false, false);
                        break;
                    case Kind.Move: mousePosition = p; break;
                    case Kind.Up:
                        if (held.Remove(KeyCode.Mouse0)) up.Add(KeyCode.Mouse0);
                        releasedNow = true;
                        var g = pressed; pressed = null;
                        if (!Object.IsNull(g)) Engine.SendMessage(g, "OnMouseUp", null, false, false);
                        break;
                    case Kind.KeyDown: held.Add(key); break;
                    case Kind.KeyUp: if (held.Remove(key)) up.Add(key); break;
                }
            }
            if (!pressedNow && !releasedNow && !Object.IsNull(pressed) && held.Contains(KeyCode.Mouse0))
                Engine.SendMessage(pressed, "OnMouseDrag", null, false, false);
        }
        internal static void EndFrame() { up.Clear(); }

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
                var c = t.position;
                float hw = Math.Abs(col.size.x * s.x) / 2, hh = Math.Abs(col.size.y * s.y) / 2;
                if (w.x < c.x - hw || w.x > c.x + hw || w.y < c.y - hh || w.y > c.y + hh) continue;
                if (c.z <= bestZ) { bestZ = c.z; best = col.gameObject; }
            }
            return best;
        }
    }

    // An orthographic camera at its transform's position, looking along +z
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => Engine.FindObjects(typeof(Camera)).Cast<Camera>()
            .FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The camera's own rotation is ignored, so the mapping is a plain offset and scale,
            // unlike Unity, which also applies the camera's rotation.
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
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        // From Resources/ProjectSettings.json next to the built game
        public static string identifier => Setting("identifier", "com.example.blocks");
        public static string version => Setting("version", "5.0.0");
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
                // The path is BLOCKS_SAVE_DIR, or else one shared folder in the temp directory,
                // and it is created on every read, unlike Unity, which gives a per-application
                // folder in the user's data area.
                var dir = Environment.GetEnvironmentVariable("BLOCKS_SAVE_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "blocks-save");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        // BLOCKS_LANG: "en", "ja", "zh" (simplified), "zh-TW" / "zh-Hant" (traditional), ...
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Japanese and ChineseTraditional are recognised, and "en", "zh" and every
                // other value give Unknown, unlike Unity, which reports the device's actual
                // language.
                var lang = (Environment.GetEnvironmentVariable("BLOCKS_LANG") ?? "").Trim().ToLowerInvariant().Replace('_', '-');
                if (lang.StartsWith("zh-tw") || lang.StartsWith("zh-hant") || lang.StartsWith("zh-hk") || lang.StartsWith("zh-mo"))
                    return SystemLanguage.ChineseTraditional;
                return lang.Split('-')[0] == "ja" ? SystemLanguage.Japanese : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// The URL is only written to the output, unlike Unity, which opens it in the system
        /// browser.
        /// </summary>
        public static void OpenURL(string url) => FrameRunner.Write("[url] " + url);
        public static void Quit() => FrameRunner.QuitRequested = true;
        internal static void Reset() { targetFrameRate = -1; }
    }

    public static class Debug
    {
        public static void Log(object message) => FrameRunner.Write("[log] " + (message ?? "Null"));
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => FrameRunner.Write("[warning] " + (message ?? "Null"));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => FrameRunner.Write("[error] " + (message ?? "Null"));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Engine.WriteException(exception);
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
        };
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings);
    }
}
