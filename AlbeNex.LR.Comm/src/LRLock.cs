using System;
using System.Collections.Generic;
using System.Threading;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.Comm
{
	class LRLock : ILRLock, IDisposable, ILRLockInternal
	{
		#region Members
		/// <summary>
		/// Issue object
		/// </summary>
		private object syncObject = new object();  // lock issue object

		// Lock type
		private LRLockType _lockType;
		// Lock in group?
		private bool _isInGroup;
		// Lock manager
		private LockManager _manager;
		// Is lock released?
		private bool _released;
		// Locks list of active transaction IDS.
		private List<int> _listActiveTransIDs = new List<int>();
		// Locks should be released after empty transaction list.
		private bool _releaseOnEmptyIDList = true;
		// Event signalled when the lock gets released while someone waits on it.
		private AutoResetEvent _releasedEvent;
		// Lock name for logging
		private string _lockName;
		#endregion

		public LRLock(LRLockType lockType, LockManager lockManager, string name = null)
		{
			_lockType = lockType;
			// Only AutoRelease locks free themselves when their last transaction ends. Other types
			// wait for an explicit Release or Dispose.
			_releaseOnEmptyIDList = (lockType == LRLockType.AutoRelease);
			_manager = lockManager;
			_lockName = name;
			if (_lockName != null)
			{
				LogManager.GetLogger().InfoFormat("Lock {0}: constructor lockType={1}", _lockName, lockType);
			}
		}

		public enum LRLockType
		{
			AutoRelease,
			ManualRelease,
			PreConnect // Use before sending connect packet to PC
		}

		/// <summary>
		/// What type of lock is being issued?
		/// </summary>
		public LRLockType LockType
		{
			get
			{
				return _lockType;
			}
		}

		/// <summary>
		/// Is the lock within a group?
		/// </summary>
		public bool IsInGroup
		{
			get
			{
				return _isInGroup;
			}

			set
			{
				_isInGroup = value;
				if (_lockName != null)
				{
					LogManager.GetLogger().InfoFormat("Lock {0}: IsInGroup.Set({1})", _lockName, value);
				}
			}
		}

		public void ForceRelease()
		{
			if (_lockName != null)
			{
				LogManager.GetLogger().Info("Lock " + _lockName + ": ForceRelease()");
			}
			Release(true);
		}

		public void Release()
		{
			if (_lockName != null)
			{
				LogManager.GetLogger().Info("Lock " + _lockName + ": Release()");
			}
			Release(false);
		}

		private void Release(bool force)
		{
			if (_lockName != null)
			{
				LogManager.GetLogger().InfoFormat("Lock {0}: Release({1})", _lockName, force);
			}
			lock (syncObject)
			{
				if (_released)
					return; // Already released.
				// While transactions are active, a normal release is deferred: it only marks the
				// lock to release once the list is empty. A forced release drops the list at once.
				if (force || _listActiveTransIDs.Count == 0)
				{
					_listActiveTransIDs.Clear();
					// Clearing the list before the manager call keeps a later RemoveTransactionID
					// from triggering another release.
					_manager.ReleaseLock(this);
					_released = true;
					if (_releasedEvent != null)
					{
						if (_lockName != null)
						{
							LogManager.GetLogger().InfoFormat("Lock {0}: Release({1}) - setting _releasedEvent", _lockName, force);
						}
						_releasedEvent.Set();
					}
				}
				else
				{
					// A deferred release makes even ManualRelease locks behave as auto-release
					// from now on.
					_releaseOnEmptyIDList = true;
				}
			}
		}
		
		/// <summary>
		/// Access to the list of active transaction IDs. Returns array that will not change.
		/// </summary>
        public int[] ActiveTransIDs
        {
			get
			{
				lock (syncObject)
				{
					return _listActiveTransIDs.ToArray();
				}
			}
		}

		/// <summary>
		/// Add transaction ID to the list of active transaction IDs.
		/// </summary>
		public void AddTransactionID(int id)
		{
			lock (syncObject)
			{
				_listActiveTransIDs.Add(id);
				if (_lockName != null)
				{
					LogManager.GetLogger().InfoFormat("Lock {0}: AddTransactionId({1})", _lockName, id);
				}
			}
		}
		
		/// <summary>
		/// Remove transaction ID from the list of active transaction IDs.
		/// </summary>
		public void RemoveTransactionID(int id)
		{
			lock (syncObject)
			{
				if (_lockName != null)
				{
					LogManager.GetLogger().InfoFormat("Lock {0}: RemoveTransactionID({1})", _lockName, id);
				}
				// Removing an unknown ID does nothing. The lock is released only when a real
				// removal empties the list and auto-release is on.
				if (_listActiveTransIDs.Remove(id) && _releaseOnEmptyIDList && (_listActiveTransIDs.Count == 0))
				{
					if (_lockName != null)
					{
						LogManager.GetLogger().InfoFormat("Lock {0}: RemoveTransactionID({1}) calling Release()", _lockName, id);
					}
					// This runs while syncObject is held, and the same thread can re-enter that
					// lock inside Release.
					this.Release();
				}
			}
		}

		public bool ReleaseAndWait(System.TimeSpan timeout)
		{
			if (_lockName != null)
			{
				LogManager.GetLogger().InfoFormat("Lock {0}: ReleaseAndWait()", _lockName);
			}
			this.Release();
			// If transactions are still active, this blocks until they finish or the timeout
			// passes.
			return WaitOnRelease(timeout);
		}

		public bool WaitOnRelease(System.TimeSpan timeout)
		{
			if (_released)
				return true;
			_releasedEvent = new AutoResetEvent(false);
			// _released is checked again after the event is created, so a release that happened in
			// between is not missed. Despite its name, timedOut is true on success.
			bool timedOut = _released || _releasedEvent.WaitOne(timeout);
			lock (syncObject)
			{
				_releasedEvent = null;
			}
			return timedOut;
		}

		public void Dispose()
		{
			if (_lockName != null)
			{
				LogManager.GetLogger().Info("Lock " + _lockName + ": Dispose()");
			}
			// Dispose takes the normal release path, so a lock with active transactions stays held
			// until they finish.
			Release();
		}
	}
}
