using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Core;
#if CONTROLLER6
using AlbeNex.LR.Core6;
#else
using AlbeNex.LR.Core5;
#endif
using AlbeNex.LR.Comm;
using AlbeNex.LR.MathLib;
#if CONTROLLER6
using AlbeNex.LR.Controller6.Properties;
using AlbeNex.LR.Comm6;

namespace AlbeNex.LR.Controller6.Actions
#else
using AlbeNex.LR.Controller5.Properties;

namespace AlbeNex.LR.Controller5.Actions
#endif
{
    /// <summary>MCM Action.</summary>
    ///
    /// <remarks>
    /// MCM action interfaces with the MCM algorithm.
    /// </remarks>
    internal class MCMCalibrationAction : Action, IMCMCalibrationActionInternal
    {
        private double _rRadius;
        private IClrController _controller;

        /// <summary>Label for use with actions.</summary>
		private string _sLabel = "MCMCalibration";

        private Thread _threadWorker;

		/// <summary>List of truth points for tooling balls.</summary>
		private MList<AzElRange> _truthPoints = new MList<AzElRange>();

		private int _nbAttempts;
		private bool _bKeepExecuting = true;

        private int _nCurCmd;
        private AutoResetEvent _eventContinue = new AutoResetEvent(false);

        private bool _frontside = true;
        private CalDriveFile _toolingBallData = new CalDriveFile();
        private CfgCompensation _cfgCompensationParms;
        private AsiPoint3D _nomPoint;
        private bool _settingConfig;

        /// <summary>Initializes a new instance of the MCMCalibrationAction class.</summary>
		public MCMCalibrationAction()
			: base()
		{

		}


        /// <summary>The known radius of the tooling balls</summary>
		[Category("Parameters")]
		[Description("The known radius of the tooling balls")]
		[TypeConverter(typeof(LinearConverter))]
		public double Radius
		{
			get { return _rRadius; }
			set { _rRadius = value; }
		}

        /// <summary>The name for the results</summary>
        [Description("The name for the results")]
        [Category("Parameters")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

		/// <summary>The nominal location of truth points</summary>
		[Category("Parameters")]
		[Description("The nominal location of truth points")]
		public MList<AzElRange> TruthPoints
		{
			get { return _truthPoints; }
		}

        /// <summary>Output Parameter File</summary>
        [Category("Parameters")]
        [Description("Output Parameter File")]
        public string OutputParameterFile
        {
            get { return _outputParameterFile; }
            set { _outputParameterFile = value; }
        }
        private string _outputParameterFile = string.Empty;

        [Description("Original Parameter File")]
        [Category("Parameters")]
        public string OriginalParameterFile
        {
            get { return _originalParameterFile; }
            set { _originalParameterFile = value; }
        }
        private string _originalParameterFile = string.Empty;

        /// <summary>Executes the given controller</summary>
		/// <param name="controller">The controller.</param>
		public override void Execute(IClrController controller)
        {
            _controller = controller;
            _bKeepExecuting = true;
            _toolingBallData.Measurements.Clear();
            // Measuring runs on a worker thread so that Execute returns at once. The controller
            // events signal _eventContinue to step the worker forward.
            _threadWorker = new Thread(MeasureTbs);
            _threadWorker.Start();
        }

        private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // Allow the thread to wait until the current action (TB or Position)
            // has finished.
            if (_nCurCmd == e.TransID)
            {
                if (!e.Success)
                {
                    // A failed move replaces the transaction id with the error code. The worker
                    // thread treats a negative _nCurCmd as failure, so this relies on error codes
                    // being negative.
                    _nCurCmd = (int)e.Error.ErrorCode;
                }
                // Allow the thread to continue and do its work
                _eventContinue.Set();
            }
        }

        private void OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            // Allow the thread to wait until the current action (TB or Position)
            // has finished.
            if (_nCurCmd == e.TransID)
            {
                CalDriveFileMeasurement toolingBall = new CalDriveFileMeasurement();
                toolingBall.FrontSite = _frontside;
                // When no environment reading is available, 24 degrees Celsius is assumed. The
                // value is stored in Fahrenheit, matching the Temperature(F) column of the
                // observations file.
                toolingBall.Temperature = DisplayFormat.CelsiusToFahrenheit(_controller.Session.MostRecentEnvironment != null ? _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0);
                toolingBall.MeasurementComplete = true;
                
                // A failed or low-quality measurement is still recorded, with a zero AER and zero
                // confidence. This keeps the front and back lists aligned one-to-one with the
                // truth points, which the index arithmetic below depends on.
                if (e.Success == false || e.Txn.Quality <= 50)
                {
                    toolingBall.AER = new AzElRange(0, 0, 0);
                    toolingBall.Confidence = 0;
                    toolingBall.Point = toolingBall.AER.ToAsiPoint3D();
                    toolingBall.PointNom = _nomPoint.Clone() as AsiPoint3D;
                }
                else
                {
                    toolingBall.AER = new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1);
                    toolingBall.Confidence = e.Txn.Quality;
                    toolingBall.Point = toolingBall.AER.ToAsiPoint3D();
                    toolingBall.PointNom = _nomPoint.Clone() as AsiPoint3D;
                }

                // A confidence of 50 or below includes the zeroed failure case set just above.
                if (toolingBall.Confidence <= 50)
                {
                    SendStatus(string.Format((_frontside) ? Resources.FailedMCMFrontSide : Resources.FailedMCMBackSide, _nbAttempts, _truthPoints.Count));
                }

                _toolingBallData.Measurements.Add(toolingBall);

                // Allow the thread to continue and do its work
                _eventContinue.Set();
            }
        }

        /// <summary>
        /// Wraps an angle in radians into the range (-pi, pi].
        /// </summary>
        private double CorrectAngle(double r)
        {
            // Correct the value to be between -pi and +pi
            while (r > Math.PI)
                r -= 2 * Math.PI;
            while (r <= -Math.PI)
                r += 2 * Math.PI;
            return r;
        }

        private void OnConfiguration(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
        {
            // Allow the thread to wait until the current action (TB or Position)
            // has finished.
            if (_nCurCmd == e.TransID)
            {
                // The reply to SetConfig is ignored here, so that the written configuration does
                // not overwrite the parameters that were read.
                if (e.Success && !_settingConfig)
                {
                    _cfgCompensationParms = e.Txn.ConfigData as CfgCompensation;
                }
                _eventContinue.Set();
            }
        }

        private void controller_OnStop(object sender, ClrEventArgs e)
        {
            // Clearing this flag makes the worker loops break at their next check. Because
            // EndMCMError is raised here, the worker returns without raising a second done event.
            _bKeepExecuting = false;
            EndMCMError((int)ClrError.LaserTrackerMotionAbortedByUser, ErrorLookup.ErrorToString(ClrError.LaserTrackerMotionAbortedByUser));
        }

        /// <summary>Determines if valid.</summary>
        /// <param name="substrs">The substrs.</param>
        /// <returns>true if ok, false if not.</returns>
        public override bool SetParameters(string[] substrs)
        {
            // Expected arguments are: index 1 for the label, index 2 for the ball radius in user
            // units, and optionally index 3 and 4 for the output and original parameter files.
            // Index 0 is not read. Both file names are set only when five or more arguments are
            // given.
            bool bRet = false;

            // Have the minimum number of parameters needed (3)
            if (substrs.Length >= 3)
            {
                bRet = true;
                try
                {
					// WARNING, not using the InvariantCulture conversion to double.
					double d = Convert.ToDouble(substrs[2]);

					// The radius is entered in user units
					_rRadius = DisplayFormat.TheInstance.UserUnitsToLinearUnits(d);
                    _sLabel = substrs[1];

                    if (substrs.Length >= 5)
                    {
                        _outputParameterFile = substrs[3];
                        _originalParameterFile = substrs[4];
                    }
                }
                catch (Exception)
                {
                    bRet = false;
                }
            }

            return bRet;
        }

        private void MeasureTbs()
        {
            try
            {
                // Add event handler support for position commands and tb commands
                _controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
                _controller.OnMeasuredToolingBall += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredToolingBall);
                ((IClrControllerInternal)_controller).OnConfiguration += new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(OnConfiguration);
                _controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);

                // Loop through the truth points
                _nbAttempts = 0;
                _frontside = true;

                DisplayFormat df = _controller.Session.Prefs.DisplayFormat;
                string diaStr = df.FormatLinearToString(df.LinearUnitsToUserUnits(_rRadius * 2.0));

                foreach (AzElRange ptNominal in _truthPoints)
                {
                    _nbAttempts++;

                    if (!_bKeepExecuting) break;

                    SendStatus(string.Format(Resources.MeasuringFrontTbDiameter, _nbAttempts, _truthPoints.Count, diaStr));

                    _nomPoint = ptNominal.ToAsiPoint3D();
                    // Position the tracker over tooling ball
                    _nCurCmd = _controller.SetPosition(ptNominal.Range - _rRadius, ptNominal.Az, ptNominal.El);
                    if (_nCurCmd < 0) EndMCMError(_nCurCmd, null);
                    if (!_bKeepExecuting) break;

                    // Wait for the event framework to let us know the command has finished
                    _eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);
                    if (_nCurCmd < 0) EndMCMError(_nCurCmd, null);
                    if (!_bKeepExecuting) break;

                    // Measure the tooling ball
                    _nCurCmd = _controller.MeasureToolingBall(_rRadius);
                    if (_nCurCmd < 0) EndMCMError(_nCurCmd, null);
                    if (!_bKeepExecuting) break;

                    // Wait for the event framework to let us know the command has finished
                    _eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);

                    if (!_bKeepExecuting) break;
                }

                // Loop through the truth points again back side
                _frontside = false;
                _nbAttempts = 0;
                foreach (AzElRange ptNominal in _truthPoints)
                {
                    _nbAttempts++;

                    if (!_bKeepExecuting) break;

                    // The back-side view is the front-side view flipped half a turn in azimuth.
                    // Adding or subtracting pi keeps the result within the -pi..+pi range. For
                    // example, an azimuth of -0.5 becomes 2.64, and 0.5 becomes -2.64.
                    double az = ptNominal.Az < 0 ? ptNominal.Az + Math.PI : ptNominal.Az - Math.PI;
                    // Elevation is mirrored through -pi/2. For example, an elevation of 0.2
                    // becomes -pi - 0.2, about -3.34.
                    double el = -Math.PI - ptNominal.El;
                    _nomPoint = new AzElRange(az, el, ptNominal.Range).ToAsiPoint3D();

                    SendStatus(string.Format(Resources.MeasuringBackTbDiameter, _nbAttempts, _truthPoints.Count, diaStr));

                    // Position the tracker over tooling ball
                    _nCurCmd = _controller.SetPosition(ptNominal.Range - _rRadius, az, el);
                    if (_nCurCmd < 0) EndMCMError(_nCurCmd, null);
                    if (!_bKeepExecuting) break;

                    // Wait for the event framework to let us know the command has finished
                    _eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);
                    if (_nCurCmd < 0) EndMCMError(_nCurCmd, null);
                    if (!_bKeepExecuting) break;

                    // Measure the tooling ball
                    _nCurCmd = _controller.MeasureToolingBall(_rRadius);
                    if (_nCurCmd < 0) EndMCMError(_nCurCmd, null);
                    if (!_bKeepExecuting) break;

                    // Wait for the event framework to let us know the command has finished
                    _eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);
                    if (!_bKeepExecuting) break;
                }

                if (!_bKeepExecuting)
                {
                    return;
                }

                // Nine or more measurements are needed before solving. Failed or low-quality balls
                // still count here, because they are recorded with zero confidence rather than
                // skipped.
                if (_toolingBallData.Measurements.Count > 8)
                {
                    // Get the Current Configuration
                    _settingConfig = false;
                    _nCurCmd = ((IClrControllerInternal)_controller).GetConfig(ConfigType.CONFIG_TYPE_COMPENSATION, true);
                    _eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);

                    // Create temporary tmapper with original parameters
                    TMapper tmOriginal = new TMapper();
                    tmOriginal.FromCfgCompensation(_cfgCompensationParms);

                    // Uncompensate the tooling ball measurement
                    foreach (ICalDriveFileMeasurement meas in _toolingBallData.Measurements)
                    {
                        // Measurements are un-compensated with the instrument's current
                        // parameters, so the solver works from raw observations.
                        meas.Calibrate(false, tmOriginal);
                    }

                    List<CalDriveFile> UnCompMeasurements = new List<CalDriveFile>();
                    UnCompMeasurements.Add(_toolingBallData);

                    List<AsiTransformationMatrix> origins = new List<AsiTransformationMatrix>();
                    origins.Add(new AsiTransformationMatrix());

                    List<CalibrationControlPt> controlPts;
                    CalibrationParameters calibrationParameters;
                    double confidence;

                    bool bResult = EvaluateMCMInternal(_controller.Session, tmOriginal, UnCompMeasurements, origins, _cfgCompensationParms, out controlPts, out calibrationParameters, out confidence, _outputParameterFile, _originalParameterFile);
                    if (bResult == true)
                    {
                        // store front and back side results
                        MList<AzElRangeQuality> frontstatus = new MList<AzElRangeQuality>();
                        MList<AzElRangeQuality> backstatus = new MList<AzElRangeQuality>();
                        for (int i = 0; i < _truthPoints.Count; ++i)
                        {
                            frontstatus.Add(new AzElRangeQuality(0, 0, 0, 0));
                            backstatus.Add(new AzElRangeQuality(0, 0, 0, 0));
                        }

                        foreach (CalibrationControlPt controlPt in controlPts)
                        {
                            AsiPoint3D truthXYZ = controlPt.TruthPt;
                            double xE = 0, yE = 0, zE = 0;
                            controlPt.CalculateErrorValues(calibrationParameters, out xE, out yE, out zE);

                            AsiPoint3D residual = new AsiPoint3D(truthXYZ.X + xE, truthXYZ.Y + yE, truthXYZ.Z + zE);
                            // IndexOf matches the measurement object itself, so each control point
                            // must carry the same measurement instance that was added to
                            // _toolingBallData.
                            int index = _toolingBallData.Measurements.IndexOf(controlPt.UnComp);


                            if (controlPt.UnComp.FrontSite)
                            {
                                frontstatus[index].Set(residual);
                                frontstatus[index].Quality = controlPt.UnComp.Confidence;
                            }
                            else
                            {
                                // Back-side measurements are appended after all front-side ones,
                                // so subtracting the truth point count maps each one onto the same
                                // slot as its front-side partner. For example, with 6 truth
                                // points, measurement 8 maps to back-side slot 2.
                                index -= _truthPoints.Count;
                                backstatus[index].Set(residual);
                                backstatus[index].Quality = controlPt.UnComp.Confidence;
                            }

                        }

                        // This is set before SetConfig, so the configuration reply does not
                        // replace _cfgCompensationParms.
                        _settingConfig = true;
                        // _cfgCompensationParms is sent to the instrument only after
                        // EvaluateMCMInternal has written the solved compensation into it, which
                        // happens only when the confidence was above 10.
                        _nCurCmd = ((IClrControllerInternal)_controller).SetConfig(_cfgCompensationParms);
#if CONTROLLER6
                        ((AlbeNex.LR.Comm6.Session)_controller.Session).LastCalibrationTime = DateTime.Now;
#else
                        ((AlbeNex.LR.Comm5.Session)_controller.Session).LastCalibrationTime = DateTime.Now;
#endif
                        _eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);

                        SendStatus(string.Format(Resources.CompletedMeasurementMCM, confidence));

                        // Send the completed signal for the GUI
                        CompleteMCM(frontstatus, backstatus);
                    }
                    else
                    {
                        int n = (int)ClrError.AlignmentConfidenceLevelOutOfRange;
                        string str = string.Format(Resources.FailedMCMConfidence, confidence);
                        EndMCMError(n, str);
                    }
                }
                else
                {
                    // Let user know they should try again.
                    if (_nbAttempts >= _truthPoints.Count)
                    {
                        int n = (int)ClrError.AlignmentConfidenceLevelOutOfRange;
                        string str = Resources.FailedToMeasureTB;
                        EndMCMError(n, str);
                    }

                }
             }
            catch (Exception ex)
            {
                // Any exception during measuring or solving is reported as a confidence failure
                // that carries the exception message.
                EndMCMError((int)ClrError.AlignmentConfidenceLevelOutOfRange, ex.Message);
            }
            finally
            {
                // Remove event handling registration
                _controller.OnPosition     -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
                _controller.OnMeasuredToolingBall -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredToolingBall);
                ((IClrControllerInternal)_controller).OnConfiguration -= new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(OnConfiguration);
                _controller.OnStop         -= new EventHandler<ClrEventArgs>(controller_OnStop);
            }
        }

        /// <summary>
        /// External wrapper for PID/Embedded Parameter Set calculations used in testing.
        /// </summary>
        /// <param name="session">Current Comm5.Session</param>
        /// <param name="tmOriginal">Original Embedded Paramter Set</param>
        /// <param name="UnCompMeasurements">List of CalDriveFile objects.</param>
        /// <param name="origins">List of AsiTransformationMatrix views.</param>
        /// <param name="finalCompensation">If confidence is good, will be the final Embedded Parameter Set</param>
        /// <param name="controlPts">Pass-thru of controlPoints list, used in MCM report</param>
        /// <param name="calibrationParameters">Pass-thru of calibrationParameters, used in MCM report</param>
        /// <param name="confidence">Confidence of computation. Must be > 10dB or finalCompensation will not be populated</param>
        /// <returns>true on success, otherwise false</returns>
        public bool EvaluateMCM(ISession session, ITMapper tmOriginal, List<ICalDriveFile> UnCompMeasurements, 
            List<AsiTransformationMatrix> origins, ICfgGeneric finalCompensation, out List<ICalibrationControlPt> controlPts, 
            out ICalibrationParameters calibrationParameters, out double confidence)
        {

            return EvaluateMCM(session, tmOriginal, UnCompMeasurements, origins, finalCompensation, out controlPts,
                out calibrationParameters, out confidence, string.Empty, string.Empty);
        }

        /// <summary>
        /// External wrapper for PID/Embedded Parameter Set calculations used in testing.
        /// </summary>
        /// <param name="session">Current Comm5.Session</param>
        /// <param name="tmOriginal">Original Embedded Paramter Set</param>
        /// <param name="UnCompMeasurements">List of CalDriveFile objects.</param>
        /// <param name="origins">List of AsiTransformationMatrix views.</param>
        /// <param name="finalCompensation">If confidence is good, will be the final Embedded Parameter Set</param>
        /// <param name="controlPts">Pass-thru of controlPoints list, used in MCM report</param>
        /// <param name="calibrationParameters">Pass-thru of calibrationParameters, used in MCM report</param>
        /// <param name="confidence">Confidence of computation. Must be > 10dB or finalCompensation will not be populated</param>
        /// <param name="outputParameterFile">The output parameter file. If provided, the file will contain the calculated parameter values.</param>
        /// <param name="originalParameterFile">The original parameter file. If provided, the file will contain the original parameter values.</param>
        /// <returns>true on success, otherwise false</returns>
        public bool EvaluateMCM(ISession session, ITMapper tmOriginal, List<ICalDriveFile> UnCompMeasurements,
            List<AsiTransformationMatrix> origins, ICfgGeneric finalCompensation, out List<ICalibrationControlPt> controlPts,
            out ICalibrationParameters calibrationParameters, out double confidence, string outputParameterFile, string originalParameterFile)
        {
            List<CalDriveFile> UnCompMeasurements2 = new List<CalDriveFile>();
            foreach(ICalDriveFile driveFile in UnCompMeasurements)
            {
                // Entries that are not CalDriveFile become null here.
                UnCompMeasurements2.Add(driveFile as CalDriveFile);
            }
            CfgCompensation finalCompensation2 = finalCompensation as CfgCompensation;
            List<CalibrationControlPt> controlPts2;
            CalibrationParameters calibrationParameters2;
            bool bRes = EvaluateMCMInternal(session, (TMapper)tmOriginal, UnCompMeasurements2, 
                origins, finalCompensation2, out controlPts2, out calibrationParameters2, 
                out confidence, outputParameterFile, originalParameterFile);
            
            controlPts = new List<ICalibrationControlPt>();
            if (bRes)
            {
                foreach (CalibrationControlPt controlPt in controlPts2)
                {
                    controlPts.Add(controlPt);
                }
                calibrationParameters = calibrationParameters2; 
            }
            else
            {
                calibrationParameters = null;
            }
            return bRes;
        }

        /// <summary>
        /// As above, and also hands back the MCM delta: the solved compensation minus the original
        /// one, angular terms converted from degrees to radians (null when the evaluation fails).
        /// </summary>
        public bool EvaluateMCM(ISession session, ITMapper tmOriginal, List<ICalDriveFile> UnCompMeasurements,
            List<AsiTransformationMatrix> origins, ICfgGeneric finalCompensation, out List<ICalibrationControlPt> controlPts,
            out ICalibrationParameters calibrationParameters, out double confidence, string outputParameterFile, string originalParameterFile,
            out MCMDelta outDelta)
        {
            bool bRes = EvaluateMCM(session, tmOriginal, UnCompMeasurements, origins, finalCompensation, out controlPts,
                out calibrationParameters, out confidence, outputParameterFile, originalParameterFile);
            outDelta = bRes ? Delta(tmOriginal as TMapper, finalCompensation as CfgCompensation) : null;
            return bRes;
        }

        /// <summary>
        /// As EvaluateMCMInternal, and also hands back the MCM delta (null when the evaluation fails).
        /// </summary>
        internal static bool EvaluateMCMInternal(ISession session, TMapper tmOriginal, List<CalDriveFile> UnCompMeasurements,
            List<AsiTransformationMatrix> origins, CfgCompensation finalCompensation, out List<CalibrationControlPt> controlPts,
            out CalibrationParameters calibrationParameters, out double confidence, string outputParameterFile, string originalParameterFile,
            out MCMDelta outDelta)
        {
            bool bRes = EvaluateMCMInternal(session, tmOriginal, UnCompMeasurements, origins, finalCompensation, out controlPts,
                out calibrationParameters, out confidence, outputParameterFile, originalParameterFile);
            outDelta = bRes ? Delta(tmOriginal, finalCompensation) : null;
            return bRes;
        }

        /// <summary>
        /// The solved compensation minus the original one, angular terms converted from degrees to
        /// radians; null without both.
        /// </summary>
        private static MCMDelta Delta(TMapper original, CfgCompensation final)
        {
            MCMDelta outDelta = null;
            if (final != null && original != null)
            {
                const double D2R = System.Math.PI / 180.0;
                TMapper solved = new TMapper();
                solved.FromCfgCompensation(final);
                outDelta = new MCMDelta()
                {
                    A1 = (solved.dA1 - original.dA1) * D2R,
                    A2 = (solved.dA2 - original.dA2) * D2R,
                    A3 = (solved.dA3 - original.dA3) * D2R,
                    D1 = (solved.dD1 - original.dD1),
                    Ax = (solved.dAx - original.dAx) * D2R,
                    Ay = (solved.dAy - original.dAy) * D2R,
                    X0 = (solved.dX0 - original.dX0),
                    Y0 = (solved.dY0 - original.dY0),
                    Az_AzC = (solved.dAz_AzC - original.dAz_AzC) * D2R,
                    Az_AzS = (solved.dAz_AzS - original.dAz_AzS) * D2R,
                    Az_2AzC = (solved.dAz_2AzC - original.dAz_2AzC) * D2R,
                    Az_2AzS = (solved.dAz_2AzS - original.dAz_2AzS) * D2R,
                    El_ElS = (solved.dEl_ElS - original.dEl_ElS) * D2R,
                    El_ElC = (solved.dEl_ElC - original.dEl_ElC) * D2R,
                    El_2AzC = (solved.dEl_2AzC - original.dEl_2AzC) * D2R,
                    El_2AzS = (solved.dEl_2AzS - original.dEl_2AzS) * D2R,
                    C_Minus = (solved.dC_minus - original.dC_minus) * D2R
                };
            }
            return outDelta;
        }

        /// <summary>
        /// Wrapper function for PID/Embedded Parameter Set calculations. Calls EvaluateMCMInternal
        /// with default values for outputParameterFile & originalParameterFile.
        /// </summary>
        internal static bool EvaluateMCMInternal(ISession session, TMapper tmOriginal, List<CalDriveFile> UnCompMeasurements, 
            List<AsiTransformationMatrix> origins, CfgCompensation finalCompensation, out List<CalibrationControlPt> controlPts, 
            out CalibrationParameters calibrationParameters, out double confidence)
        {
            return EvaluateMCMInternal(session, tmOriginal, UnCompMeasurements, 
                origins, finalCompensation, out controlPts, 
                out calibrationParameters, out confidence, string.Empty, string.Empty);
        }

        /// <summary>Evaluate the MCM.
        ///
        ///	Calls the methods that compute and apply compensation values to the
        ///	tracker.  This is normally invoked when a MCM has finished.</summary>
        internal static bool EvaluateMCMInternal(ISession session, TMapper tmOriginal, List<CalDriveFile> UnCompMeasurements, 
            List<AsiTransformationMatrix> origins, CfgCompensation finalCompensation, out List<CalibrationControlPt> controlPts, 
            out CalibrationParameters calibrationParameters, out double confidence, string outputParameterFile, string originalParameterFile)
        {
            bool success = false;
            controlPts = null;
            calibrationParameters = null;
            confidence = 0;

            // create calibration solver.
            CalibrationSolver calibrationSolver = new CalibrationSolver(UnCompMeasurements);

            // set parameters
            CalibrationParameters calibrationParameters1 = new CalibrationParameters(tmOriginal, UnCompMeasurements, origins);

            // The first six parameters for each origin, that is the pose of each view, are always
            // solved. All the others are off unless they are named below.
            for (int i = 0; i < (origins.Count * 6); i++)
            {
                calibrationParameters1.SolvingParameters[i].ToBeSolved = true;
            }
            for (int i = origins.Count * 6; i < calibrationParameters1.SolvingParameters.Count; i++)
            {
                calibrationParameters1.SolvingParameters[i].ToBeSolved = false;
            }
            calibrationParameters1.SolvingParameters["Solve_A1"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_A2"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_A3"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_D1"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_Ax"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_Ay"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_X0"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_Y0"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_Az_AzC"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_Az_AzS"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_Az_2AzC"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_Az_2AzS"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_El_ElS"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_El_ElC"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_El_2AzC"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_El_2AzS"].ToBeSolved = true;
            calibrationParameters1.SolvingParameters["Solve_C_Minus"].ToBeSolved = true;

            List<SolvingParameter> orderList = new List<SolvingParameter>();
            List<double> orderErrors = new List<double>();

            double orgRMS;
            bool toPass = (calibrationSolver.Solve(calibrationParameters1, orderList, orderErrors, out orgRMS));
            // 0 means the solver converged and 2 means it failed. Only 0 goes on to build a
            // solution.
            int ret = toPass ? 0 : 2;

            if (ret == 0)
            {
                // Create a final compensation mapper
                TMapper finalmapper = new TMapper();
                calibrationSolver.GetSolution(calibrationParameters1, finalmapper);
                CfgCompensation finalcomp = new CfgCompensation(session.FirmwareVersion);
                finalmapper.ToCfgCompensation(finalcomp);

                AsiPoint3DCollection controlPoints = new AsiPoint3DCollection();
                AsiPoint3DCollection residualPIDOnlyPoints = new AsiPoint3DCollection();
                AsiPoint3DCollection compensatedPoints = new AsiPoint3DCollection();
                AsiPoint3DCollection measuredPoints = new AsiPoint3DCollection();
                List<AzElRange> unCompmeasuredPoints = new List<AzElRange>();
                List<double> temperatures = new List<double>();
                List<double> confidences = new List<double>();
                foreach (CalibrationControlPt controlPt in calibrationSolver.ControlPts)
                {
                    AsiPoint3D truthXYZ = controlPt.TruthPt;
                    double xE = 0, yE = 0, zE = 0;
                    controlPt.CalculateErrorValues(calibrationParameters1, out xE, out yE, out zE);

                    AsiPoint3D residual = new AsiPoint3D(truthXYZ.X + xE, truthXYZ.Y + yE, truthXYZ.Z + zE);

                    residualPIDOnlyPoints.Add(controlPt.ViewOrigin(calibrationParameters1));
                    controlPoints.Add(truthXYZ);
                    compensatedPoints.Add(residual);
                    measuredPoints.Add(controlPt.UnComp.Point.Clone() as AsiPoint3D);
                    unCompmeasuredPoints.Add(controlPt.UnComp.AER.Clone() as AzElRange);
                    temperatures.Add(controlPt.UnComp.Temperature);
                    confidences.Add(controlPt.UnComp.Confidence);
                }

                // Find the transformation between the control and measured points
                AsiLeastSquaresTransformation ls = new AsiLeastSquaresTransformation();
                ls.FitWithScale = false;
                for (int i = 0; i < measuredPoints.Count; ++i)
                {
                    ls.AddControlPoint(measuredPoints[i], controlPoints[i]);
                }

                double T = 0;
                AsiTransformationMatrix m = new AsiTransformationMatrix();
                AsiVectorN rms = new AsiVectorN(6);
                // T is the confidence of the rigid fit without scale between the measured and
                // truth points, before compensation. It is written to the report as
                // OriginalConfidence and does not affect success.
                if (ls.GenerateTransformationFromControlToMeasured(ref m, ref rms))
                {
                    AsiPoint3DCollection predicted = new AsiPoint3DCollection();
                    AsiPoint3DCollection targets = new AsiPoint3DCollection();
                    AsiPoint3DCollection measured = new AsiPoint3DCollection();

                    AsiPoint3D orig = m.Multiply(new AsiPoint3D());
                    for (int i = 0; i < ls.NumControlPts; i++)
                    {
                        double ix = 0, iy = 0, iz = 0;
                        ls.GetPointErrorX(i, ref ix);
                        ls.GetPointErrorY(i, ref iy);
                        ls.GetPointErrorZ(i, ref iz);

                        AsiPoint3D co = controlPoints[i];
                        // predicted is the control point displaced by the point error.
                        predicted.Add(new AsiPoint3D(co.X + ix, co.Y + iy, co.Z + iz));
                        targets.Add(co);
                        measured.Add(orig);
                    }

                    T = CalibrationSolver.ComputeConfidence(measured, targets, predicted);
                }

                // This confidence decides success. It compares the compensated residuals with the
                // truth points, relative to the origin-only predictions.
                confidence = CalibrationSolver.ComputeConfidence(residualPIDOnlyPoints, controlPoints, compensatedPoints);

                // Save the id figures
                DateTime now = DateTime.Now;
                string bouldertop = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string bottomhalf = @"AlbeNex\Laser Radar\Application\MCM";
                string mydocsMCMdir = Path.Combine(bouldertop, bottomhalf);

                string dataDir = mydocsMCMdir;
                string dirname = "MCMC-{0}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}-{6}";

                // The report folder is named by local time down to the millisecond, so runs do not
                // overwrite each other's reports.
                dirname = Path.Combine(dataDir, string.Format(dirname, now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Millisecond));
                // Errors while writing reports are swallowed on purpose, so a file problem never
                // blocks storing the new compensation.
                try
                {
                    Directory.CreateDirectory(dirname);
                    string originalParametersName = dirname + @"\" + "OriginalParameters.txt";
                    string finalParametersName = dirname + @"\" + "FinalParameters.txt";
                    string deltasName = dirname + @"\" + "DeltaParameters.txt";
                    string observationsName = dirname + @"\" + "Observations.txt";

                    tmOriginal.WriteEmbParamFile(originalParametersName);
                    finalmapper.WriteEmbParamFile(finalParametersName);
                    WriteUserDefinedParameterFile(finalmapper, outputParameterFile);
                    WriteUserDefinedParameterFile(tmOriginal, originalParameterFile);

                    StreamWriter dfs = new StreamWriter(deltasName);
                    dfs.WriteLine("Parameter\tStart\tComputeValue\tDelta\tMetric");
                    foreach (SolvingParameter param in calibrationParameters1.SolvingParameters)
                    {
                        if (param.ToBeSolved)
                        {
                            dfs.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}\t{1:F12}\t{2:F12}\t{3:F12}\t{4:F12}", param.ToString(), param.BeginningValue, param.ComputedValue, param.ComputedValue - param.BeginningValue, param.Metric));
                        }
                    }

                    dfs.WriteLine("Order\tRMS");
                    dfs.WriteLine(string.Format(CultureInfo.InvariantCulture, "Original\t{0:F12}", orgRMS));
                    for (int i = 0; i < orderList.Count; ++i)
                    {
                        dfs.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}\t{1:F12}", orderList[i].ToString(), orderErrors[i]));
                    }

                    dfs.WriteLine(string.Format(CultureInfo.InvariantCulture, "OriginalConfidence\t{0:F3}", T));
                    dfs.WriteLine(string.Format(CultureInfo.InvariantCulture, "Confidence\t{0:F3}", confidence));


                    dfs.Close();

                    dfs = new StreamWriter(observationsName);
                    dfs.WriteLine("View\tPt\tPtID\tRangeRaw(m)\tAzRaw(rad)\tElRaw(rad)\tRangeComp(m)\tAzComp(rad)\tElComp(rad)\tRangeTruth(m)\tAzTruth(rad)\tElTruth(rad)\tRangeDelta(m)\tAzDelta(rad)\tElDelta(rad)\tXRaw(m)\tYRaw(m)\tZRaw(m)\tXComp(m)\tYComp(m)\tZComp(m)\tXTruth(m)\tYTruth(m)\tZTruth(m)\tXDelta(m)\tYDelta(m)\tZDelta(m)\tTemperature(F)\tConfidence(dB)");
                    // The lists built above share the order of calibrationSolver.ControlPts, so
                    // index i refers to the same point in every list.
                    for (int i = 0; i < compensatedPoints.Count; ++i)
                    {
                        CalibrationControlPt ctrlPt = calibrationSolver.ControlPts[i];
                        int viewNum = 0;
                        int ptNum = 0;
                        string ptID = "";
                        foreach (CalDriveFile uncomp in UnCompMeasurements)
                        {
                            if (uncomp.Measurements.Contains(ctrlPt.UnComp))
                            {
                                // View and point numbers are 1-based in the report. They stay 0
                                // when the measurement is not found in any view.
                                viewNum = UnCompMeasurements.IndexOf(uncomp) + 1;
                                ptNum = uncomp.Measurements.IndexOf(ctrlPt.UnComp) + 1;
                                ptID = ctrlPt.UnComp.TargetName;
                                break;
                            }
                        }
                        AsiPoint3D truthXyz = controlPoints[i];
                        AsiPoint3D uncompXyz = unCompmeasuredPoints[i].ToAsiPoint3D();
                        AsiPoint3D compXyz = compensatedPoints[i];

                        AzElRange truthAzREl = new AzElRange(truthXyz);
                        AzElRange uncompDriveDisplayAzREl = unCompmeasuredPoints[i];
                        AzElRange compAzREl = new AzElRange(compXyz);

                        // The view, point and id columns come first in the file but are passed
                        // last, as arguments 26 to 28.
                        dfs.WriteLine(string.Format(CultureInfo.InvariantCulture, "{26}\t{27}\t{28}\t{0:F12}\t{1:F12}\t{2:F12}\t{3:F12}\t{4:F12}\t{5:F12}\t{6:F12}\t{7:F12}\t{8:F12}\t{9:F12}\t{10:F12}\t{11:F12}\t{12:F12}\t{13:F12}\t{14:F12}\t{15:F12}\t{16:F12}\t{17:F12}\t{18:F12}\t{19:F12}\t{20:F12}\t{21:F12}\t{22:F12}\t{23:F12}\t{24:F12}\t{25:F12}",
                            uncompDriveDisplayAzREl.Range, uncompDriveDisplayAzREl.Az, uncompDriveDisplayAzREl.El,
                            compAzREl.Range, compAzREl.Az, compAzREl.El,
                            truthAzREl.Range, truthAzREl.Az, truthAzREl.El,
                            compAzREl.Range - truthAzREl.Range, compAzREl.Az - truthAzREl.Az, compAzREl.El - truthAzREl.El,
                            uncompXyz.X, uncompXyz.Y, uncompXyz.Z,
                            compXyz.X, compXyz.Y, compXyz.Z,
                            truthXyz.X, truthXyz.Y, truthXyz.Z,
                            compXyz.X - truthXyz.X, compXyz.Y - truthXyz.Y, compXyz.Z - truthXyz.Z,
                            temperatures[i], confidences[i], viewNum, ptNum, ptID));
                    }

                    dfs.Close();
                }
                catch (Exception)
                {
                }

                // double check with our final azel evaluation
                if (confidence > 10.0)
                {
                    finalmapper.ToCfgCompensation(finalCompensation);
                    controlPts = calibrationSolver.ControlPts;
                    calibrationParameters = calibrationParameters1;
                    success = true;
                }
            }
            return success;
        }

		/// <summary>Sends a status.</summary>
		/// <param name="str">The string.</param>
		private void SendStatus(string str)
		{
            MCMCalibrationProgressActionData DataPacket = new MCMCalibrationProgressActionData(_sLabel, str, ClrError.Success, "");
            FireEventProgress(DataPacket);
		}

		/// <summary>Completes the MCM.</summary>
        private void CompleteMCM(MList<AzElRangeQuality> frontside, MList<AzElRangeQuality> backside)
		{
            MCMCalibrationActionData dataPacket = new MCMCalibrationActionData(_sLabel, frontside, backside, ClrError.Success, "");
			FireEventDone(dataPacket);
            // This stops any loop that is still running from sending further commands.
            _bKeepExecuting = false;
		}

		/// <summary>Ends the MCM with an error.</summary>
		/// <param name="n">The Error Code.</param>
		/// <param name="str">The Error Description.</param>
		private void EndMCMError(int n, string str)
		{
            MCMCalibrationActionData dataPacket = new MCMCalibrationActionData(_sLabel, new MList<AzElRangeQuality>(), new MList<AzElRangeQuality>(), (ClrError)n, str);
			FireEventDone(dataPacket);
            _bKeepExecuting = false;
		}

        private static void WriteUserDefinedParameterFile(TMapper tMapper, string parameterFile)
        {
            // A null or empty path means no extra parameter file is requested.
            if (string.IsNullOrEmpty(parameterFile))
            {
                // Nothing to do
                return;
            }
            try
            {
                // A relative path is resolved against the current working directory.
                if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(parameterFile))))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(parameterFile)));
                }
            }
            catch (Exception)
            {
                // Ignore inablity to create directory to store the parameter file
                return;
            }
            tMapper.WriteEmbParamFile(Path.GetFullPath(parameterFile));
        }
    }
}
