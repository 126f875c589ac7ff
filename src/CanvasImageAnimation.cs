using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a sprite sequence on a UI Image, e.g. a chat emoticon. It starts again from the first
/// frame each time it is enabled; without loop it hides itself after the last frame.
/// </summary>
public class CanvasImageAnimation : MonoBehaviour
{
    public Image image;
    public Sprite[] frames;
    public float framesPerSecond = 12f;
    public bool loop = true;

    private float timer;
    private int frameIndex;

    void OnEnable()
    {
        timer = 0f;
        frameIndex = 0;
        ShowFrame();
    }

    void Update()
    {
        if (frames == null || frames.Length == 0 || framesPerSecond <= 0f)
        {
            return;
        }

        timer += Time.deltaTime;
        float frameTime = 1f / framesPerSecond;
        while (timer >= frameTime)
        {
            timer -= frameTime;
            frameIndex++;
            if (frameIndex >= frames.Length)
            {
                if (!loop)
                {
                    gameObject.SetActive(false);
                    return;
                }
                frameIndex = 0;
            }
        }
        ShowFrame();
    }

    private void ShowFrame()
    {
        if (image != null && frames != null && frameIndex < frames.Length)
        {
            image.sprite = frames[frameIndex];
        }
    }
}
