/*
 * Stops the zombie with Move(0f) when its state is entered, then adds each frame's time and sends
 * finishTransition once the total reaches waitTime. Init must run before OnEnter, which uses the
 * controller.
 */
using Common.FSM;
using UnityEngine;

/// <summary>
/// The zombie stands still for waitTime, then the finish transition is sent.
/// </summary>
public class WaitingAction : FSMAction
{
    private ZombieController actionController;
    private float waitTime;
    private string finishTransition;
    private float timer;

    public WaitingAction(FSMState owner) : base(owner)
    {
    }

    public void Init(ZombieController actionController, float waitTime, string finishTransition)
    {
        this.actionController = actionController;
        this.waitTime = waitTime;
        this.finishTransition = finishTransition;
    }

    public override void OnEnter()
    {
        timer = 0f;
        actionController.Move(0f);
    }

    public override void OnUpdate()
    {
        // With a waitTime of 0 or less, the first update already finishes.
        timer += Time.deltaTime;
        if (timer >= waitTime)
        {
            Finish(finishTransition);
        }
    }
}
