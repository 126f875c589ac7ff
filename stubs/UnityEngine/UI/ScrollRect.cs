// Stand-in for the Unity engine's API: UnityEngine.UI.ScrollRect; holds its scroll position (nothing is laid out).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private float m_HorizontalNormalizedPosition;

        public float horizontalNormalizedPosition
        {
            get { return m_HorizontalNormalizedPosition; }
            set { m_HorizontalNormalizedPosition = Mathf.Clamp01(value); }
        }

        // Nothing scrolls by itself here, so there is no movement to stop.
        public void StopMovement() { }
    }
}
