using System;
using System.Collections.Generic;
using System.Threading;

namespace AlbeNex.LR.Comm11.Core
{
    /// <summary>
    /// Provides safe reading/writing to a queue combined with a WaitHandle that
    /// is set when the queue is not empty.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class ConcurrentQueueWithEvent<T>
    {
        /// <summary>
        /// User just queued one or more items into the queue.
        /// </summary>
        public WaitHandle NotEmptyWaitHandle => _eventNotEmpty;

        /// <summary>
        /// The event is set inside the lock so a waiter cannot see it cleared after an item was
        /// added.
        /// </summary>
        public void Enqueue(T t)
        {
            lock (_lock)
            {
                _queue.Enqueue(t);
                _eventNotEmpty.Set();
            }
        }

        /// <summary>
        /// Returns default for T when the queue is empty instead of throwing.
        /// </summary>
        public T Dequeue()
        {
            lock (_lock)
            {
                var count = _queue.Count;
                var result = count == 0 ? default : _queue.Dequeue();
                // Count was taken before removal, so 1 means this call emptied the queue; the
                // event stays set while items remain.
                if (count == 1)
                {
                    // Queue is now empty
                    _eventNotEmpty.Reset();
                }

                return result;
            }
        }

        /// <summary>
        /// Wait on the NotEmpty event or an exit handle.
        /// </summary>
        /// <param name="exitHandle">Handle that is signaled to stop waiting.</param>
        /// <param name="timeout">How long to wait or null of no timeout.</param>
        /// <returns>Tuple of handle index, and all items from the queue, when the NotEmptyWaitHandle is set.
        /// Index is -1 when timeout.</returns>
        public Tuple<int, T[]> WaitDequeueAll(WaitHandle exitHandle, TimeSpan? timeout)
        {
            var all =  Array.Empty<T>();
            // A fractional millisecond part is truncated, e.g. 1.9 ms waits 1 ms.
            var ms = timeout.HasValue ? (int)timeout.Value.TotalMilliseconds : Timeout.Infinite;

            // The event must stay at index 0: only that index drains the queue, an exit handle
            // returns 1 and a timeout returns WaitTimeout.
            var actualList = new List<WaitHandle> { _eventNotEmpty };
            if (exitHandle != null)
            {
                actualList.Add(exitHandle);
            }

            // If both handles are signaled, WaitAny reports the lowest index, so pending items win
            // over the exit handle.
            var index = WaitHandle.WaitAny(actualList.ToArray(), ms);
            if (index == 0)
            {
                // Another consumer may have drained the queue between the wait and the lock, so
                // the result can be an empty array even with index 0.
                lock (_lock)
                {
                    //queue not empty.
                    all = _queue.ToArray();
                    _queue.Clear();
                    _eventNotEmpty.Reset();
                }
            }

            return new Tuple<int, T[]>(index, all);
        }

        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return _queue.Count;
                }
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _queue.Clear();
                _eventNotEmpty.Reset();
            }
        }

        public bool IsEmpty()
        {
            lock (_lock)
            {
                return _queue.Count == 0;
            }
        }

        private readonly Queue<T> _queue = new();
        private readonly ManualResetEvent _eventNotEmpty = new(false);
        private readonly object _lock = new();
    }
}
