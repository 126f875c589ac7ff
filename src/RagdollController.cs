using System.Collections;
using UnityEngine;

/// <summary>
/// The soldier's body falling limp at death. Enabled, its parts leave their poses to the physics
/// and TungXac throws them; disabled, they are put back. Reborn brings the soldier (a bot or a
/// hero, as isBot says) back to life; in an offline death match it does so 4 s after the fall.
/// </summary>
public class RagdollController : MonoBehaviour
{
    [HideInInspector]
    public bool isBot;
    public Rigidbody2D[] bodyParts;

    private Vector3[] partPositions;
    private Quaternion[] partRotations;

    void Awake()
    {
        if (bodyParts == null)
        {
            bodyParts = new Rigidbody2D[0];
        }
        partPositions = new Vector3[bodyParts.Length];
        partRotations = new Quaternion[bodyParts.Length];
        for (int i = 0; i < bodyParts.Length; i++)
        {
            partPositions[i] = bodyParts[i].transform.localPosition;
            partRotations[i] = bodyParts[i].transform.localRotation;
            bodyParts[i].isKinematic = true;
        }
    }

    void OnEnable()
    {
        for (int i = 0; i < bodyParts.Length; i++)
        {
            bodyParts[i].isKinematic = false;
        }
        // Offline, a team match brings the fallen back with the next round; a death match does it
        // here, as the server does online.
        if (GameManager.playMode == PlayMode.OFFLINE && ChooseMapData.ModeName == GameMode.DEATH_MATCH)
        {
            StartCoroutine(RebornLater());
        }
    }

    private IEnumerator RebornLater()
    {
        yield return new WaitForSeconds(4f);
        // Not once the match is over, nor when the soldier is already back.
        if (enabled && GameController.Instance.InCombat)
        {
            Reborn();
        }
    }

    void OnDisable()
    {
        if (partPositions == null)
        {
            return;
        }
        for (int i = 0; i < bodyParts.Length; i++)
        {
            bodyParts[i].velocity = Vector2.zero;
            bodyParts[i].angularVelocity = 0f;
            bodyParts[i].isKinematic = true;
            bodyParts[i].transform.localPosition = partPositions[i];
            bodyParts[i].transform.localRotation = partRotations[i];
        }
    }

    /// <summary>
    /// Throws the body along direction.
    /// </summary>
    public void TungXac(Vector3 direction, float force)
    {
        for (int i = 0; i < bodyParts.Length; i++)
        {
            bodyParts[i].AddForce(direction * force);
        }
    }

    /// <summary>
    /// Puts the soldier back on its feet; its ResetAttribute turns the ragdoll off and respawns it.
    /// </summary>
    public void Reborn()
    {
        if (isBot)
        {
            AIController bot = GetComponentInParent<AIController>();
            bot.ClearForReborn();
            bot.ResetAttribute();
        }
        else
        {
            HeroController hero = GetComponentInParent<HeroController>();
            hero.ClearForReborn();
            hero.ResetAttribute();
        }
    }
}
