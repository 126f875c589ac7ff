/*
 * Keeps a separate object pool for each zombie type, for each pickup kind (ammo, med kit, gold)
 * and for RIP markers, and hands objects out and takes them back by type code. InitPools must run
 * first, because every pool field is assigned only there. Each pool gets an init callback that,
 * when given null, instantiates an object at itemDefaultPos under its container and stores it in
 * that pool. Only the zombie pools get a reset callback, which activates the object; the pickup
 * and RIP pools pass null. Type codes that match no case return null when taking an object and
 * leave the object unpooled when returning one.
 */
using UnityEngine;
public class ZombieModePoolController : MonoBehaviour
{
    #region Instance variables

    public ZombiePrefabSO zombiePrefabs;
    public Transform zombieGOContainer;
    public Transform itemGoContainer;

    public GameObject aidKitPrefab;
    public GameObject ammoKitPrefab;
    public GameObject goldKitPrefab;
    public GameObject ripPrefab;

    /// <summary>
    /// The zombie pools are chosen by matching switches in InstantiateNewZombie and SaveBackPool. A
    /// new zombie type therefore needs a field, an InitPools entry, init and reset callbacks, and a
    /// case in both switches.
    /// </summary>
    private ObjectPooling<ZombieController> zombieMan1Pool;
    private ObjectPooling<ZombieController> zombieMan2Pool;
    private ObjectPooling<ZombieController> zombieBabyPool;
    private ObjectPooling<ZombieController> zombieBigBoyPool;
    private ObjectPooling<ZombieController> zombieHound1Pool;
    private ObjectPooling<ZombieController> zombieHound2Pool;
    private ObjectPooling<ArtifactController> aidKitPool;
    private ObjectPooling<ArtifactController> ammoKitPool;
    private ObjectPooling<ArtifactController> goldKitPool;

    private ObjectPooling<RIP> ripPool;

    /// <summary>
    /// Creation position for pooled zombies, pickups and RIPs; returned pickups are also moved back
    /// here.
    /// </summary>
    private Vector3 itemDefaultPos = new Vector3(0, 20f, 0);

    #endregion Instance variables

    /// <summary>
    /// Any Instantiate or SaveBackPool call before this dereferences unassigned pool fields. The
    /// init callbacks store into these same fields, so each one only works once its matching field
    /// has been assigned.
    /// </summary>
    public void InitPools()
    {
        zombieMan1Pool = new ObjectPooling<ZombieController>(5, ResetMan1, InitMan1);
        zombieMan1Pool.InitBuffer(20);

        zombieMan2Pool = new ObjectPooling<ZombieController>(5, ResetMan2, InitMan2);
        zombieMan2Pool.InitBuffer(20);

        zombieBabyPool = new ObjectPooling<ZombieController>(5, ResetBaby, InitBaby);
        zombieBabyPool.InitBuffer(20);

        zombieBigBoyPool = new ObjectPooling<ZombieController>(5, ResetBigBoy, InitBigBoy);
        zombieBigBoyPool.InitBuffer(20);

        zombieHound1Pool = new ObjectPooling<ZombieController>(5, ResetHound1, InitHound1);
        zombieHound1Pool.InitBuffer(20);

        zombieHound2Pool = new ObjectPooling<ZombieController>(5, ResetHound2, InitHound2);
        zombieHound2Pool.InitBuffer(20);

        aidKitPool = new ObjectPooling<ArtifactController>(5, null, InitAidKit);
        aidKitPool.InitBuffer(5);

        ammoKitPool = new ObjectPooling<ArtifactController>(5, null, InitAmmoKit);
        ammoKitPool.InitBuffer(5);

        goldKitPool = new ObjectPooling<ArtifactController>(5, null, InitGoldKit);
        goldKitPool.InitBuffer(5);
        
        ripPool = new ObjectPooling<RIP>(5, null, InitRIP);
        ripPool.InitBuffer(5);
    }

    #region Rip

    /// <summary>
    /// Takes a RIP and activates it; ripReturnPool is the matching return.
    /// </summary>
    public RIP InstantiateRIP()
    {
        RIP rip = ripPool.New();
        rip.gameObject.SetActive(true);
        return rip;
    }

    /// <summary>
    /// Stores the RIP, then deactivates it. Unlike pickups, it is not moved to itemDefaultPos, so
    /// it stays where it was.
    /// </summary>
    public void ripReturnPool(RIP rip)
    {
        ripPool.Store(rip);
        rip.gameObject.SetActive(false);
    }

    #endregion

    #region Artifact

    /// <summary>
    /// Maps the int code to ZombieItemType, and each of AMMO_BOX, MED_KIT and GOLD takes from its
    /// own pool. Any other value returns null, so callers must check for it. The object is not
    /// activated here.
    /// </summary>
    public ArtifactController InstantiateArtifact(int type)
    {
        ArtifactController artifact = null;
        switch ((ZombieItemType)type)
        {
            case ZombieItemType.AMMO_BOX:
                {
                    artifact = ammoKitPool.New();
                    break;
                }
            case ZombieItemType.MED_KIT:
                {
                    artifact = aidKitPool.New();
                    break;
                }
            case ZombieItemType.GOLD:
                {
                    artifact = goldKitPool.New();
                    break;
                }
        }
        return artifact;
    }

    /// <summary>
    /// Routes the pickup back by its zombieItem.itemType, so that value must match the pool the
    /// pickup came from. An unknown type is not stored, but the pickup is still moved to
    /// itemDefaultPos and hidden with Appear(false).
    /// </summary>
    public void SaveBackPool(ArtifactController artifact)
    {
        switch ((ZombieItemType)artifact.zombieItem.itemType)
        {
            case ZombieItemType.AMMO_BOX:
                {
                    ammoKitPool.Store(artifact);
                    break;
                }
            case ZombieItemType.MED_KIT:
                {
                    aidKitPool.Store(artifact);
                    break;
                }
            case ZombieItemType.GOLD:
                {
                    goldKitPool.Store(artifact);
                    break;
                }
        }
        artifact.transform.position = itemDefaultPos;
        artifact.Appear(false);
    }
    #endregion

    #region Zombie
    /// <summary>
    /// Uses the same int-to-enum mapping for the six zombie types; an unknown code returns null.
    /// </summary>
    public ZombieController InstantiateNewZombie(int zombieType)
    {
        ZombieController zombie = null;
        switch ((ZombieType)zombieType)
        {
            case ZombieType.MAN_1:
                {
                    zombie = zombieMan1Pool.New();
                    break;
                }
            case ZombieType.MAN_2:
                {
                    zombie = zombieMan2Pool.New();
                    break;
                }
            case ZombieType.BABY:
                {
                    zombie = zombieBabyPool.New();
                    break;
                }
            case ZombieType.BIG_BOY:
                {
                    zombie = zombieBigBoyPool.New();
                    break;
                }
            case ZombieType.HOUND_1:
                {
                    zombie = zombieHound1Pool.New();
                    break;
                }
            case ZombieType.HOUND_2:
                {
                    zombie = zombieHound2Pool.New();
                    break;
                }
        }
        return zombie;
    }

    public void SaveBackPool(ZombieController zombieCtrl)
    {
        // Appends the current wave ID to the object's name before storing, so the name grows by
        // one suffix per return. For example, a zombie named 7 returned in wave 3 becomes 73.
        zombieCtrl.name += GameManager.Instance.signalR.zombieHub.controller.WaveID;
        // The zombie is not deactivated here. An unknown zombie_type leaves it unpooled but still
        // renamed.
        switch ((ZombieType)zombieCtrl.zombieInfo.zombie_type)
        {
            case ZombieType.MAN_1:
                {
                    zombieMan1Pool.Store(zombieCtrl);
                    break;
                }
            case ZombieType.MAN_2:
                {
                    zombieMan2Pool.Store(zombieCtrl);
                    break;
                }
            case ZombieType.BABY:
                {
                    zombieBabyPool.Store(zombieCtrl);
                    break;
                }
            case ZombieType.BIG_BOY:
                {
                    zombieBigBoyPool.Store(zombieCtrl);
                    break;
                }
            case ZombieType.HOUND_1:
                {
                    zombieHound1Pool.Store(zombieCtrl);
                    break;
                }
            case ZombieType.HOUND_2:
                {
                    zombieHound2Pool.Store(zombieCtrl);
                    break;
                }
        }
    }
    #endregion
    #region Init Object pool

    /// <summary>
    /// Given null, creates a MAN_1 zombie from the prefab set at itemDefaultPos under
    /// zombieGOContainer and stores it in zombieMan1Pool; a non-null argument is ignored. The other
    /// zombie init methods follow the same pattern with their own type and pool.
    /// </summary>
    private void InitMan1(ZombieController man1)
    {
        if (man1 == null)
        {
            man1 = zombiePrefabs.InstantiateZombie(ZombieType.MAN_1, itemDefaultPos, zombieGOContainer);
            zombieMan1Pool.Store(man1);
        }
    }

    /// <summary>
    /// Activates a zombie handed out by the pool and ignores null; the other zombie reset methods
    /// do the same for their types.
    /// </summary>
    private void ResetMan1(ZombieController man1)
    {
        if(man1 != null)
            man1.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same as InitMan1, but for MAN_2 and zombieMan2Pool.
    /// </summary>
    private void InitMan2(ZombieController man2)
    {
        if (man2 == null)
        {
            man2 = zombiePrefabs.InstantiateZombie(ZombieType.MAN_2, itemDefaultPos, zombieGOContainer);
            zombieMan2Pool.Store(man2);
        }
    }

    private void ResetMan2(ZombieController man2)
    {
        if (man2 != null)
            man2.gameObject.SetActive(true);
    }
    /// <summary>
    /// Same pattern for BABY and zombieBabyPool.
    /// </summary>
    private void InitBaby(ZombieController baby)
    {
        if (baby == null)
        {
            baby = zombiePrefabs.InstantiateZombie(ZombieType.BABY, itemDefaultPos, zombieGOContainer);
            zombieBabyPool.Store(baby);
        }
    }

    private void ResetBaby(ZombieController baby)
    {
        if (baby != null)
            baby.gameObject.SetActive(true);
    }
    /// <summary>
    /// Same pattern for BIG_BOY and zombieBigBoyPool.
    /// </summary>
    private void InitBigBoy(ZombieController bigBoy)
    {
        if (bigBoy == null)
        {
            bigBoy = zombiePrefabs.InstantiateZombie(ZombieType.BIG_BOY, itemDefaultPos, zombieGOContainer);
            zombieBigBoyPool.Store(bigBoy);
        }
    }

    private void ResetBigBoy(ZombieController bigBoy)
    {
        if (bigBoy != null)
            bigBoy.gameObject.SetActive(true);
    }
    /// <summary>
    /// Same pattern for HOUND_1 and zombieHound1Pool.
    /// </summary>
    private void InitHound1(ZombieController hound1)
    {
        if (hound1 == null)
        {
            hound1 = zombiePrefabs.InstantiateZombie(ZombieType.HOUND_1, itemDefaultPos, zombieGOContainer);
            zombieHound1Pool.Store(hound1);
        }
    }

    private void ResetHound1(ZombieController hound1)
    {
        if (hound1 != null)
            hound1.gameObject.SetActive(true);
    }
    /// <summary>
    /// Same pattern for HOUND_2 and zombieHound2Pool.
    /// </summary>
    private void InitHound2(ZombieController hound2)
    {
        if (hound2 == null)
        {
            hound2 = zombiePrefabs.InstantiateZombie(ZombieType.HOUND_2, itemDefaultPos, zombieGOContainer);
            zombieHound2Pool.Store(hound2);
        }
    }

    private void ResetHound2(ZombieController hound2)
    {
        if (hound2 != null)
            hound2.gameObject.SetActive(true);
    }

    /// <summary>
    /// Given null, instantiates the med kit prefab at itemDefaultPos and parents it under
    /// itemGoContainer. It then takes the ArtifactController and deactivates the object before
    /// storing it, so pooled kits start inactive. The ammo and gold init methods repeat this with
    /// their own prefab and pool.
    /// </summary>
    private void InitAidKit(ArtifactController aidKit)
    {
        if (aidKit == null)
        {
            GameObject aidKitGO = Instantiate(aidKitPrefab, itemDefaultPos, Quaternion.identity) as GameObject;
            aidKitGO.transform.parent = itemGoContainer;
            aidKit = aidKitGO.GetComponent<ArtifactController>();
            aidKitGO.SetActive(false);
            aidKitPool.Store(aidKit);
        }
    }
    private void InitAmmoKit(ArtifactController ammoKit)
    {
        if (ammoKit == null)
        {
            GameObject ammoKitGO = Instantiate(ammoKitPrefab, itemDefaultPos, Quaternion.identity) as GameObject;
            ammoKitGO.transform.parent = itemGoContainer;
            ammoKit = ammoKitGO.GetComponent<ArtifactController>();
            ammoKitGO.SetActive(false);
            ammoKitPool.Store(ammoKit);
        }
    }
    private void InitGoldKit(ArtifactController goldKit)
    {
        if (goldKit == null)
        {
            GameObject goldKitGO = Instantiate(goldKitPrefab, itemDefaultPos, Quaternion.identity) as GameObject;
            goldKitGO.transform.parent = itemGoContainer;
            goldKit = goldKitGO.GetComponent<ArtifactController>();
            goldKitGO.SetActive(false);
            goldKitPool.Store(goldKit);
        }
    }

    /// <summary>
    /// RIPs share itemGoContainer with the pickups and are created inactive; InstantiateRIP is what
    /// activates them.
    /// </summary>
    private void InitRIP(RIP rip)
    {
        if (rip == null)
        {
            GameObject ripGO = Instantiate(ripPrefab, itemDefaultPos, Quaternion.identity) as GameObject;
            ripGO.transform.parent = itemGoContainer;
            rip = ripGO.GetComponent<RIP>();
            ripGO.SetActive(false);
            ripPool.Store(rip);
        }
    }
    #endregion
}
