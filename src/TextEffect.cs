using UnityEngine;

/// <summary>
/// A floating damage number: it rises for lifeTime seconds and then hides, which puts it back in
/// GameController.damageTextPool for the next hit.
/// </summary>
public class TextEffect : MonoBehaviour
{
    public TextMesh textMesh;
    public float lifeTime = 0.8f;
    public float riseSpeed = 1.5f;

    private float timer;

    void OnEnable()
    {
        timer = 0f;
    }

    void Update()
    {
        timer += Time.deltaTime;
        transform.position += Vector3.up * riseSpeed * Time.deltaTime;
        if (timer >= lifeTime)
        {
            // Detached first, so the number does not follow the soldier into a later reuse.
            transform.parent = null;
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        if (GameController.Instance != null && GameController.Instance.damageTextPool != null)
        {
            GameController.Instance.damageTextPool.Store(this);
        }
    }
}
