/*
 * Base for engine tasks. Execute runs a subclass's PerformExecute on the calling thread between
 * started and ended notifications, logging to the pose result, the plan result or the global
 * logger. Two manual-reset events coordinate with Abort on another thread: AbortRequested tells
 * PerformExecute to stop, and TaskFinished lets Abort wait for Execute to end. _abortLock keeps
 * _isRunning, _abortBeforeStart and both events consistent, so an abort that arrives before
 * Execute starts is not lost.
 */
using System;
using System.Threading;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Base Task Model
    /// </summary>
    abstract class Task : IDisposable
    {
        /// <summary>
        /// Get instance constructor
        /// </summary>
        /// <param name="mpResult"><see cref="MeasurementPlanResult"/></param>
        /// <param name="poseResult"><see cref="PoseResult"/></param>
        /// <param name="description">Task description</param>
        /// <param name="notificationHandler">Notification handler for progress</param>
        public Task(MeasurementPlanResult mpResult = null, PoseResult poseResult = null, string description = null, IGENotificationSink notificationHandler = null)
        {
            // Both events start unsignalled and are reset on every Execute, except that an abort
            // requested before the task started is kept.
            AbortRequested = new ManualResetEvent(false);
            TaskFinished = new ManualResetEvent(false);
            MeasurementPlanResult = mpResult;
            PoseResult = poseResult;
            Description = description;
            NotificationHandler = notificationHandler;
        }

        #region Account for engine expectations

        /// <summary>
        /// Get a number that could have used for progress reporting relative to a component task (e.g. ExecuteMeasurementPlanTask)
        /// </summary>
        public virtual int NumMilestones { get { return 0; } }

        #endregion

        /// <summary>
        /// Subclasses do the work here and are expected to check AbortRequested. Exceptions they
        /// throw are logged by Execute, not passed on.
        /// </summary>
        protected abstract void PerformExecute();
        public string Description { get; set; }
        public GaugingEngineContext Context { get; set; }
        
        private int _executingThreadId = 0;
        private readonly object _abortLock = new object();
        private bool _isRunning = false;
        /// <summary>
        /// Set by Abort when the task has neither started nor finished, and used up by the next
        /// Execute.
        /// </summary>
        private bool _abortBeforeStart = false;

        public PoseResult PoseResult { get; protected set; }
        public MeasurementPlanResult MeasurementPlanResult { get; protected set; }
        protected ManualResetEvent AbortRequested { get; private set; }
        protected ManualResetEvent TaskFinished { get; private set; }
        public IGENotificationSink NotificationHandler { get; set; }

        public void Execute()
        {
            lock (_abortLock)
            {
                // Example: if Abort is called before Execute, it sets the event and this flag. The
                // event then survives this reset, so PerformExecute sees the abort at once.
                if (!_abortBeforeStart)
                    AbortRequested.Reset();
                _abortBeforeStart = false;
                TaskFinished.Reset();
                _isRunning = true;
            }
            // Recorded so that Abort can detect being called from the executing thread.
            _executingThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            ResultLog(Description != null ? Description : GetType().Name, ResultLogSeverity.Info);
            try
            {
                NotifyStarted();
                PerformExecute();
                // NotifyEnded is skipped when PerformExecute throws; only an error log entry is
                // written.
                NotifyEnded();
            }
            catch (Exception ex)
            {
                var str = $"Exception occurred executing task {(Description != null ? Description : GetType().Name)}: {ex.Message}";
                ResultLog(str, ResultLogSeverity.Error);
            }
            lock (_abortLock)
            {
                // Clearing _isRunning and setting TaskFinished under the same lock means any Abort
                // that saw the task running is released.
                _isRunning = false;
                TaskFinished.Set();
            }
            _executingThreadId = 0;
        }
        protected void ResultLog(string msg, ResultLogSeverity severity = ResultLogSeverity.Info)
        {
            // PoseResult takes precedence. Its AppendLog replaces the Pose and LR arguments passed
            // here.
            if (PoseResult != null)
                PoseResult.AppendLog(msg, severity, Pose: PoseResult.Name, LR:PoseResult.LRName);
            else if (MeasurementPlanResult != null)
                MeasurementPlanResult.AppendLog(msg, severity);
            else
                GaugingLogger.Log("{0}", msg);
        }
        /// <summary>
        /// Signals abort and, while the task runs, blocks until it finishes; only useful if
        /// PerformExecute watches AbortRequested.
        /// </summary>
        public void Abort()
        {
            // Waiting on TaskFinished from the executing thread would never return, so that call
            // is rejected.
            if (_executingThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                throw new Exception("Cannot call Abort() from the same thread that is Executing the task");
            }
            bool running;
            lock (_abortLock)
            {
                AbortRequested.Set();
                running = _isRunning;
                // A finished task leaves TaskFinished set. A late Abort then neither waits nor
                // carries over past the next Execute's reset.
                if (!running && !TaskFinished.WaitOne(0))
                    _abortBeforeStart = true;
            }
            if (running)
                TaskFinished.WaitOne();
        }

        private void NotifyStarted()
        {
            if (NotificationHandler != null)
                NotificationHandler.ReportProgress(new GENotificationEventArgs(GENotificationEventArgs.NotificationReason.TaskStarted, this));
        }

        private void NotifyEnded()
        {
            if (NotificationHandler != null)
                NotificationHandler.ReportProgress(new GENotificationEventArgs(GENotificationEventArgs.NotificationReason.TaskEnded, this));
        }

        protected void NotifyTaskProgress(GENotificationEventArgs args)
        {
            if (NotificationHandler != null)
                NotificationHandler.ReportProgress(args);
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated Dispose calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    AbortRequested.Dispose();
                    TaskFinished.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

    }
}
