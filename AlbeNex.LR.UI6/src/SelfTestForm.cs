/*
 * Runs the controller self test in a dialog and shows its progress and outcome.
 * OnControllerConnect creates the SelfTest and subscribes OnStatus; Start and Stop go through
 * btnStart_Click, and the connection callbacks plus each status event move the form through the
 * State machine, whose setter enables controls and sets button and status text. Each status event
 * refreshes every field from the latest results. When the results are final, OnStatus writes the
 * self-test log, stores the dialog result in _drToSet and, in auto-start mode, closes the form
 * itself. Callers read Results and DialogResult after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Resources;

using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;

using Math = System.Math;
using AlbeNex.LR.UI;
using System.Reflection;

namespace AlbeNex.LR.UI6
{
    internal partial class SelfTestForm : CLRFormBase
    {
        /// <summary>
        /// Holds the error messages gathered from status events during one run; btnStart_Click
        /// clears it before each start, and the final summary shows every message in it.
        /// </summary>
        List<string> _errorMessages = new List<string>();

        /// <summary>
        /// Lifecycle of the dialog; the CurrentState setter turns each value into control enabling
        /// and captions.
        /// </summary>
        enum State
        {
            Disconnected,
            Idle,
            Running,
            Stopping,
            Finished
        }
        /// <summary>
        /// Defaults to Disconnected, the first enum member, until OnConnected sets Idle.
        /// </summary>
        State _state;

        SelfTest _selfTest;
        /// <summary>
        /// Result handed back on close; until a run finishes it keeps the default
        /// DialogResult.None.
        /// </summary>
        DialogResult _drToSet;
        /// <summary>
        /// When true, the test starts on Load, no message boxes are shown, and the form closes by
        /// itself once results are final.
        /// </summary>
        bool _bAutoStart;
        /// <summary>
        /// Set only when a final status event arrives; null otherwise.
        /// </summary>
        ISelfTestResults _results;

        public SelfTestForm(bool bAutoStart)
        {
            // Initialize the form
            InitializeComponent();

            // The status log group starts hidden, so its height is taken off the designer size;
            // btnMore_Click adds it back.
            Size size = new Size(Size.Width, Size.Height - groupBoxStatus.Height);
            
            // Setting minimum and maximum to the same size keeps the window from being resized.
            MinimumSize = size;
            MaximumSize = size;
            Size = size;
            
            // The bar counts mirror measurements out of 10, the same total shown by lblMeasQty.
            progMirrorMeas.Minimum = 0;
            progMirrorMeas.Value = 0;
            progMirrorMeas.Maximum = 10;

            _bAutoStart = bAutoStart;

        }

        public override ResourceManager GetResources()
        {
            // Looks up the UI6 Properties resources in the assembly that holds ClrUI.
            return new ResourceManager("AlbeNex.LR.UI6.Properties.Resources", typeof(ClrUI).Assembly);
        }

        #region CLRFormBase Overrides

        protected override void OnControllerConnect()
        {
            base.OnControllerConnect();

            // Hook up the self-test logic
            _selfTest = new SelfTest(_controller);
            // SelfTest may raise OnStatus off the UI thread; the handler marshals itself back.
            _selfTest.OnStatus += OnStatus;
        }

        private void OnStatus(object sender, SelfTestStatusEventArgs e)
        {
            // BeginInvoke queues the same handler on the UI thread with the same arguments and
            // returns at once, so the worker is not blocked by the UI update or by any message box
            // shown later.
            if (InvokeRequired)
                BeginInvoke(new EventHandler<SelfTestStatusEventArgs>(OnStatus), sender, e);
            else
            {
                // Get the display format
                DisplayFormat df = Session.Prefs.DisplayFormat;

                // Update current status
                tsStatus.Text = e.Results.StatusMessage;

                // Add to list
                ListViewItem lvi = listStatus.Items.Add(e.Results.StatusMessage);
                // Scrolls the log so the newest message stays in view.
                listStatus.EnsureVisible(lvi.Index);

                // Number of measurements
                lblMeasQty.Text = string.Format("{0}/{1}", e.Results.MirrorRangeStat.Count, 10);
                // Stays hidden until the first status event arrives.
                lblMeasQty.Visible = true;

                // Thresholds
                if (e.Results.Constants != null)
                {
                    // Threshold captions come from the results' constants; linear thresholds are
                    // converted to the user's units and formatted with the current display format.
                    lblQualityThreshold.Text = string.Format(Properties.Resources.ThresholdGreaterEqual, e.Results.Constants.RefArmQualityThreshold, Properties.Resources.dB);
                    lblMirrorOffsetDeltaThreshold.Text = string.Format(Properties.Resources.ThresholdAbsLessThan, df.FormatLinearToString(df.LinearUnitsToUserUnits(e.Results.Constants.OffsetDeltaThreshold)), df.LinearUnitsSuffix);
                    lblMirrorOffsetStdDevThreshold.Text = string.Format(Properties.Resources.ThresholdLessThan, df.FormatLinearToString(df.LinearUnitsToUserUnits(e.Results.Constants.OffsetStdDevThreshold)), df.LinearUnitsSuffix);
                    lblMeanQualityThreshold.Text = string.Format(Properties.Resources.ThresholdGreaterEqual, e.Results.Constants.MeanQualityThreshold, Properties.Resources.dB);

                    lblQualityThreshold.Visible = true;
                    lblMirrorOffsetDeltaThreshold.Visible = true;
                    lblMirrorOffsetStdDevThreshold.Visible = true;
                    lblMeanQualityThreshold.Visible = true;
                }
                else
                {
                    // Without constants no threshold is known, so the captions stay hidden rather
                    // than showing the designer's placeholder text.
                    lblQualityThreshold.Visible = false;
                    lblMirrorOffsetDeltaThreshold.Visible = false;
                    lblMirrorOffsetStdDevThreshold.Visible = false;
                    lblMeanQualityThreshold.Visible = false;
                }

                // Data
                progMirrorMeas.Value = e.Results.MirrorRangeStat.Count;
                // Each nullable pass flag is null while that check is still undecided, which
                // leaves its icon blank.
                SetPassFailIcon(e.Results.PassedRefArmQuality, picQuality);
                SetPassFailIcon(e.Results.PassedMirrorMeanQuality, picMeanQuality);
                SetPassFailIcon(e.Results.PassedMirrorOffsetDelta, picMirrorOffsetDelta);
                SetPassFailIcon(e.Results.PassedMirrorOffsetStdDev, picMirrorOffsetStdDev);

                // A NaN quality means the reference arm has not been measured yet, so the field
                // stays blank.
                txtRefArmMeasurement.Text = (double.IsNaN(e.Results.RefArmQuality) ? "" : Properties.Resources.Complete);
                // Example: length 10.3 and nominal 10.0 give an absolute delta of 0.3 linear
                // units, then converted to user units; if the length is NaN or constants are
                // missing the field stays blank.
                double deltaMeasNom = double.NaN;
                if (!double.IsNaN(e.Results.RefArmLength) && e.Results.Constants != null)
                    deltaMeasNom = Math.Abs(e.Results.RefArmLength - e.Results.Constants.RefArmNominal);
                txtDeltaMeasNom.Text = (double.IsNaN(deltaMeasNom) ? "" : df.FormatLinearToString(df.LinearUnitsToUserUnits(deltaMeasNom)));
                // The cast truncates toward zero, so a quality of 115.9 dB shows as 115.
                txtQual.Text = (double.IsNaN(e.Results.RefArmQuality) ? "" : ((int)e.Results.RefArmQuality).ToString());
                // Mean and standard deviation are shown only once at least one mirror range
                // measurement exists.
                txtMirrorOffsetDelta.Text = (e.Results.MirrorRangeStat.Count == 0 ? "" : df.FormatLinearToString(df.LinearUnitsToUserUnits(e.Results.MirrorRangeStat.Mean)));
                txtMirrorOffsetStdDev.Text = (e.Results.MirrorRangeStat.Count == 0 ? "" : df.FormatLinearToString(df.LinearUnitsToUserUnits(e.Results.MirrorRangeStat.StandardDeviation)));
                txtMeanQuality.Text = (e.Results.MirrorQualityStat.Count == 0 ? "" : ((int)e.Results.MirrorQualityStat.Mean).ToString());

                // Add error messages to list
                if (e.Results.ErrorMessage != null)
                    _errorMessages.Add(e.Results.ErrorMessage);

                // Are the results final?
                if (e.Results.CurrentState == SelfTestResultsState.Final)
                {
                    // Kept for the Results property once the run is final.
                    _results = e.Results;

                    // Create logfile entry
                    var logfile = new SelfTestLogFile(_session);
                    // The log file name is derived from the session's host name.
                    logfile.LogfileName = LRLogFiles.GetSelfTestLogFileName(_session.HostName);
                    logfile.NodeName = _session.Host.HostName;
                    logfile.LogfileTitle = "<title>AlbeNex LR Self-test Log</title>\n";
                    logfile.Results = e.Results;
                    logfile.IncludeTOC = true;
                    logfile.UpdateLogFile();

                    // Final state re-enables the controls and resets the Start caption before any
                    // message box appears.
                    CurrentState = State.Finished;

                    // Show MessageBox
                    if (e.Results.PassedOverall.HasValue)
                    {
                        // Display success or failure
                        if (e.Results.PassedOverall.Value)
                        {
                            // SelfTest Pass
                            if (!_bAutoStart)
                            {
                                MessageBox.Show(this, Properties.Resources.SelfTestPassed, Properties.Resources.SelfTest, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }

                            // Set the return code
                            _drToSet = DialogResult.Yes;

                            // The self-test time and the failure flag are recorded only when a
                            // pass or fail verdict exists, not after cancel, timeout or error.
                            UpdateSelfTestTime();
                            Session.Prefs.LastSelfTestFailed = false;
                        }
                        else
                        {
                            // SelfTest fail
                            if (!_bAutoStart)
                            {
                                MessageBox.Show(this, Properties.Resources.SelfTestFailed, Properties.Resources.SelfTest, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }

                            // Set the return code
                            _drToSet = DialogResult.No;
                            UpdateSelfTestTime();
                            Session.Prefs.LastSelfTestFailed = true;
                        }
                    }
                    else
                    {
                        // No verdict: the reason is chosen in order of user cancel, timeout,
                        // collected errors, then unknown, each with its own dialog result.
                        if (e.Results.UserCancel)
                        {
                            // SelfTest stopped due to user cancel
                            if (!_bAutoStart)
                            {
                                MessageBox.Show(this, Properties.Resources.SelfTestUserCancelled, Properties.Resources.SelfTest, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            // Set the return code
                            _drToSet = DialogResult.Cancel;
                        }
                        else if (e.Results.TimedOut)
                        {
                            // SelfTest stopped due to time out
                            if (!_bAutoStart)
                            {
                                MessageBox.Show(this, Properties.Resources.SelfTestTimedOut, Properties.Resources.SelfTest, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            // Set the return code
                            _drToSet = DialogResult.Abort;
                        }
                        else if (_errorMessages.Count > 0)
                        {
                            // SelfTest stopped due to error

                            if (!_bAutoStart)
                            {
                                // Example: two errors give the SelfTestError heading followed by
                                // two lines, each indented by three spaces.
                                StringBuilder sb = new StringBuilder();
                                sb.AppendLine(Properties.Resources.SelfTestError);
                                foreach (string msg in _errorMessages)
                                {
                                    sb.Append("   ");
                                    sb.AppendLine(msg);
                                }

                                MessageBox.Show(this, sb.ToString(), Properties.Resources.SelfTest, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            // Set the return code
                            _drToSet = DialogResult.Ignore;
                        }
                        else
                        {
                            // SelfTest stopped due to unknown reason
                            if (!_bAutoStart)
                            {
                                MessageBox.Show(this, Properties.Resources.SelfTestStoppedUnknown, Properties.Resources.SelfTest, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            // Set the return code
                            _drToSet = DialogResult.Ignore;
                        }
                    }

                    // Automatically close the form?
                    if (_bAutoStart)
                    {
                        // Closes through the same path as the Close button so _drToSet becomes the
                        // form's DialogResult.
                        btnCancel_Click(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Stores the current time on the session; if the firmware supports cached Advise Status,
        /// it also writes that time as a quoted tick count plus the last self-test temperature into
        /// the cached config and sends it back.
        /// </summary>
        private void UpdateSelfTestTime()
        {
            ((ISessionInternal)Session).SetLastSelfTestTime(DateTime.Now);

            // Always update session information
            if (FirmwareSupportChecker.SupportsAdviseStatusConfigCaching(Session.FirmwareVersion))
            {
                ICfgGeneric cfg = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).GetConfig(ConfigType.AdviseStatusCached);
                // DateTime ticks count 100-nanosecond intervals, so the time round-trips exactly
                // as a whole number.
                cfg["Advise Status", "LastSelfTestTime"] = "\"" + _controller.Session.LastSelfTestTime.Ticks.ToString() + "\"";
                cfg["Advise Status", "LastSelfTestTemp"] = _controller.Session.LastSelfTestTemp.ToString();

                ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).SetConfig(cfg);
            }
        }

        /// <summary>
        /// Null clears the image, true shows the pass icon and false the fail icon.
        /// </summary>
        private void SetPassFailIcon(bool? bVal, PictureBox pict)
        {
            if (bVal == null)
                pict.Image = null;
            else if ((bool)bVal)
                pict.Image = Properties.Resources.PassedIcon;
            else
                pict.Image = Properties.Resources.FailedIcon;
        }


        protected override void OnConnected()
        {
            base.OnConnected();
            // Connecting makes the form ready to start.
            CurrentState = State.Idle;
        }

        protected override void OnDisconnected()
        {
            base.OnDisconnected();
            CurrentState = State.Disconnected;
        }

        /// <summary>
        /// Assigning runs the switch below, so writing the same state again still refreshes the
        /// controls.
        /// </summary>
        private State CurrentState
        {
            get
            {
                return _state;
            }

            set
            {
                _state = value;

                switch (value)
                {
                    case State.Disconnected:
                        // Disconnected disables everything, so Start can do nothing without a
                        // controller.
                        EnableAllControls(false);
                        btnStart.Text = Properties.Resources.Start;
                        tsStatus.Text = Properties.Resources.Disconnected;
                        break;

                    case State.Idle:
                        EnableAllControls(true);
                        btnStart.Text = Properties.Resources.Start;
                        tsStatus.Text = Properties.Resources.ClickStartToRunSelfTest;
                        break;

                    case State.Running:
                        EnableAllControls(true);
                        // Close stays disabled while running so the form can't close in the middle
                        // of a test; Start stays enabled as Stop.
                        btnCancel.Enabled = false;
                        // Clears the visible log only; _errorMessages is cleared separately in
                        // btnStart_Click.
                        listStatus.Items.Clear();
                        btnStart.Text = Properties.Resources.Stop;
                        break;

                    case State.Stopping:
                        // Stopping disables every control, so Stop can't be sent twice; the final
                        // status event moves the form on to Finished.
                        EnableAllControls(false);
                        btnCancel.Enabled = false;
                        btnStart.Text = Properties.Resources.Start;
                        tsStatus.Text = Properties.Resources.StoppingPleaseWait;
                        break;

                    case State.Finished:
                        EnableAllControls(true);
                        btnStart.Text = Properties.Resources.Start;
                        break;

                }
            }
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // Start is accepted only from Idle or Finished; in Disconnected or Stopping a click
            // does nothing.
            if (CurrentState == State.Idle || CurrentState == State.Finished)
            {
                // Start
                CurrentState = State.Running;
                _errorMessages.Clear();
                // If Run reports failure, the form returns to Idle instead of staying in Running.
                if (!_selfTest.Run())
                    CurrentState = State.Idle;
            }
            else if (CurrentState == State.Running)
            {
                // Stop
                CurrentState = State.Stopping;
                // Stop only asks the test to end; the form leaves Stopping when the final status
                // event arrives.
                _selfTest.Stop();
            }
        }

        private void btnMore_Click(object sender, EventArgs e)
        {
            // The button caption itself records whether the log panel is expanded.
            if (btnMore.Text == ">>>")
            {
                // Grows the fixed size by the log group's height; maximum is set before minimum
                // here, the reverse of the shrinking branch.
                Size size = new Size(Size.Width, Size.Height + groupBoxStatus.Height);

                MaximumSize = size;
                MinimumSize = size;
                Size = size;

                btnMore.Text = "<<<";
                groupBoxStatus.Visible = true;
            }
            else
            {
                Size size = new Size(Size.Width, Size.Height - groupBoxStatus.Height);
                
                MinimumSize = size;
                MaximumSize = size;
                Size = size;

                btnMore.Text = ">>>";
                groupBoxStatus.Visible = false;
            }
        }
        
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Runs after the button's own Cancel result is applied, so _drToSet is what the caller
            // sees; the Escape key reaches here too, since this button is the CancelButton.
            DialogResult = _drToSet;
            Close();
        }

        #endregion

        /// <summary>
        /// Null until a final status event has been received.
        /// </summary>
        public ISelfTestResults Results { get { return _results;  } }

        private void SelfTestForm_Load(object sender, EventArgs e)
        {
            // Auto-start goes through btnStart_Click, so it starts only if the state is already
            // Idle or Finished by the time Load runs.
            if (_bAutoStart)
                btnStart_Click(sender, e);
        }
    }
}
