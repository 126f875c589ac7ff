using UnityEngine;

/// <summary>
/// The wall to protect in zombie mode. When the zombies break it, BurnWall sets it on fire and,
/// once it has burnt for burnTime seconds, the end of game board is shown.
/// </summary>
public class WallEffectController : MonoBehaviour
{
    public static WallEffectController Instance { get; set; }

    public ParticleSystem[] fireEffects;
    public float burnTime = 3f;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void BurnWall()
    {
        for (int i = 0; i < fireEffects.Length; i++)
        {
            fireEffects[i].Play();
        }
        Invoke("ShowEndGame", burnTime);
    }

    private void ShowEndGame()
    {
        UIZombieController.Instance.StopWaitAndEndGame();
    }
}
