using Common.FSM;
using UnityEngine;

/// <summary>
/// The zombie stands for prepareTime (e.g. while it appears) before it looks for a path; a dead
/// zombie goes to stop instead.
/// </summary>
public class PrepareingCalculationAction : FSMAction
{
    private ZombieController actionController;
    private float prepareTime;
    private string calculateTransition;
    private string stopTransition;
    private float timer;

    public PrepareingCalculationAction(FSMState owner) : base(owner)
    {
    }

    public void Init(ZombieController actionController, float prepareTime, string calculateTransition, string stopTransition)
    {
        this.actionController = actionController;
        this.prepareTime = prepareTime;
        this.calculateTransition = calculateTransition;
        this.stopTransition = stopTransition;
    }

    public override void OnEnter()
    {
        timer = 0f;
        actionController.Move(0f);
    }

    public override void OnUpdate()
    {
        if (actionController.IsDead())
        {
            Finish(stopTransition);
            return;
        }
        timer += Time.deltaTime;
        if (timer >= prepareTime)
        {
            Finish(calculateTransition);
        }
    }
}
