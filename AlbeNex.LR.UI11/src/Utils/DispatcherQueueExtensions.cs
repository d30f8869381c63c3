using Microsoft.UI.Dispatching;
using System;

namespace AlbeNex.LR.UI11.Utils;

internal static class DispatcherQueueExtensions
{
    /// <summary>
    /// Runs the action at once when the current thread owns the queue;
    /// otherwise enqueues it on the queue.
    /// </summary>
    internal static bool TryRunOrEnqueue(
        this DispatcherQueue dispatcherQueue,
        Action action)
    {
        ArgumentNullException.ThrowIfNull(dispatcherQueue);
        ArgumentNullException.ThrowIfNull(action);

        // On the owning thread the action completes before returning, so the result reports that
        // it ran; otherwise it only reports whether enqueueing succeeded.
        if (dispatcherQueue.HasThreadAccess)
        {
            action();
            return true;
        }

        return dispatcherQueue.TryEnqueue(() => action());
    }
}
