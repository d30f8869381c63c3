/*
 * Runs a two-face target measurement on a worker thread and turns the results into a new MCM
 * compensation. BeginExecute checks the input points and settings, then starts MeasureTbs. For
 * each input az/el/range point, MeasureTbs moves to the front face and then the back face and
 * measures each one; ReportProgress stores every result in a calibration drive file. When the loop
 * has finished and more than eight measurements exist, the stored points are calibrated and passed
 * to an MCM calibration action. On older firmware the result is written back as compensation
 * configuration; on newer firmware it is inserted into the device's MCM database. Cancellation
 * comes from the OnStop handler or from UserCancel errors, which clear _keepExecuting; each step
 * checks that flag, and the worker reports its outcome through EndMeasTbs.
 */
namespace AlbeNex.LR.Controller
{
    using AlbeNex.LR.Common;
    using AlbeNex.LR.Comm;
    using AlbeNex.LR.Controller.Actions;
    using AlbeNex.LR.Controller.DiscoverableTargets;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.MathLib;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    /// <summary>
    /// MCMTarget Class.
    /// </summary>
    internal class MCMTarget : ITarget
    {
        #region Events

        /// <summary>
        /// OnTargetStatus Event.
        /// </summary>
        public event EventHandler<TargetStatusEventArgs> OnTargetStatus;

        /// <summary>
        /// OnTargetProgress Event.
        /// </summary>
        public event EventHandler<TargetOutputGeometry> OnTargetProgress;

        /// <summary>
        /// OnTargetFinished Event.
        /// </summary>
        public event EventHandler<TargetOutputGeometry> OnTargetFinished;

        #endregion

        #region Private Member Variables

        /// <summary>
        /// MCM Target Descriptor.
        /// </summary>
        private static MCMTargetDescriptor s_desc = new MCMTargetDescriptor();

        /// <summary>
        /// Input points.
        /// </summary>
        private InputGeometryPointGroup _inputPoints;

        /// <summary>
        /// Controller.
        /// </summary>
        private IClrController _controller;
        #region Discoverable Properties

        /// <summary>
        /// The tooling ball's diameter.
        /// </summary>
        private double _diameter = 0.0127;

        /// <summary>
        /// Number Of Targets.
        /// </summary>
        private int _numberOfTargets;

        /// <summary>
        /// Robot Frame.
        /// </summary>
        private double[] _robotFrame;

        /// <summary>
        /// Measurement target type.
        /// </summary>
        private McmTargetType _measurementTargetType;

        /// <summary>
        /// MCM name.
        /// </summary>
        private string _mcmName = "Mcm";

        /// <summary>
        /// Number of stacked measurements.
        /// </summary>
        private int _matteStacking = 4;

        /// <summary>
        /// Acceptable quality threshold.
        /// </summary>
        private double _matteQualityThreshold = 50.0;
        #endregion


        #region Private Member Variables
    

        /// <summary>
        /// The tooling ball file.
        /// </summary>
        private ICalDriveFile _toolingBallData;

        /// <summary>
        /// Executing.
        /// </summary>
        private bool _executing;

        /// <summary>
        /// Logger.
        /// </summary>
        private ILog _log;

        /// <summary>
        /// Time of last measurement.
        /// </summary>
        private DateTime _dateTimeLastMeasure = DateTime.Now;

        /// <summary>
        /// Front Tooling Balls.
        /// </summary>
        private AzElRange _fronttbs;

        /// <summary>
        /// Indicates if the target should keep executing.
        /// </summary>
        private bool _keepExecuting = true;

        /// <summary>
        /// Lock object.
        /// </summary>
        private readonly object _lockObj = new object();

        /// <summary>
        /// Controller's original compensation parameters.
        /// </summary>
        private ICfgGeneric _cfgCompensationParms;

        /// <summary>
        /// Previously active MCM.
        /// </summary>
        private long _previouslyActiveMcm = -1;

        /// <summary>
        /// Nominal point.
        /// </summary>
        private AsiPoint3D nomPoint;

        /// <summary>
        /// The attempt counter.
        /// </summary>
        private int _nbAttempts;

        /// <summary>
        /// Error code to send.
        /// </summary>
        private int _errorCode;

        /// <summary>
        /// Error string to send.
        /// </summary>
        private string _errorString;
        #endregion
        #endregion

        /// <summary>
        /// MCM Target Constructor.
        /// </summary>
        public MCMTarget()
        {
            // ResetMeasurements runs here while _toolingBallData is still null and _keepExecuting
            // is still true, so in practice it only sets _nbAttempts to zero.
            this._log = LogManager.GetLogger();
            ResetMeasurements();
        }

        #region Public Member Functions

        /// <summary>
        /// Gets the <see cref="ITargetDescriptor"/> which describes this target.
        /// </summary>
        public ITargetDescriptor TargetDescriptor
        {
            // The descriptor is static, so every instance returns the same object.
            get { return MCMTarget.s_desc; }
        }

        /// <summary>
        /// Gets a value indicating whether the target is executing.
        /// </summary>
        public bool IsExecuting
        {
            // Becomes true in BeginExecute just before the worker thread starts, and false again
            // only in EndMeasTbs.
            get { return this._executing; }
        }

        /// <summary>
        /// Begin Execute.
        /// </summary>
        /// <param name="controller">Controller.</param>
        public void BeginExecute(IClrController controller)
        {
            // An instance runs one measurement at a time; a second BeginExecute throws until
            // EndMeasTbs has cleared the flag.
            if (this._executing)
            {
                throw new Exception(Properties.Resources.AlreadyExecuting);
            }

            // Input points must first be assigned through InputGeometry; assigning null leaves the
            // target unable to start.
            if (this._inputPoints == null)
            {
                throw new Exception(AlbeNex.LR.Controller.Properties.Resources.InvalidInput);
            }

            double validDiameter = this._diameter;
            try
            {
                this._controller = controller;
                // Each run gets a new drive file; ReportProgress fills it and MeasureTbs evaluates
                // it.
                this._toolingBallData = ((IClrControllerInternal)controller).NewCalDriveFile();

                if (controller != null)
                {
                    // Only the two known target types are mapped; any other McmTargetType value is
                    // passed to the triage check as Undefined.
                    TargetType targetType = TargetType.Undefined;
                    switch (this._measurementTargetType)
                    {
                        case McmTargetType.Tool_Ball:
                            targetType = TargetType.Tooling_ball;
                            break;
                        case McmTargetType.Retroreflector:
                            targetType = TargetType.DynaSphere;
                            break;
                    }

                    // TriageParameters checks the controller, target type, input points and
                    // diameter with every check enabled. A false IsGood becomes an
                    // ArgumentException, which the catch below reports through OnTargetFinished
                    // instead of throwing it to the caller.
                    TriageParameters parameters = new TriageParameters(
                        controller,
                        targetType,
                        TriageParameters.CheckAll,
                        ((InputGeometryPointGroup)this.InputGeometry).Points,
                        validDiameter);

                    if (!parameters.IsGood)
                    {
                        throw new ArgumentException(Properties.Resources.InvalidParameterInput);
                    }
                }

                // Both flags are set before the thread starts, so IsExecuting already reads true
                // and the setters already refuse changes while the worker starts up.
                this._executing = true;
                this._keepExecuting = true;
                // BeginExecute returns without waiting; the caller sees status, progress and
                // completion only through the three events, which are raised on this worker
                // thread.
                new Thread(MeasureTbs).Start();
            }
            catch (ArgumentException e)
            {
                // Only ArgumentException is caught. It is reported as InvalidArguments with NaN
                // confidence, and EndMeasTbs clears both flags. Any other exception reaches the
                // caller with the flags unchanged.
                EndMeasTbs((int)ClrError.InvalidArguments, e.Message, double.NaN);
            }
        }

        /// <summary>
        /// Cancel Execution.
        /// </summary>
        public void CancelExecution()
        {
            // Cancelling an idle target does nothing.
            if (!this._executing)
            {
                return;
            }

            // The loop in MeasureTbs stops only after _keepExecuting turns false, which happens in
            // OnStop or when a pending call fails with a UserCancel error code.
            this._controller.SynchronousCallWrapper.StopAll();
        }

        /// <summary>
        /// Reset target.
        /// Reset() will throw an exception if executing.
        /// </summary>
        public void Reset()
        {
            // Settings may not change during a run, so a reset is refused as well.
            if (this._executing)
            {
                throw new Exception(Properties.Resources.CannotChangePropertiesWhileExecuting);
            }

            // Each setting goes back to its descriptor default through SetSettingValue, so the
            // same type conversions and RobotFrame length check apply.
            foreach (SettingDescriptor descriptor in this.TargetDescriptor.Settings)
            {
                this.SetSettingValue(descriptor.Name, descriptor.DefaultValue);
            }
        }

        /// <summary>
        /// Gets or sets the input geometry.
        /// </summary>
        public TargetInputGeometry InputGeometry
        {
            get
            {
                return this._inputPoints;
            }

            set
            {
                if (this._executing)
                {
                    throw new Exception(Properties.Resources.CannotChangePropertiesWhileExecuting);
                }

                if (value == null)
                {
                    this._inputPoints = null;
                }
                else
                {
                    // Accepts InputGeometryPointGroup or a type derived from it; any other
                    // geometry type throws, and the current input stays as it was.
                    if (!typeof(InputGeometryPointGroup).IsAssignableFrom(value.GetType()))
                    {
                        throw new Exception(Properties.Resources.InvalidInputGeometryType);
                    }

                    this._inputPoints = value as InputGeometryPointGroup;
                }
            }
        }


        /// <summary>
        /// Set Setting Value.
        /// </summary>
        /// <param name="strName">Name of the setting.</param>
        /// <param name="value">Value.</param>
        public void SetSettingValue(string strName, object value)
        {
            // Every setting is frozen while a run is in progress.
            if (this._executing)
            {
                throw new Exception(AlbeNex.LR.Controller.Properties.Resources.CannotChangePropertiesWhileExecuting);
            }

            // Setting names must match these strings exactly, and GetSettingValue uses the same
            // names. MeasureTbs overwrites NumberOfTargets with the input point count when a run
            // starts.
            switch (strName)
            {
                case "Diameter":
                    // Convert accepts any convertible numeric type or a parseable string; values
                    // that cannot be converted throw from Convert.
                    this._diameter = Convert.ToDouble(value);
                    break;
                case "NumberOfTargets":
                    this._numberOfTargets = Convert.ToInt32(value);
                    break;
                case "McmName":
                    // A value that is not a string throws InvalidCastException; null is accepted.
                    this._mcmName = (string)value;
                    break;
                case "RobotFrame":
                    // Null clears the robot frame. Any other value must be a double array of
                    // exactly 16 elements. The array reference itself is stored, so later changes
                    // the caller makes to that array are seen here.
                    if (value != null)
                    {
                        double[] rframe = value as double[];
                        if (rframe == null || rframe.Length != 16)
                        {
                            throw new ArgumentException("RobotFrame value must be null or double[16]");
                        }
                    }

                    this._robotFrame = (double[])value;
                    break;
                case "MeasurementTargetType":
                    // A value that is not defined in McmTargetType is ignored without an error,
                    // and the previous target type stays.
                    if (System.Enum.IsDefined(typeof(McmTargetType), value))
                    {
                        this._measurementTargetType = (McmTargetType)value;
                    }
                    break;
                case "MatteStacking":
                    this._matteStacking = Convert.ToInt32(value);
                    break;
                case "MatteQualityThreshold":
                    this._matteQualityThreshold = Convert.ToDouble(value);
                    break;
                // An unknown setting name throws, and no field is changed.
                default:
                    throw new Exception(AlbeNex.LR.Controller.Properties.Resources.UnknownProperty);
            }
        }

        /// <summary>
        /// Get Setting Value.
        /// </summary>
        /// <param name="strName">Name.</param>
        /// <returns>Object.</returns>
        public object GetSettingValue(string strName)
        {
            switch (strName)
            {
                case "Diameter":
                    return this._diameter;
                case "NumberOfTargets":
                    return this._numberOfTargets;
                case "McmName":
                    return this._mcmName;
                case "RobotFrame":
                    // Returns a copy, so callers cannot change the stored frame through the
                    // returned array; the 16-element check in SetSettingValue guarantees that the
                    // copy fits.
                    if (this._robotFrame != null)
                    {
                        double[] matrix = new double[16];
                        this._robotFrame.CopyTo(matrix, 0);
                        return matrix;
                    }
                    return null;
                case "MeasurementTargetType":
                    return this._measurementTargetType;
                case "MatteStacking":
                    return this._matteStacking;
                case "MatteQualityThreshold":
                    return this._matteQualityThreshold;
                default:
                    throw new Exception(Properties.Resources.UnknownProperty);
            }
       }
        #endregion

        #region Private Member Functions

        /// <summary>
        /// Send Status.
        /// </summary>
        /// <param name="str">String.</param>
        private void SendStatus(string str)
        {
            // Once a run has been cancelled or has ended, status messages are dropped. Handlers
            // run synchronously on the worker thread.
            if (!this._keepExecuting)
            {
                return;
            }

            if (this.OnTargetStatus != null)
            {
                this.OnTargetStatus(this, new TargetStatusEventArgs(str));
            }
        }

        /// <summary>
        /// Send Measurement.
        /// </summary>
        /// <param name="ap">AzElRange.</param>
        private void SendMeasurement(AzElRangeQuality ap)
        {
            if (!this._keepExecuting)
            {
                return;
            }

            if (this.OnTargetProgress != null)
            {
                // Each progress event carries exactly one measured point.
                PointOutputGeometry pog = new PointOutputGeometry();
                pog.Points.Add(ap);
                this.OnTargetProgress(this, pog);
            }
        }

        /// <summary>
        /// Reset Measurements.
        /// </summary>
        private void ResetMeasurements()
        {
            // Does nothing once _keepExecuting is false, so a cancelled or finished run keeps its
            // counter and its measurements until the next run sets the flag again.
            if (!this._keepExecuting)
            {
                return;
            }

            if (null != this._toolingBallData)
            {
                if (null != this._toolingBallData.Measurements)
                {
                    this._toolingBallData.Measurements.Clear();
                }
            }

            // _nbAttempts counts loop iterations; MeasureTbs compares it with the point count
            // before it tries a fit.
            this._nbAttempts = 0;
        }

        /// <summary>
        /// Measure Tooling Ball.
        /// </summary>
        /// <param name="controller">Controller.</param>
        /// <param name="diameter">Diameter.</param>
        private AzElRangeQuality MeasureToolingBall(IClrController controller, double diameter)
        {
            // All the controller wrappers below share one pattern. A cancel check throws first. An
            // MException whose "error" code is UserCancel records that code and clears
            // _keepExecuting. Other codes are only logged. Any other exception is logged only
            // while the run is still active. Every failure returns null, and the caller carries
            // on.
            try
            {
                if (!this._keepExecuting)
                {
                    throw new Exception(Properties.Resources.UserCancelled);
                }

                // The controller expects a radius, so the diameter is halved; the default 0.0127
                // is sent as 0.00635.
                return controller != null ? controller.SynchronousCallWrapper?.MeasureToolingBall(diameter / 2) : null;
            }
            catch (MException ex)
            {
                if (ex.Data.Contains("error"))
                {
                    // The "error" entry is cast to int, so it is expected to hold an integer error
                    // code.
                    int errorCode = (int)ex.Data["error"];
                    if (errorCode == (int)ClrError.UserCancel)
                    {
                        this._errorCode = errorCode;
                        this._keepExecuting = false;
                    }
                    else
                    {
                        this._log.Error(string.Format(
                            "MeasureToolingBall failed failed with error code {0}: {1}",
                            errorCode,
                            ex.Data["error"].ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                // The UserCancelled exception thrown at the top lands here with _keepExecuting
                // false, so it is not logged.
                if (this._keepExecuting)
                {
                    this._log.Error(string.Format(
                        "MeasureToolingBall failed with an unknown exception: {0}",
                        ex.Message));
                }
            }

            return null;
        }

        /// <summary>
        /// Measures a sphere fit.
        /// </summary>
        /// <param name="controller">Controller.</param>
        /// <param name="diameter">Diameter.</param>
        /// <param name="matteStacking">Matte stacking level.</param>
        /// <param name="matteQualityThreshold">Matte quality.</param>
        private AzElRangeQuality MeasureSphereFit(IClrController controller, double diameter, int matteStacking, double matteQualityThreshold)
        {
            try
            {
                if (!this._keepExecuting)
                {
                    throw new Exception(Properties.Resources.UserCancelled);
                }

                // The current position is read and used as the starting position for the sphere
                // fit. The radius is passed by reference, and any value written back into dia is
                // discarded.
                AzElRange position = controller.SynchronousCallWrapper.GetPosition();
                double dia = diameter / 2;
                return controller.SynchronousCallWrapper.MeasureSphereFit(
                    position, ref dia, matteStacking, matteQualityThreshold);
            }
            catch (MException ex)
            {
                if (ex.Data.Contains("error"))
                {
                    int errorCode = (int)ex.Data["error"];
                    if (errorCode == (int)ClrError.UserCancel)
                    {
                        this._errorCode = errorCode;
                        this._keepExecuting = false;
                    }
                    else
                    {
                        this._log.Error(string.Format(
                            "MeasureSphereFit failed failed with error code {0}: {1}",
                            errorCode,
                            ex.Data["error"].ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                if (this._keepExecuting)
                {
                    this._log.Error(string.Format(
                        "MeasureSphereFit failed with an unknown exception: {0}",
                        ex.Message));
                }
            }

            return null;
        }

        /// <summary>
        /// Checks if position is invalid.
        /// </summary>
        /// <param name="pos">Position.</param>
        /// <returns>True if position is invalid.</returns>
        private bool InvalidPosition(AzElRange pos)
        {
            // True only for a non-null position whose azimuth, elevation and range are all exactly
            // zero; a null position counts as valid.
            return pos != null && pos.Az == 0 && pos.El == 0 && pos.Range == 0;
        }

        /// <summary>
        /// Set Current Position.
        /// </summary>
        /// <param name="controller">Controller.</param>
        /// <param name="pos">AerPoint.</param>
        private AzElRange SetCurrPosition(IClrController controller, AzElRange pos)
        {
            try
            {
                if (!this._keepExecuting)
                {
                    throw new Exception(Properties.Resources.UserCancelled);
                }

                // Returns null when there is no controller or wrapper, or when the move fails.
                // MeasureTbs decides whether to continue only from _keepExecuting.
                return controller != null ? controller.SynchronousCallWrapper?.SetPosition(pos) : null;
            }
            catch (MException ex)
            {
                if (ex.Data.Contains("error"))
                {
                    int errorCode = (int)ex.Data["error"];
                    if (errorCode == (int)ClrError.UserCancel)
                    {
                        this._errorCode = errorCode;
                        this._keepExecuting = false;
                    }
                    else
                    {
                        this._log.Error(string.Format(
                            "SetPosition failed failed with error code {0}: {1}",
                            errorCode,
                            ex.Data["error"].ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                if (this._keepExecuting)
                {
                    this._log.Error(string.Format(
                        "SetPosition failed with an unknown exception: {0}",
                        ex.Message));
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the tracker's configuration.
        /// </summary>
        /// <param name="controller">The controller.</param>
        /// <param name="cfgtype">The configuration type.</param>
        /// <returns>The tracker's configuration.</returns>
        private ICfgGeneric GetConfiguration(IClrController controller, ConfigType cfgtype)
        {
            try
            {
                if (!this._keepExecuting)
                {
                    throw new Exception(Properties.Resources.UserCancelled);
                }

                if (controller == null || this._controller.SynchronousCallWrapper == null)
                {
                    throw new Exception("Controller or synchronous call wrapper is null.");
                }

                // Reads the compensation configuration through the internal wrapper interface.
                return ((ISynchronousCallWrapperInternal)this._controller.SynchronousCallWrapper).GetConfig((ConfigType)PrivateConfigType.Compensation);
            }
            catch (MException ex)
            {
                if (ex.Data.Contains("error"))
                {
                    int errorCode = (int)ex.Data["error"];
                    if (errorCode == (int)ClrError.UserCancel)
                    {
                        this._errorCode = errorCode;
                        this._keepExecuting = false;
                    }
                    else
                    {
                        this._log.Error(string.Format(
                            "GetConfig failed failed with error code {0}: {1}",
                            errorCode,
                            ex.Data["error"].ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                if (this._keepExecuting)
                {
                    this._log.Error(string.Format(
                        "GetConfig failed with an unknown exception: {0}",
                        ex.Message));
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the tracker's configuration.
        /// </summary>
        /// <param name="controller">Controller.</param>
        /// <param name="cfg">The configuration parameters.</param>
        private void SetConfiguration(IClrController controller, ICfgGeneric cfg)
        {
            try
            {
                if (!this._keepExecuting)
                {
                    throw new Exception(Properties.Resources.UserCancelled);
                }

                // A missing controller or wrapper becomes an ordinary exception, which the general
                // catch below records as CouldNotFit.
                if (controller == null || this._controller.SynchronousCallWrapper == null)
                {
                    throw new Exception("Controller or synchronous call wrapper is null.");
                }

                ((ISynchronousCallWrapperInternal)this._controller.SynchronousCallWrapper).SetConfig(cfg);
            }
            catch (MException ex)
            {
                if (ex.Data.Contains("error"))
                {
                    int errorCode = (int)ex.Data["error"];
                    if (errorCode == (int)ClrError.UserCancel)
                    {
                        this._errorCode = errorCode;
                        this._keepExecuting = false;
                    }
                    else
                    {
                        this._log.Error(string.Format(
                            "SetConfig failed failed with error code {0}: {1}",
                            errorCode,
                            ex.Data["error"].ToString()));
                        // Unlike the other wrappers, a failed write also records its error code,
                        // so MeasureTbs reports it through EndMeasTbs instead of completing
                        // without an error.
                        this._errorCode = errorCode;
                    }
                }
            }
            catch (Exception ex)
            {
                if (this._keepExecuting)
                {
                    this._log.Error(string.Format(
                        "SetConfig failed with an unknown exception: {0}",
                        ex.Message));
                    // Any other failure is recorded as CouldNotFit together with the exception
                    // message, but only while the run is still active.
                    this._errorCode = (int)ClrError.CouldNotFit;
                    this._errorString = ex.Message;
                }
            }
        }

        /// <summary>
        /// Do Measurement.
        /// </summary>
        private void DoMeasure()
        {
            if (!this._keepExecuting)
            {
                return;
            }

            AzElRangeQuality aerq = null;
            // Retroreflector targets use a sphere fit with the matte stacking and quality
            // settings; every other value, including Tool_Ball, uses the tooling ball measurement.
            switch (this._measurementTargetType)
            {
                case McmTargetType.Tool_Ball:
                default:
                    aerq = this.MeasureToolingBall(this._controller, this._diameter);
                    break;

                case McmTargetType.Retroreflector:
                    aerq = this.MeasureSphereFit(this._controller, this._diameter, this._matteStacking, this._matteQualityThreshold);
                    break;
            }

            // A failed measurement returns null and is skipped, so that face adds nothing to the
            // drive file and the final measurement count may end up too low for a fit.
            if (aerq != null)
            {
                this.ReportProgress(aerq);
            }
        }

        /// <summary>
        /// Measure Tooling Ball.
        /// </summary>
        private void MeasureTbs()
        {
            // Stays NaN unless EvaluateMCM sets it; EndMeasTbs reports it as the confidence.
            double fitQuality = double.NaN;
            // Per-run error state is cleared so that an error from an earlier run is not reported
            // again.
            this._previouslyActiveMcm = -1;
            this._errorCode = (int)ClrError.None;
            this._errorString = null;

            try
            {
                // The firmware version chooses between two ways to finish: writing the
                // compensation configuration back, with legacy output files, or inserting a record
                // into the MCM database.
                bool isPost590_0_4 = this._controller.Session.FirmwareVersion >= new FirmwareVersion(ScannerType.ML1, 9, 0, 4);
                // The handler is removed in the finally block, so repeated runs do not keep adding
                // handlers to the controller.
                this._controller.OnStop += this.OnStop;

                if (isPost590_0_4)
                {
                    // On newer firmware the active MCM is cleared before measuring, and its id is
                    // kept so that EndMeasTbs can reactivate it. A failed clear throws, and the
                    // run ends as CouldNotFit.
                    this.ClearActiveMcm();
                }

                this._numberOfTargets = this._inputPoints.Points.Count;
                // Within 8000 ms of the previous run's end the counter is not reset. For example,
                // if a run ended after 5 attempts without a fit, a new 5-point run started 3 s
                // later counts attempts 6 to 10.
                if ((DateTime.Now - this._dateTimeLastMeasure).TotalMilliseconds > 8000)
                {
                    this.ResetMeasurements();
                }

                foreach (AzElRange aer in this._inputPoints.Points)
                {
                    // The counter goes up before the cancel check, so an iteration that is
                    // cancelled at its start still counts.
                    this._nbAttempts++;
                    if (!this._keepExecuting)
                    {
                        break;
                    }

                    this.SendStatus(string.Format(Properties.Resources.MovingToFrontTb, this._nbAttempts, this._numberOfTargets));

                    this.nomPoint = aer.ToAsiPoint3D();
                    // The move uses the nominal range minus the radius; a range of 2.0 with the
                    // default diameter 0.0127 becomes 1.99365.
                    this.SetCurrPosition(this._controller, new AzElRange(aer.Az, aer.El, aer.Range - this._diameter / 2));
                    if (!this._keepExecuting)
                    {
                        break;
                    }

                    this.SendStatus(string.Format(Properties.Resources.MovedToFrontTb, this._nbAttempts, this._numberOfTargets));
                    // Clearing _fronttbs makes ReportProgress mark the next stored result as the
                    // front site and then set _fronttbs. If the front measurement fails, the back
                    // measurement is stored as the front site.
                    this._fronttbs = null;

                    this.SendStatus(string.Format(Properties.Resources.MeasuringFrontTb, this._nbAttempts, this._numberOfTargets));
                    this.DoMeasure();
                    if (!this._keepExecuting)
                    {
                        break;
                    }

                    this.SendStatus(string.Format(Properties.Resources.MeasuredFrontTb, this._nbAttempts, this._numberOfTargets));

                    // The back face is reached by turning the azimuth half a turn toward zero and
                    // setting the elevation to -π minus the elevation. For az 0.5, el 0.2 this
                    // gives az ≈ -2.6416 and el ≈ -3.3416; for az -1.0 it gives az ≈ 2.1416.
                    double backAz = aer.Az < 0 ? aer.Az + Math.PI : aer.Az - Math.PI;
                    double backEl = -Math.PI - aer.El;

                    this.SendStatus(string.Format(Properties.Resources.MovingToBackTb, this._nbAttempts, this._numberOfTargets));
                   
                    this.SetCurrPosition(this._controller, new AzElRange(backAz, backEl, aer.Range - this._diameter / 2));
                    if (!this._keepExecuting)
                    {
                        break;
                    }

                    this.SendStatus(string.Format(Properties.Resources.MovedToBackTb, this._nbAttempts, this._numberOfTargets));

                    this.SendStatus(string.Format(Properties.Resources.MeasuringBackTb, this._nbAttempts, this._numberOfTargets));
                    this.DoMeasure();
                    if (!this._keepExecuting)
                    {
                        break;
                    }

                    this.SendStatus(string.Format(Properties.Resources.MeasuredBackTb, this._nbAttempts, this._numberOfTargets));
                }

                // A fit needs no cancellation, every point attempted, and at least nine stored
                // measurements. With both faces succeeding, four points give only eight
                // measurements and fail; five points give ten.
                if (this._errorCode != (int)ClrError.UserCancel && this._nbAttempts >= this._numberOfTargets && this._toolingBallData.Measurements.Count > 8)
                {
                    this._cfgCompensationParms = this.GetConfiguration(this._controller, (ConfigType)PrivateConfigType.Compensation);

                    ITMapper filter = this._toolingBallData.NewTMapper();
                    filter.FromCfgCompensation(this._cfgCompensationParms);

                    // Every stored measurement is calibrated with a mapper built from the current
                    // compensation configuration before the fit is evaluated.
                    foreach (ICalDriveFileMeasurement tbf in this._toolingBallData.Measurements)
                    {
                        tbf.Calibrate(false, filter);
                    }

                    List<ICalibrationControlPt> newControlPointTable;
                    ICalibrationParameters newParameters;
                    List<ICalDriveFile> calDriveFiles = new List<ICalDriveFile>();
                    calDriveFiles.Add(this._toolingBallData);
                    List<AsiTransformationMatrix> transformMatrices = new List<AsiTransformationMatrix>();
                    // The drive file list and the transformation list are paired by index; the
                    // single drive file gets a default matrix.
                    transformMatrices.Add(new AsiTransformationMatrix());
                    IMCMCalibrationActionInternal act = this._controller.ActionFactory.Create("MCMCalibrationAction") as IMCMCalibrationActionInternal;

                    string outputParameterFile = string.Empty;
                    string originalParameterFile = string.Empty;
                    // Only older firmware writes parameter files; newer firmware passes empty
                    // names.
                    if (!isPost590_0_4)
                    {
                        this.GenerateLegacyFileNames(out outputParameterFile, out originalParameterFile);
                    }

                    MCMDelta mcmDelta;
                    if (act.EvaluateMCM(
                        this._controller.Session,
                        filter,
                        calDriveFiles,
                        transformMatrices,
                        this._cfgCompensationParms,
                        out newControlPointTable,
                        out newParameters,
                        out fitQuality,
                        outputParameterFile,
                        originalParameterFile,
                        out mcmDelta))
                    {
                        if (!isPost590_0_4)
                        {
                            // Writes back the compensation configuration object that was passed to
                            // EvaluateMCM. A failed write records an error code that is reported
                            // when the run ends.
                            this.SetConfiguration(this._controller, this._cfgCompensationParms);
                        }
                        else
                        {
                            MCMHeader header = new MCMHeader();

                            // A null or empty MCM name is stored as "(Unnamed)".
                            header.Name = null != this._mcmName && this._mcmName.Length > 0
                                ? this._mcmName
                                : "(Unnamed)";
                            header.Date = DateTime.Now;
                            header.User = Environment.UserName;

                            header.RobotFrame = this._robotFrame;
                            // A missing robot frame, or one whose 16 values are all zero, marks
                            // the new MCM read-only; any nonzero element leaves the default flags.
                            if (null == this._robotFrame ||
                                this._robotFrame.All(v => v == 0.0))
                            {
                                header.Flags = MCMFlags.ReadOnly;
                            }

                            header.Confidence = fitQuality;

                            MCMDBInsertMcmCommand insertMCMCommand = new MCMDBInsertMcmCommand(new MCMRecord(header, mcmDelta), true);
                            JsonCommand response = ((ISynchronousCallWrapperMV300Internal)this._controller.SynchronousCallWrapper).SendMCMDBCommand(insertMCMCommand);

                            MCMHeader insertedMCM = MCMDBInsertMcmCommand.InsertedMCM(response);
                            // A failed insert, or a response without the inserted header, throws;
                            // the catch below reports it as CouldNotFit with the device's error
                            // text.
                            if (response.Success != true || null == insertedMCM)
                            {
                                throw new Exception("Error adding MCM to the LR's Database: " + response.Error);
                            }

                            // After a successful insert the old MCM id is dropped, so EndMeasTbs
                            // does not reactivate the earlier MCM.
                            this._previouslyActiveMcm = -1;
                        }

                        this.SendStatus(string.Format(Properties.Resources.CompletedMeasurementMCM, fitQuality));
                    }
                    else
                    {
                        // The fit was rejected; the fit quality goes into the error message, and
                        // the measurements are still cleared below.
                        this._errorCode = (int)ClrError.CouldNotFit;
                        this._errorString = string.Format(Properties.Resources.FailedMCMConfidence, fitQuality);
                    }

                    this.ResetMeasurements();
                }
                else if (this._errorCode != (int)ClrError.UserCancel && this._nbAttempts >= this._numberOfTargets)
                {
                    this._errorCode = (int)ClrError.CouldNotFit;
                    this._errorString = Properties.Resources.UnableToMeasureEnoughTargetsMCM;
                }

                // The 8000 ms reset window is measured from here; this timestamp is not updated
                // when the run fails with an exception.
                this._dateTimeLastMeasure = DateTime.Now;
                // On success the code is None and the string is null, so EndMeasTbs looks up
                // replacement error text.
                this.EndMeasTbs(this._errorCode, this._errorString, fitQuality);
            }
            catch (Exception ex)
            {
                // Any exception that escapes, including a failed MCM clear or database insert,
                // ends the run as CouldNotFit with the exception's message.
                this.EndMeasTbs((int)ClrError.CouldNotFit, ex.Message, fitQuality);
            }
            finally
            {
                this._controller.OnStop -= this.OnStop;
            }
        }

        /// <summary>
        /// Records the cancel code and message and clears _keepExecuting. The loop breaks at its
        /// next check, and further status and progress events are dropped.
        /// </summary>
        private void OnStop(object sender, ClrEventArgs e)
        {
            lock (this._lockObj)
            {
                this._errorCode = (int)ClrError.UserCancel;
                this._errorString = Properties.Resources.UserCancelled;
                this._keepExecuting = false;
            }
        }

        /// <summary>
        /// Remembers the id of the currently active MCM, or -1 if the device reports none, and then
        /// asks the device to clear it. A failed clear throws before the id is stored.
        /// </summary>
        private void ClearActiveMcm()
        {
            long mcmId = -1;

            MCMDBCommand dbCommand = new MCMDBGetActiveMcmCommand();
            JsonCommand response = ((ISynchronousCallWrapperMV300Internal)this._controller.SynchronousCallWrapper).SendMCMDBCommand(dbCommand);
            // An id is taken only when the query succeeds and reports an active MCM; otherwise -1
            // is kept, and nothing is restored later.
            if (response.Success == true && MCMDBCommand.IsActiveMCM(response) == true)
            {
                MCMHeader previousMCM = MCMDBCommand.ActiveMCM(response);
                mcmId = previousMCM.Id;
                this._log.InfoFormat("Clearing previously active MCM {0} ({1})", previousMCM.Name, previousMCM.Id);
            }

            dbCommand = new MCMDBClearActiveMcmCommand();
            response = ((ISynchronousCallWrapperMV300Internal)this._controller.SynchronousCallWrapper).SendMCMDBCommand(dbCommand);
            if (response.Success != true)
            {
                throw new Exception("Error clearing active MCM: " + response.Error);
            }

            this._previouslyActiveMcm = mcmId;
            // The session's current MCM name is emptied to match the cleared device state.
            this._controller.Session.CurrentMCM = string.Empty;
        }

        /// <summary>
        /// Acts only when ClearActiveMcm stored a nonnegative id. Reactivation must succeed and
        /// report an active MCM. On success the id goes back to -1, so a second call does nothing;
        /// any failure is dismissed and returns false.
        /// </summary>
        private bool TryRestorePreviousMcm()
        {
            try
            {
                if (this._previouslyActiveMcm >= 0)
                {
                    MCMDBCommand dbCommand = new MCMDBActivateMcmCommand(this._previouslyActiveMcm);
                    JsonCommand response = ((ISynchronousCallWrapperMV300Internal)this._controller.SynchronousCallWrapper).SendMCMDBCommand(dbCommand);
                    if (response.Success != true || MCMDBCommand.IsActiveMCM(response) != true)
                    {
                        throw new Exception("Unable to (re)activate mcm with id=" + this._previouslyActiveMcm);
                    }

                    this._log.InfoFormat("Restored previously active MCM ({0})", this._previouslyActiveMcm);

                    this._previouslyActiveMcm = -1;
                    return true;
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.Dismiss(e, "Unable to restore active MCM");
            }

            return false;
        }

        /// <summary>
        /// Builds paired "-new" and "-original" .cal paths in a fixed folder under the user's
        /// Personal folder, and creates that folder if needed. Both outputs stay null when no free
        /// slot is found.
        /// </summary>
        private void GenerateLegacyFileNames(out string outputParameterFile, out string originalParameterFile)
        {
            outputParameterFile = null;
            originalParameterFile = null;

            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            home = Path.Combine(home, "AlbeNex\\MCM Calibrations");

            if (!Directory.Exists(home))
            {
                Directory.CreateDirectory(home);
            }

            string mcmName = null != this._mcmName && this._mcmName.Length > 0
                           ? this._mcmName
                           : "(Unnamed)";

            // A nonempty host name is added as a prefix; for host "H" and name "Mcm" the first
            // pair is "H-Mcm-new.cal" and "H-Mcm-original.cal".
            string hostname = this._controller.Session.HostName;
            if (null != hostname && hostname.Length > 0)
            {
                mcmName = hostname + "-" + mcmName;
            }

            string basePath = Path.Combine(home, mcmName + "-new");
            string baseOrigPath = Path.Combine(home, mcmName + "-original");

            int c;
            // Index 0 has no suffix, and indexes 1 to 999 add " (n)". A slot is used only when
            // both files of the pair are free, so the two files always share one index.
            for (c = 0; c < 1000; c++)
            {
                string path = basePath;
                string origpath = baseOrigPath;
                if (c == 0)
                {
                    path = path + ".cal";
                    origpath = origpath + ".cal";
                }
                else
                {
                    path = path + string.Format(" ({0}).cal", c);
                    origpath = origpath + string.Format(" ({0}).cal", c);
                }

                if (!File.Exists(path) &&
                    !File.Exists(origpath))
                {
                    outputParameterFile = path;
                    originalParameterFile = origpath;

                    LogManager.GetLogger().InfoFormat("Logging MCM new parameters to '{0}'", outputParameterFile);
                    LogManager.GetLogger().InfoFormat("Logging MCM original parameters to '{0}'", originalParameterFile);
                    break;
                }
            }

            // c reaches 1000 only when all 1000 slots are taken; the paths then stay null and are
            // passed on as null.
            if (c >= 1000)
            {
                LogManager.GetLogger().WarnFormat("Cannot log MCM files because the directory '{0}' already contains too many MCM files.", home);
            }
        }

        /// <summary>
        /// Ends Measure Tbs. 
        /// </summary>
        /// <param name="n">Error.</param>
        /// <param name="str">String.</param>
        private void EndMeasTbs(int n, string str, double confidence)
        {
            // Any MCM that was cleared at the start is reactivated before the finished event is
            // raised.
            this.TryRestorePreviousMcm();

            if (this.OnTargetFinished != null)
            {
                // The finished result is one point with NaN coordinates; only its quality field
                // carries the fit confidence, which is NaN if no fit was evaluated.
                SinglePointOutputGeometry spog =
                    new SinglePointOutputGeometry(new AzElRangeQuality(double.NaN, double.NaN, double.NaN, confidence));
                spog.Error = (ClrError)n;
                // Missing error text is looked up from the code. A code of None is given the
                // CouldNotMeasureSite text, so a successful run reports Error None with that
                // string.
                if (null == str)
                {
                    spog.ErrorString = n == (int)ClrError.None
                        ? ErrorLookup.ErrorToString(ClrError.CouldNotMeasureSite)
                        : ErrorLookup.ErrorToString((ClrError)n);
                }
                else
                {
                    spog.ErrorString = str;
                }

                this.OnTargetFinished(this, spog);
            }

            // The flags are cleared only after the handlers return, so a handler that calls
            // BeginExecute gets the AlreadyExecuting exception.
            this._executing = false;
            this._keepExecuting = false;
        }

        /// <summary>
        /// Report progress.
        /// </summary>
        /// <param name="aerq">AzElRangeQuality.</param>
        private void ReportProgress(AzElRangeQuality aerq)
        {
            // Null results and results that arrive after cancellation are not stored or reported.
            if (null == aerq || !this._keepExecuting)
            {
                return;
            }

            // Each measurement stores the measured AER, its quality as confidence, the Cartesian
            // point, and a copy of the nominal point that MeasureTbs took from the current input
            // point.
            ICalDriveFileMeasurement calDriveFileMeasurement = this._toolingBallData.NewMeasurement();
            calDriveFileMeasurement.AER = new AzElRange(
                aerq.Az,
                aerq.El,
                aerq.Range);
            calDriveFileMeasurement.Confidence = aerq.Quality;
            calDriveFileMeasurement.Point = calDriveFileMeasurement.AER.ToAsiPoint3D();
            calDriveFileMeasurement.PointNom = this.nomPoint.Clone() as AsiPoint3D;
            // The head temperature is converted from Celsius to Fahrenheit; when there is no
            // environment reading, 24.0 °C is used, which becomes 75.2 °F.
            calDriveFileMeasurement.Temperature = DisplayFormat.CelsiusToFahrenheit(
                this._controller.Session.MostRecentEnvironment != null
                    ? this._controller.Session.MostRecentEnvironment.TemperatureHead
                    : 24.0);
            calDriveFileMeasurement.FrontSite = this._fronttbs == null;
            calDriveFileMeasurement.MeasurementComplete = true;

            this._toolingBallData.Measurements.Add(calDriveFileMeasurement);
            // Only the first result after MeasureTbs resets _fronttbs is kept as the front
            // position, so the following result of that iteration is stored as the back site.
            if (null == this._fronttbs)
            {
                this._fronttbs = new AzElRange(
                    aerq.Az,
                    aerq.El,
                    aerq.Range);
            }

            this.SendMeasurement(aerq);
        }
        #endregion
    }
}
