// Stand-in for LeanTween (Dented Pixel's tween library), written from the game's calls:
// move / scale / delayedCall / cancel and LTDescr's setOnComplete / setEase / setLoopType.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutCubic, pingPong }

public class LTDescr
{
    internal enum Kind { Move, MoveAnchored, Scale, Delay }

    internal Kind kind;
    internal GameObject target;      // null for delayedCall
    internal Transform trans;
    internal RectTransform rect;
    internal Vector3 from, to;
    internal float time, passed;
    internal bool forward = true;    // pingPong direction
    internal bool removed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal bool pingPong;
    internal Action onComplete;

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setLoopType(LeanTweenType loopType) { pingPong = loopType == LeanTweenType.pingPong; return this; }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static Driver driver;

    static LeanTween()
    {
        // Reset destroys the driver object; drop every tween with it.
        FrameRunner.Resetting += () => { tweens.Clear(); driver = null; };
    }

    public static LTDescr move(GameObject gameObject, Vector2 to, float time)
    {
        // As LeanTween does: a 2D target keeps the current z.
        return add(new LTDescr { kind = LTDescr.Kind.Move, target = gameObject, trans = gameObject.transform,
            from = gameObject.transform.position, to = new Vector3(to.x, to.y, gameObject.transform.position.z), time = time });
    }

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return add(new LTDescr { kind = LTDescr.Kind.MoveAnchored, target = rectTrans.gameObject, rect = rectTrans,
            from = rectTrans.anchoredPosition, to = to, time = time });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return add(new LTDescr { kind = LTDescr.Kind.Scale, target = gameObject, trans = gameObject.transform,
            from = gameObject.transform.localScale, to = to, time = time });
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return add(new LTDescr { kind = LTDescr.Kind.Delay, time = delayTime, onComplete = callback });
    }

    // Drops the object's tweens where they stand; no onComplete.
    public static void cancel(GameObject gameObject)
    {
        if (gameObject is null) return;
        foreach (var t in tweens)
            if (ReferenceEquals(t.target, gameObject)) t.removed = true;
        tweens.RemoveAll(t => t.removed);
    }

    static LTDescr add(LTDescr tween)
    {
        if (driver == null)
        {
            var go = new GameObject("~LeanTween");
            driver = go.AddComponent<Driver>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
        tweens.Add(tween);
        return tween;
    }

    // One frame: tweens started during it wait for the next one. An onComplete that throws is
    // logged as an exception and the other tweens go on.
    static void step(float dt)
    {
        foreach (var t in tweens.ToArray())
        {
            if (t.removed) continue;
            if (t.kind != LTDescr.Kind.Delay && t.target == null) { t.removed = true; continue; }  // destroyed

            t.passed += dt;
            bool done = false;
            float ratio;
            if (t.pingPong && t.time > 0)
            {
                while (t.passed >= t.time) { t.passed -= t.time; t.forward = !t.forward; }
                ratio = t.passed / t.time;
                if (!t.forward) ratio = 1 - ratio;
            }
            else if (t.passed >= t.time) { ratio = 1; done = true; }
            else ratio = t.passed / t.time;

            apply(t, done ? t.to : t.from + (t.to - t.from) * eased(t.ease, ratio));
            if (!done) continue;

            t.removed = true;
            tweens.Remove(t);
            try { t.onComplete?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
        tweens.RemoveAll(t => t.removed);
    }

    static float eased(LeanTweenType ease, float r)
    {
        if (ease != LeanTweenType.easeOutCubic) return r;
        r -= 1;
        return r * r * r + 1;
    }

    static void apply(LTDescr t, Vector3 v)
    {
        switch (t.kind)
        {
            case LTDescr.Kind.Move: t.trans.position = v; break;
            case LTDescr.Kind.MoveAnchored: t.rect.anchoredPosition = v; break;
            case LTDescr.Kind.Scale: t.trans.localScale = v; break;
        }
    }

    // The hidden object that advances the tweens on every engine frame, across scene loads.
    class Driver : MonoBehaviour
    {
        void Update() { step(Time.deltaTime); }
    }
}
