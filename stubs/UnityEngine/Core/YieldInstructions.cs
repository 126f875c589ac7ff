// Stand-in for the Unity engine's API: what coroutines yield (Coroutine, WaitForSeconds, WaitForFixedUpdate, ..., AsyncOperation).
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; yield it to wait until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool finished;

        // what it waits for (set each time it yields)
        internal Engine.Wait wait;
        internal int yieldFrame;
        internal int yieldPhase;
        internal double resumeTime;
        internal Coroutine waitingOn;
        internal AsyncOperation waitingOp;

        internal Coroutine() { }
    }

    /// <summary>Waits the given number of scaled seconds.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Waits until after the next FixedUpdate.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>Waits until the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A background operation (scene loads, unloading); yield it to wait until it is done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        internal AsyncOperation() { }

        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
    }
}
