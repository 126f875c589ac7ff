// Stand-in for the Unity engine's API: UnityEngine.UI.Outline (draws nothing).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Outline : UIBehaviour { }
}
