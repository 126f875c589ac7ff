using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The score board at the top of the battle screen. The blue score is the SWAT team's (in death
/// match the player's kills) and the red one the terrorists' (the player's deaths); the last values
/// shown are kept in the cache fields.
/// </summary>
public class ScoreDisplay : MonoBehaviour
{
    public Text blueTeamScore;
    public Text redTeamScore;
    public Text blueTeamAlive;
    public Text redTeamAlive;
    public Text timeText;
    public FlagScoreDisplay flagScoreDisplay;

    [HideInInspector]
    public int cacheBlueTeamScore;
    [HideInInspector]
    public int cacheRedTeamScore;

    public void UpdateScoreDeathMatch(int kill, int death)
    {
        SetScore(kill, death);
    }

    public void UpdateScoreTeamMatch(int swatScore, int terroristScore)
    {
        SetScore(swatScore, terroristScore);
    }

    public void UpdateTeam(int terroristAlive, int swatAlive)
    {
        blueTeamAlive.text = swatAlive.ToString();
        redTeamAlive.text = terroristAlive.ToString();
    }

    /// <summary>
    /// Shown as minutes and seconds, e.g. 125 as 02:05.
    /// </summary>
    public void UpdateTime(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        timeText.text = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    public void UpdateFlagPointBar(int swatPoint, int terroristPoint)
    {
        flagScoreDisplay.UpdateFlagBar(swatPoint, terroristPoint);
    }

    public void ResetFlagBar()
    {
        flagScoreDisplay.ResetForNewRound();
    }

    private void SetScore(int blueScore, int redScore)
    {
        cacheBlueTeamScore = blueScore;
        cacheRedTeamScore = redScore;
        blueTeamScore.text = blueScore.ToString();
        redTeamScore.text = redScore.ToString();
    }
}
