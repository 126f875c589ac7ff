using CnControls;
using UnityEngine;

/// <summary>
/// Turns the soldier's right hand, and the gun in it, toward where it aims: a bot along its shot
/// direction, the local player with the stick's vertical axis, another player with the synced
/// one. Each shot kicks the aim up by SetRecoil, more for a less accurate gun, and the kick wears
/// off. While a blade swings the animation moves the hand instead.
/// </summary>
public class AimCircle : MonoBehaviour
{
    public Transform rightHandControl;
    public float maxAimAngle = 75f;
    public float maxRecoilAngle = 8f;
    /// <summary>
    /// Degrees of kick that wear off each second.
    /// </summary>
    public float recoilRecoverSpeed = 40f;

    [HideInInspector]
    public bool isBot;
    /// <summary>
    /// Set while the aim is held on a target; the hero then leaves its synced vertical axis alone.
    /// </summary>
    [HideInInspector]
    public bool isTargetLocked;
    [HideInInspector]
    public bool AffectBodyWhenBlade;

    private AIController bot;
    private HeroController hero;
    private Quaternion restRotation;
    private bool isRestSaved;
    private float recoil;

    void Awake()
    {
        bot = GetComponentInParent<AIController>();
        hero = GetComponentInParent<HeroController>();
    }

    void LateUpdate()
    {
        recoil = Mathf.MoveTowards(recoil, 0f, recoilRecoverSpeed * Time.deltaTime);
        if (AffectBodyWhenBlade || IsOwnerDead())
        {
            return;
        }
        SaveRestRotation();
        float angle = Mathf.Clamp(Mathf.Atan2(GetAimY(), 1f) * Mathf.Rad2Deg, -maxAimAngle, maxAimAngle) + recoil;
        rightHandControl.localRotation = restRotation * Quaternion.Euler(0f, 0f, angle);
    }

    /// <summary>
    /// accuracy is the gun's, 1 for a gun with no kick.
    /// </summary>
    public void SetRecoil(float accuracy)
    {
        float kick = Mathf.Clamp01(1f - accuracy) * maxRecoilAngle;
        recoil = Mathf.Min(maxRecoilAngle, recoil + Random.Range(0.5f * kick, kick));
    }

    public void ResetRightHandControl()
    {
        recoil = 0f;
        SaveRestRotation();
        rightHandControl.localRotation = restRotation;
    }

    /// <summary>
    /// The hand's pose before any aiming is the rest pose.
    /// </summary>
    private void SaveRestRotation()
    {
        if (!isRestSaved)
        {
            restRotation = rightHandControl.localRotation;
            isRestSaved = true;
        }
    }

    private bool IsOwnerDead()
    {
        if (isBot)
        {
            return bot == null || bot.isDead;
        }
        return hero == null || hero.isDead;
    }

    /// <summary>
    /// The vertical part of the aim, for a horizontal part of 1 (the facing side).
    /// </summary>
    private float GetAimY()
    {
        if (isBot)
        {
            Vector2 shootDir = bot.ShootDir;
            return Mathf.Abs(shootDir.x) > 0.01f ? shootDir.y / Mathf.Abs(shootDir.x) : shootDir.y;
        }
        if (hero.isOtherPlayer)
        {
            if (GameManager.playMode == PlayMode.ZOMBIE)
            {
                return hero.zombiePlayerInfo.input.axisY;
            }
            return hero.info.inputData.axisY;
        }
        return CnInputManager.GetAxis("Vertical");
    }
}
