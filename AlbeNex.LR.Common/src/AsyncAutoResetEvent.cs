using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace AlbeNex.LR.Common
{
    /// <summary>
    /// An async-compatible auto-reset event.
    /// </summary>
    internal class AsyncAutoResetEvent
    {
        /// <summary>
        /// Whether the event is currently signaled.
        /// </summary>
        private bool isSignaled;

        /// <summary>
        /// The task completion sources of the pending waiters, completed by calling Set.
        /// </summary>
        private readonly LinkedList<TaskCompletionSource<bool>> waiters = new LinkedList<TaskCompletionSource<bool>>();

        /// <summary>
        /// Creates an async-compatible automatic-reset event with the given initial state.
        /// </summary>
        public AsyncAutoResetEvent(bool signaled)
        {
            // Constructing with true lets the first WaitAsync complete immediately.
            isSignaled = signaled;
        }

        /// <summary>
        /// Asynchronously waits for this event to be set. If the event is set, this method will auto-reset it and return immediately, even if the timeout has already expired.
        /// </summary>
        /// <param name="timeout">The timeout. This may be <c>null</c> to indicate an infinite timeout.</param>
        public Task<bool> WaitAsync(TimeSpan? timeout = null)
        {
            return WaitAsync(timeout, CancellationToken.None);
        }

        /// <summary>
        /// Clears the signal and drops pending waiters without completing them, so their waits end
        /// only by timeout or cancellation.
        /// </summary>
        public void Reset()
        {
            isSignaled = false;
            lock (waiters)
            {
                waiters.Clear();
            }
        }

        /// <summary>
        /// Asynchronously waits for this event to be set or for the wait to be cancelled. If the event is set, this method will auto-reset it and return immediately, even if the cancellation token has already been signalled.
        /// </summary>
        /// <param name="timeout">The timeout. This may be <c>null</c> to indicate an infinite timeout.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel this wait.</param>
        public async Task<bool> WaitAsync(TimeSpan? timeout, CancellationToken cancellationToken)
        {
            TaskCompletionSource<bool> tcs;

            lock (waiters)
            {
                if (isSignaled)
                {
                    isSignaled = false;
                    return true;
                }
                else if (timeout == TimeSpan.Zero)
                {
                    // A zero timeout polls the event: since the signaled case has already
                    // returned, this returns false.
                    return isSignaled;
                }

                tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                waiters.AddLast(tcs);
            };

            // A null timeout becomes -1 ms, which Task.Delay treats as an infinite wait.
            TimeSpan waitTimeSpan = timeout ?? TimeSpan.FromMilliseconds(-1);

            // Cancellation completes the delay task as canceled; WhenAny returns that task, so
            // cancellation results in false and is not rethrown.
            if (await Task.WhenAny(tcs.Task, Task.Delay(waitTimeSpan, cancellationToken)) == tcs.Task)
            {
                return true;
            }
            else
            {
                // Removes the waiter so that a later Set does not complete an abandoned wait.
                lock (waiters)
                {
                    waiters.Remove(tcs);
                    return false;
                }
            }
        }


        /// <summary>
        /// Sets the event, atomically completing a task returned by <see cref="WaitAsync(TimeSpan?, CancellationToken)"/>. If the event is already set, this method does nothing.
        /// </summary>
        public void Set()
        {
            TaskCompletionSource<bool> toRelease = null;
            lock (waiters)
            {
                // At most one waiter is released per Set, in first-come order; the signal is
                // stored only when no one is waiting.
                if (waiters.Count > 0)
                {
                    toRelease = waiters.First.Value;
                    waiters.RemoveFirst();
                }
                else if (!isSignaled)
                    isSignaled = true;
            }
            // SetResult is called outside the lock so that continuations running inline cannot run
            // while the lock is held.
            if (toRelease != null)
                toRelease.SetResult(true);
        }
    }
}
