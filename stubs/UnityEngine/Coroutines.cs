// Stand-in for Unity: coroutines and the yield instructions (WaitForSeconds, WaitUntil, AsyncOperation, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    // Scene loads/unloads and web requests; done when the engine says so
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Finish()
        {
            if (isDone) return;
            isDone = true;
            completed?.Invoke(this);
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Clear() => running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (Object.IsNull(owner) || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner?.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            running.Add(co);
            Step(co, false);   // runs to the first yield at once
            return co;
        }

        internal static void Stop(Coroutine co) { if (co != null) { co.done = true; running.Remove(co); } }
        internal static void Stop(MonoBehaviour mb, IEnumerator e) =>
            running.Where(c => c.owner == mb && ReferenceEquals(c.root, e)).ToList().ForEach(Stop);
        internal static void StopAll(MonoBehaviour mb) => running.Where(c => ReferenceEquals(c.owner, mb)).ToList().ForEach(Stop);

        // Advances until the coroutine waits on something not yet ready, or ends
        static void Step(Coroutine co, bool endPhase)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { Stop(co); return; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Engine.WriteException(e); Stop(co); return; }
                if (!moved) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = Time.frameCount + (endPhase && y is WaitForEndOfFrame ? 1 : 0);
                if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endPhase)
        {
            var y = co.wait;
            if (y is WaitForEndOfFrame) return endPhase && Time.frameCount >= co.waitFrame;
            if (endPhase || Time.frameCount <= co.waitFrame) return false;
            switch (y)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= co.waitUntil - 1e-5f;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
            }
            // anything with isDone (WWW and the like)
            var p = y.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance);
            return p == null || (bool)p.GetValue(y);
        }

        internal static void Tick(bool endPhase)
        {
            foreach (var co in running.ToList())
            {
                if (co.done) continue;
                if (Object.IsNull(co.owner) || !co.owner.gameObject.activeInHierarchy) { Stop(co); continue; }  // ends with its object
                bool ready;
                try { ready = Ready(co, endPhase); }
                catch (Exception e) { Engine.WriteException(e); Stop(co); continue; }
                if (ready) Step(co, endPhase);
            }
        }
    }
}
