// Stand-in for UnityEngine.Coroutine: a stack of nested IEnumerators stepped by EngineLoop, waiting on yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Steps a routine itself, which Unity's opaque Coroutine does not expose: Advance runs the top
    /// enumerator until it yields a wait, pushing yielded IEnumerators and popping finished ones,
    /// and a routine that ends resumes at once a waiter still waiting on it. A failing MoveNext is
    /// logged and stops the routine, as in Unity.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            Frame,
            Seconds,
            EndOfFrame,
            Routine,
            Operation
        }

        internal readonly MonoBehaviour m_owner;
        private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal Wait m_wait;
        private int m_waitFrame;
        private double m_until;
        private Coroutine m_routine;
        private Coroutine m_waiter;
        private AsyncOperation m_operation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        internal bool Ready
        {
            get
            {
                switch (m_wait)
                {
                    case Wait.Frame:
                        return Time.frameCount > m_waitFrame;
                    case Wait.Seconds:
                        return Time.frameCount > m_waitFrame && Time.s_time >= m_until;
                    case Wait.Routine:
                        return m_routine.m_done;
                    case Wait.Operation:
                        return m_operation.isDone;
                    default:
                        return false;
                }
            }
        }

        internal void Advance()
        {
            while (!m_done && m_stack.Count > 0)
            {
                IEnumerator top = m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_done)
                {
                    return;
                }
                if (!moved)
                {
                    m_stack.Pop();
                    continue;
                }
                m_waitFrame = Time.frameCount;
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        m_wait = Wait.Seconds;
                        m_until = Time.s_time + w.m_seconds;
                        return;
                    case WaitForEndOfFrame _:
                        m_wait = Wait.EndOfFrame;
                        return;
                    case Coroutine c:
                        if (c.m_done)
                        {
                            continue;
                        }
                        m_wait = Wait.Routine;
                        m_routine = c;
                        c.m_waiter = this;
                        return;
                    case AsyncOperation op:
                        m_wait = Wait.Operation;
                        m_operation = op;
                        return;
                    case IEnumerator nested:
                        m_stack.Push(nested);
                        continue;
                    default:
                        m_wait = Wait.Frame;
                        return;
                }
            }
            if (!m_done)
            {
                Stop();
                if (m_waiter != null && !m_waiter.m_done && m_waiter.m_wait == Wait.Routine && m_waiter.m_routine == this)
                {
                    m_waiter.Advance();
                }
            }
        }
    }
}
