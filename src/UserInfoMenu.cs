using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen of the UserInfo scene; its notice dialog is the one BaseNoticeDialog.GetDialogByScene returns there.
/// Its statistics show the player's kills and deaths (written into UserInfo_Mapping's kill and death texts) and
/// their ratio, and the rounds and matches won and lost from the game results, asked for again after a match.
/// </summary>
public class UserInfoMenu : MonoBehaviour
{
    public UserInfoDialog userInfoDialog;

    public Text ratioKDText;
    public Text wonRoundsText;
    public Text lostRoundsText;
    public Text wonMatchesText;
    public Text lostMatchesText;
    public Text winRatioText;

    private static UserInfoMenu instance;

    public static UserInfoMenu Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UserInfoMenu>();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        EventManager.Instance.AddListener(ActionType.GET_GAME_RESULT_DB, GetGameResultCallback, true);
        SetStatistics();
        if (DataCache.isNeedRefreshGameResult)
        {
            GameManager.Instance.signalR.playerHub.GetGameResultData();
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Kills and deaths come with the player (PLAYER's keys "8" and "9"); the K/D ratio counts no deaths as one,
    /// e.g. 30 kills and 12 deaths show 2.5. The results stay as the scene has them until the first have arrived.
    /// </summary>
    public void SetStatistics()
    {
        PLAYER player = GameManager.Instance.signalR.dataCache.PLAYER;
        UserInfo_Mapping.Instance.kill.text = player.kill.ToString();
        UserInfo_Mapping.Instance.death.text = player.death.ToString();
        ratioKDText.text = Math.Round((double)player.kill / Math.Max(1, player.death), 2).ToString();

        GAME_RESULT result = GameManager.Instance.signalR.dataCache.GAME_RESULT;
        if (result != null)
        {
            wonRoundsText.text = result.won_rounds.ToString();
            lostRoundsText.text = result.lost_rounds.ToString();
            wonMatchesText.text = result.won_matches.ToString();
            lostMatchesText.text = result.lost_matches.ToString();
            // The share of matches won, e.g. 3 won and 1 lost show 75%.
            winRatioText.text = Math.Round(100.0 * result.won_matches / Math.Max(1, result.won_matches + result.lost_matches)) + "%";
        }
    }

    private void GetGameResultCallback(string data)
    {
        SetStatistics();
    }
}
