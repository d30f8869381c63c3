namespace AlbeNex.LR.Comm
{
    /// <summary>
    /// Lock as seen inside the library. Lock code uses the transaction ids it holds to tie
    /// transactions to this lock, and ILRLock exposes them as ActiveTransIDs.
    /// </summary>
    internal interface ILRLockInternal : ILRLock
    {
        /// <summary>
        /// Gets the type of this <see cref="ILRLockInternal" />
        /// </summary>
        LRLock.LRLockType LockType { get; }

        /// <summary>
        /// Is this lock part of a lock group
        /// </summary>
        bool IsInGroup { get; set; }

        /// <summary>
        /// Adds transaction ID to lock 
        /// </summary>
        /// <param name="id"><see cref="ITxn"/> Transaction Id</param>
        void AddTransactionID(int id);

        /// <summary>
        /// Counterpart of AddTransactionID. Removes an id that is no longer active from the lock's
        /// set.
        /// </summary>
        void RemoveTransactionID(int id);

        /// <summary>
        /// Force this lock to release 
        /// </summary>
        void ForceRelease();
    }
}
