using System.Collections.Generic;

namespace Common.FSM
{
    /// <summary>
    /// One state of an FSM: its named transitions to other states and the actions that run while
    /// it is current, in the order they were added.
    /// </summary>
    public class FSMState
    {
        private readonly string name;
        private readonly FSM owner;
        private readonly Dictionary<string, FSMState> transitionMap = new Dictionary<string, FSMState>();
        private readonly List<FSMAction> actions = new List<FSMAction>();

        public FSMState(string name, FSM owner)
        {
            this.name = name;
            this.owner = owner;
        }

        public FSM Owner
        {
            get { return owner; }
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Adding a transition name again points it to the new state.
        /// </summary>
        public void AddTransition(string transition, FSMState destination)
        {
            transitionMap[transition] = destination;
        }

        public FSMState GetTransition(string transition)
        {
            FSMState destination;
            transitionMap.TryGetValue(transition, out destination);
            return destination;
        }

        public void AddAction(FSMAction action)
        {
            if (!actions.Contains(action))
            {
                actions.Add(action);
            }
        }

        /// <summary>
        /// Sends the transition only while this state is the current one, so an action of a state
        /// that was left cannot move the machine.
        /// </summary>
        public void SendEvent(string transition)
        {
            if (owner.CurrentState == this)
            {
                owner.SendEvent(transition);
            }
        }

        public void Enter()
        {
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i].OnEnter();
                // An action that changed the state on entering stops the others from starting.
                if (owner.CurrentState != this)
                {
                    return;
                }
            }
        }

        public void Update()
        {
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i].OnUpdate();
                if (owner.CurrentState != this)
                {
                    return;
                }
            }
        }

        public void Exit()
        {
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i].OnExit();
            }
        }
    }
}
