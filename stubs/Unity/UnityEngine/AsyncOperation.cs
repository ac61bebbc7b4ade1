// Stand-in for UnityEngine.AsyncOperation: isDone and completed of work that finishes on a later frame.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Tracks completion only: unlike Unity's AsyncOperation, there is no progress, priority or
    /// allowSceneActivation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_completed;
        internal bool m_done;

        public bool isDone => m_done;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_done)
                {
                    value(this);
                }
                else
                {
                    m_completed += value;
                }
            }
            remove => m_completed -= value;
        }

        internal void Complete()
        {
            if (m_done)
            {
                return;
            }
            m_done = true;
            try
            {
                m_completed?.Invoke(this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
