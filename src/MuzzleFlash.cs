/*
 * Controls a muzzle flash under a Gun. For guns that are not shotguns, it switches itself off
 * about 0.1 seconds after each enable. For shotguns it stays on and gets a new random size every
 * frame.
 */
using UnityEngine;

public class MuzzleFlash : ExtendBehaviour2D
{
    private Gun gunControl;
    private float timer = 0;
    public float speedRotate = 500;

    public override void Awake()
    {
        base.Awake();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Searches this object and its parents for a Gun; Update assumes one is found.
        gunControl = GetComponentInParent<Gun>();
    }

    void Update()
    {
        //if timeScale() = 0, stop update action
        if (Time.timeScale == 0)
        {
            return;
        }

        if(gunControl.type != Gun.GunType.shotgun)
        {
            timer += Time.deltaTime;

            if (timer > 0.1f)
                gameObject.SetActive(false);
        }
        else
        {
            Vector3 randomScale = Vector3.one;

            // Width and height are picked separately, so the flash changes shape as well as size.
            randomScale.x = Random.Range(0.45f, 0.8f);
            randomScale.y = Random.Range(0.25f, 0.7f);

            transform.localScale = randomScale;
        }
    }

    void OnDisable()
    {
        // Resetting the timer here means each enable starts a fresh 0.1-second window.
        timer = 0;
    }
}
