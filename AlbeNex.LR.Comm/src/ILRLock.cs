namespace AlbeNex.LR.Comm
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Interface to define the operations of a transaction.
    /// all transaction within a single ILRLock will use the same transaction id.
    /// </summary>
    internal interface ILRLock : IDisposable
    {
        /// <summary>
        /// Release from the current lock
        /// </summary>
        void Release();

        /// <summary>
        /// Release from current lock and wait. This enables distributed locking.
        /// </summary>
        /// <param name="timeout">How long to wait to acquire a lock if avaliable.</param>
        bool ReleaseAndWait(TimeSpan timeout);

        /// <summary>
        /// Get all active TransIDs
        /// </summary>
        int[] ActiveTransIDs { get; }
    }
}
