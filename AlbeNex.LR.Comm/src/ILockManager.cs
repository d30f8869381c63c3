namespace AlbeNex.LR.Comm
{
    using System;

    /// <summary>
    /// Gets an <see cref="ILRLock"/> if successful.
    /// </summary>
    internal interface ILockManager
    {
        /// <summary>
        /// Acquire lock
        /// </summary>
        /// <param name="timeout">The amount of time to wait to acquire lock.</param>
        /// <param name="lockName"><see cref="Core.LockHandle">LockHandle</see> for quering active locks on the CLR.</param>
        /// <returns><see cref="ILRLock"/> if successful or <c>null</c> if unsuccessful</returns>
        ILRLock AcquireLock(TimeSpan timeout, string lockName = null);

        /// <summary>
        /// True while a lock from this manager is still outstanding.
        /// </summary>
        bool IsLockIssued { get; }
    }

    /// <summary>
    /// Gets internal <see cref="ILRLockInternal"/> lock
    /// </summary>
    internal interface ILockManagerInternal : ILockManager
    {
        /// <summary>
        /// Acquire lock 
        /// </summary>
        /// <param name="timeout">The amount of time to wait to acquire lock.</param>
        /// <param name="lockType">Type of lock to acquire</param>
        /// <param name="lockName"><see cref="Core.LockHandle">LockHandle</see> for quering active locks on the CLR.</param>
        /// <returns><see cref="ILRLockInternal"/>if successful or <c>null</c> if unsuccessful</returns>
        ILRLock AcquireLock(TimeSpan timeout, LRLock.LRLockType lockType, string lockName = null);

        /// <summary>
        /// Acquire lock indefinitely.
        /// </summary>
        /// <param name="lockType">Type of lock to acquire</param>
        /// <param name="lockName"><see cref="Core.LockHandle">LockHandle</see> for quering active locks on the CLR.</param>
        /// <returns><see cref="ILRLockInternal"/> if successful or <c>null</c> if unsuccessful</returns>
        ILRLock AcquireLock(LRLock.LRLockType lockType, string lockName = null);

        /// <summary>
        /// Reset the lock manager. This will be used to change HostTarget call to reset lock manager.
        /// </summary>
        void Reset();

        /// <summary>
        /// Sets connected state for internal purpose
        /// </summary>
        /// <param name="connected"></param>
        void SetConnected(bool connected);

        /// <summary>
        /// The current lock if avaliable.
        /// </summary>
        ILRLockInternal CurrentLock { get; }

        /// <summary>
        /// Lets the manager release a lock it issued, not only the lock's own Release or Dispose.
        /// </summary>
        void ReleaseLock(ILRLock lockToRelease);

        /// <summary>
        /// Raised with LRLockEventArgs when a lock is granted. OnLockReleased is the matching
        /// release notification.
        /// </summary>
        event EventHandler<LRLockEventArgs> OnLockAcquired;

        /// <summary>
        /// Subscribers can use this pair of events to track which lock is current.
        /// </summary>
        event EventHandler<LRLockEventArgs> OnLockReleased;
    }
}
