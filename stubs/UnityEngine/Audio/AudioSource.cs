// Stand-in for the Unity engine's API: AudioSource and AudioClip (hold their settings and play state; no sound is made).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        private bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        // As in the engine, a source with no clip does not play.
        public bool isPlaying { get { return playing && clip != null; } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        // A one-shot does not change the source's own clip or play state.
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
