namespace AlbeNex.LR.Comm
{
    using System;
    using System.Threading;

    /// <summary>
    /// Dispenses <see cref="ILRLockInternal"/>
    /// </summary>
    internal interface ILockHandler
    {
        /// <summary>
        /// Acquires a <see cref="ILRLockInternal"/>
        /// </summary>
        /// <param name="timeout">How long to wait for lock</param>
        /// <param name="cancelEvent"></param>
        /// <returns>True if <see cref="ILRLockInternal"/> was dispensed</returns>
        bool AcquireLock(TimeSpan timeout, WaitHandle cancelEvent);

        /// <summary>
        /// Force the dispensed lock to release
        /// </summary>
        void ReleaseLock();

        /// <summary>
        /// Dispenses a lock only once until the lock is released
        /// <seealso cref="ReleaseLock"/>
        /// </summary>
        bool IsLocked { get; }

        /// <summary>
        /// Resets the lock on current host.
        /// </summary>
        void Reset();
    }
}
