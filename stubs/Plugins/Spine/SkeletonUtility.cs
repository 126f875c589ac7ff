// Stand-in for the Spine runtime's Unity skeleton utility (Spine.Unity): points at the skeleton renderer of its object.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonUtility : MonoBehaviour
    {
        public SkeletonRenderer skeletonRenderer;

        private void Awake()
        {
            if (skeletonRenderer == null)
            {
                skeletonRenderer = GetComponent<SkeletonRenderer>();
            }
        }
    }
}
