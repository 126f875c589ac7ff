/*
 * Runs the battle HUD for one scene: the pre-round 3-2-1 countdown, the offline tutorial steps,
 * the mission result board, the shoot and reload cooldown overlays, and an editor for where the
 * touch buttons sit. Awake makes the first instance the shared Instance. Start then applies the
 * saved button layout and picks the layout for the current play mode, so offline non-mission games
 * count down at once and missions wait for DisableDescriptAndStartMission. Count321 runs once a
 * second through InvokeRepeating until it reaches zero, then starts combat. The tutorial moves
 * through the shared step counter: CallNextStepTutorial starts NextStep, which shows a frozen
 * panel, and GotIt unfreezes time and shows the control that step teaches.
 */
using UnityEngine;
using UnityEngine.UI;
using CnControls;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake is stored; any later UIController removes its own component
    /// in Awake.
    /// </summary>
    public static UIController Instance { get; set; }
    public Text latencyText;
    public Image dropC4Button, flashBlindScene;

    public Text ammoCount;

    public GamePausePanel gamePausePanel;
    public ScoreDisplay scorePanel;
    public GameObject inputPanel, gameInfoBoard;
    public Text gameInfo;
    public Image startCountText, killMark;
    public Sprite num1, num2, num3;
    public Sprite[] killMarkImg;
    public Sprite killGrenade, killKnife, killHeadShot;
    public GameObject deadGrayScreen;

    public Image buttonSkill, buttonChangeWeapon;
    public Sprite skillComando, skillSniper, skillMedic, skillTank, spriteRifle, spriteKnive, spritePistol;
    public Image buttonReload, buttonNade;
    public GameObject c4Mark;
    public SimpleJoystick joystick;
    public Image buttonJump, buttonShoot, buttonDropC4, buttonPause;

    public GameObject tut1, tut2, tut3, tut4, tut5, tut6, tut7, tut8;
    public GameObject fireWorks;
    public Image shootCoolDown, reloadCoolDown, swatFlag, terroristFlag;

    public Sprite winSprite, loseSprite;

    public Text specName;
    public Text preparingText;
    public GameObject chatButton;
    public ChatPanel chatPanel;
    public GameObject missionBoard;
    public Image missionBackground, flare;
    public GameObject failLabel, exitButton, multiplayerButton;
    public Text confirmRetryButton;
    public Text mainMissionDescription;
    public Image[] starMissions;
    public GameObject[] bigStarMissions;
    public Image[] missionRewards;
    public Text[] textNumberOfRewards;
    public Text[] textMissions;
    public RewardSpriteList rewardSpriteList;
    public Sprite missionFailSprite, redFlareSprite, grayStarSprite, grayBigStarSprite;

    //Tutorial
    public GameObject buttonSurrender, buttonSkipTutorial, descriptionBoard;
    public Text missionDescription;
    public GameObject mcMission;
    public string[] talkingText;
    /// <summary>
    /// Cached 6-second wait used by NextStep. WaitForSeconds runs on scaled time, so it does not
    /// elapse while Time.timeScale is 0.
    /// </summary>
    private WaitForSeconds delayTut = new WaitForSeconds(6f);
    /// <summary>
    /// Countdown state for Count321, which decrements before it checks. Starting from 3, the ticks
    /// give 2, 1 and then 0, so play starts about three seconds after the countdown begins.
    /// </summary>
    private int countRound = 3;
    /// <summary>
    /// Current tutorial step, starting at 1. NextStep increments it, GotIt acts on it, and Update
    /// moves it from 7 to 8 when the player reaches a map node.
    /// </summary>
    public int step = 1;
    /// <summary>
    /// Fill units drained per second from the shoot overlay. StartCoolDownButtonEffect sets it to 1
    /// / fireRate. For example, fireRate 0.5 gives speed 2, so a full overlay empties in 0.5 s.
    /// </summary>
    private float speed = 0.1f;

    //Setting
    public Image dragBtnNade, dragBtnChangeGun, dragBtnSkill, dragBtnJump, 
        dragBtnReload, dragBtnDropC4, dragBtnShoot;
    public CanvasScaler scaler;
    public GameObject inputPanelSetting;
    /// <summary>
    /// Converts screen pixels to canvas reference units for DragButton. For example, a 1280-wide
    /// reference on a 2560-pixel screen gives 0.5. It is computed once in Start.
    /// </summary>
    private float scalerRatio;
    public Slider uiTransparent;
    private bool isCoolDown, isReloadCoolDown;
    /// <summary>
    /// Count of completed sub-missions, added up by SetupMissionGUI. When it is zero,
    /// MissionButtonClick restarts the mission instead of leaving.
    /// </summary>
    private int missionStar;
    /// <summary>
    /// Set by CallNextStepTutorial and by GotIt at step 7, and cleared at the start of GotIt. Other
    /// code reads it through IsNextStepCalled.
    /// </summary>
    private bool isNextStepCalled = false;
    public MissionProgress missionProgress;

    /// <summary>
    /// True while the button layout editor is open. Set by OpenButtonPositionSetting and cleared on
    /// save or close.
    /// </summary>
    public bool IsInEditControllerPosition
    {
        get; set;
    }

    protected void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
        }
        // The drop-C4 button starts hidden. ShowDropC4Button turns it on when needed.
        ShowDropC4Button(false);
    }

    void Start()
    {
        // Reference width divided by the screen width. DragButton multiplies pointer positions by
        // this.
        scalerRatio = scaler.referenceResolution.x / Screen.width;
        SetButtonPosition();
        // ShowLatency refreshes the ping label on every Ping event.
        EventManager.Instance.AddListener(ActionType.Ping, ShowLatency, true);
        if(GameManager.playMode != PlayMode.ZOMBIE)
            SetupGuiForCount();

        if (GameManager.playMode == PlayMode.OFFLINE)
        {
            // Non-mission offline games start the countdown immediately. Missions start it later
            // from DisableDescriptAndStartMission, once the description board is closed.
            if (GameManager.offlineMode != OfflineMode.MISSION)
            {
                buttonPause.gameObject.SetActive(false);
                InvokeRepeating("Count321", 1f, 1f);
            }
            else
            {
                missionProgress.gameObject.SetActive(true);
                chatButton.SetActive(false);
            }

            
            latencyText.gameObject.SetActive(false);

            // The skip button exists only in the tutorial.
            if (GameManager.offlineMode != OfflineMode.TUTORIAL)
                buttonSkipTutorial.SetActive(false);

            if (GameManager.offlineMode == OfflineMode.MISSION)
            {
                descriptionBoard.SetActive(true);
                buttonPause.gameObject.SetActive(false);//pause button in mission
                mcMission.SetActive(true);
                // The grenade button shows only if the equipped grenade type has stock above 0.
                // NOTHING hides it, and any other enum value leaves it as it was.
                switch ((GrenadeType)GameManager.Instance.signalR.dataCache.SOLDIER.equipped_grenade)
                {
                    case GrenadeType.NOTHING:
                        buttonNade.gameObject.SetActive(false);
                        break;
                    case GrenadeType.EXPLOSIVE:
                        buttonNade.gameObject.SetActive(GameManager.Instance.signalR.dataCache.INVENTORY.grenade_explosive > 0);
                        break;
                    case GrenadeType.FLASH_BANG:
                        buttonNade.gameObject.SetActive(GameManager.Instance.signalR.dataCache.INVENTORY.grenade_flashbang > 0);
                        break;
                    case GrenadeType.SMOKE:
                        buttonNade.gameObject.SetActive(GameManager.Instance.signalR.dataCache.INVENTORY.grenade_smoke > 0);
                        break;
                }
                // The briefing text is indexed by the chosen mission's ID.
                missionDescription.text = MapLanguageMapping.Instance.dataLanguage.talkingText[MissionData.missionID].ToString();
            }
        }

        else if (GameManager.playMode != PlayMode.ZOMBIE)
        {
            // Online, non-zombie games show the score panel and hide the info board.
            scorePanel.gameObject.SetActive(true);
            gameInfoBoard.SetActive(false);
            latencyText.gameObject.SetActive(true);

            // Players who joined mid-game get the input panel back, which SetupGuiForCount just
            // hid.
            if(GameManager.Instance.isJoinedMiddleGame)
                inputPanel.SetActive(true);
        }
        // One profile flag drives both joystick behaviours: a dynamic joystick hides when released
        // and snaps to the touch point.
        joystick.HideOnRelease = (bool)ProfileManager.settingProfile.isDynamicJoystick;
        joystick.SnapsToFinger = (bool)ProfileManager.settingProfile.isDynamicJoystick;
        SetIngameUiAlpha();
        // Moves the transparency slider to the saved alpha that was just applied.
        uiTransparent.value = (float)ProfileManager.settingProfile.buttonTransparency;
    }

    /// <summary>
    /// Drains the cooldown overlays each frame by scaled time, so they stop while time is frozen. A
    /// button ignores taps (raycastTarget false) until its overlay reaches 0.
    /// </summary>
    void Update()
    {
        if(isCoolDown)
        {
            shootCoolDown.fillAmount -= speed * Time.deltaTime;
            if(shootCoolDown.fillAmount <= 0)
            {
                shootCoolDown.fillAmount = 0;
                isCoolDown = false;
                buttonShoot.raycastTarget = true;
            }
        }

        // Tutorial step 7: once the player's x passes node 21's x, the step becomes 8. Tut8
        // replaces tut7, and the joystick stops taking input.
        if (step == 7)
        {
            // Ignore Y axis
            if (GameController.Instance.PlayerController.transform.position.x >=
                GameController.Instance.offlineController.aiManager.graph.GetNode(21).position.x)
            {
                step = 8;
                tut7.SetActive(false);
                tut8.SetActive(true);
                joystick.enabled = false;
            }
        }

        if (isReloadCoolDown)
        {
            // The reload overlay drains at 0.725 per second, so a full overlay takes about 1.38 s.
            reloadCoolDown.fillAmount -= 0.725f * Time.deltaTime;
            if (reloadCoolDown.fillAmount <= 0f)
            {
                reloadCoolDown.fillAmount = 0f;
                isReloadCoolDown = false;
                buttonReload.raycastTarget = true;
            }
        }
    }

    /// <summary>
    /// Closes the mission briefing, restores normal time, and starts the same countdown used by
    /// other offline modes.
    /// </summary>
    public void DisableDescriptAndStartMission()
    {
        descriptionBoard.SetActive(false);
        mcMission.SetActive(false);
        Time.timeScale = 1;
        buttonPause.gameObject.SetActive(false);
        InvokeRepeating("Count321", 1f, 1f);
        latencyText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Colours the latency from GameManager.currentLatency. Above 400 it shows a red warning
    /// instead of a number. Otherwise 101–400 is red, 51–100 yellow and 50 or less green. For
    /// example, 120 shows "Ping: 120" in red.
    /// </summary>
    private void ShowLatency(string arg0)
    {
        if (GameManager.Instance.currentLatency > 400)
        {
            latencyText.text = "Slow network connection";
            latencyText.color = Color.red;
        }
        else
        {
            latencyText.text = "Ping: " + GameManager.Instance.currentLatency;

            if (GameManager.Instance.currentLatency > 100)
                latencyText.color = Color.red;
            else
                if (GameManager.Instance.currentLatency > 50)
                    latencyText.color = Color.yellow;
                else
                    latencyText.color = Color.green;
        }
    }

    /// <summary>
    /// Turns off this whole GameObject. Its Update stops while it is off, and any coroutines it
    /// runs, such as NextStep, end.
    /// </summary>
    public void HideAllInput()
    {
        gameObject.SetActive(false);
    }

    public void ShowAllInput()
    {
        gameObject.SetActive(true);
    }

    public void ShowDropC4Button(bool isShow)
    {
        dropC4Button.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Countdown layout: input, score and the dead overlay are hidden, and the countdown image and
    /// info board are shown.
    /// </summary>
    public void SetupGuiForCount()
    {
        inputPanel.SetActive(false);
        scorePanel.gameObject.SetActive(false);
        startCountText.gameObject.SetActive(true);
        gameInfoBoard.SetActive(true);
        deadGrayScreen.SetActive(false);
    }

    /// <summary>
    /// Writes the rich-text mode title. Team and bomb modes add the localized round label followed
    /// by " 1". Other modes leave the text unchanged.
    /// </summary>
    public void SetTextModeInfo(GameMode modeName)
    {
        switch (modeName)
        {
            case GameMode.DEATH_MATCH:
                gameInfo.text = "<size=38>DEATH MATCH</size>\n";
                break;
            case GameMode.TEAM_DEATH_MATCH:
                gameInfo.text = string.Format("<size=38>TEAM MATCH</size>" + "\n" +
                    "<color=#FFCD00>{0}" + " 1</color>", MapLanguageMapping.Instance.dataLanguage.round);
                break;
            case GameMode.BOMB:
                gameInfo.text = string.Format("<size=38>BOMB DIFFUSE</size>" + "\n" +
                    "<color=#FFCD00>{0}" + " 1</color>", MapLanguageMapping.Instance.dataLanguage.round);
                break;
        }
    }

    /// <summary>
    /// Shows the winning side and the next round's number. For example, round 2 shows the round
    /// label followed by 3.
    /// </summary>
    public void SetTextEndRound(bool isTerroristWin, int round)
    {
        if (isTerroristWin)
        {
            gameInfo.text = string.Format("<color=#FF3F3F><size=38>TERRORIST {0}</size></color>" + "\n" +
                "<color=#FFCD00>{1}" + " " + (round + 1) + "</color>", 
                MapLanguageMapping.Instance.dataLanguage.win, MapLanguageMapping.Instance.dataLanguage.round);
        }
        else
        {
            gameInfo.text = string.Format("<color=#FF3F3F><size=38>SWAT {0}</size></color>" + "\n" +
                "<color=#FFCD00>{1}" + " " + (round + 1) + "</color>",
                MapLanguageMapping.Instance.dataLanguage.win, MapLanguageMapping.Instance.dataLanguage.round);
        }
    }

    /// <summary>
    /// Cancels any running countdown invoke and every coroutine, including a pending NextStep,
    /// before starting again. Without this, two InvokeRepeating calls would both decrement
    /// countRound.
    /// </summary>
    public void StartCount321()
    {
        buttonSurrender.SetActive(false);
        buttonPause.gameObject.SetActive(false);
        CancelInvoke();
        StopAllCoroutines();
        InvokeRepeating("Count321", 1f, 1f);
    }

    /// <summary>
    /// Expects a kill count of 1 or more. The sprite index is count − 1 capped at 7, so 8 or more
    /// kills all use the eighth sprite, and killMarkImg needs at least 8 entries.
    /// </summary>
    public void ShowNormalKillMark(int count)
    {
        // Deactivating first makes the mark go through enabling again even if it is already on
        // screen. The other kill marks below do the same.
        killMark.gameObject.SetActive(false);
        int index = count - 1;
        if (index > 7)
            index = 7;
        killMark.color = Color.white;
        killMark.sprite = killMarkImg[index];
        killMark.gameObject.SetActive(true);
    }

    public void ShowGrenadeKillMark()
    {
        killMark.gameObject.SetActive(false);
        killMark.color = Color.white;
        killMark.sprite = killGrenade;
        killMark.gameObject.SetActive(true);
    }

    public void ShowKnifeKillMark()
    {
        killMark.gameObject.SetActive(false);
        killMark.color = Color.white;
        killMark.sprite = killKnife;
        killMark.gameObject.SetActive(true);
    }

    public void ShowHeadshotKillMark()
    {
        killMark.gameObject.SetActive(false);
        killMark.color = Color.white;
        killMark.sprite = killHeadShot;
        killMark.gameObject.SetActive(true);
    }

    void Count321()
    {
        // Gameplay control stays stopped on every tick until the count reaches zero.
        GameController.Instance.offlineController.StopGamePlayControl();
        countRound--;
        switch (countRound)
        {
            case 3:
                startCountText.sprite = num3;
                break;
            case 2:
                startCountText.sprite = num2;
                break;
            case 1:
                startCountText.sprite = num1;
                break;
            // At zero, combat starts. The tutorial skips AI, hides the controls and freezes time
            // on tut1 until GotIt.
            case 0:
                buttonPause.gameObject.SetActive(true);
                GameController.Instance.InCombat = true;
                GameController.Instance.offlineController.StartGamePlayControl();
                if (GameManager.offlineMode != OfflineMode.TUTORIAL)
                {
                    GameController.Instance.offlineController.StartCalculateAI();
                }
                else
                {
                    //Stop AI
                    GameController.Instance.offlineController.isGoingToShopTutorial = true;
                    DisableButtonForTutorial();
                    tut1.SetActive(true);
                    chatButton.SetActive(false);
                    Time.timeScale = 0;
                }

                startCountText.gameObject.SetActive(false);
                if (GameManager.playMode != PlayMode.ZOMBIE)
                {
                    gameInfoBoard.SetActive(false);
                    scorePanel.gameObject.SetActive(true);
                    inputPanel.SetActive(true);
                }
                // Resets for the next countdown. CancelInvoke ends the repeating Count321 call.
                countRound = 3;
                startCountText.sprite = num3;
                CancelInvoke();
                break;
        }
    }

    public void ShowC4Mark(bool isEnabled)
    {
        c4Mark.SetActive(isEnabled);
    }

    /// <summary>
    /// Hides every control. Each tutorial step then turns back on only what it needs.
    /// </summary>
    void DisableButtonForTutorial()
    {
        joystick.gameObject.SetActive(false);
        dropC4Button.gameObject.SetActive(false);
        buttonReload.gameObject.SetActive(false);
        buttonJump.gameObject.SetActive(false);
        buttonShoot.gameObject.SetActive(false);
        buttonSkill.gameObject.SetActive(false);
        buttonNade.gameObject.SetActive(false);
        buttonChangeWeapon.gameObject.SetActive(false);
        buttonPause.gameObject.SetActive(false);
        buttonSkipTutorial.SetActive(false);
    }

    /// <summary>
    /// Restores the movement and combat controls for the free-play step. Skill, pause and drop-C4
    /// stay hidden.
    /// </summary>
    void EnableButtonLastTutorial()
    {
        joystick.gameObject.SetActive(true);
        buttonReload.gameObject.SetActive(true);
        buttonJump.gameObject.SetActive(true);
        buttonShoot.gameObject.SetActive(true);
        buttonNade.gameObject.SetActive(true);
        buttonChangeWeapon.gameObject.SetActive(true);
    }

    public bool IsNextStepCalled
    {
        get { return isNextStepCalled; }
    }

    public void SkipTutorial()
    {
        SceneManager.LoadScene("Shop Tutorial");
    }

    /// <summary>
    /// Handler for the tutorial panel's confirm button. It hides all controls, resumes time, and
    /// for the current step tidies the scene and shows the one control that step teaches.
    /// </summary>
    public void GotIt()
    {
        DisableButtonForTutorial();
        isNextStepCalled = false;
        Time.timeScale = 1;
        switch (step)
        {
            case 1:
                joystick.gameObject.SetActive(true);
                tut1.SetActive(false);
                break;
            case 2:
                //Teleport terrorist to respawn point
                GameController.Instance.offlineController.TeleportAllBot(GameController.Instance.TerroristTeamRespawnPoints.nodeList[0].position, FlagOwner.NO_TEAM, 0);
                //Reset thumb to center
                joystick.Stick.rectTransform.localPosition = Vector3.zero;
                //Teleport swat bot beside the Player
                GameController.Instance.offlineController.TeleportAllBot(GameController.Instance.SwatTeamRespawnPoints.nodeList[2].position, FlagOwner.TERRORIST, 1);
                //Reset velocity
                GameController.Instance.PlayerController.ResetVelocity();
                //Trở lại hướng mặt về bên phía Swat
                if (!GameController.Instance.PlayerController.IsFacingRight)
                    GameController.Instance.PlayerController.Flip();
                // Places the player at Swat respawn node 0. The Swat bots were sent to node 2,
                // beside the player.
                GameController.Instance.PlayerController.transform.position = GameController.Instance.SwatTeamRespawnPoints.nodeList[0].position;
                buttonShoot.gameObject.SetActive(true);
                tut2.SetActive(false);
                break;
            case 3:
                // Brings bots back and stops their AI before the jump lesson.
                GameController.Instance.offlineController.RebornAllBot();
                GameController.Instance.offlineController.StopCalculateAI();

                buttonJump.gameObject.SetActive(true);
                tut3.SetActive(false);
                break;
            case 4:
                //Teleport terrorist to respawn point
                GameController.Instance.offlineController.TeleportAllBot(GameController.Instance.TerroristTeamRespawnPoints.nodeList[0].position, FlagOwner.NO_TEAM, 0);
                //Teleport swat team beside the Player
                GameController.Instance.offlineController.TeleportAllBot(GameController.Instance.SwatTeamRespawnPoints.nodeList[1].position, FlagOwner.TERRORIST, 1);
                // Same layout as step 2, but the Swat bots go to node 1 for the grenade lesson.
                GameController.Instance.PlayerController.transform.position = GameController.Instance.SwatTeamRespawnPoints.nodeList[0].position;
                buttonNade.gameObject.SetActive(true);
                tut4.SetActive(false);
                break;
            case 5:
                GameController.Instance.offlineController.RebornAllBot();
                GameController.Instance.offlineController.StopCalculateAI();

                buttonReload.gameObject.SetActive(true);
                tut5.SetActive(false);
                break;
            case 6:
                buttonChangeWeapon.gameObject.SetActive(true);
                tut6.SetActive(false);
                break;
            // Reached from NextStep at step 7: the bots are sent to the Terrorist respawn object's
            // position, and the pending-step flag is set.
            case 7:
                GameController.Instance.offlineController.TeleportAllBot(GameController.Instance.TerroristTeamRespawnPoints.transform.position, FlagOwner.TERRORIST, 1);
                isNextStepCalled = true;
                break;
        }
    }

    /// <summary>
    /// Shows the mission board as a success screen with empty sub-mission lines and fireworks. Its
    /// loop walks starMissions but indexes bigStarMissions, so the two arrays must have the same
    /// length.
    /// </summary>
    public void EndTutorialBattle()
    {
        missionBoard.SetActive(true);
        confirmRetryButton.text = MapLanguageMapping.Instance.dataLanguage.confirmLabel;

        for (int i = 0; i < textMissions.Length; i++)
            textMissions[i].text = string.Empty;
        mainMissionDescription.text = MapLanguageMapping.Instance.dataLanguage.missionSuccess;
        LaunchFireWorks();
        // Dynamic star 
        for (int i = 0; i < starMissions.Length; i++)
            bigStarMissions[i].transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// Does nothing outside the tutorial. Each call starts its own NextStep, and each NextStep
    /// advances step by one.
    /// </summary>
    public void CallNextStepTutorial()
    {
        if (GameManager.offlineMode != OfflineMode.TUTORIAL) return;
        isNextStepCalled = true;
        StartCoroutine(NextStep());
    }

    /// <summary>
    /// Opaque white with alpha taken from the saved transparency. The alpha goes on both the live
    /// buttons and their drag handles; the pause button is not included.
    /// </summary>
    public void SetIngameUiAlpha()
    {
        Color color = Color.white;
        color.a = (float)ProfileManager.settingProfile.buttonTransparency;
        dropC4Button.color = color;
        buttonReload.color = color;
        buttonJump.color = color;
        buttonShoot.color = color;
        buttonSkill.color = color;
        buttonNade.color = color;
        buttonChangeWeapon.color = color;

        dragBtnNade.color = color;
        dragBtnChangeGun.color = color;
        dragBtnSkill.color = color;
        dragBtnJump.color = color;
        dragBtnReload.color = color;
        dragBtnDropC4.color = color;
        dragBtnShoot.color = color;
    }

    /// <summary>
    /// Fills the shoot overlay and blocks taps. Update then empties it in fireRate seconds, because
    /// speed is 1 / fireRate.
    /// </summary>
    public void StartCoolDownButtonEffect(float fireRate)
    {
        shootCoolDown.fillAmount = 1;
        speed = 1 / fireRate;
        isCoolDown = true;
        buttonShoot.raycastTarget = false;
    }

    public void StartCoolDownReloadButtonEffect()
    {
        reloadCoolDown.fillAmount = 1;
        buttonReload.raycastTarget = false;
        isReloadCoolDown = true;
    }

    /// <summary>
    /// A dynamic joystick hides its base and stick until touched. A fixed one keeps them visible.
    /// </summary>
    public void ChangeJoystickSetting()
    {
        joystick.HideOnRelease = (bool)ProfileManager.settingProfile.isDynamicJoystick;
        joystick.SnapsToFinger = (bool)ProfileManager.settingProfile.isDynamicJoystick;
        joystick.JoystickBase.gameObject.SetActive(!joystick.HideOnRelease);
        joystick.Stick.gameObject.SetActive(!joystick.HideOnRelease);
    }

    /// <summary>
    /// After 6 seconds of play time, moves to the next tutorial step. Steps 2–6 open their panel
    /// and freeze time.
    /// </summary>
    IEnumerator NextStep()
    {
        yield return delayTut;
        step++;
        DisableButtonForTutorial();
        switch (step)
        {
            case 2:
                tut2.SetActive(true);
                Time.timeScale = 0;
                break;
            case 3:
                tut3.SetActive(true);
                Time.timeScale = 0;
                break;
            case 4:
                tut4.SetActive(true);
                Time.timeScale = 0;
                break;
            case 5:
                tut5.SetActive(true);
                Time.timeScale = 0;
                break;
            case 6:
                tut6.SetActive(true);
                Time.timeScale = 0;
                break;
            case 7:
                // Step 7 moves the player to the Swat respawn object and runs GotIt's step-7 case.
                // It then gives back the controls for free play.
                GameController.Instance.PlayerController.transform.position = GameController.Instance.SwatTeamRespawnPoints.transform.position;
                GotIt();
                EnableButtonLastTutorial();
                tut7.SetActive(true);
                break;
            default:
                // Step 8 is set by Update when the player reaches the node. The next call
                // therefore makes step 9, which ends the tutorial here.
                EndTutorialBattle();
                break;
        }
    }

    public void SurrenderButtonClick()
    {
        // Passes the player's own team to KillAllBot, then hides the surrender button.
        FlagOwner team = (FlagOwner)GameController.Instance.PlayerController.info.agentInfo.team;
        GameController.Instance.offlineController.KillAllBot(team);
        buttonSurrender.SetActive(false);
    }

    /// <summary>
    /// Offline, it finds the next live bot from the root name of the camera's current target.
    /// ONLINE_MODULE_1 asks the online controller. Other modes, or no result, leave the camera
    /// where it is.
    /// </summary>
    public void ChangeSpecTarget()
    {
        Transform nextTarget = null;
        if (GameManager.playMode == PlayMode.OFFLINE)
            nextTarget = GameController.Instance.offlineController.GetNextBotAliveTransform(GameController.Instance.cameraController.Target.root.name);
        else if (GameManager.playMode == PlayMode.ONLINE_MODULE_1)
            nextTarget = GameController.Instance.onlineController.GetNextPlayerAlive();
        if (nextTarget != null)
            GameController.Instance.cameraController.ChangeTarget(nextTarget, true);
    }

    public void ChangeSpecName(string targetName)
    {
        specName.text = targetName;
    }

    public void MissionButtonClick(bool isExit)
    {
        // The tutorial always returns to the shop tutorial, whatever was pressed.
        if (GameManager.offlineMode == OfflineMode.TUTORIAL)
        {
            SceneManager.LoadScene("Shop Tutorial");
            return;
        }
        // Exit, or a result with at least one star, goes back to the mission menu. A failed run
        // asks the hub to start the same chapter, mission and difficulty again.
        if (isExit)
            SceneManager.LoadScene("Mission");
        else if (missionStar <= 0)
            GameManager.Instance.signalR.achievementHub.StartMission(
                MissionData.chapterID,
                MissionData.missionID,
                MissionData.difficulty);
        else
            SceneManager.LoadScene("Mission");
    }

    public void ActiveDynamicStarEffect()
    {
        // Big stars light up after a one-second delay; see DelayShowDynamicStar.
        StartCoroutine(DelayShowDynamicStar());
    }

    /// <summary>
    /// The rewards of the chosen mission (MissionData) at its difficulty, in the reward slots, as a
    /// win pays them: a sub-mission already done at that difficulty pays its repeat rewards. The
    /// battle's mission board and the mission screen (MissionMenu) both show them with this.
    /// </summary>
    public static void SetupMissionRewards(List<List<List<MissionReward>>> missionRewardInfo, Image[] rewardSlots, Text[] rewardNumbers, RewardSpriteList rewardSpriteList)
    {
        MissionDataRow data = DataCache.missionController.GetMissionData(MissionData.chapterID, MissionData.missionID);
        // Bit i of the stored progress means sub-mission i was already done at this difficulty.
        // With no data the value stays 0, so every reward shows at full value. For example, 5
        // (binary 101) marks sub-missions 0 and 2 done.
        int rawMissionProgress = 0;
        if (data != null)
        {
            rawMissionProgress = DataCache.missionController.GetMissionDataByDifficulty(
                MissionData.difficulty, data);
        }
        bool[] missionProgress = new bool[3];
        for (int i = 0; i < missionProgress.Length; i++)
        {
            missionProgress[i] = BitOperationUtils.IsOn(rawMissionProgress, i);
        }

        // Outer list: one entry per sub-mission. Inner list: that sub-mission's rewards.
        List<List<MissionReward>> missionRewards = DataLoader.GetMissionRewardListByDifficulty(
            missionRewardInfo, MissionData.difficulty);

        // reward[0,1,2] -> mission[0], reward[3,4,5] -> mission[1], reward[6,7,8] -> mission[2]
        for (int i = 0; i < missionRewards.Count; i++)
        {
            for (int j = 0; j < missionRewards[i].Count; j++)
            {
                RewardType rewardType = (RewardType)missionRewards[i][j].type;
                // Each mission owns three consecutive reward slots. For example, mission 1, reward
                // 2 is slot 5. This needs at most 3 rewards per mission and 9 slots in
                // rewardSlots and rewardNumbers.
                int rewardIndex = i * 3 + j;
                // Not done yet: the full reward is shown. EXP cards use a random sprite of the
                // rarity given in meta, and other types use their plain sprite.
                if (missionProgress[i] == false) //hoàn thành nhiệm vụ, bình thường
                {
                    if (rewardType == RewardType.EXP_CARD)
                    {
                        ExpCard rarity = (ExpCard)missionRewards[i][j].meta;
                        rewardSlots[rewardIndex].sprite = rewardSpriteList.GetRandomEXPCard(rarity);
                    }
                    else
                    {
                        rewardSlots[rewardIndex].sprite = rewardSpriteList.GetRewardSprite(rewardType,
                            ExpCard.SMALL, SoldierClass.MEDIC);
                    }
                    rewardSlots[rewardIndex].gameObject.SetActive(true);
                    rewardNumbers[rewardIndex].text = missionRewards[i][j].number.ToString();
                }
                else //đã hoàn thành nhiệm vụ, sửa lại phần thưởng
                {
                    // Already done: silver pays a fifth (for example 100 becomes 20), an EXP card
                    // is a small one with no count, and every other type is hidden. Slots a
                    // sub-mission does not fill keep their earlier state.
                    switch (rewardType)
                    {
                        case RewardType.SILVER:
                            rewardSlots[rewardIndex].sprite = rewardSpriteList.GetRewardSprite(rewardType, ExpCard.SMALL, SoldierClass.MEDIC);
                            rewardNumbers[rewardIndex].text = (missionRewards[i][j].number / 5).ToString();
                            rewardSlots[rewardIndex].gameObject.SetActive(true);
                            break;
                        case RewardType.EXP_CARD:
                            rewardSlots[rewardIndex].sprite = rewardSpriteList.GetRandomEXPCard(ExpCard.SMALL);
                            rewardNumbers[rewardIndex].text = string.Empty;
                            rewardSlots[rewardIndex].gameObject.SetActive(true);
                            break;
                        default:
                            rewardNumbers[rewardIndex].text = string.Empty;
                            rewardSlots[rewardIndex].gameObject.SetActive(false);
                            break;
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Expects one entry per sub-mission. missions[i] true means sub-mission i was completed this
    /// run, which adds a star.
    /// </summary>
    public void SetupMissionGUI(bool[] missions)
    {
        // Fills the header and the reward slots first. The loop below then greys the slots of
        // failed sub-missions.
        mainMissionDescription.text = MissionData.missionController.missionInfo.name;
        SetupMissionRewards(MissionData.missionController.missionRewardInfo, missionRewards, textNumberOfRewards, rewardSpriteList);

        for (int i = 0; i < missions.Length; i++)
        {
            textMissions[i].text = MissionDescription.GetDescription(MissionData.missionController.missionInfo.sub_mission[i]);
            if (missions[i] == true)
            {
                missionStar += 1;
            }
            else
            {
                starMissions[i].sprite = grayStarSprite;
                // Slots i*3 to i*3+2 belong to sub-mission i, the same layout used by
                // SetupMissionRewards.
                for (int j = i * 3, n = j + 3; j < n; j++)
                {
                    this.missionRewards[j].color = Color.gray;
                }
            }
        }
        // With no stars, the board switches to the fail art with retry and exit buttons. Otherwise
        // it confirms the win with fireworks.
        if (missionStar <= 0)
        {
            for (int i = 0; i < bigStarMissions.Length; i++)
            {
                bigStarMissions[i].SetActive(false);
            }
            missionBackground.sprite = missionFailSprite;
            flare.sprite = redFlareSprite;
            failLabel.SetActive(true);
            exitButton.SetActive(true);
            confirmRetryButton.text = MapLanguageMapping.Instance.dataLanguage.retryLabel;
        }
        else
        {
            confirmRetryButton.text = MapLanguageMapping.Instance.dataLanguage.confirmLabel;
            LaunchFireWorks();
        }

    }

    /// <summary>
    /// Ignored in zombie mode. While waiting, the preparing text replaces the input panel.
    /// </summary>
    public void ShowWaitingOtherPlayers(bool isActive) {
        if (GameManager.playMode == PlayMode.ZOMBIE) return;

        if (isActive)
        {
            preparingText.gameObject.SetActive(true);
            inputPanel.SetActive(false);
        }
        else
        {
            preparingText.gameObject.SetActive(false);
            inputPanel.SetActive(true);
        }
    }

    public void LaunchFireWorks()
    {
        fireWorks.SetActive(true);
    }

    /// <summary>
    /// After one second of scaled time, lights the big star of every star whose sprite name differs
    /// from that string. This depends on the sprite asset's name.
    /// </summary>
    IEnumerator DelayShowDynamicStar()
    {
        yield return new WaitForSeconds(1f);

        for (int i = 0; i < starMissions.Length; i++)
            if (!starMissions[i].sprite.name.Equals("unstar_dontRename"))
                bigStarMissions[i].transform.GetChild(0).gameObject.SetActive(true);

    }

    #region Setting button position
    /// <summary>
    /// Moves the handle chosen by keyIndex (0 grenade to 6 shoot; any other value does nothing) to
    /// the pointer. The pointer is clamped to the lower half and the right half of the screen, then
    /// scaled into canvas units. For example, on a 2560×1440 screen with scalerRatio 0.5, a touch
    /// at (1000, 900) becomes (1280, 720) and then (640, 360).
    /// </summary>
    public void DragButton(int keyIndex)
    {
        Vector3 newPos = Input.mousePosition;
        // Screen.height - Screen.height / 2 uses integer division. A 1081-pixel height gives 541.
        float maxValue = (Screen.height - Screen.height / 2);
        if (Input.mousePosition.y > maxValue)
        {
            newPos.y = maxValue;
        }
        if (Input.mousePosition.x < Screen.width / 2)
        {
            newPos.x = Screen.width / 2;
        }
        newPos *= scalerRatio;
        switch (keyIndex)
        {
            case 0:
                dragBtnNade.rectTransform.anchoredPosition = newPos;
                break;
            case 1:
                dragBtnChangeGun.rectTransform.anchoredPosition = newPos;
                break;
            case 2:
                dragBtnSkill.rectTransform.anchoredPosition = newPos;
                break;
            case 3:
                dragBtnJump.rectTransform.anchoredPosition = newPos;
                break;
            case 4:
                dragBtnReload.rectTransform.anchoredPosition = newPos;
                break;
            case 5:
                dragBtnDropC4.rectTransform.anchoredPosition = newPos;
                break;
            case 6:
                dragBtnShoot.rectTransform.anchoredPosition = newPos;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stores the handle positions, writes the profile, and copies them onto the live buttons
    /// through SetButtonPosition. It then closes the editor and returns to the pause panel.
    /// </summary>
    public void SaveButtonPosition()
    {
        ProfileManager.settingProfile.dragBtnNadePos.Set(dragBtnNade.rectTransform.anchoredPosition);
        ProfileManager.settingProfile.dragBtnChangeGunPos.Set(dragBtnChangeGun.rectTransform.anchoredPosition);
        ProfileManager.settingProfile.dragBtnSkillPos.Set(dragBtnSkill.rectTransform.anchoredPosition);
        ProfileManager.settingProfile.dragBtnJumpPos.Set(dragBtnJump.rectTransform.anchoredPosition);
        ProfileManager.settingProfile.dragBtnReloadPos.Set(dragBtnReload.rectTransform.anchoredPosition);
        ProfileManager.settingProfile.dragBtnDropC4Pos.Set(dragBtnDropC4.rectTransform.anchoredPosition);
        ProfileManager.settingProfile.dragBtnShootPos.Set(dragBtnShoot.rectTransform.anchoredPosition);

        ProfileManager.SaveAll();
        SetButtonPosition();

        inputPanelSetting.SetActive(false);
        gamePausePanel.gamePausePanel.SetActive(true);
        IsInEditControllerPosition = false;
    }

    /// <summary>
    /// Swaps the option and pause panels for the layout editor and hides the real input while
    /// editing.
    /// </summary>
    public void OpenButtonPositionSetting()
    {
        OptionMenu.Instance.optionMenu.SetActive(false);
        gamePausePanel.gamePausePanel.SetActive(false);

        inputPanelSetting.SetActive(true);
        inputPanel.SetActive(false);
        IsInEditControllerPosition = true;
    }

    public void CloseButtonPositionSetting()
    {
        // Clears only the edit flag; no panel is shown or hidden here.
        IsInEditControllerPosition = false;
    }

    /// <summary>
    /// Moves only the drag handles to the default layout. The live buttons change only when
    /// SaveButtonPosition runs. The overlays are re-aligned to the live buttons, which are
    /// unchanged.
    /// </summary>
    public void ResetButtonPosition()
    {
        dragBtnNade.rectTransform.anchoredPosition = new Vector2(1151, 232);
        dragBtnChangeGun.rectTransform.anchoredPosition = new Vector2(1240.48f, 206);
        dragBtnSkill.rectTransform.anchoredPosition = new Vector2(1073, 181);
        dragBtnJump.rectTransform.anchoredPosition = new Vector2(1032.1f, 75.086f);
        dragBtnReload.rectTransform.anchoredPosition = new Vector2(911, 63.163f);
        dragBtnDropC4.rectTransform.anchoredPosition = new Vector2(815, 47.7031f);
        dragBtnShoot.rectTransform.anchoredPosition = new Vector2(1193.5f, 90);

        shootCoolDown.rectTransform.anchoredPosition = buttonShoot.rectTransform.anchoredPosition;
        reloadCoolDown.rectTransform.anchoredPosition = buttonReload.rectTransform.anchoredPosition;
    }

    /// <summary>
    /// Puts the saved positions on the live buttons and keeps the cooldown overlays over shoot and
    /// reload. It then copies the live buttons onto the handles, so the editor opens on the current
    /// layout.
    /// </summary>
    void SetButtonPosition()
    {
        //Apply button position
        buttonNade.rectTransform.anchoredPosition = ProfileManager.settingProfile.dragBtnNadePos;
        buttonChangeWeapon.rectTransform.anchoredPosition = ProfileManager.settingProfile.dragBtnChangeGunPos;
        buttonSkill.rectTransform.anchoredPosition = ProfileManager.settingProfile.dragBtnSkillPos;
        buttonJump.rectTransform.anchoredPosition = ProfileManager.settingProfile.dragBtnJumpPos;
        buttonReload.rectTransform.anchoredPosition = ProfileManager.settingProfile.dragBtnReloadPos;
        buttonDropC4.rectTransform.anchoredPosition = ProfileManager.settingProfile.dragBtnDropC4Pos;
        buttonShoot.rectTransform.anchoredPosition = ProfileManager.settingProfile.dragBtnShootPos;

        shootCoolDown.rectTransform.anchoredPosition = buttonShoot.rectTransform.anchoredPosition;
        reloadCoolDown.rectTransform.anchoredPosition = buttonReload.rectTransform.anchoredPosition;

        //Apply drag point
        dragBtnNade.rectTransform.anchoredPosition = buttonNade.rectTransform.anchoredPosition;
        dragBtnChangeGun.rectTransform.anchoredPosition = buttonChangeWeapon.rectTransform.anchoredPosition;
        dragBtnSkill.rectTransform.anchoredPosition = buttonSkill.rectTransform.anchoredPosition;
        dragBtnJump.rectTransform.anchoredPosition = buttonJump.rectTransform.anchoredPosition;
        dragBtnReload.rectTransform.anchoredPosition = buttonReload.rectTransform.anchoredPosition;
        dragBtnDropC4.rectTransform.anchoredPosition = buttonDropC4.rectTransform.anchoredPosition;
        dragBtnShoot.rectTransform.anchoredPosition = buttonShoot.rectTransform.anchoredPosition;
    }

    /// <summary>
    /// Stores the slider value in the profile and re-tints every button at once. This method does
    /// not call ProfileManager.SaveAll.
    /// </summary>
    public void OnUITransparentSliderChanged()
    {
        ProfileManager.settingProfile.buttonTransparency.Set(uiTransparent.value);
        SetIngameUiAlpha();
    }

    #endregion

    /// <summary>
    /// Records the play-mode choice, plays the click sound, turns off auto quick play, and loads
    /// the lobby.
    /// </summary>
    public void MultiplayerOnClick()
    {
        TrackingManager.TrackEvent(TrackingManager.PLAY_MODE, TrackingManager.MULTIPLAYER, 1);
        GameplaySoundManager.Instance.PlayButtonPress();
        RoomMenu.isAutoQuickPlay = false;
        Loading.LoadScene("Lobby");
    }

    /// <summary>
    /// GameManager.countMissionPlayed is static, so it carries across scenes. From the second
    /// counted call onward, the multiplayer button appears.
    /// </summary>
    public void CaculatorShowButtonMultiplayer() {
        GameManager.countMissionPlayed++;
        if (GameManager.countMissionPlayed >= 2) {
            multiplayerButton.SetActive(true);
        }
    }

}
