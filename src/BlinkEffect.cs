/*
 * Makes an object pulse its transparency in an endless loop while it is enabled. OnEnable builds a
 * faded copy of the stored color and calls FadeOff, whose LeanTween completion calls FadeOn, which
 * in turn calls FadeOff again. In Mesh mode the loop tweens alpha between minFadingAlpha and 1; in
 * Sprite mode it tweens the SpriteRenderer color between the faded copy and the color captured in
 * Awake. OnDisable cancels every tween on the object and writes the stored color back.
 */
using UnityEngine;

public class BlinkEffect : MonoBehaviour
{
    public float fadingTime;

    [Range(0.0f, 1.0f)]
    public float minFadingAlpha;

    public LeanTweenType fadeOffType;

    public LeanTweenType fadeOnType;

    public RendererType rendererType;

    /// <summary>
    /// Captured in Awake only when rendererType is Sprite; it is the bright end of the Sprite loop
    /// and the color restored in OnDisable.
    /// </summary>
    private Color originColor;

    private Color newColor;

    private SpriteRenderer renderer;

    void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();

        if (rendererType == RendererType.Sprite)
        {
            originColor = renderer.color;
        }
    }

    private void OnEnable()
    {
        newColor.r = originColor.r;

        newColor.g = originColor.g;

        newColor.b = originColor.b;

        // Keeps the original RGB so that only the alpha changes during the Sprite fade.
        newColor.a = minFadingAlpha;

        FadeOff();
    }

    private void OnDisable()
    {
        LeanTween.cancel(gameObject);

        if (renderer != null)
        {
            renderer.color = originColor;
        }
    }

    private void FadeOff()
    {
        switch (rendererType)
        {
            case RendererType.Mesh:

                // Each leg's completion starts the opposite leg, so the pulse runs until
                // LeanTween.cancel in OnDisable stops it.
                LeanTween.alpha(gameObject, minFadingAlpha, fadingTime).setEase(fadeOffType).setOnComplete(FadeOn);

                break;
            case RendererType.Sprite:

                LeanTween.color(gameObject, newColor, fadingTime).setEase(fadeOffType).setOnComplete(FadeOn);

                break;
        }
    }

    private void FadeOn()
    {
        switch (rendererType)
        {
            case RendererType.Mesh:

                LeanTween.alpha(gameObject, 1.0f, fadingTime).setEase(fadeOnType).setOnComplete(FadeOff);

                break;
            case RendererType.Sprite:

                LeanTween.color(gameObject, originColor, fadingTime).setEase(fadeOnType).setOnComplete(FadeOff);

                break;

        }
    }

    public enum RendererType
    {
        Mesh,

        Sprite
    }
}
