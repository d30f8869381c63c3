/*
 * Base for a worker thread that waits on a list of wait handles and runs the action paired with
 * whichever one is signalled. The base registers flush, stop and list-changed events, and
 * subclasses add their own with AddEvent. Start creates a background thread and blocks until the
 * subclass's ThreadFunction calls SignalThreadStarted. Flush and Stop signal events from another
 * thread and block until the worker finishes the flush or the thread ends. The state lives in a
 * volatile field, and Start, Flush and Stop take a shared lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AlbeNex.LR.Common;
using System.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Abstract class that defines the basic structure of a thread that blocks waiting
    /// for signal events.
    /// </summary>
    internal abstract class EngineThread : IDisposable
    {
        /// <summary>
        /// Starting covers the time between launching the thread and its running signal; Stopping
        /// covers the time between setting the stop event and the join.
        /// </summary>
        public enum ThreadState
        {
            Inactive,
            Starting,
            Running,
            Stopping
        }

        private object _syncObject = new object();

        /// <summary>
        /// The auto-reset events clear when one waiter wakes. The stop event is manual-reset, so it
        /// stays set after WaitAny sees it, which lets IsStopRequested read it later.
        /// </summary>
        private AutoResetEvent _eventStartFlush = new AutoResetEvent(false);
        private ManualResetEvent _eventStopThread = new ManualResetEvent(false);
        private AutoResetEvent _eventThreadRunning = new AutoResetEvent(false);
        private AutoResetEvent _eventFlushFinished = new AutoResetEvent(false);
        /// <summary>
        /// Signalled on every add or remove, so a WaitAny in progress wakes and the next wait uses
        /// the rebuilt handle array.
        /// </summary>
        private AutoResetEvent _eventEventListChanged = new AutoResetEvent(false);

        /// <summary>
        /// Parallel lists: the action at index i belongs to the handle at index i.
        /// </summary>
        private List<WaitHandle> _waitableEvents = new List<WaitHandle>();
        private List<Action> _waitableActions = new List<Action>();

        private volatile ThreadState _currentState = ThreadState.Inactive;
        private Thread _thread = null;
        private Action<Exception> _threadErrorHandler = null;
        private string _name;

        public EngineThread(Action<Exception> errorHandler = null)
        {
            // Registration order sets WaitAny priority: flush is index 0, stop index 1,
            // list-changed index 2, and subclass events come after.
            AddEvent(_eventStartFlush, OnFlushWrapper);
            AddEvent(_eventStopThread, OnStopWrapper);
            AddEvent(_eventEventListChanged, () => { });
            _threadErrorHandler = errorHandler;
        }

        public void Start()
        {
            lock (_syncObject)
            {
                // Throws in any state other than Inactive, including Stopping.
                if(IsThreadActive())
                {
                    MError.Throw("Already running");
                }
                _eventEventListChanged.Reset();
                _eventStopThread.Reset();
                _eventStartFlush.Reset();
                _eventFlushFinished.Reset();
                // Stop, flush and list-changed events are reset before the thread starts, so that
                // a restarted thread does not see a signal left over from an earlier run.
                _thread = new System.Threading.Thread(ThreadFunctionWrapper);
                _thread.Name = ThreadName;
                _thread.IsBackground = true;
                _thread.Start();
                ChangeState(ThreadState.Starting);
                try
                {
                    // Start does not return until the worker signals, and only then is the state
                    // marked Running.
                    _eventThreadRunning.WaitOne();
                }
                catch (Exception e)
                {
                    ForceStop();
                    throw ExceptionHelper.Log(e);
                }
                ChangeState(ThreadState.Running);
            }
        }

        public void Flush()
        {
            lock (_syncObject)
            {
                // Don't need to flush a thread if it is not running
                if (!IsThreadActive())
                {
                    return;
                }

                // Flushing from the worker itself would wait forever on a signal only the worker
                // can give.
                if (System.Threading.Thread.CurrentThread.ManagedThreadId == _thread.ManagedThreadId)
                {
                    MError.Throw("Cannot flush self");
                }

                // The lock is held while waiting, so Start, Stop and Flush from other threads
                // queue behind this flush.
                _eventStartFlush.Set();
                _eventFlushFinished.WaitOne();
            }
        }

        public void Stop()
        {
            lock (_syncObject)
            {
                // Don't need to stop a thread if it not running
                if (!IsThreadActive() ||
                    IsStopRequested())                  // May be in the last phase of a Stop already
                {
                    return;
                }
                if (System.Threading.Thread.CurrentThread.ManagedThreadId == _thread.ManagedThreadId)
                {
                    MError.Throw("Cannot stop self");
                }
                // The state is marked Stopping before the event is set, so IsThreadActive stays
                // true until the join finishes.
                ChangeState(ThreadState.Stopping);
                _eventStopThread.Set();
            }

            // The join happens outside the lock; a second Stop call meanwhile returns early
            // because the stop event is already set.
            _thread.Join();
            ChangeState(ThreadState.Inactive);
            _thread = null;
        }


        public bool IsThreadActive()
        {
            return _currentState != ThreadState.Inactive;
        }

        public int ManagedThreadId
        {
            get
            {
                // Returns 0 when no thread exists.
                return (_thread == null) ? 0 : _thread.ManagedThreadId;
            }
        }

        /// <summary>
        /// Takes effect at the next WaitForEvents, which copies the list on each call; setting the
        /// list-changed event wakes a wait that is already in progress.
        /// </summary>
        protected void AddEvent(WaitHandle handle, Action action)
        {
            _waitableEvents.Add(handle);
            _waitableActions.Add(action);
            _eventEventListChanged.Set();
        }

        protected void RemoveEvent(WaitHandle handle)
        {
            // Removes only the first matching entry, together with its action.
            var eventIndex = _waitableEvents.FindIndex(x => x == handle);
            if (eventIndex >= 0)
            {
                _waitableEvents.RemoveAt(eventIndex);
                _waitableActions.RemoveAt(eventIndex);
                _eventEventListChanged.Set();
            }
        }

        protected bool WaitForEvents(TimeSpan timeout)
        {
            // The action runs on the calling thread, which is the worker inside ThreadFunction.
            int index = WaitHandle.WaitAny(_waitableEvents.ToArray(), timeout);
            if (WaitHandle.WaitTimeout == index)
            {
                return false;
            }
            _waitableActions[index]();
            return true;
        }

        protected bool IsStopRequested()
        {
            return _eventStopThread.WaitOne(0);
        }

        protected void SignalThreadStarted()
        {
            _eventThreadRunning.Set();
        }
        
        protected void ForceStop()
        {
            if (!IsThreadActive() || IsStopRequested())
            {
                // Thread is not running, or is in 2nd-half of a normal Stop
                return;
            }

            // Only a Running thread is stopped here; a thread still Starting is left alone.
            if (ThreadState.Running == _currentState)
            {
                try
                {
                    // Stop failures are dismissed, and the thread is marked inactive regardless.
                    Stop();
                }
                catch (Exception e)
                {
                    MError.Dismiss(e);
                }
                ChangeState(ThreadState.Inactive);
                _thread = null;
            }
        }

        protected WaitHandle ThreadStopEvent
        {
            get { return _eventStopThread; }
        }

        /// <summary>
        /// The only writer of the volatile state field.
        /// </summary>
        private void ChangeState(ThreadState newState)
        {
           _currentState = newState;
        }

        private void ThreadFunctionWrapper()
        {
            try
            {
                ThreadFunction();
            }
            catch (Exception e)
            {
                // The thread is marked inactive and a waiting Flush is released; without a
                // handler the exception is logged.
                _eventFlushFinished.Set();
                ChangeState(ThreadState.Inactive);
                if (_threadErrorHandler != null)
                {
                    _threadErrorHandler(e);
                }
                else
                {
                    MError.Dismiss(e);
                }
            }
        }

        private void OnFlushWrapper()
        {
            // The flush waiter is released only after OnFlush returns.
            OnFlush();
            // The flush waiter is released after OnFlush returns. If OnFlush throws, the thread
            // ends and ThreadFunctionWrapper releases the waiter.
            _eventFlushFinished.Set();
        }

        /// <summary>
        /// Runs OnStop on the worker when the stop event is seen; the subclass loop then ends on
        /// IsStopRequested.
        /// </summary>
        private void OnStopWrapper()
        {
            OnStop();
        }

        protected string ThreadName
        {
            get { return _name; }
            // Start reads the stored name when it creates the thread; setting it later also
            // renames a live thread, under the lock.
            set
            {
                _name = value;
                lock(_syncObject)
                {
                    if (_thread != null)
                    {
                        _thread.Name = _name;
                    }
                }
            }
        }

        /// <summary>
        /// Must call SignalThreadStarted, or Start blocks forever, and then loop on WaitForEvents
        /// until IsStopRequested.
        /// </summary>
        abstract protected void ThreadFunction();
        /// <summary>
        /// Runs on the worker when Flush signals; the waiting caller is released after it returns.
        /// </summary>
        abstract protected void OnFlush();
        abstract protected void OnStop();

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Stops a running worker before its events are disposed.
                    ForceStop();
                    _eventFlushFinished.Dispose();
                    _eventStartFlush.Dispose();
                    _eventStopThread.Dispose();
                    _eventThreadRunning.Dispose();
                    _eventEventListChanged.Dispose();
                }
                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
