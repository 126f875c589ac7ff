/*
 * Moves the camera toward its target each LateUpdate, nudged by the input axes, clamped so the
 * view stays inside four limit points, and smoothed with a lerp. It also moves a far background
 * for parallax and applies shake. Shake state is static, so AddShake from any source, such as the
 * rocket explosion, affects every instance. ChangeTarget switches targets either immediately or
 * after a 1.5-second coroutine, and setting Target directly cancels any pending switch.
 */
using System.Collections;
using UnityEngine;

public class CameraController : ExtendBehaviour2D
{  
    /// <summary>
    /// Shake strength shared by all instances; it decays while shaking and resets to 0.2
    /// afterwards.
    /// </summary>
    private static float shakeAmount = 0.2f;

    public Transform Target
    {
        get
        {
            return target;
        }
        // Stopping the coroutines cancels a delayed switch from ChangeTarget so it cannot
        // overwrite this value later.
        set
        {
            StopAllCoroutines();
            isChangingTarget = false;
            target = value;
        }
    }

    public bool isShakeEveryTime;

    public Transform farBackground;
    public Transform limitPointTop, limitPointRight, limitPointBottom, limitPointLeft;
    private float viewPortLimitTop;
    private float viewPortLimitRight;
    private float viewPortLimitBottom;
    private float viewPortLimitLeft;
  
    public float aimRange = 2;

    public float speedFollow = 3;

    [SerializeField]
    private Transform target;

    /// <summary>
    /// Remaining shake time in seconds, shared by all instances.
    /// </summary>
    private static float shake;

    private bool flagShake;

    public override void Awake()
    {
        base.Awake();
        // The gap from the camera center to the bottom-left of the view is half its size; with a
        // half-width of 8 and a left limit at -20, the center may go no further left than -12.
        Vector3 bottomLeftPoint =  camera.ViewportToWorldPoint(Vector3.zero);
        viewPortLimitLeft = limitPointLeft.position.x + Mathf.Abs(bottomLeftPoint.x - transform.position.x);
        viewPortLimitRight = limitPointRight.position.x - Mathf.Abs(bottomLeftPoint.x - transform.position.x);
        viewPortLimitTop = limitPointTop.position.y - Mathf.Abs(bottomLeftPoint.y - transform.position.y);
        viewPortLimitBottom = limitPointBottom.position.y + Mathf.Abs(bottomLeftPoint.y - transform.position.y);
        delayTimeChangeTarget = new WaitForSeconds(1.5f);
    }

    void Start()
    {
        // Replaces any target assigned in the inspector.
        target = GameController.Instance.playerTransform;
    }

    void LateUpdate()
    {
        // A paused game freezes following and shake alike.
        if (Time.timeScale == 0 || target == null)
        {
            return;     
        }
     
        float v = CnControls.CnInputManager.GetAxis("Vertical");
       
        Vector3 targetPosition = target.position;
        // Horizontal input pushes the view ahead by up to aimRange, while vertical input shifts it
        // by up to one unit.
        targetPosition.x += CnControls.CnInputManager.GetAxis("Horizontal") * aimRange;
        targetPosition.y += v;
        targetPosition.z = -10;

        targetPosition.x = Mathf.Clamp(targetPosition.x, viewPortLimitLeft, viewPortLimitRight);
        targetPosition.y = Mathf.Clamp(targetPosition.y, viewPortLimitBottom, viewPortLimitTop);

        
        // Moves the camera part of the way each frame; at speedFollow 3 and 60 fps it covers about
        // 5% of the remaining gap.
        transform.position = Vector3.Lerp(transform.position, targetPosition, speedFollow * Time.deltaTime);

        
        if (farBackground)
        {
            Vector3 pos = farBackground.position;
            // The background follows at two thirds of the camera's position, so camera x 9 puts it
            // at x 6.
            pos.x = transform.position.x - transform.position.x / 3f;
            pos.y = transform.position.y - transform.position.y / 3f;
            farBackground.position = pos;
        }

        
        // AddShake sets 0.6 seconds, so the jitter runs for about 0.44 seconds before dropping
        // below this threshold.
        if (shake > 0.1567f)
        {
            Vector3 vec = transform.position;
            vec += Random.insideUnitSphere * shakeAmount;
            vec.z = -10;
            shakeAmount = Mathf.Lerp(shakeAmount, 0, 9 * Time.deltaTime);
            shake -= Time.deltaTime;
            transform.position = vec;
        }
        else
        {
            shake = 0;
            shakeAmount = 0.2f;
        }

        if (isShakeEveryTime && shake <= 0)
        {
            Vector3 vec = transform.position;
            vec.x += Random.Range(-0.001f, 0.001f);
            vec.y += Random.Range(-0.002f, 0.002f);
            transform.position = vec;
        }
    }

    public void AddShake(float amount)
    {
        // Amounts above 0.2 are capped, and each call restarts the full shake time.
        shakeAmount = amount > 0.2f ? 0.2f : amount;
        shake = 0.6f;
    }

    public void ChangeTarget(Transform newTarget,bool isNeedRightNow = false)
    {
        // In online play, target changes are ignored while the cached waiting room's inspector
        // value is 0.
        if (GameManager.playMode == PlayMode.ONLINE && RoomHub.cachedWaitingRoom != null && RoomHub.cachedWaitingRoom.inspector == 0 )
        {
            return;
        }
        // A target tagged BoomSide stays locked, so no switch is allowed while it is followed.
        if (target != null && target.CompareTag("BoomSide"))
        {
            return;
        }
        
        // Only one switch can be pending; calls made during the delay are dropped rather than
        // queued.
        if (isChangingTarget)
        {
            return;
        }
        
        isChangingTarget = true;
        if (!isNeedRightNow)
        {
            StopAllCoroutines();
            StartCoroutine(SetNewTarget(newTarget));
        }
        else
        {
            target = newTarget;
            isChangingTarget = false;
        }
        
    }

    private WaitForSeconds delayTimeChangeTarget;
    private bool isChangingTarget;
    
    private IEnumerator SetNewTarget(Transform newTarget)
    {
        // The WaitForSeconds created in Awake is reused for every delayed switch.
        yield return delayTimeChangeTarget;
        
        target = newTarget;
        isChangingTarget = false;
    }
}
