using Common.FSM;

/// <summary>
/// Attacks the target while it is in reach, otherwise walks the path to it, making a new path
/// when the old one is done or leads away from the target. A dead zombie goes to stop.
/// </summary>
public class ExecutingAction : FSMAction
{
    private ZombieController actionController;
    private ZombiePathfindingModule pathfindingModule;
    private ZombieAIBehaviourModule behaviourModule;
    private string stopTransition;

    public ExecutingAction(FSMState owner) : base(owner)
    {
    }

    public void Init(ZombieController actionController, ZombiePathfindingModule pathfindingModule, ZombieAIBehaviourModule behaviourModule, string stopTransition)
    {
        this.actionController = actionController;
        this.pathfindingModule = pathfindingModule;
        this.behaviourModule = behaviourModule;
        this.stopTransition = stopTransition;
    }

    public override void OnUpdate()
    {
        if (actionController.IsDead())
        {
            Finish(stopTransition);
            return;
        }
        if (behaviourModule.ChooseBehaviour())
        {
            return;
        }
        if (!pathfindingModule.HasPath || behaviourModule.IsPathOutdated(pathfindingModule.Destination))
        {
            if (!pathfindingModule.CalculatePath(behaviourModule.SelectDestination()))
            {
                actionController.Move(0f);
                return;
            }
        }
        pathfindingModule.AutoMove();
    }

    public override void OnExit()
    {
        pathfindingModule.Stop();
        actionController.StopAttack();
    }
}
