/*
 * Shows the bomb's ground marker and a pulsing warning ring whose sprite and pulse speed follow
 * the planted bomb's countdown. Update reads the shared game state in GameManager each frame and
 * advances the warning from green to yellow to red to exploded as waitingTime grows. Other code
 * calls Drop, PickUp, ActivateC4, DeActivateC4 and ResetC4 to move it between placed, armed,
 * defused and inactive. The fade loop started in OnEnable reads alertRate at the start of each
 * half-cycle, so a new state changes the pulse speed at the next fade.
 */
using UnityEngine;

public class C4Controller : ExtendBehaviour2D
{
    public SpriteRenderer outlineCircle;
	public Sprite greenAlert;
	public Sprite yellowAlert;
	public Sprite redAlert;
	public Sprite circle;
    public Sprite greenPlace;
    
	/// <summary>
	/// Seconds per half-cycle of the pulse at each alert level, so a smaller value pulses faster.
	/// </summary>
	public float greenAlertRate;
	public float yellowAlertRate;
	public float redAlertRate;

	/// <summary>
	/// Updated by SetState, except in Drop, which writes it directly.
	/// </summary>
	public WarningState state;

    private float alertRate;
    /// <summary>
    /// Local offset of the ring while an alert is showing; INACTIVE centers the ring instead.
    /// </summary>
    private Vector3 alertPos;

    public override void Awake()
    {
        base.Awake();
        alertRate = greenAlertRate;
        SetState(WarningState.INACTIVE);
        alertPos = new Vector3(0, 0.12f, 0);
    }

	void OnEnable()
	{
		// FadeOff and FadeOn call each other on completion, fading alpha between 0.2 and 1 until
		// OnDisable cancels the tweens.
		FadeOff();    
	}

	void OnDisable()
	{
		LeanTween.cancel(outlineCircle.gameObject);
	}

	void Update()
	{   
        // Does nothing when there is no joined game or no bomb data in it.
        if(object.ReferenceEquals(GameManager.Instance.curJoinedGame,null) || object.ReferenceEquals(GameManager.Instance.curJoinedGame.c4Boom,null))
        {return;}

        if (GameManager.Instance.curJoinedGame.c4Boom.state == C4Status.PLANTED)
        {
            // Each check also requires the previous state, so the warning moves one step per
            // frame; with C4_TIME of 40 the steps come at 20, 30 and 40 seconds.
            if (GameManager.Instance.curJoinedGame.c4Boom.waitingTime >= GameData.C4_TIME * 0.5f && state == WarningState.GREEN_ALERT)
            {
                SetState(WarningState.YELLOW_ALERT);
            }
            else if (GameManager.Instance.curJoinedGame.c4Boom.waitingTime >= GameData.C4_TIME * 0.75f && state == WarningState.YELLOW_ALERT)
            {
                SetState(WarningState.RED_ALERT);
            }
            else if (GameManager.Instance.curJoinedGame.c4Boom.waitingTime >= GameData.C4_TIME && state == WarningState.RED_ALERT)
            {
                // SetState has no case for EXPLODED, so only the state value changes and the ring
                // keeps its red look.
                SetState(WarningState.EXPLODED);
            }
        }     
	}
    #region public methods
    public void Drop(Vector3 appearedPosition)
    {
        this.gameObject.SetActive(true);

        // Assigned directly, so the ring keeps its previous position and alertRate and only swaps
        // to the placement sprite.
        state = WarningState.INACTIVE;

        transform.position = appearedPosition;

        outlineCircle.sprite = greenPlace;
    }

    public void PickUp()
    {
        this.gameObject.SetActive(false);
    }

    public void ActivateC4()
    {
          SetState(WarningState.GREEN_ALERT);    
    }

    public void DeActivateC4()
    {
        // An inactive bomb cannot become defused; defusing hides the ring.
        if (state != WarningState.INACTIVE)
        {
            SetState(WarningState.DEFUSED);
        }
    }

    public void ResetC4()
    {
        SetState(WarningState.INACTIVE);
    }
    #endregion public methods
    #region private methods
    /// <summary>
    /// States without a case only update the stored state and leave the visuals as they are.
    /// </summary>
    private void SetState(WarningState newState)
	{
		switch(newState)
		{
		    case WarningState.INACTIVE:
			    outlineCircle.gameObject.SetActive(true);
                outlineCircle.transform.localPosition = Vector3.zero;
			    outlineCircle.sprite = circle;
			    alertRate = greenAlertRate;
			    break;
		    case WarningState.GREEN_ALERT:
                outlineCircle.transform.localPosition = alertPos;
			    outlineCircle.sprite = greenAlert;
			    alertRate = greenAlertRate;
			    break;
		    case WarningState.YELLOW_ALERT:
                outlineCircle.transform.localPosition = alertPos;
			    outlineCircle.sprite = yellowAlert;
			    alertRate = yellowAlertRate;
			    break;
		    case WarningState.RED_ALERT:
                outlineCircle.transform.localPosition = alertPos;
			    outlineCircle.sprite = redAlert;
			    alertRate = redAlertRate;
			    break;
		    case WarningState.DEFUSED:
			    outlineCircle.gameObject.SetActive(false);
			    alertRate = greenAlertRate;
			    break;
		}

		state = newState;      
	}

	private void FadeOff()
	{
        // easeInBack is used only on the fade-out; the fade back in uses the default ease.
        LeanTween.color(outlineCircle.gameObject, new Color(1f, 1f, 1f, 0.2f), alertRate).setEase(LeanTweenType.easeInBack).setOnComplete(FadeOn);
	}

	private void FadeOn()
	{
        LeanTween.color(outlineCircle.gameObject, new Color(1f, 1f, 1f, 1f), alertRate).setOnComplete(FadeOff);
	}
    #endregion private methods
}
