// Stand-in for the Unity engine's legacy ParticleEmitter (keeps whether it emits; no particles are made or drawn).
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;

        // A one-off burst: nothing is drawn here, so there is nothing to make.
        public void Emit() { }
    }
}
