/*
 * Drives a range calibration session in a dialog. It collects sets of readings from step dialogs,
 * started by hand or paced by a rail controller over TCP, and turns each set into a
 * RangeCalMeasurement in the shared RangeCalState. It then fits lines of mixing frequency against
 * interferometer distance to derive HzPerMeter, the reference arm length and the LO lengths. Data
 * moves from a step form's reading lists through GetMeasurementStats and ValidateMeasurements into
 * _state.Measurements. From there CalculateFiberLengthMV200 or CalculateFiberLengthG3 writes into
 * _properties, which goes to the controller only when the user accepts the results. The scanner
 * type selects the two-LO or single-LO path when measuring, validating and calculating, and
 * PreMeasure must run before readings are logged because it names the log file that
 * WriteRecordInformation appends to.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Text;
using System.Threading;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI6.Properties;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// Implements IDisposable itself so the interferometer connection is released, while designer
    /// components are released through the Dispose(bool) override.
    /// </summary>
    internal class RangeCalForm : CLRFormBase, IDisposable
    {
        /// <summary>
        /// Converts mils (thousandths of an inch) to metres: 0.0254 / 1000 = 2.54e-5, so an
        /// ErrorThreshold pref of 2 becomes a rejection threshold of 5.08e-5 m in
        /// btnCalculate_Click.
        /// </summary>
        const double MilsToM = 0.0254 / 1000;
        /// <summary>
        /// TCP port on InterferometerAutomationHost where btnAutoMeasure_Click reaches the rail
        /// controller; the interferometer automation uses the same host name.
        /// </summary>
        const int c_railPort = 2345;
        /// <summary>
        /// A single bit (bit 7) of the signal processor's Debug word; SetSigProcDebugMode sets or
        /// clears only this bit and leaves the other bits as read.
        /// </summary>
        const uint c_sigProcDebugSaveModules = 0x80;

        #region Designer Variables

        /// <summary>
        /// Holds designer-created components; Dispose(bool) releases them only when disposing is
        /// true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnInput;
        private System.Windows.Forms.Button btnRegions;
        private System.Windows.Forms.Button btnOptions;
        private System.Windows.Forms.Button btnMeasure;
        private System.Windows.Forms.Button btnCalculate;
        private System.Windows.Forms.Button btnAutoMeasure;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioAttenuatorFalse;
        private System.Windows.Forms.RadioButton radioAttentuatorTrue;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox txtIRC;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnSetPosition;
        private System.Windows.Forms.Label lblLUOM1;
        private System.Windows.Forms.TextBox txtRange;
        private System.Windows.Forms.Label lblAUOM2;
        private System.Windows.Forms.Label lblAUOM1;
        private System.Windows.Forms.TextBox txtEl;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtAz;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnLoadDataFile;
        private System.Windows.Forms.OpenFileDialog openRangeCalLogFileDialog;

        #endregion

        #region Private Variables

        /// <summary>
        /// Preferences shared by reference with the input, options, environment and step dialogs,
        /// so edits made there are seen here; btnClose_Click persists them.
        /// </summary>
        RangeCalPrefs _prefs = new RangeCalPrefs();

        /// <summary>
        /// Connected lazily by PreMeasure, and only when interferometer automation is on, then
        /// handed to each step form; disconnected when the form closes and disposed in Dispose().
        /// </summary>
        InterferometerController _interferometerController = new InterferometerController();

        /// <summary>
        /// Calibration properties loaded from the controller in RangeCalForm_Shown and overwritten
        /// by the calculate methods; SaveCompensationCfg writes them back only after the user
        /// accepts the results.
        /// </summary>
        RangeCalProperties _properties = new RangeCalProperties();

        /// <summary>
        /// Session state that builds up across measurements: the measurement list, the LO1 and
        /// overlap counters, the mirror statistics, and the log and info file names whose presence
        /// marks that headers were written.
        /// </summary>
        RangeCalState _state = new RangeCalState();

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Stores the scanner type before InitializeComponent so later handlers can branch on it;
        /// the measurement limit copied from prefs is read again after the options dialog closes.
        /// </summary>
        public RangeCalForm(ScannerType scanner)
        {
            _properties.ScannerType = scanner;
            _state.MaxMeasurements = _prefs.NumRangeCalMeasurements;

            this.InitializeComponent();

            // The data-file loader stays hidden, although the designer still wires its Click
            // handler.
            btnLoadDataFile.Visible = false;

            // Relies on the ordering of ScannerType values: Mv6000 and every later value take the
            // single-LO path, and those scanners are not offered the regions dialog.
            if (_properties.ScannerType >= ScannerType.Mv6000)
            {
                btnRegions.Visible = false;
            }
        }

        /// <summary>
        /// The finalizer routes to the public Dispose so the interferometer controller is released
        /// even if no caller disposed the form.
        /// </summary>
        ~RangeCalForm()
        {
            this.Dispose();
        }

        /// <summary>
        /// Disposes the interferometer controller, then suppresses finalization so the finalizer
        /// does not run this a second time.
        /// </summary>
        public void Dispose()
        {
            _interferometerController.Dispose();

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases designer components only on an explicit dispose, then lets the base form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Each call builds a new ResourceManager bound to the Properties.Resources base name
        /// inside this form's assembly.
        /// </summary>
        public override ResourceManager GetResources()
        {
            ResourceManager resman = new ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", this.GetType().Assembly);

            return resman;
        }

        #region ControllerEvents

        protected override void OnControllerConnect()
        {
            base.OnControllerConnect();

            // Subscribes after the base connect, and OnControllerDisconnect unsubscribes before
            // the base disconnect, which keeps subscribe and unsubscribe paired for each
            // connection.
            Controller.OnPosition += Controller_OnPosition;
        }

        protected override void OnControllerDisconnect()
        {
            Controller.OnPosition -= Controller_OnPosition;

            base.OnControllerDisconnect();
        }

        #endregion ControllerEvents

        #endregion Overridden Methods

        #region Event Handlers

        // Shown, not Load: under Mono, Load runs before the form records its UI thread, so replies would be handled off it.
        private void RangeCalForm_Shown(object sender, EventArgs e)
        {
            // The finally block below restores the default cursor on every exit from this handler.
            this.Cursor = Cursors.AppStarting;

            // Evaluated first, against whatever measurements _state already holds, so the
            // Calculate button is set before loading begins or fails.
            this.btnCalculate.Enabled = this.CheckCalculateRequirements();
            try
            {
                _properties.Load(Controller, null);

                // Shows the focus constant with six decimals in the read-only IR-C box.
                this.txtIRC.Text = _properties.FocusConstantIR_C.ToString("F6");

                // The returned position is discarded here; the position boxes are filled by
                // Controller_OnPosition.
                Controller.SynchronousCallWrapper.GetPosition(null, null);
                // Turns on the save-modules debug bit for this session; RangeCalForm_FormClosing
                // turns it off again.
                this.SetSigProcDebugMode(true);
            }
            catch (Exception err)
            {
                // The cursor is reset before the modal message so the user does not see the busy
                // cursor while reading it.
                this.Cursor = Cursors.Default;
                MError.Dismiss("Error sent to UI", err);
                MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.ErrorInitializingDialog + "\n\n" + MError.GetFullMessage(err),
                                AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Closes the dialog because the calibration cannot proceed without the loaded
                // properties.
                this.Close();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        public void ValidateMaxFocusStage()
        {
        }

        void SetSigProcDebugMode(bool debug)
        {
            try
            {
                // The cast exposes GetSigProc and SetSigProc; the signal processor is read as one
                // object, changed, and written back whole.
                ISynchronousCallWrapperInternal swrap = Controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
                TxnClrSigProc sigProc = swrap.GetSigProc(null, null) as TxnClrSigProc;

                // toggle the signal processor's save-modules debug flag
                if (debug)
                {
                    // Example: a Debug value of 0x03 becomes 0x83 here, and the clear branch turns
                    // 0x83 back into 0x03.
                    sigProc.Debug |= c_sigProcDebugSaveModules;
                }
                else
                {
                    sigProc.Debug &= ~c_sigProcDebugSaveModules;
                }

                // Nothing changes on the controller until this write.
                swrap.SetSigProc(sigProc, null, null);
            }
            catch (Exception err)
            {
                // The requested debug value is attached to the cascaded error as context;
                // RangeCalForm_FormClosing wraps its own call in a handler that reports the
                // failure.
                MError.Cascade("SettingSigProcDebugState", err, "debug", debug);
            }
        }

        private void btnInput_Click(object sender, EventArgs e)
        {
            // The input dialog edits the shared prefs object in place, so nothing needs to be read
            // back here.
            RangeCalInputForm inputForm = new RangeCalInputForm(_prefs);
            inputForm.ShowDialog();
        }

        private void btnRegions_Click(object sender, EventArgs e)
        {
            try
            {
                // Shows the region layout built from the currently loaded properties; the
                // constructor hides this button for single-LO scanners.
                UI.ShowRangeCalibrationRegionsFormModal(_properties.RefArmLength,
                                                        _properties.LOLengths,
                                                        _properties.RefArmFrequency,
                                                        _properties.NumOfLOs,
                                                        96);
            }
            catch (Exception err)
            {
                MError.Dismiss("Error sent to UI", err);
                // The error is shown and the form stays open.
                MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.ErrorShowingRegionInfo + "\n\n" + MError.GetFullMessage(err),
                                AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            // The options dialog receives the same prefs object together with this form's UI and
            // controller.
            RangeCalOptionsForm optionsForm = new RangeCalOptionsForm(_prefs);
            optionsForm.UI = this.UI;
            optionsForm.Controller = this.Controller;
            optionsForm.ShowDialog();

            // Read again after the dialog because NumRangeCalMeasurements may have changed there,
            // and _state keeps its own copy.
            _state.MaxMeasurements = _prefs.NumRangeCalMeasurements;
        }

        /// <summary>
        /// Turns one set of readings from a single LO into one entry on result: GetMeasurementStats
        /// supplies the statistics, the mean frequency gets its sign corrected, and Record stores
        /// everything under the zero-based LONum. A set that fails the spread checks is still
        /// recorded with valid false, so the calculate methods skip it.
        /// </summary>
        void ValidateMeasurements(IList<ITxnClrMeasure> measurements, double interferometer, RangeCalMeasurement result)
        {
            try
            {
                AsiStat rangeStat, freqStat, qualityStat;
                // valid is false when either spread check fails, but all three statistics are
                // filled regardless.
                bool valid = GetMeasurementStats(measurements, out rangeStat, out freqStat, out qualityStat);

                // negate the frequency when the measured range is below the LO length
                double range = freqStat.Mean;
                // Applies on two-LO scanners only; range holds the mean frequency, which Record
                // takes in its third slot just as btnLoadDataFile_Click passes a mix frequency
                // there. Example: an LO length of 2.0 and a mean range of 1.5 turn a mean
                // frequency of 7.5e5 into -7.5e5.
                if ((_properties.ScannerType < ScannerType.Mv6000) &&
                    (rangeStat.Mean < _properties.GetLOLength((LONum)(measurements[0].LO - 1))))
                {
                    range *= -1;
                }

                // record measurement
                LONum lo = (LONum)(measurements[0].LO - 1);
                // Only the first element's LO is read, so the whole set is filed under that LO;
                // its one-based LO 1 becomes LONum value 0. An empty list fails at measurements[0]
                // and lands in the catch below.
                result.Record(lo, interferometer, range, rangeStat.Mean, qualityStat.Mean, rangeStat.StandardDeviation, valid, DateTime.Now);
            }
            catch (Exception err)
            {
                MError.Cascade("ValidatingMeasurementsError", err);
            }
        }

        /// <summary>
        /// Adds range, frequency, quality and reference-arm mix frequency from every reading, then
        /// applies two spread limits, both measured in metres against RangeStdThreshold. On a
        /// failure it shows an error box and returns false, and the out statistics stay filled.
        /// </summary>
        bool GetMeasurementStats(IList<ITxnClrMeasure> measurements,
                                 out AsiStat rangeStat,
                                 out AsiStat frequencyStat,
                                 out AsiStat qualityStat)
        {
            AsiStat refArmMixStat = new AsiStat();
            rangeStat = new AsiStat();
            frequencyStat = new AsiStat();
            qualityStat = new AsiStat();
            foreach (TxnClrMeasure measure in measurements)
            {
                rangeStat.AddValue(measure.Range1);
                frequencyStat.AddValue(measure.Frequency);
                qualityStat.AddValue(measure.Quality);
                refArmMixStat.AddValue(measure.RefArmMixFreq);
            }

            // The Range1 spread is already a length, so it is compared directly; the message shows
            // both values in the user's display units.
            if (rangeStat.StandardDeviation > _prefs.RangeStdThreshold)
            {
                DisplayFormat fmt = Controller.Session.Prefs.DisplayFormat;
                MessageBox.Show(string.Format(AlbeNex.LR.ToolkitUI6.Properties.Resources.RangeStdDevTooLarge,
                                fmt.FormatLinearToString(fmt.LinearUnitsToUserUnits(rangeStat.StandardDeviation)),
                                fmt.FormatLinearToString(fmt.LinearUnitsToUserUnits(_prefs.RangeStdThreshold)),
                                fmt.LinearUnitsSuffix), AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // dHzToM is frequency per metre: the mean reference-arm mix frequency divided by the
            // first LO length. Example: a mean of 1.0e6 over an LO length of 2.0 gives 5.0e5, so a
            // frequency spread of 50 becomes 1.0e-4 m before the threshold test.
            double dHzToM = refArmMixStat.Mean / _properties.LOLengths[0];
            if (frequencyStat.StandardDeviation / dHzToM > _prefs.RangeStdThreshold)
            {
                DisplayFormat fmt = Controller.Session.Prefs.DisplayFormat;
                MessageBox.Show(string.Format(AlbeNex.LR.ToolkitUI6.Properties.Resources.FrequencyStdDevTooLarge,
                                fmt.FormatLinearToString(fmt.LinearUnitsToUserUnits(frequencyStat.StandardDeviation/dHzToM)),
                                fmt.FormatLinearToString(fmt.LinearUnitsToUserUnits(_prefs.RangeStdThreshold)),
                                fmt.LinearUnitsSuffix), AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private void btnMeasure_Click(object sender, EventArgs e)
        {
            // Manual measurements pass automatic false; the rail-driven path passes true.
            if (_properties.ScannerType >= ScannerType.Mv6000)
            {
                this.MeasureG3(false);
            }
            else
            {
                this.MeasureMV200(false);
            }
        }

        /// <summary>
        /// Returns false only when the user cancels the environment dialog. Otherwise the data log
        /// has been named and, on the session's first measurement, given its header.
        /// </summary>
        private bool PreMeasure()
        {
            // Once the controller reports Connected, later calls skip the environment dialog and
            // the connect.
            if (_prefs.UseInterferometerAutomation && !_interferometerController.Connected)
            {
                // ask user for environment information, because this info is necessary to change the interferometer
                EnvironmentForm environment = new EnvironmentForm(_prefs);
                environment.Controller = this.Controller;
                environment.UI = this.UI;
                if (environment.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }

                // PreMeasure has no handler of its own, so a failure in Connect or SetEnvironment
                // reaches the caller's catch and is reported as a measuring error.
                _interferometerController.Connect(_prefs.InterferometerAutomationHost);
                _interferometerController.SetEnvironment(environment.Temperature,
                                                         environment.Pressure,
                                                         environment.Humidity,
                                                         environment.Deadpath);
            }

            // write out the log file column headers
            this.WriteHeaderInformation();
            // Records the properties as they stand before this session's fit; the file is written
            // once per session.
            this.WriteInformationFileInformation();

            return true;
        }

        /// <summary>
        /// Runs one two-LO step. The step form takes readings on the primary LO and possibly on
        /// another LO, then each LO's set is logged, validated and folded into one
        /// RangeCalMeasurement. Returns true only after the step was accepted and processed;
        /// automatic is passed on to the step form.
        /// </summary>
        bool MeasureMV200(bool automatic)
        {
            try
            {
                if (PreMeasure() == false) return false;

                // The step number shown is one more than the larger of the LO1 and overlap
                // counters. Example: 5 LO1 and 3 overlap measurements give step 6.
                RangeCalStepForm stepForm = new RangeCalStepForm(_prefs,
                                                                 _interferometerController,
                                                                 _properties,
                                                                 Math.Max(_state.CurrentNumLO1Measurements, _state.CurrentNumOverlapMeasurements) + 1,
                                                                 _state,
                                                                 automatic);
                stepForm.UI = this.UI;
                stepForm.Controller = this.Controller;
                DialogResult dlg_result = stepForm.ShowDialog();
                // Abort from the step form disables both measure buttons; any other result enables
                // them again, which also undoes the disabling done in btnAutoMeasure_Click.
                this.btnMeasure.Enabled = this.btnAutoMeasure.Enabled = (dlg_result != DialogResult.Abort);
                if (dlg_result != DialogResult.OK)
                {
                    return false;
                }

                // validate that user didn't bypass measureregion check in step form, sanity check
                if ((_state.MeasureRegion != RangeCalRegion.OverlapOnLO1) &&
                    (_state.MeasureRegion != RangeCalRegion.InnerOverlapOnLO1))
                {
                    // Only the two LO1 overlap regions are accepted here; the step form records
                    // the region in the shared _state.
                    MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.BadLORegion, AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // pull measurements from step form
                IList<ITxnClrMeasure> primaryMeasurements = stepForm.PrimaryLOMeasurements;
                // Can be empty, as the Count test below allows.
                IList<ITxnClrMeasure> otherMeasurements = stepForm.OtherLOMeasurements;
                // One interferometer reading is attached to every record from this step.
                double interferometer = stepForm.MeasurementInterferometerRange;

                // log the data to the file
                foreach (TxnClrMeasure m in primaryMeasurements)
                {
                    // Every raw reading from both LOs goes to the data log before validation, so
                    // sets that fail validation are still on file.
                    this.WriteRecordInformation(m.LO, m.Frequency, m.Quality, interferometer);
                }
                foreach (TxnClrMeasure m in otherMeasurements)
                {
                    this.WriteRecordInformation(m.LO, m.Frequency, m.Quality, interferometer);
                }

                // create a new record and validate this measurement.... record primary LO
                RangeCalMeasurement result = new RangeCalMeasurement();
                // The same result object receives the primary LO record and, for an overlap point,
                // the other LO's record as well.
                this.ValidateMeasurements(primaryMeasurements, interferometer, result);
                // Counted as an LO1 measurement whether or not validation marked it valid.
                ++_state.CurrentNumLO1Measurements;

                // is this an overlap point
                if ((otherMeasurements.Count > 0) &&
                    (primaryMeasurements[0].LO != otherMeasurements[0].LO))
                {
                    // Only a point with readings on a second, different LO is stored. A step with
                    // primary readings alone raises the LO1 counter but adds nothing to
                    // _state.Measurements.
                    this.ValidateMeasurements(otherMeasurements, interferometer, result);
                    ++_state.CurrentNumOverlapMeasurements;
                    _state.Measurements.Add(result);
                }

                // Re-evaluated after each step because the overlap count and the interferometer
                // span may now meet the prefs.
                this.btnCalculate.Enabled = this.CheckCalculateRequirements();

                return true;
            }
            catch (Exception err)
            {
                // Returning false here also stops an automatic run in btnAutoMeasure_Click.
                MError.Dismiss("error shown to user in UI", err);
                MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.ErrorMeasuring + "\n\n" + MError.GetFullMessage(err),
                                AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Single-LO counterpart of MeasureMV200. Every accepted step adds exactly one measurement
        /// and advances both counters together.
        /// </summary>
        bool MeasureG3(bool automatic)
        {
            try
            {
                if (this.PreMeasure() == false) return false;

                // The step form gets its own RawData log file name from LRLogFiles, separate from
                // the Data log that this form appends to.
                RangeCalSingleLOStepForm stepForm = new RangeCalSingleLOStepForm(_prefs,
                                                                 _interferometerController,
                                                                 _properties,
                                                                 _state.CurrentNumLO1Measurements + 1,
                                                                 _state,
                                                                 automatic,
                                                                 LRLogFiles.GetRangeCalLogFileName(Controller.Session.HostName, "RangeCal", "RawData"));
                stepForm.UI = this.UI;
                stepForm.Controller = this.Controller;
                DialogResult dlg_result = stepForm.ShowDialog();
                this.btnMeasure.Enabled = this.btnAutoMeasure.Enabled = (dlg_result != DialogResult.Abort);
                if (dlg_result != DialogResult.OK)
                {
                    return false;
                }

                // validate that user didn't bypass measureregion check in step form, sanity check
                if (_state.MeasureRegion != RangeCalRegion.InnerOverlapOnLO1)
                {
                    // Only InnerOverlapOnLO1 is accepted on the single-LO path.
                    MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.BadLORegion, AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // pull measurements from step form
                IList<ITxnClrMeasure> primaryMeasurements = stepForm.PrimaryLOMeasurements;
                double interferometer = stepForm.MeasurementInterferometerRange;

                // log the data to the file
                foreach (TxnClrMeasure m in primaryMeasurements)
                {
                    // Readings are logged before validation, so sets that fail validation stay on
                    // file.
                    this.WriteRecordInformation(m.LO, m.Frequency, m.Quality, interferometer);
                }

                // create a new record and validate this measurement.... record primary LO
                RangeCalMeasurement result = new RangeCalMeasurement();
                this.ValidateMeasurements(primaryMeasurements, interferometer, result);
                ++_state.CurrentNumLO1Measurements;
                // Both counters move together, so the overlap minimum in
                // CheckCalculateRequirements counts every accepted single-LO step.
                ++_state.CurrentNumOverlapMeasurements;

                // Added even when validation set valid to false; the calculate method then leaves
                // it out of the fit.
                _state.Measurements.Add(result);

                this.btnCalculate.Enabled = this.CheckCalculateRequirements();

                return true;
            }
            catch (Exception err)
            {
                MError.Dismiss("error shown to user in UI", err);
                MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.ErrorMeasuring + "\n\n" + MError.GetFullMessage(err),
                                AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Lets an external rail controller pace measurements over TCP. The controller sends a
        /// target number as ASCII text; when it matches the next expected target this form measures
        /// and echoes the number back. The exchange ends when the controller sends 100. Any
        /// exception, or a measurement that returns false, ends the run, and the finally block
        /// closes the socket.
        /// </summary>
        private void btnAutoMeasure_Click(object sender, EventArgs e)
        {
            Socket railControllerSocket = null;
            try
            {
                railControllerSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // With two-second timeouts, a Receive that gets no data in that time throws a
                // SocketException that ends the run through the catch below. Each next message
                // must therefore arrive within two seconds of the Receive call.
                railControllerSocket.SendTimeout = 2 * 1000;
                railControllerSocket.ReceiveTimeout = 2 * 1000;
                railControllerSocket.Connect(_prefs.InterferometerAutomationHost, c_railPort);

                // disable the measure button so the user cannot take manual measurements
                btnMeasure.Enabled = false;

                // Targets start at 1 and rise by one per completed measurement; the loop condition
                // ends the run only when the received value is 100.
                int nTargetToMeasure = 1;
                int nValueFromRailController = 0;
                while (nValueFromRailController != 100)
                {
                    // wait for a message from the rail controller
                    byte[] bytes_received = new byte[32];
                    // Each Receive is treated as one message of at most 32 bytes; zero bytes means
                    // the peer closed the connection, and that is turned into an error.
                    int iBytesReceived = railControllerSocket.Receive(bytes_received);
                    if (iBytesReceived == 0)
                    {
                        MError.Throw("ZeroLengthResponseFromRailController");
                    }

                    // convert bytes to text
                    Encoding enc = System.Text.Encoding.ASCII;
                    // Text that does not parse leaves the value at 0, and integers other than the
                    // current target are ignored. A repeat of an earlier number therefore does not
                    // trigger a second measurement.
                    string szTextReceived = enc.GetString(bytes_received, 0, iBytesReceived);

                    // try to parse as integer
                    if (Int32.TryParse(szTextReceived, out nValueFromRailController) &&
                        (nValueFromRailController == nTargetToMeasure))
                    {
                        // take a measurement
                        bool bRes = false;
                        // Measures on the same scanner-dependent path as the Measure button, but
                        // with automatic set to true.
                        if (_properties.ScannerType >= ScannerType.Mv6000)
                        {
                            bRes = this.MeasureG3(true);
                        }
                        else
                        {
                            bRes = this.MeasureMV200(true);
                        }

                        if (!bRes)
                        {
                            // A cancelled or failed measurement returns without sending a reply;
                            // the finally block still closes the socket.
                            return;
                        }

                        // delay to allow for filesystem operations
                        Thread.Sleep(500);

                        // send the measurement number
                        szTextReceived = nTargetToMeasure.ToString();
                        // Reuses the receive buffer for the reply, which is the text of the target
                        // just measured. Example: after target 3 completes, "3" is sent and the
                        // next target becomes 4.
                        int nBytesToSend = enc.GetBytes(szTextReceived, 0, szTextReceived.Length, bytes_received, 0);
                        railControllerSocket.Send(bytes_received, 0, nBytesToSend, SocketFlags.None);

                        // increment target #
                        ++nTargetToMeasure;

                        // delay to try to prevent overrun of rail controller
                        Thread.Sleep(500);
                    }
                }
            }
            catch (Exception err)
            {
                MError.Dismiss("Error sent to UI", err);
                MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.AutoMeasureFailed + "\n\n" + MError.GetFullMessage(err),
                                AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Shutdown and Disconnect run only on a socket that is still connected;
                // Disconnect(false) keeps the socket from being reused.
                if (railControllerSocket != null)
                {
                    if (railControllerSocket.Connected)
                    {
                        railControllerSocket.Shutdown(SocketShutdown.Both);
                        railControllerSocket.Disconnect(false);
                    }

                    railControllerSocket = null;
                }
            }
        }

        /// <summary>
        /// Disables further measuring and relabels Close as Finish before calculating. The measure
        /// buttons stay disabled afterwards, even if the user rejects the results.
        /// </summary>
        private void btnCalculate_Click(object sender, EventArgs e)
        {
            btnCalculate.Enabled = false;
            btnMeasure.Enabled = false;
            btnAutoMeasure.Enabled = false;
            btnClose.Text = AlbeNex.LR.ToolkitUI6.Properties.Resources.Finish;

            // remind user if they're using an attenuator
            if (_prefs.UsingAttenuator)
            {
                MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.RemoveAttenuator, AlbeNex.LR.ToolkitUI6.Properties.Resources.Reminder,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            try
            {
                this.Cursor = Cursors.AppStarting;

                // measure mirror if we have not already
                if (_state.MirrorFrequencyMeasurements == null)
                {
                    // The mirror is measured once per session; later calculations reuse the cached
                    // frequency statistics and reference-arm mix frequency. btnLoadDataFile_Click
                    // fills these statistics itself, which skips this step.
                    _state.MirrorFrequencyMeasurements = MeasureMirror(true, out _state.RefArmMixFreq);
                }

                // maximum to remove + how big the error must be to consider throwing it away
                if (_properties.ScannerType >= ScannerType.Mv6000)
                {
                    // Allows at most one outlier to be rejected, and only one whose fit error
                    // exceeds ErrorThreshold after conversion from mils to metres.
                    CalculateFiberLengthG3(1, _prefs.ErrorThreshold * MilsToM);
                }
                else
                {
                    CalculateFiberLengthMV200(1, _prefs.ErrorThreshold * MilsToM);
                }
                // Lengths are converted from internal units to the user's display units before
                // formatting.
                DisplayFormat fmt = Controller.Session.Prefs.DisplayFormat;

                string result = string.Empty;
                // Two-LO scanners report both LO lengths and the listed single-LO types report
                // one. Any other ScannerType leaves result empty, so the question box shows no
                // text.
                switch (_properties.ScannerType)
                {
                    case ScannerType.MV200:
                    case ScannerType.LTD500:
                        result = string.Format(AlbeNex.LR.ToolkitUI6.Properties.Resources.RangeCalResults2LO,
                                                        fmt.FormatLinearToString(fmt.LinearUnitsToUserUnits(_properties.GetLOLength(LONum.ELO1))),
                                                        fmt.FormatLinearToString(fmt.LinearUnitsToUserUnits(_properties.GetLOLength(LONum.ELO2))),
                                                        fmt.FormatLinearToString(fmt.LinearUnitsToUserUnits(_properties.RefArmLength)),
                                                        fmt.LinearUnitsSuffix);
                        break;
                    case ScannerType.AT401:
                    case ScannerType.Mv6000:
                    case ScannerType.MVC:
                    case ScannerType.ML10:
                        result = string.Format(AlbeNex.LR.ToolkitUI6.Properties.Resources.RangeCalResults1LO,
                                                        fmt.FormatLinearToString(fmt.LinearUnitsToUserUnits(_properties.GetLOLength(LONum.ELO1))),
                                                        fmt.FormatLinearToString(fmt.LinearUnitsToUserUnits(_properties.RefArmLength)),
                                                        fmt.LinearUnitsSuffix);
                        break;
                }

                // Answering No keeps the newly fitted values in _properties for this form but
                // sends nothing to the controller.
                if (System.Windows.Forms.DialogResult.No ==
                    MessageBox.Show(result, AlbeNex.LR.ToolkitUI6.Properties.Resources.RangeCalComplete, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question))
                {
                    return;
                }

                // the model assumes that the compensation is performed at the time and environment of the last measurement
                ITxnClrEnvironment environment = Controller.SynchronousCallWrapper.GetEnvironment(null, null);

                // MirrorOffset is reset to zero before saving, whatever value was loaded.
                _properties.MirrorOffset = 0;

                _properties.SetCompensationEnvironment(environment);
                _properties.SetRangeCalDate(DateTime.Now);
                // The environment, the date and the fitted lengths go to the controller in one
                // save.
                _properties.SaveCompensationCfg(Controller, null);
            }
            catch (Exception err)
            {
                MError.Dismiss("Exception shown to user", err);
                MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.CalculationsFailed + "\n\n" + MError.GetFullMessage(err),
                                AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Restores the cursor on accept, decline and failure alike.
                this.Cursor = Cursors.Default;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Pressing Esc also reaches this handler, because the designer makes this button the
            // form's CancelButton, so prefs are persisted either way.
            _prefs.SaveToReg();

            // Replaces the Cancel result that the designer gives this button, so closing through
            // it always reports OK.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void Controller_OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // Position events can arrive off the UI thread. BeginInvoke queues this same handler
            // on the UI thread with the same arguments and returns immediately.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(Controller_OnPosition), new object[] { sender, e });
                return;
            }

            UpdatePositionUI(new AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range));
        }

        void UpdatePositionUI(AzElRange aer)
        {
            // Converts internal angle and length units to the user's display units before
            // formatting each box.
            DisplayFormat fmt = _session.Prefs.DisplayFormat;

            txtAz.Text = fmt.FormatAngleToString(fmt.AngularUnitsToUserUnits(aer.Az));
            txtEl.Text = fmt.FormatAngleToString(fmt.AngularUnitsToUserUnits(aer.El));
            txtRange.Text = fmt.FormatLinearToString(fmt.LinearUnitsToUserUnits(aer.Range));
        }

        private void btnSetPosition_Click(object sender, EventArgs e)
        {
            // The position boxes here update through Controller_OnPosition, not from this dialog's
            // result.
            UI.ShowBeamPositionFormModal();
        }

        private void radioAttenuator_CheckChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler and each fires on its own change, but only the
            // True button's state is read, so both events store the same value.
            _prefs.UsingAttenuator = radioAttentuatorTrue.Checked;
        }

        private void RangeCalForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs after the closing handler, whether or not that handler reported an error.
            _interferometerController.Disconnect();
        }

        private void RangeCalForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Clears the debug bit set in RangeCalForm_Shown; a failure is reported but does
                // not cancel the close.
                this.SetSigProcDebugMode(false);
            }
            catch (Exception err)
            {
                MError.Dismiss("error presented to user", err);
                MessageBox.Show(AlbeNex.LR.ToolkitUI6.Properties.Resources.UnableToRestoreSigProcState,
                                AlbeNex.LR.ToolkitUI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion Event Handlers

        #region Private Methods

        // Measure 10 times and return statistics
        AsiStat MeasureMirror(bool showProgressUI, out double refArmMixFreq)
        {
            // Saves the starting position, takes ten mirror readings, logging each with LO -1 and
            // interferometer 0, then moves back to the saved position. refArmMixFreq ends as the
            // last reading's value, or NaN if no reading completes.
            IProgressForm uiProgress = null;
            refArmMixFreq = Double.NaN;
            AsiStat frequencyStat = new AsiStat();
            try
            {
                ISynchronousCallWrapper swrap = Controller.SynchronousCallWrapper;
                AzElRange aerIntial = swrap.GetPosition(null, null);
                if (showProgressUI)
                {
                    uiProgress = UI.NewProgressForm();
                    uiProgress.Show(this,
                                    AlbeNex.LR.ToolkitUI6.Properties.Resources.MeasuringMirror,
                                    AlbeNex.LR.ToolkitUI6.Properties.Resources.PleaseWaitWhileMirrorIsMeasured,
                                    true);
                }
                else
                {
                    this.Cursor = Cursors.WaitCursor;
                }

                for (int index = 0; index < 10; index++)
                {
                    if (uiProgress != null)
                    {
                        string strUpdate = string.Format(AlbeNex.LR.ToolkitUI6.Properties.Resources.MeasuringMirrorIteration, index + 1, 10);
                        // Progress runs 0, 10, ... 90 over the ten passes; cancellation is checked
                        // before each reading and throws MUserCancelledException.
                        uiProgress.UpdateProgress(strUpdate, index * 10);
                        if (uiProgress.Cancelled) throw new MUserCancelledException();
                    }

                    ITxnClrMeasure measure = swrap.MeasureMirror(null, null);
                    frequencyStat.AddValue(measure.Frequency);
                    refArmMixFreq = measure.RefArmMixFreq;
                    this.WriteRecordInformation(-1, measure.Frequency, measure.Quality, 0);
                }

                // Restoring the starting position sits inside the try, so it is skipped when a
                // reading fails or the user cancels.
                swrap.SetPosition(aerIntial, null, null);
            }
            catch (Exception err)
            {
                MError.Cascade("ErrorMeasuringMirror", err);
            }
            finally
            {
                if (uiProgress != null) uiProgress.Hide();
                // Resets the cursor in both progress modes, including the wait-cursor mode.
                this.Cursor = Cursors.Default;
            }

            return frequencyStat;
        }

        /// <summary>
        /// Writes the CalculateData log in the layout btnLoadDataFile_Click reads back: first a
        /// 4-field line with the reference frequency, mirror mean, reject limit and threshold, then
        /// one 5-field line per LO per measurement.
        /// </summary>
        void WriteDataLog(int nMaxReject, double dRejectThreshold)
        {
            // this is a data rich file for developers to test rejection algorithm.  NOT meant for users.
            using (StreamWriter writer = new StreamWriter(LRLogFiles.GetRangeCalLogFileName(Controller.Session.HostName, "RangeCal", "CalculateData")))
            {
                writer.WriteLine("ReferenceFreq(MHz)\tMirrorFreq(MHz)\tMaxReject\tRejectThreshold(m)");
                // Uses invariant culture and nine decimals. RefArmMixFreq and the mirror
                // statistics must already be set, which btnCalculate_Click ensures before
                // calculating.
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:F9}\t{1:F9}\t{2}\t{3:F9}", _state.RefArmMixFreq, _state.MirrorFrequencyMeasurements.Mean, nMaxReject, dRejectThreshold));
                writer.WriteLine();
                writer.WriteLine("Valid\tLO\tInterferometer(m)\tFrequency(MHz)\tQuality(dB)");

                // Every measurement is written, valid or not, with its Valid flag as 1 or 0; a
                // measurement on both LOs gives one LO1 line and one LO2 line.
                foreach (RangeCalMeasurement measure in _state.Measurements)
                {
                    if (measure.IsOnLO1)
                    {
                        writer.WriteLine("{0}\t{1}\t{2:F9}\t{3:F9}\t{4:F9}", measure.Valid ? 1 : 0, 1, measure.GetInterferometer(LONum.ELO1), measure.GetFrequency(LONum.ELO1), measure.GetConfidence(LONum.ELO1));
                    }

                    if (measure.IsOnLO2)
                    {
                        writer.WriteLine("{0}\t{1}\t{2:F9}\t{3:F9}\t{4:F9}", measure.Valid ? 1 : 0, 2, measure.GetInterferometer(LONum.ELO2), measure.GetFrequency(LONum.ELO2), measure.GetConfidence(LONum.ELO2));
                    }
                }
            }
        }

        /// <summary>
        /// Two-LO fit. It gathers every valid measurement into flat vectors of dots, one dot per LO
        /// reading, fits frequency against interferometer separately for LO1 dots and LO2 dots, and
        /// derives HzPerMeter, RefArmLength and both LO lengths into _properties. After each fit,
        /// while fewer than nMaxReject dots have been rejected, the single worst dot is marked
        /// invalid if its error in metres exceeds dRejectThreshold, and the fit runs again.
        /// </summary>
        void CalculateFiberLengthMV200(int nMaxReject, double dRejectThreshold)
        {
            int nAllMeasurements = _state.Measurements.Count;
            // With no measurements at all, it throws before any log is written.
            if (nAllMeasurements <= 0)
            {
                MError.Throw("InsufficientData");
            }

            // write data to the data log for developer debugging purposes
            this.WriteDataLog(nMaxReject, dRejectThreshold);

            // vectors, one element per dot
            AsiVectorN vecInterferometerAll = new AsiVectorN(nAllMeasurements * 2);
            // Sized for two dots per measurement, the most one measurement can add; each pass sets
            // the lengths to the dots actually filled.
            AsiVectorN vecMixFreqAll = new AsiVectorN(nAllMeasurements * 2);
            AsiVectorN vecConfidenceAll = new AsiVectorN(nAllMeasurements * 2);

            // vectors, one element per range measurement
            AsiVectorN indicesLO1 = new AsiVectorN(nAllMeasurements);
            // indicesLO1 and indicesLO2Inner point into the flat dot vectors. dotIndicesLO1 and
            // dotIndicesLO2 point back into _state.Measurements so a rejected dot can invalidate
            // its measurement. dualIndices holds the flat index of each dual measurement's LO1
            // dot.
            AsiVectorN indicesLO2Inner = new AsiVectorN(nAllMeasurements);
            AsiVectorN dotIndicesLO1 = new AsiVectorN(nAllMeasurements);
            AsiVectorN dotIndicesLO2 = new AsiVectorN(nAllMeasurements);
            AsiVectorN dualIndices = new AsiVectorN(nAllMeasurements);

            // An nMaxReject of 1, as btnCalculate_Click passes, allows one rejection followed by
            // one refit.
            int nRejectedCount = 0;
            bool bRejectedValue = false;
            do
            {
                // Each pass that rejects a point increments nRejectedCount and repeats the loop,
                // so the pass after the last allowed rejection refits without that point.
                if (nRejectedCount > nMaxReject)
                {
                    MError.Throw("CannotFitLineWithOnePoint");
                }

                // collect measurement
                int nMeasurementsLO1 = 0;
                int nMeasurementsLO2 = 0;
                int iDualDot = 0;
                int iTotalMeasurementCount = 0;
                // Reset on each pass and counted for every measurement, valid or not, so it equals
                // the list index stored in dotIndicesLO1 and dotIndicesLO2.
                nAllMeasurements = 0;
                foreach (RangeCalMeasurement measure in _state.Measurements)
                {
                    if (measure.Valid)
                    {
                        // record on LO1?
                        if (measure.IsOnLO1)
                        {
                            vecInterferometerAll[iTotalMeasurementCount] = measure.GetInterferometer(LONum.ELO1);
                            vecMixFreqAll[iTotalMeasurementCount] = measure.GetFrequency(LONum.ELO1);
                            vecConfidenceAll[iTotalMeasurementCount] = measure.GetConfidence(LONum.ELO1);

                            indicesLO1[nMeasurementsLO1] = iTotalMeasurementCount;
                            dotIndicesLO1[nMeasurementsLO1] = nAllMeasurements;

                            ++iTotalMeasurementCount;
                            ++nMeasurementsLO1;
                        }

                        // record on LO2?
                        if (measure.IsOnLO2)
                        {
                            vecInterferometerAll[iTotalMeasurementCount] = measure.GetInterferometer(LONum.ELO2);
                            vecMixFreqAll[iTotalMeasurementCount] = measure.GetFrequency(LONum.ELO2);
                            vecConfidenceAll[iTotalMeasurementCount] = measure.GetConfidence(LONum.ELO2);

                            indicesLO2Inner[nMeasurementsLO2] = iTotalMeasurementCount;
                            dotIndicesLO2[nMeasurementsLO2] = nAllMeasurements;

                            ++iTotalMeasurementCount;
                            ++nMeasurementsLO2;
                        }

                        // record dual points
                        if (measure.IsDual)
                        {
                            // Points at this measurement's LO1 dot two entries back, with its LO2
                            // dot right after it; this holds when the measurement has just added
                            // both dots, LO1 first. Example: dots 0 and 1 from one measurement
                            // give a dualIndices entry of 0.
                            dualIndices[iDualDot] = iTotalMeasurementCount - 2;
                            ++iDualDot;
                        }
                    }

                    ++nAllMeasurements;
                }

                // Each LO needs at least one valid dot, and at least one dual measurement must
                // remain, or the LO2 offset below would have no data.
                if ((nMeasurementsLO1 == 0) || (nMeasurementsLO2 == 0) || (iDualDot == 0))
                {
                    MError.Throw("InsufficientData");
                }

                // resize arrays
                vecInterferometerAll.ReDimension(iTotalMeasurementCount, false);
                // The vectors are set to this pass's counts so the fits and index lookups see only
                // the entries filled on this pass.
                vecMixFreqAll.ReDimension(iTotalMeasurementCount, false);
                vecConfidenceAll.ReDimension(iTotalMeasurementCount, false);
                indicesLO1.ReDimension(nMeasurementsLO1, false);
                indicesLO2Inner.ReDimension(nMeasurementsLO2, false);
                dualIndices.ReDimension(iDualDot, false);

                // calculate best fit lines for LO1 and LO2 regions
                AsiVectorN vecLinearCoefLO1 = new AsiVectorN();
                AsiVectorN vecLinearCoefLO2 = new AsiVectorN();

                // IndexVector selects the interferometer and frequency values of one LO's dots;
                // each degree-1 Polyfit fills two coefficients, and coefficient 1 is used below.
                vecLinearCoefLO1.Polyfit(IndexVector(vecInterferometerAll, indicesLO1),
                                 IndexVector(vecMixFreqAll, indicesLO1),
                                 1 /* linear */);
                vecLinearCoefLO2.Polyfit(IndexVector(vecInterferometerAll, indicesLO2Inner),
                                 IndexVector(vecMixFreqAll, indicesLO2Inner),
                                 1 /* linear */);

                // calculate Hz to m conversion using average of LO1 and LO2
                _properties.HzPerMeter = ((double)nMeasurementsLO1 * Math.Abs(vecLinearCoefLO1[1]) +
                                          (double)nMeasurementsLO2 * Math.Abs(vecLinearCoefLO2[1])) / (double)(nMeasurementsLO1 + nMeasurementsLO2);
                // HzPerMeter is the dot-count-weighted mean of |coefficient 1| from both fits.
                // Example: 4 LO1 dots at 5.0e5 and 2 LO2 dots at 5.3e5 give (2.0e6 + 1.06e6) / 6 =
                // 5.1e5, and a reference-arm mix frequency of 1.02e6 then gives RefArmLength 2.0.
                _properties.RefArmLength = _state.RefArmMixFreq / _properties.HzPerMeter;

                // The LO1 length is the mean mirror frequency over HzPerMeter. Example: 1.53e6 /
                // 5.1e5 = 3.0.
                _properties.SetLOLength(LONum.ELO1, _state.MirrorFrequencyMeasurements.Mean / _properties.HzPerMeter);

                // calculate LO2 range difference
                AsiStat statRangeDifferences = new AsiStat();
                // Each dual measurement contributes its LO1 frequency minus its LO2 frequency, and
                // the mean difference over HzPerMeter is LO2's offset from LO1. Example: a mean
                // difference of -2.55e5 with 5.1e5 gives LO2 = 3.0 - 0.5 = 2.5.
                for (int i = 0; i < dualIndices.Dimension; i++)
                {
                    int nIndex = (int)dualIndices[i];
                    statRangeDifferences.AddValue(vecMixFreqAll[nIndex] - vecMixFreqAll[nIndex + 1]);
                }

                _properties.SetLOLength(LONum.ELO2,
                                        _properties.GetLOLength(LONum.ELO1) + statRangeDifferences.Mean / _properties.HzPerMeter);

                // detect outliers
                bRejectedValue = false;
                // Once the reject budget is spent, no outlier search runs, bRejectedValue stays
                // false and the loop ends with the last fit.
                if (nRejectedCount < nMaxReject)
                {
                    // Residuals in metres: fitted minus measured frequency for each LO1 dot,
                    // divided by HzPerMeter.
                    AsiVectorN vecLO1Difference = (vecLinearCoefLO1.Polyval(IndexVector(vecInterferometerAll, indicesLO1)) - IndexVector(vecMixFreqAll, indicesLO1)) / _properties.HzPerMeter;

                    int nMaxLO1ErrorIndex = 0;
                    double dMaxLO1Error = Math.Abs(vecLO1Difference[0]);
                    for (int i = 0; i < vecLO1Difference.Dimension; i++)
                    {
                        double dTemp = Math.Abs(vecLO1Difference[i]);

                        if (dTemp > dMaxLO1Error)
                        {
                            dMaxLO1Error = dTemp;
                            nMaxLO1ErrorIndex = i;
                        }
                    }

                    AsiVectorN vecLO2Difference = (vecLinearCoefLO2.Polyval(IndexVector(vecInterferometerAll, indicesLO2Inner)) - IndexVector(vecMixFreqAll, indicesLO2Inner)) / _properties.HzPerMeter;

                    int nMaxLO2ErrorIndex = 0;
                    double dMaxLO2Error = Math.Abs(vecLO2Difference[0]);
                    for (int i = 0; i < vecLO2Difference.Dimension; i++)
                    {
                        double dTemp = Math.Abs(vecLO2Difference[i]);

                        if (dTemp > dMaxLO2Error)
                        {
                            dMaxLO2Error = dTemp;
                            nMaxLO2ErrorIndex = i;
                        }
                    }

                    // throw it out if the max error is above our threshold
                    int nDotIndex = -1;
                    // Only the larger of the two worst errors can be rejected, and only when it is
                    // above the threshold. If the two are exactly equal, neither branch matches
                    // and nothing is rejected.
                    if ((dMaxLO1Error > dMaxLO2Error && dMaxLO1Error > dRejectThreshold) ||
                        (dMaxLO2Error > dMaxLO1Error && dMaxLO2Error > dRejectThreshold))
                    {
                        // Maps the worst dot's position within its LO back to its index in the
                        // measurement list.
                        nDotIndex = (int)((dMaxLO1Error > dMaxLO2Error) ? dotIndicesLO1[nMaxLO1ErrorIndex] : dotIndicesLO2[nMaxLO2ErrorIndex]);
                        bRejectedValue = true;
                    }

                    if (bRejectedValue)
                    {
                        // Invalidating the measurement drops all of its dots, so a dual point also
                        // leaves the other LO's fit and the difference mean. The flag stays set in
                        // _state after the calculation ends.
                        _state.Measurements[nDotIndex].Valid = false;
                        ++nRejectedCount;
                    }
                }
            } while (bRejectedValue);
        }
        /// <summary>
        /// Single-LO version of the fit. One line of frequency against interferometer over every
        /// valid measurement gives HzPerMeter, from which RefArmLength and the LO1 length follow;
        /// the reject-and-refit loop works as in the two-LO method.
        /// </summary>
        void CalculateFiberLengthG3(int nMaxReject, double dRejectThreshold)
        {
            int nAllMeasurements = _state.Measurements.Count;
            if (nAllMeasurements <= 0)
            {
                MError.Throw("InsufficientData");
            }

            // write data to the data log for developer debugging purposes
            this.WriteDataLog(nMaxReject, dRejectThreshold);

            // vectors, one element per dot
            AsiVectorN vecInterferometerAll = new AsiVectorN(nAllMeasurements * 2);
            AsiVectorN vecMixFreqAll = new AsiVectorN(nAllMeasurements * 2);
            AsiVectorN vecConfidenceAll = new AsiVectorN(nAllMeasurements * 2);

            // vectors, one element per range measurement
            AsiVectorN indicesLO1 = new AsiVectorN(nAllMeasurements);
            // Maps each dot back to its measurement's list index so a rejection can invalidate
            // that measurement.
            AsiVectorN dotIndicesLO1 = new AsiVectorN(nAllMeasurements);

            int nRejectedCount = 0;
            bool bRejectedValue = false;
            do
            {
                if (nRejectedCount > nMaxReject)
                {
                    MError.Throw("CannotFitLineWithOnePoint");
                }

                // collect measurement
                int nMeasurementsLO1 = 0;
                int iTotalMeasurementCount = 0;
                nAllMeasurements = 0;
                foreach (RangeCalMeasurement measure in _state.Measurements)
                {
                    if (measure.Valid)
                    {
                        // record on LO1
                        vecInterferometerAll[iTotalMeasurementCount] = measure.GetInterferometer(LONum.ELO1);
                        // Every valid measurement contributes exactly one LO1 dot; IsOnLO1 is not
                        // checked on this path.
                        vecMixFreqAll[iTotalMeasurementCount] = measure.GetFrequency(LONum.ELO1);
                        vecConfidenceAll[iTotalMeasurementCount] = measure.GetConfidence(LONum.ELO1);

                        indicesLO1[nMeasurementsLO1] = iTotalMeasurementCount;
                        dotIndicesLO1[nMeasurementsLO1] = nAllMeasurements;

                        ++iTotalMeasurementCount;
                        ++nMeasurementsLO1;
                    }

                    ++nAllMeasurements;
                }

                // Throws when no measurement is valid, including after earlier rejections.
                if (nMeasurementsLO1 == 0)
                {
                    MError.Throw("InsufficientData");
                }

                // resize arrays
                vecInterferometerAll.ReDimension(iTotalMeasurementCount, false);
                vecMixFreqAll.ReDimension(iTotalMeasurementCount, false);
                vecConfidenceAll.ReDimension(iTotalMeasurementCount, false);
                indicesLO1.ReDimension(nMeasurementsLO1, false);

                // calculate best fit line for LO1 region
                AsiVectorN vecLinearCoefLO1 = new AsiVectorN();

                vecLinearCoefLO1.Polyfit(IndexVector(vecInterferometerAll, indicesLO1),
                                 IndexVector(vecMixFreqAll, indicesLO1),
                                 1 /* linear */);

                // calculate Hz to m conversion using LO1
                _properties.HzPerMeter = ((double)nMeasurementsLO1 * Math.Abs(vecLinearCoefLO1[1])) / (double)(nMeasurementsLO1);
                // The count multiplies and divides out, so HzPerMeter equals |coefficient 1| of
                // the single fit. Example: 5.0e5 and a mix frequency of 1.0e6 give RefArmLength
                // 2.0.
                _properties.RefArmLength = _state.RefArmMixFreq / _properties.HzPerMeter;
                // The LO1 length is the mean mirror frequency over HzPerMeter, as on the two-LO
                // path.
                _properties.SetLOLength(LONum.ELO1, _state.MirrorFrequencyMeasurements.Mean / _properties.HzPerMeter);

                // detect outliers
                bRejectedValue = false;
                if (nRejectedCount < nMaxReject)
                {
                    AsiVectorN vecLO1Difference = (vecLinearCoefLO1.Polyval(IndexVector(vecInterferometerAll, indicesLO1)) - IndexVector(vecMixFreqAll, indicesLO1)) / _properties.HzPerMeter;

                    int nMaxLO1ErrorIndex = 0;
                    double dMaxLO1Error = Math.Abs(vecLO1Difference[0]);
                    for (int i = 0; i < vecLO1Difference.Dimension; i++)
                    {
                        double dTemp = Math.Abs(vecLO1Difference[i]);

                        if (dTemp > dMaxLO1Error)
                        {
                            dMaxLO1Error = dTemp;
                            nMaxLO1ErrorIndex = i;
                        }
                    }

                    // throw it out if the max error is above our threshold
                    int nDotIndex = -1;
                    // A worst error above the threshold is rejected; an error exactly at the
                    // threshold is kept.
                    if (dMaxLO1Error > dRejectThreshold)
                    {
                        nDotIndex = (int)dotIndicesLO1[nMaxLO1ErrorIndex];
                        bRejectedValue = true;
                    }

                    if (bRejectedValue)
                    {
                        // The flag persists in _state, so a later calculation in the same session
                        // starts without this measurement.
                        _state.Measurements[nDotIndex].Valid = false;
                        ++nRejectedCount;
                    }
                }
            } while (bRejectedValue);
        }


        /// <summary>
        /// Enables Calculate only after enough overlap measurements and a wide enough spread of
        /// interferometer distances; a MinMeasurementRangeSpan of 0 blocks calculation entirely.
        /// Example: readings at 1.2, 3.5 and 2.0 span 2.3, which passes a minimum of 2.0.
        /// </summary>
        bool CheckCalculateRequirements()
        {
            if ((_state.CurrentNumOverlapMeasurements < _prefs.MinMeasurementsInOverlapRegion) || (_prefs.MinMeasurementRangeSpan == 0.0))
            {
                return false;
            }

            // Measurements[0] is read only after the count test has passed; every stored
            // measurement counts toward the span, including ones marked invalid.
            double minRange = _state.Measurements[0].GetInterferometer();
            double maxRange = minRange;

            for (int i = 1; i < _state.Measurements.Count; ++i)
            {
                minRange = Math.Min(minRange, _state.Measurements[i].GetInterferometer());
                maxRange = Math.Max(maxRange, _state.Measurements[i].GetInterferometer());
            }

            return (maxRange - minRange >= _prefs.MinMeasurementRangeSpan);
        }

        /// <summary>
        /// Gathers the vecFrom value at each index in vecIndices, which holds indices as doubles
        /// that are cast back to int. Example: vecFrom [10, 20, 30] with indices [2, 0] gives [30,
        /// 10].
        /// </summary>
        AsiVectorN IndexVector(AsiVectorN vecFrom, AsiVectorN vecIndices)
        {
            AsiVectorN vecIndexed = new AsiVectorN(vecIndices.Dimension);

            for (int i = 0; i < vecIndices.Dimension; ++i)
            {
                vecIndexed[i] = vecFrom[(int)vecIndices[i]];
            }

            return vecIndexed;
        }

        /// <summary>
        /// Rebuilds the session from a CalculateData file to exercise the calculate code. It
        /// replaces the mirror statistics and the measurement list, so btnCalculate_Click will not
        /// measure the mirror afterwards.
        /// </summary>
        private void btnLoadDataFile_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("This tool is meant for testing calculation code only.\nCalculated results should never be accepted.\nRefArmLength will always be NaN because the mirror is not measured, so the ref arm mixing frequency is not retrieved from the LR.\n\nDo you wish to proceed?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            if (openRangeCalLogFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // read numbers from measurement file
            try
            {
                using (StreamReader file = new StreamReader(openRangeCalLogFileDialog.FileName))
                {
                    // Starts from empty mirror statistics and an empty list, so the file alone
                    // defines the session.
                    _state.MirrorFrequencyMeasurements = new AsiStat();
                    _state.Measurements.Clear();

                    string line = null;
                    line = file.ReadLine();
                    while (line != null)
                    {
                        // Lines that do not start with a digit, such as the column-header lines,
                        // are skipped.
                        if (line.Length > 0 && Char.IsDigit(line[0]))
                        {
                            string[] data = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                            if (data.Length == 4)
                            {
                                // The 4-field line carries the reference frequency and the mirror
                                // mean; that mean becomes the only value in the mirror statistics.
                                _properties.RefArmFrequency = Double.Parse(data[0], CultureInfo.InvariantCulture);
                                _state.MirrorFrequencyMeasurements.AddValue(Double.Parse(data[1], CultureInfo.InvariantCulture));
                            }
                            else if (data.Length == 5)
                            {
                                // Fields are Valid, LO, interferometer, frequency and confidence;
                                // the Valid column is ignored and every row is recorded as valid.
                                int iLO = Int32.Parse(data[1]);
                                double dInterferometer = Double.Parse(data[2], CultureInfo.InvariantCulture);
                                double dMixFrequency = Double.Parse(data[3], CultureInfo.InvariantCulture);
                                double dConfidence = Double.Parse(data[4], CultureInfo.InvariantCulture);
                                RangeCalMeasurement result = null;
                                // Rows with an identical interferometer value are merged into one
                                // measurement, so the LO1 and LO2 rows of one point end up
                                // together.
                                foreach (RangeCalMeasurement measure in _state.Measurements)
                                {
                                    if (measure.GetInterferometer() == dInterferometer)
                                    {
                                        result = measure;
                                        break;
                                    }
                                }

                                if (result == null)
                                {
                                    result = new RangeCalMeasurement();
                                    _state.Measurements.Add(result);
                                }

                                // Range, range spread and timestamp are not in the file, so zeros
                                // and the current time are stored instead.
                                result.Record((LONum)(iLO - 1), dInterferometer, dMixFrequency, 0, dConfidence, 0, true, DateTime.Now);
                            }
                        }

                        line = file.ReadLine();
                    }
                }

                // Every loaded measurement counts as an overlap measurement so the Calculate check
                // can pass.
                _state.CurrentNumOverlapMeasurements = _state.Measurements.Count;
                this.btnCalculate.Enabled = this.CheckCalculateRequirements();
            }
            catch (Exception err)
            {
                // Any read or parse error shows the full exception text; measurements added before
                // the error stay in _state.
                MessageBox.Show(string.Format("Error parsing log file: {0}", err.ToString()));
            }
        }

        #endregion Private Methods

        #region Data Logging

        /// <summary>
        /// Names the Data log once per session and writes its CSV header; later calls find the name
        /// set and do nothing. WriteRecordInformation depends on this having run.
        /// </summary>
        private void WriteHeaderInformation()
        {
            if (this._state.LogFileName == null)
            {
                this._state.LogFileName = LRLogFiles.GetRangeCalLogFileName(Controller.Session.HostName, "RangeCal", "Data");

                // need to write headers out
                using (StreamWriter sw = new StreamWriter(this._state.LogFileName, true))
                {
                    // The columns match the order in which WriteRecordInformation writes its
                    // fields.
                    sw.WriteLine("LO,Frequency,Quality,Interferometer");
                }
            }
        }

        /// <summary>
        /// Appends one CSV row and closes the file each time, so every row is on disk before the
        /// next step. The R format with invariant culture writes doubles in a form that parses back
        /// to the same value; MeasureMirror uses LO -1 for mirror readings.
        /// </summary>
        private void WriteRecordInformation(int lo, double freq, double quality, double interferometer)
        {
            using (StreamWriter sw = new StreamWriter(this._state.LogFileName, true))
            {
                string szData = string.Format(CultureInfo.InvariantCulture, "{0},{1:R},{2:R},{3:R}", lo, freq, quality, interferometer);
                sw.WriteLine(szData);
            }
        }

        /// <summary>
        /// Writes the Information file once per session, overwriting any file of that name, from
        /// the properties as they stand at the first measurement. Any failure is swallowed so
        /// measuring goes on.
        /// </summary>
        private void WriteInformationFileInformation()
        {
            try
            {
                if (string.IsNullOrEmpty(this._state.InfoFileName))
                {
                    this._state.InfoFileName = LRLogFiles.GetRangeCalLogFileName(Controller.Session.HostName, "RangeCal", "Information");

                    // need to write headers out
                    using (StreamWriter sw = new StreamWriter(this._state.InfoFileName, false))
                    {
                        sw.WriteLine("RefArmLength: " + _properties.RefArmLength.ToString(CultureInfo.InvariantCulture));
                        sw.WriteLine("RefArmFrequency: " + _properties.RefArmFrequency.ToString(CultureInfo.InvariantCulture));
                        sw.WriteLine("CalibrationPressure: " + _properties.CalibrationPressure.ToString(CultureInfo.InvariantCulture));
                        sw.WriteLine("CalibrationHumidity: " + _properties.CalibrationHumidity.ToString(CultureInfo.InvariantCulture));
                        sw.WriteLine("CalibrationTemperature: " + _properties.CalibrationTemperature.ToString(CultureInfo.InvariantCulture));
                        sw.WriteLine("CalibrationHeadTemperature: " + _properties.CalibrationHeadTemperature.ToString(CultureInfo.InvariantCulture));
                        sw.WriteLine("MirrorOffset: " + _properties.MirrorOffset.ToString(CultureInfo.InvariantCulture));
                        double[] lengths = _properties.LOLengths;
                        // One LOn line per LO length, numbered from 1.
                        for (int i=0; i<lengths.Length; ++i)
                        {
                            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "LO{0}: {1}", i+1, lengths[i]));
                        }
                    }
                }
            }
            catch
            {
            }
        }

        #endregion  Data Logging

        #region Windows Form Designer generated code

        /// <summary>
        /// Besides placing controls, this wires every button's Click handler and sends both
        /// attenuator radios to one handler. It makes btnClose the CancelButton with a Cancel
        /// result, filters the open dialog to RangeCal*CalculateData.txt files, and hooks Shown,
        /// FormClosing and FormClosed.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RangeCalForm));
            this.btnInput = new System.Windows.Forms.Button();
            this.btnRegions = new System.Windows.Forms.Button();
            this.btnOptions = new System.Windows.Forms.Button();
            this.btnMeasure = new System.Windows.Forms.Button();
            this.btnCalculate = new System.Windows.Forms.Button();
            this.btnAutoMeasure = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioAttenuatorFalse = new System.Windows.Forms.RadioButton();
            this.radioAttentuatorTrue = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtIRC = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnSetPosition = new System.Windows.Forms.Button();
            this.lblLUOM1 = new System.Windows.Forms.Label();
            this.txtRange = new System.Windows.Forms.TextBox();
            this.lblAUOM2 = new System.Windows.Forms.Label();
            this.lblAUOM1 = new System.Windows.Forms.Label();
            this.txtEl = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtAz = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnLoadDataFile = new System.Windows.Forms.Button();
            this.openRangeCalLogFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnInput
            // 
            this.btnInput.Location = new System.Drawing.Point(255, 13);
            this.btnInput.Name = "btnInput";
            this.btnInput.Size = new System.Drawing.Size(95, 23);
            this.btnInput.TabIndex = 3;
            this.btnInput.Text = "Input...";
            this.btnInput.UseVisualStyleBackColor = true;
            this.btnInput.Click += new System.EventHandler(this.btnInput_Click);
            // 
            // btnRegions
            // 
            this.btnRegions.Location = new System.Drawing.Point(254, 42);
            this.btnRegions.Name = "btnRegions";
            this.btnRegions.Size = new System.Drawing.Size(95, 23);
            this.btnRegions.TabIndex = 4;
            this.btnRegions.Text = "Regions...";
            this.btnRegions.UseVisualStyleBackColor = true;
            this.btnRegions.Click += new System.EventHandler(this.btnRegions_Click);
            // 
            // btnOptions
            // 
            this.btnOptions.Location = new System.Drawing.Point(254, 71);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(95, 23);
            this.btnOptions.TabIndex = 5;
            this.btnOptions.Text = "Options...";
            this.btnOptions.UseVisualStyleBackColor = true;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnMeasure
            // 
            this.btnMeasure.Location = new System.Drawing.Point(254, 100);
            this.btnMeasure.Name = "btnMeasure";
            this.btnMeasure.Size = new System.Drawing.Size(95, 23);
            this.btnMeasure.TabIndex = 6;
            this.btnMeasure.Text = "Measure...";
            this.btnMeasure.UseVisualStyleBackColor = true;
            this.btnMeasure.Click += new System.EventHandler(this.btnMeasure_Click);
            // 
            // btnCalculate
            // 
            this.btnCalculate.Location = new System.Drawing.Point(254, 158);
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Size = new System.Drawing.Size(95, 23);
            this.btnCalculate.TabIndex = 8;
            this.btnCalculate.Text = "Calculate...";
            this.btnCalculate.UseVisualStyleBackColor = true;
            this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
            // 
            // btnAutoMeasure
            // 
            this.btnAutoMeasure.Location = new System.Drawing.Point(255, 129);
            this.btnAutoMeasure.Name = "btnAutoMeasure";
            this.btnAutoMeasure.Size = new System.Drawing.Size(95, 23);
            this.btnAutoMeasure.TabIndex = 7;
            this.btnAutoMeasure.Text = "AutoMeasure...";
            this.btnAutoMeasure.UseVisualStyleBackColor = true;
            this.btnAutoMeasure.Click += new System.EventHandler(this.btnAutoMeasure_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(254, 272);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(95, 23);
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioAttenuatorFalse);
            this.groupBox1.Controls.Add(this.radioAttentuatorTrue);
            this.groupBox1.Location = new System.Drawing.Point(12, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(234, 79);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Attenuator";
            // 
            // radioAttenuatorFalse
            // 
            this.radioAttenuatorFalse.AutoSize = true;
            this.radioAttenuatorFalse.Location = new System.Drawing.Point(16, 43);
            this.radioAttenuatorFalse.Name = "radioAttenuatorFalse";
            this.radioAttenuatorFalse.Size = new System.Drawing.Size(168, 17);
            this.radioAttenuatorFalse.TabIndex = 1;
            this.radioAttenuatorFalse.TabStop = true;
            this.radioAttenuatorFalse.Text = "I am NOT using an attentuator";
            this.radioAttenuatorFalse.UseVisualStyleBackColor = true;
            this.radioAttenuatorFalse.CheckedChanged += new System.EventHandler(this.radioAttenuator_CheckChanged);
            // 
            // radioAttentuatorTrue
            // 
            this.radioAttentuatorTrue.AutoSize = true;
            this.radioAttentuatorTrue.Location = new System.Drawing.Point(16, 20);
            this.radioAttentuatorTrue.Name = "radioAttentuatorTrue";
            this.radioAttentuatorTrue.Size = new System.Drawing.Size(142, 17);
            this.radioAttentuatorTrue.TabIndex = 0;
            this.radioAttentuatorTrue.TabStop = true;
            this.radioAttentuatorTrue.Text = "I am using an attentuator";
            this.radioAttentuatorTrue.UseVisualStyleBackColor = true;
            this.radioAttentuatorTrue.CheckedChanged += new System.EventHandler(this.radioAttenuator_CheckChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtIRC);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(12, 98);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(234, 52);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Auto Focus Constants";
            // 
            // txtIRC
            // 
            this.txtIRC.Location = new System.Drawing.Point(79, 22);
            this.txtIRC.Name = "txtIRC";
            this.txtIRC.ReadOnly = true;
            this.txtIRC.Size = new System.Drawing.Size(102, 20);
            this.txtIRC.TabIndex = 1;
            this.txtIRC.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "IR-C:";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.btnSetPosition);
            this.groupBox3.Controls.Add(this.lblLUOM1);
            this.groupBox3.Controls.Add(this.txtRange);
            this.groupBox3.Controls.Add(this.lblAUOM2);
            this.groupBox3.Controls.Add(this.lblAUOM1);
            this.groupBox3.Controls.Add(this.txtEl);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.txtAz);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Location = new System.Drawing.Point(12, 156);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(234, 139);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Beam Position";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(16, 26);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(42, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Range:";
            // 
            // btnSetPosition
            // 
            this.btnSetPosition.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnSetPosition.Location = new System.Drawing.Point(79, 103);
            this.btnSetPosition.Name = "btnSetPosition";
            this.btnSetPosition.Size = new System.Drawing.Size(100, 23);
            this.btnSetPosition.TabIndex = 9;
            this.btnSetPosition.Text = "Set Position...";
            this.btnSetPosition.UseVisualStyleBackColor = true;
            this.btnSetPosition.Click += new System.EventHandler(this.btnSetPosition_Click);
            // 
            // lblLUOM1
            // 
            this.lblLUOM1.AutoSize = true;
            this.lblLUOM1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblLUOM1.Location = new System.Drawing.Point(185, 26);
            this.lblLUOM1.Name = "lblLUOM1";
            this.lblLUOM1.Size = new System.Drawing.Size(38, 13);
            this.lblLUOM1.TabIndex = 2;
            this.lblLUOM1.Text = "UOLM";
            // 
            // txtRange
            // 
            this.txtRange.Location = new System.Drawing.Point(79, 23);
            this.txtRange.Name = "txtRange";
            this.txtRange.ReadOnly = true;
            this.txtRange.Size = new System.Drawing.Size(100, 20);
            this.txtRange.TabIndex = 1;
            this.txtRange.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblAUOM2
            // 
            this.lblAUOM2.AutoSize = true;
            this.lblAUOM2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblAUOM2.Location = new System.Drawing.Point(185, 80);
            this.lblAUOM2.Name = "lblAUOM2";
            this.lblAUOM2.Size = new System.Drawing.Size(39, 13);
            this.lblAUOM2.TabIndex = 8;
            this.lblAUOM2.Text = "UOAM";
            // 
            // lblAUOM1
            // 
            this.lblAUOM1.AutoSize = true;
            this.lblAUOM1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblAUOM1.Location = new System.Drawing.Point(185, 54);
            this.lblAUOM1.Name = "lblAUOM1";
            this.lblAUOM1.Size = new System.Drawing.Size(39, 13);
            this.lblAUOM1.TabIndex = 5;
            this.lblAUOM1.Text = "UOAM";
            // 
            // txtEl
            // 
            this.txtEl.Location = new System.Drawing.Point(79, 77);
            this.txtEl.Name = "txtEl";
            this.txtEl.ReadOnly = true;
            this.txtEl.Size = new System.Drawing.Size(100, 20);
            this.txtEl.TabIndex = 7;
            this.txtEl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(16, 77);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(54, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Elevation:";
            // 
            // txtAz
            // 
            this.txtAz.Location = new System.Drawing.Point(79, 51);
            this.txtAz.Name = "txtAz";
            this.txtAz.ReadOnly = true;
            this.txtAz.Size = new System.Drawing.Size(100, 20);
            this.txtAz.TabIndex = 4;
            this.txtAz.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(16, 51);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Azimuth:";
            // 
            // btnLoadDataFile
            // 
            this.btnLoadDataFile.Location = new System.Drawing.Point(255, 187);
            this.btnLoadDataFile.Name = "btnLoadDataFile";
            this.btnLoadDataFile.Size = new System.Drawing.Size(95, 23);
            this.btnLoadDataFile.TabIndex = 8;
            this.btnLoadDataFile.Text = "Load Data File...";
            this.btnLoadDataFile.UseVisualStyleBackColor = true;
            this.btnLoadDataFile.Click += new System.EventHandler(this.btnLoadDataFile_Click);
            // 
            // openRangeCalLogFileDialog
            // 
            this.openRangeCalLogFileDialog.Filter = "Range Cal Data Files|RangeCal*CalculateData.txt|All files|*.*";
            // 
            // RangeCalForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(356, 303);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnAutoMeasure);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnLoadDataFile);
            this.Controls.Add(this.btnCalculate);
            this.Controls.Add(this.btnMeasure);
            this.Controls.Add(this.btnOptions);
            this.Controls.Add(this.btnRegions);
            this.Controls.Add(this.btnInput);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(372, 337);
            this.Name = "RangeCalForm";
            this.Text = "Range Calibration";
            this.Shown += new System.EventHandler(this.RangeCalForm_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.RangeCalForm_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RangeCalForm_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
