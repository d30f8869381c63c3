using System;
using System.Threading;

namespace AlbeNex.LR.Comm11.Utils;

/// <summary>
/// Release and Dispose both give up the lock; IsLocked tells whether a TryLock obtained it.
/// </summary>
internal interface ILrLock : IDisposable
{
    bool IsLocked { get; }

    void Release();
}

internal interface ILockable
{
    ///
    /// construct a Lock and obtain a lock on the locked object that will
    /// block until the lock is obtained; normally used in a using()
    /// clause
    ///
    ILrLock Lock();

    ///
    /// construct a Lock and obtain a lock on the locked object. If the lock
    /// is obtained, the Lock object will report IsLocked = true, if the lock
    /// is not obtained because the object is already locked, it will report
    /// IsLock = false; normally used in a using() clause
    ///
    ILrLock TryLock();
}
