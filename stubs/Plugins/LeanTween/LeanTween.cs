// Stand-in for the LeanTween plug-in (tweening). Tweens advance with the frames: the first tween creates a
// "~LeanTween" object kept by DontDestroyOnLoad whose Update moves every tween on by Time.deltaTime (or the
// unscaled delta), sets the eased value on its target and calls onComplete at the end. A tween whose object is
// destroyed stops without completing, as in the plug-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeanTween : MonoBehaviour
{
    /// <summary>
    /// Tweens are kept in a list that grows without limit, unlike the plug-in, which holds them in
    /// a fixed-size pool and logs an error when it runs out of room.
    /// </summary>
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static LeanTween runner;
    private static int lastId;

    public static void init()
    {
        if (runner != null)
        {
            return;
        }
        // A new runner means a new world (the host reset everything): tweens of the old one are dropped.
        tweens.Clear();
        GameObject holder = new GameObject("~LeanTween");
        DontDestroyOnLoad(holder);
        runner = holder.AddComponent<LeanTween>();
    }

    private void Update()
    {
        if (runner != this)
        {
            return;
        }
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.cancelled)
            {
                continue;
            }
            if (tween.gameObject == null)
            {
                Remove(tween);
                continue;
            }
            if (tween.Advance(tween.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime))
            {
                Remove(tween);
                if (tween.onComplete != null)
                {
                    tween.onComplete();
                }
            }
        }
    }

    #region Tweens

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, r => callOnUpdate(from + (to - from) * r));
    }

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
    {
        return Add(gameObject, time, r => callOnUpdate(Blend(from, to, r)));
    }

    public static LTDescr moveY(RectTransform rectTrans, float to, float time)
    {
        // The start value is read at the call, as in the other property tweens below; the plug-in
        // reads it when the tween starts, on its first update, so a change made before that frame
        // is overwritten here.
        float from = rectTrans.anchoredPosition.y;
        return Add(rectTrans.gameObject, time, r =>
        {
            Vector2 position = rectTrans.anchoredPosition;
            rectTrans.anchoredPosition = new Vector2(position.x, from + (to - from) * r);
        });
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform transform = gameObject.transform;
        float from = transform.localPosition.y;
        return Add(gameObject, time, r =>
        {
            Vector3 position = transform.localPosition;
            transform.localPosition = new Vector3(position.x, from + (to - from) * r, position.z);
        });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        Vector3 from = transform.localScale;
        return Add(gameObject, time, r => transform.localScale = new Vector3(
            from.x + (to.x - from.x) * r, from.y + (to.y - from.y) * r, from.z + (to.z - from.z) * r));
    }

    public static LTDescr scaleX(GameObject gameObject, float to, float time)
    {
        Transform transform = gameObject.transform;
        float from = transform.localScale.x;
        return Add(gameObject, time, r =>
        {
            Vector3 scale = transform.localScale;
            transform.localScale = new Vector3(from + (to - from) * r, scale.y, scale.z);
        });
    }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        Transform transform = gameObject.transform;
        float from = transform.localScale.y;
        return Add(gameObject, time, r =>
        {
            Vector3 scale = transform.localScale;
            transform.localScale = new Vector3(scale.x, from + (to - from) * r, scale.z);
        });
    }

    /// <summary>Tweens the colour of the object's SpriteRenderer.</summary>
    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        Color from = GetColor(gameObject);
        return Add(gameObject, time, r => SetColor(gameObject, Blend(from, to, r)));
    }

    /// <summary>Tweens the alpha of the object's SpriteRenderer.</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        float from = GetColor(gameObject).a;
        return Add(gameObject, time, r =>
        {
            Color colour = GetColor(gameObject);
            colour.a = from + (to - from) * r;
            SetColor(gameObject, colour);
        });
    }

    /// <summary>Tweens the alpha of the UI graphic (Image, Text, ...) on the rect.</summary>
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        Graphic graphic = rectTrans.GetComponent<Graphic>();
        float from = graphic != null ? graphic.color.a : 1f;
        return Add(rectTrans.gameObject, time, r =>
        {
            if (graphic != null)
            {
                Color colour = graphic.color;
                colour.a = from + (to - from) * r;
                graphic.color = colour;
            }
        });
    }

    #endregion

    #region Cancel

    /// <summary>Stops every tween of the object, without completing them.</summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (ReferenceEquals(tween.gameObject, gameObject))
            {
                Remove(tween);
            }
        }
    }

    /// <summary>Stops the tween of that id, without completing it.</summary>
    public static void cancel(int uniqueId)
    {
        LTDescr tween = tweens.Find(t => t.id == uniqueId);
        if (tween != null)
        {
            Remove(tween);
        }
    }

    public static void cancelAll()
    {
        cancelAll(false);
    }

    /// <summary>Stops every tween; with callComplete, calls their onComplete (values stay where they are).</summary>
    public static void cancelAll(bool callComplete)
    {
        LTDescr[] stopped = tweens.ToArray();
        foreach (LTDescr tween in stopped)
        {
            Remove(tween);
        }
        if (!callComplete)
        {
            return;
        }
        foreach (LTDescr tween in stopped)
        {
            if (tween.onComplete != null)
            {
                tween.onComplete();
            }
        }
    }

    #endregion

    #region Helpers

    private static LTDescr Add(GameObject gameObject, float time, Action<float> apply)
    {
        init();
        // Ids run 1, 2, 3 and so on and are never reused, whereas in the plug-in a tween's id also
        // packs its pool slot with a reuse counter.
        LTDescr tween = new LTDescr(++lastId, gameObject, time, apply);
        tweens.Add(tween);
        return tween;
    }

    private static void Remove(LTDescr tween)
    {
        tween.cancelled = true;
        tweens.Remove(tween);
    }

    private static Color Blend(Color from, Color to, float r)
    {
        return new Color(from.r + (to.r - from.r) * r, from.g + (to.g - from.g) * r, from.b + (to.b - from.b) * r, from.a + (to.a - from.a) * r);
    }

    private static Color GetColor(GameObject gameObject)
    {
        // Only a SpriteRenderer is used: without one the colour reads as white and nothing is set,
        // whereas the plug-in then tweens the renderer's material colour.
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        return sprite != null ? sprite.color : Color.white;
    }

    private static void SetColor(GameObject gameObject, Color colour)
    {
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        if (sprite != null)
        {
            sprite.color = colour;
        }
    }

    /// <summary>The eased ratio (0 to 1, overshooting for back and elastic) of a linear ratio.</summary>
    internal static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutQuad: return Out(Quad, t);
            case LeanTweenType.easeInOutQuad: return InOut(Quad, t);
            case LeanTweenType.easeOutQuart: return Out(Quart, t);
            case LeanTweenType.easeOutExpo: return Out(Expo, t);
            case LeanTweenType.easeInOutExpo: return InOut(Expo, t);
            case LeanTweenType.easeOutCirc: return Out(Circ, t);
            case LeanTweenType.easeOutBounce: return Out(Bounce, t);
            case LeanTweenType.easeInBack: return In(Back, t);
            case LeanTweenType.easeOutElastic: return Out(Elastic, t);
            default:
                // linear, and animationCurve, whose curve this stand-in does not hold.
                return t;
        }
    }

    private static float In(Func<float, float> ease, float t)
    {
        return ease(t);
    }

    private static float Out(Func<float, float> ease, float t)
    {
        return 1f - ease(1f - t);
    }

    private static float InOut(Func<float, float> ease, float t)
    {
        return t < 0.5f ? ease(2f * t) / 2f : 1f - ease(2f - 2f * t) / 2f;
    }

    private static float Quad(float t) { return t * t; }
    private static float Quart(float t) { return t * t * t * t; }
    private static float Expo(float t) { return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f)); }
    private static float Circ(float t) { return 1f - Mathf.Sqrt(1f - t * t); }
    private static float Back(float t) { return t * t * (2.70158f * t - 1.70158f); }

    private static float Elastic(float t)
    {
        return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
    }

    private static float Bounce(float t)
    {
        // The in-form of the bounce: 1 minus the classic out-bounce of 1 - t.
        float u = 1f - t;
        float outBounce;
        if (u < 1f / 2.75f)
        {
            outBounce = 7.5625f * u * u;
        }
        else if (u < 2f / 2.75f)
        {
            u -= 1.5f / 2.75f;
            outBounce = 7.5625f * u * u + 0.75f;
        }
        else if (u < 2.5f / 2.75f)
        {
            u -= 2.25f / 2.75f;
            outBounce = 7.5625f * u * u + 0.9375f;
        }
        else
        {
            u -= 2.625f / 2.75f;
            outBounce = 7.5625f * u * u + 0.984375f;
        }
        return 1f - outBounce;
    }

    #endregion
}
