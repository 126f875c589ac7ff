using System.Collections.Generic;
using UnityEngine;

namespace Common.FSM
{
    /// <summary>
    /// A finite state machine of named states. Each state moves to another by a named transition
    /// (FSMState.AddTransition) that its actions send, or at once by ChangeToState. Nothing runs
    /// until Start is called; Update then runs the current state's actions once.
    /// </summary>
    public class FSM
    {
        private readonly string name;
        private readonly Dictionary<string, FSMState> stateMap = new Dictionary<string, FSMState>();
        private FSMState currentState;

        public FSM(string name)
        {
            this.name = name;
        }

        public FSMState CurrentState
        {
            get { return currentState; }
        }

        /// <summary>
        /// A name that is already used returns the state it names.
        /// </summary>
        public FSMState AddState(string stateName)
        {
            FSMState state;
            if (!stateMap.TryGetValue(stateName, out state))
            {
                state = new FSMState(stateName, this);
                stateMap.Add(stateName, state);
            }
            return state;
        }

        /// <summary>
        /// Enters the named state, whatever state the machine was in.
        /// </summary>
        public void Start(string stateName)
        {
            FSMState state;
            if (!stateMap.TryGetValue(stateName, out state))
            {
                Debug.LogError("FSM " + name + " has no state " + stateName);
                return;
            }
            ChangeToState(state);
        }

        public void Update()
        {
            if (currentState != null)
            {
                currentState.Update();
            }
        }

        /// <summary>
        /// Leaves the current state and enters the given one, without looking at the transitions.
        /// Changing to the current state exits and enters it again, so its actions start over.
        /// </summary>
        public void ChangeToState(FSMState state)
        {
            if (state == null || state.Owner != this)
            {
                return;
            }
            if (currentState != null)
            {
                currentState.Exit();
            }
            currentState = state;
            currentState.Enter();
        }

        /// <summary>
        /// Follows the current state's transition of that name; a name the current state does not
        /// have is ignored.
        /// </summary>
        public void SendEvent(string transition)
        {
            if (currentState == null)
            {
                return;
            }
            FSMState next = currentState.GetTransition(transition);
            if (next != null)
            {
                ChangeToState(next);
            }
        }
    }
}
