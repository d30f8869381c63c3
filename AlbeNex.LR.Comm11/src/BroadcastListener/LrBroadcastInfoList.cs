/*
 * Keeps the devices heard by broadcast, keyed by IP address, and raises LrBroadcastInfoChanged
 * when one is added, updated or removed. Merge and Prune change the list under one lock and queue
 * a notification, then raise events after leaving the lock, so a handler can call back into the
 * list without deadlock. Only one thread drains the queue at a time, which keeps events in the
 * order they were queued.
 */
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace AlbeNex.LR.Comm11.BroadcastListener;

/// <summary>
/// Threadsafe wrapper for access to a list of <see cref="LrBroadcastInfo"/> objects.
/// </summary>
internal class LrBroadcastInfoList
{
    private readonly List<LrBroadcastInfoEntry> _onlineLrs = [];
    private readonly Lock _lock = new();
    private readonly Queue<Notification> _pendingNotifications = [];
    /// <summary>
    /// True while some thread is draining the queue; other callers only enqueue, and that thread
    /// delivers their notifications too.
    /// </summary>
    private bool _isDrainingNotifications;
    private readonly record struct Notification(LrBroadcastInfo Info, LrBroadcastInfoEventArgs.Action Action);


    /// <summary>
    /// An entry is stale when its last update is more than 3.5 s older than the time Prune runs.
    /// </summary>
    public static readonly TimeSpan StaleEntryTimeLimit = TimeSpan.FromSeconds(3.5);
    public event EventHandler<LrBroadcastInfoEventArgs>? LrBroadcastInfoChanged;

    public IEnumerable<LrBroadcastInfo> CurrentList()
    {
        using var _ = _lock.EnterScope();
        // Builds new LrBroadcastInfo objects into an array, so the result can be enumerated after
        // the lock is released.
        return _onlineLrs.Select(e => new LrBroadcastInfo(e.Info)).ToArray();
    }

    public void Merge(LrBroadcastInfo info)
    {
        bool notify = false;

        using (_lock.EnterScope())
        {
            try
            {
                // Entries match on IpAddress; a repeat broadcast from the same address goes to the
                // existing entry's Merge, which reports whether anything changed.
                LrBroadcastInfoEntry? e = _onlineLrs.FirstOrDefault(lr => lr.Info.IpAddress == info.IpAddress);
                if (e == null)
                {
                    _onlineLrs.Add(new LrBroadcastInfoEntry(info));
                    notify = EnqueueNotificationNoLock(info, LrBroadcastInfoEventArgs.Action.Added);
                }
                else if (e.Merge(info))
                {
                    notify = EnqueueNotificationNoLock(info, LrBroadcastInfoEventArgs.Action.Updated);
                }
            }
            catch (Exception exception)
            {
                exception.Dismiss("Exception while updating to LrBroadcastInfo list: " + exception.Message);
            }
        }

        if (notify)
        {
            DrainNotifications();
        }
    }

    public void Prune()
    {
        bool notify = false;

        using (_lock.EnterScope())
        {
            try
            {
                var now = DateTime.Now;
                // ToList takes a snapshot first, because removing from _onlineLrs while
                // enumerating it would throw.
                foreach (var lr in _onlineLrs.Where(e => now - e.MostRecentUpdate > StaleEntryTimeLimit).ToList())
                {
                    _onlineLrs.Remove(lr);
                    notify |= EnqueueNotificationNoLock(lr.Info, LrBroadcastInfoEventArgs.Action.Removed);
                }
            }
            catch (Exception exception)
            {
                exception.Dismiss("Exception while updating to LrBroadcastInfo list: " + exception.Message);
            }
        }

        if (notify)
        {
            DrainNotifications();
        }
    }

    /// <summary>
    /// Call with _lock held. Returns true only when the caller becomes the drainer and must call
    /// DrainNotifications after leaving the lock.
    /// </summary>
    private bool EnqueueNotificationNoLock(LrBroadcastInfo info, LrBroadcastInfoEventArgs.Action action)
    {
        _pendingNotifications.Enqueue(new Notification(new LrBroadcastInfo(info), action));

        if (_isDrainingNotifications)
        {
            return false;
        }

        _isDrainingNotifications = true;
        return true;
    }

    private void DrainNotifications()
    {
        while (true)
        {
            Notification notification;

            using (_lock.EnterScope())
            {
                // Clearing the flag under the same lock as the empty check means an item queued
                // later starts a new drainer instead of being left in the queue.
                if (!_pendingNotifications.TryDequeue(out notification))
                {
                    _isDrainingNotifications = false;
                    return;
                }
            }

            Notify(notification.Info, notification.Action);
        }
    }

    private void Notify(LrBroadcastInfo info, LrBroadcastInfoEventArgs.Action action)
    {
        try
        {
            LrBroadcastInfoChanged?.Invoke(this, new LrBroadcastInfoEventArgs(info, action));
        }
        catch (Exception exception)
        {
            exception.Dismiss("Exception while notifying subscribers about changes to LrBroadcastInfo: " + exception.Message);
        }
    }
}
