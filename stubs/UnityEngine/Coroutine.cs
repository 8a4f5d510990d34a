// Stand-in for the Unity engine's coroutine handles and yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        // Each new wait takes its place after the waits begun before it: ready routines resume in that order, as in Unity.
        static long nextOrder;
        internal long order;
        Engine.Wait waiting;
        internal Engine.Wait wait { get { return waiting; } set { waiting = value; order = ++nextOrder; } }
        internal int resumeFrame;
        internal float resumeTime;
        internal AsyncOperation async;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        int frames;

        public bool isDone { get; private set; }

        public float progress { get; private set; }

        public bool allowSceneActivation { get; set; } = true;

        /// A scene load takes a few frames; returns true when it may finish.
        internal bool Tick()
        {
            frames++;
            progress = Mathf.Min(0.9f, frames * 0.3f);
            return allowSceneActivation && frames >= 3;
        }

        internal void Finish() { progress = 1f; isDone = true; }
    }
}
