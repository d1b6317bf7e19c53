namespace Telerik.TestStudio.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents an asynchronous, exclusive lock using async API. It should can
    /// be awaited and thus allows managing a group of tasks.
    /// </summary>
    public class AsyncSemaphore
    {
        #region Fields

        private int _availableResources;

        /// <summary>
        /// Holder for callers, wanting to await access.
        /// </summary>
        private readonly Queue<TaskCompletionSource<bool>> _waitQueue = new Queue<TaskCompletionSource<bool>>();

        #endregion

        #region .Ctor

        /// <summary>
        /// .Ctor
        /// </summary>
        /// <param name="maxResources">number, specifiing how much processes can
        /// take the locker</param>
        public AsyncSemaphore(int maxResources = 1)
        {
            // Zero or negative would leave every caller waiting until a Release arrives.
            if (maxResources <= 0)
            {
                throw new ArgumentOutOfRangeException("maxResources");
            }

            _availableResources = maxResources;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the tasks that are waiting for a resource.
        /// </summary>
        public int TasksWaitingForResource
        {
            get
            {
                // Read without the lock, so the count may already be stale when returned.
                return _waitQueue.Count;
            }    
        }

        /// <summary>
        /// Async wait any time method to acquire exclusive access to the lock.
        /// </summary>
        /// <returns>
        /// A task, which needs await statement to resolve.
        /// </returns>
        public async Task WaitOne()
        {
            Task task = null;
            lock (_waitQueue)
            {
                if (_availableResources > 0)
                {
                    _availableResources--;
                }
                else
                {
                    // Waiters are queued first in, first out; each is completed by exactly one
                    // Release.
                    var wait = new TaskCompletionSource<bool>();
                    _waitQueue.Enqueue(wait);
                    task = wait.Task;
                }
            }

            if (task != null)
            {
                await task;
            }
        }

        /// <summary>
        /// Release the lock.
        /// </summary>
        public void Release()
        {
            TaskCompletionSource<bool> toRelease = null;
            lock (_waitQueue)
            {
                if (_waitQueue.Count > 0)
                {
                    toRelease = _waitQueue.Dequeue();
                }
                else
                {
                    // A slot only returns to the pool when nobody waits. Release is not capped, so
                    // releasing more often than acquiring raises the count above maxResources.
                    _availableResources++;
                }
            }

            if (toRelease != null)
            {
                // SetResult runs outside the lock so continuations of the awaiting caller, which
                // may run inline here, never execute while _waitQueue is held. The slot passes
                // straight to that caller; _availableResources stays unchanged.
                toRelease.SetResult(true);
            }
        }

        #endregion
    }
}
