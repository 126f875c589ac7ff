/*
 * Pooled bullet tracer that moves along its right axis and hides itself after a lifetime taken
 * from its start and end points. Disabling it returns it to the pool.
 */
using UnityEngine;

public class Bullet : ExtendBehaviour2D
{
    private float timer;
    [HideInInspector]
    public Vector3 startPoint;
    [HideInInspector]
    public Vector3 endPoint;
    private float lifeTime;
    [HideInInspector]
    public float range = 5f;
    private float speed = 50f;
    private bool isStart = true;

    public override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        // On the first Start the object is disabled, and OnDisable then stores it in the pool.
        if (isStart)
        {
            isStart = false;
            gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // startPoint and endPoint must be set before enabling. Example: a distance of 10 gives 0.2
        // s, and at 50 × 0.7 = 35 units/s the bullet covers 7 units.
        lifeTime = Vector3.Distance(startPoint, endPoint) / speed;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        Vector3 newPos = transform.position;
        newPos += transform.right * speed * 0.7f * Time.deltaTime;
        transform.position = newPos;
        if (timer >= lifeTime)
        {
            timer = 0;
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        GameController.Instance.bulletPool.Store(this);
    }
}
