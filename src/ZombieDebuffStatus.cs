/*
 * Tracks one timed debuff on a zombie, with the same countdown, half-second first tick and 1 s
 * BURN and POISON ticks as DebuffStatus. Unlike DebuffStatus, it computes slow and armor cuts from
 * the zombie's current or default values, and it remembers the slowed speed in moveSpeedOld so
 * that a stun and a slow can overlap.
 */
using UnityEngine;

public class ZombieDebuffStatus
{
    public EffectType debuffType;
    public float timeRemaining;
    public float debuffData;
    public int damageDealerID;
    public float decreaseHPInterval;
    /// <summary>
    /// The slowed speed this SLOW entry last applied; the end of a STUN reads it to resume that
    /// speed, and it is 0 on entries that were never started.
    /// </summary>
    private float moveSpeedOld;

    public ZombieDebuffStatus(EffectType type, float time, float data, int dealerID)
    {
        debuffType = type;
        timeRemaining = time;
        decreaseHPInterval = timeRemaining - 0.5f;
        debuffData = data;
        damageDealerID = dealerID;
    }

    public bool Update(float deltaTime, ZombieController zombieController)
    {
        timeRemaining -= deltaTime;
        if (zombieController != null)
        {
            switch (debuffType)
            {
                case EffectType.ARMOR_BREAK:
                    break;
                case EffectType.BURN:
                    if (decreaseHPInterval > timeRemaining)
                    {
                        zombieController.GetDamageByEffect((int)debuffData, damageDealerID, BodyPart.BODY);
                        decreaseHPInterval = timeRemaining - 1f;
                    }
                    break;
                case EffectType.POISON:
                    if (decreaseHPInterval > timeRemaining)
                    {
                        zombieController.GetDamageByEffect((int)debuffData, damageDealerID, BodyPart.BODY);
                        decreaseHPInterval = timeRemaining - 1f;
                    }
                    break;
                case EffectType.SLOW:
                    break;
                case EffectType.STUN:
                    break;
            }

            // A dead zombie's debuffs expire in this frame.
            if(zombieController.zombieInfo.hp <= 0)
            {
                timeRemaining = -1;
            }
        }

        if (timeRemaining <= 0)
            return true;
        return false;
    }

    public void StartDebuff(ZombieController zombieController)
    {
        if (zombieController != null)
        {
            switch (debuffType)
            {
                case EffectType.ARMOR_BREAK:
                    zombieController.breakAmourEffect.Play();
                    zombieController.breakAmourCollis.Play();
                    // Armor 50 with debuffData 0.2 becomes 40; EndDebuff resets it to
                    // defaultArmor.
                    zombieController.armor *= (1f - debuffData);
                    break;
                case EffectType.BURN:
                    zombieController.burnEffect.Play();
                    break;
                case EffectType.POISON:
                    zombieController.poisonEffect.Play();
                    break;
                case EffectType.SLOW:
                    zombieController.slowEffect.Play();
                    // While the zombie is stunned, maxSpeed stays 0, but the slowed speed is still
                    // stored so it can take over when the stun ends.
                    if (!zombieController.isStuned)
                    {
                        // Computed from defaultSpeed, so a stronger slow re-applied later replaces
                        // a weaker one: defaultSpeed 4 with data 0.25 gives 3, and then 0.5 gives
                        // 2, not 1.5.
                        zombieController.maxSpeed = zombieController.defaultSpeed * (1 - debuffData);
                    }
                    moveSpeedOld = zombieController.defaultSpeed * (1 - debuffData);
                    break;
                case EffectType.STUN:
                    zombieController.stunEffect.Play();
                    zombieController.stunCollis.Play();
                    zombieController.maxSpeed = 0; 
                    zombieController.isStuned = true;
                    break;
            }
        }
    }

    public void EndDebuff(ZombieController zombieController)
    {
        if (zombieController != null)
        {
            switch (debuffType)
            {
                case EffectType.ARMOR_BREAK:
                    zombieController.breakAmourEffect.Stop();
                    zombieController.armor = zombieController.defaultArmor;
                    break;
                case EffectType.BURN:
                    zombieController.burnEffect.Stop();
                    break;
                case EffectType.POISON:
                    zombieController.poisonEffect.Stop();
                    break;
                case EffectType.SLOW:
                    zombieController.slowEffect.Stop();
                    moveSpeedOld = zombieController.defaultSpeed;
					// While stunned, speed stays 0; when the stun ends it finds no slow and uses
					// defaultSpeed.
					if (!zombieController.isStuned)
					{
                        zombieController.maxSpeed = zombieController.defaultSpeed;
                    }
                    break;
                case EffectType.STUN:
                    zombieController.stunEffect.Stop();
                    zombieController.isStuned = false;
                    // A slow still running resumes at the slowed speed it stored; with none (or
                    // none stored, as on a client that only received it) full speed comes back.
                    ZombieDebuffStatus slow = zombieController.statusController.GetDebuff(EffectType.SLOW);
                    zombieController.maxSpeed = slow != null && slow.moveSpeedOld > 0 ? slow.moveSpeedOld : zombieController.defaultSpeed;
                    break;
            }
        }
    }
}
