/*
 * Runs one range-calibration step as a WinForms dialog. On load it takes a surface measurement to
 * find the main and secondary LO for the current range, and starts a thread-pool poller that reads
 * the interferometer every 500 ms and posts each reading to the UI thread. Start queues a
 * measurement thread that sets focus limits from the settled range, autofocuses, then takes
 * MaxMeasurements measurements on the main LO, and on the other LO when it differs, handing each
 * to the LO controls. The poller is paused through a ManualResetEvent while measuring, and closing
 * waits for it to exit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Collections.ObjectModel;

using Common = AlbeNex.LR.Common;
using Controller = AlbeNex.LR.Controller;
using Comm = AlbeNex.LR.Comm;
using Comm6 = AlbeNex.LR.Comm6;
using UI = AlbeNex.LR.UI;
using Core = AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    internal class RangeCalStepForm : UI.CLRFormBase
    {
        #region Private member variables

        /// <summary>
        /// Static, so every instance shares it; the measurement thread uses it to log a lock
        /// timeout.
        /// </summary>
        private static Common.ILog _log = Common.LogManager.GetLogger();
        /// <summary>
        /// Supplies DeadpathOffset and FocusWindow for the focus limits computed in
        /// MeasurementThread.
        /// </summary>
        private RangeCalPrefs _prefs;
        /// <summary>
        /// Supplies the fallback reference-arm frequency and the arm length, LO lengths and LO
        /// count passed to RangeToLO.
        /// </summary>
        private RangeCalProperties _properties;
        /// <summary>
        /// Step number formatted into the window title on load.
        /// </summary>
        private int _currentMeasurement;
        /// <summary>
        /// In automatic mode the poller starts the measurement itself, Start/Discard/Next stay
        /// disabled, and success closes the dialog with OK.
        /// </summary>
        private bool _automatic;
        /// <summary>
        /// Provides MaxMeasurements per LO and receives MeasureRegion from the first measurement
        /// pass.
        /// </summary>
        private RangeCalState _state;

        private InterferometerController _interferometerController;
        /// <summary>
        /// Latest settled reading, or NaN when the last reading was unsettled or failed; Start
        /// refuses to run while it is NaN.
        /// </summary>
        private double _currentInterferometerRange = double.NaN;
        /// <summary>
        /// Counts successful reads only; automatic start needs more than five, so at least six.
        /// </summary>
        private int _interferometerMeasurementCount;
        /// <summary>
        /// Copied from the current range when Start is accepted and reset to NaN by Discard.
        /// </summary>
        private double _interferometerRangeAtMeasurement = double.NaN; // range at which last measurement was made
        /// <summary>
        /// Set by Stop or by closing mid-run; the measurement thread checks it only after each
        /// measurement completes, and clears it on start and on retry.
        /// </summary>
        private bool _stopRequested;
        /// <summary>
        /// True from a successful queue of the measurement thread until SetMeasuring(false);
        /// FormClosing defers the close while it is set.
        /// </summary>
        private bool _measuring;
        /// <summary>
        /// Set when a close arrives during a run, so SetMeasuring(false) can post the deferred
        /// close afterwards.
        /// </summary>
        private bool _closeAfterStop;
        /// <summary>
        /// Set to Cancel on user cancel or a declined retry, Abort on a terminal failure and OK on
        /// success.
        /// </summary>
        private DialogResult _resultToReturn = DialogResult.Cancel;
        /// <summary>
        /// Set by success and cleared by Discard; it enables Next and stops a deferred close from
        /// replacing a completed run.
        /// </summary>
        private bool _measurementsComplete;
        /// <summary>
        /// Keeps the poller from posting the automatic Start more than once.
        /// </summary>
        private bool _autoStarted;

        /// <summary>
        /// Read and written only through InterferometerUpdatesRunning, which keeps it in step with
        /// the event below.
        /// </summary>
        private bool _interferometerUpdatesActive = true;
        /// <summary>
        /// Starts signaled so the poller runs; reset, it blocks the poller after its current sleep.
        /// </summary>
        private ManualResetEvent _interferometerActiveEvent = new ManualResetEvent(true);
        /// <summary>
        /// Loop condition of the poller; cleared by FormClosing and CloseMe.
        /// </summary>
        private bool _measureRange = true;
        /// <summary>
        /// Signaled once when the poller leaves its loop; FormClosing blocks on it.
        /// </summary>
        private AutoResetEvent _interferometerWorkerStopped = new AutoResetEvent(false);
        #endregion

        #region Designer member variables

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtInterferometerRange;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnDiscard;
        private System.Windows.Forms.Button btnNext;
        private RangeCalLOMeasurementCtrl mainLOCtrl;
        private RangeCalLOMeasurementCtrl secondaryLOCtrl;

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the dependencies and builds controls; all device work starts in the Load
        /// handler.
        /// </summary>
        public RangeCalStepForm(RangeCalPrefs prefs, InterferometerController interferometerController,
            RangeCalProperties properties,
            int currentMeasurement, RangeCalState state, bool automatic)
        {
            _prefs = prefs;
            _interferometerController = interferometerController;
            _properties = properties;
            _currentMeasurement = currentMeasurement;
            _state = state;
            _automatic = automatic;
            InitializeComponent();

            _resultToReturn = DialogResult.Cancel;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Measurements the main LO control has collected, read by the caller after the dialog
        /// closes.
        /// </summary>
        public ReadOnlyCollection<Comm.ITxnClrMeasure> PrimaryLOMeasurements { get { return mainLOCtrl.Measurements; } }
        /// <summary>
        /// Stays empty when the first pass finds both LOs equal and the second pass is skipped.
        /// </summary>
        public ReadOnlyCollection<Comm.ITxnClrMeasure> OtherLOMeasurements { get { return secondaryLOCtrl.Measurements; } }
        /// <summary>
        /// NaN if no measurement was started or the results were discarded.
        /// </summary>
        public double MeasurementInterferometerRange { get { return _interferometerRangeAtMeasurement; } }


        #endregion

        #region UI.CLRFormBase

        /// <summary>
        /// Resource lookup over this assembly's project resources, as required by the base form.
        /// </summary>
        public override System.Resources.ResourceManager GetResources() { return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", GetType().Assembly); }


        #endregion
        
        /// <summary>
        /// The poller is queued first; its BeginInvoke calls wait in the message queue while the
        /// synchronous surface measurement below blocks the UI thread.
        /// </summary>
        private void RangeCalStepForm_Load(object sender, EventArgs e)
        {
            // begin reading the interferometer
            ThreadPool.QueueUserWorkItem(new WaitCallback(MeasureRangeWorker));
            // Shows a busy cursor during the blocking measurement; the finally block restores it
            // on every path.
            this.Cursor = Cursors.AppStarting;
            try
            {
                // measure the surface
                Comm.ITxnClrMeasure measurement = Controller.SynchronousCallWrapper.MeasureSurfaceFullData();

                // A zero mix frequency from the device is replaced by the configured one before
                // RangeToLO uses it; the cast throws InvalidCastException for another concrete
                // type, which the catch reports.
                if (measurement.RefArmMixFreq == 0.0)
                {
                    ((Comm6.TxnClrMeasure)measurement).RefArmMixFreq = _properties.RefArmFrequency;
                }
                // RangeToLO fills zero-based LO indices, shown one-based: indices 0 and 1 display
                // as LO 1 and LO 2.
                int mainLO = 0;
                int secondaryLO = 0;

                UI.RangeCalHelperObject.RangeToLO(measurement,
                    ref mainLO, ref secondaryLO, _properties.RefArmLength, _properties.LOLengths, _properties.NumOfLOs);

                // determine what LO we landed on
                mainLOCtrl.LONum = mainLO + 1;
                secondaryLOCtrl.LONum = secondaryLO + 1;

                // landed in the same LO
                if (mainLO == secondaryLO)
                {
                    // Both LOs are the same here; the measurement thread makes the same check on
                    // its own last main-LO measurement before the second pass.
                    secondaryLOCtrl.Enabled = false;
                }

                // set the max measurements
                mainLOCtrl.MaxMeasurements = secondaryLOCtrl.MaxMeasurements = _state.MaxMeasurements;

                // set the title
                this.Text = String.Format(Properties.Resources.RangeCalStepFormTitle, _currentMeasurement);

                // Sets the initial buttons; Start is enabled only in manual mode with both
                // controls empty.
                SetMeasuring(false);
            }
            catch (Exception ex)
            {
                // On failure the dialog closes with Cancel; FormClosing then stops the poller,
                // since no measurement is running.
                this.Cursor = Cursors.Default;
                MessageBox.Show(Properties.Resources.ErrorInitializingDialog + "\n\n" + Common.MError.GetFullMessage(ex), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Cancel;
                Close();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs on the UI thread via BeginInvoke. An unsettled reading is still displayed, with a
        /// salmon background, but leaves the stored range NaN; for example an unsettled 1.5 shows
        /// up yet Start refuses to run.
        /// </summary>
        private void OnInterferometerRange(object sender, InterferometerEventArgs args)
        {
            txtInterferometerRange.BackColor = args.Settled ? System.Drawing.SystemColors.Control : System.Drawing.Color.Salmon;
            if (double.IsNaN(args.Range))
            {
                txtInterferometerRange.Text = Properties.Resources.Error;
            }
            else
            {
                Core.DisplayFormat df = Controller.Session.Prefs.DisplayFormat;
                txtInterferometerRange.Text = df.LinearUnitsToUserUnits(args.Range).ToString("F8");
            }
            _currentInterferometerRange = args.Settled ? args.Range : double.NaN;
        }

        /// <summary>
        /// Background reader: polls the interferometer every 500 ms and sends each reading to the
        /// UI thread. It exits only when _measureRange is false, then signals
        /// _interferometerWorkerStopped.
        /// </summary>
        private void MeasureRangeWorker(object state)
        {
            while (_measureRange)
            {
                try
                {
                    // When disconnected nothing is read or counted, but the sleep and pause check
                    // still apply.
                    if (_interferometerController.Connected)
                    {
                        bool settled;
                        double range = _interferometerController.GetRange(out settled);
                        ++_interferometerMeasurementCount;
                        // BeginInvoke keeps the poller from blocking on the UI thread.
                        BeginInvoke(new EventHandler<InterferometerEventArgs>(OnInterferometerRange), this, new InterferometerEventArgs(range, settled));
                        // The Start click is posted after the reading it depends on, so the
                        // settled range is stored before btnStart_Click checks it.
                        if (settled && _interferometerMeasurementCount > 5 && _automatic && !_autoStarted)
                        {
                            _autoStarted = true;
                            BeginInvoke(new EventHandler(btnStart_Click), this, EventArgs.Empty);
                        }
                    }
                    // A pause takes effect only after this sleep, when WaitOne blocks until
                    // updates resume.
                    Thread.Sleep(500);
                    _interferometerActiveEvent.WaitOne();
                }
                catch (Exception ex)
                {
                    // The failure is dismissed and shown as an Error reading, clearing the stored
                    // range; the loop then tries again at once, without the sleep.
                    Common.MError.Dismiss("error measuring interferometer in worker thread", ex);
                    BeginInvoke(new EventHandler<InterferometerEventArgs>(OnInterferometerRange), this, new InterferometerEventArgs(double.NaN, false));
                }
            }
            _interferometerWorkerStopped.Set();
        }

        private void RangeCalStepForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While the measurement thread runs, ask it to stop, keep the dialog open and close it
            // once the stop has ended the measuring (a run that completed instead stays open).
            if (_measuring)
            {
                _stopRequested = true;
                _closeAfterStop = true;
                e.Cancel = true;
                return;
            }

            // Updates are resumed so a poller blocked in WaitOne can see the cleared flag; the UI
            // thread then waits for it to exit, up to one sleep plus one read.
            _measureRange = false;
            InterferometerUpdatesRunning = true;
            _interferometerWorkerStopped.WaitOne();
        }

        /// <summary>
        /// Changes only on a real transition; the lock keeps the flag and the event in step, and
        /// the range box is enabled to match.
        /// </summary>
        private bool InterferometerUpdatesRunning
        {
            get { return _interferometerUpdatesActive; }
            set
            {
                if (_interferometerUpdatesActive != value)
                {
                    lock (this)
                    {
                        _interferometerUpdatesActive = value;
                        if (_interferometerUpdatesActive)
                        {
                            _interferometerActiveEvent.Set();
                        }
                        else
                        {
                            _interferometerActiveEvent.Reset();
                        }
                        
                    }
                    txtInterferometerRange.Enabled = _interferometerUpdatesActive;
                }
            }
        }

        /// <summary>
        /// Needs a settled range; it is copied as the range recorded for this measurement, and
        /// queuing the thread pauses the poller through SetMeasuring(true).
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            // make sure there's an interferometer range to measure
            if (double.IsNaN(_currentInterferometerRange))
            {
                MessageBox.Show(Properties.Resources.CannotMeasureInterferometerNotStable, Properties.Resources.Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            _interferometerRangeAtMeasurement = _currentInterferometerRange;

            try
            {
                // Clears a stop left over from an earlier run.
                _stopRequested = false;
                if (ThreadPool.QueueUserWorkItem(new WaitCallback(MeasurementThread)))
                {
                    SetMeasuring(true);
                }
            }
            catch (Exception ex)
            {
                Common.MError.Dismiss("Error presented to user", ex);
                MessageBox.Show(Properties.Resources.ErrorStartingMeasurement + "\n\n" + Common.MError.GetFullMessage(ex),
                    Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Central state switch: it pauses or resumes the poller and sets every button. For
        /// example, after a manual run with main-LO measurements, Start is disabled while Discard
        /// and Next are enabled.
        /// </summary>
        private void SetMeasuring(bool measuring)
        {
            InterferometerUpdatesRunning = !measuring;
            _measuring = measuring;
            // Posted rather than called, so the close runs after the current handler returns, once
            // _measuring is already false.
            if (!measuring && _closeAfterStop && !_measurementsComplete)
                BeginInvoke(new CloseHandler(CloseMe), DialogResult.Cancel);
            btnStart.Enabled = !measuring && mainLOCtrl.MeasurementCount == 0 && secondaryLOCtrl.MeasurementCount == 0 && !_automatic;
            btnStop.Enabled = measuring;
            btnCancel.Enabled = !measuring;
            btnDiscard.Enabled = !measuring && mainLOCtrl.MeasurementCount > 0 && !_automatic;
            btnNext.Enabled = !measuring && _measurementsComplete && !_automatic;
            txtInterferometerRange.Enabled = !measuring;
        }

        /// <summary>
        /// Runs on a pool thread and reaches the UI only through Invoke or BeginInvoke; any
        /// exception ends in the outer catch as a terminal failure.
        /// </summary>
        private void MeasurementThread(object state)
        {
            Controller.ISynchronousCallWrapper syncCall = Controller.SynchronousCallWrapper;
            UI.IProgressForm progressForm = UI.NewProgressForm(true);
            try
            {
                // first set focus limits around the deadpath offset
                double minFocus = _prefs.DeadpathOffset - _currentInterferometerRange - (_prefs.FocusWindow / 2.0);
                double maxFocus = _prefs.DeadpathOffset - _currentInterferometerRange + (_prefs.FocusWindow / 2.0);
                syncCall.SetFocusLimits(minFocus, maxFocus);

                // now autofocus
                progressForm.Show(this, Properties.Resources.Autofocus, Properties.Resources.WaitForAutofocus, false);
                syncCall.AutoFocus();
                progressForm.Hide();

                bool measureMainLO = true;
                // we want to measure on each LO unless the reference arm length is high enough that
                // we don't need to measure on the second LO.
                for (int measureIteration = 0; measureIteration < 2; ++measureIteration)
                {
                    // now perform the measurements
                    Comm.ITxnClrMeasure measurement = null;
                    // Exactly MaxMeasurements successful measurements per pass, because failed
                    // attempts that are retried are not counted.
                    for (int i = 0; i < _state.MaxMeasurements; ++i)
                    {
                        MeasurementProgressEventArgs progressArgs = null;
                        try
                        {
                            // A null lock means no lock was obtained within 5 seconds; that case
                            // is logged and reported as ControllerBusyAfterAutoFocus.
                            using (Comm.ILRLock l = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(5)))
                            {
                                if (l == null)
                                {
                                    _log.Info("Controller was busy after autofocus and after waiting 5 seconds to acquire a lock.");
                                    Common.MError.Throw("ControllerBusyAfterAutoFocus");
                                }

                                // The pass flag chooses between the main-LO and other-LO
                                // measurement calls.
                                measurement = measureMainLO ? 
                                    syncCall.MeasureSurfaceFullData(null, l) :
                                    syncCall.MeasureSurfaceOtherLOFullData(null, l);
                                
                                // The same zero-frequency substitution as on load.
                                if (measurement.RefArmMixFreq == 0.0)
                                {
                                    ((Comm6.TxnClrMeasure)measurement).RefArmMixFreq = _properties.RefArmFrequency;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // tell the UI about the failure
                            MeasurementFailureEventArgs failureArgs = new MeasurementFailureEventArgs(false, ex);
                            // Invoke is synchronous, so failureArgs.Cancel holds the user's answer
                            // when it is checked on the next line. A retry dismisses the error and
                            // the same measurement is attempted again.
                            Invoke(new EventHandler<MeasurementFailureEventArgs>(OnMeasurementFailure), this, failureArgs);
                            // Cancel hands the error on with MError.Cascade; the retry path below
                            // runs otherwise.
                            if (failureArgs.Cancel)
                            {
                                Common.MError.Cascade("UserCancelledMeasurement", ex);
                            }

                            Common.MError.Dismiss("User wishes to retry measurement", ex);
                            _stopRequested = false;
                            // Decrementing before continue repeats the same index: a failure at i
                            // = 3 sets i to 2, and the loop increment brings it back to 3.
                            --i;
                            continue;
                        }
                        // Invoke is synchronous, so the control is updated before the stop check
                        // and the next measurement.
                        progressArgs = new MeasurementProgressEventArgs(measurement, measureMainLO);
                        Invoke(new EventHandler<MeasurementProgressEventArgs>(OnMeasurementProgress), this, progressArgs);

                        // Stop is honoured only here, after a measurement completes; the exception
                        // reaches the outer catch and is handled as a user cancel without a
                        // message.
                        if (_stopRequested)
                        {
                            throw new Common.MUserCancelledException();
                        }
                    }

                    // After the main pass the last main-LO measurement decides MeasureRegion and
                    // whether the other LO needs a pass.
                    if (measureIteration == 0)
                    {
                        measureMainLO = false;

                        // we want to determine whether we need to measure on the second LO
                        int mainLO = 0;
                        int otherLO = 0;
                        _state.MeasureRegion = UI.RangeCalHelperObject.RangeToLO(measurement,
                            ref mainLO, ref otherLO, _properties.RefArmLength, _properties.LOLengths, _properties.NumOfLOs);

                        // we don't need to measure the other LO
                        if (mainLO == otherLO)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A terminal failure is posted without waiting, and return skips the success path.
                progressForm.Hide();
                Common.MError.Dismiss("error passed on to user", ex);
                MeasurementFailureEventArgs failureArgs = new MeasurementFailureEventArgs(true, ex);
                BeginInvoke(new EventHandler<MeasurementFailureEventArgs>(OnMeasurementFailure), this, failureArgs);
                return;
            }

            // Invoke completes before the automatic close, so _measurementsComplete is already set
            // when CloseMe runs.
            Invoke(new EventHandler<EventArgs>(OnMeasurementSuccess), this, EventArgs.Empty);
            if (_automatic)
            {
                // A 500 ms pause before the automatic close with OK.
                Thread.Sleep(500);
                BeginInvoke(new CloseHandler(CloseMe), DialogResult.OK);
            }
        }

        /// <summary>
        /// Delegate type for posting CloseMe with BeginInvoke.
        /// </summary>
        private delegate void CloseHandler(DialogResult res);
        /// <summary>
        /// Stops the poller's loop, then closes; FormClosing still waits for the poller to exit.
        /// </summary>
        private void CloseMe(DialogResult res)
        {
            _measureRange = false;
            DialogResult = res;
            Close();
        }

        /// <summary>
        /// Routes each measurement to the control for the LO it was taken on.
        /// </summary>
        private void OnMeasurementProgress(object sender, MeasurementProgressEventArgs e)
        {
            if (e.OnPrimaryLO)
            {
                mainLOCtrl.AddMeasurement(e.Measurement);
            }
            else 
            {
                secondaryLOCtrl.AddMeasurement(e.Measurement);
            }
        }

        /// <summary>
        /// Called synchronously for retryable failures and asynchronously for terminal ones. A user
        /// cancel shows no message, and its default Cancel decision ends measuring.
        /// </summary>
        private void OnMeasurementFailure(object sender, MeasurementFailureEventArgs e)
        {
            string msg;
            DialogResult retryDecision = DialogResult.Cancel;
            if (e.Error is Common.MUserCancelledException)
            {
                _resultToReturn = DialogResult.Cancel;
            }
            else
            {
                msg = Properties.Resources.RangeCalStepMeasurementFailed + "\n\n" + Common.MError.GetFullMessage(e.Error);
                if (!e.Terminal)
                {
                    msg += "\n\n" + Properties.Resources.DoYouWantToRetryMeasurement;
                }

                retryDecision = MessageBox.Show(msg, Properties.Resources.Error,
                    e.Terminal ? MessageBoxButtons.OK : MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);

                // Only a Retry answer clears Cancel; a terminal failure offers only OK, so Cancel
                // ends up true.
                e.Cancel = !(retryDecision == DialogResult.Retry);
                _resultToReturn = e.Terminal ? DialogResult.Abort : DialogResult.Cancel;
            }


            // After a Retry the dialog stays in the measuring state while the thread tries again.
            if (e.Terminal || retryDecision == DialogResult.Cancel)
            {
                SetMeasuring(false);
            }
        }

        private void OnMeasurementSuccess(object sender, EventArgs e)
        {
            // Set before SetMeasuring so Next is enabled and a deferred close is skipped.
            _measurementsComplete = true;
            if (!_automatic)
            {
                MessageBox.Show(Properties.Resources.RangeCalStepMeasurementsCompletedSuccessfully, Properties.Resources.Success,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            SetMeasuring(false);
            _resultToReturn = DialogResult.OK;
        }

        /// <summary>
        /// Clears both controls and the recorded range so that, in manual mode, Start is enabled
        /// again.
        /// </summary>
        private void btnDiscard_Click(object sender, EventArgs e)
        {
            _measurementsComplete = false;
            _interferometerRangeAtMeasurement = double.NaN;
            mainLOCtrl.ResetMeasurements();
            secondaryLOCtrl.ResetMeasurements();
            SetMeasuring(false);
        }

        /// <summary>
        /// The designer gives this button DialogResult.Cancel, so a click closes the dialog through
        /// FormClosing; it is enabled only when not measuring.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            btnCancel.Enabled = false;
        }

        /// <summary>
        /// The designer also gives Next DialogResult.OK, so either assignment closes the dialog.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Only raises the flag; the run stops after its current measurement finishes.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            _stopRequested = true;
        }

        /// <summary>
        /// Releases the designer's components before the base form's resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout, which also wires up the Load and FormClosing handlers that drive the
        /// dialog.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RangeCalStepForm));
            this.label1 = new System.Windows.Forms.Label();
            this.txtInterferometerRange = new System.Windows.Forms.TextBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDiscard = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.secondaryLOCtrl = new RangeCalLOMeasurementCtrl();
            this.mainLOCtrl = new RangeCalLOMeasurementCtrl();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(153, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Interferometer Range (UOLM): ";
            // 
            // txtInterferometerRange
            // 
            this.txtInterferometerRange.BackColor = System.Drawing.SystemColors.Control;
            this.txtInterferometerRange.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtInterferometerRange.Location = new System.Drawing.Point(172, 10);
            this.txtInterferometerRange.Name = "txtInterferometerRange";
            this.txtInterferometerRange.ReadOnly = true;
            this.txtInterferometerRange.Size = new System.Drawing.Size(116, 20);
            this.txtInterferometerRange.TabIndex = 1;
            this.txtInterferometerRange.Text = "???";
            this.txtInterferometerRange.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(71, 286);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 2;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(152, 286);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 23);
            this.btnStop.TabIndex = 2;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(314, 286);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnDiscard
            // 
            this.btnDiscard.Location = new System.Drawing.Point(233, 286);
            this.btnDiscard.Name = "btnDiscard";
            this.btnDiscard.Size = new System.Drawing.Size(75, 23);
            this.btnDiscard.TabIndex = 2;
            this.btnDiscard.Text = "Discard";
            this.btnDiscard.UseVisualStyleBackColor = true;
            this.btnDiscard.Click += new System.EventHandler(this.btnDiscard_Click);
            // 
            // btnNext
            // 
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnNext.Enabled = false;
            this.btnNext.Location = new System.Drawing.Point(395, 286);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "Next >>";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // secondaryLOCtrl
            // 
            this.secondaryLOCtrl.LOName = "Secondary LO";
            this.secondaryLOCtrl.LONum = 0;
            this.secondaryLOCtrl.Location = new System.Drawing.Point(275, 36);
            this.secondaryLOCtrl.MaxMeasurements = 100;
            this.secondaryLOCtrl.Name = "secondaryLOCtrl";
            this.secondaryLOCtrl.Size = new System.Drawing.Size(253, 244);
            this.secondaryLOCtrl.TabIndex = 4;
            this.secondaryLOCtrl.UI = null;
            // 
            // mainLOCtrl
            // 
            this.mainLOCtrl.LOName = "Main LO";
            this.mainLOCtrl.LONum = 0;
            this.mainLOCtrl.Location = new System.Drawing.Point(16, 36);
            this.mainLOCtrl.MaxMeasurements = 100;
            this.mainLOCtrl.Name = "mainLOCtrl";
            this.mainLOCtrl.Size = new System.Drawing.Size(253, 244);
            this.mainLOCtrl.TabIndex = 3;
            this.mainLOCtrl.UI = null;
            // 
            // RangeCalStepForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(541, 321);
            this.Controls.Add(this.secondaryLOCtrl);
            this.Controls.Add(this.mainLOCtrl);
            this.Controls.Add(this.btnDiscard);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.txtInterferometerRange);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(557, 355);
            this.Name = "RangeCalStepForm";
            this.ShowInTaskbar = false;
            this.Text = "Range Calibration Measurement";
            this.Load += new System.EventHandler(this.RangeCalStepForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RangeCalStepForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }

    /// <summary>
    /// Carries one measurement from the measurement thread to the UI thread, with the flag choosing
    /// the target control.
    /// </summary>
    class MeasurementProgressEventArgs : EventArgs
    {
        public Comm.ITxnClrMeasure Measurement;
        public bool OnPrimaryLO;

        public MeasurementProgressEventArgs(Comm.ITxnClrMeasure measurement, bool onPrimaryLO)
        {
            Measurement = measurement;
            OnPrimaryLO = onPrimaryLO;
        }
    }

    /// <summary>
    /// Terminal means the measurement thread has already ended; Cancel is written by the UI handler
    /// and read back after the synchronous Invoke.
    /// </summary>
    class MeasurementFailureEventArgs : EventArgs
    {
        public bool Terminal;
        public Exception Error;
        public bool Cancel;

        public MeasurementFailureEventArgs(bool terminal, Exception ex)
        {
            Terminal = terminal;
            Error = ex;
        }
    }
}
