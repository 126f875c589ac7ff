// Stand-in for the Unity engine's API: ParticleSystem (keeps its play state; no particles are made or drawn).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool playing;

        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }

        // As in the engine, withChildren also drives the particle systems below this one.
        public void Play(bool withChildren = true) { foreach (ParticleSystem system in Affected(withChildren)) system.playing = true; }
        public void Stop(bool withChildren = true) { foreach (ParticleSystem system in Affected(withChildren)) system.playing = false; }

        // No particle is alive, so clearing leaves the play state as it is.
        public void Clear(bool withChildren = true) { }

        private ParticleSystem[] Affected(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
