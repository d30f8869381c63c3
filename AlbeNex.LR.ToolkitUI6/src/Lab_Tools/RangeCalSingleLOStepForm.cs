/*
 * Runs one step of a range calibration as a modal dialog. A thread-pool worker polls the
 * interferometer every half second and posts each reading to the UI thread. Once a settled reading
 * exists, Start snapshots that range and queues a second thread that sets focus limits around it,
 * autofocuses and takes MaxMeasurements full-data surface measurements. Results, failures and
 * completion are marshalled back to the UI thread, where the LO control collects the measurements
 * and SetMeasuring recomputes the buttons. The interferometer worker is paused through a reset
 * event while measuring. Stop and closing set a volatile flag that the measurement thread checks
 * after each measurement, and closing also ends the worker and waits for it to exit.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.MathLib;

using LRCore = AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    using System.Drawing;
    using AlbeNex.LR.Controller;
    using AlbeNex.LR.UI;

    using AlbeNex.LR.Comm;

    internal partial class RangeCalSingleLOStepForm : AlbeNex.LR.UI.CLRFormBase
    {
        /// <summary>
        /// Signature used to post CloseMe to the UI thread with BeginInvoke, carrying the
        /// DialogResult to close with.
        /// </summary>
        private delegate void CloseHandler(DialogResult res);

        private RangeCalPrefs _prefs;
        private RangeCalProperties _properties;
        /// <summary>
        /// Step number shown in the window title through the RangeCalStepFormTitle format.
        /// </summary>
        private int _currentMeasurement;
        /// <summary>
        /// When true, the step starts itself and closes itself with OK after success, and Start,
        /// Discard and Next stay disabled.
        /// </summary>
        private bool _automatic;
        private RangeCalState _state;
        
        private InterferometerController _interferometerController;
        /// <summary>
        /// Latest interferometer range, taken only from a settled reading; NaN otherwise, which
        /// makes Start refuse.
        /// </summary>
        private double _currentInterferometerRange = double.NaN;
        /// <summary>
        /// Settled range captured when Start is pressed; returned by MeasurementInterferometerRange
        /// and written to the debug log, and NaN again after Discard.
        /// </summary>
        private double _interferometerRangeAtMeasurement = double.NaN;
        /// <summary>
        /// Readings taken by the worker while connected; the automatic start needs more than five,
        /// so at least six.
        /// </summary>
        private int _interferometerMeasurementCount;

        /// <summary>
        /// Set by the failure and success handlers: Abort for a terminal error, Cancel for other
        /// failures and cancellations, OK after success.
        /// </summary>
        private DialogResult _resultToReturn = DialogResult.Cancel;

        /// <summary>
        /// Changed only through InterferometerUpdatesRunning, so this flag and the pause event stay
        /// in step.
        /// </summary>
        private bool _interferometerUpdatesActive = true;
        /// <summary>
        /// Starts signalled so the worker runs; reset while measuring, so the worker blocks at
        /// WaitOne after its current reading.
        /// </summary>
        private ManualResetEvent _interferometerActiveEvent = new ManualResetEvent(true);
        /// <summary>
        /// Loop condition of the worker; once cleared, the worker exits on its next check.
        /// </summary>
        private bool _measureRange = true;
        /// <summary>
        /// Signalled once, when the worker leaves its loop; FormClosing waits on it.
        /// </summary>
        private AutoResetEvent _interferometerWorkerStopped = new AutoResetEvent(false);

        private static ILog _log = LogManager.GetLogger();

        /// <summary>
        /// Written on the UI thread and read by the measurement thread after each successful
        /// measurement, hence volatile.
        /// </summary>
        private volatile bool _stopRequested;
        /// <summary>
        /// True from a successful queue of the measurement thread until SetMeasuring(false); while
        /// it is set, FormClosing defers the close.
        /// </summary>
        private bool _measuring;
        /// <summary>
        /// Set when the user closes during a run, so the SetMeasuring(false) that ends the run then
        /// closes the dialog with Cancel.
        /// </summary>
        private bool _closeAfterStop;
        /// <summary>
        /// Set by OnMeasurementSuccess and cleared by Discard; it enables Next and suppresses the
        /// close-after-stop.
        /// </summary>
        private volatile bool _measurementsComplete;
        /// <summary>
        /// Ensures the worker posts btnStart_Click only once in automatic mode.
        /// </summary>
        private bool _autoStarted;
        /// <summary>
        /// CSV file for per-measurement debug rows; an empty or null name turns logging off.
        /// </summary>
        private string _debugLogFile = string.Empty;

        /// <summary>
        /// Only stores the step inputs; the interferometer worker and the first controller
        /// measurement start in the Load handler.
        /// </summary>
        public RangeCalSingleLOStepForm(RangeCalPrefs prefs, InterferometerController interferometerController,
                RangeCalProperties properties, int currentMeasurement, RangeCalState state, bool automatic, string debugLogFile)
        {
            this._prefs = prefs;
            this._interferometerController = interferometerController;
            this._properties = properties;
            this._currentMeasurement = currentMeasurement;
            this._state = state;
            this._automatic = automatic;
            this._debugLogFile = debugLogFile;

            this.InitializeComponent();
            this._resultToReturn = DialogResult.Cancel;
        }

        public ReadOnlyCollection<ITxnClrMeasure> PrimaryLOMeasurements
        {
            // Measurements collected so far by the main LO control, for the caller.
            get { return this.mainLOCtrl.Measurements; }
        }

        public double MeasurementInterferometerRange
        {
            // NaN if Start never ran or after Discard.
            get { return this._interferometerRangeAtMeasurement; }
        }

        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", this.GetType().Assembly);
        }

        #region Interferometer Support

        private void RangeCalSingleLOStepForm_Load(object sender, EventArgs e)
        {
            // Queued first, so the worker is running even if the measurement below fails and the
            // dialog closes; FormClosing then stops it.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.MeasureRangeWorker), null);

            this.Cursor = Cursors.AppStarting;

            try
            {
                // Synchronous full-data surface measurement without a lock; if it throws, the
                // dialog shows the error and closes with Cancel.
                ITxnClrMeasure measure = this.Controller.SynchronousCallWrapper.MeasureSurfaceFullData(null, null);
                // A zero reference-arm mix frequency is replaced with the configured
                // RefArmFrequency, as in MeasurementThread.
                if (measure.RefArmMixFreq == 0)
                {
                    ((TxnClrMeasure)measure).RefArmMixFreq = _properties.RefArmFrequency;
                }

                // Replaces the designer values with LO number 1 and this run's measurement limit.
                this.mainLOCtrl.LONum = 1;
                this.mainLOCtrl.MaxMeasurements = this._state.MaxMeasurements;

                this.Text = string.Format(AlbeNex.LR.ToolkitUI6.Properties.Resources.RangeCalStepFormTitle, this._currentMeasurement);

                this.SetMeasuring(false);
            }
            catch (Exception x)
            {
                this.Cursor = Cursors.Default;
                MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.ErrorInitializingDialog + "\n\n" + MError.GetFullMessage(x),
                    AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.Close();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void OnInterferometerRange(object sender, InterferometerEventArgs args)
        {
            // Runs on the UI thread from the worker's BeginInvoke; an unsettled reading gets a
            // salmon background.
            this.txtInterferometerRange.BackColor = args.Settled ? System.Drawing.SystemColors.Control : System.Drawing.Color.Salmon;

            // NaN comes from a worker exception and is shown as the Error text.
            if (double.IsNaN(args.Range))
            {
                this.txtInterferometerRange.Text = AlbeNex.LR.ToolkitUI6.Properties.Resources.Error;
            }
            else
            {
                LRCore.DisplayFormat displayFormat = this.Controller.Session.Prefs.DisplayFormat;
                // Converted from linear units to the user's display units and shown with eight
                // decimals.
                this.txtInterferometerRange.Text = displayFormat.LinearUnitsToUserUnits(args.Range).ToString("F8");
            }

            // An unsettled or failed reading resets the usable range to NaN, so Start refuses
            // until the next settled one.
            this._currentInterferometerRange = args.Settled ? args.Range : double.NaN;
        }

        private void MeasureRangeWorker(object state)
        {
            // Each pass takes one reading if connected, sleeps 500 ms, then blocks while updates
            // are paused for a measurement.
            while (this._measureRange)
            {
                try
                {
                    if (this._interferometerController.Connected)
                    {
                        bool settled;
                        var range = this._interferometerController.GetRange(out settled);

                        this._interferometerMeasurementCount += 1;

                        // Posted rather than sent, so the worker never waits on the UI thread;
                        // with Invoke, the wait in FormClosing could deadlock.
                        this.BeginInvoke(new EventHandler<InterferometerEventArgs>(this.OnInterferometerRange), this, new InterferometerEventArgs(range, settled));


                        // For example, settled readings 1 to 5 do not trigger the start, but a
                        // settled sixth reading does.
                        if (settled && this._interferometerMeasurementCount > 5 && this._automatic && !this._autoStarted)
                        {
                            this._autoStarted = true;
                            // Posted after the reading above, so the UI thread stores the settled
                            // range before btnStart_Click checks it.
                            this.BeginInvoke(new EventHandler(this.btnStart_Click), this, EventArgs.Empty);
                        }
                    }
                    Thread.Sleep(500);

                    // Returns at once while updates are active; during a measurement the worker
                    // waits here until SetMeasuring(false) sets the event.
                    this._interferometerActiveEvent.WaitOne();
                }
                catch (Exception x)
                {
                    // The error is dismissed and the loop goes on; the posted NaN shows Error and
                    // clears the usable range.
                    MError.Dismiss("error measuring interferometer in worker thread", x);
                    this.BeginInvoke(new EventHandler<InterferometerEventArgs>(this.OnInterferometerRange),
                        this, new InterferometerEventArgs(double.NaN, false));
                }
            }

            // Lets FormClosing stop waiting.
            this._interferometerWorkerStopped.Set();
        }

        private void RangeCalSingleLOStepForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While the measurement thread runs, ask it to stop, keep the dialog open and close it
            // once the stop has ended the measuring (a run that completed instead stays open).
            if (this._measuring)
            {
                this._stopRequested = true;
                this._closeAfterStop = true;
                e.Cancel = true;
                return;
            }

            // The loop flag is cleared before the pause event is released, so a worker waiting at
            // WaitOne wakes, sees the flag and exits instead of polling again.
            this._measureRange = false;

            this.InterferometerUpdatesRunning = true;
            // Blocks the UI thread until the worker finishes its current pass, which can take one
            // reading plus its 500 ms sleep.
            this._interferometerWorkerStopped.WaitOne();
        }

        private bool InterferometerUpdatesRunning
        {
            get { return this._interferometerUpdatesActive; }
            set
            {
                // Acts only on a change, so repeated calls with the same value leave the event and
                // the text box untouched.
                if (this._interferometerUpdatesActive != value)
                {
                    lock (this)
                    {
                        this._interferometerUpdatesActive = value;

                        if (!this._interferometerUpdatesActive)
                        {
                            // Reset makes the worker block at WaitOne on its next pass; Set
                            // releases it.
                            this._interferometerActiveEvent.Reset();
                        }
                        else
                        {
                            this._interferometerActiveEvent.Set();
                        }
                    }

                    this.txtInterferometerRange.Enabled = this._interferometerUpdatesActive;
                }
            }
        }

        #endregion

        #region Buttons

        private void btnStart_Click(object sender, EventArgs e)
        {
            // NaN means there is no reading yet, the last one was unsettled, or the worker failed.
            if (double.IsNaN(this._currentInterferometerRange))
            {
                MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.CannotMeasureInterferometerNotStable,
                    AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Captured here, so the value reported for the step is the one current when Start was
            // pressed.
            this._interferometerRangeAtMeasurement = this._currentInterferometerRange;

            // Get the main LO measurements.
            try
            {
                // Cleared before queuing, so a Stop left over from an earlier run cannot end this
                // run at once.
                this._stopRequested = false;
                if (ThreadPool.QueueUserWorkItem(new WaitCallback(this.MeasurementThread)))
                {
                    // The UI switches to measuring only if the work item was queued; this also
                    // pauses the interferometer worker.
                    this.SetMeasuring(true);
                }
            }
            catch (Exception x)
            {
                MError.Dismiss("Error presented to user", x);
                MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.ErrorStartingMeasurement + "\n\n" + MError.GetFullMessage(x),
                    AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Pauses or resumes the interferometer worker, records the measuring state and recomputes
        /// every button from it.
        /// </summary>
        private void SetMeasuring(bool measuring)
        {
            this.InterferometerUpdatesRunning = !measuring;
            this._measuring = measuring;
            // Ends a run the user tried to close: posting CloseMe lets the current handler finish
            // before the form closes.
            if (!measuring && this._closeAfterStop && !this._measurementsComplete)
                BeginInvoke(new CloseHandler(CloseMe), DialogResult.Cancel);

            // Start needs an empty measurement list, so collected measurements must be discarded
            // before measuring again.
            this.btnStart.Enabled = !measuring && this.mainLOCtrl.MeasurementCount == 0 && !this._automatic;
            this.btnStop.Enabled = measuring;
            this.btnCancel.Enabled = !measuring;
            this.btnDiscard.Enabled = !measuring && this.mainLOCtrl.MeasurementCount > 0 && !this._automatic;
            this.btnNext.Enabled = !measuring && this._measurementsComplete && !this._automatic;

            this.txtInterferometerRange.Enabled = !measuring;
        }

        /// <summary>
        /// Runs on a thread-pool thread and marshals each UI update; Invoke is used where the loop
        /// must wait for the handler's outcome.
        /// </summary>
        private void MeasurementThread(object state)
        {
            var swc = this.Controller.SynchronousCallWrapper;
            IProgressForm progress = this.UI.NewProgressForm(true);

            try
            {
                // Focus on the part for one measurement.
                var min = this._prefs.DeadpathOffset - this._currentInterferometerRange - this._prefs.FocusWindow / 2.0;
                // The window is centred at DeadpathOffset minus the range: offset 10, range 3 and
                // window 0.2 give min 6.9 and max 7.1.
                var max = this._prefs.DeadpathOffset - this._currentInterferometerRange + this._prefs.FocusWindow / 2.0;
                var lck = (ILRLock)null;

                // Limits and autofocus run without a lock; each measurement takes its own lock in
                // the loop.
                swc.SetFocusLimits(min, max, null, lck);

                progress.Show(this, AlbeNex.LR.ToolkitUI6.Properties.Resources.Autofocus, AlbeNex.LR.ToolkitUI6.Properties.Resources.WaitForAutofocus, false);
                swc.AutoFocus(null, lck);
                progress.Hide();

                ITxnClrMeasure full = null;

                // A retried failure does not advance the count; with a limit of 0, success is
                // reported right after autofocus.
                for (int currentMeasurement = 0; currentMeasurement < this._state.MaxMeasurements; ++currentMeasurement)
                {
                    try
                    {
                        // Waits up to five seconds for the controller lock; a null result is
                        // logged and passed to MError.Throw.
                        using (var lockSc = this._controller.LockManager.AcquireLock(TimeSpan.FromSeconds(5), null))
                        {
                            if (lockSc == null)
                            {
                                _log.Info("Controller was busy after autofocus and after waiting 5 seconds to acquire a lock.");
                                MError.Throw("ControllerBusyAfterAutoFocus");
                            }

                            full = swc.MeasureSurfaceFullData(null, lockSc);
                            if (full.RefArmMixFreq == 0)
                            {
                                ((TxnClrMeasure)full).RefArmMixFreq = this._properties.RefArmFrequency;
                            }
                        }
                    }
                    catch (Exception x)
                    {
                        MeasurementFailureEventArgs evtArgX = new MeasurementFailureEventArgs(false, x);
                        // Invoke waits for the user's Retry or Cancel answer, which the handler
                        // returns in evtArgX.Cancel.
                        this.Invoke(new EventHandler<MeasurementFailureEventArgs>(this.OnMeasurementFailure), this, evtArgX);
                        if (evtArgX.Cancel)
                        {
                            MError.Cascade("UserCancelledMeasurement", x);
                        }
                        MError.Dismiss("User wishes to retry measurement", x);
                        // A retry also clears a pending Stop and measures this step again.
                        this._stopRequested = false;
                        // Undoes the loop's increment, so the same index runs again.
                        --currentMeasurement;
                        continue;
                    }

                    var evtArg = new MeasurementProgressEventArgs(full, true);
                    // Invoke makes the measurement reach the control and the debug log before the
                    // next one starts.
                    this.Invoke(new EventHandler<MeasurementProgressEventArgs>(this.OnMeasurementProgress), this, evtArg);

                    // Stop is only checked here, after a measurement has succeeded, so a
                    // measurement in progress is not interrupted.
                    if (this._stopRequested)
                    {
                        // Caught below and posted as terminal; OnMeasurementFailure shows no
                        // message for it but resets the UI.
                        throw new MUserCancelledException();
                    }
                }
            }
            catch (Exception x)
            {
                // Hides the progress form in case the failure came during autofocus.
                progress.Hide();
                MError.Dismiss("error passed on to user", x);
                MeasurementFailureEventArgs evtArgX = new MeasurementFailureEventArgs(true, x);
                // Posted, since the thread ends here and needs no answer; Terminal true means no
                // retry is offered.
                this.BeginInvoke(new EventHandler<MeasurementFailureEventArgs>(this.OnMeasurementFailure), this, evtArgX);

                return;
            }

            // Synchronous, so _measurementsComplete is already set when the automatic close below
            // runs.
            this.Invoke(new EventHandler<EventArgs>(this.OnMeasurementSuccess), this, EventArgs.Empty);

            if (this._automatic)
            {
                Thread.Sleep(500);
                // Posting keeps the close on the UI thread.
                BeginInvoke(new CloseHandler(CloseMe), DialogResult.OK);
            }
        }

        private void CloseMe(DialogResult res)
        {
            // Clears the worker's loop flag before closing; FormClosing then releases the worker
            // and waits for it.
            this._measureRange = false;
            this.DialogResult = res;
            Close();
        }

        private void OnMeasurementProgress(object sender, MeasurementProgressEventArgs e)
        {
            // One CSV row per measurement; the header is written only when the file does not yet
            // exist.
            if (!string.IsNullOrEmpty(this._debugLogFile))
            {
                try
                {
                    bool writeHeader = !System.IO.File.Exists(this._debugLogFile);
                    using (var writer = new System.IO.StreamWriter(this._debugLogFile, true))
                    {
                        if (writeHeader)
                        {
                            writer.WriteLine("Range(m),Frequency(MHz),Quality(dB),Interferometer(m),HeadTemp(degC),AirTemp(degC),Humidity(%),Pressure(mbar),Linearity(Hz),TimeStamp");
                        }

                        // Numbers use the invariant culture and round-trip format, so they keep
                        // full precision and a period as decimal point; the timestamp uses the
                        // current culture.
                        writer.WriteLine(string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            "{0},{1:R},{2:R},{3:R},{4:R},{5:R},{6:R},{7:R},{8:R},{9}",
                            e.Measurement.Range1,
                            e.Measurement.Frequency,
                            e.Measurement.Quality,
                            this._interferometerRangeAtMeasurement,
                            base._session.MostRecentEnvironment.TemperatureHead,
                            base._session.MostRecentEnvironment.TemperatureAir,
                            base._session.MostRecentEnvironment.Humidity,
                            base._session.MostRecentEnvironment.AirPressure,
                            base._session.MostRecentLinearity,
                            System.DateTime.Now.ToString()));
                    }
                }
                catch { }
            }

            // Logging errors are swallowed above, so a file problem never prevents adding the
            // measurement to the control.
            this.mainLOCtrl.AddMeasurement(e.Measurement);
        }

        private void OnMeasurementFailure(object sender, MeasurementFailureEventArgs e)
        {
            // Cancel by default, so a user cancellation, which shows no message, still resets the
            // UI below.
            DialogResult res = DialogResult.Cancel;

            // do not report error when it's just a user cancellation
            if (!(e.Error is MUserCancelledException))
            {
                string message = AlbeNex.LR.ToolkitUI6.Properties.Resources.RangeCalStepMeasurementFailed + "\n\n" + MError.GetFullMessage(e.Error);
                if (!e.Terminal)
                {
                    message = message + "\n\n" + AlbeNex.LR.ToolkitUI6.Properties.Resources.DoYouWantToRetryMeasurement;
                }
                // A terminal error offers only OK, otherwise Retry or Cancel; any answer but Retry
                // sets e.Cancel for the measurement thread.
                res = MessageBox.Show(message, AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, e.Terminal ? MessageBoxButtons.OK : MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
                e.Cancel = (res != DialogResult.Retry);
                this._resultToReturn = (e.Terminal ? DialogResult.Abort : DialogResult.Cancel);
            }
            else
            {
                this._resultToReturn = DialogResult.Cancel;
            }

            // After Retry the UI stays in measuring mode while the thread measures again; a
            // terminal error or a cancel returns it to idle.
            if (e.Terminal || res == DialogResult.Cancel)
            {
                // reset gui
                this.SetMeasuring(false);
            }
        }

        private void OnMeasurementSuccess(object sender, EventArgs e)
        {
            // Set before SetMeasuring(false), so Next is enabled and a pending close-after-stop is
            // skipped.
            this._measurementsComplete = true;

            if (!this._automatic)
            {
                MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.RangeCalStepMeasurementsCompletedSuccessfully, 
                    AlbeNex.LR.ToolkitUI6.Properties.Resources.Success, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            this.SetMeasuring(false);
            this._resultToReturn = DialogResult.OK;
        }

        private void btnDiscard_Click(object sender, EventArgs e)
        {
            // Returns the step to its start: no captured range, an empty measurement list, and
            // Start enabled again in manual mode.
            this._measurementsComplete = false;
            this._interferometerRangeAtMeasurement = double.NaN;

            this.mainLOCtrl.ResetMeasurements();

            this.SetMeasuring(false);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The close itself comes from the button's DialogResult.Cancel, set in the designer,
            // which runs FormClosing.
            this.btnCancel.Enabled = false;
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Closes the modal dialog with OK; Next is enabled only after a successful run.
            this.DialogResult = DialogResult.OK;
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // Only a request: the measurement thread acts on it after its current measurement
            // succeeds.
            this._stopRequested = true;
        }
        #endregion
    }
}
