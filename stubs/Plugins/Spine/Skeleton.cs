// Stand-in for the Spine runtime (skeletal animation): the skeleton's pose settings, held and not drawn.
namespace Spine
{
    public class Skeleton
    {
        public bool FlipX { get; set; }
    }
}
