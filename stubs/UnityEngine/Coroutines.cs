// Stand-in for Unity: coroutines and the yield instructions (WaitForSeconds, WaitUntil, AsyncOperation, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal object wait;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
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

    // Scene unloads and web requests; done when the engine says so
    public class AsyncOperation
    {
        public bool isDone { get; private set; }
        internal void Finish() => isDone = true;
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
            running.Add(co);
            Step(co, false);   // runs to the first yield at once
            return co;
        }

        internal static void Stop(Coroutine co) { if (co != null) { co.done = true; running.Remove(co); } }

        // Advances to the coroutine's next yield, or ends it
        static void Step(Coroutine co, bool endPhase)
        {
            if (co.done) return;
            bool moved;
            try { moved = co.root.MoveNext(); }
            catch (Exception e) { Engine.WriteException(e); Stop(co); return; }
            if (!moved) { Stop(co); return; }
            var y = co.root.Current;
            co.wait = y;
            co.waitFrame = Time.frameCount + (endPhase && y is WaitForEndOfFrame ? 1 : 0);
            if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
        }

        static bool Ready(Coroutine co, bool endPhase)
        {
            var y = co.wait;
            if (y is WaitForEndOfFrame) return endPhase && Time.frameCount >= co.waitFrame;
            if (endPhase || Time.frameCount <= co.waitFrame) return false;
            switch (y)
            {
                case WaitForSeconds _: return Time.time >= co.waitUntil - 1e-5f;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation op: return op.isDone;
            }
            // Any other yield value, including a nested Coroutine or IEnumerator, resumes on the
            // next frame here, whereas Unity waits for the nested routine to finish first.
            return true;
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
