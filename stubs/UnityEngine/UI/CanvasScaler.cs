// Stand-in for the Unity engine's API: UnityEngine.UI.CanvasScaler (holds its settings; nothing is scaled).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }
}
