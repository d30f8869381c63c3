using System;
using System.Threading;

namespace AlbeNex.LR.Comm
{
	/// <summary>
	/// Event arguments for Lock events
	/// </summary>
	class LRLockEventArgs: EventArgs
	{
		/// <summary>
		/// EventArguments constructor
		/// </summary>
		/// <param name="acquiring">True for acquiring locks, false for releasing</param>
		/// <param name="lockType">type of lock to acquire</param>
		public LRLockEventArgs(bool acquiring, LRLock.LRLockType lockType)
		{
			IsAcquiring = acquiring;
			LockType = lockType;
		}

		/// <summary>
		/// Is the lock being acquired?
		/// </summary>
		public bool IsAcquiring { get; private set; }

		/// <summary>
		/// Is the lock being released?
		/// </summary>
		public bool IsReleasing { get { return !IsAcquiring; } }

		/// <summary>
		/// The type of lock
		/// </summary>
		public LRLock.LRLockType LockType { get; private set; }
	}

	class LockManager : ILockManager, ILockManagerInternal
	{
		#region Events

		public event EventHandler<LRLockEventArgs> OnLockAcquired;
		public event EventHandler<LRLockEventArgs> OnLockReleased;

		#endregion

		#region Members

		/// <summary>
		/// Flag indicating whether or not we are connected
		/// </summary>
		private ManualResetEvent _connected = new ManualResetEvent(false);
		private ManualResetEvent _disconnected = new ManualResetEvent(true);
        /// <summary>
        /// Currently issued lock, null when no lock is issued
        /// </summary>
        private ILRLockInternal _lockCur = null;
        
        /// <summary>
        /// Queue to use for lock handling
        /// </summary>
        private ILockHandler _lockHandler = new LockQueue();
        #endregion

		public void Reset()
		{
			_lockHandler.Reset();
		}

		public void SetConnected(bool connected)
		{
			// Any change of connection state clears the queue and force-releases the held lock.
			// Queued waiters wake and fail; the queue is cleared first so that the release hands
			// the lock to none of them.
			if (_lockCur != null)
			{
				this.Reset();
				_lockCur.ForceRelease();
			}

			if (connected)
			{
				_connected.Set();
				// Both events are kept so that waiters can use _disconnected as a cancel handle.
				_disconnected.Reset();
			}
			else
			{
				_connected.Reset();
				_disconnected.Set();
			}
		}

		public ILRLock AcquireLock(TimeSpan timeout, string name = null)
		{
			return AcquireLock(timeout, LRLock.LRLockType.ManualRelease, name);
		}

		public ILRLock AcquireLock(LRLock.LRLockType lockType, string name = null)
		{
			// A zero timeout makes this a single non-blocking try.
			return AcquireLock(TimeSpan.FromSeconds(0), lockType, name);
		}

		// Attempt to acquire a lock
		// Return null if lock not acquired within the timeout or not connected
		public ILRLock AcquireLock(TimeSpan timeout, LRLock.LRLockType lockType, string name = null)
		{
			// Ordinary locks stop waiting as soon as the connection drops.
			WaitHandle cancelHandle = _disconnected;

			if (lockType == LRLock.LRLockType.PreConnect)
			{
				// No cancellation handle for pre-connect locks - don't expect to be disconnected!
				cancelHandle = null;
			}
			else
			{
				// If not connected, bail!
				if (!_connected.WaitOne(0, false))
					return null;
			}

			// Acquire!
			if (_lockHandler.AcquireLock(timeout, cancelHandle))
			{
				// _lockCur is written outside any lock. It holds the most recent grant, and only
				// that object can release through ReleaseLock.
				_lockCur = new LRLock(lockType, this, name);
				if (OnLockAcquired != null)
					OnLockAcquired(this, new LRLockEventArgs(true, lockType));
				return _lockCur;
			}
			return null;
		}

		// Attempt to release a lock
		public void ReleaseLock(ILRLock lockToRelease)
		{
			if (lockToRelease == null)
				return;
			// A stale or foreign lock object is ignored, so releasing twice does not hand the lock
			// out twice.
			if (_lockCur != null && _lockCur == lockToRelease)
			{
				LRLock.LRLockType lockType = _lockCur.LockType;
				_lockCur = null;
				_lockHandler.ReleaseLock();
				if (OnLockReleased != null)
					OnLockReleased(this, new LRLockEventArgs(false, lockType));
			}
		}

		/// <summary>
		/// Get flag indicating if any locks are currently issued
		/// </summary>
		public bool IsLockIssued
		{
			get
			{
				return _lockHandler.IsLocked;
			}
		}

		/// <summary>
		/// Get the currently issued lock
		/// </summary>
		public ILRLockInternal CurrentLock
		{
			get
			{
				return _lockCur;
			}
		}
	}
}
