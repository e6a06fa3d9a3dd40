// Stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy,
// AndroidJavaRunnable, AndroidJNI, AndroidJNIHelper, jvalue). There is no Java VM: every call writes
// `[android] <class>.<member>(<args>)` and is answered by the class table in JavaClasses.cs, or by
// Java's zero value (a new object of an unknown class where an object is asked for).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal string className;
        internal object value;   // held value: java.lang.* boxes, HashMap / Bundle contents
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        internal IntPtr raw;

        private protected AndroidJavaObject() { }

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            JavaLayer.Run<object>(this, "new", args, false, false);
        }

        // An object the bridge hands out without a Java constructor call (no log line).
        internal static AndroidJavaObject Make(string className, object value = null)
            => new AndroidJavaObject { className = className, value = value };

        public void Call(string methodName, params object[] args) => JavaLayer.Run<object>(this, methodName, args, false, false);
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => JavaLayer.Run<ReturnType>(this, methodName, args, false, false);
        public void CallStatic(string methodName, params object[] args) => JavaLayer.Run<object>(this, methodName, args, true, false);
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => JavaLayer.Run<ReturnType>(this, methodName, args, true, false);
        public FieldType Get<FieldType>(string fieldName) => JavaLayer.Run<FieldType>(this, fieldName, null, false, true);
        public FieldType GetStatic<FieldType>(string fieldName) => JavaLayer.Run<FieldType>(this, fieldName, null, true, true);

        public IntPtr GetRawObject()
        {
            if (raw == IntPtr.Zero || !JavaLayer.handles.ContainsKey(raw)) raw = JavaLayer.NewHandle(this);
            return raw;
        }

        public IntPtr GetRawClass() => JavaLayer.NewHandle(className);

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { this.className = className; }
    }

    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }

        // Java calls the proxy: runs the C# method of that name (any access) with the given arguments.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            for (var t = GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
                if (m == null) continue;
                try
                {
                    m.Invoke(this, args);
                    return null;
                }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            throw new Exception("No such proxy method: " + javaInterface.className + "." + methodName);
        }
    }

#pragma warning disable CS8981 // Unity's own name
    public struct jvalue
    {
        public IntPtr l;
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
            => JavaLayer.NewHandle(new[] { methodName, signature });

        public static jvalue[] CreateJNIArgArray(object[] args) => args.Select(a => new jvalue { l = ((AndroidJavaObject)a).GetRawObject() }).ToArray();
    }

    public static class AndroidJNI
    {
        // Calls the method behind methodID on the object behind obj. Object arguments only (the game passes no primitives).
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            var self = (AndroidJavaObject)JavaLayer.handles[obj];
            var method = (string[])JavaLayer.handles[methodID];
            var a = args.Select(v => v.l == IntPtr.Zero ? null : JavaLayer.handles[v.l]).ToArray();
            var r = self.Call<AndroidJavaObject>(method[0], a);
            return r == null ? IntPtr.Zero : r.GetRawObject();
        }
    }

    // The bridge's core: dispatch, log form, raw handles and the main looper (callbacks on the next frame).
    internal static partial class JavaLayer
    {
        internal delegate object Handler(AndroidJavaObject self, object[] args);

        internal static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
        private static long nextHandle;
        private static readonly List<Action> posted = new List<Action>();
        private static AndroidMainLooper looper;

        static JavaLayer()
        {
            FrameRunner.Resetting += () =>
            {
                // Requests the network already answered are delivered now, so objects that outlive
                // the reset (the game's static module cache) are not left waiting; then all is dropped.
                var pending = posted.ToList();
                posted.Clear();
                foreach (var a in pending) try { a(); } catch (Exception) { }
                handles.Clear(); looper = null;
                firebase = null; rewardedVideoAd = null;
            };
        }

        internal static IntPtr NewHandle(object o)
        {
            var h = new IntPtr(++nextHandle);
            handles[h] = o;
            return h;
        }

        internal static T Run<T>(AndroidJavaObject self, string member, object[] args, bool isStatic, bool isField)
        {
            FrameRunner.Write("[android] " + self.className + "." + member + (isField ? "" : "(" + Args(args) + ")"));
            if (!Table.TryGetValue(self.className + "." + member, out var entry))
            {
                if (typeof(T) == typeof(AndroidJavaObject))
                    return (T)(object)AndroidJavaObject.Make(isStatic ? self.className : "java.lang.Object");
                return default(T);
            }
            var r = entry is Handler h ? h(self, args) : entry;
            if (r == null) return default(T);
            return (T)r;
        }

        // Runs an action on the next engine frame (Java callbacks that come later, like a filled ad request).
        internal static void Post(Action action)
        {
            posted.Add(action);
            if (looper == null)
            {
                var go = new GameObject("~AndroidMainLooper");
                Object.DontDestroyOnLoad(go);
                looper = go.AddComponent<AndroidMainLooper>();
            }
        }

        internal static void RunPosted()
        {
            for (int n = posted.Count; n > 0 && posted.Count > 0; n--)
            {
                var a = posted[0];
                posted.RemoveAt(0);
                a();
            }
        }

        internal static string Args(object[] args) => string.Join(", ", args.Select(Show));

        // Log form of a value.
        internal static string Show(object v)
        {
            switch (v)
            {
                case null: return "null";
                case string s: return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\"";
                case bool b: return b ? "true" : "false";
                case AndroidJavaRunnable _: return "Runnable";
                case AndroidJavaProxy p: return SimpleName(p.javaInterface.className);
                case AndroidJavaObject o:
                    if (o.value is IDictionary) return SimpleName(o.className) + Show(o.value);
                    return o.value != null ? Show(o.value) : SimpleName(o.className);
                case IDictionary d:
                    return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => (k is string ks ? ks : Show(k)) + "=" + Show(d[k]))) + "}";
                default: return Convert.ToString(v, CultureInfo.InvariantCulture);
            }
        }

        private static string SimpleName(string cls) => cls.Substring(cls.LastIndexOf('.') + 1);
    }

    // Runs the callbacks posted to the Android main looper, one engine frame later.
    internal sealed class AndroidMainLooper : MonoBehaviour
    {
        private void Update() => JavaLayer.RunPosted();
    }
}
