// Stand-in for the Spine runtime's Unity renderer (Spine.Unity): holds its skeleton and draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        private Skeleton skeletonInstance;

        /// <summary>Each renderer has its own skeleton, made when first needed (a copy of the object gets a new one).</summary>
        public Skeleton skeleton
        {
            get
            {
                if (skeletonInstance == null)
                {
                    skeletonInstance = new Skeleton();
                }
                return skeletonInstance;
            }
        }

        protected virtual void Awake()
        {
            skeletonInstance = new Skeleton();
        }
    }
}
