// Stand-in for the Unity engine's API: UnityEngine.RectTransform (anchors, pivot, size; anchoredPosition tied to localPosition).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        internal Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        internal Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        internal Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        internal RectTransform() { }

        public Vector2 anchorMin { get { return anchorMinValue; } set { Keep(() => anchorMinValue = value); } }
        public Vector2 anchorMax { get { return anchorMaxValue; } set { Keep(() => anchorMaxValue = value); } }
        public Vector2 pivot { get { return pivotValue; } set { pivotValue = value; } }
        public Vector2 sizeDelta { get { return sizeDeltaValue; } set { sizeDeltaValue = value; } }

        /// <summary>Changes the layout while keeping anchoredPosition, as Unity does for anchors.</summary>
        void Keep(System.Action change)
        {
            Vector2 anchored = anchoredPosition;
            change();
            anchoredPosition = anchored;
        }

        Rect ParentRect
        {
            get
            {
                RectTransform p = parentTransform as RectTransform;
                return (object)p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
            }
        }

        /// <summary>The parent-local point that anchoredPosition is measured from.</summary>
        Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                float ax = anchorMinValue.x + (anchorMaxValue.x - anchorMinValue.x) * pivotValue.x;
                float ay = anchorMinValue.y + (anchorMaxValue.y - anchorMinValue.y) * pivotValue.y;
                return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 r = AnchorReference;
                return new Vector2(localPositionValue.x - r.x, localPositionValue.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference;
                localPositionValue = new Vector3(value.x + r.x, value.y + r.y, localPositionValue.z);
            }
        }

        /// <summary>The rectangle in local space: the anchored part of the parent's rect plus sizeDelta.</summary>
        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                float w = pr.width * (anchorMaxValue.x - anchorMinValue.x) + sizeDeltaValue.x;
                float h = pr.height * (anchorMaxValue.y - anchorMinValue.y) + sizeDeltaValue.y;
                return new Rect(-pivotValue.x * w, -pivotValue.y * h, w, h);
            }
        }
    }
}
