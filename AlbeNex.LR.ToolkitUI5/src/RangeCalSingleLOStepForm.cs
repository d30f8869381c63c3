/*
 * Runs one step of a range calibration as a dialog. A thread-pool worker polls the interferometer
 * about every half second and posts each reading to the text box. Start launches a second worker
 * that sets focus limits around the settled range, autofocuses and collects the configured number
 * of surface measurements. The two threads coordinate through shared flags and a manual-reset
 * event that pauses polling while measuring, and they report back to the UI thread with Invoke or
 * BeginInvoke. A close requested during a run is deferred until the run stops, and a close that
 * goes through waits for the polling worker to exit.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Collections.ObjectModel;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.ToolkitUI6.Lab_Tools;

namespace AlbeNex.LR.ToolkitUI5.Lab_Tools
{
    internal class RangeCalSingleLOStepForm : UI.CLRFormBase
    {
        #region Fields

        private static ILog _log = LogManager.GetLogger();

        private RangeCalPrefs _prefs;
        private RangeCalProperties _properties;
        private int _currentMeasurement;
        /// <summary>
        /// When true, the form starts itself once the range settles, keeps Start, Discard and Next
        /// disabled, and closes with OK after a successful run.
        /// </summary>
        private bool _automatic;
        private RangeCalState _state;

        private InterferometerController _interferometerController;
        /// <summary>
        /// Latest settled interferometer range; NaN while the reading is unsettled or failed, which
        /// blocks Start.
        /// </summary>
        private double _currentInterferometerRange = System.Double.NaN;
        /// <summary>
        /// Copy of the settled range taken when Start is accepted; exposed through
        /// MeasurementInterferometerRange and reset to NaN by Discard.
        /// </summary>
        private double _interferometerRangeAtMeasurement = System.Double.NaN;
        /// <summary>
        /// Counts the readings taken by the polling worker; automatic start waits until it passes
        /// 5.
        /// </summary>
        private int _interferometerMeasurementCount;

        /// <summary>
        /// Set by Stop and by a deferred close; the measurement thread checks it after each
        /// measurement.
        /// </summary>
        private bool _stopRequested;
        private bool _measuring;
        /// <summary>
        /// Marks a close deferred during a run, so SetMeasuring closes the form once measuring ends
        /// without a completed run.
        /// </summary>
        private bool _closeAfterStop;

        private DialogResult _resultToReturn = DialogResult.Cancel;
        private bool _measurementsComplete;

        private bool _autoStarted;

        private bool _interferometerUpdatesActive = true;
        /// <summary>
        /// Starts signaled; the polling worker blocks on it after each pass while range updates are
        /// paused.
        /// </summary>
        private ManualResetEvent _interferometerActiveEvent = new ManualResetEvent(true);
        /// <summary>
        /// Loop condition of the polling worker; cleared only on the way to closing.
        /// </summary>
        private bool _measureRange = true;
        /// <summary>
        /// Signaled by the polling worker as it exits; FormClosing waits on it.
        /// </summary>
        private AutoResetEvent _interferometerWorkerStopped = new AutoResetEvent(false);

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtInterferometerRange;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnDiscard;
        private System.Windows.Forms.Button btnNext;
        private RangeCalLOMeasurementCtrl mainLOCtrl;

        #endregion

        #region Constructor, Destructor

        public RangeCalSingleLOStepForm(RangeCalPrefs prefs, InterferometerController interferometerController, RangeCalProperties properties,
            int currentMeasurement, RangeCalState state, bool automatic)
        {
            _prefs = prefs;
            _interferometerController = interferometerController;
            _properties = properties;
            _currentMeasurement = currentMeasurement;
            _state = state;
            _automatic = automatic;
            
            InitializeComponent();

            this._resultToReturn = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Form Load

        /// <summary>
        /// Polling starts before the try block, so the worker exists even when setup fails; the
        /// Close in the catch then goes through FormClosing, which waits for that worker to exit.
        /// </summary>
        private void RangeCalSingleLOStepForm_Load(object sender, EventArgs e)
        {
            // Start thread to read range
            // Also controls the temperature sensor
            ThreadPool.QueueUserWorkItem(new WaitCallback(MeasureRangeWorker), null);

            this.Cursor = Cursors.AppStarting;
            try
            {
                // Do not use the ClrController CalSetup() method because it tries to set up for all LOs
                ISynchronousCallWrapper conn = base.Controller.SynchronousCallWrapper;
                
                // Takes one full-data measurement and, when the controller reported a
                // reference-arm mix frequency of 0, fills it from the calibration properties.
                ITxnClrMeasure measurement = conn.MeasureSurfaceFullData();
                if (measurement.RefArmMixFreq == 0)
                {
                    ((Comm5.TxnClrMeasure)measurement).RefArmMixFreq = _properties.RefArmFrequency;
                }

                // Replaces the designer's LONum 0 and MaxMeasurements 100 with LO 1 and the
                // state's limit.
                mainLOCtrl.LONum = 1;
                mainLOCtrl.MaxMeasurements = _state.MaxMeasurements;

                this.Text = String.Format(Properties.Resources.RangeCalStepFormTitle, _currentMeasurement);

                SetMeasuring(false);
            }
            catch (Exception exception)
            {
                this.Cursor = Cursors.Default;
                MessageBox.Show(Properties.Resources.ErrorInitializingDialog + "\n\n" + MError.GetFullMessage(exception),
                                Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Cancel;
                Close();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        #endregion

        #region Range Measurement

        /// <summary>
        /// Runs on the UI thread, posted by the polling worker. An unsettled reading paints the box
        /// salmon but still shows its value, while a NaN reading shows the Error text. Only settled
        /// readings are kept, so any unsettled or failed reading leaves NaN and Start is refused.
        /// </summary>
        private void OnInterferometerRange(object sender, InterferometerEventArgs args)
        {
            txtInterferometerRange.BackColor = args.Settled ? System.Drawing.SystemColors.Control : System.Drawing.Color.Salmon;

            if (Double.IsNaN(args.Range))
                txtInterferometerRange.Text = Properties.Resources.Error;
            else
            {
                DisplayFormat fmt = base.Controller.Session.Prefs.DisplayFormat;
                txtInterferometerRange.Text = fmt.LinearUnitsToUserUnits(args.Range).ToString("F8");
            }

            _currentInterferometerRange = args.Settled ? args.Range : Double.NaN;
        }

        /// <summary>
        /// Loops until _measureRange is cleared. While the interferometer is disconnected it only
        /// sleeps. After each pass it blocks on _interferometerActiveEvent, so no range is read
        /// while a measurement runs.
        /// </summary>
        private void MeasureRangeWorker(object state)
        {
            while (_measureRange)
            {
                try
                {
                    if (_interferometerController.Connected)
                    {
                        bool settled;
                        double range = _interferometerController.GetRange(out settled);

                        // Make sure first measurement is discarded
                        _interferometerMeasurementCount++;

                        BeginInvoke(new EventHandler<InterferometerEventArgs>(OnInterferometerRange),
                            new object[] { this, new InterferometerEventArgs(range, settled) });

                        // Example: readings 1 to 5 never auto-start; the first settled reading
                        // from the sixth on does, in automatic mode only.
                        if (settled && _interferometerMeasurementCount > 5 && _automatic && !_autoStarted)
                        {
                            // Being called from a non-gui thread, and mutliple calls can end up being queued.
                            // This results in the start button being clicked multiple times.
                            // The !_autoStarted check ensures that it is only clicked once.
                            _autoStarted = true;
                            this.BeginInvoke(new EventHandler(btnStart_Click), new object[] { this, EventArgs.Empty });
                        }
                    }

                    Thread.Sleep(500);
                    _interferometerActiveEvent.WaitOne();
                }
                catch (Exception ex)
                {
                    // A failed read is logged and shown as NaN, which clears the current range and
                    // blocks Start until a settled reading arrives; the loop keeps going.
                    MError.Dismiss("error measuring interferometer in worker thread", ex);

                    BeginInvoke(new EventHandler<InterferometerEventArgs>(OnInterferometerRange),
                            new object[] { this, new InterferometerEventArgs(Double.NaN, false) });
                }
            }
            _interferometerWorkerStopped.Set();
        }

        private void RangeCalSingleLOStepForm_FormClosing(object sender, FormClosingEventArgs e)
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

            // Clearing the flag and then resuming updates signals the event, so a worker paused in
            // WaitOne wakes, sees the flag and leaves the loop; the wait returns once it has
            // signaled that it stopped.
            _measureRange = false;

            //ensure that range measurement thread is finished
            this.InterferometerUpdatesRunning = true;
            _interferometerWorkerStopped.WaitOne();
        }

        #endregion

        #region UI Update

        /// <summary>
        /// False resets the event so the worker blocks after its next sleep; true sets it again.
        /// Only a change of value touches the event, and the text box is enabled to match.
        /// </summary>
        private bool InterferometerUpdatesRunning
        {
            get
            {
                return _interferometerUpdatesActive;
            }
            set
            {
                if (_interferometerUpdatesActive != value)
                {
                    lock (this)
                    {
                        _interferometerUpdatesActive = value;

                        //the event controls two running operations
                        // -> the range measurements
                        // -> the UI updates of the value that would have been updated by this event
                        if (!_interferometerUpdatesActive)
                        {
                            _interferometerActiveEvent.Reset();
                        }
                        else
                        {
                            _interferometerActiveEvent.Set();
                        }
                    }
                    txtInterferometerRange.Enabled = _interferometerUpdatesActive;
                }
            }
        }

        #endregion

        #region Main Measurement Routines

        #region Button Handlers

        /// <summary>
        /// The range is copied before the thread is queued, and the form switches to measuring only
        /// if queuing succeeded.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            if (double.IsNaN(_currentInterferometerRange))
            {
                MessageBox.Show(Properties.Resources.CannotMeasureInterferometerNotStable,
                    Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            _interferometerRangeAtMeasurement = _currentInterferometerRange;
            try
            {
                _stopRequested = false;
                if (ThreadPool.QueueUserWorkItem(new WaitCallback(MeasurementThread)))
                {
                    SetMeasuring(true);
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss("Error presented to user", ex);
                MessageBox.Show(Properties.Resources.ErrorStartingMeasurement + "\n\n" + MError.GetFullMessage(ex),
                                Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Central UI state switch for load, start, discard, failure and success. Entering
        /// measuring pauses range polling. Leaving it with a close pending and no completed run
        /// posts CloseMe with Cancel. Start needs an empty measurement list, so after a run the
        /// user must Discard before starting again.
        /// </summary>
        private void SetMeasuring(bool measuring)
        {
            this.InterferometerUpdatesRunning = !measuring;
            _measuring = measuring;
            if (!measuring && _closeAfterStop && !_measurementsComplete)
                BeginInvoke(new CloseHandler(CloseMe), DialogResult.Cancel);

            btnStart.Enabled = !measuring && (mainLOCtrl.MeasurementCount == 0) && !_automatic;
            btnStop.Enabled = measuring;
            btnCancel.Enabled = !measuring;
            btnDiscard.Enabled = !measuring && (mainLOCtrl.MeasurementCount > 0) && !_automatic;
            btnNext.Enabled = !measuring && _measurementsComplete && !_automatic;
            txtInterferometerRange.Enabled = !measuring;
        }

        /// <summary>
        /// Clears completion, the range copy and the collected measurements; SetMeasuring then
        /// enables Start again.
        /// </summary>
        private void btnDiscard_Click(object sender, EventArgs e)
        {
            _measurementsComplete = false;
            _interferometerRangeAtMeasurement = System.Double.NaN;
            mainLOCtrl.ResetMeasurements();
            SetMeasuring(false);
        }

        /// <summary>
        /// The designer gives this button DialogResult Cancel, so the click closes the dialog; the
        /// handler only disables the button.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            btnCancel.Enabled = false;
        }

        /// <summary>
        /// Next is enabled only after a completed run; the designer also gives this button
        /// DialogResult OK.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Only requests a stop; the measurement thread acts on it after its current measurement.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            _stopRequested = true;
        }
        #endregion
        #region Worker Thread

        /// <summary>
        /// Worker for one run. Measurements are added to the LO control synchronously through
        /// Invoke. Any exception that leaves the loop, including a user stop, is reported as a
        /// terminal failure, and reaching the end reports success.
        /// </summary>
        private void MeasurementThread(object state)
        {
            ISynchronousCallWrapper conn = base.Controller.SynchronousCallWrapper;
            AlbeNex.LR.UI.IProgressForm progress = UI.NewProgressForm(true);
            try
            {
                // The focus window is centered on DeadpathOffset minus the current range. Example:
                // DeadpathOffset 10, range 2 and FocusWindow 1 give limits 7.5 and 8.5.
                double loMm = _prefs.DeadpathOffset - _currentInterferometerRange - (_prefs.FocusWindow / 2.0);
                double hiMm = _prefs.DeadpathOffset - _currentInterferometerRange + (_prefs.FocusWindow / 2.0);

                conn.SetFocusLimits(loMm, hiMm);

                // Show 'Autofocus' dialog
                progress.Show(this, Properties.Resources.Autofocus, Properties.Resources.WaitForAutofocus, false);

                // Focus the data ranges
                conn.AutoFocus();

                // Close 'Autofocus' dialog
                progress.Hide();

                ITxnClrMeasure measurement = null;
                // Counts successful measurements only: a failure the user retries decrements
                // retry, so it is not counted.
                for (int retry = 0; retry < _state.MaxMeasurements; ++retry)
                {
                    try
                    {
                        // Lock the controller here to preserve the focus
                        using (ILRLock _Lock = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(5)))
                        {
                            // A null lock means the 5-second wait ran out; the throw is caught
                            // below and offered to the user like any failed measurement.
                            if (_Lock == null)
                            {
                                _log.Info("Controller was busy after autofocus and after waiting 5 seconds to acquire a lock.");
                                MError.Throw("ControllerBusyAfterAutoFocus");
                            }

                            // Make a single measurement
                            measurement = conn.MeasureSurfaceFullData(null, _Lock);
                            if (measurement.RefArmMixFreq == 0)
                            {
                                ((Comm5.TxnClrMeasure)measurement).RefArmMixFreq = _properties.RefArmFrequency;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Invoke blocks until the user answers the Retry/Cancel box, so
                        // failureArgs.Cancel is already set when read.
                        MeasurementFailureEventArgs failureArgs = new MeasurementFailureEventArgs(false, ex);
                        Invoke(new EventHandler<MeasurementFailureEventArgs>(OnMeasurementFailure),
                               new object[] { this, failureArgs });

                        if (failureArgs.Cancel)
                            MError.Cascade("UserCancelledMeasurement", ex);

                        MError.Dismiss("User wishes to retry measurement", ex);
                        // A retry also clears a stop request made while the failed measurement
                        // ran.
                        _stopRequested = false;
                        --retry;
                        continue;
                    }

                    MeasurementProgressEventArgs progressArgs = new MeasurementProgressEventArgs(measurement, true);

                    Invoke(new EventHandler<MeasurementProgressEventArgs>(OnMeasurementProgress),
                              new object[] { this, progressArgs });

                    // Checked after the measurement is recorded, so a stop keeps the measurements
                    // already taken.
                    if (_stopRequested)
                        throw new MUserCancelledException();
                }
            }
            catch (Exception e)
            {
                // The terminal failure is posted with BeginInvoke, so the thread returns without
                // waiting for the message box; OnMeasurementFailure then leaves measuring mode.
                progress.Hide();  // Hide 'Autofocus' dialog
                // Show error
                MError.Dismiss("error passed on to user", e);
                MeasurementFailureEventArgs args = new MeasurementFailureEventArgs(true, e);
                BeginInvoke(new EventHandler<MeasurementFailureEventArgs>(OnMeasurementFailure),
                            new object[] { this, args });
                return;
            }
            // Success
            Invoke(new EventHandler<EventArgs>(OnMeasurementSuccess), new object[] { this, EventArgs.Empty });
            // In automatic mode the dialog closes itself with OK half a second after the success
            // handler has finished.
            if (_automatic)
            {
                Thread.Sleep(500); // Let UI finish before closing
                BeginInvoke(new CloseHandler(CloseMe), new object[] { DialogResult.OK });
            }
        }

        private delegate void CloseHandler(DialogResult res);
        /// <summary>
        /// Clears the polling flag before closing; FormClosing then waits for the worker to exit.
        /// </summary>
        private void CloseMe(DialogResult res)
        {
            _measureRange = false;
            DialogResult = res;
            Close();
        }
        private void OnMeasurementProgress(object sender, MeasurementProgressEventArgs e)
        {
            mainLOCtrl.AddMeasurement(e.Measurement);
        }

        /// <summary>
        /// A user stop skips the message box and ends the run with Cancel. Other errors show OK for
        /// a terminal failure, or Retry/Cancel otherwise, and anything but Retry marks the args
        /// cancelled; a terminal failure records Abort. Measuring ends on a terminal failure or
        /// when the box returned Cancel.
        /// </summary>
        private void OnMeasurementFailure(object sender, MeasurementFailureEventArgs e)
        {
            DialogResult msgRes = DialogResult.Cancel;
            if (!(e.Error is MUserCancelledException))
            {
                string txt = Properties.Resources.RangeCalStepMeasurementFailed + "\n\n"
                    + MError.GetFullMessage(e.Error);

                if (!e.Terminal)
                {
                    txt += "\n\n" + Properties.Resources.DoYouWantToRetryMeasurement;
                }

                msgRes = MessageBox.Show(txt, Properties.Resources.Error,
                                    e.Terminal ? MessageBoxButtons.OK : MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
                e.Cancel = (msgRes != DialogResult.Retry);


                this._resultToReturn = e.Terminal ? DialogResult.Abort : DialogResult.Cancel;
            }
            else
            {
                _resultToReturn = DialogResult.Cancel;
            }

            if (e.Terminal || msgRes == DialogResult.Cancel)
            {
                SetMeasuring(false);
            }
        }


        /// <summary>
        /// Sets completion before SetMeasuring, so Next is enabled and a pending close is not
        /// carried out.
        /// </summary>
        private void OnMeasurementSuccess(object sender, EventArgs e)
        {
            _measurementsComplete = true;
            if (!_automatic)
            {
                MessageBox.Show(Properties.Resources.RangeCalStepMeasurementsCompletedSuccessfully,
                                Properties.Resources.Success, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            SetMeasuring(false);
            _resultToReturn = DialogResult.OK;
        }
        #endregion
        #endregion

        #region Properties

        public ReadOnlyCollection<ITxnClrMeasure> PrimaryLOMeasurements
        {
            get { return this.mainLOCtrl.Measurements; }
        }

        /// <summary>
        /// NaN until Start is accepted, and again after Discard.
        /// </summary>
        public double MeasurementInterferometerRange
        {
            get { return _interferometerRangeAtMeasurement; }
        }

        #endregion
        #region Overrides

        /// <summary>
        /// Loads strings from the ToolkitUI5 Properties.Resources in this form's assembly.
        /// </summary>
        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager(
                "AlbeNex.LR.ToolkitUI5.Properties.Resources",
                this.GetType().Assembly);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout; the LONum and MaxMeasurements set here are replaced in Load.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RangeCalSingleLOStepForm));
            this.label1 = new System.Windows.Forms.Label();
            this.txtInterferometerRange = new System.Windows.Forms.TextBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDiscard = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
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
            this.btnStart.Location = new System.Drawing.Point(7, 286);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(57, 23);
            this.btnStart.TabIndex = 2;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(64, 286);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(57, 23);
            this.btnStop.TabIndex = 2;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(178, 286);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(57, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnDiscard
            // 
            this.btnDiscard.Location = new System.Drawing.Point(121, 286);
            this.btnDiscard.Name = "btnDiscard";
            this.btnDiscard.Size = new System.Drawing.Size(57, 23);
            this.btnDiscard.TabIndex = 2;
            this.btnDiscard.Text = "Discard";
            this.btnDiscard.UseVisualStyleBackColor = true;
            this.btnDiscard.Click += new System.EventHandler(this.btnDiscard_Click);
            // 
            // btnNext
            // 
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnNext.Enabled = false;
            this.btnNext.Location = new System.Drawing.Point(235, 286);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(57, 23);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "Next >>";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // mainLOCtrl
            // 
            this.mainLOCtrl.Location = new System.Drawing.Point(25, 36);
            this.mainLOCtrl.LOName = "Main LO";
            this.mainLOCtrl.LONum = 0;
            this.mainLOCtrl.MaxMeasurements = 100;
            this.mainLOCtrl.Name = "mainLOCtrl";
            this.mainLOCtrl.Size = new System.Drawing.Size(253, 244);
            this.mainLOCtrl.TabIndex = 3;
            this.mainLOCtrl.UI = null;
            // 
            // RangeCalSingleLOStepForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(305, 321);
            this.Controls.Add(this.mainLOCtrl);
            this.Controls.Add(this.btnDiscard);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.txtInterferometerRange);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "RangeCalSingleLOStepForm";
            this.ShowInTaskbar = false;
            this.Text = "Range Calibration Single LO Measurement";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RangeCalSingleLOStepForm_FormClosing);
            this.Load += new System.EventHandler(this.RangeCalSingleLOStepForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
