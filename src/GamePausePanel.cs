using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pause board of a battle: the players sorted by score, the winning team's label, and the
/// in-game notice dialog. Pause opens and closes it (offline it also stops time); EndRound and
/// GameOver open it without the resume button, and after GameOver it stays open.
/// </summary>
public class GamePausePanel : MonoBehaviour
{
    public static GamePausePanel Instance { get; set; }

    public GameObject gamePausePanel;
    public GameObject resumeButton;
    public Text waitingText;
    public GameObject swatWinLabel;
    public GameObject terroristWinLabel;
    public GamePauseRow[] rows;
    public BaseNoticeDialog ingameDialog;
    public DoubleReward doubleReward;

    /// <summary>
    /// Four class icons for each team, SWAT first.
    /// </summary>
    public Sprite[] characterIcon;
    public Sprite swatFrameSprite;
    public Sprite swatMarkerSprite;
    public Sprite terroristFrameSprite;
    public Sprite terroristMarkerSprite;

    [HideInInspector]
    public bool isGameOver;

    /// <summary>
    /// True while the board is open, however it was opened or closed.
    /// </summary>
    public bool isPause
    {
        get { return gamePausePanel.activeSelf; }
    }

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

    public void Pause()
    {
        if (isGameOver)
        {
            return;
        }

        if (isPause)
        {
            gamePausePanel.SetActive(false);
            resumeButton.SetActive(true);
            waitingText.gameObject.SetActive(false);
            if (GameManager.playMode == PlayMode.OFFLINE)
            {
                Time.timeScale = 1;
            }
        }
        else
        {
            UpdateBoard(false);
            gamePausePanel.SetActive(true);
            if (GameManager.playMode == PlayMode.OFFLINE)
            {
                Time.timeScale = 0;
            }
        }
    }

    /// <summary>
    /// Shows the board between two rounds; time goes on, so the round change can follow.
    /// </summary>
    public void EndRound()
    {
        UpdateBoard(false);
        resumeButton.SetActive(false);
        waitingText.gameObject.SetActive(true);
        gamePausePanel.SetActive(true);
    }

    public void GameOver()
    {
        isGameOver = true;
        Time.timeScale = 1;
        UpdateBoard(true);
        resumeButton.SetActive(false);
        waitingText.gameObject.SetActive(false);
        gamePausePanel.SetActive(true);
        if (doubleReward != null)
        {
            doubleReward.InitEventListener();
            doubleReward.ShowButton(true);
        }
    }

    public void SetWinTeam(SoldierTeam team)
    {
        swatWinLabel.SetActive(team == SoldierTeam.SWAT);
        terroristWinLabel.SetActive(team == SoldierTeam.TERRORIST);
    }

    /// <summary>
    /// Fills the rows with the offline agents or the online players, best first; exp and silver
    /// are shown only at the end of the game.
    /// </summary>
    private void UpdateBoard(bool isShowExpGold)
    {
        List<GamePausePlayer> players = new List<GamePausePlayer>();
        int myId = -1;

        if (GameManager.playMode == PlayMode.OFFLINE)
        {
            AIManager aiManager = GameController.Instance.offlineController.aiManager;
            if (aiManager != null && aiManager.mainPlayerInfo != null)
            {
                myId = aiManager.mainPlayerInfo.id;
                players.Add(new GamePausePlayer(aiManager.mainPlayerInfo));
                if (aiManager.computerPlayer != null)
                {
                    for (int i = 0; i < aiManager.computerPlayer.Length; i++)
                    {
                        players.Add(new GamePausePlayer(aiManager.computerPlayer[i].agentInfo));
                    }
                }
            }
        }
        else if (GameManager.playMode == PlayMode.ONLINE)
        {
            if (GameManager.Instance.curJoinedGame != null && GameManager.Instance.curJoinedGame.playerList != null)
            {
                myId = GameManager.Instance.playerInfo.inGameId;
                foreach (PlayerInfo player in GameManager.Instance.curJoinedGame.playerList.Values)
                {
                    players.Add(new GamePausePlayer(player, isShowExpGold));
                }
            }
        }
        else
        {
            return;
        }

        players.Sort();
        players.Reverse();

        if (isShowExpGold && doubleReward != null)
        {
            // The player's own exp and silver of this game, which a video can double.
            GamePausePlayer me = players.Find(p => p.id == myId);
            AdsController.expAfterMatch = me != null ? me.exp : 0;
            AdsController.silverAfterMatch = me != null ? me.silver : 0;
            doubleReward.SetPlayerInfo(me);
        }

        for (int i = 0; i < rows.Length; i++)
        {
            if (i < players.Count)
            {
                rows[i].characterSide = (SoldierTeam)(players[i].teamID - 1);
                rows[i].SetTeamColor();
                rows[i].DisplayData(players[i]);
                rows[i].HighlightCurrentPlayer(players[i].id == myId);
            }
            else
            {
                rows[i].DisplayData(null);
            }
        }
    }
}
