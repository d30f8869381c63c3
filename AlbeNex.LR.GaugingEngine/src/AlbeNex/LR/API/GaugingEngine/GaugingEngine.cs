/*
 * Runs gauging measurements on a laser radar controller in two modes and reports results through
 * the same two public events. In target-list mode a batch transaction is sent to the controller as
 * JSON, and the controller's JSON update and completion events are turned into progress and
 * complete events. In pose mode an in-process engine measures a single-pose plan, and its
 * notifications are turned into those events instead. The two setup methods switch between modes:
 * they dispose an idle previous engine, throw if it is still running, and attach or detach the
 * JSON handlers. Static helpers convert target lists and measurement settings to and from JSON. An
 * async wrapper sends a batch and reports parsed results through IProgress rather than events.
 */
using AlbeNex.LR.API.GaugingEngine;
using AlbeNex.LR.Common;
using AlbeNex.LR.GaugingEngine;
using static AlbeNex.LR.GaugingEngine.JsonHelper;
using AlbeNex.LR.GaugingEngine.Licensing;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AlbeNex.LR.API.GaugingEngine
{
    ///<summary>
    /// Use this class to measure parts with the LR.
    ///</summary>
    public class GaugingEngine : IDisposable
    {
        #region Fields
        /// <summary>
        /// Wrapped controller. Dispose sets it to null only when its inner controller has the
        /// internal interface; after that the Controller property throws.
        /// </summary>
        private LRController _controller;
        /// <summary>
        /// Engine used only in pose mode. MeasurePose creates it, and a later setup call or Dispose
        /// unhooks and disposes it.
        /// </summary>
        private AlbeNex.LR.GaugingEngine.GaugingEngine _ge;
        /// <summary>
        /// Plan results for the current pose. The notification handler reads its first pose result
        /// to decide which target results to report.
        /// </summary>
        private MeasurementPlanResult _mpResult;
        /// <summary>
        /// Records whether the JSON handlers are attached, so setup attaches or detaches them once
        /// and events are never raised twice per controller update.
        /// </summary>
        private bool _subscribedToJsonEvents = false;
        /// <summary>
        /// Count of completed (non-partial) target results in the current batch; it is the
        /// numerator of the progress percentage.
        /// </summary>
        private int _targetListCurrentIdx;
        /// <summary>
        /// Number of targets in the current batch; it is the denominator of the progress
        /// percentage.
        /// </summary>
        private int _targetListTotalIdx;
        /// <summary>
        /// Targets of the running batch, kept so progress messages can show a target name found by
        /// Guid. The completion handler clears it.
        /// </summary>
        private List<ITarget> _targetListCur;
        public event EventHandler<GaugingEngineProgressEventArgs> OnGaugingEngineProgress;
        public event EventHandler<GaugingEngineCompleteEventArgs> OnGaugingEngineComplete;
        #endregion

        #region Constructor

        public GaugingEngine(LRController controller)
        {
            if (controller == null)
            {
                throw ExceptionHelper.Log(new ArgumentNullException(nameof(controller)));
            }

            _controller = controller;

            // Reading Controller checks the inner controller type now. The property throws its own
            // exception when the cast fails, so a wrong controller fails at construction rather
            // than at the first measurement.
            if (Controller == null)
            {
                throw ExceptionHelper.Log(new Exception("Invalid controller type"));
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Casts on every read. It throws when _controller is null (after Dispose) or when the
        /// inner controller lacks the internal interface, so it never returns null.
        /// </summary>
        private IClrControllerMV300Internal Controller
        {
            get
            {
                IClrControllerMV300Internal controller = null;

                if (_controller != null)
                {
                    controller = _controller.IController as IClrControllerMV300Internal;
                }

                if (controller == null)
                {
                    throw ExceptionHelper.Log(new Exception("Controller type error"));
                }

                return controller;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Setup for processing the target list measurement
        /// </summary>
        private void SetupForMeasureTargetList()
        {
            // Tears down an engine left by an earlier pose measurement. A running engine makes
            // this throw instead of disposing a live job.
            if (_ge != null)
            {
                if (_ge.IsRunning)
                {
                    throw ExceptionHelper.Log(new Exception("Gauging Engine is running."));
                }

                // Unhooks before disposing so late engine notifications cannot reach this object.
                _ge.OnGENotification -= GE_OnGENotification;
                _ge.Dispose();
                _ge = null;
            }

            // Attaches the JSON handlers only once, however many batches are started.
            if (!_subscribedToJsonEvents)
            {
                Controller.OnClrJson += Controller_OnClrJson;
                Controller.OnClrUpdateJson += Controller_OnClrUpdateJson;
                _subscribedToJsonEvents = true;
            }
        }
        /// <summary>
        /// Setup for processing the pose measurement
        /// </summary>
        private void SetupForMeasurePose()
        {
            // Same teardown as target-list setup. A running engine blocks switching modes.
            if (_ge != null)
            {
                if (_ge.IsRunning)
                {
                    throw ExceptionHelper.Log(new Exception("Gauging Engine is running."));
                }

                _ge.OnGENotification -= GE_OnGENotification;
                _ge.Dispose();
                _ge = null;
            }

            // Detaches the batch handlers so controller JSON traffic is not reported as gauging
            // progress while the engine drives the pose.
            if (_subscribedToJsonEvents)
            {
                Controller.OnClrJson -= Controller_OnClrJson;
                Controller.OnClrUpdateJson -= Controller_OnClrUpdateJson;
                _subscribedToJsonEvents = false;
            }
        }
        #region Licensing

        /// <summary>
        /// True only for the combined scan-and-feature status; any other status, including partial
        /// licensing, gives false.
        /// </summary>
        public bool CheckLicense()
        {
            GELicenseChecker glc = new GELicenseChecker(_controller);
            return glc.Check() == GELicenseCheckStatus.GEScanAndFeatureLicensed;
        }
        public bool CheckLicense(out string message)
        {
            GELicenseChecker glc = new GELicenseChecker(_controller);
            GELicenseCheckStatus res = glc.Check();
            // The message is taken from the status whatever the result, so callers get text on
            // success too.
            message = res.ErrorMessage();
            return res == GELicenseCheckStatus.GEScanAndFeatureLicensed;
        }
        #endregion
        #endregion

        #region Static Target optimizers
        /// <summary>
        /// Optimizes the target list travelling path.
        /// </summary>
        /// <param name="targetList">Collction of Target to be optimized for travelling path.</param>
        /// <param name="startingLocation">Sort the target list relative to this position. Specify X=Y=Z=NaN for sorting relative to current LR position</param>
        /// <returns>IEnumerable list of targets sorted in the most optimal sequence</returns>
        public IEnumerable<GETarget> OptimizeTargetList(IEnumerable<GETarget> targetList, Point3D startingLocation = default)
        {
            // Missing hardware capability throws here, whereas MeasureTargetList returns an error
            // code for the same case.
            if (!_controller.HardwareInfo.IsCapabilitySupported(HardwareCapabilities.GaugingEngine))
            {
                throw ExceptionHelper.Log(new NotSupportedException("Gauging Engine Capability is not supported on this laser radar"));
            }

            GELicenseChecker glc = new GELicenseChecker(_controller);
            GELicenseCheckStatus licenseStatus = glc.Check();

            // Needs the full scan-and-feature license, a stricter check than the CheckForGEFeature
            // call used by the measure methods.
            if (licenseStatus != GELicenseCheckStatus.GEScanAndFeatureLicensed)
            {
                throw ExceptionHelper.Log(new Exception("No license present for Gauging Engine. Contact Bellerio Licensing. Error was: " + licenseStatus.ErrorMessage()));
            }

            return targetList.Optimize(startingLocation);
        }
#endregion

        #region Target Collection to Json
        /// <summary>
        /// Serialize a collection of targets to json string
        /// </summary>
        /// <param name="targetList">collection of targets to serialize</param>
        /// <returns>serialized json string</returns>
        public static string TargetListToJson(IEnumerable<GETarget> targetList)
        {
            return targetList.ToJson();
        }

        /// <summary>
        /// Serialize a collection of targets and measurement settings to json string
        /// </summary>
        /// <param name="targetList">collection of targets to serialize</param>
        /// <param name="measurementParameters">collection of other measurement settings (like 'SetMCMbyAOC')</param>
        /// <returns>serialized json string</returns>
        public static string TargetListToJson(IEnumerable<GETarget> targetList, Dictionary<string, object> measurementParameters)
        {
            try
            {
                // Targets are converted to ITarget and then cast to IMeasurementTarget. A cast
                // failure lands in the catch and is rethrown wrapped.
                BatchMeasureTargetsTxn btxn = new BatchMeasureTargetsTxn(targetList.ToITarget().Cast<IMeasurementTarget>());

                if (measurementParameters != null)
                {
                    // The public key "SetMCMbyAOC" maps to the SetMCMbyIMU property. Unknown keys
                    // are ignored here, unlike ParseMeasurementParameters, which throws on them.
                    if (measurementParameters.ContainsKey("SetMCMbyAOC"))
                    {
                        // Convert.ToBoolean accepts bool, "True"/"False" strings and numbers
                        // (non-zero gives true). An unconvertible value throws and is wrapped by
                        // the catch.
                        btxn.SetMCMbyIMU = Convert.ToBoolean(measurementParameters["SetMCMbyAOC"]);
                    }

                    if (measurementParameters.ContainsKey("RequestPartialProgress"))
                    {
                        btxn.RequestPartialProgress = Convert.ToBoolean(measurementParameters["RequestPartialProgress"]);
                    }
                }

                return btxn.ToJson();
            }
            catch (Exception e)
            {
                throw ExceptionHelper.Log(new Exception("Unable to convert collection of targets and measurement settings to json string. See inner exception for more details", e));
            }
        }

        /// <summary>
        /// Deserialize a string containing a collection of targets and measurement settings
        /// </summary>
        /// <param name="json">serialized targetlist json string</param>
        /// <param name="measurementParameters">collection of other measurement settings (like 'SetMCMbyAOC')</param>
        /// <returns></returns>
        public static IEnumerable<GETarget> TargetListFromJson(string json, out Dictionary<string, object> measurementParameters)
        {
            // measurementParameters stays null unless the JSON holds a batch transaction, the only
            // shape that carries settings.
            measurementParameters = null;

            IEnumerable<GETarget> geTargets = null;

            try
            {
                // The serializer returns whatever transaction type the JSON describes. Three
                // shapes are accepted below; any other shape throws.
                object txn = TxnSerializer.FromJson(json);

                if (txn is BatchMeasureTargetsTxn)
                {
                    BatchMeasureTargetsTxn bmt = (BatchMeasureTargetsTxn)txn;

                    // Holds the same two keys as GetAvailableMeasurementParams, so the dictionary
                    // can be passed straight back to TargetListToJson or MeasureTargetList.
                    measurementParameters = new Dictionary<string, object>() { { "SetMCMbyAOC", bmt.SetMCMbyIMU }, { "RequestPartialProgress", bmt.RequestPartialProgress } };

                    geTargets = bmt.Targets.Cast<ITarget>().ToGETarget();
                }
                else if (txn is List<object>)
                {
                    geTargets = ((List<object>)txn).Cast<ITarget>().ToGETarget();
                }
                else if (txn is MeasurementPlan)
                {
                    MeasurementPlan mp = (MeasurementPlan)txn;
                    // Only the first pose's measurement targets are read; other poses are ignored.
                    // A plan with no poses or no targets yields an empty sequence, not null.
                    if (mp.Poses.Count > 0 && mp.Poses[0].MeasurementTargets.Count > 0)
                    {
                        geTargets = mp.Poses[0].MeasurementTargets.Cast<ITarget>().ToGETarget();
                    }
                    else
                    {
                        geTargets = Array.Empty<GETarget>();
                    }
                }
                else
                {
                    // Thrown inside the try, so it reaches the caller wrapped like every other
                    // conversion failure.
                    throw new Exception("json converted to non-TargetList type " + txn.GetType().Name);
                }
            }
            catch (Exception e)
            {
                throw ExceptionHelper.Log(new Exception("Unable to convert string to collection of Json targets. See inner exception for more details", e));
            }

            return geTargets;
        }

        /// <summary>
        /// Get a list of other measurement settings (like 'SetMCMbyAOC')
        /// </summary>
        /// <returns>List of supported measurement setting and their default values</returns>
        public static Dictionary<string, object> GetAvailableMeasurementParams()
        {
            // A new dictionary on each call, so callers may edit it freely. Its keys are the only
            // ones ParseMeasurementParameters accepts.
            return new Dictionary<string, object>() { { "SetMCMbyAOC", false }, { "RequestPartialProgress", false } };
        }

        /// <summary>
        /// Both outputs default to false. A null dictionary or a null value keeps the default, and
        /// an unknown key or a non-boolean value throws.
        /// </summary>
        private void ParseMeasurementParameters(Dictionary<string, object> measurementParams, out bool setMCMbyIMU, out bool requestPartialProgress)
        {
            setMCMbyIMU = false;
            requestPartialProgress = false;

            if (measurementParams != null)
            {
                foreach (KeyValuePair<string, object> param in measurementParams)
                {
                    switch(param.Key)
                    {
                        case "SetMCMbyAOC":
                            if (param.Value != null)
                            {
                                try { setMCMbyIMU = Convert.ToBoolean(param.Value); }
                                catch (Exception e) { throw ExceptionHelper.Log(new Exception("Measurement parameter 'SetMCMbyAOC' must have a boolean value", e)); }
                            }
                            break;

                        case "RequestPartialProgress":
                            if (param.Value != null)
                            {
                                try { requestPartialProgress = Convert.ToBoolean(param.Value); }
                                catch (Exception e) { throw ExceptionHelper.Log(new Exception("Measurement parameter 'RequestPartialProgress' must have a boolean value", e)); }
                            }
                            break;

                        default:
                            throw ExceptionHelper.Log(new Exception($"Unknown Measurement parameter '{param.Key}'"));
                    }
                }
            }
            // The registry flag can force IMU-based MCM on but never off. For example, a parameter
            // of false with the flag true gives true.
            setMCMbyIMU |= LRRegistry.GetRegValueBool("GEAlwaysSetMCMByIMU", false);
        }

        /// <summary>
        /// Batch measure a collection of targets.
        /// </summary>
        /// <param name="targets">A collection of GETarget to batch measure</param>
        /// <returns>LRError</returns>
        public int MeasureTargetList(IEnumerable<GETarget> targets, Dictionary<string, object> measurementParams = null)
        {
            // Unsupported hardware returns an error code, while a missing license below throws.
            if (!_controller.HardwareInfo.IsCapabilitySupported(HardwareCapabilities.GaugingEngine))
            {
                return (int)LRError.FeatureNotLicensed;
            }

            GELicenseChecker glc = new GELicenseChecker(_controller);
            if (!glc.CheckForGEFeature())
            {
                throw ExceptionHelper.Log(new Exception("No license present for Gauging Engine. Contact Bellerio Licensing."));
            }

            bool setMCMbyIMU = false;
            bool requestPartialProgress = false;
            // Parameters are parsed before setup, so a bad parameter throws before any event
            // handlers are changed.
            ParseMeasurementParameters(measurementParams, out setMCMbyIMU, out requestPartialProgress);

            // Throws if a pose measurement is still running, and otherwise hooks the JSON
            // handlers.
            SetupForMeasureTargetList();

            // The counters reset per batch. targets is enumerated three times (Count, ToList, the
            // transaction), so a lazy sequence must yield the same items each time.
            _targetListCurrentIdx = 0;
            _targetListTotalIdx = targets.Count();
            _targetListCur = targets.ToITarget().ToList();

            BatchMeasureTargetsTxn btxn = new BatchMeasureTargetsTxn(targets.ToITarget().Cast<IMeasurementTarget>()) { SetMCMbyIMU = setMCMbyIMU, RequestPartialProgress = requestPartialProgress };

            // Returns SendJson's result at once. Progress and completion arrive later through
            // Controller_OnClrUpdateJson and Controller_OnClrJson.
            return Controller.SendJson(TxnSerializer.ToJson(btxn), null);
        }

        /// <summary>
        /// Finds a result's target name by Guid in the running batch, with a linear search that
        /// takes the first match. It returns "&lt;Unknown&gt;" for a null result, after completion,
        /// or when no target matches.
        /// </summary>
        string TryFindTargetName(TargetResult tr)
        {
            if (tr == null || _targetListCur == null)
            {
                return "<Unknown>";
            }

            ITarget t = _targetListCur?.Where((t1) => t1.Guid == tr.Target.Guid).FirstOrDefault();
            if (t == null)
            {
                return "<Unknown>";
            }

            return t.Name;
        }

        /// <summary>
        /// Turns each controller update into one progress event. Failed updates, and updates that
        /// fail to parse, still raise an event, marked unsuccessful.
        /// </summary>
        private void Controller_OnClrUpdateJson(object sender, ClrEventArgsTxn<ITxnClrJson> e)
        {
            GaugingEngineProgressEventArgs goe;

            try
            {
                if (!e.Success)
                {
                    goe = new GaugingEngineProgressEventArgs(null, e.TransID, false, e.Error.ErrorCode.ToAPI());
                }
                else
                {
                    BatchMeasureTargetResultsTxn r = TxnSerializer.FromJson<BatchMeasureTargetResultsTxn>(e.Txn.Json);

                    int results = r.TargetResults.Count();
                    // Only non-partial results advance the counter, so partial updates for the
                    // same target do not inflate the percentage.
                    _targetListCurrentIdx += r.TargetResults.Count(tr => tr.IsPartialResult == false);
                    // Integer division truncates. For example, 7 finished of 9 targets gives 700 /
                    // 9 = 77 percent.
                    int percComplete = _targetListCurrentIdx * 100 / _targetListTotalIdx;

                    // A single result is named through the batch list; several results are
                    // reported only by count.
                    string msg = results == 1 ?
                        $"Measured target '{TryFindTargetName(r.TargetResults.FirstOrDefault())}'" :
                        $"Measured {results} targets.";

                    goe = new GaugingEngineProgressEventArgs(new GaugingEngineTargetResults(r.TargetResults.ToGETargetResult(), msg, percComplete), e.TransID, true, LRError.None);
                }
            }
            catch (Exception ex)
            {
                // Any parsing or conversion error becomes a failed event carrying the exception
                // message instead of escaping into the controller's event dispatch.
                goe = new GaugingEngineProgressEventArgs(null, e.TransID, false, LRError.Unknown, ex.Message);
                ExceptionHelper.Dismiss(ex);
            }

            // Subscriber exceptions are dismissed, so a faulty handler cannot break the
            // controller's event delivery.
            try
            {
                if (OnGaugingEngineProgress != null)
                {
                    OnGaugingEngineProgress.Invoke(this, goe);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Error firing OnGaugingEngineData event");
            }
        }

        private void Controller_OnClrJson(object sender, ClrEventArgsTxn<ITxnClrJson> e)
        {
            // Cleared before anything else, so later name lookups return "<Unknown>" even if
            // building the event fails.
            _targetListCur = null;

            GaugingEngineCompleteEventArgs goe;

            try
            {
                if (!e.Success)
                {
                    goe = new GaugingEngineCompleteEventArgs(e.TransID, false, e.Error.ErrorCode.ToAPI());
                }
                else
                {
                    goe = new GaugingEngineCompleteEventArgs(e.TransID, true, LRError.None);
                }
            }
            catch (Exception ex)
            {
                goe = new GaugingEngineCompleteEventArgs(e.TransID, false, LRError.Unknown, ex.Message);
                ExceptionHelper.Dismiss(ex);
            }

            try
            {
                if (OnGaugingEngineComplete != null)
                {
                    OnGaugingEngineComplete.Invoke(this, goe);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Error firing OnGaugingEngineComplete event");
            }
        }
        #endregion

        #region Pose measure
        /// <summary>
        /// Measure the pose specified and alignment targets specified in it.
        /// </summary>
        /// <param name="pose">The GEPose to be measured</param>
        /// <returns>LRError</returns>
        public int MeasurePose(GEPose pose)
        {
            // Same gate as MeasureTargetList: an error code for missing hardware, an exception for
            // a missing license.
            if (!_controller.HardwareInfo.IsCapabilitySupported(HardwareCapabilities.GaugingEngine))
            {
                return (int)LRError.FeatureNotLicensed;
            }

            GELicenseChecker glc = new GELicenseChecker(_controller);
            if (!glc.CheckForGEFeature())
            {
                throw ExceptionHelper.Log(new Exception("No license present for Gauging Engine. Contact Bellerio Licensing."));
            }

            // Detaches the batch JSON handlers and disposes any idle previous engine; it throws if
            // one is running.
            SetupForMeasurePose();

            try
            {
                // Each pose measurement gets a new engine and context bound to this controller.
                _ge = new AlbeNex.LR.GaugingEngine.GaugingEngine(new GaugingEngineContext());
                _ge.Context.Controller = _controller;
                // Subscribed before Run so no early notification is missed.
                _ge.OnGENotification += GE_OnGENotification;

                Pose p = GEPose.ToInternal(pose);
                // The pose is wrapped in a one-pose plan, which is why the notification handler
                // only ever reads the first pose result.
                MeasurementPlan mp = new MeasurementPlan("GEAPI_MP", new[] { p });

                // The plan result is kept in a field because GE_OnGENotification reads it to
                // choose which target results to report.
                _mpResult = new MeasurementPlanResult(mp);
                _ge.Context.EnqueueJobTasks(_mpResult.PoseResults);

                _ge.Run();
            }
            catch (Exception e)
            {
                throw ExceptionHelper.Log(new Exception("Unable to start gauging engine with specified pose.", e));
            }

            // Returns 1 whenever the engine starts. A failure to start throws, and measurement
            // errors arrive later through OnGaugingEngineComplete.
            return 1;
        }

        /// <summary>
        /// Maps engine notifications onto the public events. Reasons not listed here raise nothing.
        /// </summary>
        private void GE_OnGENotification(object sender, GENotificationEventArgs e)
        {
            switch (e.Reason)
            {
                case GENotificationEventArgs.NotificationReason.TaskStarted:
                    NotifyProgressUpdate(e.Message, e.PercentComplete);
                    break;

                case GENotificationEventArgs.NotificationReason.TaskProgress:
                case GENotificationEventArgs.NotificationReason.TaskMilestone:
                    // An alignment result raises two events in order: first all alignment target
                    // results of the pose, then the alignment itself.
                    if (e.AffectedObject is AlignmentResult)
                    {
                        NotifyPoseMeasurement((_mpResult.PoseResults.First().AlignmentTargetResults).Cast<TargetResult>(), e.PercentComplete);
                        NotifyPoseAlignment((AlignmentResult)e.AffectedObject, "Alignment Calculated", e.PercentComplete);
                    }
                    else if (e.AffectedObject is TargetResult)
                    {
                        // Only results for the pose's measurement targets are reported one by one.
                        // Alignment target results are reported together when the alignment is
                        // computed.
                        if (_mpResult.PoseResults.First().MeasurementTargetResults.Contains((TargetResult)e.AffectedObject))
                        {
                            NotifyPoseMeasurement(new[] { (TargetResult)e.AffectedObject }, e.PercentComplete);
                        }
                    }
                    else
                    {
                        NotifyProgressUpdate(e.Message, e.PercentComplete);
                    }
                    break;

                // Each terminal reason sends a final 100 percent progress event and then a
                // complete event with the matching error.
                case GENotificationEventArgs.NotificationReason.JobFinished:
                    NotifyProgressUpdate("Measurement Job Finished", 100);
                    NotifyPoseFinished(LRError.None, "Measurement Job Finished");
                    break;

                case GENotificationEventArgs.NotificationReason.UserCancelled:
                    NotifyProgressUpdate("Measurement Job Finished - User cancelled", 100);
                    NotifyPoseFinished(LRError.Stopped, "User cancelled");
                    break;

                case GENotificationEventArgs.NotificationReason.FatalError:
                    NotifyProgressUpdate("Measurement Job Finished - Fatal Error", 100);
                    NotifyPoseFinished(LRError.Unknown, "Fatal error");
                    break;
            }
        }

        #region GE Event notifications
        private void NotifyProgressUpdate(string message, int percentComplete)
        {
            GaugingEngineProgressEventArgs goe;
            try
            {
                // Pose-mode events have no controller transaction, so the transaction ID is always
                // 1.
                goe = new GaugingEngineProgressEventArgs(new GaugingEngineProgressData(message, percentComplete), 1, true, LRError.None);
            }
            catch (Exception ex)
            {
                goe = new GaugingEngineProgressEventArgs(null, 1, false, LRError.Unknown, ex.Message);
                ExceptionHelper.Dismiss(ex);
            }

            try
            {
                if (OnGaugingEngineProgress != null)
                {
                    OnGaugingEngineProgress.Invoke(this, goe);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Error firing OnGaugingEngineProgress event with Progress argument");
            }
        }
        private void NotifyPoseMeasurement(IEnumerable<TargetResult> tr, int percentComplete)
        {
            GaugingEngineProgressEventArgs goe;
            try
            {
                int results = tr.Count();
                // The single-result message uses the result's own Name, not the batch lookup used
                // in target-list mode.
                string msg = results == 1 ?
                    "Measured target '" + tr.First().Name + "'" :
                    $"Measured {results} targets.";
                goe = new GaugingEngineProgressEventArgs(new GaugingEngineTargetResults(tr.ToGETargetResult(), msg, percentComplete), 1, true, LRError.None);
            }
            catch (Exception ex)
            {
                goe = new GaugingEngineProgressEventArgs(null, 1, false, LRError.Unknown, ex.Message);
                ExceptionHelper.Dismiss(ex);
            }

            try
            {
                if (OnGaugingEngineProgress != null)
                {
                    OnGaugingEngineProgress.Invoke(this, goe);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Error firing OnGaugingEngineProgress event with TargetResults argument");
            }
        }
        private void NotifyPoseAlignment(AlignmentResult ar, string message, int percentComplete)
        {
            // Building and raising share one try, so a failure while building the alignment event
            // only dismisses the exception and raises nothing, unlike the other notifiers.
            try
            {
                // Only an explicit true counts as success; false or null reports Unknown with the
                // alignment's error message.
                LRError err = ar.Success == true ? LRError.None : LRError.Unknown;
                var goa = new GaugingEngineAlignmentResult(new GEAlignmentResult(ar), message, percentComplete);
                var goe = new GaugingEngineProgressEventArgs(goa, 1, ar.Success == true, err, ar.ErrorMessage);
                if (OnGaugingEngineProgress != null)
                {
                    OnGaugingEngineProgress.Invoke(this, goe);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Error firing OnGaugingEngineProgress event with AlignmentResult argument");
            }
        }
        private void NotifyPoseFinished(LRError err, string message)
        {
            GaugingEngineCompleteEventArgs goe;

            try
            {
                // Success is decided only by err; the message is passed through in both cases.
                if (err == LRError.None)
                {
                    goe = new GaugingEngineCompleteEventArgs(1, true, LRError.None, message);
                }
                else
                {
                    goe = new GaugingEngineCompleteEventArgs(1, false, err, message);
                }
            }
            catch (Exception ex)
            {
                goe = new GaugingEngineCompleteEventArgs(1, false, LRError.Unknown, ex.Message);
                ExceptionHelper.Dismiss(ex);
            }

            try
            {
                if (OnGaugingEngineComplete != null)
                {
                    OnGaugingEngineComplete.Invoke(this, goe);
                }
            }
            catch (Exception ex) { ExceptionHelper.Dismiss(ex, "Error firing OnGaugingEngineComplete event"); }
        }
        #endregion
        #endregion

        public void Dispose()
        {
            if (_ge != null)
            {
                _ge.OnGENotification -= GE_OnGENotification;
                _ge.Dispose();
                _ge = null;
            }

            // Both handlers are detached whatever _subscribedToJsonEvents says. Removing a handler
            // that was never attached does nothing in .NET.
            if (_controller != null)
            {
                IClrControllerMV300Internal controller = _controller.IController as IClrControllerMV300Internal;
                if (controller != null)
                {
                    controller.OnClrJson -= Controller_OnClrJson;
                    controller.OnClrUpdateJson -= Controller_OnClrUpdateJson;
                    _controller = null;
                }
            }            
        }

        #region Async/await wrappers
        /// <summary>
        /// Needs no setup and no events: parameters are parsed, the batch is sent and awaited, and
        /// each controller update is parsed and forwarded to progress.
        /// </summary>
        public async System.Threading.Tasks.Task MeasureTargetListAsync(IEnumerable<GETarget> targets, IProgress<IEnumerable<GETargetResult>> progress, TimeSpan? timeout = null, Dictionary<string, object> measurementParams = null)
        {
            // Throws instead of returning a code, since this method returns no value.
            if (!_controller.HardwareInfo.IsCapabilitySupported(HardwareCapabilities.GaugingEngine))
            {
                throw ExceptionHelper.Log(new LRFeatureNotLicensedException("Gauging Engine is not supported by this LR's firmware. Install firmware with major version 9 or higher"));
            }

            try
            {
                bool setMCMbyIMU = false;
                bool requestPartialProgress = false;
                ParseMeasurementParameters(measurementParams, out setMCMbyIMU, out requestPartialProgress);

                BatchMeasureTargetsTxn btxn = new BatchMeasureTargetsTxn(targets.ToITarget().Cast<IMeasurementTarget>()) { SetMCMbyIMU = setMCMbyIMU, RequestPartialProgress = requestPartialProgress };

                // Each update string goes to ReportProgress. Progress<T> posts its callback to the
                // synchronization context captured when it is created, here inside this call.
                await Controller.AsyncCallWrapper.SendJsonAsync(TxnSerializer.ToJson(btxn), new Progress<string>((s) =>
                {
                    this.ReportProgress(s, progress);
                    }), timeout);
            }
            catch(Exception e)
            {
                // Every failure, including a parameter error from ParseMeasurementParameters, is
                // rethrown as an API exception.
                throw ExceptionHelper.Log(LRErrorSupport.ToAPIException(e));
            }
        }

        /// <summary>
        /// A null progress skips parsing entirely. A parse failure is logged and that update is
        /// dropped without ending the measurement.
        /// </summary>
        void ReportProgress(string json, IProgress<IEnumerable<GETargetResult>> progress)
        {
            if (progress == null) return;

            try
            {
                BatchMeasureTargetResultsTxn r = TxnSerializer.FromJson<BatchMeasureTargetResultsTxn>(json);
                progress.Report(r.TargetResults.ToGETargetResult());
            }
            catch(Exception e)
            {
                ExceptionHelper.Log(e);
            }
        }
#endregion
    }
}
