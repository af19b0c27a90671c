// Stand-in for LeanTween (LeanTween, LTDescr), written from this project's callers.
// Tweens run on the simulated clock: a hidden behaviour on a lazily created GameObject advances them in its Update.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>One running tween or delayed call.</summary>
public class LTDescr
{
    internal float time;
    internal float passed;
    internal float from;
    internal float to;
    internal GameObject target;
    internal Action<float> apply;
    internal Action onComplete;
    Action<float> onUpdate;

    /// <summary>Calls the action with the tweened value on every update.</summary>
    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate += onUpdate;
        return this;
    }

    /// <summary>Advances by dt; true when the tween is over.</summary>
    internal bool Advance(float dt)
    {
        if (apply != null && target == null) return true;
        passed += dt;
        float t = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        float val = from + (to - from) * t;
        if (apply != null) apply(val);
        if (onUpdate != null) onUpdate(val);
        if (t < 1f) return false;
        if (onComplete != null) onComplete();
        return true;
    }
}

public static class LeanTween
{
    static LeanTweenDriver driver;
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        FrameDriver.OnReset += () => { tweens.Clear(); driver = null; };
    }

    static LTDescr Add(LTDescr d)
    {
        if (driver == null)
        {
            tweens.Clear();
            var go = new GameObject("~LeanTween");
            driver = go.AddComponent<LeanTweenDriver>();
        }
        tweens.Add(d);
        return d;
    }

    /// <summary>Calls the action once, after delay seconds.</summary>
    public static LTDescr delayedCall(float delay, Action callback)
    {
        return Add(new LTDescr { time = delay, onComplete = callback });
    }

    /// <summary>Tweens a value from one number to another over time seconds (linear).</summary>
    public static LTDescr value(float from, float to, float time)
    {
        return Add(new LTDescr { time = time, from = from, to = to });
    }

    /// <summary>Moves the object's world y position to the given y over time seconds (linear).</summary>
    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(new LTDescr
        {
            time = time, from = t.position.y, to = to, target = gameObject,
            apply = y => { Vector3 p = t.position; p.y = y; t.position = p; }
        });
    }
}

/// <summary>The hidden behaviour that advances the tweens each frame.</summary>
public class LeanTweenDriver : MonoBehaviour
{
    void Update()
    {
        var list = LeanTween.tweens;
        foreach (var d in list.ToArray())
            if (d.Advance(Time.deltaTime)) list.Remove(d);
    }
}
