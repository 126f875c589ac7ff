/*
 * Holds the active debuffs of one zombie in the same way StatusController does for heroes and AI.
 * AddDebuff merges or creates and starts entries, Update ticks and ends them, and each change
 * sends the whole list to other machines. Only the machine whose local player has aiMaster set
 * actually sends, so the other machines follow it through ReceiveDebuffListOfZombie. That method
 * plays particles for new types before swapping lists and stops those for dropped types after the
 * swap.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZombieStatusController
{
    /// <summary>
    /// Same rule as in StatusController: at most one STUN and one SLOW through AddDebuff, and one
    /// entry per dealer for other types.
    /// </summary>
    List<ZombieDebuffStatus> debuffStatusList;
    ZombieController zombieController;

    public ZombieStatusController(ZombieController zombie)
    {
        zombieController = zombie;
        debuffStatusList = new List<ZombieDebuffStatus>();
    }

    public void Update(float deltaTime)
    {
        // Walks backwards so removal does not skip entries; every expiry sends the list, and the
        // send method filters by mode and aiMaster.
        for (int i = debuffStatusList.Count - 1; i > -1; i--)
        {
            if (debuffStatusList[i].Update(deltaTime,zombieController))
            {
                // EndDebuff runs before RemoveAt; a STUN's end looks up a SLOW in this list to
                // choose the speed it restores.
                debuffStatusList[i].EndDebuff(zombieController);
                debuffStatusList.RemoveAt(i);
                SendDebuffListToOtherMachine();
            }
        }
    }

    /// <summary>
    /// Merge rules match StatusController.AddDebuff: STUN takes the longer time, SLOW takes the
    /// stronger data and the longer time, each restarted in place, and other types add one entry
    /// per dealer.
    /// </summary>
    public void AddDebuff(EffectType type, float time, float data = 0, int dealerID = 0)
    {
        ZombieDebuffStatus debuffAdded = null;
        ZombieDebuffStatus findDebuff = GetDebuff(type);
        if (findDebuff == null)
        {
            debuffAdded = new ZombieDebuffStatus(type, time, data, dealerID);
            debuffAdded.StartDebuff(zombieController);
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
                    // Restarting sets maxSpeed back to 0 and replays the stun particles.
                    findDebuff.StartDebuff(zombieController);
                    break;
                case EffectType.SLOW:
                    if (data > findDebuff.debuffData)
                    {
                        findDebuff.debuffData = data;
                    }
                    if (time > findDebuff.timeRemaining)
                    {
                        findDebuff.timeRemaining = time;
                    }
                    // Re-applies the slow with the merged data, recomputed from defaultSpeed; for
                    // example, 0.2 and then 0.4 on defaultSpeed 5 gives 3.
                    findDebuff.StartDebuff(zombieController);
                    break;
                default:
                    if (!HaveEffect(type, dealerID))
                    {
                        debuffAdded = new ZombieDebuffStatus(type, time, data, dealerID);
                        debuffAdded.StartDebuff(zombieController);
                    }
                    break;
            }
        }
        // Only new entries are sent; merged values go out with the next full list.
        if (debuffAdded != null)
        {
            debuffStatusList.Add(debuffAdded);
            if (zombieController != null)
            {
                SendDebuffListToOtherMachine();
            }
        }
    }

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
    /// Returns the first entry of that type, or null.
    /// </summary>
    public ZombieDebuffStatus GetDebuff(EffectType type)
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

    public void SendDebuffListToOtherMachine()
    {
        // Sends only in ZOMBIE mode, only when signalR is present and only when the local player's
        // state has aiMaster set, keyed by the zombie's id; the values are rounded to two decimals
        // as in StatusController.
        if(GameManager.Instance.signalR != null && GameManager.playMode == PlayMode.ZOMBIE)
        {
            if (GameController.Instance.PlayerController.zombiePlayerInfo.state.aiMaster == true)
            {
                List<DebuffTransportData> debuffTransportDataList = new List<DebuffTransportData>(debuffStatusList.Count);
                for (int i = 0; i < debuffStatusList.Count; i++)
                {
                    DebuffTransportData debuffTransportData = new DebuffTransportData();
                    debuffTransportData.type = (int)debuffStatusList[i].debuffType;
                    debuffTransportData.time = (float)Math.Round(debuffStatusList[i].timeRemaining, 2);
                    debuffTransportData.data = (float)Math.Round(debuffStatusList[i].debuffData, 2);
                    debuffTransportData.dealer = debuffStatusList[i].damageDealerID;
                    debuffTransportDataList.Add(debuffTransportData);
                }
                string data = JsonConvert.SerializeObject(debuffTransportDataList);
                GameManager.Instance.signalR.zombieHub.SyncZombieDebuffStatusList(zombieController.zombieInfo.id, data);
            }           
        }
    }

    /// <summary>
    /// Builds entries from the received JSON without starting them, so armor and speed are not
    /// changed here and moveSpeedOld stays 0.
    /// </summary>
    public void ReceiveDebuffListOfZombie(string data)
    {
        try
        {
            List<DebuffTransportData> debuffTransportDataList = JsonConvert.DeserializeObject<List<DebuffTransportData>>(data);
            List<ZombieDebuffStatus> debuffStatusListNew = new List<ZombieDebuffStatus>();
            for (int i = 0; i < debuffTransportDataList.Count; i++)
            {
                ZombieDebuffStatus debuffStatus = new ZombieDebuffStatus((EffectType)debuffTransportDataList[i].type, debuffTransportDataList[i].time, debuffTransportDataList[i].data, debuffTransportDataList[i].dealer);
                debuffStatusListNew.Add(debuffStatus);
            }
            //Add and play new debuff effect
            for (int x = 0; x < debuffStatusListNew.Count; x++)
            {
                // PlayEffectZombie still sees the old list, so only types that are not already
                // active start their particles.
                ZombieDebuffStatus debuffStatusNew = debuffStatusListNew[x];
                if (zombieController)
                {
                    PlayEffectZombie(debuffStatusNew);
                }
            }
            //Remove and stop debuff effect
            List<ZombieDebuffStatus> oldDebuffStatusList = debuffStatusList;
            // After the swap, StopEffectZombie checks the new list and stops only the types that
            // are gone.
            debuffStatusList = debuffStatusListNew;
            for (int x = 0; x < oldDebuffStatusList.Count; x++)
            {
                ZombieDebuffStatus oldDebuffStatus = oldDebuffStatusList[x];
                if (zombieController)
                {
                    StopEffectZombie(oldDebuffStatus);
                }
            }
        }
        catch (Exception e)
        {
            // Parse or effect errors are logged, and the rest of the update is skipped.
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Starts particles for a received type that is not yet active; CRITICAL only flashes blood on
    /// the zombie and a crit effect on the attacker, found first as a hero and then as an AI.
    /// </summary>
    public void PlayEffectZombie(ZombieDebuffStatus debuffStatus)
    {
        if (!HaveEffect(debuffStatus.debuffType))
        {
            switch (debuffStatus.debuffType)
            {
                case EffectType.SLOW:
                    zombieController.slowEffect.Play();
                    break;
                case EffectType.STUN:
                    zombieController.stunEffect.Play();
                    zombieController.stunCollis.Play();
                    break;
                case EffectType.BURN:
                    zombieController.burnEffect.Play();
                    break;
                case EffectType.POISON:
                    zombieController.poisonEffect.Play();
                    break;
                case EffectType.ARMOR_BREAK:
                    zombieController.breakAmourEffect.Play();
                    zombieController.breakAmourCollis.Play();
                    break;
                case EffectType.CRITICAL:
                    zombieController.ShowCritBloodEff();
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
    /// Stops particles only when no entry of that type remains in the installed list.
    /// </summary>
    public void StopEffectZombie(ZombieDebuffStatus debuffStatus)
    {
        if (!HaveEffect(debuffStatus.debuffType))
        {
            switch (debuffStatus.debuffType)
            {
                case EffectType.SLOW:
                    zombieController.slowEffect.Stop();
                    break;
                case EffectType.STUN:
                    zombieController.stunEffect.Stop();
                    zombieController.stunCollis.Stop();
                    break;
                case EffectType.BURN:
                    zombieController.burnEffect.Stop();
                    break;
                case EffectType.POISON:
                    zombieController.poisonEffect.Stop();
                    break;
                case EffectType.ARMOR_BREAK:
                    zombieController.breakAmourEffect.Stop();
                    zombieController.breakAmourCollis.Stop();
                    break;
            }
        }
    }
}
