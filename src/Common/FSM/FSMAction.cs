namespace Common.FSM
{
    /// <summary>
    /// Work done while a state is current. An action adds itself to the state it is built with and
    /// moves the machine on by Finish with one of that state's transition names.
    /// </summary>
    public abstract class FSMAction
    {
        private readonly FSMState owner;

        protected FSMAction(FSMState owner)
        {
            this.owner = owner;
            owner.AddAction(this);
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        protected void Finish(string transition)
        {
            owner.SendEvent(transition);
        }
    }
}
