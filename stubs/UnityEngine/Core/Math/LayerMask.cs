// Stand-in for the Unity engine's API: UnityEngine.LayerMask (a bit mask of layers, read as an int).
namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;

        public static implicit operator int(LayerMask m) { return m.mask; }
    }
}
