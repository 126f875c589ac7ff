using System.Collections;
using UnityEngine;

/// <summary>
/// A pickup (aid kit, ammo box, gold). Offline a picked kit comes back after respawnTime; online
/// and in zombie mode the server tells when kits show, hide or go, through artifactInfo or
/// zombieItem.
/// </summary>
public class ArtifactController : MonoBehaviour
{
    public float respawnTime = 15f;

    [HideInInspector]
    public ArtifactPoint artifactInfo;
    [HideInInspector]
    public ZombieItem zombieItem;

    /// <summary>
    /// Counts the picks, so that a pending comeback is dropped when the kit is reset meanwhile.
    /// </summary>
    private int pickCount;

    public void SetInfo(ArtifactPoint info, Vector3 position)
    {
        artifactInfo = info;
        transform.position = position;
    }

    public void SetZombieItemInfo(ZombieItem item)
    {
        zombieItem = item;
        transform.position = new Vector3(item.posX, item.posY, 0f);
    }

    public void Appear(bool isAppear)
    {
        gameObject.SetActive(isAppear);
    }

    /// <summary>
    /// Called as the kit is picked and hidden. The wait runs on the GameController, because a
    /// hidden object runs no coroutine.
    /// </summary>
    public void DelayActiveSelf()
    {
        if (GameManager.playMode != PlayMode.OFFLINE)
        {
            return;
        }
        pickCount++;
        GameController.Instance.StartCoroutine(ActiveAfterDelay(pickCount));
    }

    /// <summary>
    /// Shows the kit again at once, for a new round.
    /// </summary>
    public void ResetItem()
    {
        pickCount++;
        gameObject.SetActive(true);
    }

    private IEnumerator ActiveAfterDelay(int pick)
    {
        yield return new WaitForSeconds(respawnTime);
        if (this != null && pick == pickCount)
        {
            gameObject.SetActive(true);
        }
    }
}
