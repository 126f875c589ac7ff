// Stand-in for the LeanTween plug-in (tweening): one running tween. LeanTween advances it each frame: it sets
// the eased value between its start and end and, at the end, calls onComplete (or turns back when ping-ponging).
using System;
using UnityEngine;

public class LTDescr
{
    private readonly Action<float> apply;
    private float passed;
    private bool reversed;

    internal LTDescr(int id, GameObject gameObject, float time, Action<float> apply)
    {
        this.id = id;
        this.gameObject = gameObject;
        this.time = time;
        this.apply = apply;
        tweenType = LeanTweenType.linear;
    }

    public int id { get; private set; }

    /// <summary>The object the tween belongs to; the tween stops silently once it is destroyed.</summary>
    public GameObject gameObject { get; private set; }

    public float time { get; private set; }

    public LeanTweenType tweenType { get; private set; }

    public bool loopPingPong { get; private set; }

    public bool useEstimatedTime { get; private set; }

    public Action onComplete;

    internal bool cancelled;

    public LTDescr setEase(LeanTweenType easeType)
    {
        tweenType = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        loopPingPong = true;
        return this;
    }

    /// <summary>Advance with unscaled time (runs while the game is paused).</summary>
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        useEstimatedTime = useUnScaledTime;
        return this;
    }

    /// <summary>Moves the tween on by deltaTime; true when it has finished.</summary>
    internal bool Advance(float deltaTime)
    {
        passed += deltaTime;
        float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        apply(LeanTween.Ease(tweenType, reversed ? 1f - ratio : ratio));
        if (ratio < 1f)
        {
            return false;
        }
        if (loopPingPong)
        {
            reversed = !reversed;
            passed = 0f;
            return false;
        }
        return true;
    }
}
