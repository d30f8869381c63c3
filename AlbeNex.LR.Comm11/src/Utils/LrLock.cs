/*
 * Provides a non-blocking single-holder lock whose handles free the semaphore at most once, plus a
 * helper that reuses a still-held outer lock instead of taking a new one.
 */
using System.Threading;
using System.Threading.Tasks;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Utils;

internal class LockableImpl
{
    private readonly SemaphoreSlim _lock = new(1, 1);

    public ILrLock Lock()
    {
        // Wait(0) never blocks, so a busy lock fails at once with TaskCanceledException.
        if (!_lock.Wait(0))
            throw new TaskCanceledException("Lock is already held by another caller.");

        return new LrLock(_lock);
    }

    public ILrLock TryLock()
    {
        // On contention the handle has no semaphore; its IsLocked is false and releasing it does
        // nothing.
        return _lock.Wait(0) ? new LrLock(_lock) : new LrLock(null);
    }

    private class LrLock : ILrLock
    {
        private readonly SemaphoreSlim? _semaphore;
        private int _released;

        internal LrLock(SemaphoreSlim? semaphore)
        {
            _semaphore = semaphore;
            LogManager.GetLogger().Debug(semaphore != null ? $"New lock issued for thread '{Thread.CurrentThread.Name}' ({Thread.CurrentThread.ManagedThreadId})" : $"Lock NOT issued for thread '{Thread.CurrentThread.Name}' ({Thread.CurrentThread.ManagedThreadId})");
        }

        public bool IsLocked => _semaphore != null && _released == 0;

        public void Release()
        {
            // Only the first Release or Dispose on a handle frees the semaphore, so repeated
            // disposal cannot raise its count above one.
            if (Interlocked.Exchange(ref _released, 1) == 1)
                return;

            if (_semaphore != null)
                LogManager.GetLogger().Debug($"Lock released for thread '{Thread.CurrentThread.Name}' ({Thread.CurrentThread.ManagedThreadId})");

            _semaphore?.Release();
        }

        public void Dispose()
        {
            Release();
        }
    }
}

internal class NestedLockHelper : ILrLock
{
    private readonly bool _isOuterLocked;

    private readonly ILrLock? _autoLock;

    public NestedLockHelper(ILockable lockable, ILrLock? outer)
    {
        if (outer is { IsLocked: true })
            _isOuterLocked = true;
        else
            _autoLock = lockable.Lock();
    }

    public bool IsLocked => _isOuterLocked || (_autoLock?.IsLocked ?? false);

    /// <summary>
    /// Only a lock this helper took itself is released; an outer lock stays with its owner.
    /// </summary>
    public void Release() => _autoLock?.Release();

    public void Dispose() => Release();
}
