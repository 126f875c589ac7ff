// Stand-in for the Unity engine's API: what coroutines yield (Coroutine, WaitForSeconds, WaitForFixedUpdate, WaitForEndOfFrame) and AsyncOperation.
using System.Collections;

namespace UnityEngine
{
    /// <summary>A running coroutine; yield it to wait until it has finished.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool finished;

        // what it waits for (set each time it yields)
        internal Engine.Wait wait;
        internal int yieldFrame;
        internal int yieldPhase;
        internal double resumeTime;
        internal Coroutine waitingOn;

        internal Coroutine() { }
    }

    /// <summary>Waits the given number of scaled seconds.</summary>
    public sealed class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Waits until after the next FixedUpdate.</summary>
    public sealed class WaitForFixedUpdate
    {
    }

    /// <summary>Waits until the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>What a scene load or an unload returns (the game waits on none).</summary>
    public class AsyncOperation
    {
        internal AsyncOperation() { }
    }
}
