/*
 * Blinks every SpriteRenderer on this object and its children while it is enabled. Each renderer
 * runs its own loop, fading from its original color to minFadingAlpha and back, with FadeOff and
 * FadeOn chained through completion callbacks. Original colors are captured once in Awake.
 * OnDisable cancels each loop and tweens every renderer back to its original color once, without
 * looping.
 */
using UnityEngine;

public class UndamageabeEffect : MonoBehaviour
{
    public float fadingTime = 0.12f;

    [Range(0.0f, 1.0f)]
    public float minFadingAlpha = 0.1f;

    private SpriteRenderer[] children;

    private Color[] originalColor;

    public LeanTweenType fadeOffType;

    public LeanTweenType fadeOnType;

    public RendererType rendererType;

    void Awake()
    {
        // Captured once, so sprites added as children after Awake do not blink.
        children = gameObject.GetComponentsInChildren<SpriteRenderer>();

        originalColor = new Color[children.Length];

        for (int i = 0; i < children.Length; i++)
        {
            originalColor[i] = children[i].color;
        }
    }

    private void OnEnable()
    {
        for (int i = 0; i < children.Length; i++)
        {
            FadeOff(i);
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < children.Length; i++)
        {
            LeanTween.cancel(children[i].gameObject);

            // Passing false gives a single fade back with no callback, so the loop does not
            // restart.
            FadeOn(i, false);
        }
    }

    private void FadeOff(int index)
    {
        Color tempColor = originalColor[index];

        tempColor.a = minFadingAlpha;

        // The lambda captures this call's index parameter, so each renderer's loop keeps its own
        // slot in the arrays.
        LeanTween.color(children[index].gameObject, tempColor, fadingTime).setEase(fadeOffType).setOnComplete(() =>
            {
                FadeOn(index, true);
            });
    }

    private void FadeOn(int index, bool isContinue)
    {
        if (isContinue)
        {
            LeanTween.color(children[index].gameObject, originalColor[index], fadingTime).setEase(fadeOnType).setOnComplete(() =>
            {
                FadeOff(index);
            });
        }
        else
        {
            LeanTween.color(children[index].gameObject, originalColor[index], fadingTime).setEase(fadeOnType);
        }

    }

    public enum RendererType
    {
        Mesh,

        Sprite
    }
}
