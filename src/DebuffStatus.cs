/*
 * Tracks one timed debuff on a single hero or AI unit: StartDebuff applies its particles and stat
 * changes, Update counts the time down each frame and deals periodic damage for BURN and POISON,
 * and EndDebuff reverses the changes once Update returns true. Every entry point first branches on
 * GameManager.playMode and then uses the hero handlers when a HeroController is given, the AI
 * handlers otherwise. In ZOMBIE mode only the hero side runs and only POISON does anything. The
 * next damage tick is stored as a timeRemaining threshold in decreaseHPInterval, so damage timing
 * follows the same countdown that ends the debuff.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebuffStatus
{
    public EffectType debuffType;
    public float timeRemaining;
    /// <summary>
    /// Effect strength whose meaning depends on debuffType: damage per tick for BURN and POISON
    /// (truncated to int), and the fraction of armor or speed removed for ARMOR_BREAK and SLOW.
    /// </summary>
    public float debuffData;
    /// <summary>
    /// Id of whoever applied the debuff; passed along with tick damage and paired with debuffType
    /// by StatusController.HaveEffect to tell same-type debuffs apart.
    /// </summary>
    public int damageDealerID;
    /// <summary>
    /// timeRemaining value below which the next damage tick fires; it counts down with the debuff
    /// instead of keeping a separate timer.
    /// </summary>
    public float decreaseHPInterval;

    public DebuffStatus(EffectType type, float time, float data, int dealerID)
    {
        debuffType = type;
        timeRemaining = time;
        // The first tick waits half a second: with time 5 the threshold is 4.5, so damage lands
        // once more than 0.5 s has elapsed, then about every 1 s after that (3 s in ZOMBIE mode).
        decreaseHPInterval = timeRemaining - 0.5f;
        debuffData = data;
        damageDealerID = dealerID;
    }

    /// <summary>
    /// Advances the countdown by deltaTime, runs the per-mode effect and returns true once the
    /// debuff has run out; the caller is expected to call EndDebuff and drop the entry when it
    /// does.
    /// </summary>
    public bool Update(float deltaTime, AIController aiController, HeroController heroController)
    {
        timeRemaining -= deltaTime;
        switch (GameManager.playMode)
        {
            case PlayMode.ZOMBIE:
                UpdateEffectInZombie(deltaTime, heroController);
                break;
            // Outside ZOMBIE mode both sides are ticked when both controllers are given, while
            // StartDebuff and EndDebuff pick only one of them.
            default:
                if (heroController != null)
                    UpdateEffectHero(deltaTime, heroController);
                if (aiController != null)
                    UpdateEffectAI(deltaTime, aiController);
                break;
        }

        // The effect handlers set timeRemaining to -1 when the target's HP reaches zero, so a dead
        // target's debuffs end in the same frame.
        if (timeRemaining <= 0)
            return true;
        return false;
    }

    /// <summary>
    /// Applies the visual effect and stat change; StatusController.AddDebuff calls it again on an
    /// existing STUN or SLOW to re-apply it with merged values.
    /// </summary>
    public void StartDebuff(AIController aiController, HeroController heroController)
    {
        switch (GameManager.playMode)
        {
            case PlayMode.ZOMBIE:
                StartDebuffInZombie(heroController);
                break;
            default:
                // Unity's bool conversion also treats a destroyed object as absent; the hero takes
                // precedence, and the AI is used only when there is no hero.
                if (heroController)
                    StartDebuffHero(heroController);
                else
                    StartDebuffAI(aiController);
                break;
        }
    }

    /// <summary>
    /// Reverses StartDebuff for the same controller choice; restored stats come from fixed numbers
    /// or the controller's defaults, not from the values in place before the debuff.
    /// </summary>
    public void EndDebuff(AIController aiController, HeroController heroController)
    {
        switch (GameManager.playMode)
        {
            case PlayMode.ZOMBIE:
                EndDebuffInZombie(heroController);
                break;
            default:
                if (heroController != null)
                    EndDebuffHero(heroController);
                else
                    EndDebuffAI(aiController);
                break;
        }
    }
    #region AI
    /// <summary>
    /// BURN and POISON deal debuffData damage each time the countdown passes decreaseHPInterval and
    /// then move the threshold 1 s further down; the other types have no per-frame work.
    /// </summary>
    private void UpdateEffectAI(float deltaTime, AIController aiController)
    {
        if (aiController != null)
        {
            switch (debuffType)
            {
                case EffectType.ARMOR_BREAK:
                    break;
                case EffectType.BURN:
                    if (decreaseHPInterval > timeRemaining)
                    {
                        // Example: with the threshold at 4.5, timeRemaining falling from 4.52 to
                        // 4.49 fires one hit, and the next threshold becomes 3.49.
                        aiController.GetDamageByEffect((int)debuffData, damageDealerID, BodyPart.BODY);
                        decreaseHPInterval = timeRemaining - 1f;
                    }
                    break;
                case EffectType.POISON:
                    if (decreaseHPInterval > timeRemaining)
                    {
                        aiController.GetDamageByEffect((int)debuffData, damageDealerID, BodyPart.BODY);
                        decreaseHPInterval = timeRemaining - 1f;
                    }
                    break;
                case EffectType.SLOW:
                    break;
                case EffectType.STUN:
                    break;
            }

            // HP is stored in a different place in each mode, so the death check is per mode; in
            // modes other than OFFLINE and ONLINE no death check runs here.
            if (GameManager.playMode == PlayMode.OFFLINE)
            {
                if (aiController.agentInfo.hp <= 0)
                {
                    timeRemaining = -1;
                }
            }
            if (GameManager.playMode == PlayMode.ONLINE)
            {
                if (aiController.onlineBotInfo.stateData.Hp <= 0)
                {
                    timeRemaining = -1;
                }
            }
        }
    }

    /// <summary>
    /// Each type starts its particles, and ARMOR_BREAK, SLOW and STUN also change the AI's stats in
    /// place.
    /// </summary>
    private void StartDebuffAI(AIController aiController)
    {
        if (aiController != null)
        {
            switch (debuffType)
            {
                case EffectType.ARMOR_BREAK:
                    aiController.breakAmourEffect.Play();
                    aiController.breakAmourCollis.Play();
                    // Removes a fraction of the current armor: ARMOR 100 with debuffData 0.3
                    // becomes 70.
                    aiController.agentInfo.soldierData.ARMOR -= (aiController.agentInfo.soldierData.ARMOR * debuffData);
                    break;
                case EffectType.BURN:
                    aiController.burnEffect.Play();
                    break;
                case EffectType.POISON:
                    aiController.poisonEffect.Play();
                    break;
                case EffectType.SLOW:
                    aiController.slowEffect.Play();
                    // The cut applies only while maxSpeed is at least 3, so a SLOW re-applied to
                    // an already slowed AI does not compound: 3 with data 0.4 gives 1.8, and a
                    // later call at 1.8 leaves it unchanged.
                    if (aiController.maxSpeed >= 3f)
                    {
                        aiController.maxSpeed -= (aiController.maxSpeed * debuffData);
                    }
                    break;
                case EffectType.STUN:
                    aiController.stunEffect.Play();
                    aiController.stunCollis.Play();
                    // Zeroing both forces holds the AI in place; EndDebuffAI puts back 40 and 265.
                    aiController.moveForce = 0;
                    aiController.jumpForce = 0;
                    aiController.isStuned = true;
                    break;
            }
        }
    }

    private void EndDebuffAI(AIController aiController)
    {
        if (aiController != null)
        {
            switch (debuffType)
            {
                case EffectType.ARMOR_BREAK:
                    aiController.breakAmourEffect.Stop();
                    // Armor is reset to defaultAmour, not to the value it had before the debuff.
                    aiController.agentInfo.soldierData.ARMOR = (float)aiController.defaultAmour;
                    break;
                case EffectType.BURN:
                    aiController.burnEffect.Stop();
                    break;
                case EffectType.POISON:
                    aiController.poisonEffect.Stop();
                    break;
                case EffectType.SLOW:
                    aiController.slowEffect.Stop();
                    // Speed goes back to 3, the same value the slow check in StartDebuffAI
                    // compares against.
                    aiController.maxSpeed = 3f;
                    break;
                case EffectType.STUN:
                    aiController.stunEffect.Stop();
                    aiController.moveForce = 40f;
                    aiController.jumpForce = 265f;
                    aiController.isStuned = false;
                    break;
            }
        }
    }

    #endregion

    #region Hero 
    /// <summary>
    /// Same tick scheme as UpdateEffectAI, but the hero's HP is read from info.stateData in every
    /// mode.
    /// </summary>
    private void UpdateEffectHero(float deltaTime, HeroController heroController)
    {
        if (heroController != null)
        {
            switch (debuffType)
            {
                case EffectType.ARMOR_BREAK:
                    break;
                case EffectType.BURN:
                    if (decreaseHPInterval > timeRemaining)
                    {
                        heroController.GetDamageByEffect((int)debuffData, damageDealerID, BodyPart.BODY);
                        decreaseHPInterval = timeRemaining - 1f;
                    }
                    break;
                case EffectType.POISON:
                    if (decreaseHPInterval > timeRemaining)
                    {
                        heroController.GetDamageByEffect((int)debuffData, damageDealerID, BodyPart.BODY);
                        decreaseHPInterval = timeRemaining - 1f;
                    }
                    break;
                case EffectType.SLOW:
                    break;
                case EffectType.STUN:
                    break;
            }
            if (heroController.info.stateData.Hp <= 0)
            {
                timeRemaining = -1;
            }
        }
    }

    /// <summary>
    /// Hero armor is kept in agentInfo when OFFLINE and in classData otherwise; ARMOR_BREAK calls
    /// ChangeStatusOnline(true) only outside OFFLINE, while SLOW and STUN call it in every mode.
    /// </summary>
    private void StartDebuffHero(HeroController heroController)
    {
        if (heroController != null)
        {
            switch (debuffType)
            {
                case EffectType.ARMOR_BREAK:
                    heroController.breakAmourEffect.Play();
                    heroController.breakAmourCollis.Play();
                    if (GameManager.playMode == PlayMode.OFFLINE)
                    {
                        heroController.info.agentInfo.soldierData.ARMOR -= (heroController.info.agentInfo.soldierData.ARMOR * debuffData);
                    }
                    else
                    {
                        heroController.info.classData.armor -= (heroController.info.classData.armor * debuffData);
                        heroController.ChangeStatusOnline(true);
                    }
                    break;
                case EffectType.BURN:
                    heroController.burnEffect.Play();
                    break;
                case EffectType.POISON:
                    heroController.poisonEffect.Play();
                    break;
                case EffectType.SLOW:
                    heroController.slowEffect.Play();
                    // The speed change is left to the hero controller, which receives this debuff;
                    // EndDebuffHero passes null instead.
                    heroController.CheckSpeedDebuffSlow(this);
                    heroController.ChangeStatusOnline(true);
                    break;
                case EffectType.STUN:
                    heroController.stunEffect.Play();
                    heroController.stunCollis.Play();
                    heroController.moveForce = 0;
                    heroController.jumpForce = 0;
                    heroController.isStuned = true;
                    // Stun state is broadcast on start. EndDebuffHero broadcasts the return of
                    // movement forces.
                    heroController.ChangeStatusOnline(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Mirror of StartDebuffHero, with the same mode-dependent armor field and ChangeStatusOnline
    /// calls; armor returns to defaultAmmor, not to its value before the debuff.
    /// </summary>
    private void EndDebuffHero(HeroController heroController)
    {
        if (heroController != null)
        {
            switch (debuffType)
            {
                case EffectType.ARMOR_BREAK:
                    heroController.breakAmourEffect.Stop();
                    if (GameManager.playMode == PlayMode.OFFLINE)
                    {
                        heroController.info.agentInfo.soldierData.ARMOR = heroController.defaultAmmor;
                    }
                    else
                    {
                        heroController.info.classData.armor = heroController.defaultAmmor;
                        heroController.ChangeStatusOnline(true);
                    }
                    break;
                case EffectType.BURN:
                    heroController.burnEffect.Stop();
                    break;
                case EffectType.POISON:
                    heroController.poisonEffect.Stop();
                    break;
                case EffectType.SLOW:
                    heroController.slowEffect.Stop();
                    heroController.CheckSpeedDebuffSlow(null);
                    heroController.ChangeStatusOnline(true);
                    break;
                case EffectType.STUN:
                    heroController.stunEffect.Stop();
                    heroController.moveForce = 40f;
                    heroController.jumpForce = 265f;
                    heroController.isStuned = false;
                    heroController.ChangeStatusOnline(true);
                    break;
            }
        }
    }
    #endregion
    #region Zombie
    /// <summary>
    /// ZOMBIE mode ticks only POISON, with 3 s between hits after the first half second: with time
    /// 10, hits land at about 0.5, 3.5, 6.5 and 9.5 s elapsed.
    /// </summary>
    private void UpdateEffectInZombie(float deltaTime, HeroController heroController)
    {
        if (heroController != null)
        {
            switch (debuffType)
            {
                case EffectType.POISON:
                    if (decreaseHPInterval > timeRemaining)
                    {
                        heroController.GetDamageByEffect((int)debuffData, damageDealerID, BodyPart.BODY);
                        decreaseHPInterval = timeRemaining - 3f;
                    }
                    break;
            }
            // HP comes from zombiePlayerInfo, so in this mode the end-on-death check uses the
            // zombie-mode player state.
            if (heroController.zombiePlayerInfo.state.hp <= 0)
            {
                timeRemaining = -1;
            }
        }
    }

    /// <summary>
    /// Only POISON shows an effect in ZOMBIE mode; every other type starts and ends with no change.
    /// </summary>
    private void StartDebuffInZombie(HeroController heroController)
    {
        switch (debuffType)
        {
            case EffectType.POISON:
                heroController.poisonEffect.Play();
                break;
        }
    }

    private void EndDebuffInZombie(HeroController heroController)
    {
        switch (debuffType)
        {
            case EffectType.POISON:
                heroController.poisonEffect.Stop();
                break;
        }
    }
    #endregion
}
