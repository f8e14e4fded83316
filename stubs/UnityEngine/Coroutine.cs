// Stand-in for the engine's coroutines and yield instructions: null, WaitForSeconds, WaitForEndOfFrame, nested routines, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is only 0 or 1 in this stub, unlike Unity, where an operation's progress climbs
        /// through values between 0 and 1 while it loads.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        // What the routine waits for before its next step.
        int resumeFrame;
        float resumeTime = float.MinValue;
        object waitingOn;
        internal bool atEndOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
            Engine.AddCoroutine(this);
        }

        internal bool Ready
        {
            get
            {
                if (done || atEndOfFrame) return false;
                if (Time.frameCount < resumeFrame || Time.time < resumeTime) return false;
                if (waitingOn is Coroutine co) return co.done;
                if (waitingOn is AsyncOperation op) return op.isDone;
                if (waitingOn is CustomYieldInstruction cy) return !cy.keepWaiting;
                return true;
            }
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal void Step()
        {
            atEndOfFrame = false;
            waitingOn = null;
            resumeTime = float.MinValue;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                resumeFrame = Time.frameCount + 1;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds ws) resumeTime = Time.time + ws.seconds;
                else if (current is WaitForEndOfFrame) atEndOfFrame = true;
                else waitingOn = current;
                return;
            }
        }
    }
}
