// Stand-in for the Unity engine's API: UnityEngine.EventSystems (UIBehaviour, the base of the UI components).
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}
