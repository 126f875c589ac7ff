/*
 * Drives a zombie each frame from the state held in its controller's zombieInfo. Update first
 * turns the facing and action ID into flip and animation calls, then moves the transform toward
 * zombieInfo's position. Both steps do nothing once the zombie is dead.
 */
using UnityEngine;
using JSONObject = LitJson.JsonData;
using System;

[RequireComponent(typeof(ZombieController))]

public class ZombieNetworkBehaviour: ExtendBehaviour2D {

    [HideInInspector]
    public ZombieController 	actionController;

    public override void Awake () {
        actionController = GetComponent <ZombieController> ();
        base.Awake ();
    }

    void OnEnable () {
        // On re-enable, the stored facing is copied so the zombie starts the right way round; this
        // is skipped while no info exists yet.
        if (actionController.zombieInfo != null) {
            actionController.facingRight = actionController.zombieInfo.isFacingRight;
        }
    }

    void Update () {
        ProcessInputForAnim();
        SyncPosition();
    }

    public void ProcessInputForAnim() {
        if (actionController.IsDead()) {
            return;
        }

        // Flip is called only when the current facing differs from the data.
        if (actionController.facingRight != actionController.zombieInfo.isFacingRight) {
            actionController.Flip();
        }

        // Action IDs other than JUMP, WALK and RUN leave the walk state unchanged.
        switch ((ZombieAction) actionController.zombieInfo.actionID) {
            case ZombieAction.JUMP:
                actionController.Walk(false);
                actionController.Jump();
                break;
            case ZombieAction.WALK:
            case ZombieAction.RUN:
                // An attack in progress stops the walk animation even when the data says walk or
                // run.
                if (!actionController.isAttacking) {
                    actionController.Walk(true);
                } else {
                    actionController.Walk(false);
                }
                break;
        }
    }

    float distance;
    Vector3 dest;

    public void SyncPosition() {
        if (!actionController.IsDead()) {
            dest = actionController.zombieInfo.Position();
            distance = (dest - transform.position).magnitude;

            // Within 5 units the body is made kinematic and eased toward the target; larger gaps
            // snap straight to it.
            if (distance < 5.0f) {
                if (!rigidbody2D.isKinematic)
                    rigidbody2D.isKinematic = true;

                float lerp = 0f;
                if (GameManager.Instance.currentLatency < 100) {
                    if (GameManager.Instance.currentLatency > 0) {
                        // A latency of 32 gives 32^0.2 = 2, times 4 = 8, so each frame moves 8 ×
                        // deltaTime of the remaining gap; a latency of zero or less, or of 100 or
                        // more, uses 10.
                        lerp = (float) (Math.Pow(GameManager.Instance.currentLatency, 0.2f) * 4);
                    } else {
                        lerp = 10;
                    }
                } else {
                    lerp = 10;
                }
                transform.position = Vector3.Lerp(transform.position, dest, lerp * Time.deltaTime);
            } else {
                transform.position = dest;
            }
        }
    }
}
