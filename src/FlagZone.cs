/*
 * Drives one capture flag's visuals from server Flag data: its color follows the capturing team
 * and its height on the pole follows moveDownTime. InitInfo stores the data before Start, and
 * Start applies it through SetFlagInfo. MoveUpFlag and MoveDownFlag first snap the flag to the
 * reported height, then tween it to the top or bottom over the reported milliseconds. StopFlag
 * snaps the flag and cancels motion, and ResetInfo puts the flag white at the top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlagZone : MonoBehaviour
{
    [HideInInspector]
    public int id;

    [HideInInspector]
    public FlagOwner capturedTeam;

    [HideInInspector]
    public Flag flagInfo;

    public FlagState state;

    [SerializeField]
    private Color red;

    [SerializeField]
    private Color blue;

    [SerializeField]
    private Color white;

    [SerializeField]
    private GameObject flag;

    private Vector3 flagLocalPosition;

    private SpriteRenderer flagRenderer;

    private Transform flagTrans;

    /// <summary>
    /// Local y bounds of the flag on its pole; fullDistance in Start is their gap of 0.66.
    /// </summary>
    private float flagHeightMax = 0.29f;

    private float flagHeightMin = -0.37f;

    private float fullDistance;

    private Coroutine moveUpCoroutine;

    private Coroutine moveDownCoroutine;

    [HideInInspector]
    public List<HeroController> inZonePlayers;

    void Start()
    {
        flagRenderer = flag.GetComponent<SpriteRenderer>();
        flagTrans = flag.transform;
        flagLocalPosition = flagTrans.localPosition;
        inZonePlayers = new List<HeroController>();
        fullDistance = flagHeightMax - flagHeightMin;
        // Reads flagInfo, so InitInfo must be called before Start runs.
        SetFlagInfo(flagInfo);
    }

    public void StopFlag(Flag newFlag)
    {
        flagInfo = newFlag;
        SetFlagInfo(newFlag);
        LeanTween.cancel(flag);
        if (moveDownCoroutine != null)
            StopCoroutine(moveDownCoroutine);
        if (moveUpCoroutine != null)
            StopCoroutine(moveUpCoroutine);
    }

    public void MoveDownFlag(Flag newFlag)
    {
        flagInfo = newFlag;
        SetFlagInfo(newFlag);
        // Milliseconds become seconds, so 1500 gives a 1.5 s descent.
        moveDownCoroutine = StartCoroutine(MoveDown(newFlag.moveDownTime / 1000.0f));
    }

    public void MoveUpFlag(Flag newFlag)
    {
        flagInfo = newFlag;
        SetFlagInfo(newFlag);
        moveUpCoroutine = StartCoroutine(MoveUp(newFlag.moveUpTime / 1000.0f));
    }

    /// <summary>
    /// The tween is what moves the flag; the coroutine only waits out its length, so StopFlag needs
    /// LeanTween.cancel as well as StopCoroutine.
    /// </summary>
    private IEnumerator MoveUp(float moveTime)
    {
        LeanTween.moveLocalY(flag, flagHeightMax, moveTime);
        yield return new WaitForSeconds(moveTime);
    }

    private IEnumerator MoveDown(float moveTime)
    {
        LeanTween.moveLocalY(flag, flagHeightMin, moveTime);
        yield return new WaitForSeconds(moveTime);
    }

    private void SetFlagInfo(Flag newInfo)
    {
        state = (FlagState)newInfo.state;
        capturedTeam = (FlagOwner)newInfo.capturedTeam;
        SetCapturedTeamColor(capturedTeam);
        // Height is moveDownTime as a share of 1500 within the pole range. For example, 750 gives
        // -0.37 + 0.5 × 0.66 = -0.04; 0 gives the bottom and 1500 the top.
        flagLocalPosition.y = flagHeightMin + (newInfo.moveDownTime / 1500.0f * fullDistance);
        flagTrans.localPosition = flagLocalPosition;
    }

    private void SetCapturedTeamColor(FlagOwner team)
    {
        switch (team)
        {
            case FlagOwner.NO_TEAM:
                flagRenderer.color = white;
                break;
            case FlagOwner.SWAT:
                flagRenderer.color = blue;
                break;
            case FlagOwner.TERRORIST:
                flagRenderer.color = red;
                break;
        }
    }

    /// <summary>
    /// Only stores data; color and height are applied in Start or by later move and stop calls.
    /// </summary>
    public void InitInfo(Flag flagInfo)
    {
        this.flagInfo = flagInfo;
        this.id = flagInfo.id;
        this.state = (FlagState)flagInfo.state;
        this.capturedTeam = (FlagOwner)flagInfo.capturedTeam;
    }

    /// <summary>
    /// Uses flagRenderer and flagTrans, which are set in Start, so this works only after Start has
    /// run.
    /// </summary>
    public void ResetInfo()
    {
        this.state = FlagState.HIGHEST;
        this.capturedTeam = FlagOwner.NO_TEAM;
        SetCapturedTeamColor(capturedTeam);
        flagLocalPosition.y = flagHeightMax;
        flagTrans.localPosition = flagLocalPosition;
    }
}
