using UnityEngine;

/// <summary>
/// The zombie prefabs of zombie mode, one per ZombieType in the enum's order.
/// </summary>
public class ZombiePrefabSO : ScriptableObject
{
    public ZombieController[] zombies;

    /// <summary>
    /// The new zombie is made under parent and hidden, ready for its pool.
    /// </summary>
    public ZombieController InstantiateZombie(ZombieType zombieType, Vector3 position, Transform parent)
    {
        ZombieController zombie = Instantiate(zombies[(int)zombieType], position, Quaternion.identity) as ZombieController;
        zombie.gameObject.transform.parent = parent;
        zombie.gameObject.SetActive(false);
        return zombie;
    }
}
