/*
 * Runs one bomb site. The PlantBoom and DefuseBoom coroutines each show a progress bar that fills
 * over C4_PLANTING_TIME, wait that long, then turn the C4 on or off. CancelBoomAction and
 * ResetBoomSide put the bar and flags back to their idle state. Update points the camera at this
 * site once, when the joined game's C4 waiting time reaches C4_TIME minus 1000. ResetBoomSide
 * clears that camera flag, so the camera move can happen again.
 */
using UnityEngine;
using System.Collections;

public class BoomZone : ExtendBehaviour2D
{


    public int boomSideId;
    public C4Controller c4Boom;
    public GameObject progressFrame;
    public GameObject progress;
    [HideInInspector]
    public bool isC4Defusing;
    [HideInInspector]
    public bool isC4Planted;
    [HideInInspector]
    public int defusingPlayerId;
    /// <summary>
    /// Cached and shared by PlantBoom and DefuseBoom, so defusing waits as long as planting.
    /// </summary>
    private WaitForSeconds plantC4Time;
    private WaitForSeconds delay;
    private Vector3 progressScaleMin;
    private float maxX;
    private bool flagCameraC4;
    public override void Awake()
    {
        base.Awake();
        // Used as the target Y scale of the progress bar, not an X value.
        maxX = 2.64f;
        isC4Defusing = false;
        isC4Planted = false;
        plantC4Time = new WaitForSeconds(GameData.C4_PLANTING_TIME);
        delay = new WaitForSeconds(2);
        // A Y scale of zero makes the bar start empty.
        progressScaleMin = new Vector3(0.6f, 0f, 0f);
        ResetBoomSide();
    }
    private void Update()
    {
        if(GameManager.Instance.curJoinedGame != null && GameManager.Instance.curJoinedGame.c4Boom != null
            && GameManager.Instance.curJoinedGame.c4Boom.waitingTime >= GameData.C4_TIME - 1000f
            && c4Boom.gameObject.activeSelf == true && !flagCameraC4)
        {
            // flagCameraC4 keeps this from firing again each frame after the first match.
            GameController.Instance.cameraController.Target = this.transform;
            flagCameraC4 = true;
        }
    }
    public IEnumerator PlantBoom()
    {
        GameplaySoundManager.Instance.PlayBomb(BOMB_PHASE_SOUND.PLANT_BOMB);
        progressFrame.SetActive(true);
        // The tween runs for the same time as the following yield, so the bar is full just as the
        // wait ends.
        LeanTween.scaleY(progress, maxX, GameData.C4_PLANTING_TIME);

        yield return plantC4Time;

        progressFrame.SetActive(false);

        c4Boom.gameObject.SetActive(true);
        c4Boom.ActivateC4();
        UIController.Instance.ShowDropC4Button(false);
        isC4Planted = true;

        GameplaySoundManager.Instance.PlayBomb(BOMB_PHASE_SOUND.BOMB_NOTICE);
        yield return delay;
        GameplaySoundManager.Instance.PlayBomb(BOMB_PHASE_SOUND.BOMB_SIGNAL_BEEP);
    }

    public IEnumerator DefuseBoom(int playerId)
    {
        defusingPlayerId = playerId;
        isC4Defusing = true;
        progressFrame.SetActive(true);
        LeanTween.scaleY(progress, maxX, GameData.C4_PLANTING_TIME);

        yield return plantC4Time;

        progressFrame.SetActive(false);
        c4Boom.DeActivateC4();
        c4Boom.gameObject.SetActive(false);
        isC4Defusing = false;
        // Copies the defuser's id into the shared game's C4 state once the defuse completes.
        GameManager.Instance.curJoinedGame.c4Boom.defusingPlayerId = defusingPlayerId;
    }

    public void CancelBoomAction()
    {
        isC4Defusing = false;
        // -1 marks that no player is defusing.
        defusingPlayerId = -1;
        LeanTween.cancel(progress);
        progress.transform.localScale = progressScaleMin;
        progressFrame.SetActive(false);
    }

    public void ResetBoomSide()
    {
        isC4Defusing = false;
        isC4Planted = false;
        c4Boom.ResetC4();
        flagCameraC4 = false;
        c4Boom.gameObject.SetActive(false);
        defusingPlayerId = -1;
        progress.transform.localScale = progressScaleMin;
        progressFrame.SetActive(false);
    }
}
