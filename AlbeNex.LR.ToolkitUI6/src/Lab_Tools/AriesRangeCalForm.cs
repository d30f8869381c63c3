/*
 * Runs a range calibration along a rail: a background thread drives the measurement sequence and
 * the results become compensation settings saved to the controller. The constructor wires the
 * events of an AriesMeasurement worker, and every handler marshals onto the UI thread with Invoke
 * before it updates labels, answers polls about the Measuring flag, takes or releases the
 * SingleCheck mutex, or runs a calculation. The Measure button copies the preferences into a
 * config and starts the worker thread. While it runs, the worker asks the form to validate each
 * batch of laser measurements, which appends a RangeCalMeasurement to _state, and later asks it to
 * calibrate. Calibration measures the mirror if needed, fits interferometer distance against
 * frequency with outlier rejection, saves the derived lengths and writes text logs named after the
 * date string it received. The Load handler must run before any measurement, because it creates
 * the mutex and hands Controller and UI to the worker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using System.Threading;

using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI6.Lab_Tools.Auto_Range_Collection;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// A Range Calibration Tool that measures along an Aries rail and calibrates the system based on that data.
    /// </summary>
    internal partial class AriesRangeCalForm : CLRFormBase, IHasRangeCalibrationLog, IDisposable
    {
        #region Data Members

        /// <summary>
        /// Used only to log entry into MeasureMirror and CalculateFiberLengthG3, and only when info
        /// logging is enabled.
        /// </summary>
        readonly ILog _callLog = LogManager.GetLogger("CallLog.Toolkit.Form1.0");

        /// <summary>
        /// Worker that runs the rail sequence; it never touches controls itself and reaches this
        /// form only through the events wired in the constructor.
        /// </summary>
        private AriesMeasurement _ariesRail;
        /// <summary>
        /// Set when Measure starts the worker and cleared by stopMeasure; CalibrateRange checks it
        /// to decide whether a result belongs to a run and goes into RCalResult.
        /// </summary>
        private Thread measureThread = null;

        /// <summary>
        /// Converts mils (thousandths of an inch) to metres, since 1 mil = 0.001 × 0.0254 m.
        /// CalibrateRange multiplies the ErrorThreshold preference by it, so a preference of 2
        /// becomes a rejection threshold of 5.08e-05 m.
        /// </summary>
        private const double MilsToM = 2.54e-05;

        /// <summary>
        /// Contains the properties file.
        /// </summary>
        private RangeCalProperties _properties = new RangeCalProperties();

        /// <summary>
        ///Contains the state used.
        /// </summary>
        private RangeCalState _state = new RangeCalState();

        /// <summary>
        /// The same instance is handed to the input and options dialogs, which may edit it. Values
        /// copied into the config at Measure are fixed for that run, while StopWait, ErrorThreshold
        /// and RangeStdThreshold are read from here again at the moment they are used.
        /// </summary>
        private AriesRangeCalPrefs _prefs = new AriesRangeCalPrefs(AutoMeasureMode.Calibration);

        /// <summary>
        /// Set only by OnGotLock when the worker passes it over, and used for every synchronous
        /// controller call here. It is still null when Load requests the position, and
        /// CalibrateRange refuses to run while it is null.
        /// </summary>
        private ILRLock _lrLock;

        /// <summary>
        /// Created in Load and guarding Measuring and RCalResult. The worker takes and releases it
        /// through events that are marshalled to the UI thread, so every acquire and release
        /// happens on that thread, which a Mutex needs because only the owning thread may release
        /// it.
        /// </summary>
        private Mutex SingleCheck { get; set; }
        /// <summary>
        /// The worker polls this through OnMeasuringPoll and sets it through OnMeasuringChanged;
        /// stopMeasure clears it under SingleCheck to ask the worker to end.
        /// </summary>
        private bool Measuring { get; set; }
        /// <summary>
        /// Holds one result text per calibration in the current run; created anew each time Measure
        /// starts, and joined by OnCalibrationResultsDisplayed.
        /// </summary>
        private List<string> RCalResult { get; set; }

        /// <summary>
        /// The button captions double as state, because the click handlers compare the current text
        /// with these strings to choose an action; the measure and stop strings must differ, as
        /// must show and hide.
        /// </summary>
        private string BUTTON_MEASURE = Properties.Resources.AriesCalibrateButton;
        private string BUTTON_STOP = Properties.Resources.AriesStopButton;
        private string BUTTON_SHOW = Properties.Resources.AriesShowButton;
        private string BUTTON_HIDE = Properties.Resources.AriesHideButton;

        /// <summary>
        /// Fixed by the constructor. When true the title changes and CalculateFiberLengthG3 keeps
        /// the loaded LO1 length instead of replacing it.
        /// </summary>
        private bool CalibrateOven { get; set; }

        /// <summary>
        /// Static, so every instance of this form shares it. It is reset before each worker start,
        /// and stopMeasure waits on it without a timeout after aborting the thread, so that wait
        /// returns only once the event is set elsewhere through AbortWait.
        /// </summary>
        private static ManualResetEvent _abortWait = new ManualResetEvent(false);
        public static ManualResetEvent AbortWait { get { return _abortWait; } }

        /// <summary>
        /// The date string that arrives with a calibration request. GetRangeCalLogFileName puts it
        /// into every log name and throws while it is null, so no log can be named before
        /// CalibrateRange stores it.
        /// </summary>
        private string DateTimeInvoked { get; set; }

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Initializes the Aries Range Cal form.
        /// </summary>
        public AriesRangeCalForm(ScannerType scanner, bool ovenCalibration)
        {
            // The controls exist only after this call, and the title set below must come after it
            // or the designer text would replace it.
            InitializeComponent();
            _properties.ScannerType = scanner;
            CalibrateOven = ovenCalibration;
            if (CalibrateOven)
            {
                Text = "Range Calibration (Oven)";
            }
            
            // Each worker event is subscribed once here. The handlers are called on the worker's
            // thread and each one marshals itself to the UI thread.
            _ariesRail = new AriesMeasurement(AutoMeasureMode.Calibration);
            _ariesRail.StatusLabelChanged += new Action<string>(OnStatusLabelUpdate);
            _ariesRail.GUIReset += new Action(OnResetGUI);
            _ariesRail.LRConnectStatusChanged += new Action<bool>(OnCLRConnect);
            _ariesRail.AriesConnectStatusChanged += new Action<bool>(OnAriesConnect);
            _ariesRail.LMKConnectStatusChanged += new Action<bool>(OnLMKConnect);
            _ariesRail.IterationCountChanged += new Action<double, int>(OnUpdateCounters);
            _ariesRail.MeasurementStatusChanged += new Action<RangeRecord, int, double>(OnMeasurementComplete);
            _ariesRail.LinearizationFormShown += new Action(OnLinearizationFormShown);
            // Calibration, verification and results use delegate types with out parameters,
            // because their answers must travel back to the worker, which Action cannot do.
            _ariesRail.CalibrationCalled += new AriesMeasurement.ActionInOutString(OnCalibrate);
            _ariesRail.CalibrationResultsDisplayed += new AriesMeasurement.ActionOutString(OnCalibrationResultsDisplayed);
            _ariesRail.GotLock += new Action<ILRLock>(OnGotLock);
            _ariesRail.MsgBox += new Action<string>(OnMsgBox);
            _ariesRail.MsgBoxWithOptions += new AriesMeasurement.ActionMsgBoxOptions(OnMsgBoxWithOptions);
            // The mutex and the Measuring flag are reached only through these events, so the
            // worker touches that form state solely via marshalled calls.
            _ariesRail.SingleCheckWaitOne += new AriesMeasurement.ActionMutexWaitOne(OnSingleCheckWaitOne);
            _ariesRail.SingleCheckReleaseMutex += new Action(OnSingleCheckReleaseMutex);
            _ariesRail.Measuring += new AriesMeasurement.ActionGetMeasuring(OnMeasuringPoll);
            _ariesRail.MeasuringChanged += new Action<bool>(OnMeasuringChanged);
            _ariesRail.EnableCloseButton += new Action(OnMeasureFinished);
            _ariesRail.VerifyCalibrationCalled += new AriesMeasurement.ActionVerifyCalibration(OnValidateCalibration);
            _ariesRail.ResetRCalState += new Action(OnResetRCalState);
        }

        /// <summary>
        /// Destructs the Aries Range Cal Form.
        /// </summary>
        ~AriesRangeCalForm()
        {
            // The finalizer calls this class's Dispose, which only suppresses finalization;
            // controls are released through the designer's Dispose(bool).
            Dispose();
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Looks up the toolkit's resource table by name in this form's assembly, for use by the
        /// base form.
        /// </summary>
        public override ResourceManager GetResources()
        {
            return new ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", this.GetType().Assembly);
        }

        protected override void OnControllerConnect()
        {
            base.OnControllerConnect();
            // Position updates are followed only while a controller is connected;
            // OnControllerDisconnect removes the handler before the base class tears the
            // connection down.
            Controller.OnPosition += Controller_OnPosition;
        }

        protected override void OnControllerDisconnect()
        {
            Controller.OnPosition -= Controller_OnPosition;
            base.OnControllerDisconnect();
        }

        void Controller_OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // Position events arrive off the UI thread. BeginInvoke reposts the call without
            // waiting, so the controller's thread is not held up, and the early return skips the
            // update on the wrong thread.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(Controller_OnPosition), sender, e);
                return;
            }
            UpdatePositionUI(new AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range));
        }

        void UpdatePositionUI(AzElRange aer)
        {
            // Converts the controller's angular and linear values into the user's units with the
            // session display format; the unit labels next to the boxes are not changed here.
            var format = _session.Prefs.DisplayFormat;
            txtAz.Text = format.FormatAngleToString(format.AngularUnitsToUserUnits(aer.Az));
            txtEl.Text = format.FormatAngleToString(format.AngularUnitsToUserUnits(aer.El));
            txtRange.Text = format.FormatLinearToString(format.LinearUnitsToUserUnits(aer.Range));
        }



        #region Event Handlers

        /// <summary>
        /// Handles the form load event.
        /// </summary>
        private void AriesRangeCalForm_Load(object sender, EventArgs e)
        {
            Cursor = Cursors.AppStarting;

            try
            {
                btnMeasure.Text = BUTTON_MEASURE;
                btnReset.Text = BUTTON_SHOW;

                groupBox1.Visible = false;
                groupBox4.Visible = false;
                Measuring = false;
                // The mutex must exist before any run starts, since stopMeasure and the
                // SingleCheck events use it.
                SingleCheck = new Mutex();

                if (_properties != null)
                {
                    // Fills the calibration properties from the controller; CalibrateRange later
                    // edits these values and saves them back.
                    _properties.Load(Controller, null);
                }

                // The worker needs Controller and UI before its measure method runs, and only this
                // handler supplies them.
                _ariesRail.Controller = Controller;
                _ariesRail.UI = UI;

                // F6 shows six decimals, so a constant of 0.1234567 appears as "0.123457".
                txtIRC.Text = _properties.FocusConstantIR_C.ToString("F6");


                // The returned position is dropped, because the position boxes are filled only by
                // Controller_OnPosition. The lock field is still null at this point.
                ISynchronousCallWrapperMV300 function = Controller.SynchronousCallWrapper;
                function.GetPosition(null, _lrLock);
                // Turns on the range-cal debug bit for as long as the form is open; FormClosing
                // turns it off again.
                SetSigProcDebugMode(true);
                    

            }
            catch (Exception ex)
            {
                // Any failure while loading is recorded, shown to the user with its full message,
                // and the form closes; finally restores the cursor on success as well.
                Cursor = Cursors.Default;
                MError.Dismiss("Error sent to UI", ex);
                MessageBox.Show(Properties.Resources.ErrorInitializingDialog + "\n\n" + MError.GetFullMessage(ex),
                                Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Turns off sig proc debug mode when form closes.
        /// </summary>
        private void AriesRangeCalForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // A failure to restore is reported, but closing still goes ahead because e.Cancel
                // is never set.
                SetSigProcDebugMode(false);
            }
            catch (Exception ex)
            {
                MError.Dismiss("error presented to user", ex);

                MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.UnableToRestoreSigProcState,
                                AlbeNex.LR.ToolkitUI6.Properties.Resources.Error,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sets the sig proc debug mode.
        /// </summary>
        private void SetSigProcDebugMode(bool debug)
        {
            try
            {
                // Read, change, write back: only bit 0x80 is touched, so other debug bits survive.
                // For example, Debug 0x05 becomes 0x85 when turned on and returns to 0x05 when
                // turned off.
                ISynchronousCallWrapperInternal function = Controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
                TxnClrSigProc sigProc = function.GetSigProc(null, null) as TxnClrSigProc;

                if (debug)
                {
                    sigProc.Debug |= 128; // 0x80: DEBUG_RANGE_CAL_INFO
                }
                else
                {
                    sigProc.Debug &= ~(uint)128; // unset  0x80: DEBUG_RANGE_CAL_INFO
                }

                function.SetSigProc(sigProc, null, null);
            }
            catch (Exception ex)
            {
                // Any failure is handed to MError.Cascade with the requested debug flag as
                // context.
                MError.Cascade("SettingSigProcDebugState", ex, "debug", debug);
            }
        }

        /// <summary>
        /// Handles the input button click event.
        /// </summary>
        private void btnInput_Click(object sender, EventArgs e)
        {
           // The modal input dialog works on the shared _prefs, so its changes apply to the next
           // run.
           AriesRangeCalInputForm form = new AriesRangeCalInputForm(_prefs);
           form.ShowDialog();
        }

        /// <summary>
        /// Handles the set position button click event.
        /// </summary>
        private void btnSetPosition_Click(object sender, EventArgs e)
        {
            UI.ShowBeamPositionFormModal();
        }

        /// <summary>
        /// Handles the options button click event.
        /// </summary>
        private void btnOptions_Click(object sender, EventArgs e)
        {
            // The options dialog also edits the shared _prefs and gets UI and Controller so it can
            // reach the controller.
            new AriesRangeCalOptionsForm(_prefs, AutoMeasureMode.Calibration) { UI = UI, Controller = Controller }.ShowDialog();
        }

        /// <summary>
        /// Handles the measure button click event.
        /// </summary>
        private void btnMeasure_Click(object sender, EventArgs e)
        {
            // The caption decides the action: the measure caption starts a run, and the stop
            // caption stops one, but only while the button is enabled.
            if (btnMeasure.Text.Equals(BUTTON_MEASURE))
            {
                // A fresh list per run keeps results from a previous run out of the summary.
                RCalResult = new List<string>();
                groupBox1.Visible = true;
                groupBox4.Visible = true;

                // Every run setting is copied from the preferences here, so the worker sees the
                // values as they stood when Measure was pressed.
                AriesMeasurement.AutoMeasureConfig config = new AriesMeasurement.AutoMeasureConfig();

                config.ariesIP = _prefs.AriesIPAddress;
                config.maxDistance = _prefs.MaxDistance;
                config.homeOffset = _prefs.HomeOffset;
                config.macroStep = _prefs.MacroStep;
                config.microStep = _prefs.MicroStep;
                config.microCount = _prefs.MicroCount;
                config.dwellMacro = _prefs.DwellMacro;
                config.dwellMicro = _prefs.DwellMicro;
                config.measurementCount = _prefs.MeasurementCount;
                config.maxIterations = _prefs.MaxIterations;
                config.deadPath = _prefs.DeadPath;
                config.focusAll = _prefs.FocusAll;
                config.motorOff = _prefs.MotorOff;
                config.linearize = _prefs.Linearize;
                config.STOP_WAIT = _prefs.StopWait;
                config.resetRailOnStop = _prefs.ResetRailOnStop;

                // Cleared before the new thread starts, so a signal left from an earlier stop
                // cannot let the next stopMeasure pass its wait at once.
                AbortWait.Reset();
                // measure takes its config as the object parameter of Thread.Start.
                measureThread = new Thread(_ariesRail.measure);
                measureThread.Start(config);

                // Close stays disabled during a run until OnMeasureFinished or a stop turns it
                // back on.
                btnClose.Enabled = false;

                btnMeasure.Text = BUTTON_STOP;
                // The panels were just shown, so the toggle caption switches to hide to match
                // them.
                btnReset.Text = BUTTON_HIDE;
            }
            else if (btnMeasure.Enabled & btnMeasure.Text.Equals(BUTTON_STOP))
            {
                try
                {
                    // Runs on the UI thread and may block it for up to StopWait while the worker
                    // winds down.
                    stopMeasure();

                    btnClose.Enabled = true;

                    btnMeasure.Text = BUTTON_MEASURE;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }

        }

        /// <summary>
        /// Handles the open folder button click event..
        /// </summary>
        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            // The measurement log folder depends on the connected host's name.
            string path = LRLogFiles.MeasurementsLogFolder(UI.Controller.Session.HostName);
            try
            {
                // Starting a process on a folder path opens it in the shell; any failure, such as
                // a missing folder, ends in a message instead of an exception.
                System.Diagnostics.Process.Start(path);       
            }
            catch(Exception ex)
            {
                MessageBox.Show("Folder not found!");
                MError.Dismiss("Folder not found, didn't open explorer window", ex);
            }
        }

        /// <summary>
        /// Handles the reset button click event..
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            // Despite its name, this only toggles the Data Collection and Status panels and swaps
            // the caption; no data is reset.
            if (btnReset.Text.Equals(BUTTON_SHOW))
            {
                groupBox1.Visible = true;
                groupBox4.Visible = true;

                btnReset.Text = BUTTON_HIDE;
            }
            else if (btnReset.Text.Equals(BUTTON_HIDE))
            {
                groupBox1.Visible = false;
                groupBox4.Visible = false;

                btnReset.Text = BUTTON_SHOW;
            }
        }

        /// <summary>
        /// Handles the close button click event..
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Sets OK, replacing the Cancel result the designer gives this button. Escape lands
            // here too, because the button is the form's CancelButton.
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion

        #region Aries Range Cal Events

        // Helper for Auto tool 
        /// <summary>
        /// Handles the aries update status label event.
        /// </summary>
        private delegate void StatusLabelUpdateMethod(string status);
        /// <summary>
        /// Same pattern as every worker handler below: on a foreign thread it re-calls itself
        /// through a synchronous Invoke and returns. If the window handle does not exist yet or any
        /// more, the update is dropped.
        /// </summary>
        private void OnStatusLabelUpdate(string status)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    statusLabel.Invoke(new StatusLabelUpdateMethod(OnStatusLabelUpdate), status);
                }
                return;
            }
            statusLabel.Text = status;
        }

        // Helper for Auto tool 
        /// <summary>
        /// Handles the aries reset gui label event.
        /// </summary>
        private delegate void ResetGUIMethod();
        /// <summary>
        /// Puts every readout back to the designer defaults and re-enables Measure with its start
        /// caption. The laser radar status label is left as it is.
        /// </summary>
        private void OnResetGUI()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    distanceLabel.Invoke(new ResetGUIMethod(OnResetGUI));
                }
                return;
            }
            // Connected Status
            progressLabel.Text = "Inactive";
            progressLabel.ForeColor = System.Drawing.Color.DarkGray;

            lmkStatusLabel.Text = "Not connected";
            lmkStatusLabel.ForeColor = System.Drawing.Color.DarkGray;

            ariesStatusLabel.Text = "Not connected";
            ariesStatusLabel.ForeColor = System.Drawing.Color.DarkGray;

            lmkLaserStatus.Text = "Unknown";
            lmkLaserStatus.ForeColor = System.Drawing.Color.DarkGray;

            // Last Measurement
            qualityLabel.Text = "Unknown";
            qualityLabel.ForeColor = System.Drawing.Color.DarkGray;

            lrRangeLabel.Text = "0.000000 m";
            lrFreqLabel.Text = "0.00 MHz";
            lmkRangeLabel.Text = "0.000000 m";
            lmkAirTempLabel.Text = "0.00 \'C";
            lmkAirPressureLabel.Text = "0.00 mmHg";

            lrAirTempLabel.Text = "0.00 \'C";
            lrAirPressureLabel.Text = "0.00 mbar";
            humidityLabel.Text = "0.00";

            // Progress
            distanceLabel.Text = "0.000000 m";
            iterationLabel.Text = "0";

            btnMeasure.Text = BUTTON_MEASURE;
            btnMeasure.Enabled = true;
        }

        // Helper for Auto tool 
        /// <summary>
        /// Handle the aries update CLR connected label.
        /// </summary>
        private delegate void SetCLRConnectMethod(bool connected);
        private void OnCLRConnect(bool connected)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    lrStatusLabel.Invoke(new SetCLRConnectMethod(OnCLRConnect), connected);
                }
                return;
            }
            // Green "Connected" or gray "Not connected"; the Aries and LMK handlers below follow
            // the same scheme.
            if (connected)
            {
                lrStatusLabel.Text = "Connected";
                lrStatusLabel.ForeColor = System.Drawing.Color.Green;
            }
            else
            {
                lrStatusLabel.Text = "Not connected";
                lrStatusLabel.ForeColor = System.Drawing.Color.DarkGray;
            }
        }

        // Receiver for Auto tool 
        /// <summary>
        /// Handles the aries update com connected label.
        /// </summary>
        private delegate void SetAriesConnectMethod(bool connected);
        private void OnAriesConnect(bool connected)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    ariesStatusLabel.Invoke(new SetAriesConnectMethod(OnAriesConnect), connected);
                }
                return;
            }
            if (connected)
            {
                ariesStatusLabel.Text = "Connected";
                ariesStatusLabel.ForeColor = System.Drawing.Color.Green;
            }
            else
            {
                ariesStatusLabel.Text = "Not connected";
                ariesStatusLabel.ForeColor = System.Drawing.Color.DarkGray;
            }
        }

        // Receiver for Auto tool 
        /// <summary>
        /// Handles the LMK update connected label.
        /// </summary>
        private delegate void SetLMKConnectMethod(bool connected);
        private void OnLMKConnect(bool connected)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    lmkStatusLabel.Invoke(new SetLMKConnectMethod(OnLMKConnect), connected);
                }
                return;
            }
            if (connected)
            {
                lmkStatusLabel.Text = "Connected";
                lmkStatusLabel.ForeColor = System.Drawing.Color.Green;
            }
            else
            {
                lmkStatusLabel.Text = "Not connected";
                lmkStatusLabel.ForeColor = System.Drawing.Color.DarkGray;
            }
        }


        // Helper for Auto tool 
        /// <summary>
        /// Handles the aries update counters event.
        /// </summary>
        private delegate void UpdateCountersMethod(double dist, int it);
        private void OnUpdateCounters(double dist, int it)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    distanceLabel.Invoke(new UpdateCountersMethod(OnUpdateCounters), dist, it);
                }
                return;
            }
            // F6 with a metre suffix, so 1.5 shows as "1.500000 m"; the iteration is shown as a
            // plain integer.
            distanceLabel.Text = String.Format("{0:F6} m", dist);
            iterationLabel.Text = String.Format("{0}", it);
        }

        // Receiver for Auto tool 
        /// <summary>
        /// Handles the measurement complete event..
        /// </summary>
        private delegate void MeasurementCompleteMethod(RangeRecord rec, int iteration, double distance);
        private void OnMeasurementComplete(RangeRecord rec, int iteration, double distance)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    distanceLabel.Invoke(new MeasurementCompleteMethod(OnMeasurementComplete), rec, iteration, distance);
                }
                return;
            }

            // Inactive to Measuring
            progressLabel.Text = "Measuring...";
            progressLabel.ForeColor = System.Drawing.Color.Green;

            // Positions
            distanceLabel.Text = String.Format("{0:F6} m", distance);
            iterationLabel.Text = String.Format("{0}", iteration);

            // "Good" is set only from "Unknown", so once "Path Error" has been shown it stays
            // until OnResetGUI sets "Unknown" again.
            if (lmkLaserStatus.Text == "Unknown")
            {
                lmkLaserStatus.Text = "Good";
                lmkLaserStatus.ForeColor = System.Drawing.Color.Green;
            }
                

            if (rec != null)
            {
                // Quality above 80 percent shows the value with two decimals in green; 80 or less
                // shows "Value-Bad" in red.
                if (rec.lmkData.getQualityPercent() > 80)
                {
                    qualityLabel.Text = String.Format("{0:F2}", rec.lmkData.getQualityPercent());
                    qualityLabel.ForeColor = System.Drawing.Color.Green;
                }
                else
                {
                    qualityLabel.Text = "Value-Bad";
                    qualityLabel.ForeColor = System.Drawing.Color.Red;
                }
                lrRangeLabel.Text = String.Format("{0:F6} m", rec.lrDistance);
                lrFreqLabel.Text = String.Format("{0:F2} MHz", rec.lrFrequency);
                // The LMK distance is divided by 1000 before it is shown with a metre suffix, so
                // 2500 appears as "2.500000 m".
                lmkRangeLabel.Text = String.Format("{0:F6} m", rec.lmkData.getDistance() / 1000);
                lmkAirTempLabel.Text = String.Format("{0:F2} \'C", rec.lmkData.getAirTemp());
                lmkAirPressureLabel.Text = String.Format("{0:F2} mmHg", rec.lmkData.getAirPressure());

                lrAirTempLabel.Text = String.Format("{0:F2} \'C", rec.lrEnvironment.TemperatureAir);
                lrAirPressureLabel.Text = String.Format("{0:F2} mbar", rec.lrEnvironment.AirPressure);
                humidityLabel.Text = String.Format("{0:F2}", rec.lrEnvironment.Humidity);

                // A path error overrides the status, and because of the check above it stays on
                // later good records.
                if (rec.lmkData.getStatus() == Keysight.MeasureData.LaserStatus.PathError)
                {
                    lmkLaserStatus.Text = "Path Error";
                    lmkLaserStatus.ForeColor = System.Drawing.Color.Red;
                }
            }
            else
            {
                // A null record clears the last-measurement readouts to their defaults while the
                // progress counters still update.
                qualityLabel.Text = "Unknown";
                qualityLabel.ForeColor = System.Drawing.Color.DarkGray;

                lrRangeLabel.Text = "0.000000 m";
                lrFreqLabel.Text = "0.00 MHz";
                lmkRangeLabel.Text = "0.000000 m";
                lmkAirTempLabel.Text = "0.00 \'C";
                lmkAirPressureLabel.Text = "0.00 mmHg";

                lrAirTempLabel.Text = "0.00 \'C";
                lrAirPressureLabel.Text = "0.00 mbar";
                humidityLabel.Text = "0.00";
            }
        }
        

        // Receiver for Auto tool 
        /// <summary>
        /// Handles the linearization form shown event..
        /// </summary>

        private delegate void ShownLinearizationFormMethod();
        /// <summary>
        /// Only marshals to the UI thread; nothing happens once it gets there.
        /// </summary>
        private void OnLinearizationFormShown()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    base.Invoke(new ShownLinearizationFormMethod(OnLinearizationFormShown));
                }
                return;
            }
        }

        // Receiver for Auto tool 

        /// <summary>
        /// Handles the update range cal state event..
        /// </summary>

        private delegate void UpdateRCalStateMethod(RangeCalMeasurement measurement);
        /// <summary>
        /// Appends one validated measurement to the state that CalculateFiberLengthG3 later fits;
        /// called through Invoke from ValidateCalibration.
        /// </summary>
        private void OnUpdateRCalState(RangeCalMeasurement measurement)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    Invoke(new UpdateRCalStateMethod(OnUpdateRCalState), measurement);
                }
                return;
            }

            _state.Measurements.Add(measurement);
        }


        // Receiver for Auto tool 
        /// <summary>
        /// Handles the calibrate event.
        /// </summary>
        private delegate bool CalibrateMethod(string date, out string resultString);
        /// <summary>
        /// An out value cannot pass through a delegate call directly: Invoke writes it back into
        /// the argument array, so it is read from parameters[1]. Without a window handle the result
        /// is false with an empty string.
        /// </summary>
        private bool OnCalibrate(string date, out string resultString)
        {
            if (InvokeRequired)
            {
                bool results = false;

                resultString = string.Empty;
                if (IsHandleCreated)
                {
                    object[] parameters = new object[] { date, null };
                    results = (bool)Invoke(new CalibrateMethod(OnCalibrate), parameters);
                    resultString = (string)(parameters[1]);
                }
                
                return results;
            }
            // On the UI thread the calibration runs directly; its exceptions are not caught here
            // and reach the worker through Invoke.
            return CalibrateRange(date, out resultString);
        }


        // Receiver for Auto tool 
        /// <summary>
        /// Handles the verify calibration event.
        /// </summary>
        private delegate bool ValidateCalibrationMethod(IList<ITxnClrMeasure> measurements, double interferometer, out string errorMessage);
        /// <summary>
        /// Same out-parameter round trip as OnCalibrate, with the error message coming back in
        /// parameters[2].
        /// </summary>
        private bool OnValidateCalibration(IList<ITxnClrMeasure> measurements, double interferometer, out string errorMessage)
        {
            if (InvokeRequired)
            {
                bool results = false;

                errorMessage = "";
                if (IsHandleCreated)
                {
                    object[] parameters = new object[] { measurements, interferometer, null };
                    results = (bool)Invoke(new ValidateCalibrationMethod(OnValidateCalibration), parameters);
                    errorMessage = (string)(parameters[2]);
                }

                return results;
            }
            return ValidateCalibration(measurements, interferometer, out errorMessage);
        }




        // Receiver for Auto tool 
        /// <summary>
        /// Handles the reset range cal state event.
        /// </summary>
        private delegate void ResetRCalStateMethod();
        private void OnResetRCalState()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    Invoke(new ResetRCalStateMethod(OnResetRCalState));
                }
                return;
            }
            // Drops all collected measurements, mirror statistics and log file names, so the next
            // CalibrateRange measures the mirror again and starts new log files.
            _state = new RangeCalState();
        }

        // Receiver for Auto tool 
        /// <summary>
        /// Handles the calibration results displayed event.
        /// </summary>
        private delegate void CalibrationResultsDisplayedMethod(out string resultString);
        private void OnCalibrationResultsDisplayed(out string resultString)
        {
            // Set first because an out parameter must be assigned on every path, including the one
            // without a window handle.
            resultString = "";
            if (InvokeRequired)
            {   
                if (IsHandleCreated)
                {
                    object[] parameters = new object[1];
                    Invoke(new CalibrationResultsDisplayedMethod(OnCalibrationResultsDisplayed), parameters);
                    resultString += (string)(parameters[0]);
                }
                return;
            }
            // Each result is followed by two line breaks, so results "A" and "B" give "A", blank
            // line, "B", blank line. RCalResult exists only after Measure has been pressed.
            foreach (string result in RCalResult)
            {
                resultString += result + Environment.NewLine + Environment.NewLine;
            }
        }


        // Helper for Auto tool 
        private delegate void GotLockMethod(ILRLock theLock);
        private void OnGotLock(ILRLock theLock)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    Invoke(new GotLockMethod(OnGotLock), theLock);
                }
                return;
            }
            // Later synchronous calls and the check in CalibrateRange use this stored lock.
            _lrLock = theLock;
        }

        /// <summary>
        /// Handles the Aries Msg Box Event.
        /// </summary>
        private delegate void MsgBoxMethod(string message);
        private void OnMsgBox(string message)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    Invoke(new MsgBoxMethod(OnMsgBox), message);
                }
                return;
            }
            // Because the worker called through a synchronous Invoke, it waits until the user
            // dismisses the box.
            MessageBox.Show(message);

        }

        /// <summary>
        /// Handles the Aries Msg Box Event.
        /// </summary>
        private delegate DialogResult MsgBoxWithOptionsMethod(string message, string header, MessageBoxButtons buttons, MessageBoxIcon icon);
        private DialogResult OnMsgBoxWithOptions(string message, string header, MessageBoxButtons buttons,
            MessageBoxIcon icon)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    return (DialogResult)Invoke(new MsgBoxWithOptionsMethod(OnMsgBoxWithOptions), 
                        message, header, buttons, icon);
                }
                // Without a window handle the worker gets None instead of a user's choice.
                return DialogResult.None;
            }
            return MessageBox.Show(message, header, buttons, icon);

        }

        /// <summary>
        /// Handles the Aries SingleCheck.WaitOne Event.
        /// </summary>
        private delegate bool SingleCheckWaitOneMethod();
        /// <summary>
        /// Returns false without acquiring when no window handle exists. Otherwise it waits on the
        /// UI thread, so this mutex is owned by that thread.
        /// </summary>
        private bool OnSingleCheckWaitOne()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    return (bool)Invoke(new SingleCheckWaitOneMethod(OnSingleCheckWaitOne));
                }
                return false;
            }
            return SingleCheck.WaitOne();
        }

        /// <summary>
        /// Handles the Aries SingleCheck.ReleaseMutex Event.
        /// </summary>
        private delegate void SingleCheckReleaseMutexMethod();
        private void OnSingleCheckReleaseMutex()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    Invoke(new SingleCheckReleaseMutexMethod(OnSingleCheckReleaseMutex));
                }
                return;
            }
            // Released on the UI thread, the same thread that acquired it in OnSingleCheckWaitOne.
            SingleCheck.ReleaseMutex();
        }

        /// <summary>
        /// Handles the Aries measuring poll Event.
        /// </summary>
        private delegate bool MeasuringPollMethod();
        private bool OnMeasuringPoll()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    return (bool)Invoke(new MeasuringPollMethod(OnMeasuringPoll));
                }
                // The worker reads a missing window handle as "not measuring".
                return false;
            }
            return Measuring;
        }

        /// <summary>
        /// Handles the Aries measuring changed Event.
        /// </summary>
        private delegate void MeasuringChangedMethod(bool measuring);
        private void OnMeasuringChanged(bool measuring)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    Invoke(new MeasuringChangedMethod(OnMeasuringChanged), measuring);
                }
                return;
            }
            Measuring = measuring;
        }

        /// <summary>
        /// Handles the Aries enable close button Event.
        /// </summary>
        private delegate void MeasureFinishedMethod();
        private void OnMeasureFinished()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                {
                    Invoke(new MeasureFinishedMethod(OnMeasureFinished));
                }
                return;
            }
            // Called when the worker has finished, so the user can close the form again.
            btnClose.Enabled = true;
        }

        #endregion

        #region Helpers

        private void stopMeasure()
        {
            // Called on the UI thread, so Invoke runs the update directly.
            statusLabel.Invoke(new StatusLabelUpdateMethod(OnStatusLabelUpdate), "Stopping...");
            // Abort the thread
            if (measureThread != null)
            {
                // Clearing Measuring under the mutex lets the worker see the request at its next
                // poll.
                SingleCheck.WaitOne();
                Measuring = false;
                SingleCheck.ReleaseMutex();
                try
                {
                    // Join gives the worker StopWait to finish; only if it has not ended in that
                    // time is it aborted, after which the wait on AbortWait follows.
                    if (!measureThread.Join(_prefs.StopWait))
                    {
                        measureThread.Abort();
                        AbortWait.WaitOne();
                    }
                }
                catch (Exception ex)
                {
                    // Problems while joining or aborting are recorded and ignored so that the stop
                    // can still complete.
                    MError.Dismiss("stopMeasure(): Thread terminated improperly, but safe to ignore", ex);
                }
                finally
                {
                    // Cleared even on failure, which also tells CalibrateRange that no run is
                    // active.
                    measureThread = null;
                }
                try
                {
                    // The display is reset once the worker is gone; any error from the reset is
                    // ignored.
                    btnMeasure.Invoke(new ResetGUIMethod(OnResetGUI));
                }
                catch { }
            }

            // If no worker was running, only the status text changes, from "Stopping..." to
            // "Stopped".
            statusLabel.Invoke(new StatusLabelUpdateMethod(OnStatusLabelUpdate), "Stopped");
        }

        /// <summary>
        /// Measures the mirror ten times and returns the statistics of the measured frequency.
        /// </summary>
        private AsiStat MeasureMirror(bool showProgressUI, out double refArmMixFreq)
        {
            if (_callLog.IsInfoEnabled)
            {
                _callLog.InfoFormat("AriesRangeCalForm::MeasureMirror");
            }

            IProgressForm progressForm = null;
            refArmMixFreq = Double.NaN;
            AsiStat results = new AsiStat();
            try
            {
                ISynchronousCallWrapper function = Controller.SynchronousCallWrapper;
                // Position and focus stage are saved before the loop and written back after it, so
                // the beam and focus end where they began. A cancel or failure skips that restore.
                AzElRange position            = function.GetPosition(null, _lrLock);
                int focusState                = function.GetFocusStage(null, _lrLock);

                if (showProgressUI)
                {
                    progressForm = UI.NewProgressForm();
                    progressForm.Show(this, Properties.Resources.MeasuringMirror,
                        Properties.Resources.PleaseWaitWhileMirrorIsMeasured, true);
                }
                else
                {
                    Cursor = Cursors.WaitCursor;
                }
                // Ten readings; the progress bar shows 0, 10, ..., 90 percent with the message for
                // reading i+1 of 10.
                for (int i = 0; i < 10; ++i)
                {
                    if (progressForm != null)
                    {
                        string progressMessage = String.Format(
                                                    Properties.Resources.MeasuringMirrorIteration, i + 1, 10);
                        progressForm.UpdateProgress(progressMessage, i * 10);

                        // Cancelling throws, which the catch below hands to MError.Cascade like
                        // any other failure.
                        if (progressForm.Cancelled) { throw new MUserCancelledException(); }
                    }

                    ITxnClrMeasure measurement = function.MeasureMirror(null, _lrLock);
                    // All ten frequencies go into the statistics, but refArmMixFreq keeps only the
                    // last reading's value and stays NaN if none succeeded.
                    results.AddValue(measurement.Frequency);
                    refArmMixFreq = measurement.RefArmMixFreq;

                    // LO -1 marks mirror rows in the data log, with the interferometer set to 0.
                    // The log file must exist already, which WriteHeaderInformation ensures in
                    // CalibrateRange.
                    WriteRecordInformation(-1, measurement.Frequency, measurement.Quality, 0);
                }
                function.SetPosition(position, null, _lrLock);
                function.SetFocusStage(focusState, null, _lrLock);
            }
            catch (Exception ex)
            {
                MError.Cascade("ErrorMeasuringMirror", ex);
            }
            finally
            {
                if (progressForm != null)
                {
                    progressForm.Hide();
                }

                // The cursor is restored whether or not the progress form was used.
                Cursor = Cursors.Default;
            }

            return results;
        }

        /// <summary>
        /// Calculates the fiber length using the slope between LO1 and the mirror
        /// frequency measurements using a least squares fit.
        /// </summary>
        private void CalculateFiberLengthG3(int nMaxReject, double dRejectThreshold)
        {
            if (_callLog.IsInfoEnabled)
            {
                _callLog.InfoFormat("AriesRangeCalForm::CalculateFiberLengthG3");
            }

            // With no measurements there is nothing to fit, so the fit stops before any file or
            // vector is created.
            int nMeasurements = _state.Measurements.Count;
            if (nMeasurements <= 0)
            {
                MError.Throw("InsufficientData");
            }

            // The data log shows the Valid flags as they stand on entry, before this call rejects
            // any point.
            WriteDataLog(nMaxReject, dRejectThreshold);

            // Sized generously, then trimmed by ReDimension after each fill to the count of valid
            // points.
            AsiVectorN vecInterferometer = new AsiVectorN(2 * nMeasurements);
            AsiVectorN vecFrequency      = new AsiVectorN(2 * nMeasurements);
            AsiVectorN vecConfidence     = new AsiVectorN(2 * nMeasurements);
            AsiVectorN vecIndices        = new AsiVectorN(nMeasurements);
            AsiVectorN vecRanges         = new AsiVectorN(nMeasurements);

            int nReject = 0;
            bool bRejected = false;

            do
            {
                // A new pass starts only after a rejection and refits without the rejected point.
                if (nReject > nMaxReject)
                {
                    MError.Throw("CannotFitLineWithOnePoint");
                }

                int mValid = 0;
                int nValid = 0;
                int nRange = 0;
                // Each valid measurement fills the next slot. vecRanges remembers its position in
                // _state.Measurements so a rejection marks the right entry. For example, entries
                // [valid, invalid, valid] give vecIndices [0, 1] and vecRanges [0, 2].
                foreach (RangeCalMeasurement measurement in _state.Measurements)
                {
                    if (measurement.Valid)
                    {
                        vecInterferometer[nValid] = measurement.GetInterferometer(LONum.ELO1);
                        vecFrequency[nValid]      = measurement.GetFrequency(LONum.ELO1);
                        vecConfidence[nValid]     = measurement.GetConfidence(LONum.ELO1);

                        vecIndices[mValid] = nValid;
                        vecRanges[mValid] = nRange;
                        ++nValid;
                        ++mValid;
                    }
                    ++nRange;
                }

                if (mValid == 0)
                {
                    MError.Throw("InsufficientData");
                }

                // vecRanges is not trimmed, since only its first mValid entries are ever read.
                vecInterferometer.ReDimension(nValid);
                vecFrequency.ReDimension(nValid);
                vecConfidence.ReDimension(nValid);
                vecIndices.ReDimension(mValid);


                AsiVectorN coefficients = new AsiVectorN();
                // A first-order fit of frequency against interferometer distance; IndexVector
                // picks the valid points in order.
                coefficients.Polyfit(IndexVector(vecInterferometer, vecIndices),
                                     IndexVector(vecFrequency,      vecIndices), 1);

                // The result equals the magnitude of coefficient 1 of the fit. A slope of -2.0e6
                // Hz per metre gives HzPerMeter = 2.0e6.
                _properties.HzPerMeter = nValid * System.Math.Abs(coefficients[1]) / nValid;
                // Reference arm length is its mixed frequency over the slope, so 4.0e6 Hz at 2.0e6
                // Hz/m gives 2 m. It uses the mirror pass's RefArmMixFreq.
                _properties.RefArmLength = _state.RefArmMixFreq / _properties.HzPerMeter;

                if (!CalibrateOven)
                {
                    // The LO1 length is the mean mirror frequency over the slope; in oven mode the
                    // loaded value is kept.
                    _properties.SetLOLength(LONum.ELO1, _state.MirrorFrequencyMeasurements.Mean / _properties.HzPerMeter);
                }

                // continue only if there is a point which could be rejected
                bRejected = false;
                // A point is considered for rejection only while fewer than nMaxReject have been
                // rejected; with the caller's limit of 1, at most one point is dropped.
                if (nReject < nMaxReject)
                {
                    // Residuals are divided by HzPerMeter to become metres, comparable with
                    // dRejectThreshold. A 200 Hz residual at 2e6 Hz/m is 1e-4 m, above a 2-mil
                    // threshold of 5.08e-5 m, so that point is rejected.
                    AsiVectorN errorVector =
                        (coefficients.Polyval(IndexVector(vecInterferometer, vecIndices)) - IndexVector(vecFrequency, vecIndices)) /
                        _properties.HzPerMeter;

                    int maxIndex = 0;
                    // A strict comparison keeps the earliest point when two errors are equal.
                    double maxError = System.Math.Abs(errorVector[0]);
                    for (int i = 0; i < errorVector.Dimension; ++i)
                    {
                        double currentError = System.Math.Abs(errorVector[i]);
                        if (currentError > maxError)
                        {
                            maxIndex = i;
                            maxError = currentError;
                        }
                    }

                    int nCrossSlatX = -1;
                    if (maxError > dRejectThreshold)
                    {
                        nCrossSlatX = (int)vecRanges[maxIndex];
                        bRejected = true;
                    }
                    if (bRejected)
                    {
                        // The flag is set on the shared state, so the point stays excluded for
                        // later fits and logs until the state is reset.
                        _state.Measurements[nCrossSlatX].Valid = false;
                        ++nReject;
                    }
                }
            }
            while (bRejected);
        }

        /// <summary>
        /// Calibrates the range to LRF1 in the fiber runner and CLR.
        /// </summary>
        private bool CalibrateRange(string date, out string resultString)
        {
            bool success = false;
            resultString = string.Empty;

            try
            {
                // The date string is needed for every log file name, so a null one stops the
                // calibration before anything is written.
                if (date == null)
                {
                    throw new ArgumentException("DateTime of calibration invocation is null.");
                }
                this.DateTimeInvoked = date;

                // Every controller call below needs the lock the worker passed over.
                if (this._lrLock == null)
                {
                    throw new InvalidDataException("Lock is null. Unable to calibrate range without the lock for the CLR.");
                }

                Cursor = Cursors.AppStarting;

                // Creates the data log before MeasureMirror appends records to it.
                WriteHeaderInformation(_state);

                // The mirror is measured only once per state; OnResetRCalState clears the
                // statistics so the next calibration measures it again.
                if (_state.MirrorFrequencyMeasurements == null)
                {
                    _state.MirrorFrequencyMeasurements = MeasureMirror(true, out _state.RefArmMixFreq);
                }


                // Scanner types whose enum value is below CrossSlat3 are refused; this check runs
                // after the mirror measurement.
                if ((int)((_properties.ScannerType)) < (int)ScannerType.CrossSlat3)
                {
                    throw new InvalidDataException("ScannerType needs to be MV300 or later");
                }

                // At most one point is rejected, with the preference in mils converted to metres.
                CalculateFiberLengthG3(1, _prefs.ErrorThreshold * MilsToM);

                ITxnClrEnvironment environment =
                    Controller.SynchronousCallWrapper.GetEnvironment(null, this._lrLock);

                // The offset, environment and date must all be set before SaveCompensationCfg,
                // which stores them on the controller together with the fitted lengths.
                _properties.MirrorOffset = 0;
                _properties.SetCompensationEnvironment(environment);
                _properties.SetRangeCalDate(DateTime.Now);

                _properties.SaveCompensationCfg(Controller, this._lrLock);

                // Written after the save, so the information file shows the values that were
                // stored.
                WriteInformationFileInformation(_state);

                DisplayFormat format = Controller.Session.Prefs.DisplayFormat;
                resultString = string.Format(
                    Properties.Resources.RangeCalResultsNoPrompt,
                    format.FormatLinearToString(format.LinearUnitsToUserUnits(_properties.GetLOLength(LONum.ELO1))),
                    format.FormatLinearToString(format.LinearUnitsToUserUnits(_properties.RefArmLength)),
                    format.LinearUnitsSuffix
                );

                success = true;

                // Results are collected only during a worker run, and the list is changed only
                // while SingleCheck is held.
                if (this.measureThread != null)
                {
                    SingleCheck.WaitOne();
                    RCalResult.Add(resultString);
                    SingleCheck.ReleaseMutex();
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            // True only when every step has finished; any exception leaves through the finally,
            // which only restores the cursor.
            return success;
        }

        /// <summary>
        /// Determines if the cached IList of CLR Measurements is valid.
        /// </summary>
        private bool ValidateCalibration(IList<ITxnClrMeasure> measurements, double interferometer, out string errorMessage)
        {
            AsiStat vecRefArmMixFreq  = new AsiStat();
            AsiStat vecRanges         = new AsiStat();
            AsiStat vecFrequency      = new AsiStat();
            AsiStat vecQuality        = new AsiStat();
            errorMessage              = string.Empty;
            RangeCalMeasurement state = new RangeCalMeasurement();

            // Each item is cast to the concrete TxnClrMeasure, so any other ITxnClrMeasure
            // implementation throws here.
            foreach (TxnClrMeasure measurement in measurements)
            {
                vecRanges.AddValue(measurement.Range1);
                vecFrequency.AddValue(measurement.Frequency);
                vecQuality.AddValue(measurement.Quality);
                vecRefArmMixFreq.AddValue(measurement.RefArmMixFreq);
            }

            // The spread of the measured ranges is compared in controller units; the message
            // formats both values in user units.
            if (vecRanges.StandardDeviation > _prefs.RangeStdThreshold)
            {
                DisplayFormat format = Controller.Session.Prefs.DisplayFormat;
                errorMessage = string.Format(
                    Properties.Resources.RangeStdDevTooLarge,
                    format.FormatLinearToString(format.LinearUnitsToUserUnits(vecRanges.StandardDeviation)),
                    format.FormatLinearToString(format.LinearUnitsToUserUnits(_prefs.RangeStdThreshold)),
                    format.LinearUnitsSuffix
                );
                return false;
            }

            if (_properties == null)
            {
                errorMessage = "The Range Cal properties object is unexpectedly null.";
                return false;
            }

            // The first LO length from the loaded or last saved properties serves as the distance
            // estimate.
            double LODistanceEstimate = _properties.LOLengths[0];

            if (Double.IsNaN(LODistanceEstimate))
            {
                errorMessage = "LO length is not initialized properly. Check config compensation settings or if controller is locked by other processes.";
                return false;
            }

            // The frequency spread is turned into metres with an estimated slope. A mean of 4e6 Hz
            // over 2 m gives 2e6 Hz/m, so a 20 Hz spread counts as 1e-5 m against
            // RangeStdThreshold.
            double HzPerMeterEstimate  = vecRefArmMixFreq.Mean / LODistanceEstimate;
            if (vecFrequency.StandardDeviation / HzPerMeterEstimate > _prefs.RangeStdThreshold)
            {
                DisplayFormat format = Controller.Session.Prefs.DisplayFormat;
                errorMessage = string.Format(
                    Properties.Resources.FrequencyStdDevTooLarge,
                    format.FormatLinearToString(format.LinearUnitsToUserUnits(vecFrequency.StandardDeviation / HzPerMeterEstimate)),
                    format.FormatLinearToString(format.LinearUnitsToUserUnits(_prefs.RangeStdThreshold)),
                    format.LinearUnitsSuffix
                );
                return false;
            }

            double meanFrequency = vecFrequency.Mean;

            // The measurement's LO number is 1-based while the enum starts at 0, so LO 1 maps to
            // enum value 0. The first item decides the LO for the whole batch, so an empty list
            // fails here at the latest.
            LONum lo = (LONum)(measurements[0].LO - 1);
            // The batch is recorded as valid with its mean frequency, mean range, mean quality and
            // range spread, stamped with the current time.
            state.Record(lo, interferometer, meanFrequency, vecRanges.Mean, vecQuality.Mean, vecRanges.StandardDeviation, true, DateTime.Now);
            // This method already runs on the UI thread, so Invoke adds the record directly to
            // _state.
            Invoke(new UpdateRCalStateMethod(OnUpdateRCalState), state);
            return true;
        }

        /// <summary>
        /// Indexes a vector.
        /// </summary>
        private AsiVectorN IndexVector(AsiVectorN vecFrom, AsiVectorN vecIndices)
        {
            // Gathers values by position: from [5, 6, 7] with indices [2, 0] it returns [7, 5].
            // Each index is truncated to an int.
            AsiVectorN vecTo = new AsiVectorN(vecIndices.Dimension);

            for (int x = 0; x < vecIndices.Dimension; ++x)
            {
                vecTo[x] = vecFrom[(int)vecIndices[x]];
            }

            return vecTo;
        }


        /// <summary>
        /// Writes out the data that was used to compute the fiber length and reference arm length.
        /// </summary>
        private void WriteDataLog(int nMaxReject, double dRejectThreshold)
        {
            // Creates a new file named CalculateData on each call; a second call with the same
            // date string throws, because GetRangeCalLogFileName refuses names that already exist.
            using (StreamWriter streams = new StreamWriter(GetRangeCalLogFileName(Controller.Session.HostName, "RangeCal", "CalculateData")))
            {
                streams.WriteLine("ReferenceFreq(MHz)\tMirrorFreq(MHz)\tMaxReject\tRejectThreshold(m)");
                // The first block holds the reference and mirror frequencies and the rejection
                // settings, written with invariant culture.
                streams.WriteLine(String.Format(CultureInfo.InvariantCulture, "{0:F9}\t{1:F9}\t{2}\t{3:F9}",
                    _state.RefArmMixFreq, _state.MirrorFrequencyMeasurements.Mean, nMaxReject, dRejectThreshold));

                streams.WriteLine();
                streams.WriteLine("Valid\tLO\tInterferometer(m)\tFrequency(MHz)\tQuality(dB)");
                foreach (RangeCalMeasurement measurement in _state.Measurements)
                {
                    // A measurement may write two rows, one for LO1 and one for LO2, each starting
                    // with 1 or 0 for its Valid flag.
                    if (measurement.IsOnLO1)
                    {
                        streams.WriteLine("{0}\t{1}\t{2:F9}\t{3:F9}\t{4:F9}",
                            measurement.Valid ? 1 : 0, 1, measurement.GetInterferometer(LONum.ELO1),
                            measurement.GetFrequency(LONum.ELO1), measurement.GetConfidence(LONum.ELO1));
                    }

                    if (measurement.IsOnLO2)
                    {
                        streams.WriteLine("{0}\t{1}\t{2:F9}\t{3:F9}\t{4:F9}",
                            measurement.Valid ? 1 : 0, 2, measurement.GetInterferometer(LONum.ELO2),
                            measurement.GetFrequency(LONum.ELO2), measurement.GetConfidence(LONum.ELO2));
                    }
                }
            }
        }


        /// <summary>
        /// Only the first call per state creates the data file and its header; later calls find a
        /// name and do nothing.
        /// </summary>
        private void WriteHeaderInformation(RangeCalState state)
        {
            // If LogFileName is null, create it
            if (state.LogFileName == null)
            {
                state.LogFileName = GetRangeCalLogFileName(Controller.Session.HostName, "RangeCal", "Data");
                using (StreamWriter streams = new StreamWriter(state.LogFileName, true))
                {
                    streams.WriteLine("LO,Frequency,Quality,Interferometer");
                }
            }
        }

        private void WriteRecordInformation(int lo, double freq, double quality, double interferometer)
        {
            // Appends one row to the data log, whose name must already be set by
            // WriteHeaderInformation.
            using (StreamWriter streams = new StreamWriter(_state.LogFileName, true))
            {
                // Invariant culture with round-trip format keeps the full value with a '.' decimal
                // point whatever the machine's locale.
                string line = String.Format(CultureInfo.InvariantCulture, "{0},{1:R},{2:R},{3:R}", lo,
                                                                                           freq, quality,
                                                                                           interferometer);
                streams.WriteLine(line);
            }
        }

        /// <summary>
        /// Writes the information file out.
        /// </summary>
        /// <param name="state">The current state.</param>
        private void WriteInformationFileInformation(RangeCalState state)
        {
            try
            {
                // Written at most once per state, overwriting any file; every failure is swallowed
                // so it cannot break a calibration that has already been saved.
                if (String.IsNullOrEmpty(state.InfoFileName))
                {
                    state.InfoFileName = GetRangeCalLogFileName(Controller.Session.HostName, "RangeCal", "Information");
                    using (StreamWriter streams = new StreamWriter(state.InfoFileName, false))
                    {
                        streams.WriteLine("RefArmLength: " + _properties.RefArmLength.ToString(CultureInfo.InvariantCulture));
                        streams.WriteLine("RefArmFrequency: " + _properties.RefArmFrequency.ToString(CultureInfo.InvariantCulture));
                        streams.WriteLine("CalibrationPressure: " + _properties.CalibrationPressure.ToString(CultureInfo.InvariantCulture));
                        streams.WriteLine("CalibrationHumidity: " + _properties.CalibrationHumidity.ToString(CultureInfo.InvariantCulture));
                        streams.WriteLine("CalibrationTemperature: " + _properties.CalibrationTemperature.ToString(CultureInfo.InvariantCulture));
                        streams.WriteLine("CalibrationHeadTemperature: " + _properties.CalibrationHeadTemperature.ToString(CultureInfo.InvariantCulture));
                        streams.WriteLine("MirrorOffset: " + _properties.MirrorOffset.ToString(CultureInfo.InvariantCulture));
                        double[] LOLengths = _properties.LOLengths;
                        // LO lengths are listed with 1-based numbers, LO1 first.
                        for (int i = 0; i < LOLengths.Length; ++i)
                        {
                            streams.WriteLine(String.Format(CultureInfo.InvariantCulture, "LO{0}: {1}", i + 1, LOLengths[i]));
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns a file name for the calibration logging.
        /// </summary>
        public string GetRangeCalLogFileName(string host, string fileNamePrefix, string fileNameSuffix)
        {
            // The date string is part of every name, so names cannot be built before a calibration
            // request has stored it.
            if (DateTimeInvoked == null)
            {
                throw new ArgumentException("Calibration date time null exception.");
            }
            // The name joins prefix, date string, host and suffix, so prefix "RangeCal", date D,
            // host H and suffix "Data" give "RangeCal_D_H_Data.txt".
            string fileName = string.Format(
                "{0}_{1}_{2}_{3}{4}",
                fileNamePrefix,
                DateTimeInvoked.ToString(),
                host,
                fileNameSuffix,
                ".txt"
            );

            // The file goes into the calibration log folder for the given host.
            string filePath = Path.Combine(LRLogFiles.CalibrationLogFolder(host), fileName);
            // An existing file is never reused or overwritten; the caller gets an exception
            // instead.
            if (File.Exists(filePath))
            {
                throw new UnauthorizedAccessException("RCal file name already in use.");
            }
            return filePath;
        }
        #endregion
    }
}
