// Stand-in for the Unity engine's API: UnityEngine.UI.Shadow and Outline (draw nothing).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour { }

    public class Outline : Shadow { }
}
