// Stand-in for the Spine runtime (skeletal animation): an animation set on a track.
namespace Spine
{
    public class TrackEntry
    {
        public TrackEntry(string animationName)
        {
            AnimationName = animationName;
        }

        public string AnimationName { get; private set; }
    }
}
