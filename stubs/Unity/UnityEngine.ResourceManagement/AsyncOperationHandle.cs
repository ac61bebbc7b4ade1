// Stand-in for UnityEngine.ResourceManagement.AsyncOperations: handles of Addressables work that completes at the start of a later frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }

    internal static class DueOperations
    {
        internal static readonly List<Action> Due = new List<Action>();

        static DueOperations()
        {
            EngineLoop.Resetting += Due.Clear;
            EngineLoop.BeforeFrame += () =>
            {
                Action[] due = Due.ToArray();
                Due.Clear();
                foreach (Action finish in due)
                {
                    finish();
                }
            };
        }
    }

    // The shared state behind the handles; Addressables finishes it at a frame start.
    internal class Operation<T>
    {
        private Action<AsyncOperationHandle<T>> completed;

        public AsyncOperationStatus Status;
        public T Result;
        public bool IsDone;

        public void Subscribe(Action<AsyncOperationHandle<T>> handler)
        {
            if (IsDone)
            {
                handler(new AsyncOperationHandle<T>(this));
            }
            else
            {
                completed += handler;
            }
        }

        public void Unsubscribe(Action<AsyncOperationHandle<T>> handler) => completed -= handler;

        // The result is handed over at the start of the next frame, as Unity's loads finish on a later frame.
        public void FinishNextFrame(Func<T> load) => DueOperations.Due.Add(() => Finish(load));

        public void Finish(Func<T> load)
        {
            try
            {
                Result = load();
                Status = AsyncOperationStatus.Succeeded;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Status = AsyncOperationStatus.Failed;
            }
            IsDone = true;
            try
            {
                completed?.Invoke(new AsyncOperationHandle<T>(this));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        private readonly Operation<TObject> operation;

        internal AsyncOperationHandle(Operation<TObject> operation)
        {
            this.operation = operation;
        }

        public AsyncOperationStatus Status => operation.Status;

        public TObject Result => operation.Result;

        public bool IsDone => operation.IsDone;

        /// <summary>
        /// Only 0 or 1 here, whereas Unity's handle reports fractions as the work proceeds.
        /// </summary>
        public float PercentComplete => operation.IsDone ? 1f : 0f;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add => operation.Subscribe(value);
            remove => operation.Unsubscribe(value);
        }

        object IEnumerator.Current => null;

        bool IEnumerator.MoveNext() => !operation.IsDone;

        void IEnumerator.Reset()
        {
        }
    }
}
