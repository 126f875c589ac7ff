/*
 * Replays input received over the network onto a remote hero. ProcessInput turns the latest input
 * snapshot into animation, footstep sound, weapon switch, fire and grenade calls. SyncPosition
 * moves the hero toward the networked position and sets isMoving, which ProcessInput reads to
 * choose between the run and idle animations. References to the hero's parts are taken once in the
 * constructor, and SetGunScript must be called when the active gun changes.
 */
using UnityEngine;

/// <summary>
/// Lead inputs player from network
/// </summary>
public class NetworkPlayerInputController
{
    const int MAXIMUM_PREDICTION_TIME = 400;
    const int NEED_PREDICTION_TIME = 100;
    HeroController heroController;
    Gun gunScript;

    Transform transform;
    Rigidbody2D rigidbody2D;
    PlayerInfo info;
    ZombiePlayer zombiePlayerInfo;
    HeroAnimationEvent handAnimationEventControl;
    Animation lowerBodyAnimation;
    AudioSource footStep;

    /// <summary>
    /// Holds the previous call's jump flag, so the jump animation fades in once when a jump starts,
    /// not on every call.
    /// </summary>
    bool isJumping;
    bool isMoving;
    float distance;
    bool inputJumped;
    float inputAxisX;
    int inputGunIndex;
    bool inputIsThrowGrenade;
    int inputGrenadeType;
    bool inputIsFired;

    public NetworkPlayerInputController(HeroController _heroController, Gun _gun)
    {
        heroController = _heroController;
        gunScript = _gun;
        transform = heroController.transform;
        rigidbody2D = heroController.rigidbody2D;
        info = heroController.info;
        zombiePlayerInfo = heroController.zombiePlayerInfo;
        handAnimationEventControl = heroController.handAnimationEventControl;
        lowerBodyAnimation = heroController.lowerBodyAnimation;
        footStep = heroController.footStep;
    }

    /// <summary>
    /// gunIndex is the hero's current weapon index, compared with the index reported over the
    /// network.
    /// </summary>
    public void ProcessInput(int gunIndex)
    {
        SetInputBaseOnMode();

        if (inputJumped)
        {
            if (!isJumping)
            {
                lowerBodyAnimation.CrossFade("Jump", 0.2f);
            }
        }
        else
        {
            // Running needs horizontal input above 0.01 and movement seen by SyncPosition;
            // footsteps start only in sound range with volume above zero, and stop when the hero
            // leaves that range.
            if (Mathf.Abs(inputAxisX) > 0.01f && isMoving)
            {
                if (!footStep.isPlaying)
                {
                    if (GameController.Instance.InRangeSound(transform.position) && ProfileManager.settingProfile.soundVolume > 0)
                    {
                        footStep.Play();
                    }
                }
                else
                {
                    if (!GameController.Instance.InRangeSound(transform.position))
                    {
                        footStep.Stop();
                    }
                }
                lowerBodyAnimation.CrossFade("Run", 0.2f);
            }
            else
            {
                if (footStep.isPlaying)
                {
                    footStep.Stop();
                }
                lowerBodyAnimation.CrossFade("Idle", 0.55f);
            }
        }

        // Any mismatch causes a single SwitchWeapon call.
        if(inputGunIndex != gunIndex)
        {
            heroController.SwitchWeapon();
        }

        if (inputIsFired)
        {
            gunScript.StartFire();
            // These weapon types fire once per press: clearing the shared isFired flag makes the
            // next call read false and call StopFire, unless new input sets the flag again.
            if (gunScript.type == WeaponType.KNIFE || gunScript.type == WeaponType.GUN_SNIPER ||
                gunScript.type == WeaponType.GUN_TANK || gunScript.type == WeaponType.PISTOL)
            {
                if (GameManager.playMode == PlayMode.ZOMBIE)
                {
                    zombiePlayerInfo.input.isFired = false;
                }
                else
                {
                    info.inputData.isFired = false;
                }
            }
        }
        else
        {
            gunScript.StopFire();
        }
        if (inputIsThrowGrenade)
        {
            // The grenade type is set before ThrowNade, so that CreateNade spawns the right kind.
            handAnimationEventControl.type = (GrenadeType)inputGrenadeType;
            heroController.ThrowNade();
        }

        isJumping = inputJumped;
    }

    public void SyncPosition(bool isRespawning, Vector3 dest)
    {
        // Respawns and gaps of 5 units or more snap straight to the destination; smaller gaps are
        // smoothed with the body made kinematic.
        if (!isRespawning)
        {
            distance = (dest - transform.position).magnitude;
            isMoving = distance > 0.05f;
            if (distance < 5)
            {
                if (!rigidbody2D.isKinematic)
                {
                    rigidbody2D.isKinematic = true;
                }
                float curLatency = 0;
                // Lerp rate: a latency between 0 and 100, exclusive, gives latency^0.2 × 4 (32
                // gives 2 × 4 = 8); zero, negative values or 100 and above give 10. The rate times
                // deltaTime is the fraction moved each frame.
                if (GameManager.Instance.currentLatency < NEED_PREDICTION_TIME)
                {
                    if (GameManager.Instance.currentLatency > 0)
                    {
                        curLatency = (float)(System.Math.Pow(GameManager.Instance.currentLatency, 0.20f) * 4.0f);
                    }
                    else
                    {
                        curLatency = 10;
                    }
                }
                else
                {
                    curLatency = 10f;
                }

                transform.position = Vector3.Lerp(transform.position, dest, curLatency * Time.deltaTime);
            }
            else
            {
                transform.position = dest;
            }
        }
        else
        {
            transform.position = dest;
        }
    }

    public void SetGunScript(Gun newGun)
    {
        gunScript = newGun;
    }

    private void SetInputBaseOnMode()
    {
        // In any other play mode the input fields keep their previous values.
        if (GameManager.playMode == PlayMode.ZOMBIE)
        {
            inputJumped = zombiePlayerInfo.input.isJumped;
            inputAxisX = zombiePlayerInfo.input.axisX;
            // Zombie input reports the weapon as a primary flag, mapped to index 0 for primary and
            // 1 for secondary.
            if (zombiePlayerInfo.input.isUsePrimary)
            {
                inputGunIndex = 0;
            }
            else
            {
                inputGunIndex = 1;
            }

            inputIsFired = zombiePlayerInfo.input.isFired;
            inputIsThrowGrenade = zombiePlayerInfo.input.isThrowGrenade;
            inputGrenadeType = zombiePlayerInfo.input.grenadeType;
        }
        else if (GameManager.playMode == PlayMode.ONLINE)
        {
            inputJumped = info.inputData.isJumped;
            inputAxisX = info.inputData.axisX;
            inputGunIndex = info.inputData.gunIndex;
            inputIsFired = info.inputData.isFired;
            inputIsThrowGrenade = info.inputData.isThrowGrenade;
            inputGrenadeType = info.inputData.grenadeType;
        }
    }
}
