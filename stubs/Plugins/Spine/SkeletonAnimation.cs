// Stand-in for the Spine runtime's Unity animated skeleton (Spine.Unity): holds the animations set on it.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        private AnimationState stateInstance;

        public AnimationState state
        {
            get
            {
                if (stateInstance == null)
                {
                    stateInstance = new AnimationState();
                }
                return stateInstance;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            stateInstance = new AnimationState();
        }
    }
}
