using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The zombie's decisions: its target by its target priority (the nearest living player, or the
/// wall to protect), the node to walk to, and when to start or stop attacking.
/// </summary>
public class ZombieAIBehaviourModule
{
    /// <summary>
    /// Horizontal reach of an attack, and how much higher or lower a player may stand.
    /// </summary>
    private const float ATTACK_RANGE = 1f;
    private const float ATTACK_HEIGHT = 1.5f;
    private const float WALL_ATTACK_RANGE = 1.5f;

    private ZombieAIBehaviour behaviour;
    private HeroController targetPlayer;

    public ZombieAIBehaviourModule(ZombieAIBehaviour behaviour)
    {
        this.behaviour = behaviour;
    }

    /// <summary>
    /// The node nearest to the current target, chosen again here; null with no target or graph.
    /// </summary>
    public Node SelectDestination()
    {
        Transform target = UpdateTarget();
        if (target == null || behaviour.graph == null)
        {
            return null;
        }
        return behaviour.graph.GetNearestNode(target.position);
    }

    /// <summary>
    /// Starts the attack when the target is in reach and stops it when it is not. True while
    /// attacking, when the zombie must not walk.
    /// </summary>
    public bool ChooseBehaviour()
    {
        ZombieController zombie = behaviour.actionController;
        Transform target = UpdateTarget();
        if (target != null && IsInAttackRange(target))
        {
            if (!zombie.isAttacking)
            {
                zombie.StartAttack(targetPlayer);
            }
            return true;
        }
        if (zombie.isAttacking)
        {
            zombie.StopAttack();
        }
        return false;
    }

    /// <summary>
    /// True when the path no longer ends at the node nearest to the target, e.g. a chased player
    /// has moved on.
    /// </summary>
    public bool IsPathOutdated(Node destination)
    {
        Transform target = UpdateTarget();
        if (target == null || destination == null || behaviour.graph == null)
        {
            return false;
        }
        return behaviour.graph.GetNearestNode(target.position) != destination;
    }

    private Transform UpdateTarget()
    {
        targetPlayer = null;
        ZombieController zombie = behaviour.actionController;
        ZombieModeController modeController = GameController.Instance.zombieModeController;
        if ((ZombieTargetPriority)zombie.zombieInfo.targetPriority == ZombieTargetPriority.WALL)
        {
            return modeController.needProtectWall;
        }

        float nearest = float.MaxValue;
        if (modeController.playerCtrlList != null)
        {
            foreach (KeyValuePair<int, HeroController> player in modeController.playerCtrlList)
            {
                if (player.Value == null || player.Value.isDead || !player.Value.gameObject.activeInHierarchy)
                {
                    continue;
                }
                float distance = (player.Value.transform.position - zombie.transform.position).sqrMagnitude;
                if (distance < nearest)
                {
                    nearest = distance;
                    targetPlayer = player.Value;
                }
            }
        }
        return targetPlayer != null ? targetPlayer.transform : null;
    }

    private bool IsInAttackRange(Transform target)
    {
        Vector3 offset = target.position - behaviour.actionController.transform.position;
        if (targetPlayer == null)
        {
            return Mathf.Abs(offset.x) <= WALL_ATTACK_RANGE;
        }
        return Mathf.Abs(offset.x) <= ATTACK_RANGE && Mathf.Abs(offset.y) <= ATTACK_HEIGHT;
    }
}
