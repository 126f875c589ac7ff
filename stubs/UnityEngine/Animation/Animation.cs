// Stand-in for the Unity engine's API: legacy Animation (no clip is ever added here, so none plays; nothing moves).
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public bool isPlaying { get { return false; } }

        // False: this animation has no clip of that name (nor of any).
        public bool Play(string animation) { return false; }

        public void CrossFade(string animation, float fadeLength) { }

        public void Stop() { }
    }
}
