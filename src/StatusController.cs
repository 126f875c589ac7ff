/*
 * Holds the active debuffs of one hero or AI unit and keeps them in step across machines.
 * AddDebuff merges or creates entries and starts them, and Update ticks them each frame and ends
 * and removes the expired ones. Both send the full list through the signalR hubs when this machine
 * owns the unit. On the receiving side, ReceiveDebuffListOfOtherPlayer swaps in the received list
 * and only plays and stops particle effects. It runs PlayEffect before the swap and StopEffect
 * after it, so HaveEffect checks against the right list each time.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatusController
{
    /// <summary>
    /// Active debuffs in insertion order; through AddDebuff there is at most one STUN and one SLOW,
    /// while other types get one entry per dealer.
    /// </summary>
    List<DebuffStatus> debuffStatusList;
    AIController aiController;
    HeroController heroController;

    /// <summary>
    /// hero is optional; when it is given, the hero paths in DebuffStatus take precedence over the
    /// AI.
    /// </summary>
    public StatusController(AIController ai, HeroController hero = null)
    {
        aiController = ai;
        heroController = hero;
        debuffStatusList = new List<DebuffStatus>();
    }

    public void Update(float deltaTime)
    {
        // Walks backwards so RemoveAt(i) does not shift entries that have not been visited yet.
        for (int i = debuffStatusList.Count - 1; i > -1; i--)
        {
            if (debuffStatusList[i].Update(deltaTime, aiController, heroController))
            {
                // EndDebuff reverses the effect before the entry leaves the list.
                debuffStatusList[i].EndDebuff(aiController, heroController);
                debuffStatusList.RemoveAt(i);
                if (heroController != null)
                {
                    // Only the machine that controls the hero sends, and expiry is not broadcast
                    // from here in ZOMBIE mode.
                    if (heroController.isOtherPlayer == false && GameManager.playMode != PlayMode.ZOMBIE)
                    {
                        SendDebuffListToOtherMachine();
                    }
                }
                // An ONLINE AI under PLAYER control is also owned by this machine, so its list is
                // sent as well.
                if (GameManager.playMode == PlayMode.ONLINE)
                {
                    if (aiController != null && aiController.controlSystem == ControlSystem.PLAYER)
                    {
                        SendDebuffListToOtherMachine();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds a debuff or merges it into an existing one: STUN keeps the longer time, SLOW keeps the
    /// stronger data and the longer time, and other types add a separate entry per dealer but
    /// ignore a repeat from the same dealer.
    /// </summary>
    public void AddDebuff(EffectType type, float time, float data = 0, int dealerID = 0)
    {
        DebuffStatus debuffAdded = null;
        DebuffStatus findDebuff = GetDebuff(type);
        if (findDebuff == null)
        {
            debuffAdded = new DebuffStatus(type, time, data, dealerID);
            debuffAdded.StartDebuff(aiController, heroController);
        }
        else
        {
            switch (type)
            {
                case EffectType.STUN:
                    if (time > findDebuff.timeRemaining)
                    {
                        findDebuff.timeRemaining = time;
                    }
                    // Re-running StartDebuff replays the stun particles and zeroes the forces
                    // again; the existing entry is kept, so nothing is added or sent.
                    findDebuff.StartDebuff(aiController, heroController);
                    break;
                case EffectType.SLOW:
                    // Example: an active slow of 0.3 with 1 s left, hit by 0.5 for 4 s, becomes
                    // 0.5 with 4 s left before StartDebuff re-applies it.
                    if (data > findDebuff.debuffData)
                    {
                        findDebuff.debuffData = data;
                    }
                    if (time > findDebuff.timeRemaining)
                    {
                        findDebuff.timeRemaining = time;
                    }
                    findDebuff.StartDebuff(aiController, heroController);
                    break;
                default:
                    // A same-type entry from another dealer is kept alongside the first, so two
                    // burners each tick their own damage.
                    if (!HaveEffect(type, dealerID))
                    {
                        debuffAdded = new DebuffStatus(type, time, data, dealerID);
                        debuffAdded.StartDebuff(aiController, heroController);
                    }
                    break;
            }
        }
        // Only a new entry triggers a send; merged values reach the other machine with the next
        // full list it receives.
        if (debuffAdded != null)
        {
            debuffStatusList.Add(debuffAdded);
            // The hero branch also sends in ZOMBIE mode; SendDebuffListToOtherMachine itself skips
            // OFFLINE.
            if (heroController != null)
            {
                if (heroController.isOtherPlayer == false)
                {
                    SendDebuffListToOtherMachine();
                }
            }
            else if (GameManager.playMode == PlayMode.ONLINE)
            {
                if (aiController != null && aiController.controlSystem == ControlSystem.PLAYER)
                {
                    SendDebuffListToOtherMachine();
                }
            }
        }
    }

    /// <summary>
    /// Matches by type alone, whatever the dealer; the Play and Stop helpers use it to test the
    /// list that is currently installed.
    /// </summary>
    public bool HaveEffect(EffectType type)
    {
        for (int i = 0; i < debuffStatusList.Count; i++)
        {
            if (debuffStatusList[i].debuffType == type)
            {
                return true;
            }
        }
        return false;
    }

    public bool HaveEffect(EffectType type, int dealerID)
    {
        for (int i = 0; i < debuffStatusList.Count; i++)
        {
            if (debuffStatusList[i].debuffType == type && debuffStatusList[i].damageDealerID == dealerID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first entry of that type, or null; when several dealers share a type, only the
    /// oldest entry is found.
    /// </summary>
    public DebuffStatus GetDebuff(EffectType type)
    {
        for (int i = 0; i < debuffStatusList.Count; i++)
        {
            if (debuffStatusList[i].debuffType == type)
            {
                return debuffStatusList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Sends the whole list rather than a change, so the receiver can replace its own; it does
    /// nothing without a signalR instance or in OFFLINE mode.
    /// </summary>
    public void SendDebuffListToOtherMachine()
    {
        if (GameManager.Instance.signalR != null && GameManager.playMode != PlayMode.OFFLINE)
        {
            List<DebuffTransportData> debuffTransportDataList = new List<DebuffTransportData>(debuffStatusList.Count);
            for (int i = 0; i < debuffStatusList.Count; i++)
            {
                DebuffTransportData debuffTransportData = new DebuffTransportData();
                debuffTransportData.type = (int)debuffStatusList[i].debuffType;
                // Time and data are rounded to two decimals (2.3456 becomes 2.35), and the
                // receiver uses these as its starting values.
                debuffTransportData.time = (float)Math.Round(debuffStatusList[i].timeRemaining, 2);
                debuffTransportData.data = (float)Math.Round(debuffStatusList[i].debuffData, 2);
                debuffTransportData.dealer = debuffStatusList[i].damageDealerID;
                debuffTransportDataList.Add(debuffTransportData);
            }
            string data = JsonConvert.SerializeObject(debuffTransportDataList);
            // ONLINE sends under the hero's inGameId, or the bot's when there is no hero; any
            // other mode that gets here goes to the zombie hub under the hero's playerID.
            if (GameManager.playMode == PlayMode.ONLINE)
            {
                if (heroController != null)
                {
                    GameManager.Instance.signalR.gameHub.SyncDebuffStatusList(heroController.info.inGameId, data);
                }
                else if (aiController != null)
                {
                    GameManager.Instance.signalR.gameHub.SyncDebuffStatusList(aiController.onlineBotInfo.inGameId, data);
                }
            }
            else
            {
                GameManager.Instance.signalR.zombieHub.SyncPlayerDebuffStatusList(heroController.zombiePlayerInfo.playerID, data);
            }
        }
    }

    /// <summary>
    /// Replaces this unit's list with the one sent by the machine that owns it. The new entries are
    /// built but never started, so only particles change here, and each entry's first damage
    /// threshold is reset to the received time minus 0.5 s. Update then ticks and ends these
    /// entries like local ones.
    /// </summary>
    public void ReceiveDebuffListOfOtherPlayer(string data)
    {
        try
        {
            // Malformed JSON, or a null list whose Count then throws, ends in the empty catch
            // below; a failure before the swap leaves the current list untouched.
            List<DebuffTransportData> debuffTransportDataList = JsonConvert.DeserializeObject<List<DebuffTransportData>>(data);
            List<DebuffStatus> debuffStatusListNew = new List<DebuffStatus>();
            for (int i = 0; i < debuffTransportDataList.Count; i++)
            {
                DebuffStatus debuffStatus = new DebuffStatus((EffectType)debuffTransportDataList[i].type, debuffTransportDataList[i].time, debuffTransportDataList[i].data, debuffTransportDataList[i].dealer);
                debuffStatusListNew.Add(debuffStatus);
            }
            //Add and play new debuff effect
            for (int x = 0; x < debuffStatusListNew.Count; x++)
            {
                // Runs while the old list is still installed, so HaveEffect in PlayEffect skips
                // types already showing and only newly arrived types start their particles.
                DebuffStatus debuffStatusNew = debuffStatusListNew[x];
                if (heroController)
                {
                    PlayEffectHero(debuffStatusNew);
                }
                else if (aiController)
                {
                    PlayEffectAI(debuffStatusNew);
                }
            }
            //Remove and stop debuff effect
            List<DebuffStatus> oldDebuffStatusList = debuffStatusList;
            // After the swap, StopEffect checks the new list, so only types that are no longer
            // present stop. Example: old [BURN] and new [BURN, SLOW] start the slow particles and
            // leave burn running.
            debuffStatusList = debuffStatusListNew;
            for (int x = 0; x < oldDebuffStatusList.Count; x++)
            {
                DebuffStatus oldDebuffStatus = oldDebuffStatusList[x];
                if (heroController)
                {
                    StopEffectHero(oldDebuffStatus);
                }
                else if (aiController)
                {
                    StopEffectAI(oldDebuffStatus);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Starts the particles for a received debuff when no entry of its type is active. CRITICAL has
    /// no handling in DebuffStatus and only flashes here: blood on this hero and a crit effect on
    /// the attacker, looked up by dealer id first as a hero and then as an AI.
    /// </summary>
    public void PlayEffectHero(DebuffStatus debuffStatus)
    {
        if (!HaveEffect(debuffStatus.debuffType))
        {
            switch (debuffStatus.debuffType)
            {
                case EffectType.SLOW:
                    heroController.slowEffect.Play();
                    break;
                case EffectType.STUN:
                    heroController.stunEffect.Play();
                    heroController.stunCollis.Play();
                    break;
				case EffectType.BURN:
					heroController.burnEffect.Play();
					break;
				case EffectType.POISON:
					heroController.poisonEffect.Play();
					break;
				case EffectType.ARMOR_BREAK:
					heroController.breakAmourEffect.Play();
					heroController.breakAmourCollis.Play();
					break;
                case EffectType.CRITICAL:
                    heroController.ShowCritBloodEff();
                    HeroController attacker = GameController.Instance.GetHeroController(debuffStatus.damageDealerID);
                    if (attacker)
                    {
                        attacker.ShowCritEff();
                    }
                    else
                    {
                        AIController attackerAI = GameController.Instance.GetAIController(debuffStatus.damageDealerID);
                        if (attackerAI)
                        {
                            attackerAI.ShowCritEff();
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// AI counterpart of PlayEffectHero, with the same HaveEffect guard and the same attacker
    /// lookup for CRITICAL.
    /// </summary>
    public void PlayEffectAI(DebuffStatus debuffStatus)
    {
        if (!HaveEffect(debuffStatus.debuffType))
        {
            switch (debuffStatus.debuffType)
            {
                case EffectType.SLOW:
                    aiController.slowEffect.Play();
                    break;
                case EffectType.STUN:
                    aiController.stunEffect.Play();
                    aiController.stunCollis.Play();
                    break;
                case EffectType.BURN:
                    aiController.burnEffect.Play();
                    break;
                case EffectType.POISON:
                    aiController.poisonEffect.Play();
                    break;
                case EffectType.ARMOR_BREAK:
                    aiController.breakAmourEffect.Play();
                    aiController.breakAmourCollis.Play();
                    break;
                case EffectType.CRITICAL:
                    aiController.ShowCritBloodEff();
                    HeroController attacker = GameController.Instance.GetHeroController(debuffStatus.damageDealerID);
                    if (attacker)
                    {
                        attacker.ShowCritEff();
                    }
                    else
                    {
                        AIController attackerAI = GameController.Instance.GetAIController(debuffStatus.damageDealerID);
                        if (attackerAI)
                        {
                            attackerAI.ShowCritEff();
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Stops the particles of a dropped debuff only when no entry of its type remains; CRITICAL has
    /// nothing to stop.
    /// </summary>
    public void StopEffectHero(DebuffStatus debuffStatus)
    {
        if (!HaveEffect(debuffStatus.debuffType))
        {
            switch (debuffStatus.debuffType)
            {
                case EffectType.SLOW:
                    heroController.slowEffect.Stop();
                    break;
                case EffectType.STUN:
                    heroController.stunEffect.Stop();
                    heroController.stunCollis.Stop();
                    break;
                case EffectType.BURN:
                    heroController.burnEffect.Stop();
                    break;
                case EffectType.POISON:
                    heroController.poisonEffect.Stop();
                    break;
                case EffectType.ARMOR_BREAK:
                    heroController.breakAmourEffect.Stop();
                    heroController.breakAmourCollis.Stop();
                    break;
            }
        }
    }

    /// <summary>
    /// AI counterpart of StopEffectHero.
    /// </summary>
    public void StopEffectAI(DebuffStatus debuffStatus)
    {
        if (!HaveEffect(debuffStatus.debuffType))
        {
            switch (debuffStatus.debuffType)
            {
                case EffectType.SLOW:
                    aiController.slowEffect.Stop();
                    break;
                case EffectType.STUN:
                    aiController.stunEffect.Stop();
                    aiController.stunCollis.Stop();
                    break;
                case EffectType.BURN:
                    aiController.burnEffect.Stop();
                    break;
                case EffectType.POISON:
                    aiController.poisonEffect.Stop();
                    break;
                case EffectType.ARMOR_BREAK:
                    aiController.breakAmourEffect.Stop();
                    aiController.breakAmourCollis.Stop();
                    break;
            }
        }
    }
}
