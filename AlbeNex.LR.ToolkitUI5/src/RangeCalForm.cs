/*
 * Runs a range calibration for the connected scanner. Measurements are taken one at a time, either
 * by hand or driven by a rail controller over TCP. Each one is checked for spread, logged as a
 * CSV-style row and stored in _state. Calculate then measures the mirror, fits straight lines of
 * frequency against interferometer distance, and derives Hz per metre, reference arm length and LO
 * lengths into _properties. These are saved to the controller only if the user accepts them.
 * Scanner types at or above G3Tracker use a single-LO path; lower types use two LOs and overlap
 * records. _prefs, _properties and _state are handed to the child forms and shared with them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Globalization;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm5;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Controller5;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI6.Lab_Tools;

namespace AlbeNex.LR.ToolkitUI5.Lab_Tools
{
    /// <summary>
    /// This form performs the range calibration tool, which acts as a substitute
    /// for the sometimes ill-maintained Genie range cal tool.
    /// </summary>
    internal partial class RangeCalForm: CLRFormBase, IDisposable
    {
        #region Members

        /// <summary>
        /// User settings shared with the Input, Options, Environment and step forms, which may
        /// change them; written to the registry when Close is clicked.
        /// </summary>
        private RangeCalPrefs _prefs = new RangeCalPrefs();
        /// <summary>
        /// Connected only inside PreMeasure when interferometer automation is enabled; disconnected
        /// in FormClosed and disposed in Dispose.
        /// </summary>
        private InterferometerController _interferometerController = new InterferometerController();
        /// <summary>
        /// Filled from the controller on Load; the fiber length calculations overwrite HzPerMeter,
        /// RefArmLength and the LO lengths here, and SaveCompensationCfg persists them.
        /// </summary>
        private RangeCalProperties _properties = new RangeCalProperties();
        /// <summary>
        /// Holds the accumulated measurement records, the per-region counters, the cached mirror
        /// statistics and the log file name; the step forms receive it and set MeasureRegion on it.
        /// </summary>
        private RangeCalState _state = new RangeCalState();

        // units (to convert linear inputs to meters)
        private const double MilsToM = 2.54e-5;
        // railport for auto-measure
        private const int c_railPort = 2345;
        // sigproc debug flag for spectrum output
        private const uint c_sigProcDebugSpectrum = 128u;

        #endregion

        #region Constructor, Dispose

        /// <summary>
        /// The scanner type chosen here selects the two-LO or the single-LO path everywhere else in
        /// the form.
        /// </summary>
        public RangeCalForm(ScannerType scanner)
        {
            _properties.ScannerType = scanner; // before any UI initiization

            // Copied once here and refreshed after the Options dialog closes, because that dialog
            // may change the preference.
            _state.MaxMeasurements = _prefs.NumRangeCalMeasurements;

            InitializeComponent();

            // hide the load log file button.
            btnLoadDataFile.Visible = false;

            // no regions available on scanners other than MV200
            if (_properties.ScannerType >= ScannerType.G3Tracker)
                btnRegions.Visible = false;
        }

        /// <summary>
        /// The finalizer calls the same Dispose as user code; Dispose suppresses finalization, so
        /// the controller is not disposed a second time by the finalizer.
        /// </summary>
        ~RangeCalForm()
        {
            Dispose();
        }

        /// <summary>
        /// Disposes the interferometer controller and removes this object from the finalization
        /// queue.
        /// </summary>
        public void Dispose()
        {
            _interferometerController.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Looks up strings in this assembly's Properties.Resources table, resolved through the
        /// form's own runtime type.
        /// </summary>
        public override ResourceManager GetResources()
        {
            return new ResourceManager("AlbeNex.LR.ToolkitUI5.Properties.Resources", this.GetType().Assembly);
        }

        #endregion

        #region CLRFormBase Overrides

        /// <summary>
        /// Attaches the position handler once per connection; OnControllerDisconnect detaches it
        /// again, so reconnecting does not add a second subscription.
        /// </summary>
        protected override void OnControllerConnect()
        {
            base.OnControllerConnect();
            // controller will be set after instance constructor but before Load event
            // so we cannot register for this event in the constructor
            Controller.OnPosition += Controller_OnPosition;
        }

        /// <summary>
        /// Counterpart of OnControllerConnect; the handler is removed before the base class handles
        /// the disconnect.
        /// </summary>
        protected override void OnControllerDisconnect()
        {
            // ensure that no more events are received
            Controller.OnPosition  -= Controller_OnPosition;
            base.OnControllerDisconnect();
        }

        #endregion

        #region UI events

        /// <summary>
        /// Enables Calculate from the current state and loads the calibration properties from the
        /// controller. It then shows the IR-C focus constant to six decimals (e.g. 0.0123456789
        /// becomes "0.012346"), queries the beam position and switches on the sigproc spectrum
        /// debug bit. Any exception in these steps reports the error and closes the form.
        /// </summary>
        private void RangeCalForm_Load(object sender, EventArgs e)
        {
            // The busy cursor covers the controller round trips below; the finally block restores
            // it on every path.
            this.Cursor = Cursors.AppStarting;

            // do prechecks for required buttons
            btnCalculate.Enabled = CheckCalculateRequirements();
            
            try
            {
                // Everything the Regions button and the calculations read from _properties (LO
                // lengths, ref arm values, number of LOs) comes from this call.
                _properties.Load(Controller);
                // set textboxes
                txtIRC.Text = _properties.FocusConstantIR_C.ToString("F6");
                // query beam position
                AzElRange range = Controller.SynchronousCallWrapper.GetPosition();
                // Switched on here and off again in RangeCalForm_FormClosing, so the spectrum bit
                // is set only while this form is open.
                SetSigProcDebugMode(true);
            }
            catch (Exception ex)
            {
                // Reset before the message box so the user does not see a busy cursor while the
                // error dialog is up.
                this.Cursor = Cursors.Default;

                MError.Dismiss("Error sent to UI", ex);
                MessageBox.Show(Properties.Resources.ErrorInitializingDialog + "\n\n" + MError.GetFullMessage(ex), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);

                // Closing from inside Load ends the form before it is used, since its properties
                // could not be loaded.
                Close();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        public void ValidateMaxFocusStage()
        {
            // no-op
        }

        /// <summary>
        /// Reads the sigproc settings through the internal wrapper interface, then sets or clears
        /// only the spectrum bit in Debug and writes the whole settings object back. For example,
        /// with Debug = 3, enabling gives 131 and disabling returns it to 3; all other bits are
        /// left as they were.
        /// </summary>
        private void SetSigProcDebugMode(bool debug)
        {
            try
            {
                // The public wrapper type has no sigproc accessors; the cast to the internal
                // interface exposes GetSigProc and SetSigProc.
                var scw = Controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
                var sp = scw.GetSigProc() as TxnClrSigProc;
                if (debug)
                    sp.Debug |= c_sigProcDebugSpectrum;
                else
                    sp.Debug &= ~c_sigProcDebugSpectrum;
                // Changes to sp only reach the controller through this write-back.
                scw.SetSigProc(sp);
            }
            catch (Exception ex)
            {
                // The failure is passed on through MError.Cascade with the requested debug value
                // attached as context.
                MError.Cascade("SettingSigProcDebugState", ex,
                    "debug", debug);
            }
        }

        /// <summary>
        /// The input form edits _prefs directly; its dialog result is not checked.
        /// </summary>
        private void btnInput_Click(object sender, EventArgs e)
        {
            RangeCalInputForm frm = new RangeCalInputForm(_prefs);
            frm.ShowDialog();
        }

        private void btnRegions_Click(object sender, EventArgs e)
        {
            try
            {
                // Passes the reference arm length, LO lengths, reference arm frequency and LO
                // count loaded on Load. The constructor hides this button for G3Tracker and later
                // scanner types.
                UI.ShowRangeCalibrationRegionsFormModal(_properties.RefArmLength,
                    _properties.LOLengths, _properties.RefArmFrequency,
                    _properties.NumOfLOs, 96);
            }
            catch (Exception ex)
            {
                MError.Dismiss("Error sent to UI", ex);
                MessageBox.Show(Properties.Resources.ErrorShowingRegionInfo + "\n\n" + MError.GetFullMessage(ex), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The options form gets the shared UI and Controller before it is shown.
        /// </summary>
        private void btnOptions_Click(object sender, EventArgs e)
        {
            var frm = new RangeCalOptionsForm(_prefs);
            frm.UI = UI;
            frm.Controller = Controller;

            // Whatever the dialog result, the measurement limit below is re-read from _prefs
            // afterwards.
            frm.ShowDialog();

            // update local value in case this value changed
            _state.MaxMeasurements = _prefs.NumRangeCalMeasurements;
        }

        // validate measurements for standard deviation at the front of the linear regression
        // this method does not check for the quality of the entire measurement set
        private void ValidateMeasurements(IList<ITxnClrMeasure> measurements, double interferometer, RangeCalMeasurement result)
        {
            // Builds the statistics for one LO's list of samples and records one LO entry into
            // result. The validity flag comes from the spread checks, and the record is written
            // even when it fails them. Exceptions are cascaded with context.
            try
            {
                AsiStat rangeStat, frequencyStat, qualityStat;
                // When a spread check fails, the user has already seen the message; the entry is
                // still recorded with valid = false, which excludes it from the line fits.
                bool valid = GetMeasurementStats(measurements, out rangeStat, out frequencyStat, out qualityStat);
                // On scanner types below G3Tracker the mean frequency is negated when the mean
                // range is shorter than that LO's length. For example, with an LO length of 10 and
                // a mean range of 8, a mean frequency of 2000 is recorded as -2000.
                double frequency = frequencyStat.Mean;
                if (_properties.ScannerType < ScannerType.G3Tracker && rangeStat.Mean < _properties.GetLOLength((LONum)(measurements[0].LO - 1)))
                    frequency = -frequency;

                // Measurement LO numbers are one-based and LONum is offset by one: LO 1 maps to
                // ELO1. The first sample's LO is used for the whole list.
                LONum lo = (LONum)(measurements[0].LO - 1);
                // Stores the interferometer reading, the signed frequency, the mean range and mean
                // quality, the range standard deviation, the validity flag and the current time.
                result.Record(lo, interferometer, frequency, rangeStat.Mean,
                    qualityStat.Mean, rangeStat.StandardDeviation, valid, DateTime.Now);
            }
            catch (Exception exception)
            {
                MError.Cascade("ValidatingMeasurementsError", exception);
            }
        }

        /// <summary>
        /// Gets the statistics for the array of measurements. Returns false if the stats failed validation.
        /// </summary>
        private bool GetMeasurementStats(IList<ITxnClrMeasure> measurements, out AsiStat rangeStat, out AsiStat frequencyStat, out AsiStat qualityStat)
        {
            // The reference arm mixing frequency is averaged only to convert frequency spread into
            // a distance for the second check.
            var refArmMixFreqStat = new AsiStat();
            rangeStat = new AsiStat();
            frequencyStat = new AsiStat();
            qualityStat = new AsiStat();
            // Each item is cast to the concrete TxnClrMeasure to read Range1 and RefArmMixFreq.
            foreach (TxnClrMeasure m in measurements)
            {
                rangeStat.AddValue(m.Range1);
                frequencyStat.AddValue(m.Frequency);
                qualityStat.AddValue(m.Quality);
                refArmMixFreqStat.AddValue(m.RefArmMixFreq);
            }
            
            // The range spread is compared in internal linear units; only the message converts the
            // spread and the threshold to the user's display units.
            if (rangeStat.StandardDeviation > _prefs.RangeStdThreshold)
            {
                DisplayFormat dispFormat = Controller.Session.Prefs.DisplayFormat;
                string s = string.Format(Properties.Resources.RangeStdDevTooLarge,
                    dispFormat.FormatLinearToString(dispFormat.LinearUnitsToUserUnits(rangeStat.StandardDeviation)),
                    dispFormat.FormatLinearToString(dispFormat.LinearUnitsToUserUnits(_prefs.RangeStdThreshold)),
                    dispFormat.LinearUnitsSuffix);
                System.Windows.Forms.MessageBox.Show(s, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // check the frequency std. dev. is relatively small
            double hzPerMeter = refArmMixFreqStat.Mean / _properties.LOLengths[0];
            // Frequency spread is turned into a distance through Hz per metre, estimated as mean
            // reference mix frequency over the first LO length. For example, 1e6 over 10 gives 1e5
            // Hz/m, so a spread of 5 Hz becomes 5e-5 and is compared with the same range
            // threshold.
            if (frequencyStat.StandardDeviation / hzPerMeter > _prefs.RangeStdThreshold)
            {
                DisplayFormat dispFormat = Controller.Session.Prefs.DisplayFormat;
                string s = string.Format(Properties.Resources.FrequencyStdDevTooLarge,
                    dispFormat.FormatLinearToString(dispFormat.LinearUnitsToUserUnits(frequencyStat.StandardDeviation / hzPerMeter)),
                    dispFormat.FormatLinearToString(dispFormat.LinearUnitsToUserUnits(_prefs.RangeStdThreshold)),
                    dispFormat.LinearUnitsSuffix);
                System.Windows.Forms.MessageBox.Show(s, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Reached only when both the range check and the frequency check pass.
            return true;
        }
        
        /// <summary>
        /// Manual measurement; false means not automatic, so the step form expects user
        /// interaction.
        /// </summary>
        private void btnMeasure_Click(object sender, EventArgs eBtn)
        {
            if (_properties.ScannerType >= ScannerType.G3Tracker)
                MeasureG3(false);
            else
                MeasureMV200(false);
        }

        /// <summary>
        /// Returns false only when the environment dialog is cancelled. With automation on and no
        /// connection yet, it asks for the environment, connects to the automation host and sends
        /// temperature, pressure, humidity and deadpath. Later calls skip this while the connection
        /// stays up. It then makes sure the log file exists.
        /// </summary>
        private bool PreMeasure()
        {
            if (_prefs.UseInterferometerAutomation && !_interferometerController.Connected)
            {
                var frm = new EnvironmentForm(_prefs);
                frm.Controller = Controller;
                frm.UI = UI;

                if (frm.ShowDialog() == DialogResult.Cancel)
                    return false;

                _interferometerController.Connect(_prefs.InterferometerAutomationHost);
                _interferometerController.SetEnvironment(
                    frm.Temperature, frm.Pressure, frm.Humidity, frm.Deadpath);
            }

            // Must run before any WriteRecordInformation call, because it is what sets
            // _state.LogFileName.
            WriteHeaderInformation();

            return true;
        }

        /// <summary>
        /// Two-LO measurement step. It returns true only when a step is accepted and stored;
        /// automatic selects the unattended mode of the step form and lets btnAutoMeasure_Click
        /// stop its loop on false.
        /// </summary>
        private bool MeasureMV200(bool automatic)
        {
            try
            {
                if (!PreMeasure())
                    return false;

                // The step number shown is the larger of the two counters plus one. For example,
                // with 3 LO1 and 2 overlap measurements the form is told this is measurement 4.
                var frm = new RangeCalStepForm(_prefs, 
                    _interferometerController, _properties, Math.Max(_state.CurrentNumLO1Measurements,
                    _state.CurrentNumOverlapMeasurements) + 1, _state, automatic);
                frm.UI = UI;
                frm.Controller = Controller;

                var result = frm.ShowDialog();
                // An Abort result disables both measure buttons; any other result re-enables them,
                // which also undoes the disabling done by auto-measure.
                btnMeasure.Enabled = btnAutoMeasure.Enabled = result != DialogResult.Abort;

                if (result != DialogResult.OK)
                {
                    return false;
                }

                // The step form writes the region it measured into _state; only LO1-only and
                // overlap regions are accepted on this path.
                if (_state.MeasureRegion != RangeCalRegion.LO1Only 
                    && _state.MeasureRegion != RangeCalRegion.Overlap)
                {
                    MessageBox.Show(Properties.Resources.BadLORegion, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Both LO lists share one interferometer reading, taken once for the whole step.
                IList<ITxnClrMeasure> measurements1 = frm.PrimaryLOMeasurements;
                IList<ITxnClrMeasure> measurements2 = frm.OtherLOMeasurements;
                double range2 = frm.MeasurementInterferometerRange;

                // Every raw sample from both lists is logged before validation, so rejected steps
                // still appear in the log file.
                foreach (TxnClrMeasure m in measurements1)
                    WriteRecordInformation(m.LO, m.Frequency, m.Quality, range2);
                foreach (TxnClrMeasure m in measurements2)
                    WriteRecordInformation(m.LO, m.Frequency, m.Quality, range2);

                // validate measurements for large standard deviations
                RangeCalMeasurement result2 = new RangeCalMeasurement();
                // The LO1 counter below advances whatever the validity result.
                ValidateMeasurements(measurements1, range2, result2);
                _state.CurrentNumLO1Measurements++;
                // result2 is added to _state.Measurements only inside this branch, so a step with
                // data on a single LO is counted but not stored for calculation.
                if (measurements2.Count > 0 && measurements1[0].LO != measurements2[0].LO)
                {
                    ValidateMeasurements(measurements2, range2, result2);
                    // if both lists have the same LO, you get and invalid midpoint measurement
                    _state.CurrentNumOverlapMeasurements++;
                    _state.Measurements.Add(result2);
                }

                // Re-checked after every accepted step because both the counters and the stored
                // interferometer span may have changed.
                btnCalculate.Enabled = CheckCalculateRequirements();

                return true;
            }
            catch (Exception ex)
            {
                // The error is dismissed from the error chain and reported only through the
                // message box; false tells the auto-measure loop to stop.
                MError.Dismiss("error shown to user in UI", ex);
                MessageBox.Show(Properties.Resources.ErrorMeasuring + "\n\n" + MError.GetFullMessage(ex), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        
        /// <summary>
        /// Single-LO measurement step for G3Tracker and later types; same contract as MeasureMV200.
        /// </summary>
        private bool MeasureG3(bool automatic)
        {
            try
            {
                if (!PreMeasure())
                    return false;

                // G3 scanners have only the LO1 counter to number steps, so the step number is
                // that count plus one.
                var frm = new RangeCalSingleLOStepForm(_prefs, _interferometerController,
                    _properties, _state.CurrentNumLO1Measurements+1, _state, automatic);
                frm.UI = UI;
                frm.Controller = Controller;

                var result = frm.ShowDialog();
                btnMeasure.Enabled = btnAutoMeasure.Enabled = result != DialogResult.Abort;
                
                if (result != DialogResult.OK)
                    return false;

                // G3 scanners measure only on LO1, so any other region reported by the step form
                // is refused.
                if (_state.MeasureRegion != RangeCalRegion.LO1Only)
                {
                    MessageBox.Show(Properties.Resources.BadLORegion, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                IList<ITxnClrMeasure> measurements = frm.PrimaryLOMeasurements;
                double range = frm.MeasurementInterferometerRange;

                foreach (TxnClrMeasure m in measurements)
                    WriteRecordInformation(m.LO, m.Frequency, m.Quality, range);

                // validate measurements for large standard deviations
                RangeCalMeasurement result2 = new RangeCalMeasurement();
                ValidateMeasurements(measurements, range, result2);
                // Both counters advance, so the overlap minimum in CheckCalculateRequirements also
                // gates G3 runs; every accepted G3 step is stored.
                _state.CurrentNumLO1Measurements++;
                _state.CurrentNumOverlapMeasurements++;
                _state.Measurements.Add(result2);

                btnCalculate.Enabled = CheckCalculateRequirements();

                return true;
            }
            catch (Exception ex)
            {
                MError.Dismiss("error shown to user in UI", ex);
                MessageBox.Show(Properties.Resources.ErrorMeasuring + "\n\n" + MError.GetFullMessage(ex), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        
        /// <summary>
        /// Talks to the rail controller on the automation host. Each reply is read as an ASCII
        /// integer; when it equals the next expected number, one automatic measurement is taken and
        /// that number is echoed back. For example, the rail sends "1", a measurement runs, "1" is
        /// sent back, and "2" is awaited next. Replies that do not parse or do not match are
        /// ignored. The loop ends once a reply parses to 100, and a 2-second receive timeout raises
        /// an error that is reported.
        /// </summary>
        private void btnAutoMeasure_Click(object sender, EventArgs eBtn)
        {
            Socket railSocket = null;
            try
            {
                railSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                railSocket.SendTimeout = 2000;
                railSocket.ReceiveTimeout = 2000;
                railSocket.Connect(_prefs.InterferometerAutomationHost, c_railPort);
                // Manual measuring is blocked while the rail drives the run; each measurement step
                // resets this when its dialog closes.
                btnMeasure.Enabled = false;

                int expectedNumber = 1;
                int receivedNumber = 0;

                while (receivedNumber != 100)
                {
                    byte[] buffer = new byte[32];
                    int numBytesReceived = railSocket.Receive(buffer);

                    // A zero-byte receive means the peer closed the connection, which is turned
                    // into an error here.
                    if (numBytesReceived == 0)
                    {
                        MError.Throw("ZeroLengthResponseFromRailController");
                    }

                    Encoding encoding = Encoding.ASCII;
                    string responseString = encoding.GetString(buffer, 0, numBytesReceived);
                    // A failed parse leaves receivedNumber at 0, so the loop keeps waiting.
                    if (int.TryParse(responseString, out receivedNumber) && receivedNumber == expectedNumber)
                    {
                        // perform an automatic measurement
                        bool measurementGood;
                        if (_properties.ScannerType >= ScannerType.G3Tracker)
                            measurementGood = MeasureG3(true);
                        else
                            measurementGood = MeasureMV200(true);

                        // The failure has already been shown by the measure method; returning
                        // still runs the finally block that shuts the socket down.
                        if (!measurementGood)
                            return; // error is shown in measureStep

                        Thread.Sleep(500);

                        // Send rail request
                        responseString = expectedNumber.ToString();
                        // The reply reuses the receive buffer; only numSent bytes are sent.
                        int numSent = encoding.GetBytes(responseString, 0, responseString.Length, buffer, 0);
                        railSocket.Send(buffer, 0, numSent, SocketFlags.None);

                        expectedNumber++;

                        Thread.Sleep(500);
                    }
                }

            }
            catch (Exception ex)
            {
                MError.Dismiss("Error sent to UI", ex);
                MessageBox.Show(Properties.Resources.AutoMeasureFailed + "\n\n" + MError.GetFullMessage(ex), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Shutdown and Disconnect run only on a socket that is still connected, so a
                // connect failure skips them.
                if (railSocket != null && railSocket.Connected)
                {
                    railSocket.Shutdown(SocketShutdown.Both);
                    railSocket.Disconnect(false);
                }
                railSocket = null;
            }
        }
        
        /// <summary>
        /// Calculate is a one-way step: the measure and calculate buttons stay disabled and Close
        /// turns into Finish, whatever happens below. The mirror is measured once and cached in
        /// _state. The fit runs with at most one outlier rejected and the error threshold converted
        /// from mils to metres; for example, 2 mils becomes 5.08e-5. The results are shown, and
        /// answering Yes saves them with the current environment and date.
        /// </summary>
        private void btnCalculate_Click(object sender, EventArgs e)
        {
            btnCalculate.Enabled = false;
            btnMeasure.Enabled = false;
            btnAutoMeasure.Enabled = false;
            btnClose.Text = Properties.Resources.Finish;

            if (_prefs.UsingAttenuator)
                System.Windows.Forms.MessageBox.Show(Properties.Resources.RemoveAttenuator, Properties.Resources.Reminder, MessageBoxButtons.OK, MessageBoxIcon.Information);

            try
            {
                // The mirror measurement below is skipped when _state already holds mirror
                // statistics, for example after a data file was loaded.
                this.Cursor = Cursors.AppStarting;

                // show ref measurement dialogue
                if (_state.MirrorFrequencyMeasurements == null)
                    _state.MirrorFrequencyMeasurements = MeasureMirror(true, out _state.RefArmMixFreq);

                // The value 1 is nMaxReject, so each run can mark at most one record invalid.
                if (_properties.ScannerType >= ScannerType.G3Tracker)
                    this.CalculateFiberLengthG3(1, _prefs.ErrorThreshold*MilsToM);
                else
                    this.CalculateFiberLengthMV200(1, _prefs.ErrorThreshold*MilsToM);

                DisplayFormat format = Controller.Session.Prefs.DisplayFormat;
                string s = string.Empty;
                // Scanner types not listed in these cases leave s empty, so the confirmation shows
                // no result text.
                switch (_properties.ScannerType)
                {
                    case ScannerType.V5:
                    case ScannerType.V5i:
                        s = string.Format(Properties.Resources.RangeCalResults2LO,
                                format.FormatLinearToString(format.LinearUnitsToUserUnits(_properties.GetLOLength(LONum.ELO1))),
                                format.FormatLinearToString(format.LinearUnitsToUserUnits(_properties.GetLOLength(LONum.ELO2))),
                                format.FormatLinearToString(format.LinearUnitsToUserUnits(_properties.RefArmLength)),
                                format.LinearUnitsSuffix);
                        break;
                    case	ScannerType.G3Tracker:
                    case	ScannerType.G3X:
                    case    ScannerType.G3iTracker:
                    case    ScannerType.G3iX:
                        s = string.Format(Properties.Resources.RangeCalResults1LO,
                                format.FormatLinearToString(format.LinearUnitsToUserUnits(_properties.GetLOLength(LONum.ELO1))),
                                format.FormatLinearToString(format.LinearUnitsToUserUnits(_properties.RefArmLength)),
                                format.LinearUnitsSuffix);
                        break;
                }
                // Answering No leaves the computed values in _properties but writes nothing to the
                // controller.
                if (DialogResult.No == MessageBox.Show(s, 
                    Properties.Resources.RangeCalComplete, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question))
                {
                    return;
                }

                ISynchronousCallWrapper scw = Controller.SynchronousCallWrapper;
                ITxnClrEnvironment environment = scw.GetEnvironment();

                // The mirror offset is reset to zero and the current controller environment is
                // stored with the calibration date before the compensation config is saved.
                _properties.MirrorOffset = 0;
                _properties.SetCompensationEnvironment(environment);
                _properties.SetRangeCalDate(DateTime.Now);
                _properties.SaveCompensationCfg(Controller);
            }
            catch (Exception ex)
            {
                MError.Dismiss("Exception shown to user", ex);
                MessageBox.Show(Properties.Resources.CalculationsFailed + "\n\n" + MError.GetFullMessage(ex), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Saves preferences and ends the dialog with OK. Escape also lands here, because the
        /// designer makes this button the form's CancelButton.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs eBtn)
        {
            _prefs.SaveToReg();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Position events may arrive off the UI thread. BeginInvoke re-queues the same handler on
        /// the UI thread without blocking the caller, and the second call then updates the text
        /// boxes.
        /// </summary>
        private void Controller_OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // marshal into UI thread as needed
            if (InvokeRequired)
            {
                EventHandler<ClrEventArgsTxn<ITxnClrPosition>> me = Controller_OnPosition;
                BeginInvoke(me, sender, e);
                return;
            }

            UpdatePositionUI(new AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range));
        }

        /// <summary>
        /// Azimuth and elevation are converted to user angle units and range to user linear units
        /// before formatting, using the session's display preferences.
        /// </summary>
        private void UpdatePositionUI(AzElRange aer)
        {
            DisplayFormat displayFormat = _session.Prefs.DisplayFormat;

            this.txtAz.Text = displayFormat.FormatAngleToString(
                displayFormat.AngularUnitsToUserUnits(aer.Az));
            this.txtEl.Text = displayFormat.FormatAngleToString(
                displayFormat.AngularUnitsToUserUnits(aer.El));
            this.txtRange.Text = displayFormat.FormatLinearToString(
                displayFormat.LinearUnitsToUserUnits(aer.Range));
        }

        /// <summary>
        /// The text boxes are not refreshed here; they follow the controller's position events.
        /// </summary>
        private void btnSetPosition_Click(object sender, EventArgs e)
        {
            UI.ShowBeamPositionFormModal();
        }

        /// <summary>
        /// Both radio buttons share this handler, so it runs for the one being unchecked and for
        /// the one being checked; both runs store the same value.
        /// </summary>
        private void radioAttenuator_CheckChanged(object sender, EventArgs e)
        {
            _prefs.UsingAttenuator = radioAttentuatorTrue.Checked;
        }

        /// <summary>
        /// Runs after FormClosing has tried to clear the sigproc debug bit.
        /// </summary>
        private void RangeCalForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            _interferometerController.Disconnect();
        }

        /// <summary>
        /// Clears the spectrum debug bit set in Load.
        /// </summary>
        private void RangeCalForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                SetSigProcDebugMode(false);
            }
            catch (Exception ex)
            {
                MError.Dismiss("error presented to user", ex);
                // unlike the SetSigProcDebugMode() called from RangeCalForm_Load()
                // this is an error we must present to the user (no other recovery
                // is possible and we cannot cascade because we're in an event
                // handler). Let's inform the user the sigproc debug state cannot
                // be restored...
                MessageBox.Show(Properties.Resources.UnableToRestoreSigProcState, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region Calulations
        /// <summary>
        /// Saves the beam position and measures the mirror ten times. Each frequency goes into the
        /// returned statistics, and each sample is logged as a row with LO -1 and interferometer 0.
        /// The position is restored afterwards. Cancelling the progress form throws a user-cancel
        /// exception, which is cascaded like any other failure.
        /// </summary>
        private AsiStat MeasureMirror(bool showProgressUI, out double refArmMixFreq)
        {
            IProgressForm progress = null;
            refArmMixFreq = double.NaN;
            AsiStat frequencyStat = new AsiStat();
            try
            {
                // save position
                ISynchronousCallWrapper scw = Controller.SynchronousCallWrapper;
                AzElRange savedPosition = scw.GetPosition();

                // measure mirror repeatedly to find a good average
                if (showProgressUI)
                {
                    progress = UI.NewProgressForm();
                    progress.Show(this, Properties.Resources.MeasuringMirror, 
                        Properties.Resources.PleaseWaitWhileMirrorIsMeasured, true);
                }
                else
                {
                    Cursor = Cursors.WaitCursor;
                }

                // Progress is reported as i*10, so it runs 0 to 90 and the form is hidden before
                // reaching 100.
                for (int i = 0; i < 10; i++)
                {
                    string message;
                    if (progress != null)
                    {
                        message = string.Format(Properties.Resources.MeasuringMirrorIteration, i+1, 10);
                        progress.UpdateProgress(message, i*10);
                        if (progress.Cancelled)
                            throw new MUserCancelledException();
                    }

                    ITxnClrMeasure m = scw.MeasureMirror();
                    frequencyStat.AddValue(m.Frequency);
                    // Overwritten on each pass, so the caller gets the last sample's reference mix
                    // frequency, not an average.
                    refArmMixFreq = m.RefArmMixFreq;
                    WriteRecordInformation(-1, m.Frequency, m.Quality, 0);
                }

                scw.SetPosition(savedPosition);
            }
            catch (Exception ex)
            {
                MError.Cascade("ErrorMeasuringMirror", ex);
            }
            finally
            {
                if (progress != null)
                    progress.Hide();

                // Restores the cursor in both modes, including the progress-form mode where it was
                // never changed.
                Cursor = Cursors.Default;
            }

            return frequencyStat;
        }

        /// <summary>
        /// Overwrites a tab-separated file. It holds a four-column header row with the reference
        /// and mean mirror frequencies, the rejection limit and the threshold. Then each stored
        /// record gives one row per LO it covers, with its validity flag and LO number 1 or 2.
        /// btnLoadDataFile_Click reads this same layout back.
        /// </summary>
        private void WriteDataLog(int nMaxReject, double dRejectThreshold)
        {
            string fileName = LRLogFiles.GetRangeCalLogFileName(Controller.Session.HostName, "RangeCal", "CalculateData.txt");
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                writer.WriteLine("ReferenceFreq(Mhz)\tMirrorFreq(Mhz)\tMaxReject\tRejectThreshold(m)");
                writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:F9}\t{1:F9}\t{2}\t{3:F9}", 
                    _state.RefArmMixFreq, _state.MirrorFrequencyMeasurements.Mean, nMaxReject, dRejectThreshold));
                writer.WriteLine();
                writer.WriteLine("Valid\tLO\tInterferometer(m)\tFrequency(Mhz)\tQuality(dB)");

                // write LO measurements
                foreach (RangeCalMeasurement m in _state.Measurements)
                {
                    if (m.IsOnLO1)
                        writer.WriteLine("{0}\t{1}\t{2:F9}\t{3:F9}\t{4:F9}", (m.Valid ? 1 : 0), 1, m.GetInterferometer(LONum.ELO1), m.GetFrequency(LONum.ELO1), m.GetConfidence(LONum.ELO1));
                    if (m.IsOnLO2)
                        writer.WriteLine("{0}\t{1}\t{2:F9}\t{3:F9}\t{4:F9}", (m.Valid ? 1 : 0), 2, m.GetInterferometer(LONum.ELO2), m.GetFrequency(LONum.ELO2), m.GetConfidence(LONum.ELO2));
                }
            }
        }

        /// <summary>
        /// Collects every valid record's LO1 and LO2 points and fits a straight line of frequency
        /// against interferometer distance for each LO. From these it derives Hz per metre, the
        /// reference arm length and both LO lengths. It then drops the single worst outlier if it
        /// exceeds the threshold and repeats; each pass rebuilds the arrays from the records still
        /// marked valid.
        /// </summary>
        private void CalculateFiberLengthMV200(int nMaxReject, double dRejectThreshold)
        {
            // copy loaded of measured values in to arrays
            int nTotalPoints = _state.Measurements.Count;
            if (nTotalPoints <= 0)
            {
                MError.Throw("InsufficientData");
            }

            WriteDataLog(nMaxReject, dRejectThreshold);

            // Sized for two points per record, since a dual record contributes one LO1 and one LO2
            // point.
            AsiVectorN ifr = new AsiVectorN(2 * nTotalPoints);
            AsiVectorN freq = new AsiVectorN(2 * nTotalPoints);
            AsiVectorN qual = new AsiVectorN(2 * nTotalPoints);
            AsiVectorN lo1Idx = new AsiVectorN(nTotalPoints);
            AsiVectorN lo1ReIdx = new AsiVectorN(nTotalPoints);
            AsiVectorN lo2Idx = new AsiVectorN(nTotalPoints);
            AsiVectorN lo2ReIdx = new AsiVectorN(nTotalPoints);
            AsiVectorN duIdx = new AsiVectorN(nTotalPoints);

            bool bDone = false;
            int nRejected = 0;

            do
            {
                // Throws once more rejections than allowed have been made.
                if (nRejected > nMaxReject)
                {
                    MError.Throw("CannotFitLineWithOnePoint");    
                }

                int iLO1 = 0;
                int iLO2 = 0;
                int iDU = 0;
                int iPt = 0;
                int iReject = 0;

                // iReject counts every record, valid or not, so lo1ReIdx and lo2ReIdx map each fit
                // point back to its position in _state.Measurements.
                foreach (RangeCalMeasurement m in _state.Measurements)
                {
                    if (m.Valid)
                    {
                        if (m.IsOnLO1)
                        {
                            ifr[iPt] = m.GetInterferometer(LONum.ELO1);
                            freq[iPt] = m.GetFrequency(LONum.ELO1);
                            qual[iPt] = m.GetConfidence(LONum.ELO1);
                            lo1Idx[iLO1] = iPt; lo1ReIdx[iLO1] = iReject; iPt++; iLO1++;
                        }
                        if (m.IsOnLO2)
                        {
                            ifr[iPt] = m.GetInterferometer(LONum.ELO2);
                            freq[iPt] = m.GetFrequency(LONum.ELO2);
                            qual[iPt] = m.GetConfidence(LONum.ELO2);
                            lo2Idx[iLO2] = iPt; lo2ReIdx[iLO2] = iReject; iPt++; iLO2++;
                        }
                        if (m.IsDual)
                        {
                            // A dual record has just written its LO1 point and then its LO2 point,
                            // so iPt-2 and iPt-1 are taken as that record's pair.
                            duIdx[iDU] = iPt - 2; iDU++;
                        }
                    }
                    iReject++;
                }

                // Each line fit needs points on its LO, and the LO2 length needs at least one dual
                // pair.
                if (iLO1 == 0 || iLO2 == 0 || iDU == 0)
                {
                    MError.Throw("InsufficientData");
                }

                // redimension arrays
                ifr.ReDimension(iPt, false);
                // Shrinking to the filled counts keeps the unused tail slots out of the fits and
                // residuals.
                freq.ReDimension(iPt, false);
                qual.ReDimension(iPt, false);
                lo1Idx.ReDimension(iLO1, false);
                lo2Idx.ReDimension(iLO2, false);
                duIdx.ReDimension(iDU, false);

                AsiVectorN xfr1_fit = new AsiVectorN();
                AsiVectorN xfr2_fit = new AsiVectorN();
                // Degree-1 fits; the code treats element 1 of each fit as the slope.
                xfr1_fit.Polyfit(IndexVector(ifr, lo1Idx), IndexVector(freq, lo1Idx), 1);
                xfr2_fit.Polyfit(IndexVector(ifr, lo2Idx), IndexVector(freq, lo2Idx), 1);

                // Hz per metre is the point-weighted mean of the absolute slopes. For example, 3
                // LO1 points at slope 1000 and 2 LO2 points at slope -1010 give (3000 + 2020) / 5
                // = 1004.
                _properties.HzPerMeter = (iLO1 * Math.Abs(xfr1_fit[1]) + iLO2 * Math.Abs(xfr2_fit[1])) / (iLO1 + iLO2);
                // With Hz per metre 1000, a reference mix frequency of 20000 gives a reference arm
                // length of 20, and a mean mirror frequency of 15000 gives an LO1 length of 15.
                _properties.RefArmLength = _state.RefArmMixFreq / _properties.HzPerMeter;
                _properties.SetLOLength(LONum.ELO1, _state.MirrorFrequencyMeasurements.Mean / _properties.HzPerMeter);

                AsiStat st = new AsiStat();
                {
                    for (int i = 0; i < duIdx.Dimension; i++)
                    {
                        int k1 = (int)duIdx[i];
                        int k2 = (int)duIdx[i] + 1;
                        // Differences between the LO1 and LO2 frequencies taken at the same
                        // interferometer position.
                        st.AddValue(freq[k1] - freq[k2]);
                    }
                    // LO2 is LO1 plus the mean pair difference in distance. For example, an LO1
                    // length of 15 and a mean difference of 5000 at 1000 Hz/m give 20.
                    _properties.SetLOLength(LONum.ELO2, _properties.GetLOLength(LONum.ELO1) + st.Mean / _properties.HzPerMeter);
                }

                bDone = true;
                // Rejection runs only while fewer than nMaxReject records have been dropped.
                // Residuals are in distance, so a 2 Hz miss at 1000 Hz/m is 0.002, well above a
                // 5.08e-5 threshold.
                if (nRejected < nMaxReject)
                {
                    AsiVectorN ds1 = (xfr1_fit.Polyval(IndexVector(ifr, lo1Idx)) - IndexVector(freq, lo1Idx)) / _properties.HzPerMeter;
                    int maxIdx1 = 0;
                    double maxDs1 = Math.Abs(ds1[0]);
                    for (int i = 0; i < ds1.Dimension; i++)
                    {
                        double ad = Math.Abs(ds1[i]);
                        if (ad > maxDs1)
                        {
                            maxDs1 = ad;
                            maxIdx1 = i;
                        }
                    }

                    AsiVectorN ds2 = (xfr2_fit.Polyval(IndexVector(ifr, lo2Idx)) - IndexVector(freq, lo2Idx)) / _properties.HzPerMeter;
                    int maxIdx2 = 0;
                    double maxDs2 = Math.Abs(ds2[0]);
                    for (int i = 0; i < ds2.Dimension; i++)
                    {
                        double ad = Math.Abs(ds2[i]);
                        if (ad > maxDs2)
                        {
                            maxDs2 = ad;
                            maxIdx2 = i;
                        }
                    }

                    int nReject = -1;
                    // The comparisons are strict, so equal largest residuals on both LOs reject
                    // nothing and the loop ends.
                    if (maxDs1 > maxDs2 && maxDs1 > dRejectThreshold)
                    {
                        nReject = (int)lo1ReIdx[maxIdx1];
                    }
                    else if (maxDs2 > maxDs1 && maxDs2 > dRejectThreshold)
                    {
                        nReject = (int)lo2ReIdx[maxIdx2];
                    }

                    if (nReject != -1)
                    {
                        // The flag is set on the shared record, so the next pass drops both of its
                        // LO points. The change stays in _state for later calculations and logs.
                        _state.Measurements[nReject].Valid = false;

                        nRejected++;
                        bDone = false;
                    }
                }

            } while (!bDone);
        }

        /// <summary>
        /// Single-LO version of the fit: one line through the valid LO1 points gives Hz per metre,
        /// the reference arm length and the LO1 length. It then rejects at most nMaxReject worst
        /// residuals above the threshold and refits.
        /// </summary>
        private void CalculateFiberLengthG3(int nMaxReject, double dRejectThreshold)
        {
            // copy loaded of measured values in to arrays
            int nTotalPoints = _state.Measurements.Count;
            if (nTotalPoints <= 0)
            {
                MError.Throw("InsufficientData");
            }

            WriteDataLog(nMaxReject, dRejectThreshold);

            AsiVectorN ifr = new AsiVectorN(2 * nTotalPoints);
            AsiVectorN freq = new AsiVectorN(2 * nTotalPoints);
            AsiVectorN qual = new AsiVectorN(2 * nTotalPoints);
            AsiVectorN lo1Idx = new AsiVectorN(nTotalPoints);
            AsiVectorN lo1ReIdx = new AsiVectorN(nTotalPoints);

            bool bDone = false;
            int nRejected = 0;

            do
            {
                if (nRejected > nMaxReject)
                {
                    MError.Throw("CannotFitLineWithOnePoint");
                }

                int iLO1 = 0;
                int iPt = 0;
                int iReject = 0;

                foreach (RangeCalMeasurement m in _state.Measurements)
                {
                    if (m.Valid)
                    {
                        ifr[iPt] = m.GetInterferometer(LONum.ELO1);
                        freq[iPt] = m.GetFrequency(LONum.ELO1);
                        qual[iPt] = m.GetConfidence(LONum.ELO1);
                        lo1Idx[iLO1] = iPt; lo1ReIdx[iLO1] = iReject; iPt++; iLO1++;
                    }

                    iReject++;
                }

                if (iLO1 == 0)
                {
                    MError.Throw("InsufficientData");
                }

                // redimension arrays
                ifr.ReDimension(iPt, false);
                freq.ReDimension(iPt, false);
                qual.ReDimension(iPt, false);
                lo1Idx.ReDimension(iLO1, false);

                AsiVectorN xfr1_fit = new AsiVectorN();
                xfr1_fit.Polyfit(IndexVector(ifr, lo1Idx), IndexVector(freq, lo1Idx), 1);

                // Multiplying and dividing by iLO1 cancel, so this is the absolute slope of the
                // single fit.
                _properties.HzPerMeter = iLO1 * Math.Abs(xfr1_fit[1]) / iLO1;
                _properties.RefArmLength = _state.RefArmMixFreq / _properties.HzPerMeter;
                _properties.SetLOLength(LONum.ELO1, _state.MirrorFrequencyMeasurements.Mean / _properties.HzPerMeter);

                bDone = true;
                if (nRejected < nMaxReject)
                {
                    AsiVectorN ds1 = (xfr1_fit.Polyval(IndexVector(ifr, lo1Idx)) - IndexVector(freq, lo1Idx)) / _properties.HzPerMeter;
                    int maxIdx1 = 0;
                    double maxDs1 = Math.Abs(ds1[0]);
                    for (int i = 0; i < ds1.Dimension; i++)
                    {
                        double ad = Math.Abs(ds1[i]);
                        if (ad > maxDs1)
                        {
                            maxDs1 = ad;
                            maxIdx1 = i;
                        }
                    }

                    int nReject = -1;
                    if (maxDs1 > dRejectThreshold)
                    {
                        nReject = (int)lo1ReIdx[maxIdx1];
                    }

                    if (nReject != -1)
                    {
                        _state.Measurements[nReject].Valid = false;

                        nRejected++;
                        bDone = false;
                    }
                }

            } while (!bDone);
        }

        /// <summary>
        /// Requires the overlap counter to reach its minimum and a non-zero minimum span. It also
        /// requires the stored interferometer readings to cover at least that span. For example,
        /// readings of 0.5, 2.0 and 1.2 span 1.5, which passes a minimum of 1.0.
        /// </summary>
        private bool CheckCalculateRequirements()
        {
            // check measurement in non-overlap region
            if (_state.CurrentNumOverlapMeasurements < _prefs.MinMeasurementsInOverlapRegion || _prefs.MinMeasurementRangeSpan == 0)
                return false;

            // check total range measured is over minimum
            double min = _state.Measurements[0].GetInterferometer();
            // Start and end of the span both come from the first record, so a single stored record
            // has a span of zero.
            double max = min;
            for (int i = 1; i < _state.Measurements.Count; i++)
            {
                min = Math.Min(min, _state.Measurements[i].GetInterferometer());
                max = Math.Max(max, _state.Measurements[i].GetInterferometer());
            }
            return (max-min) >= _prefs.MinMeasurementRangeSpan;
        }

        /// <summary>
        /// Returns the elements of vecFrom at the positions held in vecIndices, in that order. For
        /// example, indices 0, 2, 4 pick the first, third and fifth values.
        /// </summary>
        private AsiVectorN IndexVector(AsiVectorN vecFrom, AsiVectorN vecIndices)
        {
            AsiVectorN vecResult = new AsiVectorN(vecIndices.Dimension);

            for (int i = 0; i < vecIndices.Dimension; i++)
            {
                vecResult[i] = vecFrom[(int)vecIndices[i]];
            }

            return vecResult;
        }


        #endregion

        #region Read log file

        /// <summary>
        /// Rebuilds _state from a file written by WriteDataLog; the constructor hides this button.
        /// Lines starting with a digit are data: four tokens set the reference arm frequency and
        /// add a mirror frequency, and five tokens add an LO entry. Rows with the same
        /// interferometer value are merged into one record, so an LO1 row and an LO2 row form a
        /// dual record. The file's validity column is not read; every loaded entry is valid.
        /// </summary>
        private void btnLoadDataFile_Click(object sender, EventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show("This tool is meant for testing calculation code only.\nCalculated results should never be accepted.\nRefArmLength will always be NaN because the mirror is not measured, so the ref arm mixing frequency is not retrieved from the LR.\n\nDo you wish to proceed?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            if (openRangeCalLogFileDialog.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                using (StreamReader reader = new StreamReader(openRangeCalLogFileDialog.FileName))
                {
                    // A fresh statistics object means Calculate uses the mirror frequencies from
                    // the file instead of measuring the mirror.
                    _state.MirrorFrequencyMeasurements = new AsiStat();
                    _state.Measurements.Clear();

                    string line = null;
                    line = reader.ReadLine();
                    while (line != null)
                    {
                        // Column header lines start with a letter and blank lines are empty, so
                        // both are skipped.
                        if (line.Length > 0 && Char.IsDigit(line[0]))
                        {
                            // this is a data line: see if header or entry
                            string[] tokens = line.Split(new char[] { ' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
                            if (tokens.Length == 4) // header line
                            {
                                _properties.RefArmFrequency = double.Parse(tokens[0], CultureInfo.InvariantCulture);
                                _state.MirrorFrequencyMeasurements.AddValue(double.Parse(tokens[1], CultureInfo.InvariantCulture));
                            }
                            else if (tokens.Length == 5) // value line
                            {
                                int lo = int.Parse(tokens[1]);
                                double range = double.Parse(tokens[2], CultureInfo.InvariantCulture);
                                double frequency = double.Parse(tokens[3], CultureInfo.InvariantCulture);
                                double quality = double.Parse(tokens[4], CultureInfo.InvariantCulture);
                                RangeCalMeasurement measurement = null;
                                foreach (RangeCalMeasurement m in _state.Measurements)
                                {
                                    // Exact equality is what pairs rows, and the rows of one
                                    // record were written with the same F9 text, so they parse to
                                    // the same value.
                                    if (m.GetInterferometer() == range) { measurement = m; break; }
                                }
                                if (measurement == null)
                                {
                                    measurement = new RangeCalMeasurement();
                                    _state.Measurements.Add(measurement);
                                }
                                // Range, range deviation and time are not in the file, so zeros
                                // and the current time are stored.
                                measurement.Record((LONum)(lo - 1), range, frequency, 0, quality, 0, true, DateTime.Now);
                            }
                        }
                        line = reader.ReadLine();
                    }
                }
                // Every loaded record counts toward the overlap minimum checked next.
                _state.CurrentNumOverlapMeasurements = _state.Measurements.Count;
                btnCalculate.Enabled = CheckCalculateRequirements();
            }
            catch (Exception ex)
            {
                // Any parse or I/O error is shown with its full text, and whatever was read before
                // the error stays in _state.
                MessageBox.Show(String.Format("Error parsing log file: {0}", ex.ToString()));
            }
        }
        
        #endregion

        #region Logging

        /// <summary>
        /// On the first call only, it gets a log file name from the host name and writes the CSV
        /// column header; later calls do nothing, so one file collects the whole session.
        /// </summary>
        private void WriteHeaderInformation()
        {
            if (_state.LogFileName == null)
            {
                _state.LogFileName = LRLogFiles.GetRangeCalLogFileName(Controller.Session.HostName, "RangeCal", "Data");
                using (StreamWriter writer = new StreamWriter(_state.LogFileName, true))
                {
                    writer.WriteLine("LO,Frequency,Quality,Interferometer");
                }
            }
        }

        /// <summary>
        /// Appends one CSV row, opening and closing the file each time. Invariant culture with the
        /// round-trip "R" format keeps the decimal point fixed and the values exact.
        /// </summary>
        private void WriteRecordInformation(int lo, double freq, double quality, double interferometer)
        {
            using (StreamWriter writer = new StreamWriter(_state.LogFileName, true))
            {
                String message = String.Format(CultureInfo.InvariantCulture, "{0},{1:R},{2:R},{3:R}", new Object[] {lo, freq, quality, interferometer});
                writer.WriteLine(message);
            }

        }

        #endregion
    }
    
}
