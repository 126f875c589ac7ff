/*
 * Defines the agent phases and an abstract base for AI agents whose per-frame Update runs a state
 * machine over those phases. Concrete subclasses supply the movement, combat and status
 * primitives, and the base drives them through a PathfindingModule and a BehaviourModule created
 * in Init. Update uses both modules, so Init should run before the first frame. Agents start in
 * STOP_CALCULATE, and StartCalculate moves them to PREPARE_CALCULATE. Dead and Reborn change phase
 * through the behaviour module.
 */
using UnityEngine;

public enum BehaviourPhase
{
    WAITING,
    PREPARE_CALCULATE,
    CALCULATING,
    EXECUTE_BEHAVIOUR,
    STOP_CALCULATE,
}

public abstract class BaseAgent : ExtendBehaviour2D
{
    [HideInInspector]
    public AIManager aiManager;

    // The Soldier Info
    public AgentInfo agentInfo;

    // The 2D AI Graph
    [HideInInspector]
    public Graph graph;

    // About Behaviour
    public BehaviourPhase behaviourPhase;

    public PathfindingModule pathfindingModule;

    public BehaviourModule behaviourModule;

    /// <summary>
    /// Wraps the public behaviourPhase field, so the property and the field always hold the same
    /// value.
    /// </summary>
    public BehaviourPhase BehaviourPhase
    {
        get
        {
            return behaviourPhase;
        }

        set
        {
            behaviourPhase = value;
        }
    }

    public abstract void ResetRagdoll();

    public abstract void InitAIController(SoldierClass className,int team);

    public abstract void SetEnemyLevelInMission(int level);

    public abstract void SetAllyLevelInMission(MissionDifficulty difficulty);

    public abstract void SetGrenadeType();

    public abstract void SetAgentName();

    // Basic Control
    public abstract void Move(float x);

    public abstract void Jump();

    public abstract void Shoot(float x, float y);

    public abstract void EndShoot();

    public abstract void ThrowNade(float x, float y);

    public abstract void EndThrowNade();

    public abstract void StartBlade();

    public abstract void SwitchWeapon();

    public abstract void Reload();

    public abstract void UseSkill();

    public abstract bool IsDead();

    // Physical function

    public abstract bool IsGrounded();

    public abstract float GetWeaponRange();

    /// <summary>
    /// Update only dispatches on the phase and never changes it itself. Every phase except
    /// EXECUTE_BEHAVIOUR calls Move(0) and EndShoot each frame, so the agent holds still and stops
    /// firing while waiting or planning.
    /// </summary>
    public virtual void Update()
    {
        switch(behaviourPhase) {
            case BehaviourPhase.WAITING:
                Move(0f);
                EndShoot();
                behaviourModule.UpdateWait(Time.deltaTime); 
                break;

            case BehaviourPhase.PREPARE_CALCULATE:
                Move(0f);
                EndShoot();
                behaviourModule.UpdatePrepareCalculate(Time.deltaTime);
                break;
            
            case BehaviourPhase.CALCULATING:
                Move(0f);
                EndShoot();
                // Destination selection and path calculation run again on each frame spent in this
                // phase. StartMoving runs only when CalculatePath reports success.
                Node destination = behaviourModule.SelectDestination();
                if(pathfindingModule.CalculatePath(destination)) {
                    pathfindingModule.StartMoving();
                }
                break;

            case BehaviourPhase.EXECUTE_BEHAVIOUR:
                behaviourModule.ChooseBehaviour();
                pathfindingModule.AutoMove();
                break;

            case BehaviourPhase.STOP_CALCULATE:
                Move(0f);
                EndShoot();
                break;
            
        }
    }

    /// <summary>
    /// This overload differs from the next only by assigning aiManager; the other overload leaves
    /// that field as it was.
    /// </summary>
    public void Init(int id, Graph graph, AIManager aiManager)
    {
        this.aiManager = aiManager;
        this.graph = graph;
        behaviourPhase = BehaviourPhase.STOP_CALCULATE;
        pathfindingModule = new PathfindingModule(this);
        behaviourModule = new BehaviourModule(this);
        agentInfo.InitTrait(id);
    }

    public void Init(int id, Graph graph)
    {
        this.graph = graph;
        behaviourPhase = BehaviourPhase.STOP_CALCULATE;
        pathfindingModule = new PathfindingModule(this);
        behaviourModule = new BehaviourModule(this);
        agentInfo.InitTrait(id);
    }

    /// <summary>
    /// Horizontal components from -0.1 to 0.1 inclusive produce no Move call, so the previous input
    /// stays. On the ground the input snaps to full speed, while in the air the raw value is
    /// passed: x = 0.4 gives Move(1) grounded and Move(0.4) airborne.
    /// </summary>
    public void MoveByDirection(Vector2 direction)
    {
        if (direction.x >= 0)
        {
            if (direction.x > 0.1f)
            {
                if (IsGrounded())
                {
                    Move(1f);
                }
                else
                {
                    Move(direction.x);
                }
            }
        }
        else
        {
            if (direction.x < -0.1f)
            {
                if (IsGrounded())
                {
                    Move(-1f);
                }
                else
                {
                    Move(direction.x);
                }
            }
        }
    }

    public void StartCalculate()
    {
        behaviourPhase = BehaviourPhase.PREPARE_CALCULATE;
    }

    public void StopCalculate()
    {
        behaviourPhase = BehaviourPhase.STOP_CALCULATE;
    }

    /// <summary>
    /// Unlike StopCalculate, Dead and Reborn go through behaviourModule.ChangePhase instead of
    /// writing behaviourPhase directly.
    /// </summary>
    public virtual void Dead() {
        behaviourModule.ChangePhase(BehaviourPhase.STOP_CALCULATE);
    }

    public void Reborn() {
        behaviourModule.ChangePhase(BehaviourPhase.WAITING);
    }
}
