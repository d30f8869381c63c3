/*
 * Runs an automated range verification on a rail from a dialog. It builds a run configuration from
 * the saved preferences, starts the measurement object's measure routine on a worker thread, and
 * shows the worker's progress in the data-collection labels. The worker reports back only through
 * events subscribed in the constructor. Each handler moves the call to the UI thread with Invoke,
 * which blocks the worker until the UI finishes, and drops the call if the window handle does not
 * exist. The worker and the form share the Measuring flag, guarded by the SingleCheck mutex, the
 * static AbortWait event and the lock stored by OnGotLock. Load sets a signal-processing debug bit
 * that FormClosing clears again, and a finished log is checked through the charting object using
 * options read from the registry.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI;

using AlbeNex.LR.ToolkitUI6.Lab_Tools.Auto_Range_Collection;
using Microsoft.Win32;
using AlbeNex.LR.ToolkitUI6.Properties;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    internal partial class AriesRangeVerificationForm : CLRFormBase, IDisposable
    {
        #region Variables

        /// <summary>
        /// Static, so every instance of this form shares one event. It is reset before each run,
        /// and stopMeasure waits on it after aborting a worker that did not end in time.
        /// </summary>
        private static System.Threading.ManualResetEvent _abortWait = new System.Threading.ManualResetEvent(false);
        // UI
        private RangeCalProperties _properties = new RangeCalProperties();
        /// <summary>
        /// Closed before each new run and when the form closes, so charts from an earlier run do
        /// not stay open beside new ones.
        /// </summary>
        private AutomatedRangeCharting _autocharting = new AutomatedRangeCharting();
        /// <summary>
        /// Preferences in verification mode. The Input and Options dialogs edit this same instance,
        /// and btnMeasure_Click copies it into each run's configuration.
        /// </summary>
        private AriesRangeCalPrefs _prefs = new AriesRangeCalPrefs(AutoMeasureMode.Verification);
        /// <summary>
        /// These resource strings are also the state of the two toggle buttons. Click handlers
        /// compare the button's current text against them, so a button's text must only ever be set
        /// to one of these values.
        /// </summary>
        private string BUTTON_MEASURE = Resources.AriesVerifyButton;
        private string BUTTON_STOP = Resources.AriesStopButton;
        private string BUTTON_SHOW = Resources.AriesShowButton;
        private string BUTTON_HIDE = Resources.AriesHideButton;
        private string BUTTON_SETTINGS = Resources.AriesSettingsButton;

        /// <summary>
        /// Created in Load. It guards reads and writes of Measuring between the stop path and the
        /// worker's poll.
        /// </summary>
        private Mutex SingleCheck { get; set; }
        /// <summary>
        /// Cleared by stopMeasure and set through OnMeasuringChanged. The worker reads it through
        /// OnMeasuringPoll, so every access happens on the UI thread.
        /// </summary>
        private bool Measuring { get; set; }
        /// <summary>
        /// In the shown code this only changes the window title.
        /// </summary>
        private bool VerifyOven { get; set; }

        // Aries Rail Calibration Functions
        private AriesMeasurement _ariesRail;
        /// <summary>
        /// Null when no run is active. stopMeasure uses it to tell whether there is anything to
        /// stop.
        /// </summary>
        private Thread measureThread;
        /// <summary>
        /// Filled in by OnGotLock when the measurement object reports a lock. Until then it stays
        /// null.
        /// </summary>
        private ILRLock _lrLock;

        /// <summary>
        /// Exposes the shared static event so code outside the form can signal or wait on it.
        /// </summary>
        public static System.Threading.ManualResetEvent AbortWait
        {
            get { return _abortWait; }
        }

        /// <summary>
        /// These flags start true and are replaced by registry values in VerifyRange only when
        /// those values parse as booleans.
        /// </summary>
        private bool _autochartValidate = true;
        private bool _autochartDump = true;
        private bool _autochartShow = true;
        #endregion

        #region Dialog UI

        /// <summary>
        /// Sets up the form's controls and wires the measurement object's events to their handlers.
        /// All handlers are attached here, before Load runs, so no event raised during a run is
        /// missed.
        /// </summary>
        public AriesRangeVerificationForm(ScannerType scanner, bool ovenVerification)
        {
            InitializeComponent();
            // The scanner type is stored before Load calls _properties.Load, which reads these
            // properties.
            _properties.ScannerType = scanner;
            VerifyOven = ovenVerification;
            if (VerifyOven)
            {
                Text = @"Range Verification (Oven)";
            }
            // Register for aries rail algorithm messages 
            _ariesRail = new AriesMeasurement(AutoMeasureMode.Verification);
            // The worker raises every one of these events from its own thread. Each handler below
            // checks InvokeRequired before it touches controls or shared state.
            _ariesRail.StatusLabelChanged += OnStatusLabelUpdate;
            _ariesRail.GUIReset += OnResetGUI;
            _ariesRail.LRConnectStatusChanged += OnCLRConnect;
            _ariesRail.AriesConnectStatusChanged += OnAriesConnect;
            _ariesRail.LMKConnectStatusChanged += OnLMKConnect;
            _ariesRail.IterationCountChanged += OnUpdateCounters;
            _ariesRail.MeasurementStatusChanged += OnMeasurementComplete;
            _ariesRail.LinearizationFormShown += OnLinearizationFormShown;
            _ariesRail.VerificationCalled += OnVerification;
            _ariesRail.GotLock += OnGotLock;
            _ariesRail.MsgBox += OnMsgBox;
            _ariesRail.MsgBoxWithOptions += OnMsgBoxWithOptions;
            _ariesRail.SingleCheckWaitOne += OnSingleCheckWaitOne;
            _ariesRail.SingleCheckReleaseMutex += OnSingleCheckReleaseMutex;
            _ariesRail.Measuring += OnMeasuringPoll;
            _ariesRail.MeasuringChanged += OnMeasuringChanged;
            _ariesRail.EnableCloseButton += OnMeasureFinished;
        }

        /// <summary>
        /// The finalizer calls the public Dispose, which only suppresses finalization and does not
        /// touch the designer components.
        /// </summary>
        ~AriesRangeVerificationForm()
        {
            Dispose();
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #endregion
        /// <summary>
        /// Returns a resource manager for this assembly's Properties.Resources so the base form can
        /// look up its strings.
        /// </summary>
        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", GetType().Assembly);
        }

        #region CLRFormBase overrides

        /// <summary>
        /// The position handler is attached after the base connect logic has run, so Controller is
        /// set up before it is used.
        /// </summary>
        protected override void OnControllerConnect()
        {
            base.OnControllerConnect();
            Controller.OnPosition += Controller_OnPosition;
        }

        /// <summary>
        /// The handler is detached before the base disconnect runs, while Controller still refers
        /// to the connected instance.
        /// </summary>
        protected override void OnControllerDisconnect()
        {
            Controller.OnPosition -= Controller_OnPosition;
            base.OnControllerDisconnect();
        }

        /// <summary>
        /// Position events can arrive on any thread. BeginInvoke queues the update on the UI thread
        /// without blocking the sender, unlike the worker handlers, which use Invoke.
        /// </summary>
        private void Controller_OnPosition(object sender, AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(
                    new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(Controller_OnPosition),
                    sender, e);
            }
            else
            {
                // Copies azimuth, elevation and range out of the transaction into a single value
                // for the display.
                UpdatePositionUI(new AlbeNex.LR.MathLib.AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range));
            }
        }

        /// <summary>
        /// Converts each value from internal units to the user's display units before formatting,
        /// using the session's current display preferences.
        /// </summary>
        private void UpdatePositionUI(AlbeNex.LR.MathLib.AzElRange aer)
        {
            DisplayFormat displayFormat = _session.Prefs.DisplayFormat;
            txtAz.Text = displayFormat.FormatAngleToString(displayFormat.AngularUnitsToUserUnits(aer.Az));
            txtEl.Text = displayFormat.FormatAngleToString(displayFormat.AngularUnitsToUserUnits(aer.El));
            txtRange.Text = displayFormat.FormatLinearToString(displayFormat.LinearUnitsToUserUnits(aer.Range));
        }

        #endregion

        #region Events

        /// <summary>
        /// Must finish before a run can start. It creates SingleCheck and gives the measurement
        /// object its Controller and UI, which the worker needs.
        /// </summary>
        private void AriesRangeVerificationForm_Load(object sender, EventArgs e)
        {
            Cursor = Cursors.AppStarting;
            try
            {
                btnMeasure.Text = BUTTON_MEASURE;
                btnReset.Text = BUTTON_SHOW;
                btnOptions.Text = BUTTON_SETTINGS;
                // The data and status groups stay hidden until a run starts or the user presses
                // Show.
                groupBox1.Visible = false;
                groupBox4.Visible = false;
                Measuring = false;
                SingleCheck = new Mutex();
                if (_properties != null)
                {
                    // Loads the range-calibration properties from the controller. These supply the
                    // IR-C constant shown next.
                    _properties.Load(Controller, null);
                }
                _ariesRail.Controller = Controller;
                _ariesRail.UI = UI;
                // Load IR-C
                txtIRC.Text = _properties.FocusConstantIR_C.ToString("F6");
                // Processing functions
                ISynchronousCallWrapperMV300 wrapper = Controller.SynchronousCallWrapper;
                // Uses whatever lock OnGotLock has stored so far.
                ILRLock lrLock = _lrLock;
                // Requests the current position so the beam-position boxes get filled in.
                wrapper.GetPosition(null, lrLock);
                // This should never be done in silicon, if it is
                // done then the auto focus will not work!
                // hard-override
                SetSigProcDebugMode(true);
            }
            catch (Exception exc)
            {
                Cursor = Cursors.Default;
                MError.Dismiss("Error sent to UI", exc);
                MessageBox.Show(Resources.ErrorInitializingDialog + "\n\n" + MError.GetFullMessage(exc), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // Closing from inside Load still raises FormClosing, so the debug-bit restore is
                // attempted.
                Close();
            }
            finally
            {
                // Always puts the cursor back to normal, even when initialization fails.
                Cursor = Cursors.Default;
            }
        }

        private void AriesRangeVerificationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            _autocharting.CloseCharts();
        }

        /// <summary>
        /// Clears the debug bit set in Load. A failure is reported to the user but does not cancel
        /// the close.
        /// </summary>
        private void AriesRangeVerificationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // This should never be done in silicon!
                SetSigProcDebugMode(false);
            }
            catch (Exception excp)
            {
                MError.Dismiss("error presented to user", excp);
                MessageBox.Show(Resources.UnableToRestoreSigProcState, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Reads the current signal-processing settings, changes only the bit under mask 0x0080 in
        /// Debug and writes the settings back. For example, a Debug of 0x0003 becomes 0x0083 when
        /// debug is true and returns to 0x0003 when it is false.
        /// </summary>
        private void SetSigProcDebugMode(bool debug)
        {
            try
            {
                ISynchronousCallWrapperInternal wrapper = Controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
                TxnClrSigProc sigProcess = wrapper.GetSigProc() as TxnClrSigProc;
                if (debug)
                    sigProcess.Debug |= 0x0080;
                else
                    sigProcess.Debug = sigProcess.Debug & ~0x0080u;
                wrapper.SetSigProc(sigProcess);
            }
            catch (Exception excp)
            {
                // Adds context to the error and passes it on to the caller, so Load and
                // FormClosing can handle it.
                MError.Cascade("SettingSigProcDebugState", excp, "debug", debug);
            }
        }


        private void btnInput_Click(object sender, EventArgs e)
        {
            // The input form edits _prefs directly, so changes apply to the next run.
            AriesRangeCalInputForm form = new AriesRangeCalInputForm(_prefs);
            form.ShowDialog();
        }

        private void btnSetPosition_Click(object sender, EventArgs e)
        {
            UI.ShowBeamPositionFormModal();
        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            // Passes along UI and Controller so the options dialog can talk to the instrument
            // while it edits the shared preferences.
            AriesRangeCalOptionsForm form = new AriesRangeCalOptionsForm(_prefs, AutoMeasureMode.Verification) { UI = UI, Controller = Controller };
            form.ShowDialog();
        }

        private void btnMeasure_Click(object sender, EventArgs e)
        {
            // The button's text decides the action. The Measure text starts a run, and the Stop
            // text stops it.
            if (btnMeasure.Text.Equals(BUTTON_MEASURE))
            {
                _autocharting.CloseCharts();
                groupBox1.Visible = true;
                groupBox4.Visible = true;
                // Copies the current preferences into a new object for each run, so edits made
                // during a run do not reach the worker.
                var autoConfig = new AriesMeasurement.AutoMeasureConfig
                {
                    ariesIP = _prefs.AriesIPAddress,
                    maxDistance = _prefs.MaxDistance,
                    homeOffset = _prefs.HomeOffset,
                    macroStep = _prefs.MacroStep,
                    microStep = _prefs.MicroStep,
                    microCount = _prefs.MicroCount,
                    dwellMacro = _prefs.DwellMacro,
                    dwellMicro = _prefs.DwellMicro,
                    measurementCount = _prefs.MeasurementCount,
                    maxIterations = _prefs.MaxIterations,
                    deadPath = _prefs.DeadPath,
                    focusAll = _prefs.FocusAll,
                    motorOff = _prefs.MotorOff,
                    linearize = _prefs.Linearize,
                    STOP_WAIT = _prefs.StopWait,
                    resetRailOnStop = _prefs.ResetRailOnStop,
                };
                // The event must be cleared before the thread starts, or a later stop could pass
                // its wait right away because of a signal left over from an earlier run.
                AbortWait.Reset();
                measureThread = new Thread(_ariesRail.measure);
                // The configuration goes to the thread as its start parameter.
                measureThread.Start(autoConfig);
                // Close stays disabled until the worker raises EnableCloseButton, VerifyRange
                // finishes or the user stops the run.
                btnClose.Enabled = false;
                btnMeasure.Text = BUTTON_STOP;
                btnReset.Text = BUTTON_HIDE;
            }
            else
            {
                // Also checks Enabled and the exact Stop text, so a click is ignored unless the
                // button is enabled and in its Stop state.
                if (btnMeasure.Enabled && btnMeasure.Text.Equals(BUTTON_STOP))
                {
                    try
                    {
                        stopMeasure();
                        btnClose.Enabled = true;
                        btnMeasure.Text = BUTTON_MEASURE;
                    }
                    catch (Exception excp)
                    {
                        MessageBox.Show(excp.ToString());
                    }
                }
            }
        }

        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            // The folder path depends on the host name of the connected session.
            string logDirectory = LRLogFiles.MeasurementsLogFolder(UI.Controller.Session.HostName);
            try
            {
                // Opens the folder in the shell. If the path is missing, the call throws and the
                // user gets a short message.
                System.Diagnostics.Process.Start(logDirectory);
            }
            catch (Exception mex)
            {
                MessageBox.Show("Folder not found!");
                MError.Dismiss("Folder not found, didn't open explorer window", mex);
            }
        }

        /// <summary>
        /// This button toggles whether the data and status groups are visible. Its text holds the
        /// current state, in the same way as btnMeasure.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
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

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Closes with OK, although the designer gives this button a Cancel dialog result for
            // the Escape key.
            DialogResult = DialogResult.OK;
            Close();
        }

        #region GUI invoke
        /// <summary>
        /// Each delegate type below matches a handler's signature so the handler can call itself
        /// through Invoke on the UI thread.
        /// </summary>
        private delegate void StatusLabelUpdateMethod(string status);
        private void OnStatusLabelUpdate(string status)
        {
            // Updating GUI controls is done synchronously -> controls must be updated in the main GUI thread
            if (InvokeRequired)
            {
                // If the window handle does not exist yet, or no longer exists, Invoke cannot run,
                // so the update is dropped.
                if (IsHandleCreated)
                    statusLabel.Invoke(new StatusLabelUpdateMethod(OnStatusLabelUpdate), status);
            }
            else
            {
                statusLabel.Text = status;
            }
        }

        private delegate void ResetGUIMethod();
        /// <summary>
        /// Puts the data-collection labels back to their idle text and makes Measure available
        /// again. It does not change the Laser Radar status or the Show/Hide button.
        /// </summary>
        private void OnResetGUI()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    distanceLabel.Invoke(new ResetGUIMethod(OnResetGUI));
            }
            else
            {
                progressLabel.Text = "Inactive";
                progressLabel.ForeColor = Color.DarkGray;
                lmkStatusLabel.Text = "Not connected";
                lmkStatusLabel.ForeColor = Color.DarkGray;
                ariesStatusLabel.Text = "Not connected";
                ariesStatusLabel.ForeColor = Color.DarkGray;

                lmkLaserStatus.Text = "Unknown";
                lmkLaserStatus.ForeColor = Color.DarkGray;
                qualityLabel.Text = "Unknown";
                qualityLabel.ForeColor = Color.DarkGray;

                lrRangeLabel.Text = "0.000000 m";
                lrFreqLabel.Text = "0.00 MHz";
                lmkRangeLabel.Text = "0.000000 m";
                lmkAirTempLabel.Text = "0.00 'C";
                lmkAirPressureLabel.Text = "0.00 mmHg";
                lrAirTempLabel.Text = "0.00 'C";
                lrAirPressureLabel.Text = "0.00 mbar";
                humidityLabel.Text = "0.00";
                
                distanceLabel.Text = "0.000000 m";

                iterationLabel.Text = "0";
                // Puts the button back into its Measure state so the next click starts a new run.
                btnMeasure.Text = BUTTON_MEASURE;
                btnMeasure.Enabled = true;
            }
        }

        private delegate void SetCLRConnectMethod(bool connected);
        private void OnCLRConnect(bool connected)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    lrStatusLabel.Invoke(new SetCLRConnectMethod(OnCLRConnect), connected);
            }
            else
            {
                if (connected)
                {
                    lrStatusLabel.Text = "Connected";
                    lrStatusLabel.ForeColor = Color.Green;
                }
                else
                {
                    lrStatusLabel.Text = "Not connected";
                    lrStatusLabel.ForeColor = Color.DarkGray;
                }
            }
        }

        private delegate void SetAriesConnectMethod(bool connected);
        private void OnAriesConnect(bool connected)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    ariesStatusLabel.Invoke(new SetAriesConnectMethod(OnAriesConnect), connected);
            }
            else
            {
                if (connected)
                {
                    ariesStatusLabel.Text = "Connected";
                    ariesStatusLabel.ForeColor = Color.Green;
                }
                else
                {
                    ariesStatusLabel.Text = "Not connected";
                    ariesStatusLabel.ForeColor = Color.DarkGray;
                }
            }
        }

        private delegate void SetLMKConnectMethod(bool connected);
        private void OnLMKConnect(bool connected)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    lmkStatusLabel.Invoke(new SetLMKConnectMethod(OnLMKConnect), connected);
            }
            else
            {
                if (connected)
                {
                    lmkStatusLabel.Text = "Connected";
                    lmkStatusLabel.ForeColor = Color.Green;
                }
                else
                {
                    lmkStatusLabel.Text = "Not connected";
                    lmkStatusLabel.ForeColor = Color.DarkGray;
                }
            }
        }

        private delegate void UpdateCountersMethod(double dist, int it);
        private void OnUpdateCounters(double dist, int it)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    distanceLabel.Invoke(new UpdateCountersMethod(OnUpdateCounters), dist, it);
            }
            else
            {
                distanceLabel.Text = string.Format("{0:F6} m", dist);
                iterationLabel.Text = string.Format("{0}", it);
            }
        }

        private delegate void MeasurementCompleteMethod(RangeRecord rec, int iteration, double distance);
        /// <summary>
        /// Runs for each measurement point. It always updates progress, distance and iteration, and
        /// it fills the record fields only when a record is given.
        /// </summary>
        private void OnMeasurementComplete(RangeRecord rec, int iteration, double distance)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    distanceLabel.Invoke(new MeasurementCompleteMethod(OnMeasurementComplete), rec, iteration, distance);
            }
            else
            {
                progressLabel.Text = "Measuring...";
                progressLabel.ForeColor = Color.Green;
                distanceLabel.Text = string.Format("{0:F6} m", distance);
                iterationLabel.Text = string.Format("{0}", iteration);

				// On the first measurement only
                if (lmkLaserStatus.Text == "Unknown")
                {
                    lmkLaserStatus.Text = "Good";
                    lmkLaserStatus.ForeColor = Color.Green;
                }

                if (rec != null)
                {
                    // The quality value is shown only when it is above 80. A value of exactly 80
                    // or less shows as "Value-Bad".
                    if (rec.lmkData.getQualityPercent() > 80)
                    {
                        qualityLabel.Text = string.Format("{0:F2}", rec.lmkData.getQualityPercent());
                        qualityLabel.ForeColor = Color.Green;
                    }
                    else
                    {
                        qualityLabel.Text = "Value-Bad";
                        qualityLabel.ForeColor = Color.Red;
                    }
                    lrRangeLabel.Text = string.Format("{0:F6} m", rec.lrDistance);
                    lrFreqLabel.Text = string.Format("{0:F2} MHz", rec.lrFrequency);
                    // The LMK distance is divided by 1000 so it reads in metres. For example, 2500
                    // becomes "2.500000 m".
                    lmkRangeLabel.Text = string.Format("{0:F6} m", rec.lmkData.getDistance() / 1000);
                    lmkAirTempLabel.Text = string.Format("{0:F2} 'C", rec.lmkData.getAirTemp());
                    lmkAirPressureLabel.Text = string.Format("{0:F2} mmHg", rec.lmkData.getAirPressure());
                    lrAirTempLabel.Text = string.Format("{0:F2} 'C", rec.lrEnvironment.TemperatureAir);
                    lrAirPressureLabel.Text = string.Format("{0:F2} mbar", rec.lrEnvironment.AirPressure);
                    humidityLabel.Text = string.Format("{0:F2}", rec.lrEnvironment.Humidity);
                    // This check runs after the "Good" check, so a first point with a laser error
                    // ends up showing "Path Error".
                    if (rec.lmkData.getStatus() == Keysight.MeasureData.LaserStatus.LAS_ERROR)
                    {
                        lmkLaserStatus.Text = "Path Error";
                        lmkLaserStatus.ForeColor = Color.Red;
                    }
                }
                else
                {
                    // With no record, only the record-based labels are cleared. Progress, distance
                    // and iteration still show the new values.
                    qualityLabel.Text = "Unknown";
                    qualityLabel.ForeColor = Color.DarkGray;
                    lrRangeLabel.Text = "0.000000 m";
                    lrFreqLabel.Text = "0.00 MHz";
                    lmkRangeLabel.Text = "0.000000 m";
                    lmkAirTempLabel.Text = "0.00 'C";
                    lmkAirPressureLabel.Text = "0.00 mmHg";
                    lrAirTempLabel.Text = "0.00 'C";
                    lrAirPressureLabel.Text = "0.00 mbar";
                    humidityLabel.Text = "0.00";
                }
            }
        }

        private delegate bool VerificationMethod(string logfile, out string resultString);
        /// <summary>
        /// Called by the worker when a log file is ready. VerifyRange then runs on the UI thread,
        /// since it updates controls and may show charts.
        /// </summary>
        private bool OnVerification(string logfile, out string resultString)
        {
            if (InvokeRequired)
            {
                bool status = false;
                resultString = string.Empty;
                if (IsHandleCreated)
                {
                    // Invoke returns out-parameter values in its argument array, so the second
                    // slot carries resultString back after the call.
                    object[] args = new object[] { logfile, null };
                    status = (bool)Invoke(new VerificationMethod(OnVerification), args);
                    resultString = (string)args[1];
                }
                // Returns false with an empty result when the handle does not exist.
                return status;
            }
            else
                return VerifyRange(logfile, out resultString);
        }

        private delegate void GotLockMethod(ILRLock theLock);
        private void OnGotLock(ILRLock theLock)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    Invoke(new GotLockMethod(OnGotLock), theLock);
            }
            else
            {
                // Only the UI thread writes this field. Load later passes it to GetPosition.
                _lrLock = theLock;
            }
        }

        private delegate void MsgBoxMethod(string message);
        private void OnMsgBox(string message)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    Invoke(new MsgBoxMethod(OnMsgBox), message);
            }
            else
            {
                MessageBox.Show(message);
            }
        }

        private delegate DialogResult MsgBoxWithOptionsMethod(
            string message, string header, MessageBoxButtons buttons, MessageBoxIcon icon);
        /// <summary>
        /// Shows a message box on the UI thread and returns the user's choice to the worker. It
        /// returns None when the form has no handle.
        /// </summary>
        private DialogResult OnMsgBoxWithOptions(
            string message, string header, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    return (DialogResult)Invoke(new MsgBoxWithOptionsMethod(OnMsgBoxWithOptions), message, header, buttons, icon);
                return DialogResult.None;
            }
            else
            {
                return MessageBox.Show(message, header, buttons, icon);
            }
        }

        private delegate bool SingleCheckWaitOneMethod();
        /// <summary>
        /// The wait and the release both run on the UI thread, because a Mutex must be released by
        /// the thread that acquired it. Returns false when the form has no handle.
        /// </summary>
        private bool OnSingleCheckWaitOne()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    return (bool)Invoke(new SingleCheckWaitOneMethod(OnSingleCheckWaitOne));
                return false;
            }
            else
            {
                return SingleCheck.WaitOne();
            }
        }

        private delegate void SingleCheckReleaseMutexMethod();
        private void OnSingleCheckReleaseMutex()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    Invoke(new SingleCheckReleaseMutexMethod(OnSingleCheckReleaseMutex));
            }
            else
            {
                SingleCheck.ReleaseMutex();
            }
        }

        private delegate bool MeasuringPollMethod();
        /// <summary>
        /// The worker checks this to see whether it should keep going. It reads false when the form
        /// has no handle, which the worker treats the same as a stop.
        /// </summary>
        private bool OnMeasuringPoll()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    return (bool)Invoke(new MeasuringPollMethod(OnMeasuringPoll));
                return false;
            }
            else
            {
                return Measuring;
            }
        }

        private delegate void MeasuringChangedMethod(bool measuring);
        private void OnMeasuringChanged(bool measuring)
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    Invoke(new MeasuringChangedMethod(OnMeasuringChanged), measuring);
            }
            else
            {
                Measuring = measuring;
            }
        }

        private delegate void MeasureFinishedMethod();
        /// <summary>
        /// Re-enables Close once the worker reports that it has finished.
        /// </summary>
        private void OnMeasureFinished()
        {
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    Invoke(new MeasureFinishedMethod(OnMeasureFinished));
            }
            else
            {
                btnClose.Enabled = true;
            }
        }

        private delegate void ShownLinearizationFormMethod();
        private delegate double showLinearizationFormModal(bool bAutoStart, bool fromForm, bool initialIterateState);

        #endregion

        #endregion

        #region Range Measurement Functions
        /// <summary>
        /// Runs on the UI thread from the Stop click. It asks the worker to stop, waits for it to
        /// end, and then resets the display.
        /// </summary>
        private void stopMeasure()
        {
            // Invoke on the UI thread runs the handler right away, so the status text changes
            // before the wait below begins.
            statusLabel.Invoke(new StatusLabelUpdateMethod(OnStatusLabelUpdate), "Stopping...");
            if (measureThread != null)
            {
                // Measuring is cleared while holding the mutex, so the change does not overlap a
                // guarded access from the worker.
                SingleCheck.WaitOne();
                Measuring = false;
                SingleCheck.ReleaseMutex();
                try
                {
                    // Waits up to StopWait for the worker to return by itself. The thread is
                    // aborted only if it is still running after that time.
                    if (!measureThread.Join(_prefs.StopWait))
                    {
                        // This was a risky function -- Killing a tread in the middle of unknown code 
                        // may or may not have lead to undiscoverable errors!
                        measureThread.Abort();
                        // After the abort, blocks until AbortWait is signalled.
                        AbortWait.WaitOne();
                    }
                }
                catch (Exception excp)
                {
                    MError.Dismiss("stopMeasure(): Thread terminated improperly, but safe to ignore", excp);
                }
                finally
                {
                    // Always cleared, so a second Stop, or Stop with no run active, skips the
                    // wait.
                    measureThread = null;
                }
                try
                {
                    // Any exception from resetting the display is swallowed, so the final
                    // "Stopped" status is still shown.
                    btnMeasure.Invoke(new ResetGUIMethod(OnResetGUI));
                }
                catch {  }
            }
            statusLabel.Invoke(new StatusLabelUpdateMethod(OnStatusLabelUpdate), "Stopped");
        }

        /// <summary>
        /// Reads three chart options from HKCU Software\AlbeNex\LR and then runs the charting check
        /// on the log file. CreateSubKey creates the key if it does not exist.
        /// </summary>
        private bool VerifyRange(string logfile, out string resultString)
        {
            resultString = string.Empty;
            RegistryKey reg = Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR");
            // A missing value reads as "true". A value is used only if it is a string that parses
            // as a boolean, so "False" gives false, but "0" or a DWORD keeps the field's previous
            // value.
            object tmp = reg.GetValue("AutomatedRangeChartValidation", "true");
            bool validateBool;
            if (tmp != null && tmp is string && Boolean.TryParse((string)tmp, out validateBool))
            {
                _autochartValidate = validateBool;
            }
            tmp = reg.GetValue("AutomatedRangeChartDump", "true");
            bool dumpBool;
            if (tmp != null && tmp is string && Boolean.TryParse((string)tmp, out dumpBool))
            {
                _autochartDump = dumpBool;
            }
            tmp = reg.GetValue("AutomatedRangeChartShow", "true");
            bool showBool;
            if (tmp != null && tmp is string && Boolean.TryParse((string)tmp, out showBool))
            {
                _autochartShow = showBool;
            }

            // The charting object validates, dumps and shows the results as the three flags
            // direct. It returns the pass/fail status and a result text.
            bool status = _autocharting.Run(logfile, _autochartDump, _autochartValidate, _autochartShow, out resultString);

            // Runs on the UI thread through OnVerification, so Close can be re-enabled here
            // directly.
            btnClose.Enabled = true;
            return status;
        }
        #endregion

        #region Dispose pattern

        /// <summary>
        /// Disposes the designer-created components, then lets the base form release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
