// Stand-in for LeanTween (the Unity tweening library), written for this project: the calls the
// game makes (move, moveX, moveY, scale, rotateZ, alpha, color, delayedCall, cancel) and LTDescr's
// chained setters. Tweens run each frame on a hidden runner object kept across scenes, by
// Time.deltaTime after their delay, along the ease curve their LeanTweenType names; at the end
// they set the final value, then repeat or call onComplete. alpha/color act on the SpriteRenderers
// and UI Graphics (TextMesh Pro texts included) of the object and its children.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
    easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
    easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce,
    easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
}

public class LTDescr
{
    internal enum Kind { Move, MoveX, MoveY, Scale, RotateZ, Alpha, Color, Call }

    internal GameObject target;
    internal bool hasTarget, started, done;
    internal Kind kind;
    internal Vector3 from, to;
    internal Color fromColor, toColor;
    internal float time, delay, passed;
    internal int loops = 1; // runs left; negative: forever
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onComplete;
    internal Action<float> onUpdate;
    internal SpriteRenderer[] sprites;
    internal Graphic[] graphics;

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
    public LTDescr setTime(float time) { this.time = time; return this; }
    /// <summary>Runs the tween this many times in all (-1: forever), each run from the start value.</summary>
    public LTDescr setRepeat(int repeat) { loops = repeat == 0 ? 1 : repeat; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    /// <summary>Called each frame with the tweened value (x, y, angle or alpha; the eased ratio for vectors and colours).</summary>
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }

    /// <summary>Reads the start value once the delay is over.</summary>
    private void Begin()
    {
        started = true;
        if (!hasTarget) return;
        Transform t = target.transform;
        switch (kind)
        {
            case Kind.Move: case Kind.MoveX: case Kind.MoveY: from = t.position; break;
            case Kind.Scale: from = t.localScale; break;
            case Kind.RotateZ: from = t.localEulerAngles; break;
            case Kind.Alpha: case Kind.Color:
                sprites = target.GetComponentsInChildren<SpriteRenderer>(true);
                graphics = target.GetComponentsInChildren<Graphic>(true);
                fromColor = sprites.Length > 0 ? sprites[0].color : graphics.Length > 0 ? graphics[0].color : Color.white;
                from.x = fromColor.a;
                break;
        }
    }

    /// <summary>Sets the value for the eased ratio e; returns the float passed to onUpdate.</summary>
    private float Apply(float e)
    {
        if (!hasTarget) return e;
        Transform t = target.transform;
        float v = from.x + (to.x - from.x) * e;
        switch (kind)
        {
            case Kind.Move: t.position = from + (to - from) * e; return e;
            case Kind.MoveX: Vector3 p = t.position; p.x = v; t.position = p; return v;
            case Kind.MoveY: v = from.y + (to.y - from.y) * e; p = t.position; p.y = v; t.position = p; return v;
            case Kind.Scale: t.localScale = from + (to - from) * e; return e;
            case Kind.RotateZ: Vector3 r = t.localEulerAngles; v = from.z + (to.z - from.z) * e; t.localEulerAngles = new Vector3(r.x, r.y, v); return v;
            case Kind.Alpha:
                foreach (SpriteRenderer s in sprites) if (s) { Color c = s.color; c.a = v; s.color = c; }
                foreach (Graphic g in graphics) if (g) { Color c = g.color; c.a = v; g.color = c; }
                return v;
            default:
                Color col = fromColor + (toColor - fromColor) * e;
                foreach (SpriteRenderer s in sprites) if (s) s.color = col;
                foreach (Graphic g in graphics) if (g) g.color = col;
                return e;
        }
    }

    /// <summary>Advances by dt; returns false once the tween is over.</summary>
    internal bool Tick(float dt)
    {
        if (done) return false;
        if (hasTarget && target == null) return false;
        if (!started)
        {
            delay -= dt;
            if (delay > 0) return true;
            dt = -delay; // the rest of the frame after the delay
            Begin();
        }
        passed += dt;
        bool end = passed >= time;
        float v = Apply(end ? 1f : LeanTween.Ease(ease, passed / time));
        if (onUpdate != null) onUpdate(v);
        if (!end || done) return !done;
        if (loops != 1)
        {
            if (loops > 0) loops--;
            passed = time > 0 ? passed - time : 0; // the next run starts from the start value
            return true;
        }
        done = true;
        if (onComplete != null) onComplete();
        return false;
    }
}

public class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static Runner runner;

    static LeanTween() { StandIn.Resetting += () => { tweens.Clear(); runner = null; }; }

    /// <summary>The hidden object whose Update runs the tweens.</summary>
    private class Runner : MonoBehaviour
    {
        private void Update()
        {
            float dt = Time.deltaTime;
            foreach (LTDescr d in tweens.ToArray())
                if (!d.Tick(dt)) tweens.Remove(d);
        }
    }

    private static LTDescr Add(GameObject target, LTDescr.Kind kind, Vector3 to, float time)
    {
        if (runner == null)
        {
            tweens.Clear();
            var go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        var d = new LTDescr { target = target, hasTarget = !ReferenceEquals(target, null), kind = kind, to = to, time = time };
        tweens.Add(d);
        return d;
    }

    public static LTDescr move(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.Kind.Move, to, time); }
    /// <summary>Keeps the object's z, as LeanTween does for a 2D target.</summary>
    public static LTDescr move(GameObject go, Vector2 to, float time) { return move(go, new Vector3(to.x, to.y, go.transform.position.z), time); }
    public static LTDescr moveX(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.MoveX, new Vector3(to, 0, 0), time); }
    public static LTDescr moveY(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.MoveY, new Vector3(0, to, 0), time); }
    public static LTDescr scale(GameObject go, Vector3 to, float time) { return Add(go, LTDescr.Kind.Scale, to, time); }
    public static LTDescr rotateZ(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.RotateZ, new Vector3(0, 0, to), time); }
    public static LTDescr alpha(GameObject go, float to, float time) { return Add(go, LTDescr.Kind.Alpha, new Vector3(to, 0, 0), time); }
    public static LTDescr color(GameObject go, Color to, float time) { LTDescr d = Add(go, LTDescr.Kind.Color, Vector3.zero, time); d.toColor = to; return d; }
    public static LTDescr delayedCall(float delayTime, Action callback) { return Add(null, LTDescr.Kind.Call, Vector3.zero, delayTime).setOnComplete(callback); }

    /// <summary>Stops the object's tweens without completing them.</summary>
    public static void cancel(GameObject go)
    {
        foreach (LTDescr d in tweens)
            if (d.hasTarget && (object)d.target == go) d.done = true;
        tweens.RemoveAll(d => d.done);
    }


    /// <summary>The eased ratio for t in [0, 1] (Robert Penner's curves).</summary>
    public static float Ease(LeanTweenType type, float t)
    {
        if (type <= LeanTweenType.linear) return t;
        int n = (int)type - (int)LeanTweenType.easeOutQuad;
        int family = n / 3, variant = n % 3; // quad..elastic; the first three are ordered out, in, inOut
        if (family == 0) variant = variant == 0 ? 1 : variant == 1 ? 0 : 2;
        // variant: 0 in, 1 out, 2 inOut; out and inOut are built from the in curve
        if (variant == 0) return In(family, t, false);
        if (variant == 1) return 1 - In(family, 1 - t, false);
        return t < 0.5f ? In(family, 2 * t, true) / 2 : 1 - In(family, 2 - 2 * t, true) / 2;
    }

    private static float In(int family, float t, bool inOut)
    {
        switch (family)
        {
            case 0: return t * t;
            case 1: return t * t * t;
            case 2: return t * t * t * t;
            case 3: return t * t * t * t * t;
            case 4: return 1 - Mathf.Cos(t * Mathf.PI / 2);
            case 5: return t <= 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
            case 6: return 1 - Mathf.Sqrt(Mathf.Max(0, 1 - t * t));
            case 7: return 1 - BounceOut(1 - t);
            case 8: float s = inOut ? 1.70158f * 1.525f : 1.70158f; return t * t * ((s + 1) * t - s);
            default: return t <= 0 ? 0 : t >= 1 ? 1 : -Mathf.Pow(2, 10 * (t - 1)) * Mathf.Sin((t - 1.075f) * 2 * Mathf.PI / 0.3f);
        }
    }

    private static float BounceOut(float t)
    {
        if (t < 1 / 2.75f) return 7.5625f * t * t;
        if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
