/*
 * Handles a pooled flashbang. An instance flagged isStart turns itself off in Start. Any other
 * instance, once enabled, schedules DeactiveSelf 2 s later, which may show the flash-blind overlay
 * and then disables the object. OnDisable emits sparks at the grenade's position, clears isStart,
 * parks the object 500 units up and hands its Rigidbody2D back to flashbangPool.
 */
using UnityEngine;

public class Flashbang : ExtendBehaviour2D
{
    public bool isStart;

    public override void Awake()
    {
        base.Awake();
    }

    private void OnEnable()
    {
        if (!isStart)
        {
            // Invoke finds the method by its name, so this string must match DeactiveSelf.
            Invoke("DeactiveSelf", 2);
        }
    }

	void Start ()
    {
        if (isStart)
        {
            gameObject.SetActive(false);
        }
	}

    private void OnDisable()
    {
        // Drops a pending DeactiveSelf so that it cannot fire against an object that is already
        // back in the pool.
        CancelInvoke();

        // Without the controller, the sparks or the pool there is nothing to emit or store into,
        // so the cleanup stops here.
        if (GameController.Instance == null || GameController.Instance.flashbangSparks == null || GameController.Instance.flashbangPool == null)
        {
            return;
        }

        GameController.Instance.flashbangSparks.transform.position = this.transform.position;

        GameController.Instance.flashbangSparks.Emit();

        // Cleared so that the next time the pool enables this object, a detonation is scheduled.
        this.isStart = false;

        this.transform.position = Vector3.up * 500;

        GameController.Instance.flashbangPool.Store(this.rigidbody2D);
    }

    private void DeactiveSelf()
    {
        // OverlapCircle returns a single collider within radius 5, so only that one is examined.
        Collider2D collider2D = Physics2D.OverlapCircle(this.transform.position, 5, TagList.forOverlapLayer);

        if (collider2D)
        {
            if (collider2D.transform.parent.CompareTag("Player"))
            {
                Transform playerTransform = collider2D.transform.parent;

                // A hit on the map layer between the grenade and a point 0.8 units above the
                // player's pivot means a wall blocks the flash.
                bool haveSelf = Physics2D.Linecast(this.transform.position, playerTransform.position + Vector3.up * 0.8f, TagList.mapLayer);

                if (!haveSelf)
                {
                    bool isFacingRight = GameController.Instance.PlayerController.IsFacingRight;

                    Color newColor = Color.white;

                    // Alpha depends on the grenade's side and
                    // GameController.Instance.PlayerController's facing. For example, a grenade
                    // left of the player with the player facing right gives 0.5, and facing left
                    // gives 1; the right side is the mirror image.
                    if (this.transform.position.x < playerTransform.position.x)
                    {
                        if (isFacingRight)
                        {
                            newColor.a = 0.5f;
                        }
                        else
                        {
                            newColor.a = 1f;
                        }
                    }
                    else
                    {
                        if (isFacingRight)
                        {
                            newColor.a = 1f;
                        }
                        else
                        {
                            newColor.a = 0.5f;
                        }
                    }

                    UIController.Instance.flashBlindScene.color = newColor;

                    UIController.Instance.flashBlindScene.gameObject.SetActive(true);
                }
            }
        }

        // Disabling triggers OnDisable, which emits the sparks and returns the object to the pool.
        this.gameObject.SetActive(false);

    }
}
