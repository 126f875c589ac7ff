// Stand-in for the Unity engine's API: legacy Animation and AnimationClip (keep which clip plays and since when; nothing moves).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class Animation : Behaviour
    {
        private class State
        {
            public string name;
            public AnimationClip clip;
            public bool enabled;
            public float startTime;

            // A clip that does not loop ends after its length.
            public bool Playing
            {
                get { return enabled && (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong || Time.time - startTime < clip.length); }
            }
        }

        private readonly List<State> states = new List<State>();

        public bool isPlaying { get { return states.Exists(s => s.Playing); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new State { name = newName, clip = clip });
        }

        public bool IsPlaying(string name)
        {
            State state = states.Find(s => s.name == name);
            return state != null && state.Playing;
        }

        // Plays the named clip (a clip already playing goes on) and stops the others; false when no clip has that name.
        public bool Play(string animation)
        {
            State state = states.Find(s => s.name == animation);
            if (state == null) return false;
            foreach (State other in states) if (other != state) other.enabled = false;
            if (!state.Playing) state.startTime = Time.time;
            state.enabled = true;
            return true;
        }

        // Nothing is blended here: the fade ends at once.
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public void Stop() { foreach (State state in states) state.enabled = false; }
    }
}
