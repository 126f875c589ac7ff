using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The zombie mode's screen: wave, zombie count, wall health, money and ping, the preparing and
/// waiting-for-respawn panels, and the result tables of the pause board and of the end of game.
/// </summary>
public class UIZombieController : MonoBehaviour
{
    public static UIZombieController Instance { get; set; }

    public BaseNoticeDialog zombieDialog;

    public Text waveText;
    public Text zombieNumberText;
    public Image wallHealthBar;
    public Text wallHealthText;
    public Text goldText;
    public Text silverText;
    public Text pingText;
    public Text moreBulletText;
    public GameObject preparingPanel;
    public GameObject waitRespawnPanel;
    public Text waitRespawnTime;

    /// <summary>
    /// Pause board rows, best score first.
    /// </summary>
    public ZTopScoreRow[] pauseRows;

    public GameObject endPanel;
    public ZEndScoreRow[] endRows;
    /// <summary>
    /// The local player's bonus at the end of the game.
    /// </summary>
    public Text endBonusGold;
    public Text endBonusSilver;

    private float waitRespawnEndTime;
    private bool isWaitingRespawn;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        moreBulletText.text = ZombieGUILanguageMap.Instance.dataLanguage.moreBullet;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Update()
    {
        if (isWaitingRespawn)
        {
            int seconds = Mathf.CeilToInt(Mathf.Max(0f, waitRespawnEndTime - Time.time));
            waitRespawnTime.text = seconds.ToString();
        }
    }

    public void ShowControl(bool isShow)
    {
        UIController.Instance.inputPanel.SetActive(isShow);
    }

    public void ShowPreparing(bool isShow)
    {
        preparingPanel.SetActive(isShow);
    }

    /// <summary>
    /// Green up to 50 ms, yellow up to 100, red above, as on the other battle screens.
    /// </summary>
    public void ShowPing(long latency)
    {
        pingText.text = "Ping: " + latency;
        if (latency > 100)
        {
            pingText.color = Color.red;
        }
        else if (latency > 50)
        {
            pingText.color = Color.yellow;
        }
        else
        {
            pingText.color = Color.green;
        }
    }

    public void ShowGoldNumber(long gold)
    {
        goldText.text = gold.ToString();
    }

    public void ShowSilverNumber(long silver)
    {
        silverText.text = silver.ToString();
    }

    /// <summary>
    /// The wall's health, shown against its maximum (the starting wall hp until the server sent
    /// one).
    /// </summary>
    public void ShowHealth(int wallHp)
    {
        int maxWallHp = GameManager.Instance.signalR.zombieHub.controller.maxWallHp;
        if (maxWallHp <= 0)
        {
            maxWallHp = ZombieModeData.WALL_HP;
        }
        wallHealthBar.fillAmount = Mathf.Clamp01((float)wallHp / maxWallHp);
        wallHealthText.text = wallHp + "/" + maxWallHp;
    }

    public void ShowWaveNumber(int wave)
    {
        waveText.text = ZombieGUILanguageMap.Instance.dataLanguage.wave + " " + wave;
    }

    public void ShowZombieNumber(int count)
    {
        zombieNumberText.text = count.ToString();
    }

    public void ShowHeadshotKillMark()
    {
        UIController.Instance.ShowHeadshotKillMark();
    }

    public void ShowGrenadeKillMark()
    {
        UIController.Instance.ShowGrenadeKillMark();
    }

    public void ShowKnifeKillMark()
    {
        UIController.Instance.ShowKnifeKillMark();
    }

    /// <summary>
    /// The more-bullets button's click: asks the server to sell ammo for gold.
    /// </summary>
    public void BuyAmmoOnClick()
    {
        GameManager.Instance.signalR.zombieHub.BuyAmmo();
    }

    public void NotEnoughGold()
    {
        zombieDialog.ShowDialog(ZombieGUILanguageMap.Instance.dataLanguage.notEnoughGold, DialogAction.STAY, false);
        // Closes by itself after a few seconds.
        zombieDialog.autoClose = true;
    }

    /// <summary>
    /// The server waits for dead players to respawn before the next wave; the panel counts that
    /// time down.
    /// </summary>
    public void StartWaitPlayerRespawn()
    {
        isWaitingRespawn = true;
        waitRespawnEndTime = Time.time + ZombieModeData.WAIT_PLAYER_SPAWN_TIME / 1000f;
        waitRespawnPanel.SetActive(true);
    }

    public void StopWaitAndPlaying()
    {
        StopWait();
    }

    public void StopWaitAndEndGame()
    {
        StopWait();
        SetContentEnd(GameManager.Instance.signalR.zombieHub.controller.endGameResult);
    }

    /// <summary>
    /// Fills the pause board's table with the running scores, best first.
    /// </summary>
    public void SetContentPause(List<ZombiePlayerMiddleGameResult> result)
    {
        List<ZombiePlayerMiddleGameResult> sorted = result != null ? new List<ZombiePlayerMiddleGameResult>(result) : new List<ZombiePlayerMiddleGameResult>();
        sorted.Sort((a, b) => b.score.CompareTo(a.score));

        // A row is shown before it is filled: its first Awake clears its texts.
        for (int i = 0; i < pauseRows.Length; i++)
        {
            pauseRows[i].gameObject.SetActive(i < sorted.Count);
            if (i < sorted.Count)
            {
                pauseRows[i].SetInfo(sorted[i]);
            }
        }
    }

    /// <summary>
    /// Shows the end of game board, best score first, with the local player's bonus; the controls
    /// are hidden. A null result shows an empty table.
    /// </summary>
    public void SetContentEnd(List<ZombiePlayerEndGameResult> result)
    {
        List<ZombiePlayerEndGameResult> sorted = result != null ? new List<ZombiePlayerEndGameResult>(result) : new List<ZombiePlayerEndGameResult>();
        sorted.Sort((a, b) => b.score.CompareTo(a.score));

        int myId = GameManager.Instance.zombiePlayerInfo != null ? GameManager.Instance.zombiePlayerInfo.playerID : -1;
        endBonusGold.text = "0";
        endBonusSilver.text = "0";
        for (int i = 0; i < sorted.Count; i++)
        {
            if (sorted[i].playerID == myId)
            {
                endBonusGold.text = sorted[i].bonusGold.ToString();
                endBonusSilver.text = sorted[i].bonusSilver.ToString();
            }
        }

        // The board and its rows are shown before the rows are filled: a row's first Awake clears its texts.
        endPanel.SetActive(true);
        for (int i = 0; i < endRows.Length; i++)
        {
            endRows[i].gameObject.SetActive(i < sorted.Count);
            if (i < sorted.Count)
            {
                endRows[i].SetInfo(sorted[i]);
            }
        }

        ShowControl(false);
        ShowPreparing(false);
    }

    private void StopWait()
    {
        isWaitingRespawn = false;
        waitRespawnPanel.SetActive(false);
    }
}
