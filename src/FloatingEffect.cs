using UnityEngine;
using System.Collections;

public class FloatingEffect : MonoBehaviour
{
    public float floatingTime;

    public float floatingRange;

    public LeanTweenType floatingUpType;

    public LeanTweenType floatingDownType;

    private void OnEnable()
    {
        StartCoroutine(StartFloating());
    }

    private void OnDisable()
    {
        LeanTween.cancel(gameObject);
    }

    IEnumerator StartFloating()
    {
        yield return new WaitForSeconds(0.5f);

        FloatUp();
    }

    private void FloatUp()
    {
        LeanTween.moveLocalY(gameObject, transform.localPosition.y + floatingRange, floatingTime)
            .setEase(floatingUpType).setOnComplete(FloatDown);
    }

    private void FloatDown()
    {
        LeanTween.moveLocalY(gameObject, transform.localPosition.y - floatingRange, floatingTime)
            .setEase(floatingDownType).setOnComplete(FloatUp);
    }
}
