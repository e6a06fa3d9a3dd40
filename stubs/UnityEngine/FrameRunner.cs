// Stand-in for Unity: the player loop, driven by the host (example) and the tests instead of a device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class FrameRunner
    {
        static readonly object writeLock = new object();

        // Every stand-in log line: written to stdout and kept here until Reset
        public static List<string> Lines { get; } = new List<string>();
        public static bool QuitRequested { get; set; }
        public static float FrameTime { get; set; } = 1f / 30f;

        // Raised at the end of Reset; stand-ins with state subscribe in their static constructor
        public static event Action Resetting;

        public static void Write(string line)
        {
            lock (writeLock)
            {
                Console.WriteLine(line);
                Lines.Add(line);
            }
        }

        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            Resources.Reset();
            QuitRequested = false;
            FrameTime = 1f / 30f;
            lock (writeLock) Lines.Clear();
            Resetting?.Invoke();
        }

        // SceneManager.LoadScene(name) runs build(); objects it makes belong to that scene
        public static void RegisterScene(string name, Action build) => Engine.builders[name] = build;

        public static void RunFrames(int count = 1)
        {
            for (int i = 0; i < count; i++) Engine.Frame(FrameTime);
        }

        public static void RunSeconds(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            RunFrames(frames);
        }

        // Input takes effect at the start of the next frame, in the order given (screen pixels)
        public static void MouseDown(Vector3 screenPoint) => Input.Enqueue(0, screenPoint, KeyCode.Mouse0);
        public static void MouseMove(Vector3 screenPoint) => Input.Enqueue(1, screenPoint, KeyCode.Mouse0);
        public static void MouseUp() => Input.Enqueue(2, Vector3.zero, KeyCode.Mouse0);
        public static void KeyDown(KeyCode key) => Input.Enqueue(3, Vector3.zero, key);
        public static void KeyUp(KeyCode key) => Input.Enqueue(4, Vector3.zero, key);

        public static void SendPause(bool paused) => Engine.Broadcast("OnApplicationPause", paused, true);
        public static void SendQuit() => Engine.Broadcast("OnApplicationQuit", null, false);

        // Active root objects of the loaded scenes (DontDestroyOnLoad included), in creation order
        public static List<GameObject> ActiveRoots() =>
            Engine.objects.Where(g => !g.destroyed && g.parentGo == null && g.activeSelf).ToList();

        public static void RunInitializeOnLoadMethods(Assembly asm)
        {
            Type[] types;
            try { types = asm.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            var methods = types
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null && m.GetParameters().Length == 0)
                .ToList();
            foreach (var m in methods)
            {
                try { m.Invoke(null, null); }
                catch (Exception e) { Engine.WriteException(e); }
            }
        }
    }
}
