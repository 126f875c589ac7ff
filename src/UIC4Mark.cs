/*
 * Pulses a C4 warning icon by tweening its alpha between 0.2 and 1 in an endless loop. It
 * escalates from green to yellow to red as the planted bomb's waiting time passes half, then three
 * quarters, of GameData.C4_TIME. Each state sets the sprite and the tween duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIC4Mark : ExtendBehaviour2D
{
    Image image;
    public Sprite greenAlert;
    public Sprite yellowAlert;
    public Sprite redAlert;

    public float greenAlertRate;
    public float yellowAlertRate;
    public float redAlertRate;

    float alertRate;

    WarningState state;

    RectTransform rectTransform;

    public override void Awake()
    {
        base.Awake();
        alertRate = greenAlertRate;
        image = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();
    }

	void Start()
    {

    }

    /// <summary>
    /// Each enable restarts at green and starts the fade loop.
    /// </summary>
    void OnEnable()
    {
        SetState(WarningState.GREEN_ALERT);
        FadeOff();
    }

    /// <summary>
    /// Stops the fade loop so it does not keep running on an inactive object.
    /// </summary>
    void OnDisable()
    {
        LeanTween.cancel(gameObject);
        SetState(WarningState.GREEN_ALERT);
    }

    /// <summary>
    /// FadeOff and FadeOn call each other on completion. Each reads alertRate when it starts, so a
    /// state change takes effect on the next half-cycle.
    /// </summary>
    void FadeOff()
    {
        LeanTween.alpha(rectTransform, 0.2f, alertRate).setEase(LeanTweenType.easeInBack).setOnComplete(FadeOn);
    }

    void FadeOn()
    {
        LeanTween.alpha(rectTransform, 1, alertRate).setOnComplete(FadeOff);
    }

    void Update()
    {
        if (object.ReferenceEquals(GameManager.Instance.curJoinedGame, null) || object.ReferenceEquals(GameManager.Instance.curJoinedGame.c4Boom, null))
        {
            return;
        }
        if (GameManager.Instance.curJoinedGame.c4Boom.state == C4Status.PLANTED)
        {
            // Each frame escalates by at most one step, and only from the state just below. If
            // C4_TIME were 40 and waitingTime were already 35 while green, the icon would go
            // yellow this frame, then red on the next.
            if (GameManager.Instance.curJoinedGame.c4Boom.waitingTime >= GameData.C4_TIME * 0.5f && state == WarningState.GREEN_ALERT)
            {
                SetState(WarningState.YELLOW_ALERT);
            } else if (GameManager.Instance.curJoinedGame.c4Boom.waitingTime >= GameData.C4_TIME * 0.75f&& state == WarningState.YELLOW_ALERT)
            {
                SetState(WarningState.RED_ALERT);
            } else if (GameManager.Instance.curJoinedGame.c4Boom.waitingTime >= GameData.C4_TIME && state == WarningState.RED_ALERT)
            {
                SetState(WarningState.EXPLODED);
            }
        }
    }

    /// <summary>
    /// EXPLODED has no case, so only the stored state changes: the red sprite and rate stay and the
    /// icon stays active.
    /// </summary>
    void SetState(WarningState newState)
    {
        switch (newState)
        {
            case WarningState.INACTIVE:
                gameObject.SetActive(false);
                break;

            case WarningState.GREEN_ALERT:
                image.sprite = greenAlert;
                alertRate = greenAlertRate;
                break;

            case WarningState.YELLOW_ALERT:
                image.sprite = yellowAlert;
                alertRate = yellowAlertRate;
                break;

            case WarningState.RED_ALERT:
                image.sprite = redAlert;
                alertRate = redAlertRate;
                break;

            case WarningState.DEFUSED:
                alertRate = greenAlertRate;
                gameObject.SetActive(false);
                break;
        }

        state = newState;
    }
}
