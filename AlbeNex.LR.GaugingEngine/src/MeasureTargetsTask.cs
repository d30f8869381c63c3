/*
 * Measures a batch of targets for one pose by sending them to the laser radar as a single JSON
 * transaction and collecting results as they come back. PerformExecute drops targets without a
 * reference, serializes the rest, subscribes to the controller's JSON update and completion
 * events, sends, then polls every 250 ms for completion, abort or cancellation. Each update event
 * deserializes a set of results, matches each to the task's TargetResult by target Guid, copies
 * its values and reports a milestone. The completion event releases the wait. Subclasses can
 * reshape the list that is sent and post-process each result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.GaugingEngine;
using System.Threading;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Common;
using System.Diagnostics;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using Newtonsoft.Json;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Task to measure a list of IMeasurementTargets in a pose
    /// </summary>
    class MeasureTargetsTask : Task
    {
        /// <summary>
        /// _targets holds the TargetResult objects that incoming results are copied into.
        /// _measurementComplete is signalled by the completion event and waited on by
        /// PerformExecute.
        /// </summary>
        List<TargetResult> _targets = new List<TargetResult>();
        AutoResetEvent _measurementComplete = new AutoResetEvent(false);

        #region ctor

        /// <summary>
        /// A null targets argument leaves the list empty. The controller's IController is cast to
        /// the MV300 internal interface, which throws if it is another kind.
        /// </summary>
        protected MeasureTargetsTask(IEnumerable<TargetResult> targets, PoseResult poseResult, API.LRController controller, string targetType, string description = null)
            : base(poseResult.MeasurementPlanResult, poseResult, description ?? "Measure targets", null)
        {
            if (poseResult == null)
                throw ExceptionHelper.Log(new ArgumentException("poseResult cannot be null.", "poseResult"));
            
            if (controller == null)
                throw ExceptionHelper.Log(new ArgumentException("controller cannot be null.", "controller"));

            TargetType = targetType;

            if (targets != null)
                _targets.AddRange(targets);
            this.PoseResult = poseResult;
            this.Controller = (IClrControllerMV300Internal)controller.IController;
            this.MeasurementPlanResult = poseResult.MeasurementPlanResult;
        }
        #endregion

        #region Task required members/abstracts
        protected string TargetType
        {
            get;
            set;
        }

        public IClrControllerMV300Internal Controller
        {
            get;
            private set;
        }

        public virtual IEnumerable<TargetResult> Targets
        {
            get
            {
                return _targets;
            }
        }
        /// <summary>
        /// One milestone per target, matching the progress notification sent for each result
        /// received.
        /// </summary>
        public override int NumMilestones
        {
            get
            {
                return Targets.Count();
            }
        }
        #endregion


        #region helper stuff
        public Pose Pose
        {
            get { return this.PoseResult != null ? this.PoseResult.Pose : null; }
        }

        /// <summary>
        /// Subclasses can use this function to do any pre-processing on the list of targets just before they are written to JSON
        /// </summary>
        /// <param name="targets">List of TargetResults</param>
        protected virtual IEnumerable<ITarget> PreProcessTargetList(IEnumerable<TargetResult> targets)
        {
            // By default, each result's target reference is what gets sent. Subclasses may
            // substitute or filter, and an empty return ends PerformExecute without sending.
            return targets.Select<TargetResult, ITarget>(tr => tr.Target.Ref);
        }

        /// <summary>
        /// Subclasses override this to do post processing on the target result before NotifyTaskProgress() is called.
        /// </summary>
        protected virtual void PostProcessTargetResult(TargetResult tr)
        {
        }


        #endregion
        
        #region PerformExecute
        protected override void PerformExecute()
        {
            // Without a controller or a connection, every target result gets the error with
            // bubbling on, and nothing is sent.
            if (this.Controller == null)
            {
                SetTargetResultErrors(this.Targets, "LR not set", true);
                return;
            }

            if (!this.Controller.Session.Connection.Connected)
            {
                SetTargetResultErrors(this.Targets, "LR not connected", true);
                return;
            }
            var validTargets = new List<TargetResult>();
            // Targets lacking a reference are marked in error and left out of the batch, but they
            // still count in the "of N" figure that is logged.
            foreach (var target in this.Targets)
            {
                if (target.Target == null
                    || !target.Target.HasRef)
                {
                    SetTargetResultError(target, "Target not specified", true);
                    continue;
                }
                validTargets.Add(target);
            }

            var targets = PreProcessTargetList(validTargets);
            if (targets.Count() == 0)
                return;

            try
            {
                // Handlers are attached before sending so no update can arrive unobserved. The
                // finally block detaches them on every path out of the try, including the early
                // return after a failed send.
                this.Controller.OnClrUpdateJson += Controller_OnClrUpdateJson;
                this.Controller.OnClrJson += Controller_OnClrJson;

                // The cast throws if a processed target is not an IMeasurementTarget. The catch
                // below then marks the pose and every valid target in error.
                var txn = new BatchMeasureTargetsTxn(targets.Cast<IMeasurementTarget>());
                string json = JsonHelper.TxnSerializer.ToJson(txn);
                // Reset before sending so a leftover signal cannot end the wait before this batch
                // completes.
                _measurementComplete.Reset();

                ResultLog(String.Format("Sending {0} (of {1}) targets for measurement to LR '{2}'.", validTargets.Count, this.Targets.Count(), this.Controller.Session.HostName), ResultLogSeverity.Info);
                
                var sw = new Stopwatch();
                sw.Start();
                int res = this.Controller.SendJson(json, null);
                // A negative return is a controller error code, translated to text and set on
                // every valid target.
                if (res < 0)
                {
                    SetTargetResultErrors(validTargets, ErrorLookup.ErrorToString((ClrError)res), true);
                    return;
                }

                bool quit = false;
                while (!quit)
                {
                    // Index 0 is completion and index 1 is an abort request. A 250 ms timeout only
                    // checks Context.CancellationPending, so cancellation is noticed within about
                    // that interval.
                    var index = WaitHandle.WaitAny(new WaitHandle[] { _measurementComplete, this.AbortRequested }, TimeSpan.FromMilliseconds(250));
                    switch (index)
                    {
                        case 0: // measuremet has finished
                            sw.Stop();
                            ResultLog("GE Measurement completed in " + (sw.ElapsedMilliseconds / 1000.0).ToString() + " sec.", ResultLogSeverity.Info);
                            ResultLog(String.Format("{0} Target measurement complete", TargetType), ResultLogSeverity.Info);
                            quit = true;
                            break;
                        case 1: // abort was requested
                            // Abort stops the LR and leaves the loop without waiting for
                            // completion. Results already received stay assigned.
                            PerformAbort();
                            quit = true;
                            break;
                        case WaitHandle.WaitTimeout:
                            if (Context.CancellationPending)
                            {
                                PerformAbort();
                                quit = true;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                string err = string.Format("Error occurred making JSON call to LR: {0}", ex.Message);

                ResultLog(err, ResultLogSeverity.Error);

                this.PoseResult.SetError(err);
                SetTargetResultErrors(validTargets, ex.Message,true);
                ExceptionHelper.Dismiss(ex);
            }
            finally
            {
                this.Controller.OnClrUpdateJson -= Controller_OnClrUpdateJson;
                this.Controller.OnClrJson -= Controller_OnClrJson;
            }
        }

        private void PerformAbort()
        {
            ResultLog(String.Format("Abort requested. Sending Stop to LR '{0}'", this.Controller.Session.HostName), ResultLogSeverity.Info);

            this.Controller.StopAll();
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Signals completion regardless of what the event reports, so a failed final transaction
        /// still ends the wait.
        /// </summary>
        void Controller_OnClrJson(object sender, ClrEventArgsTxn<ITxnClrJson> e)
        {
            _measurementComplete.Set();
        }

        void Controller_OnClrUpdateJson(object sender, ClrEventArgsTxn<ITxnClrJson> e)
        {
            // Failed updates are skipped, so any results they would carry are not assigned.
            if (!e.Success)
                return;

            var resultTxn = JsonHelper.TxnSerializer.FromJson<BatchMeasureTargetResultsTxn>(e.Txn.Json);

            foreach (var result in resultTxn.TargetResults)
            {
                // Each result gets the batch's elapsed time as its timing.
                result.Timing = resultTxn.ElapsedTime;
                var tr = AssignResult(result);
                string name = "";
                if (tr != null)
                {
                    PostProcessTargetResult(tr);
                    name = tr.Name;
                }
                // A milestone is reported even when no matching result was found; in that case the
                // name stays empty.
                NotifyTaskProgress(new GENotificationEventArgs(GENotificationEventArgs.NotificationReason.TaskMilestone, null, "Measured target " + name, -1));
            }
        }
        #endregion

        #region Result Processing
        /// <summary>
        /// Matches by target Guid against all of Targets, including those left out as invalid, and
        /// copies the received values into the task's own result object. Returns null if nothing
        /// matched or the lookup threw.
        /// </summary>
        TargetResult AssignResult(TargetResult tr)
        {
            TargetResult res = null;
            try
            {
                res = Targets.FirstOrDefault(x => x.Target != null && x.Target.Guid == tr.Target.Guid);
                if (res == null)
                {
                    string err = string.Format("Could not find target result to assign to. (Target.Name={0})", tr.Target.Guid);
                    ResultLog(err, ResultLogSeverity.Error);
                    this.PoseResult.SetError(err);

                }
                else
                {
                    res.CopyValuesFrom(tr);
                }
            }
            catch (Exception ex)
            {
                // An exception is recorded against the target only when the match was already
                // found; otherwise it is recorded against the pose.
                if (res != null)
                {
                    string err = string.Format("Exception assigning target result values. (Target.Guid={0}) Error was: {1}.", tr.Target.Guid, ex.Message);
                    ResultLog(err, ResultLogSeverity.Error);
                    SetTargetResultError(res, ex.Message);
                    this.PoseResult.SetError(err);
                    
                }
                else
                {
                    string err = string.Format("Exception finding target result to assign to. Error was: {0}.", ex.Message);
                    ResultLog(err, ResultLogSeverity.Error);
                    this.PoseResult.SetError(err);
                }
                ExceptionHelper.Dismiss(ex);
            }
            return res;
        }
        protected void SetTargetResultErrors(IEnumerable<TargetResult> targets, string err, bool bubble = false)
        {
            foreach (var t in targets)
                SetTargetResultError(t, err, bubble);
        }
        protected void SetTargetResultError(TargetResult tr, string err, bool bubble = false)
        {
            tr.SetError(err, bubble);
        }
        protected void SetTargetResultErrors(IEnumerable<ITarget> targets, string err, bool bubble = false)
        {
            foreach (var t in targets)
                SetTargetResultError(t, err, bubble);
        }
        /// <summary>
        /// Looks up the result by the target's Guid. A target with no matching result is skipped
        /// without error.
        /// </summary>
        protected void SetTargetResultError(ITarget target, string err, bool bubble = false)
        {
            var tr = Targets.FirstOrDefault(t => t.Target.Guid == target.Guid);
            if (tr != null)
                SetTargetResultError(tr, err, bubble);
        }
        #endregion
    }
}
