/*
 * Runs a relative MCM calibration or validation. It drives the controller to every truth point of
 * every view and measures the tooling ball there, then does the same from the reversed backsight
 * pose, over a configured number of passes, and averages and solves for compensation parameters.
 * Execute either starts the MeasureTbs worker thread or, in import mode, passes files chosen by
 * the user straight to EvaluateRelativeMCM. The worker and the controller event handlers share
 * _nCurCmd, _pass, _view, _frontside and _nomPoint, and hand off through a single AutoResetEvent.
 * The worker issues a command, stores its transaction ID, and blocks until the handler for the
 * matching reply signals it. Outcomes are reported through the progress and done events raised by
 * SendStatus, CompleteMCM and EndMCMError.
 */
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6.Properties;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Xml;
using System.Resources;
using System.Windows.Forms;

namespace AlbeNex.LR.Controller6.Actions
{
    /// <summary>
    /// class to perform relative MCM calibration/validation measurement
    /// </summary>
    internal class RelativeMCMCalibrationAction : Action, IRelativeMCMCalibrationAction
    {
        /// <summary>
        /// string label identifying this test
        /// </summary>
        private string _sLabel = "RelativeMCMCalibration";

        /// <summary>
        /// The controller for running this test
        /// </summary>
        IClrController _controller = null;

        /// <summary>
        /// this is the radius of the tooling ball the check sphere
        /// </summary>
        double _rRadius = 0;

        /// <summary>
        /// this is the actual work thread
        /// </summary>
        Thread _threadWorker = null;

        /// <summary>
        /// Cleared by a stop request, by CompleteMCM and by EndMCMError; the worker tests it
        /// between every command and wait and sends no further commands once it is false. Execute
        /// sets it back to true at the start of each run.
        /// </summary>
        bool _bKeepExecuting = true;

        /// <summary>
        /// for event coordination
        /// </summary>
        readonly AutoResetEvent _eventContinue = new AutoResetEvent(false);

        /// <summary>
        /// number of attempts to measure the target
        /// </summary>
        int _nbAttempts = 0;

        /// <summary>
        /// measurement data
        /// </summary>
        MList<MList<CalDriveFile>> _toolingBallData = new MList<MList<CalDriveFile>>(); // accumulate tooling ball measurements without backsight envtemp and without regard for confidence thresholds per pass

        /// <summary>
        /// truth data
        /// </summary>
        MList<MList<AzElRange>> _truthPoints = new MList<MList<AzElRange>>(); // truth points for front and back, AE

        /// <summary>
        /// current command ID
        /// </summary>
        int _nCurCmd = 0;

        /// <summary>
        /// current setting
        /// </summary>
        AsiPoint3D _nomPoint = null;

        /// <summary>
        /// current position and backsight position flag
        /// </summary>
        bool _frontside = true;

        /// <summary>
        /// flag to guard when setting controller configuration
        /// </summary>
        bool _settingConfig = false;

        /// <summary>
        /// new compensation
        /// </summary>
        CfgCompensation _cfgCompensationParms = null;

        /// <summary>
        /// Which controller position (viewpoint) is currently being measured?
        /// </summary>
        int _view = 0;

        /// <summary>
        /// pass
        /// </summary>
        int _pass = 0;

        /// <summary>
        /// validate confidence instead of calibrating
        /// </summary>
        private bool _validateConfidence = false;

        ResourceManager _resources = null;

        /// <summary>
        /// import original data flag
        /// </summary>
        bool _importData = false;

        /// <summary>
        /// Solve list from user prefs will tell us which parameters to solve during the relative calibration process.
        /// </summary>
        private static List<string> _solveList = new List<string>();

        /// <summary>
        /// Only loads the resource manager; the measurement state keeps its defaults until Execute
        /// runs.
        /// </summary>
        public RelativeMCMCalibrationAction()
        {
            _resources = new ResourceManager("AlbeNex.LR.Controller6.Properties.Resources", typeof(SelfTest).Assembly);
        }

        /// <summary>
        /// radius of the tooling ball the check sphere
        /// </summary>
        [TypeConverter(typeof(AlbeNex.LR.Controller.LinearConverter))]
        [Category("Parameters")]
        [Description("The known radius of the tooling balls")]
        public double Radius
        {
            get { return _rRadius; }
            // Stored in internal linear units; SetParameters converts from user units before
            // storing, and MeasureTbs subtracts this value from every commanded range.
            set { _rRadius = value; }
        }

        /// <summary>
        /// The label is copied into every progress and done event, so changing it during a run
        /// changes the name on later messages.
        /// </summary>
        [Category("Parameters")]
        [Description("The name for the results")]
        public string Label
        {
            get { return _sLabel; }
            set { _sLabel = value; }
        }

        /// <summary>
        /// flag to validate confidence
        /// </summary>
        public bool ValidateConfidence
        {
            get
            {
                return (_validateConfidence);
            }
            set
            {
                // Read when Execute runs: true selects the validation pass count and the optional
                // backsight, and switches off every solving parameter in EvaluateRelativeMCM.
                _validateConfidence = value;
            }
        }

        /// <summary>
        /// nominal locations of truth points
        /// </summary>
        [Category("Parameters")]
        [Description("The nominal location of truth points")]
        public MList<MList<AzElRange>> TruthPoints
        {
            // Getter only, so callers fill the returned list in place; the outer list holds one
            // entry per view and the inner list that view's points, and both the measurement
            // layout and the backsight index offset follow this order.
            get { return _truthPoints; }
        }

        /// <summary>
        /// import data
        /// </summary>
        [Category("Parameters")]
        [Description("Import Data, Bypass Data Collection")]
        public bool ImportData
        {
            get
            {
                return (_importData);
            }
            set
            {
                // When true, Execute skips measuring and asks the user for files instead.
                _importData = value;
            }
        }

        /// <summary>
        /// execute the relative MCM calibration, or evaluate imported data when requested
        /// </summary>
        /// <param name="controller">device to execute the action on</param>
        public override void Execute(IClrController controller)
        {
            // Reset per run so that a repeated Execute starts at the first view with the stop flag
            // cleared.
            _controller = controller;
            _bKeepExecuting = true;
            _view = 0;

            if (_controller != null && _controller.Session != null)
            {
                // _solveList is static, so the most recent Execute decides which parameters every
                // later EvaluateRelativeMCM call solves, including calls made without an instance.
                _solveList = _controller.Session.Prefs.RelativeMCMSolveList;
            }
            
            // Import mode runs synchronously on the calling thread: the file dialog, the solve and
            // the final done event all happen before Execute returns.
            if (_importData)
            {
                TMapper importTM;
                MList<ICalDriveFile> importData;
                // importData stays empty when the dialog is cancelled or reading fails, which
                // leads to the failure report below.
                ImportDataFromFile(out importTM, out importData);

                if (importData.Count > 0)
                {
                    double confidence;
                    List<CalibrationRelativeMCMControlPt> controlPts;
                    // importedData is passed as true, so EvaluateRelativeMCM writes its files but
                    // never returns true here, and the run ends in the second branch.
                    if (EvaluateRelativeMCM(_controller.Session, importTM, importData, null, _validateConfidence, _controller.Session.Prefs.RelativeMCMCalibrationQuality, true, out controlPts, out confidence))
                    {
                        // This branch also reports through EndMCMError, with its own code and an
                        // empty message.
                        int n = -10000;
                        string str = "";
                        EndMCMError(n, str);
                        return;
                    }
                    else
                    {
                        int n = -10002;
                        string str = string.Format(Resources.FailedMCM, 0.0);
                        EndMCMError(n, str);
                        return;
                    }
                }
                else
                {
                    // An empty import ends the same way as a failed evaluation.
                    int n = -10002;
                    string str = string.Format(Resources.FailedMCM, 0.0);
                    EndMCMError(n, str);
                    return;
                }
            }
            else
            {
                // The buffer is cleared and rebuilt so that every [pass][view] slot exists before
                // the worker starts, because OnMeasuredToolingBall indexes it directly and adds no
                // slots.
                _toolingBallData.Clear();

                // The pass count comes from the validation or the calibration preference depending
                // on the mode, and MeasureTbs reads the same preference, so both agree. Example: 3
                // passes and 2 views give 3 lists of 2 empty CalDriveFile objects.
                int nnPasses = _validateConfidence ? _controller.Session.Prefs.RelativeMCMValidationPasses : _controller.Session.Prefs.RelativeMCMCalibrationPasses;
                for (int p = 0; p < nnPasses; ++p)
                {
                    _toolingBallData.Add(new MList<CalDriveFile>());
                    foreach (MList<AzElRange> vp in _truthPoints)
                    {
                        _toolingBallData[p].Add(new CalDriveFile());
                    }
                }
                // The worker does the measuring so that Execute returns at once; completion is
                // reported later through the done event.
                _threadWorker = new Thread(new ThreadStart(MeasureTbs));
                _threadWorker.Start();
                return;
            }
        }


        /// <summary>
        /// receive event from the controller
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // Replies for other transactions are ignored, so only the reply to the command the
            // worker is waiting on can release it.
            if (_nCurCmd == e.TransID)
            {
                if (!e.Success)
                {
                    // A failed reply overwrites the transaction ID with the error code; after
                    // waking, the worker tests _nCurCmd for a negative value.
                    _nCurCmd = (int)e.Error.ErrorCode;
                }
                // The event is signalled after the update, so the released worker already sees any
                // error code.
                _eventContinue.Set();
            }
            return;
        }

        /// <summary>
        /// receive event from the controller
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (_nCurCmd == e.TransID)
            {
                // One record is built per matching reply and added even on failure, so each pass
                // collects one entry per visited point.
                CalDriveFileMeasurement calDriveFileMeasurement = new CalDriveFileMeasurement();

                // _frontside, _nomPoint, _pass and _view are read here on the event thread; the
                // worker waits on the event before changing them, which ties the record to the
                // commanded point.
                calDriveFileMeasurement.FrontSite = _frontside;
                // The head temperature from the latest environment reading goes through
                // CelsiusToFahrenheit; 24.0 is used when there is no reading.
                calDriveFileMeasurement.Temperature = DisplayFormat.CelsiusToFahrenheit(_controller.Session.MostRecentEnvironment != null ? _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0);
                calDriveFileMeasurement.MeasurementComplete = true;

                // A failed transaction or a quality of 50 or less stores a zero reading with zero
                // confidence, and the averaging step skips any entry whose confidence is not above
                // 50. Example: quality 50.0 is rejected and 50.1 is kept.
                if (!e.Success || e.Txn.Quality <= 50.0)
                {
                    calDriveFileMeasurement.AER = new AzElRange(0, 0, 0);
                    calDriveFileMeasurement.Confidence = 0;
                    calDriveFileMeasurement.Point = calDriveFileMeasurement.AER.ToAsiPoint3D();
                    calDriveFileMeasurement.PointNom = _nomPoint.Clone() as AsiPoint3D;
                }
                else
                {
                    // Accepted readings keep the reported azimuth, elevation and range, and use
                    // the quality as their confidence.
                    calDriveFileMeasurement.AER = new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1);
                    calDriveFileMeasurement.Confidence = e.Txn.Quality;
                    calDriveFileMeasurement.Point = calDriveFileMeasurement.AER.ToAsiPoint3D();
                    calDriveFileMeasurement.PointNom = _nomPoint.Clone() as AsiPoint3D;
                }

                // The same cut-off triggers a status message naming the side; the figures shown
                // are the running attempt count and the number of views.
                if (calDriveFileMeasurement.Confidence <= 50)
                {
                    // this is how we want to handle the failed tooling balls during the automatic MCM calibration routine. 
                    SendStatus(
                        string.Format(_frontside ?
                                        Resources.FailedMCMFrontSide :
                                        Resources.FailedMCMBackSide,
                            _nbAttempts, _truthPoints.Count)
                            );
                }

                // Each [_pass][_view] slot collects front readings first and back readings after
                // them, in the order the worker visits points; control point indices rely on this
                // layout later.
                _toolingBallData[_pass][_view].Measurements.Add(calDriveFileMeasurement);
                _eventContinue.Set();
            }
            return;
        }

        /// <summary>
        /// receive event from the controller
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnConfiguration(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
        {
            if (_nCurCmd == e.TransID)
            {
                // A reply to a write releases the worker, and a failed reply replaces _nCurCmd
                // with the error code. Only a successful read replaces _cfgCompensationParms.
                if (!e.Success)
                {
                    _nCurCmd = (int)e.Error.ErrorCode;
                }
                // The worker clears _settingConfig before GetConfig and sets it before SetConfig,
                // so the reply to a write cannot replace the parameters being written. If
                // ConfigData is not a CfgCompensation, the as cast stores null.
                if (e.Success && !_settingConfig)
                {
                    // we just read the configuration - retrieve the parameters
                    _cfgCompensationParms = (e.Txn.ConfigData as CfgCompensation);
                }
                _eventContinue.Set();
            }
            return;
        }

        /// <summary>
        /// stop action
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">event args</param>
        void controller_OnStop(object sender, ClrEventArgs e)
        {
            // Clearing the flag stops the worker at its next check. The event is not signalled, so
            // a worker blocked in WaitOne resumes only on a reply or after the 120-second timeout.
            _bKeepExecuting = false;
            // The stop is reported at once as a done event carrying the stop error, raised on the
            // thread that raised OnStop.
            EndMCMError(unchecked((int) ClrError.UserEventRequestedStop), ErrorLookup.ErrorToString(ClrError.UserEventRequestedStop));
        }

        /// <summary>
        /// Actions are typically setup through the GUI.  One can also modify the CLI file that is used to
        /// queue up actions
        /// </summary>
        /// <param name="substrs">pass in the parameters that will be used to perform the action</param>
        /// <returns>true if successful, failure otherwise</returns>
        public override bool SetParameters(string[] substrs)
        {
            // At least three entries are required: index 1 is the label and index 2 the radius in
            // user units, while index 0 is not read. With fewer entries the method returns false
            // and changes nothing.
            bool bOK = false;

            if (substrs.Length >= 3)
            {
                bOK = true;
                try
                {
                    double d;
                    d = Convert.ToDouble(substrs[2]);
                    _rRadius = DisplayFormat.TheInstance.UserUnitsToLinearUnits(d);
                    _sLabel = substrs[1];
                }
                catch (Exception)
                {
                    bOK = false;
                }
            }

            return (bOK);
        }

        /// <summary>
        /// worker thread to measure as many tooling balls as required, not including backsights for environmental correction
        /// </summary>
        private void MeasureTbs()
        {
            try
            {
                // Runs on the worker thread. Every exit, including one through an exception,
                // passes through the finally block that detaches the four handlers.
                DisplayFormat dm = _controller.Session.Prefs.DisplayFormat;
                int nnPasses = _validateConfidence ? _controller.Session.Prefs.RelativeMCMValidationPasses : _controller.Session.Prefs.RelativeMCMCalibrationPasses;

                // The handlers are attached here rather than in Execute, so they are live only for
                // the duration of this worker run.
                _controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
                _controller.OnMeasuredToolingBall += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredToolingBall);
                (_controller as IClrControllerInternal).OnConfiguration += new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(OnConfiguration);
                _controller.OnStop += new EventHandler<ClrEventArgs>(controller_OnStop);

                // The status shows the ball diameter, twice the stored radius, in user units.
                string s1 = dm.FormatLinearToString(dm.LinearUnitsToUserUnits(_rRadius * 2));
                SendStatus(string.Format(_validateConfidence ? Resources.RMCMValidationToolingBall : Resources.RMCMCalibrationToolingBall, s1));

                // The total number of points across all views serves only as the denominator of
                // the per-point status. Example: views of 4 and 5 points give 9.
                int nnTbs = 0;
                _view = 0;
                while (_view < _truthPoints.Count)
                {
                    nnTbs += _truthPoints[_view].Count;
                    ++_view;
                }

                // _pass and _view are fields, not locals, because OnMeasuredToolingBall uses them
                // to choose the slot for each incoming reading.
                for (_pass = 0; _pass < nnPasses; ++_pass)
                {
                    // _nbAttempts restarts for each side of each pass and counts points across all
                    // views.
                    _nbAttempts = 0;
                    _frontside = true;

                    for (_view = 0; _view < _truthPoints.Count; ++_view)
                    {
                        foreach (AzElRange vp in _truthPoints[_view])
                        {
                            ++_nbAttempts;

                            if (!_bKeepExecuting)
                            {
                                // break leaves only this foreach. The view and pass loops keep
                                // running, but each later inner loop breaks at its first check, so
                                // no more commands are sent.
                                break;
                            }
                            SendStatus(string.Format(Resources.RelativeMeasuringFrontTb, _nbAttempts, nnTbs, _pass + 1, nnPasses));

                            // _nomPoint must be set before the command, so that the reply handler
                            // records the nominal position for this point.
                            _nomPoint = vp.ToAsiPoint3D();
                            // SetPosition returns a transaction ID, which is stored before the
                            // wait so that OnPosition can match its reply. The commanded range is
                            // reduced by the ball radius. Example: range 5.0 with radius 0.0127
                            // commands 4.9873.
                            _nCurCmd = _controller.SetPosition(vp.Range - _rRadius, vp.Az, vp.El);
                            // A negative return is passed on as the error code; EndMCMError clears
                            // _bKeepExecuting, so the check below breaks out before any wait.
                            if (_nCurCmd < 0)
                            {
                                EndMCMError(_nCurCmd, null);
                            }

                            if (!_bKeepExecuting)
                            {
                                break;
                            }
                            // The result of this wait is not checked, so after a timeout only the
                            // value of _nCurCmd decides whether the run continues.
                            _eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);

                            if (_nCurCmd < 0)
                            {
                                EndMCMError(_nCurCmd, null);
                            }

                            if (!_bKeepExecuting)
                            {
                                break;
                            }

                            // MeasureToolingBall returns a new transaction ID, and
                            // OnMeasuredToolingBall stores the reading under the current pass and
                            // view.
                            _nCurCmd = _controller.MeasureToolingBall(_rRadius);
                            if (_nCurCmd < 0)
                            {
                                EndMCMError(_nCurCmd, null);
                            }

                            if (!_bKeepExecuting)
                            {
                                break;
                            }
                            // Unlike the move, a measurement that gets no answer within 120
                            // seconds ends the run as unrecoverable.
                            if (!_eventContinue.WaitOne(TimeSpan.FromSeconds(120), true))
                            {
                                EndMCMError(unchecked((int) ClrError.UnrecoverableError), null);
                            }

                            if (!_bKeepExecuting)
                            {
                                break;
                            }
                        }
                    }

                    _nbAttempts = 0;
                    // The second loop revisits the same points from the backsight pose, so
                    // OnMeasuredToolingBall records FrontSite as false for these readings.
                    _frontside = false;

                    for (_view = 0; _view < _truthPoints.Count; ++_view)
                    {
                        foreach (AzElRange vp in _truthPoints[_view])
                        {
                            ++_nbAttempts;

                            if (!_bKeepExecuting)
                            {
                                break;
                            }

                            // Azimuth is turned half a revolution, which flips its sign, and
                            // elevation is reflected through minus pi. Example: Az 0.5 and El 0.1
                            // become about -2.642 and -3.242, and Az -1.0 becomes about 2.142.
                            double Az = vp.Az < 0 ? vp.Az + Math.PI : vp.Az - Math.PI;
                            double El = -Math.PI - vp.El;

                            // In validation with backsight disabled, no command is sent. A
                            // placeholder with confidence 0 at the backsight pose is added
                            // instead, which keeps each view's entry count at twice its point
                            // count while averaging ignores the placeholder.
                            if (_validateConfidence && !_controller.Session.Prefs.RelativeMCMValidationBacksite)
                            {
                                // no backsight measurement, build up an empty one
                                ICalDriveFileMeasurement calDriveFileMeasurement = new CalDriveFileMeasurement();

                                calDriveFileMeasurement.FrontSite = false;
                                calDriveFileMeasurement.Temperature = DisplayFormat.CelsiusToFahrenheit(_controller.Session.MostRecentEnvironment != null ? _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0);
                                calDriveFileMeasurement.MeasurementComplete = true;
                                calDriveFileMeasurement.AER = new AzElRange(Az, El, vp.Range);
                                calDriveFileMeasurement.Confidence = 0;
                                calDriveFileMeasurement.Point = calDriveFileMeasurement.AER.ToAsiPoint3D();
                                calDriveFileMeasurement.PointNom = _nomPoint.Clone() as AsiPoint3D;

                                _toolingBallData[_pass][_view].Measurements.Add(calDriveFileMeasurement);
                            }
                            else // normal construct to measure tooling ball instead of building it up
                            {
                                SendStatus(string.Format(Resources.RelativeMeasuringBackTb, _nbAttempts, nnTbs, _pass + 1, nnPasses));

                                // The nominal of a backsight entry is the converted backsight
                                // pose, not the front truth point.
                                _nomPoint = new AzElRange(Az, El, vp.Range).ToAsiPoint3D();
                                _nCurCmd = _controller.SetPosition(vp.Range - _rRadius, Az, El);
                                if (_nCurCmd < 0)
                                {
                                    EndMCMError(_nCurCmd, null);
                                }

                                if (!_bKeepExecuting)
                                {
                                    break;
                                }
                                _eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);

                                if (_nCurCmd < 0)
                                {
                                    EndMCMError(_nCurCmd, null);
                                }

                                if (!_bKeepExecuting)
                                {
                                    break;
                                }

                                _nCurCmd = _controller.MeasureToolingBall(_rRadius);
                                if (_nCurCmd < 0)
                                {
                                    EndMCMError(_nCurCmd, null);
                                }

                                if (!_bKeepExecuting)
                                {
                                    break;
                                }
                                if (!_eventContinue.WaitOne(TimeSpan.FromSeconds(120), true))
                                {
                                    EndMCMError(unchecked((int) ClrError.UnrecoverableError), null);
                                }

                                if (!_bKeepExecuting)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                // Reached after all passes, or with the flag already cleared by a stop or an
                // error; in that case the done event has already been sent and nothing more
                // happens.
                if (_bKeepExecuting) // done with TBs
                {
                    int n = 0;
                    string str = null;

                    // read the controller compensation settings
                    _settingConfig = false;
                    // Reads the current compensation. With _settingConfig false, OnConfiguration
                    // stores the reply in _cfgCompensationParms, which tmOriginal is built from
                    // below; the result of the wait is not checked.
                    _nCurCmd = (_controller as IClrControllerInternal).GetConfig(ConfigType.Compensation, true);
                    _eventContinue.WaitOne(TimeSpan.FromSeconds(120), true);

                    TMapper tmOriginal = new TMapper();
                    // tmOriginal holds the compensation in effect during measurement. It is the
                    // starting point of the solve and the reference for the before-solve figures.
                    tmOriginal.FromCfgCompensation(_cfgCompensationParms);

                    // calibrate and average the measurements per tooling ball

                    // first apply the original environment to the SMR specific data
                    for (_pass = 0; _pass < nnPasses; ++_pass)
                    {
                        // _toolingBallData[_pass] holds one file per view, so tbIndex here walks
                        // views rather than single balls.
                        for (int tbIndex = 0; tbIndex < _toolingBallData[_pass].Count; tbIndex++)
                        {
                            foreach (ICalDriveFileMeasurement cm in _toolingBallData[_pass][tbIndex].Measurements)
                            {
                                cm.Calibrate(false, tmOriginal); // this is the environmental correction based upon the as received environment parameters and the target specific data
                            }
                        }
                    }

                    // now average the compensated data obtaining a locally quadratic file
                    MList<ICalDriveFile> avgToolingBallData = new MList<ICalDriveFile>();
                    // Averaging combines each measurement slot of each view across passes. Pass 0
                    // sets the counts, so every pass must have recorded the same number of entries
                    // per view, and the Count guard leaves the result empty when there are zero
                    // passes.
                    for (int tbIndex = 0; (_toolingBallData.Count > 0) && (tbIndex < _toolingBallData[0].Count); tbIndex++) // the first pass determines the number of measurements per tooling ball
                    {
                        ICalDriveFile aToolingBallData = new CalDriveFile();
                        int numMeasurements = _toolingBallData[0][tbIndex].Measurements.Count;
                        for (int mIndex = 0; mIndex < numMeasurements; mIndex++) // handing a single target number of measurements
                        {
                            // Each slot starts from a fresh measurement; its fields are summed
                            // over the accepted passes and then divided by their number.
                            int nGoodMeasurements = 0;
                            ICalDriveFileMeasurement averageMeasurement = new CalDriveFileMeasurement();
                            AsiStat stataz = new AsiStat();
                            AsiStat statel = new AsiStat();
                            AsiStat statrange = new AsiStat();

                            for (_pass = 0; _pass < nnPasses; ++_pass)
                            {
                                ICalDriveFileMeasurement cm = _toolingBallData[_pass][tbIndex].Measurements[mIndex];
                                // Only readings above 50 enter the sums and the spread statistics.
                                // Example: confidences 80, 40 and 90 over three passes give two
                                // accepted readings and an averaged confidence of 85.
                                if (cm.Confidence > 50)
                                {
                                    stataz.AddValue(cm.Az);
                                    statel.AddValue(cm.El);
                                    statrange.AddValue(cm.Range);
                                    averageMeasurement.Az += cm.Az;
                                    averageMeasurement.El += cm.El;
                                    averageMeasurement.Range += cm.Range;
                                    averageMeasurement.Xnom += cm.Xnom;
                                    averageMeasurement.Ynom += cm.Ynom;
                                    averageMeasurement.Znom += cm.Znom;
                                    averageMeasurement.Temperature += cm.Temperature;
                                    // FrontSite is copied rather than summed; all passes of one
                                    // slot are on the same side, so the last accepted value gives
                                    // that side.
                                    averageMeasurement.FrontSite = cm.FrontSite;
                                    averageMeasurement.Confidence += cm.Confidence;
                                    ++nGoodMeasurements;
                                }
                            }
                            // With no accepted reading the slot is still added with zero
                            // confidence, so later slot indices keep matching the truth-point
                            // order.
                            if (nGoodMeasurements > 0) // do not divide by zero
                            {
                                // The thresholds are in arcseconds and are converted to radians,
                                // since pi radians equal 648000 arcseconds. Example: 3 arcseconds
                                // is about 1.454e-5 rad. The range threshold is used as stored.
                                double thAz = _controller.Session.Prefs.RelativeMCMAzThreshold * Math.PI / 648000;
                                double thEl = _controller.Session.Prefs.RelativeMCMElThreshold * Math.PI / 648000;
                                double thRange = _controller.Session.Prefs.RelativeMCMRangeThreshold;
                                // The mean is kept only when all three standard deviations are
                                // below their thresholds.
                                if ((stataz.StandardDeviation < thAz) && (statel.StandardDeviation < thEl) && (statrange.StandardDeviation < thRange))
                                {
                                    averageMeasurement.Az /= nGoodMeasurements;
                                    averageMeasurement.El /= nGoodMeasurements;
                                    averageMeasurement.Range /= nGoodMeasurements;
                                    averageMeasurement.Xnom /= nGoodMeasurements;
                                    averageMeasurement.Ynom /= nGoodMeasurements;
                                    averageMeasurement.Znom /= nGoodMeasurements;
                                    averageMeasurement.Temperature /= nGoodMeasurements;
                                    averageMeasurement.Confidence /= nGoodMeasurements;
                                    // The Cartesian point is recomputed from the averaged angles
                                    // and range, because Point was not part of the sums.
                                    averageMeasurement.Point = averageMeasurement.AER.ToAsiPoint3D(); // cartesian point adjustment
                                }
                                else // should consider a failed measurement as confidence is zero
                                {
                                    // When the spread is too large, only the confidence is reset;
                                    // the sums stay undivided, and the zero confidence marks the
                                    // slot as failed.
                                    averageMeasurement.Confidence = 0;
                                    // The standard deviations are converted back to arcseconds for
                                    // display: 1.454e-5 rad times 648000/pi is about 3.0.
                                    string sA = dm.FormatAngleToString(stataz.StandardDeviation * 60 * 60 * 180 / Math.PI);
                                    string sE = dm.FormatAngleToString(statel.StandardDeviation * 60 * 60 * 180 / Math.PI);
                                    string sR = dm.FormatLinearToString(dm.LinearUnitsToUserUnits(statrange.StandardDeviation));
                                    SendStatus(string.Format(averageMeasurement.FrontSite ? Resources.ThresholdExceededFS : Resources.ThresholdExceededBS, mIndex, sA, sE, sR));
                                }
                            }
                            aToolingBallData.Measurements.Add(averageMeasurement);
                        }
                        // avgToolingBallData ends up with one averaged file per view, in view
                        // order, and this is what the solver receives.
                        avgToolingBallData.Add(aToolingBallData);
                    }
                    // It is important to store our newly corrected/derived data to be used in the overall solution.
                    // This data is later removed of all environments and solved for our dim error and body parameters

                    double confidence;
                    // solve the relative MCM problem
                    List<CalibrationRelativeMCMControlPt> controlpts;
                    // On success, EvaluateRelativeMCM overwrites _cfgCompensationParms with the
                    // solved compensation and returns the control points. It succeeds only when
                    // the front-side confidence exceeds the calibration quality preference, in
                    // validation mode as well.
                    if (EvaluateRelativeMCM(_controller.Session, tmOriginal, avgToolingBallData, _cfgCompensationParms, _validateConfidence, _controller.Session.Prefs.RelativeMCMCalibrationQuality, false, out controlpts, out confidence))
                    {
                        // parse
                        MList<MList<AzElRangeQuality>> avgfs = new MList<MList<AzElRangeQuality>>();
                        MList<MList<AzElRangeQuality>> avgbs = new MList<MList<AzElRangeQuality>>();
                        // The result grids mirror _truthPoints, with one zeroed entry per point
                        // per view on each side, so points without a control point stay at zero.
                        for (int viewCount = 0; viewCount < _truthPoints.Count; ++viewCount)
                        {
                            avgfs.Add(new MList<AzElRangeQuality>());
                            avgbs.Add(new MList<AzElRangeQuality>());
                            for (int k = 0; k < _truthPoints[viewCount].Count; ++k)
                            {
                                avgfs[viewCount].Add(new AzElRangeQuality(0, 0, 0, 0));
                                avgbs[viewCount].Add(new AzElRangeQuality(0, 0, 0, 0));
                            }
                        }

                        foreach (CalibrationRelativeMCMControlPt cp in controlpts)
                        {
                            AsiPoint3D nom = cp.UnComp.PointNom;

                            TMapper tm = new TMapper();
                            // _cfgCompensationParms now holds the solution, so each control point
                            // is compensated again with the new parameters to report its final
                            // position.
                            tm.FromCfgCompensation(_cfgCompensationParms);
                            ICalDriveFileMeasurement m = new CalDriveFileMeasurement(cp.UnComp);
                            m.Calibrate(true, tm);

                            AsiPoint3D actual = m.Point;

                            int viewIndex = cp.ViewIndex;
                            int tbIndex = cp.PointIndex;
                            if (cp.UnComp.FrontSite)
                            {
                                avgfs[viewIndex][tbIndex].Set(actual);
                                avgfs[viewIndex][tbIndex].Quality = cp.UnComp.Confidence;
                            }
                            else
                            {
                                // Backsight entries follow the front entries in the same view
                                // file, so the point index is shifted down by the view's point
                                // count. Example: with 4 points, index 5 becomes backsight slot 1.
                                tbIndex = tbIndex - _truthPoints[viewIndex].Count;
                                avgbs[viewIndex][tbIndex].Set(actual);
                                avgbs[viewIndex][tbIndex].Quality = cp.UnComp.Confidence;
                            }
                        }
                        
                        if (_validateConfidence)
                        {
                            // Validation must also reach the separate validation quality
                            // preference, and nothing is written to the controller in this mode.
                            if (confidence >= _controller.Session.Prefs.RelativeMCMValidationQuality)
                            {
                                SendStatus(string.Format(Resources.CompletedMCMValidation, confidence));
                                CompleteMCM(avgfs, avgbs, confidence);
                            }
                            else
                            {
                                n = unchecked((int) ClrError.UnrecoverableError);
                                str = string.Format(Resources.MCMValidationFailed, confidence);
                                EndMCMError(n, str);
                            }
                        }
                        else
                        {
                            // Set before SetConfig so that the reply to this write does not
                            // replace _cfgCompensationParms in OnConfiguration.
                            _settingConfig = true;
                            _nCurCmd = (_controller as IClrControllerInternal).SetConfig(_cfgCompensationParms);
                            // A negative return skips the wait below through short-circuit
                            // evaluation and fails the run.
                            bool bWritten = _nCurCmd >= 0;
                            (_controller.Session as AlbeNex.LR.Comm6.Session).LastCalibrationTime = DateTime.Now;
                            // Where the firmware supports it, the calibration time, as a quoted
                            // tick count, and the calibration temperature are also written through
                            // the synchronous config wrapper.
                            if (FirmwareSupportChecker.SupportsAdviseStatusConfigCaching(_controller.Session.FirmwareVersion))
                            {
                                ICfgGeneric configData = (_controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal).GetConfig(ConfigType.ConfigWrapperData);
                                //do not use comp.txt for these
                                configData["Advise Status", "LastCalibrationTime"] = "\"" + _controller.Session.LastCalibrationTime.Ticks.ToString() + "\"";
                                configData["Advise Status", "LastCalibrationTemp"] = _controller.Session.LastCalibrationTemp.ToString();
                                (_controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal).SetConfig(configData);
                            }
                            // The write reply is awaited only after the wrapper calls; an
                            // AutoResetEvent stays signalled until a wait consumes it, so a reply
                            // that arrived earlier is not lost. A timeout or an error code in
                            // _nCurCmd fails the run.
                            bWritten = bWritten && _eventContinue.WaitOne(TimeSpan.FromSeconds(120), true) && _nCurCmd >= 0;
                            if (bWritten)
                            {
                                SendStatus(string.Format(Resources.CompletedMeasurementMCM, confidence));
                                CompleteMCM(avgfs, avgbs, confidence);
                            }
                            else
                            {
                                n = unchecked((int) ClrError.UnrecoverableError);
                                str = string.Format(Resources.FailedMCM, confidence);
                                EndMCMError(n, str);
                            }
                        }
                    }
                    else if (_nbAttempts >= _truthPoints.Count)
                    {
                        n = unchecked((int) ClrError.UnrecoverableError);
                        str = Resources.FailedToMeasureTB;
                        EndMCMError(n, str);
                    }
                    else
                    {
                        n = unchecked((int) ClrError.UnrecoverableError);
                        // Validation and calibration use different failure texts, both formatted
                        // with zero confidence.
                        str = string.Format(_validateConfidence ? Resources.MCMValidationFailed : Resources.FailedMCM, 0.0);
                        EndMCMError(n, str);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the run as unrecoverable, with the exception message.
                EndMCMError(unchecked((int) ClrError.UnrecoverableError), e.Message);
            }
            finally
            {
                // A new delegate for the same method and target compares equal to the one that was
                // added, so these lines remove the handlers attached at the start.
                _controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
                _controller.OnMeasuredToolingBall -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredToolingBall);
                (_controller as IClrControllerInternal).OnConfiguration -= new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(OnConfiguration);
                _controller.OnStop -= new EventHandler<ClrEventArgs>(controller_OnStop);
            }

            return;
        }
        /// <summary>
        /// Function to import data from a selected file, this function will get all the .xml files
        /// from the source directory appened to the importdata container
        /// </summary>
        private void ImportDataFromFile(out TMapper importTM, out MList<ICalDriveFile> importData)
        {
            // Both outputs are created first, so callers receive non-null objects even when the
            // dialog is cancelled or reading fails.
            importTM = new TMapper();
            importData = new MList<ICalDriveFile>();
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.DefaultExt = "txt";
            openFileDialog1.Filter = "Text Files (.txt)|*.txt|All Files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.Title = "Import Original Parameter File";
            // The dialog is modal and runs on the thread that called Execute.
            if (DialogResult.OK == openFileDialog1.ShowDialog())
            {
                try
                {
                    // The chosen text file supplies the starting parameters; every .xml file in
                    // the same folder is then read as one CalDriveFile, in the order GetFiles
                    // returns them.
                    if (System.IO.File.Exists(openFileDialog1.FileName))
                    {
                        // open a source to read the file and append to another computational structure
                        importTM.ReadEmbParamFile(openFileDialog1.FileName);
                        // now process each data xml file
                        string[] paths = System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(openFileDialog1.FileName), "*.xml");
                        {
                            foreach (string path in paths)
                            {
                                using (XmlReader r = XmlReader.Create(path))
                                {
                                    CalDriveFile calDriveFile = new CalDriveFile();
                                    // Advances to the first ClrCalDriveFile element; in a file
                                    // without one, Read returns false and the loop stops at the
                                    // end of the input.
                                    while (r.NodeType != XmlNodeType.Element || r.Name != "ClrCalDriveFile")
                                    {
                                        if (!r.Read())
                                        {
                                            break;
                                        }
                                    }
                                    try
                                    {
                                        calDriveFile.XmlDeserialize(r);
                                    }
                                    catch
                                    {
                                        // dont throw an exception since it may mean that the file is missing the required solution data however
                                        // we do not want it to have the MCM solver fail 
                                    }
                                    // The file is added even when deserialization failed part way,
                                    // so an unreadable file still takes a place in importData.
                                    importData.Add(calDriveFile);
                                }
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Any error while opening or listing files is swallowed, and whatever was
                    // added before the error is returned.
                    string str = ex.Message;

                }
            }
        }

        /// <summary>
        /// Static, so it can solve imported data as well as live data. It reads the static
        /// _solveList and reports through its out parameters and the files it writes.
        /// </summary>
        internal static bool EvaluateRelativeMCM(
            ISession session, 
            TMapper tmOriginal, 
            List<ICalDriveFile> UnCompMeasurements, 
            CfgCompensation finalCompensation, 
            bool validateConfidence, 
            double requiredCalibrationConfidence, 
            bool importedData, 
            out List<CalibrationRelativeMCMControlPt> controlPts, 
            out double confidence)
        {
            // Each call writes into a new folder under the local application data folder. The
            // folder name is built from a mode letter, V for validation or C for calibration, and
            // the current time down to milliseconds.
            DateTime now = DateTime.Now;
            string path = System.IO.Path.Combine(
                System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                @"AlbeNex\Laser Radar\Application\MCM"),
                string.Format(@"RMCM{7}-{0}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}-{6}",
                              now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Millisecond, validateConfidence ? "V" : "C"));

            // dump raw data to file
            try
            {
                // Each input file is dumped as Uncomped_N.xml, with N counting from 0; any failure
                // here is ignored so that the solve still runs.
                int index = 0;
                string path1 = path + @"\Uncomped_";
                System.IO.Directory.CreateDirectory(path);
                foreach (CalDriveFile cdf in UnCompMeasurements)
                {
                    using (XmlWriter w = XmlWriter.Create(path1 + index.ToString() + ".xml"))
                    {
                        cdf.XmlSerialize(w);
                    }
                    ++index;
                }
            }
            catch
            {
            }

            // The outputs are set first, so every failure path returns false with no control
            // points and zero confidence.
            bool bRet = false;
            controlPts = null;
            confidence = 0;
            CalibrationSolverRelativeMCM calsolver = new CalibrationSolverRelativeMCM(UnCompMeasurements);
            CalibrationRelativeMCMParameters calparms = new CalibrationRelativeMCMParameters(tmOriginal, UnCompMeasurements);
            // calparmsStart is not passed to the solver; it keeps the starting parameters for the
            // before-solve centroids.
            CalibrationRelativeMCMParameters calparmsStart = new CalibrationRelativeMCMParameters(tmOriginal, UnCompMeasurements);

            // Every parameter is switched off, then only the listed ones are switched back on, and
            // only when calibrating, so no parameter is solved in validation.
            for (int paramIndex = 0; paramIndex < calparms.SolvingParameters.Count; ++paramIndex)
            {
                calparms.SolvingParameters[paramIndex].ToBeSolved = false;
            }
            calparms.SolvingParameters["Solve_A1"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_A1");
            calparms.SolvingParameters["Solve_A2"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_A2");
            calparms.SolvingParameters["Solve_A3"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_A3");
            calparms.SolvingParameters["Solve_D1"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_D1");
            calparms.SolvingParameters["Solve_Ax"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_Ax");
            calparms.SolvingParameters["Solve_Ay"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_Ay");
            calparms.SolvingParameters["Solve_X0"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_X0");
            calparms.SolvingParameters["Solve_Y0"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_Y0");
            calparms.SolvingParameters["Solve_Az_AzC"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_Az_AzC");
            calparms.SolvingParameters["Solve_Az_AzS"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_Az_AzS");
            calparms.SolvingParameters["Solve_Az_2AzC"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_Az_2AzC");
            calparms.SolvingParameters["Solve_Az_2AzS"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_Az_2AzS");
            calparms.SolvingParameters["Solve_El_ElS"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_El_ElS");
            calparms.SolvingParameters["Solve_El_ElC"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_El_ElC");
            calparms.SolvingParameters["Solve_El_2AzC"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_El_2AzC");
            calparms.SolvingParameters["Solve_El_2AzS"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_El_2AzS");
            calparms.SolvingParameters["Solve_C_Minus"].ToBeSolved = !validateConfidence && _solveList.Contains("Solve_C_Minus");
            double rms = 0;
            List<double> Orders = new List<double>();
            List<SolvingParameter> sorted = new List<SolvingParameter>();
            // Solve fills sorted and Orders with pairs that are written to the delta file under
            // the Order and RMS header; rms is written there as the Original row.
            if (calsolver.Solve(calparms, sorted, Orders, out rms))
            {
                TMapper tmFinal = new TMapper();
                calsolver.GetSolution(calparms, tmFinal);
                CfgCompensation finalEmb = new CfgCompensation(session.FirmwareVersion);
                tmFinal.ToCfgCompensation(finalEmb);
                CfgCompensation originalEmb = new CfgCompensation(session.FirmwareVersion);
                tmOriginal.ToCfgCompensation(originalEmb);

                List<AzElRange> AE = new List<AzElRange>();
                List<double> tempsF = new List<double>();
                List<double> confidences = new List<double>();
                AsiPoint3DCollection fNom = new AsiPoint3DCollection();
                AsiPoint3DCollection fAfter = new AsiPoint3DCollection();
                AsiPoint3DCollection fBefore = new AsiPoint3DCollection();
                AsiPoint3DCollection fsbsBeforeFront = new AsiPoint3DCollection();
                AsiPoint3DCollection fsbsBeforeBack = new AsiPoint3DCollection();
                AsiPoint3DCollection fsbsAfterFront = new AsiPoint3DCollection();
                AsiPoint3DCollection fsbsAfterBack = new AsiPoint3DCollection();
                AsiPoint3DCollection fCogNom = new AsiPoint3DCollection();
                AsiPoint3DCollection bCogNom = new AsiPoint3DCollection();
                AsiPoint3DCollection fCogAfter = new AsiPoint3DCollection();
                AsiPoint3DCollection bCogAfter = new AsiPoint3DCollection();
                AsiPoint3DCollection fAfterV = new AsiPoint3DCollection();
                AsiPoint3DCollection bAfterV = new AsiPoint3DCollection();
                AsiPoint3DCollection fNomV = new AsiPoint3DCollection();
                AsiPoint3DCollection bNomV = new AsiPoint3DCollection();
                AsiPoint3DCollection fCogBefore = new AsiPoint3DCollection();
                AsiPoint3DCollection bCogBefore = new AsiPoint3DCollection();
                AsiPoint3DCollection fBeforeV = new AsiPoint3DCollection();
                AsiPoint3DCollection bBeforeV = new AsiPoint3DCollection();
                // For each control point, the uncompensated reading is compensated twice, once
                // with the final and once with the original parameters, to give after and before
                // positions; front and back points are then split for separate confidence figures.
                foreach (CalibrationRelativeMCMControlPt cp in calsolver.ControlPts)
                {
                    AsiPoint3D pNom = cp.UnComp.PointNom;
                    fNom.Add(pNom);
                    ICalDriveFileMeasurement calDriveFileMeasurement = new CalDriveFileMeasurement(cp.UnComp);
                    calDriveFileMeasurement.Calibrate(true, tmFinal);
                    AsiPoint3D pAfter = calDriveFileMeasurement.Point;
                    fAfter.Add(pAfter);
                    calDriveFileMeasurement = new CalDriveFileMeasurement(cp.UnComp);
                    calDriveFileMeasurement.Calibrate(true, tmOriginal);
                    AsiPoint3D pBefore = calDriveFileMeasurement.Point;
                    fBefore.Add(pBefore);
                    AsiPoint3D pCogNomFront = cp.GetCogNominal(true, false);
                    AsiPoint3D pCogNomBack = cp.GetCogNominal(false, true);
                    AsiPoint3D pCogAfterFront = cp.GetCogActual(calparms, true, false);
                    AsiPoint3D pCogAfterBack = cp.GetCogActual(calparms, false, true);
                    AsiPoint3D pCogBeforeFront = cp.GetCogActual(calparmsStart, true, false);
                    AsiPoint3D pCogBeforeBack = cp.GetCogActual(calparmsStart, false, true);

                    AE.Add(cp.UnComp.AER.Clone() as AzElRange);
                    tempsF.Add(cp.UnComp.Temperature);
                    confidences.Add(cp.UnComp.Confidence);
                    // calDriveFileMeasurement is a copy of cp.UnComp at this point, so its
                    // FrontSite is the side of the control point.
                    if (calDriveFileMeasurement.FrontSite)
                    {
                        fCogNom.Add(pCogNomFront);
                        fCogAfter.Add(pCogAfterFront);
                        fAfterV.Add(pAfter);
                        fNomV.Add(pNom);
                        fCogBefore.Add(pCogBeforeFront);
                        fBeforeV.Add(pBefore);
                    }
                    else
                    {
                        bCogNom.Add(pCogNomBack);
                        bCogAfter.Add(pCogAfterBack);
                        bAfterV.Add(pAfter);
                        bNomV.Add(pNom);
                        bCogBefore.Add(pCogBeforeBack);
                        bBeforeV.Add(pBefore);
                    }
                    // Front points that have a backsight partner also feed the paired front-back
                    // confidence, with the partner compensated in the same two ways.
                    if (calDriveFileMeasurement.FrontSite)
                    {
                        calDriveFileMeasurement = cp.Partner;
                        if (calDriveFileMeasurement != null)
                        {
                            fsbsAfterFront.Add(pAfter);
                            fsbsBeforeFront.Add(pBefore);
                            ICalDriveFileMeasurement partnerMeasurement = new CalDriveFileMeasurement(calDriveFileMeasurement);
                            partnerMeasurement.Calibrate(true, tmFinal);
                            fsbsAfterBack.Add(partnerMeasurement.Point);
                            partnerMeasurement = new CalDriveFileMeasurement(calDriveFileMeasurement);
                            partnerMeasurement.Calibrate(true, tmOriginal);
                            fsbsBeforeBack.Add(partnerMeasurement.Point);
                        }
                    }
                }
                // separate f and b sites, compute confidence
                double oldConfFS = CalibrationSolverRelativeMCM.ComputeConfidence(fCogNom, fCogBefore, fNomV, fBeforeV);
                double oldConfBS = CalibrationSolverRelativeMCM.ComputeConfidence(bCogNom, bCogBefore, bNomV, bBeforeV);
                double oldConfFSBS = CalibrationSolverRelativeMCM.ComputeConfidenceFSBS(fsbsBeforeFront, fsbsBeforeBack);
                double confFS = CalibrationSolverRelativeMCM.ComputeConfidence(fCogNom, fCogAfter, fNomV, fAfterV);
                double confBS = CalibrationSolverRelativeMCM.ComputeConfidence(bCogNom, bCogAfter, bNomV, bAfterV);
                double confFSBS = CalibrationSolverRelativeMCM.ComputeConfidenceFSBS(fsbsAfterFront, fsbsAfterBack);
                // The returned confidence is the front-side value with the solved parameters; the
                // back-side and paired figures are only written to the delta file.
                confidence = confFS;
                // write parameters to file
                try
                {
                    string path1 = path + @"\OriginalParameters.txt";
                    string path2 = path + @"\FinalParameters.txt";
                    string path3 = path + @"\DeltaParameters.txt";
                    string path6 = path + @"\Observations.txt";
                    // OriginalParameters.txt is written in both modes, while the final and delta
                    // files are written only when calibrating.
                    tmOriginal.WriteEmbParamFile(path1);
                    System.IO.StreamWriter sw = null;
                    if (!validateConfidence)
                    {
                        tmFinal.WriteEmbParamFile(path2);
                        // file s differences
                        sw = new System.IO.StreamWriter(path3);
                        sw.WriteLine(@"Parameter" + '\t' +
                                     "Start" + '\t' +
                                     "ComputeValue" + '\t' +
                                     "Delta" + '\t' +
                                     "Metric");
                        // Only solved parameters get a row, with start value, solved value, their
                        // difference and the metric; invariant culture makes the decimal separator
                        // always a point.
                        foreach (SolvingParameter sp in calparms.SolvingParameters)
                        {
                            if (sp.ToBeSolved)
                            {
                                sw.WriteLine(string.Format(CultureInfo.InvariantCulture,
                                             "{0}\t{1:F12}\t{2:F12}\t{3:F12}\t{4:F12}",
                                             sp.ToString(),
                                             sp.BeginningValue,
                                             sp.ComputedValue,
                                             sp.ComputedValue - sp.BeginningValue,
                                             sp.Metric));
                            }
                        }
                        sw.WriteLine("Order" + '\t' + "RMS");
                        sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}\t{1:F12}", "Original", rms));
                        for (int j = 0; j < sorted.Count; ++j)
                        {
                            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}\t{1:F12}", sorted[j].ToString(), Orders[j]));
                        }
                        sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "OriginalConfidence\t{0:F3}", oldConfFS));
                        sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "Confidence\t{0:F3}", confidence));
                        sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "OriginalConfidenceBack\t{0:F3}", oldConfBS));
                        sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "ConfidenceBack\t{0:F3}", confBS));
                        sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "OriginalConfidenceFSBS\t{0:F3}", oldConfFSBS));
                        sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "ConfidenceFSBS\t{0:F3}", confFSBS));
                        sw.Close();
                    }
                    // output observation data
                    sw = new System.IO.StreamWriter(path6);
                    sw.WriteLine("View" + '\t' +
                                 "Pt" + '\t' +
                                 "PtID" + '\t' +
                                 "RangeRaw(m)" + '\t' +
                                 "AzRaw(rad)" + '\t' +
                                 "ElRaw(rad)" + '\t' +
                                 "RangeComp(m)" + '\t' +
                                 "AzComp(rad)" + '\t' +
                                 "ElComp(rad)" + '\t' +
                                 "RangeTruth(m)" + '\t' +
                                 "AzTruth(rad)" + '\t' +
                                 "ElTruth(rad)" + '\t' +
                                 "RangeDelta(m)" + '\t' +
                                 "AzDelta(rad)" + '\t' +
                                 "ElDelta(rad)" + '\t' +
                                 "XRaw(m)" + '\t' +
                                 "YRaw(m)" + '\t' +
                                 "ZRaw(m)" + '\t' +
                                 "XComp(m)" + '\t' +
                                 "YComp(m)" + '\t' +
                                 "ZComp(m)" + '\t' +
                                 "XTruth(m)" + '\t' +
                                 "YTruth(m)" + '\t' +
                                 "ZTruth(m)" + '\t' +
                                 "XDelta(m)" + '\t' +
                                 "YDelta(m)" + '\t' +
                                 "ZDelta(m)" + '\t' +
                                 "Temperature(F)" + '\t' +
                                 "Confidence(dB)"
                    );
                    // One row is written per control point, in solver order; fNom, fAfter, AE,
                    // tempsF and confidences were filled in that same order.
                    for (int j = 0; j < fAfter.Count; ++j)
                    {
                        CalibrationRelativeMCMControlPt cp = calsolver.ControlPts[j];
                        int nIndex = 0;
                        int nPtIndex = 0;
                        string sNumber = "";
                        // The view and point numbers are the 1-based positions of the reading in
                        // UnCompMeasurements; both stay 0, and the target name stays empty, when
                        // it is not found.
                        foreach (CalDriveFile k in UnCompMeasurements)
                        {
                            if (k.Measurements.Contains(cp.UnComp))
                            {
                                nIndex = UnCompMeasurements.IndexOf(k) + 1;
                                nPtIndex = k.Measurements.IndexOf(cp.UnComp) + 1;
                                sNumber = cp.UnComp.TargetName;
                                break;
                            }
                        }

                        AsiPoint3D Nom = fNom[j];
                        AsiPoint3D Temp = AE[j].ToAsiPoint3D();
                        AsiPoint3D BA = fAfter[j];
                        AzElRange TrueAE = new AzElRange(Nom);
                        AzElRange CompAE = AE[j];
                        AzElRange BAE = new AzElRange(BA);
                        // Placeholders 26 to 28 put view, point and target name first. The Raw
                        // columns come from the uncompensated reading, the Comp columns from the
                        // final compensation and the Truth columns from the nominal, and Delta is
                        // Comp minus Truth.
                        sw.WriteLine(string.Format(CultureInfo.InvariantCulture,
                                                   "{26}\t{27}\t{28}\t{0:F12}\t{1:F12}\t{2:F12}\t{3:F12}\t{4:F12}\t{5:F12}\t{6:F12}\t{7:F12}\t{8:F12}\t{9:F12}\t{10:F12}\t{11:F12}\t{12:F12}\t{13:F12}\t{14:F12}\t{15:F12}\t{16:F12}\t{17:F12}\t{18:F12}\t{19:F12}\t{20:F12}\t{21:F12}\t{22:F12}\t{23:F12}\t{24:F12}\t{25:F12}",
                                                   CompAE.Range,
                                                   CompAE.Az,
                                                   CompAE.El,
                                                   BAE.Range,
                                                   BAE.Az,
                                                   BAE.El,
                                                   TrueAE.Range,
                                                   TrueAE.Az,
                                                   TrueAE.El,
                                                   BAE.Range - TrueAE.Range,
                                                   BAE.Az - TrueAE.Az,
                                                   BAE.El - TrueAE.El,
                                                   Temp.X,
                                                   Temp.Y,
                                                   Temp.Z,
                                                   BA.X,
                                                   BA.Y,
                                                   BA.Z,
                                                   Nom.X,
                                                   Nom.Y,
                                                   Nom.Z,
                                                   BA.X - Nom.X,
                                                   BA.Y - Nom.Y,
                                                   BA.Z - Nom.Z,
                                                   tempsF[j],
                                                   confidences[j],
                                                   nIndex,
                                                   nPtIndex,
                                                   sNumber
                                                   )
                                      );
                    }
                    sw.Close();
                }
                catch (Exception e)
                {
                    // A write failure is only shown in a message box; the result still depends on
                    // the confidence test below.
                    System.Windows.Forms.MessageBox.Show(e.Message);
                }
                // The confidence must be strictly greater than the required value, and imported
                // data never passes. Only then is finalCompensation overwritten, when one is
                // given, and the control points returned. Example: 95.0 against a required 95.0
                // fails.
                if (confidence > requiredCalibrationConfidence && !importedData)
                {
                    // at our required confidence level
                    if (finalCompensation != null)
                        tmFinal.ToCfgCompensation(finalCompensation);
                    controlPts = calsolver.ControlPts;
                    bRet = true;
                }
            }
            return (bRet); // true is good, false bad
        }

        /// <summary>
        /// send status
        /// </summary>
        /// <param name="str"></param>
        private void SendStatus(string str)
        {
            // Progress messages carry the label and a nominal success code, and do not end the
            // action.
            RelativeMCMCalibrationProgressActionData data = new RelativeMCMCalibrationProgressActionData(_sLabel, str, ClrError.SuccessNominal, @"");
            FireEventProgress(data);
        }

        /// <summary>
        /// inform the GUI that we are complete with success
        /// </summary>
        private void CompleteMCM(MList<MList<AzElRangeQuality>> frontside, MList<MList<AzElRangeQuality>> backside, double confidence)
        {
            // The done event carries the per-view front and back grids and the confidence; the
            // flag is cleared afterwards so any loop that still checks it stops.
            RelativeMCMCalibrationActionData data = new RelativeMCMCalibrationActionData(_sLabel, frontside, backside, confidence, ClrError.SuccessNominal, @"");
            FireEventDone(data);

            _bKeepExecuting = false;
        }

        /// <summary>
        /// inform the GUI that we have errored out and are completed - with error
        /// </summary>
        /// <param name="n"></param>
        private void EndMCMError(int n, string str)
        {
            // Errors are reported through the same done event as success, with empty grids and
            // zero confidence, and with n cast to ClrError as the result code.
            RelativeMCMCalibrationActionData data = new RelativeMCMCalibrationActionData(_sLabel, new MList<MList<AzElRangeQuality>>(), new MList<MList<AzElRangeQuality>>(), 0, unchecked((ClrError) n), str);
            FireEventDone(data);

            _bKeepExecuting = false;
        }
    }
}
