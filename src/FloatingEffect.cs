/*
 * Bobs the object up and down by floatingRange in an endless LeanTween loop. OnEnable records the
 * starting y, waits 0.5 s, then alternates FloatUp and FloatDown through their completion
 * callbacks. OnDisable cancels the loop and restores the recorded y.
 */
using UnityEngine;
using System.Collections;

public class FloatingEffect : MonoBehaviour
{
    public float floatingTime;

    public float floatingRange;

    public LeanTweenType floatingUpType;

    public LeanTweenType floatingDownType;

    private float baseY;

    private void OnEnable()
    {
        baseY = transform.localPosition.y;
        StartCoroutine(StartFloating());
    }

    private void OnDisable()
    {
        LeanTween.cancel(gameObject);
        Vector3 pos = transform.localPosition;
        pos.y = baseY;
        transform.localPosition = pos;
    }

    IEnumerator StartFloating()
    {
        yield return new WaitForSeconds(0.5f);

        FloatUp();
    }

    private void FloatUp()
    {
        // Each target is taken from the current position, so each leg covers the full range from
        // wherever the previous leg ended.
        LeanTween.moveLocalY(gameObject, transform.localPosition.y + floatingRange, floatingTime)
            .setEase(floatingUpType).setOnComplete(FloatDown);
    }

    private void FloatDown()
    {
        LeanTween.moveLocalY(gameObject, transform.localPosition.y - floatingRange, floatingTime)
            .setEase(floatingDownType).setOnComplete(FloatUp);
    }
}
