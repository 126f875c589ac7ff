using Common.FSM;

/// <summary>
/// Finds a path to the node the behaviour module chooses and then goes to executing. Without a
/// path it tries again on the next frame; a dead zombie goes to stop.
/// </summary>
public class CalculatingAction : FSMAction
{
    private ZombieController actionController;
    private ZombiePathfindingModule pathfindingModule;
    private ZombieAIBehaviourModule behaviourModule;
    private string executeTransition;
    private string stopTransition;

    public CalculatingAction(FSMState owner) : base(owner)
    {
    }

    public void Init(ZombieController actionController, ZombiePathfindingModule pathfindingModule, ZombieAIBehaviourModule behaviourModule, string executeTransition, string stopTransition)
    {
        this.actionController = actionController;
        this.pathfindingModule = pathfindingModule;
        this.behaviourModule = behaviourModule;
        this.executeTransition = executeTransition;
        this.stopTransition = stopTransition;
    }

    public override void OnEnter()
    {
        actionController.Move(0f);
    }

    public override void OnUpdate()
    {
        if (actionController.IsDead())
        {
            Finish(stopTransition);
            return;
        }
        if (pathfindingModule.CalculatePath(behaviourModule.SelectDestination()))
        {
            Finish(executeTransition);
        }
    }
}
