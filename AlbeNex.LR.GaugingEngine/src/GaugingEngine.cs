/*
 * Runs one job's queue of tasks on a BackgroundWorker and relays their notifications to
 * subscribers of OnGENotification. Run checks the license, counts the expected milestones from the
 * context and starts the worker. The worker dequeues and executes each task, handing this engine
 * to each task as its notification sink. Tasks report through ReportProgress, which
 * BackgroundWorker delivers to the ProgressChanged handler, where milestones are counted and a
 * percentage is stamped on each event. Two ManualResetEvents hold the running and finished state,
 * so an instance runs only once, and Stop cancels and then blocks until the worker marks itself
 * finished.
 */
using AlbeNex.LR.Common;
using AlbeNex.LR.GaugingEngine.Licensing;
using System;
using System.ComponentModel;
using System.Threading;

namespace AlbeNex.LR.GaugingEngine
{
    internal class GaugingEngine : IDisposable, IGENotificationSink
    {
        /// <summary>
        /// These counts feed PercentComplete. The total is fixed in Run from the queued tasks, and
        /// the current count grows in ProgressChanged. Both are volatile because they are written
        /// and read on different threads.
        /// </summary>
        private volatile int _totalMilestones = 0;
        private volatile int _currentMilestone = 0;
        /// <summary>
        /// Serializes milestone counting and event dispatch in ProgressChanged, so each event
        /// carries a percentage that matches its own increment.
        /// </summary>
        private object _lockProgressUpdate = new object();
        private GaugingEngineContext _context = new GaugingEngineContext();
        private BackgroundWorker _worker;
        /// <summary>
        /// The signalled state of each event is the flag itself, so other threads can read it or
        /// wait on it through IsRunningHandle and IsFinishedHandle.
        /// </summary>
        private ManualResetEvent _isRunning = new ManualResetEvent(false);
        private ManualResetEvent _isFinished = new ManualResetEvent(false);
        public event EventHandler<GENotificationEventArgs> OnGENotification;
        public GaugingEngine(GaugingEngineContext context = null)
        {
            // With no context given, the engine gets an empty one whose queue stays empty until
            // EnqueueJobTasks fills it.
            _context = context != null ? context : new GaugingEngineContext();
        }

        public GaugingEngineContext Context { get { return _context; } }

        public GELicenseCheckStatus CheckLicense()
        {
            var checker = new GELicenseChecker(Context.Controller);
            return checker.Check();
        }

        public void Run()
        {
            // The log names the measurement plan of the first queued task. With an empty queue,
            // Peek throws InvalidOperationException before any state changes.
            GaugingLogger.Log("GaugingEngine.SubmitJob(Name={0}, NumberOfTasks={1})", new object[] { Context.Tasks.Peek().MeasurementPlanResult.Name, Context.Tasks.Count });

            // Enforces single use: after a run, or after a failed start, the instance can't be run
            // again.
            if (IsRunning || IsFinished)
            {
                throw new InvalidOperationException("This GE instance is running or has already finished");
            }

            try
            {
                GELicenseCheckStatus status = CheckLicense();
                if (!status.IsSuccess())
                {
                    throw new GELicenseFailureException(status);
                }

                // sift all tasks for the # of expect milestone notification events
                _worker = new BackgroundWorker();
                _worker.WorkerReportsProgress = true;
                _worker.WorkerSupportsCancellation = true;
                _worker.DoWork += _worker_DoWork;
                _worker.ProgressChanged += _worker_ProgressChanged;
                // Counted before the worker starts, while the queue still holds every task. Once
                // tasks are dequeued, NumMilestones would return less.
                _totalMilestones = Context.NumMilestones();
                _currentMilestone = 0;
                // Set before RunWorkerAsync, so a Stop called right after Run sees the engine as
                // running.
                IsRunning = true;
                _worker.RunWorkerAsync(Context);
            }
            catch (Exception e)
            {
                // A failure at any step, including a failed license check, marks the instance
                // finished. The exception is then logged and rethrown to the caller.
                IsRunning = false;
                IsFinished = true;
                throw ExceptionHelper.Log(e);
            }
        }

        /// <summary>
        /// Runs on the SynchronizationContext that was current when RunWorkerAsync was called, if
        /// there was one. Milestones are only counted while a handler is attached, because the
        /// count sits inside the null check.
        /// </summary>
        void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                if (OnGENotification != null)
                {
                    lock (_lockProgressUpdate)
                    {
                        GENotificationEventArgs args = e.UserState as GENotificationEventArgs;
                        // The count is incremented before the percentage is read. For example,
                        // with 8 milestones in total, the third milestone event carries 100 * 3 /
                        // 8 = 37.
                        if (args.Reason == GENotificationEventArgs.NotificationReason.TaskMilestone)
                        {
                            _currentMilestone++;
                        }
                        args.PercentComplete = PercentComplete;
                        OnGENotification(this, args);
                    }
                }
            }
            catch (Exception me)
            {
                // Exceptions from subscribers, or from a UserState that is not a
                // GENotificationEventArgs, are dismissed and do not propagate.
                ExceptionHelper.Dismiss(me);
            }
        }

        void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            try
            {
                var context = (GaugingEngineContext)e.Argument;

                // Lets tasks poll for cancellation through context.CancellationPending while they
                // run.
                context.SetCancellationPendingFunc(() => worker.CancellationPending);

                bool cancel = false;
                while (context.Tasks.Count > 0)
                {
                    Task t = context.Tasks.Dequeue();
                    t.NotificationHandler = this; // add reference to this GE to use to communicate back to the parent thread
                    t.Context = context;
                    // Execute the task
                    t.Execute();
                    // Cancellation is checked only between tasks, so the current task runs to its
                    // end unless it polls the context itself.
                    if (worker.CancellationPending)
                    {
                        cancel = true;
                        break;
                    }
                }

                // On a normal run, JobFinished comes from FinishJobTask. Only the cancel path
                // sends it here, right after UserCancelled.
                if (cancel)
                {
                    _worker.ReportProgress(-1, new GENotificationEventArgs(GENotificationEventArgs.NotificationReason.UserCancelled, null, null, 100));
                    _worker.ReportProgress(-1, new GENotificationEventArgs(GENotificationEventArgs.NotificationReason.JobFinished, null, null, 100));
                }
            }
            catch (Exception me)
            {
                ExceptionHelper.Dismiss(me);
                // The remaining tasks are skipped, and subscribers get FatalError with the
                // exception's message.
                _worker.ReportProgress(-1, new GENotificationEventArgs(GENotificationEventArgs.NotificationReason.FatalError, null, me.Message, 100));
            }

            // Set before the stopped notification, so handlers see IsFinished and Stop's wait
            // ends.
            IsRunning = false;
            IsFinished = true;

            try
            {
                if (OnGENotification != null)
                {
                    // Raised directly on the worker thread, not through ReportProgress like the
                    // other notifications.
                    OnGENotification(this, new GENotificationEventArgs(GENotificationEventArgs.NotificationReason.GaugingEngineStopped, null, null, 100));
                }
            } catch (Exception me)
            {
                ExceptionHelper.Dismiss(me);
            }
        }

        private int PercentComplete
        {
            get
            {
                // With no milestones expected, the job counts as complete (100) rather than
                // dividing by zero.
                if (_totalMilestones == 0)
                {
                    return 100;
                }
                else
                {
                    return 100 * _currentMilestone / _totalMilestones;
                }
            }
        }

        public void Stop()
        {
            // Does nothing if the engine is not running. Otherwise it blocks the caller until the
            // worker sets IsFinished.
            if (!IsRunning)
            {
                return;
            }
            _worker.CancelAsync();
            IsFinishedHandle.WaitOne();
        }

        public System.Threading.WaitHandle IsRunningHandle { get { return _isRunning; } }
        public bool IsRunning
        {
            get
            {
                // A zero timeout reads the event's state without blocking.
                return _isRunning.WaitOne(0);
            }
            private set
            {
                if (value)
                {
                    _isRunning.Set();
                }
                else
                {
                    _isRunning.Reset();
                }
            }
        }

        public System.Threading.WaitHandle IsFinishedHandle { get { return _isFinished; } }
        public bool IsFinished
        {
            get
            {
                return _isFinished.WaitOne(0);
            }
            private set
            {
                if (value)
                {
                    _isFinished.Set();
                }
                else
                {
                    _isFinished.Reset();
                }
            }
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Requests cancellation and waits for the worker to finish before the wait handles are
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (IsRunning)
                    {
                        Stop();
                    }
                    if (_worker != null) _worker.Dispose();
                    _worker = null;
                    if (_isRunning != null) _isRunning.Dispose();
                    _isRunning = null;
                    if (_isFinished != null) _isFinished.Dispose();
                    _isFinished = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Entry point for tasks, reached through their NotificationHandler. The -1 percentage is
        /// ignored because ProgressChanged replaces it, and any exception here is dismissed.
        /// </summary>
        public void ReportProgress(GENotificationEventArgs args)
        {
            try
            {
                _worker.ReportProgress(-1, args);
            }catch(Exception e)
            {
                ExceptionHelper.Dismiss(e);
            }
        }
        #endregion
    }
}
