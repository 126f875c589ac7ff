using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen of the ChooseMapOffline scene, which the Training buttons open: the player sets up a
/// match against bots (the map, a death match or a team death match, the number of players, the
/// target and the bots' level), and Confirm opens its map as a normal offline match, also after a
/// mission or the tutorial.
/// </summary>
public class ChooseMapOfflineMenu : MonoBehaviour
{
    public Text mapLabel;
    public Text numberPlayer;
    public Text target;

    /// <summary>
    /// The mark of the chosen mode, indexed by GameMode: death match, team death match.
    /// </summary>
    public GameObject[] modeSelected;

    /// <summary>
    /// The mark of the chosen bots' level, indexed by BotLevel: easy, medium, hard.
    /// </summary>
    public GameObject[] levelSelected;

    // The first choices are ChooseMapData's defaults: a death match of 6 players to 10 kills
    // against easy bots. A team death match counts won rounds, as in the lobby.
    private int[] maxPlayerCanSelect = { 4, 6, 8, 10, 12 };
    private int[] killCanSelect = { 10, 20, 30 };
    private int[] roundCanSelect = { 5, 7, 9, 11 };

    private MapName selectedMap = MapName.FACTORY;
    private GameMode selectedMode = GameMode.DEATH_MATCH;
    private BotLevel selectedLevel = BotLevel.EASY;
    private int selectedMaxPlayerIndex = 1;
    private int selectedTargetIndex = 0;

    void Start()
    {
        SetMatchInfo();
    }

    /// <summary>
    /// Kills for a death match, rounds for a team death match.
    /// </summary>
    private int[] TargetCanSelect
    {
        get { return selectedMode == GameMode.DEATH_MATCH ? killCanSelect : roundCanSelect; }
    }

    #region Buttons
    public void NextMap()
    {
        selectedMap = (MapName)(((int)selectedMap + 1) % Enum.GetValues(typeof(MapName)).Length);
        SetMatchInfo();
    }

    /// <summary>
    /// Handler of a mode's button, with its GameMode; the target goes back to the mode's first.
    /// </summary>
    public void ModeOnClick(int mode)
    {
        selectedMode = (GameMode)mode;
        selectedTargetIndex = 0;
        SetMatchInfo();
    }

    public void NextMaxPlayer()
    {
        selectedMaxPlayerIndex = (selectedMaxPlayerIndex + 1) % maxPlayerCanSelect.Length;
        SetMatchInfo();
    }

    public void NextTarget()
    {
        selectedTargetIndex = (selectedTargetIndex + 1) % TargetCanSelect.Length;
        SetMatchInfo();
    }

    /// <summary>
    /// Handler of the Easy, Medium and Hard buttons, with their BotLevel.
    /// </summary>
    public void LevelOnClick(int level)
    {
        selectedLevel = (BotLevel)level;
        SetMatchInfo();
    }

    /// <summary>
    /// Sets up the chosen match as a normal offline one, with no mission's controller left from a
    /// mission played before, and opens its map.
    /// </summary>
    public void ConfirmOnClick()
    {
        ChooseMapData.MapName = selectedMap;
        ChooseMapData.ModeName = selectedMode;
        ChooseMapData.NumberPlayer = maxPlayerCanSelect[selectedMaxPlayerIndex];
        ChooseMapData.Target = TargetCanSelect[selectedTargetIndex];
        ChooseMapData.Difficulty = selectedLevel;
        GameManager.playMode = PlayMode.OFFLINE;
        GameManager.offlineMode = OfflineMode.NORMAL;
        MissionData.missionController = null;
        Loading.LoadScene(ServiceUtils.GetMapScene(selectedMap));
        MenuSoundManager.Instance.PlayButtonPress();
    }
    #endregion

    private void SetMatchInfo()
    {
        mapLabel.text = ServiceUtils.GetMapName(selectedMap);
        numberPlayer.text = maxPlayerCanSelect[selectedMaxPlayerIndex].ToString();
        target.text = TargetCanSelect[selectedTargetIndex].ToString();
        for (int i = 0; i < modeSelected.Length; i++)
        {
            modeSelected[i].SetActive(i == (int)selectedMode);
        }
        for (int i = 0; i < levelSelected.Length; i++)
        {
            levelSelected[i].SetActive(i == (int)selectedLevel);
        }
    }
}
