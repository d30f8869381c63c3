/*
 * Queue guarded by one lock, with two ManualResetEvents that mirror whether it is empty, so other
 * threads can wait for data without polling. Every Enqueue, MultiEnqueue, Dequeue and Peek ends by
 * updating both events inside the same lock. TaskQueue is the same queue fixed to Task items.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace AlbeNex.LR.GaugingEngine
{
    internal class TaskQueue : ThreadSafeQueue<Task>
    { }

    /// <summary>
    /// Atomic wrapper around .Net Queue generic type allowing for thread-isolated access.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class ThreadSafeQueue<T>
    {
        private Queue<T> _queue = new Queue<T>();
        /// <summary>
        /// Starts reset, while _emptyEvent starts set, matching the empty queue.
        /// </summary>
        private ManualResetEvent _nonEmptyEvent = new ManualResetEvent(false);
        private ManualResetEvent _emptyEvent = new ManualResetEvent(true);
        private object _syncRoot = new object();
        public void Enqueue(T item)
        {
            lock(_syncRoot)
            {
                _queue.Enqueue(item);
                UpdateEventState();
            }
        }

        /// <summary>
        /// The whole batch goes in under one lock, so other threads never see part of it, and the
        /// events update once.
        /// </summary>
        public void MultiEnqueue(IEnumerable<T> items)
        {
            lock (_syncRoot)
            {
                foreach (var item in items)
                {
                    _queue.Enqueue(item);
                }
                UpdateEventState();
            }
        }

        public int Count
        {
            get
            {
                lock (_syncRoot)
                {
                    return _queue.Count;
                }
            }
        }

        /// <summary>
        /// On an empty queue this returns false and leaves item at default(T).
        /// </summary>
        public bool Dequeue(out T item)
        {
            bool retval = false;
            item = default(T);
            lock (_syncRoot)
            {
                if (_queue.Count > 0)
                {
                    item = _queue.Dequeue();
                    retval = true;
                }
                UpdateEventState();
                return retval;
            }
        }

        public bool Peek(out T item)
        {
            bool retval = false;
            item = default(T);
            lock(_syncRoot)
            {
                if (_queue.Count > 0)
                {
                    item = _queue.Peek();
                    retval = true;
                }
                UpdateEventState();
                return retval;
            }
        }

        public WaitHandle NonEmptyWaitHandle { get { return _nonEmptyEvent;} }
        public WaitHandle EmptyWaitHandle { get { return _emptyEvent; } }
        /// <summary>
        /// Reads the non-empty event with a zero wait, so it neither blocks nor takes the lock.
        /// </summary>
        public bool IsEmpty { get { return !WaitForData(TimeSpan.Zero); } }
        /// <summary>
        /// Blocks for up to waitTime and returns true once the queue holds an item. Another thread
        /// can take that item first, so a following Dequeue may still return false.
        /// </summary>
        public bool WaitForData(TimeSpan waitTime)
        {
            return _nonEmptyEvent.WaitOne(waitTime);
        }

        public void VisitAll(Action<T> visitor)
        {
            // The lock is held while the visitor runs. Because the lock is reentrant, a visitor
            // that enqueues or dequeues on this queue gets through it, but then changes the queue
            // mid-enumeration, which makes the foreach throw InvalidOperationException.
            lock (_syncRoot)
            {
                foreach (var item in _queue)
                {
                    visitor(item);
                }
            }
        }

        private void UpdateEventState()
        {
            // Takes the lock again while callers already hold it, which Monitor allows on the same
            // thread.
            lock (_syncRoot)
            {
                if (_queue.Count > 0)
                {
                    _emptyEvent.Reset();
                    _nonEmptyEvent.Set();
                }
                else
                {
                    _nonEmptyEvent.Reset();
                    _emptyEvent.Set();
                }
            }
        }
    }
}
