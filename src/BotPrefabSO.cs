using UnityEngine;

/// <summary>
/// The bot prefabs of the online battles: for each team one per soldier class, in SoldierClass
/// order.
/// </summary>
public class BotPrefabSO : ScriptableObject
{
    public AIController[] swatBots;
    public AIController[] terroristBots;

    /// <summary>
    /// Any team but SWAT gets a terrorist bot. A null parent leaves the bot at the scene root.
    /// </summary>
    public AIController InstantiateBot(SoldierClass soldierClass, FlagOwner team, Vector3 position, Transform parent)
    {
        AIController prefab = team == FlagOwner.SWAT ? swatBots[(int)soldierClass] : terroristBots[(int)soldierClass];
        AIController bot = Instantiate(prefab, position, Quaternion.identity) as AIController;
        if (parent != null)
        {
            bot.gameObject.transform.parent = parent;
        }
        return bot;
    }
}
