using UnityEngine;

/// <summary>
/// The sniper's bullet trail: a line from where it is placed along its right, as long as the shot,
/// shown for lifeTime seconds; hiding puts it back in GameController.bulletTrailPool.
/// </summary>
public class SmokeTrailFake : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public float lifeTime = 0.3f;

    private float timer;

    public void CalculateLineAndActive(float length)
    {
        Vector3 start = transform.position;
        lineRenderer.SetPosition(0, start);
        lineRenderer.SetPosition(1, start + transform.right * length);
        timer = 0f;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= lifeTime)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        if (GameController.Instance != null && GameController.Instance.bulletTrailPool != null)
        {
            GameController.Instance.bulletTrailPool.Store(this);
        }
    }
}
