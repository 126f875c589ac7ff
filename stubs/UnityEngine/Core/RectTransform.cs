// Stand-in for the Unity engine's API: UnityEngine.RectTransform (a size; anchors and pivot stay at the centre, so anchoredPosition is the local position).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        internal RectTransform() { }

        public Vector2 sizeDelta { get { return sizeDeltaValue; } set { sizeDeltaValue = value; } }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPositionValue.x, localPositionValue.y); }
            set { localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
        }

        /// <summary>The rectangle in local space: sizeDelta around the pivot.</summary>
        public Rect rect
        {
            get { return new Rect(-0.5f * sizeDeltaValue.x, -0.5f * sizeDeltaValue.y, sizeDeltaValue.x, sizeDeltaValue.y); }
        }
    }
}
