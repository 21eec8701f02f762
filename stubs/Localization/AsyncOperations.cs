// Stand-in for Unity's async operation handles (UnityEngine.ResourceManagement.AsyncOperations): only what the game calls.
using System;
using System.Collections;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }

    /// <summary>
    /// An operation without a typed result. A yielded handle is stepped by the coroutine runner until it is done.
    /// </summary>
    public sealed class AsyncOperationHandle : IEnumerator
    {
        private Action<AsyncOperationHandle> completed;

        internal AsyncOperationHandle()
        {
        }

        public bool IsDone { get; private set; }

        public AsyncOperationStatus Status { get; private set; }

        /// <summary>Adding a handler to a handle that is already done calls it at once.</summary>
        public event Action<AsyncOperationHandle> Completed
        {
            add
            {
                if (IsDone) value?.Invoke(this);
                else completed += value;
            }
            remove { completed -= value; }
        }

        /// <summary>Finishes the operation once; later calls are ignored.</summary>
        internal void Complete(AsyncOperationStatus status)
        {
            if (IsDone) return;
            Status = status;
            IsDone = true;
            Action<AsyncOperationHandle> handlers = completed;
            completed = null;
            handlers?.Invoke(this);
        }

        object IEnumerator.Current => null;

        bool IEnumerator.MoveNext() => !IsDone;

        void IEnumerator.Reset()
        {
        }
    }

    /// <summary>An operation with a result of type T; it converts to the untyped handle, which shares its completion.</summary>
    public sealed class AsyncOperationHandle<T> : IEnumerator
    {
        private readonly AsyncOperationHandle untyped = new AsyncOperationHandle();
        private Action<AsyncOperationHandle<T>> completed;

        internal AsyncOperationHandle()
        {
        }

        /// <summary>A handle that is done at once.</summary>
        internal AsyncOperationHandle(T result, AsyncOperationStatus status)
        {
            Complete(result, status);
        }

        public bool IsDone => untyped.IsDone;

        public AsyncOperationStatus Status => untyped.Status;

        public T Result { get; private set; }

        /// <summary>Adding a handler to a handle that is already done calls it at once.</summary>
        public event Action<AsyncOperationHandle<T>> Completed
        {
            add
            {
                if (IsDone) value?.Invoke(this);
                else completed += value;
            }
            remove { completed -= value; }
        }

        /// <summary>Finishes the operation once with its result; later calls are ignored.</summary>
        internal void Complete(T result, AsyncOperationStatus status)
        {
            if (IsDone) return;
            Result = result;
            untyped.Complete(status);
            Action<AsyncOperationHandle<T>> handlers = completed;
            completed = null;
            handlers?.Invoke(this);
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<T> handle) => handle?.untyped;

        object IEnumerator.Current => null;

        bool IEnumerator.MoveNext() => !IsDone;

        void IEnumerator.Reset()
        {
        }
    }
}
