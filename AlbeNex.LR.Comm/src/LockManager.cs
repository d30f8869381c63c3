using System;
using System.Threading;

namespace AlbeNex.LR.Comm
{
	// Grants one lock a time using a Semaphore.  Unreliable in that it will lock the same thread repeatedly.
	class LockSemaphore : ILockHandler
	{
		// semaphore shared object
		private Semaphore _semaphore = new Semaphore(1, 1);

		// create a shared syncObject - needed to be thread safe when accessing our shared semaphore
		private object SyncObject = new object();
    
		//------------------------------------------------------------
		// Return whether or not we are locked
		// we are locked if we can't set our semaphore right away
		public bool IsLocked
		{
			get
			{
				lock (SyncObject)
				{
					// The semaphore is taken and given back at once to probe it. SyncObject
					// serialises this probe only; AcquireLock does not take SyncObject.
					if (_semaphore.WaitOne(0))
					{
						_semaphore.Release();
						return false;
					}

					return true;
				}
			}
		}

		//------------------------------------------------------------
		/// <summary>
		/// Attempt to acquire the lock
		/// </summary>
		/// <param name="timeout">acquire timeout</param>
		/// <param name="cancelEvent">wait handle that can be signalled to cancel the wait </param>
		/// <returns>true if lock acquired, false otherwise</returns>
		public bool AcquireLock(TimeSpan timeout, WaitHandle cancelEvent)
		{
			if (cancelEvent == null)
				return _semaphore.WaitOne(timeout);
			// Index 0 is the semaphore, so only a real acquisition returns true. Cancellation or
			// timeout returns false.
			return (WaitHandle.WaitAny(new WaitHandle[] { _semaphore, cancelEvent }, timeout) == 0);
		}

		/// <summary>
		/// Release the lock to another thread.
		/// </summary>
		public void ReleaseLock()
		{
			_semaphore.Release();
		}

		//------------------------------------------------------------
		// Reset our Semaphore 
		public void Reset()
		{
			// close our current semaphore
			if (_semaphore != null)
				_semaphore.Close();

			// re-instantiate our semaphore
			_semaphore = new Semaphore(1, 1);
		}       
	} // class LockSemaphore


	// Grants locks to threads in the order they were requested (FIFO queue ordering).
	class LockQueue : ILockHandler
	{
		// Reset event that is signalled upon calling Reset(), causing all enqueued locks to stop waiting and bail out
		private ManualResetEvent _reset = new ManualResetEvent(false);

		// Flag indicating whether or not lock is issued
		private bool _locked = false;

		// Queue of wait handles of the waiting locks
		private System.Collections.Generic.List<AutoResetEvent> _queue = new System.Collections.Generic.List<AutoResetEvent>();

		// Sync object
		private object syncObject = new object();


		public void Reset()
		{
			lock (syncObject)
			{
				// Set wakes every waiter, and each then removes itself and returns false. Reset
				// closes the gate so later callers wait normally. Both happen under the lock, so a
				// waiter may see the signal only briefly.
				_reset.Set();
				_queue.Clear();
				_locked = false;
				_reset.Reset();
			}
		}

		//------------------------------------------------------------
		/// <summary>
		/// Attempt to acquire the lock
		/// </summary>
		/// <param name="timeout">acquire timeout</param>
		/// <param name="cancelEvent">wait handle that can be signalled to cancel the wait </param>
		/// <returns>true if lock acquired, false otherwise</returns>
		public bool AcquireLock(TimeSpan timeout, WaitHandle cancelEvent)
		{
			using (AutoResetEvent lockEvent = new AutoResetEvent(false))
			{
				// The event is queued before the wait begins, so a ReleaseLock that arrives in
				// between still sets it and is not lost.
				Enqueue(lockEvent);
				bool acquired;
				WaitHandle[] waithandles;
				if (cancelEvent == null)
					waithandles = new WaitHandle[] { lockEvent, _reset };
				else
					waithandles = new WaitHandle[] { lockEvent, _reset, cancelEvent };

				// Index 0 is this caller's own event, so reset, cancel and timeout all count as
				// failure.
				acquired = WaitHandle.WaitAny(waithandles, timeout) == 0;
				// The result is rechecked under the lock so that removal cannot race with Dequeue
				// handing ownership to this entry.
				lock (syncObject)
				{
					if (acquired || lockEvent.WaitOne(0))
						return true;
					RemoveFromQueue(lockEvent);
					return false;
				}
			}
		}

		/// <summary>
		/// Release the lock to another thread.
		/// </summary>
		public void ReleaseLock()
		{
			lock (syncObject)
			{
				// If the queue is empty, _locked stays false. Otherwise Dequeue sets it again and
				// hands ownership straight to the head, keeping FIFO order.
				_locked = false;
                Dequeue();
			}
		}

		/// <summary>
		/// Is this lock acquired?
		/// </summary>
		public bool IsLocked
		{
			get
			{
				lock (syncObject)
				{
					return _locked;
				}
			}
		}
		/// <summary>
		/// Add new lock to the queue; release it if nobody is locking yet.
		/// </summary>
		/// <param name="entry">wait handle associated with the lock</param>
		private void Enqueue(AutoResetEvent entry)
		{
			lock (syncObject)
			{
				if (_locked)
				{
					// Will have to wait
					_queue.Add(entry);
				}
				else
				{
					// No need to wait.
					_locked = true;
					// The first caller when the lock is free gets its event set immediately and
					// never enters the queue.
					entry.Set();
				}
			}
		}

		/// <summary>
		/// Remove lock from the queue; used if the thread timed-out
		/// </summary>
		/// <param name="entry">wait handle associated with the lock</param>
		private void RemoveFromQueue(AutoResetEvent entry)
		{
			lock (syncObject)
			{
				_queue.Remove(entry);
			}
		}

		/// <summary>
		/// Dequeue the next lock and allow it to execute
		/// </summary>
		public void Dequeue()
		{
			lock (syncObject)
			{
				if (_queue.Count > 0)
				{
					AutoResetEvent next = _queue[0];
					_queue.RemoveAt(0);
          _locked = true;
					next.Set();
				}
			}
		}
	} // class LockQueue
}
