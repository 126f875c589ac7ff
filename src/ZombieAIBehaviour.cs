/*
 * Drives one zombie's AI with a five-phase state machine whose states are named after the
 * BehaviourPhase values. Init stores the graph and controller, builds the pathfinding and
 * behaviour modules, and then InitFSM binds one action object to each state. Each action is given
 * the controller, any timing value or modules it needs, and the transition names it may fire. The
 * normal loop is waiting, then preparing, then calculating, then executing and back to waiting,
 * and every phase can also drop to the stop phase. Update ticks the machine each frame, and the
 * public methods jump straight to a chosen state.
 */
using Common.FSM;
using UnityEngine;

[RequireComponent(typeof (ZombieController))]
public class ZombieAIBehaviour : ExtendBehaviour2D
{
    /// <summary>
    /// The same constant is used both to register a transition and to hand its name to an action,
    /// so an action and the edge it fires share one string.
    /// </summary>
    private const string TO_PREPARE_CALCULATION_TRANSITION = "ToPrepareCalculation";
    private const string TO_CALCULATION_TRANSITION = "ToCalculating";
    private const string TO_EXECUTING_ACTION_TRANSITION = "ToExecuting";
    private const string TO_WAITING_TRANSITION = "ToWaiting";
    private const string TO_STOP_CALCULATION_TRANSITION = "ToStopCalculation";

    [HideInInspector]
    public ZombieController actionController;

    [HideInInspector]
    public Graph graph;

    /// <summary>
    /// Stays null until Init runs, so Update throws a NullReferenceException if the component is
    /// enabled before Init.
    /// </summary>
    public FSM behaviourStateMachine;
    private FSMState waitingState;
    private FSMState calculatingState;
    private FSMState executingState;
    private FSMState prepareCalculationState;
    private FSMState stopCalculationState;

    private WaitingAction waitingAction;
    private CalculatingAction calculatingAction;
    private ExecutingAction executingAction;
    private PrepareingCalculationAction prepareCalculationAction;
    private StopCalculationAction stopCalculatonAction;
    public ZombiePathfindingModule pathfindingModule;
    public ZombieAIBehaviourModule behaviourModule;

    #region Monobehaviour's Functions
    private void Update()
    {
        // Ticks the machine only while this component is enabled; ZombieController switches
        // enabled on and off to pause the AI.
        behaviourStateMachine.Update();
    }
    #endregion

    #region Public's Functions
    /// <summary>
    /// The graph and modules are set before InitFSM because InitFSM passes actionController and
    /// both modules to the actions. Calling Init again builds a new machine and drops the old one.
    /// </summary>
    public void Init(Graph graph, ZombieController zombieActionController)
    {
        this.graph = graph;
        pathfindingModule = new ZombiePathfindingModule(this);
        behaviourModule = new ZombieAIBehaviourModule(this);

        actionController = zombieActionController;

        InitFSM();
    }

    /// <summary>
    /// Builds the machine in a fixed order: states, then one action per state, then the action
    /// settings, then the transitions, then Start. The actions get the modules and controller, so
    /// these must already be set.
    /// </summary>
    private void InitFSM()
    {
        behaviourStateMachine = new FSM("ZombieBehaviourFSM");
        waitingState = behaviourStateMachine.AddState(BehaviourPhase.WAITING.ToString());
        calculatingState = behaviourStateMachine.AddState(BehaviourPhase.CALCULATING.ToString());
        executingState = behaviourStateMachine.AddState(BehaviourPhase.EXECUTE_BEHAVIOUR.ToString());
        prepareCalculationState = behaviourStateMachine.AddState(BehaviourPhase.PREPARE_CALCULATE.ToString());
        stopCalculationState = behaviourStateMachine.AddState(BehaviourPhase.STOP_CALCULATE.ToString());

        waitingAction = new WaitingAction(waitingState);
        calculatingAction = new CalculatingAction(calculatingState);
        executingAction = new ExecutingAction(executingState);
        prepareCalculationAction = new PrepareingCalculationAction(prepareCalculationState);
        stopCalculatonAction = new StopCalculationAction(stopCalculationState);

        // The values 0.25f here and 3f for the prepare action are passed through unchanged, and
        // their meaning lies inside those action classes.
        waitingAction.Init(actionController, 0.25f, TO_PREPARE_CALCULATION_TRANSITION);
        calculatingAction.Init(actionController, pathfindingModule, behaviourModule, TO_EXECUTING_ACTION_TRANSITION, TO_STOP_CALCULATION_TRANSITION);
        executingAction.Init(actionController, pathfindingModule, behaviourModule, TO_STOP_CALCULATION_TRANSITION);
        prepareCalculationAction.Init(actionController, 3f, TO_CALCULATION_TRANSITION, TO_STOP_CALCULATION_TRANSITION);
        stopCalculatonAction.Init(actionController);

        // The main cycle: waiting to preparing, preparing to calculating, calculating to
        // executing, and executing back to waiting. The stop state also returns to waiting.
        waitingState.AddTransition(TO_PREPARE_CALCULATION_TRANSITION, prepareCalculationState);
        prepareCalculationState.AddTransition(TO_CALCULATION_TRANSITION, calculatingState);
        calculatingState.AddTransition(TO_EXECUTING_ACTION_TRANSITION, executingState);
        executingState.AddTransition(TO_WAITING_TRANSITION, waitingState);
        stopCalculationState.AddTransition(TO_WAITING_TRANSITION, waitingState);

        // Every state except the stop state gets an edge into the stop state, so an action in any
        // phase can halt calculation.
        waitingState.AddTransition(TO_STOP_CALCULATION_TRANSITION, stopCalculationState);
        prepareCalculationState.AddTransition(TO_STOP_CALCULATION_TRANSITION, stopCalculationState);
        calculatingState.AddTransition(TO_STOP_CALCULATION_TRANSITION, stopCalculationState);
        executingState.AddTransition(TO_STOP_CALCULATION_TRANSITION, stopCalculationState);

        // Starts in the stop phase, so the zombie stays idle until StartCalculate, Reborn or
        // ChangeToState moves it on.
        behaviourStateMachine.Start(BehaviourPhase.STOP_CALCULATE.ToString());
    }

    public void StartCalculate()
    {
        // ChangeToState ignores the named transitions, so this works from any current state.
        behaviourStateMachine.ChangeToState(prepareCalculationState);
    }

    public void StopCalculate()
    {
        behaviourStateMachine.ChangeToState(stopCalculationState);
    }

    public void Reborn()
    {
        behaviourStateMachine.ChangeToState(waitingState);
    }

    /// <summary>
    /// Maps each phase value to its cached state. A value with no case here is ignored and leaves
    /// the machine where it is.
    /// </summary>
    public void ChangeToState(BehaviourPhase state)
    {
        switch (state)
        {
            case BehaviourPhase.WAITING:
                {
                    behaviourStateMachine.ChangeToState(waitingState);
                    break;
                }
            case BehaviourPhase.PREPARE_CALCULATE:
                {
                    behaviourStateMachine.ChangeToState(prepareCalculationState);
                    break;
                }
            case BehaviourPhase.CALCULATING:
                {
                    behaviourStateMachine.ChangeToState(calculatingState);
                    break;
                }
            case BehaviourPhase.EXECUTE_BEHAVIOUR:
                {
                    behaviourStateMachine.ChangeToState(executingState);
                    break;
                }
            case BehaviourPhase.STOP_CALCULATE:
                {
                    behaviourStateMachine.ChangeToState(stopCalculationState);
                    break;
                }
        }
    }

    #endregion
}
