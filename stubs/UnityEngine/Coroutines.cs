// Stands in for the engine's coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A running routine: a stack of nested IEnumerators and what the top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;

        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

        internal bool finished;

        private object wait;

        private int waitFrame;

        private double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame
        {
            get { return wait is WaitForEndOfFrame; }
        }

        /// <summary>
        /// True when the wait is over: null and other values next frame, WaitForSeconds after that
        /// much game time, a Coroutine once it ended (stopped ones included).
        /// </summary>
        internal bool Ready
        {
            get
            {
                switch (wait)
                {
                    case WaitForEndOfFrame _:
                        return false;
                    case WaitForSeconds _:
                        return Engine.time >= resumeAt - 1e-6;
                    case Coroutine other:
                        return other.finished;
                    default:
                        return Engine.frame > waitFrame;
                }
            }
        }

        internal void Stop()
        {
            finished = true;
            Engine.coroutines.Remove(this);
        }

        /// <summary>
        /// Routines that yielded this one go on as soon as it ends.
        /// </summary>
        private void ResumeWaiting()
        {
            foreach (Coroutine coroutine in Engine.coroutines.ToArray())
            {
                if (ReferenceEquals(coroutine.wait, this) && !coroutine.finished)
                {
                    coroutine.Advance();
                }
            }
        }

        /// <summary>
        /// Runs until the next yield that waits; a yielded IEnumerator starts at once, and when it
        /// ends its parent goes on at once. An exception is logged and ends the routine.
        /// </summary>
        internal void Advance()
        {
            while (!finished)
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
                if (finished)
                {
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                        ResumeWaiting();
                        return;
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = top.Current;
                waitFrame = Engine.frame;
                if (wait is WaitForSeconds seconds)
                {
                    resumeAt = Engine.time + seconds.seconds;
                }
                return;
            }
        }
    }
}
