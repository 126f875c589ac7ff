// Stand-in for the Unity engine's API: UnityEngine.Behaviour (a component that can be enabled or disabled).
using System;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [NonSerialized] internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if ((object)mb != null) Engine.UpdateEnabledState(mb);
            }
        }
    }
}
