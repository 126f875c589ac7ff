using Common.FSM;

/// <summary>
/// The zombie stops walking and stays idle until it is started, reborn or switched again.
/// </summary>
public class StopCalculationAction : FSMAction
{
    private ZombieController actionController;

    public StopCalculationAction(FSMState owner) : base(owner)
    {
    }

    public void Init(ZombieController actionController)
    {
        this.actionController = actionController;
    }

    public override void OnEnter()
    {
        actionController.Move(0f);
    }
}
