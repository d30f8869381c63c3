/*
 * Runs queued tasks one at a time on an EngineThread worker. Any thread may enqueue, and the
 * queue's non-empty handle is registered as a wait event, so the worker calls OnCommand whenever
 * tasks are waiting. A task stays at the head of the queue while it runs. It is removed
 * afterwards, then passed to OnTaskComplete and disposed. Abort latches a manual event that makes
 * later enqueues throw, aborts the head task, disposes the rest and stops the thread. After
 * IdleTimeout passes with no signal, the idle callback runs.
 */
using System;
using System.Threading;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Defines a thread that processes queued commands
    /// </summary>
    internal class CommandProcessor : EngineThread
    {
        /// <summary>
        /// The head of this queue is the task currently running, if any.
        /// </summary>
        private ThreadSafeQueue<Task> _commandQueue = new ThreadSafeQueue<Task>();
        /// <summary>
        /// Manual-reset, so once set it stays set; nothing here resets it, so IsAborted stays true
        /// afterwards.
        /// </summary>
        private ManualResetEvent _eventCommandProcessingAborted = new ManualResetEvent(false);

        private Action OnThreadStart;
        private Action OnThreadEnd;
        private Action OnIdle;

        public TimeSpan IdleTimeout { get; set; }

        public CommandProcessor(Action<Exception> fatalErrorHandler = null,
            System.Action onThreadStart = null, System.Action onThreadEnd = null, System.Action onIdle = null) :
            base(fatalErrorHandler)
        {
            // Missing callbacks become no-ops, so ThreadFunction can call them without checks.
            OnThreadStart = (onThreadStart == null) ? () => { } : onThreadStart;
            OnThreadEnd = (onThreadEnd == null) ? () => { } : onThreadEnd;
            OnIdle = (onIdle == null) ? () => { } : onIdle;

            IdleTimeout = TimeSpan.FromSeconds(1);

            // The base constructor registers its flush, stop and list-changed events first.
            // WaitAny reports the lowest signalled index, so those take priority over commands.
            AddEvent(_commandQueue.NonEmptyWaitHandle, OnCommand);            
        }

        public void ExecuteAsynchronously(Task task)
        {
            // Enqueuing after Abort throws rather than queuing a task that would never run.
            if (IsAborted())
            {
                MError.Throw("ProcessorStopped");
            }
            _commandQueue.Enqueue(task);
        }

        public void ExecuteAsynchronously(System.Collections.Generic.IEnumerable<Task> tasks)
        {
            if (IsAborted())
            {
                MError.Throw("ProcessorStopped");
            }
            _commandQueue.MultiEnqueue(tasks);
        }

        public void Abort()
        {
            _eventCommandProcessingAborted.Set();

            Task task;
            // The head is the running task, so only it is asked to abort; the tasks behind it are
            // disposed without running.
            if (_commandQueue.Peek(out task))
            {
                task.Abort();
            }

            while (!_commandQueue.IsEmpty)
            {
                _commandQueue.Dequeue(out task);
                if (task != null)
                {
                    task.Dispose();
                }
            }
            // When reached from OnStop on the worker, the stop event is already set, so Stop
            // returns immediately instead of joining.
            Stop();
        }

        public int QueueLength
        {
            get { return _commandQueue.Count; }
        }

        /// <summary>
        /// Runs every pending task synchronously on the worker before Flush's caller is released.
        /// </summary>
        protected override void OnFlush()
        {
            while (!_commandQueue.IsEmpty)
            {
                OnCommand();
            }
        }

        public void OnCommand()
        {
            Task task;
            // Peek rather than Dequeue keeps the task counted in QueueLength while it runs.
            // Exceptions are logged and not rethrown, so one failing task does not end the thread.
            if (_commandQueue.Peek(out task))
            {
                try
                {
                    OnTaskReady(task);
                    task.Execute();
                }
                catch (Exception ex)
                {
                    GaugingLogger.Log("Exception executing task!", "Message", ex.Message, "Exception", ex, "Task", task.GetType().Name);
                }
                finally
                {
                    Task doneTask;
                    // Dequeuing in finally removes the task whether or not it threw.
                    _commandQueue.Dequeue(out doneTask);
                    try
                    {
                        OnTaskComplete(task);
                    }
                    catch (Exception ex)
                    {
                        GaugingLogger.Log("Exception notifying task complete!", "Message", ex.Message, "Exception", ex, "Task", task.GetType().Name);
                    }
                    task.Dispose();
                }
            }
        }

        /// <summary>
        /// Hook for subclasses, run before Execute; if it throws, Execute is skipped but the task
        /// is still dequeued and disposed.
        /// </summary>
        protected virtual void OnTaskReady(Task t)
        {
        }
        protected virtual void OnTaskComplete(Task t)
        {
        }

        /// <summary>
        /// On stop, pending tasks are run first, and flush exceptions are dismissed; Abort then
        /// disposes whatever is left.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                OnFlush();
            }
            catch (Exception e)
            {
                MError.Dismiss(e);
            }
            Abort();
        }

        protected override void ThreadFunction()
        {
            OnThreadStart();
            SignalThreadStarted();
            try
            {
                do
                {
                    // WaitForEvents runs the action of the signalled handle. A false result means
                    // the timeout expired with no signal.
                    if (!WaitForEvents(IdleTimeout))
                    {
                        if (OnIdle != null)
                        {
                            try
                            {
                                // Idle exceptions are dismissed so they cannot end the wait loop.
                                OnIdle();
                            }
                            catch (Exception ex)
                            {
                                MError.Dismiss(ex);
                            }
                        }
                    }
                } while (!IsStopRequested());
            }
            finally
            {
                // Runs even when an exception escapes the loop.
                OnThreadEnd();
            }
        }

        public System.Threading.WaitHandle QueueEmptyWaitHandle
        {
            get { return _commandQueue.EmptyWaitHandle; }
        }

        public WaitHandle QueueNonEmptyWaitHandle
        {
            get { return _commandQueue.NonEmptyWaitHandle; }
        }

        public bool IsAborted()
        {
            // A zero timeout polls the event without blocking.
            return _eventCommandProcessingAborted.WaitOne(0);
        }

        // To detect redundant calls
        private bool disposedValue = false;

        // This code added to correctly implement the disposable pattern.
        protected override void Dispose(bool disposing)
        {
            // Disposes this class's own event, then the base stops the worker and disposes its
            // events.
            if (!disposedValue)
            {
                if (disposing)
                {
                    _eventCommandProcessingAborted.Dispose();
                }

                disposedValue = true;
            }
            base.Dispose(disposing);
        }
    }
}
