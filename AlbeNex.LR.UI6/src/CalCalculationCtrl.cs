/*
 * Runs the calculation step of a calibration wizard: the first Next click computes compensation
 * parameters, and a later click, once results exist, writes them to the device. The calculation
 * takes one of three paths: a B89 verification, an MCM evaluation over the measured views, or the
 * calculation data's own PerformCalcs. The resulting text file is loaded into a three-column list.
 * The device write is asynchronous: SetState(Saving) stores the transaction id, OnConfiguration
 * matches the controller's reply against it, and the timeout tick offers retry or cancel.
 * CalData.IsReadOnly records whether results exist and so decides which action Next performs.
 */
namespace AlbeNex.LR.UI6
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using AlbeNex.LR.MathLib;
    using AlbeNex.LR.Controller;
    using AlbeNex.LR.Core;

    /// <summary>
    /// Wizard page for the calculation step; the base CalCtrl supplies CalData, NextButton,
    /// Controller, timerTimeout and the waiting transaction id used below.
    /// </summary>
    class CalCalculationCtrl : CalCtrl
    {
        /// <summary>
        /// Acceptance threshold for the confidence code: a result of 90 or less keeps Accept
        /// disabled, so 90 is rejected and 91 is accepted.
        /// </summary>
        const int MINIMUM_APPLICABLE_CONFIDENCE = 90;
        /// <summary>
        /// Holds the delta result of the last successful MCM evaluation.
        /// </summary>
        Comm.MCMDelta _deltas;

        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private TextBox txtConfidenceCode;
        private ProgressBar progConfidenceCode;
        private Label label2;
        private ListView listViewResults;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private CheckBox checkBoxMCM;

        /// <summary>
        /// Radians-to-degrees factor (180/pi); DumpResults multiplies it by 1000 to report angular
        /// deviations in millidegrees.
        /// </summary>
        private readonly double R2D = 57.29577951308232;

        public CalCalculationCtrl() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wizard text for this page, chosen by state: not yet calculated and ready, not yet
        /// calculated and missing inputs, or already calculated.
        /// </summary>
        public override string Description
        {
            get
            {
                if (!this.CalData.IsReadOnly)
                {
                    if (CalcData.ReadyForCalcs)
                        return Properties.Resources.CalculationDesc;
                    return Properties.Resources.CalculationNotReadyDesc;
                }
                return Properties.Resources.CalculationDoneDesc;
            }
        }

        /// <summary>
        /// Typed view of the base CalData; the cast throws if the page was given data of another
        /// type.
        /// </summary>
        CalCalculationData CalcData
        {
            get { return (CalCalculationData)CalData; }
        }

        /// <summary>
        /// Prepares the page each time it is shown: it sets which controls are visible, clears the
        /// calculated flag and resets Next to Calculate.
        /// </summary>
        public override void OnActivating()
        {
            base.OnActivating();

            // B89 verification reports pass/fail rows instead of a confidence code, so the
            // confidence label, bar and box are hidden for both B89 types.
            if (CalcData.ParentData.Settings.CalibrationType == CalType.B89Verifiction ||
                CalcData.ParentData.Settings.CalibrationType == CalType.B89LiteVerification)
            {
                label1.Hide();
                progConfidenceCode.Hide();
                txtConfidenceCode.Hide();
            }
            else
            {
                label1.Show();
                progConfidenceCode.Show();
                txtConfidenceCode.Show();
            }

            // The MCM switch is offered only to developer-level users; other users get the
            // calculation path the checkbox state leaves selected.
            checkBoxMCM.Visible = Controller.Session.CurrentUserLevel == Core.UserLevel.Developer;

            // Once a calibration is marked as MCM (OnNextClicked sets this after a successful MCM
            // evaluation), the checkbox is locked on so a recalculation stays on the MCM path.
            if (CalcData.ParentData.Settings.CalibrationType == CalType.MCM)
            {
                checkBoxMCM.Enabled = false;

                checkBoxMCM.Checked = true;
            }

            // Re-entering the page discards the calculated state, so the user must calculate again
            // before Accept is offered.
            this.CalData.IsReadOnly = false;

            if (!this.CalData.IsReadOnly)
            {
                NextButton.Text = Properties.Resources.Calculate;
                // Calculate is clickable only when the calculation data reports all inputs are
                // present.
                NextButton.Enabled = CalcData.ReadyForCalcs;
            }
            else
                NextButton.Text = Properties.Resources.AcceptCalibration;

            // Sizes the list columns for the current width; the handler ignores its sender, so
            // null is passed.
            listViewResults_SizeChanged(null, new System.EventArgs());
        }


        /// <summary>
        /// Subscribes to configuration replies while connected; OnControllerDisconnect removes the
        /// same handler, so reconnecting does not add it twice.
        /// </summary>
        public override void OnControllerConnect()
        {
            base.OnControllerConnect();
            Controller.OnConfiguration += OnConfiguration;
        }

        public override void OnControllerDisconnect()
        {
            base.OnControllerDisconnect();
            Controller.OnConfiguration -= OnConfiguration;
        }


        /// <summary>
        /// Sends the calculated compensation to the LR: the results go into the compensation
        /// configuration, which is written to the device. Returns the transaction id of the write.
        /// </summary>
        int AcceptConfig()
        {
            // The computed values must be copied into the compensation configuration before it is
            // sent, otherwise the device would receive the previous settings.
            CalcData.SetCfgValues();
            return Controller.SetConfig(CalcData.ParentData.Measurements.CompensationCfg);
        }

        /// <summary>
        /// Handles the controller's reply to a configuration write and finishes or aborts the
        /// Accept step.
        /// </summary>
        void OnConfiguration(object sender, ClrEventArgsTxn<Comm.ITxnClrConfiguration> e)
        {
            if (InvokeRequired)
            {
                // Replies can arrive on a non-UI thread; the same handler is re-posted with the
                // same arguments to run on the UI thread before any control is touched.
                BeginInvoke(new System.EventHandler<ClrEventArgsTxn<Comm.ITxnClrConfiguration>>(OnConfiguration), sender, e);
                return;
            }

            // Replies to other transactions are ignored, as are replies arriving in Ready state,
            // where the waiting id is -1.
            if (e != null && e.TransID == _nIDWaiting)
            {
                // Stops the timeout, so a late tick does not ask the user to retry a write that
                // has already been answered.
                if (timerTimeout != null)
                    timerTimeout.Enabled = false;

                if (e.Success)
                {
                    // The state change is queued through BeginInvoke, so it runs after this
                    // handler returns.
                    CurrentState = State.Ready;
                    string msg = string.Format(Properties.Resources.AcceptCalSucceeded,
                        ErrorLookup.ErrorToString(e.Error.ErrorCode));
                    System.Windows.Forms.MessageBox.Show(this, msg, Properties.Resources.Success,
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    CalibrationForm cf = base.ParentForm as CalibrationForm;
                    if (cf != null)
                    {
                        // The calibration data is backed up before the wizard form closes; when
                        // the parent is not a CalibrationForm, nothing is backed up and the form
                        // stays open.
                        cf.Data.Backup();

                        base.ParentForm.Close();
                    }
                    return;
                }
                else
                {
                    string msg = string.Format(Properties.Resources.AcceptCalFailed,
                        ErrorLookup.ErrorToString(e.Error.ErrorCode));
                    System.Windows.Forms.MessageBox.Show(this, msg, Properties.Resources.CLRError,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // After a failure, the page returns to Ready with its results still present, so
                // Accept can be pressed again.
                CurrentState = State.Ready;
            }

        }

        /// <summary>
        /// Ready means idle; Saving means a configuration write has been sent and its reply is
        /// awaited.
        /// </summary>
        enum State
        {
            Ready,
            Saving
        }

        /// <summary>
        /// Signature used to post SetState through BeginInvoke.
        /// </summary>
        delegate void SetStateFunc(State value);

        /// <summary>
        /// Applies a state change on the UI thread; entering Saving sends the write, and entering
        /// Ready clears the wait.
        /// </summary>
        void SetState(State value)
        {

            // Repeating the current state does nothing, so a second Saving request does not send a
            // second write.
            if (_currentState == value)
                return;

            _currentState = value;
            switch (value)
            {
                case State.Ready:
                    timerTimeout.Enabled = false;
                    this.Cursor = Cursors.Default;
                    EnableAllControls(true);
                    // -1 marks that no transaction is awaited, so any late reply fails the id
                    // check in OnConfiguration.
                    _nIDWaiting = -1;
                    break;

                case State.Saving:
                    this.Cursor = Cursors.AppStarting;
                    // Controls are disabled before the write is sent, so the user cannot start
                    // another action while the reply is pending.
                    EnableAllControls(false);
                    _nIDWaiting = AcceptConfig();
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Reading returns the state right away, but setting only posts SetState to the message
        /// queue; a read straight after a set still returns the old value.
        /// </summary>
        private State CurrentState
        {
            get { return _currentState; }
            set
            {
                BeginInvoke(new SetStateFunc(SetState), value);
            }
        }
        State _currentState = State.Ready;

        /// <summary>
        /// On timeout while saving, the user either keeps waiting for the same transaction (Retry
        /// re-enables the timer) or gives up (Cancel returns to Ready at once through SetState).
        /// </summary>
        protected override void timerTimeout_Tick(object sender, System.EventArgs e)
        {
            base.timerTimeout_Tick(sender, e);

            if (CurrentState == State.Saving)
            {
                timerTimeout.Enabled = false;

                if (DialogResult.Retry == System.Windows.Forms.MessageBox.Show(this,
                    Properties.Resources.TimeoutAcceptCal, Properties.Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk))
                    timerTimeout.Enabled = true;
                else
                    SetState(State.Ready);

            }
            else
                CurrentState = State.Ready;

        }

        /// <summary>
        /// The Next button's action: accept when results already exist, otherwise run the
        /// calculation for the current calibration type; every path returns false.
        /// </summary>
        public override bool OnNextClicked()
        {
            // The B89 path renames this column, so the default header is restored on each click.
            columnHeader3.Text = "Difference";

            // Results already exist, so this click is Accept: entering Saving writes the
            // configuration and waits for OnConfiguration.
            if (this.CalData.IsReadOnly)
                SetState(State.Saving);
            else
            {
                if (CalcData.ParentData.Settings.CalibrationType == CalType.B89Verifiction ||
                    CalcData.ParentData.Settings.CalibrationType == CalType.B89LiteVerification)
                {
                    // B89 verification calculates and loads its own log file instead of the
                    // parameter delta file, and fills no confidence code.
                    CalcData.CalcB89();

                    NextButton.Enabled = false;
                    LoadResults(CalcData.ParentData.Settings.B89LogFile);

                    columnHeader3.Text = "Pass/Fail";

                    // After this, another click takes the read-only branch above.
                    this.CalData.IsReadOnly = true; // treats it like it has been done
                    NextButton.Text = Properties.Resources.B89Complete;
                    NextButton.Enabled = true;

                    return false;
                }

                // Stays -1 unless a calculation succeeds, so a failed MCM evaluation reports
                // status -1 in the failure message.
                int status = -1;

                if (checkBoxMCM.Checked)
                {
                    // MCM

                    var trackerFiles = new List<Core6.CalDriveFile>();
                    var postToInnerOrOuter = new List<AsiTransformationMatrix>();

                    foreach (CalMeasViewInner inner in CalcData.ParentData.Measurements.InnerViews)
                    {
                        trackerFiles.Add(inner.Targets);
                        postToInnerOrOuter.Add(new AsiTransformationMatrix()); // inner rotation has no post transform
                    }

                    if (CalcData.ParentData.Measurements.OuterView != null)
                    {
                        trackerFiles.Add(CalcData.ParentData.Measurements.OuterView.Targets);
                        postToInnerOrOuter.Add(new AsiTransformationMatrix()); // outer view has no post transform
                    }

                    foreach (CalMeasViewFBB cmvFBB in CalcData.ParentData.Measurements.FBBViews)
                    {
                        trackerFiles.Add(cmvFBB.Targets);

                        postToInnerOrOuter.Add(new AsiTransformationMatrix()); // section view has no post transform
                    }

                    // Empty compensation configuration for the session's firmware, filled by the
                    // MCM evaluation.
                    var newConfig = new Core6.CfgCompensation(Controller.Session.FirmwareVersion);

                    List<Core6.CalibrationControlPt> ctrlPts;
                    Core6.CalibrationParameters calParams;

                    double conf = 0;

                    Comm.MCMDelta delta;

                    // Returns true on success and fills newConfig, the confidence and the delta
                    // through out parameters; on false, nothing below is applied and the status
                    // stays -1.
                    if (Controller6.Actions.MCMCalibrationAction.EvaluateMCMInternal(Controller.Session, CalcData.Mapper,
                        trackerFiles, postToInnerOrOuter,
                        newConfig, out ctrlPts, out calParams,
                        out conf,
                        CalcData.ParentData.Settings.EmbParamNewFile, CalcData.ParentData.Settings.EmbParamOrigFile, out delta))
                    {
                        status = 0;

                        // The new compensation is copied into the mapper, so later steps
                        // (CreateImportFileFull, SetCfgValues) work from the MCM result.
                        CalcData.Mapper.FromCfgCompensation(newConfig);
                        // Convert.ToInt32 rounds half to even, so a confidence of 92.5 is stored
                        // as 92 and 93.5 as 94.
                        CalcData.CompOut.m_nConf = System.Convert.ToInt32(conf);
                        CalcData.ParentData.Settings.CalibrationType = CalType.MCM;

                        // Writes the delta file that LoadResults reads after a successful
                        // calculation.
                        CalcData.CreateImportFileFull(CalcData.ParentData.Settings.EmbParamDeltaFile);

                        _deltas = delta;
                    }
                }
                else
                {
                    // Firmware at or below the last version that carries six harmonics gets the
                    // six-harmonic model.
                    var sixHarmonicSupported = (Controller.Session.FirmwareVersion <= Core6.CfgCompensation.MaxSixHarmonicsFirmwareVersion);

                    status = CalcData.PerformCalcs(sixHarmonicSupported);
                }
                

                // Any non-zero status is shown in the error message, and the confidence is zeroed
                // so the display below reads 0.
                if (status != 0)
                {
                    System.Windows.Forms.MessageBox.Show(this, string.Format(Properties.Resources.CalCalcFailed, status),
                        Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    CalcData.CompOut.m_nConf = 0;
                }

                txtConfidenceCode.Text = CalcData.CompOut.m_nConf.ToString();
                // The text shows the raw code, but the bar is clamped to 0..100: 105 is drawn as
                // 100 and -3 as 0.
                progConfidenceCode.Value = System.Math.Max(0, System.Math.Min(100, CalcData.CompOut.m_nConf));
                if (status == 0)
                {
                    LoadResults(CalcData.ParentData.Settings.EmbParamDeltaFile);

                    System.Windows.Forms.MessageBox.Show(this, string.Format(Properties.Resources.CalCalcSucceeded, CalcData.CompOut.m_nConf),
                        Properties.Resources.Success, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    NextButton.Text = Properties.Resources.Calculate;
                    // Marking the data read-only turns the next Next click into Accept.
                    this.CalData.IsReadOnly = true;
                    NextButton.Text = Properties.Resources.AcceptCalibration;

                    // Low-confidence results stay visible but Accept is disabled; equal to the
                    // threshold counts as too low.
                    if (CalcData.CompOut.m_nConf <= MINIMUM_APPLICABLE_CONFIDENCE)
                    {
                        NextButton.Enabled = false;
                        System.Windows.Forms.MessageBox.Show(Properties.Resources.LowConfidenceText, Properties.Resources.LowConfidenceCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }

                }
            }
            return false;
        }

        public override bool OnDeactivating(bool bCommitting)
        {
            return base.OnDeactivating(bCommitting);
        }

        public override void OnDeactivated(bool bCommit)
        {
            base.OnDeactivated(bCommit);
        }

        /// <summary>
        /// Writes every mapper parameter and, for factory and angle calibrations, a set of standard
        /// deviations, as a text report in strFname.
        /// </summary>
        private void DumpResults(string strFname)
        {
            System.IO.StreamWriter outO = new System.IO.StreamWriter(strFname);

            var tm = CalcData.Mapper;
            var cO = CalcData.CompOut;

            // 0 for any other calibration type, 1 for FactoryAngle and 2 for Angle; only 1 and 2
            // get the comments section.
            int nConfigurationType = 0;
            if (CalcData.ParentData.Settings.CalibrationType == CalType.FactoryAngle)
                nConfigurationType = 1; // Factory
            else if (CalcData.ParentData.Settings.CalibrationType == CalType.Angle)
                nConfigurationType = 2; // Angle

            // The calculations are done in meters and rad.
            double OrderOfMagnitude = 1.0;

            // Each entry is formatted as name, padding and value in E6 format, followed by a tab;
            // the explicit newline plus WriteLine leaves a blank line after every entry.
            outO.WriteLine(String.Format(" a1:                 {0:E6}\t \n", OrderOfMagnitude * tm.dA1));
            outO.WriteLine(String.Format(" a1_a1:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_a1));
            outO.WriteLine(String.Format(" a1_b1:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_b1));
            outO.WriteLine(String.Format(" a1_a2:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_a2));
            outO.WriteLine(String.Format(" a1_b2:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_b2));
            outO.WriteLine(String.Format(" a1_a3:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_a3));
            outO.WriteLine(String.Format(" a1_b3:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_b3));
            outO.WriteLine(String.Format(" a1_a4:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_a4));
            outO.WriteLine(String.Format(" a1_b4:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_b4));
            outO.WriteLine(String.Format(" a1_a5:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_a5));
            outO.WriteLine(String.Format(" a1_b5:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_b5));
            outO.WriteLine(String.Format(" a1_a6:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_a6));
            outO.WriteLine(String.Format(" a1_b6:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_b6));
            outO.WriteLine(String.Format(" a1_a7:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_a7));
            outO.WriteLine(String.Format(" a1_b7:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_b7));
            outO.WriteLine(String.Format(" a1_a8:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_a8));
            outO.WriteLine(String.Format(" a1_b8:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_b8));
            outO.WriteLine(String.Format(" a1_a9:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_a9));
            outO.WriteLine(String.Format(" a1_b9:              {0:E6}\t \n", OrderOfMagnitude * tm.dA1_b9));

            outO.WriteLine(String.Format(" a2:                 {0:E6}\t \n", OrderOfMagnitude * tm.dA2));
            outO.WriteLine(String.Format(" a2_a3:              {0:E6}\t \n", OrderOfMagnitude * tm.dA2_a3));
            outO.WriteLine(String.Format(" a2_b3:              {0:E6}\t \n", OrderOfMagnitude * tm.dA2_b3));
            outO.WriteLine(String.Format(" a2_a5:              {0:E6}\t \n", OrderOfMagnitude * tm.dA2_a5));
            outO.WriteLine(String.Format(" a2_b5:              {0:E6}\t \n", OrderOfMagnitude * tm.dA2_b5));
            outO.WriteLine(String.Format(" a2_a7:              {0:E6}\t \n", OrderOfMagnitude * tm.dA2_a7));
            outO.WriteLine(String.Format(" a2_b7:              {0:E6}\t \n", OrderOfMagnitude * tm.dA2_b7));
            outO.WriteLine(String.Format(" a2_a9:              {0:E6}\t \n", OrderOfMagnitude * tm.dA2_a9));
            outO.WriteLine(String.Format(" a2_b9:              {0:E6}\t \n", OrderOfMagnitude * tm.dA2_b9));

            outO.WriteLine(String.Format(" a3:                 {0:E6}\t \n", OrderOfMagnitude * tm.dA3));
            outO.WriteLine(String.Format(" a3_a1:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_a1));
            outO.WriteLine(String.Format(" a3_b1:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_b1));
            outO.WriteLine(String.Format(" a3_a2:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_a2));
            outO.WriteLine(String.Format(" a3_b2:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_b2));
            outO.WriteLine(String.Format(" a3_a3:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_a3));
            outO.WriteLine(String.Format(" a3_b3:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_b3));
            outO.WriteLine(String.Format(" a3_a4:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_a4));
            outO.WriteLine(String.Format(" a3_b4:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_b4));
            outO.WriteLine(String.Format(" a3_a5:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_a5));
            outO.WriteLine(String.Format(" a3_b5:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_b5));
            outO.WriteLine(String.Format(" a3_a6:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_a6));
            outO.WriteLine(String.Format(" a3_b6:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_b6));
            outO.WriteLine(String.Format(" a3_a7:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_a7));
            outO.WriteLine(String.Format(" a3_b7:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_b7));
            outO.WriteLine(String.Format(" a3_a8:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_a8));
            outO.WriteLine(String.Format(" a3_b8:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_b8));
            outO.WriteLine(String.Format(" a3_a9:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_a9));
            outO.WriteLine(String.Format(" a3_b9:              {0:E6}\t \n", OrderOfMagnitude * tm.dA3_b9));

            outO.WriteLine(String.Format(" ax:                 {0:E6}\t \n", OrderOfMagnitude * tm.dAx));
            outO.WriteLine(String.Format(" ay:                 {0:E6}\t \n", OrderOfMagnitude * tm.dAy));
            outO.WriteLine(String.Format(" d1:                 {0:E6}\t \n", tm.dD1));
            outO.WriteLine(String.Format(" d2:                 {0:E6}\t \n", tm.dD2));
            outO.WriteLine(String.Format(" d2_a1:              {0:E6}\t \n", tm.dD2_a1));
            outO.WriteLine(String.Format(" d2_b1:              {0:E6}\t \n", tm.dD2_b1));
            outO.WriteLine(String.Format(" x0:                 {0:E6}\t \n", tm.dX0));
            outO.WriteLine(String.Format(" y0:                 {0:E6}\t \n", tm.dY0));
            outO.WriteLine(String.Format(" Az_AzC:             {0:E6}\t \n", OrderOfMagnitude * tm.dAz_AzC));
            outO.WriteLine(String.Format(" Az_AzS:             {0:E6}\t \n", OrderOfMagnitude * tm.dAz_AzS));
            outO.WriteLine(String.Format(" Az_2AzC:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_2AzC));
            outO.WriteLine(String.Format(" Az_2AzS:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_2AzS));
            outO.WriteLine(String.Format(" Az_3AzC:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_3AzC));
            outO.WriteLine(String.Format(" Az_3AzS:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_3AzS));
            outO.WriteLine(String.Format(" Az_4AzC:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_4AzC));
            outO.WriteLine(String.Format(" Az_4AzS:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_4AzS));
            outO.WriteLine(String.Format(" Az_5AzC:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_5AzC));
            outO.WriteLine(String.Format(" Az_5AzS:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_5AzS));
            outO.WriteLine(String.Format(" Az_6AzC:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_6AzC));
            outO.WriteLine(String.Format(" Az_6AzS:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_6AzS));
            outO.WriteLine(String.Format(" Az_7AzC:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_7AzC));
            outO.WriteLine(String.Format(" Az_7AzS:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_7AzS));
            outO.WriteLine(String.Format(" Az_8AzC:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_8AzC));
            outO.WriteLine(String.Format(" Az_8AzS:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_8AzS));
            outO.WriteLine(String.Format(" Az_9AzC:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_9AzC));
            outO.WriteLine(String.Format(" Az_9AzS:            {0:E6}\t \n", OrderOfMagnitude * tm.dAz_9AzS));
            outO.WriteLine(String.Format(" El_2AzC:            {0:E6}\t \n", OrderOfMagnitude * tm.dEl_2AzC));
            outO.WriteLine(String.Format(" El_2AzS:            {0:E6}\t \n", OrderOfMagnitude * tm.dEl_2AzS));
            outO.WriteLine(String.Format(" El_4AzC:            {0:E6}\t \n", OrderOfMagnitude * tm.dEl_4AzC));
            outO.WriteLine(String.Format(" El_4AzS:            {0:E6}\t \n", OrderOfMagnitude * tm.dEl_4AzS));
            outO.WriteLine(String.Format(" El_6AzC:            {0:E6}\t \n", OrderOfMagnitude * tm.dEl_6AzC));
            outO.WriteLine(String.Format(" El_6AzS:            {0:E6}\t \n", OrderOfMagnitude * tm.dEl_6AzS));
            outO.WriteLine(String.Format(" El_8AzC:            {0:E6}\t \n", OrderOfMagnitude * tm.dEl_8AzC));
            outO.WriteLine(String.Format(" El_8AzS:            {0:E6}\t \n", OrderOfMagnitude * tm.dEl_8AzS));
            outO.WriteLine(String.Format(" El_ElS:             {0:E6}\t \n", OrderOfMagnitude * tm.dEl_ElS));
            outO.WriteLine(String.Format(" El_ElC:             {0:E6}\t \n", OrderOfMagnitude * tm.dEl_ElC));
            outO.WriteLine(String.Format(" b_plus:             {0:E6}\t \n", tm.dB_plus));
            outO.WriteLine(String.Format(" a_plus:             {0:E6}\t \n", tm.dA_plus));
            outO.WriteLine(String.Format(" d_plus:             {0:E6}\t \n", tm.dD_plus));
            outO.WriteLine(String.Format(" b_minus:            {0:E6}\t \n", tm.dB_minus));
            outO.WriteLine(String.Format(" a_minus:            {0:E6}\t \n", tm.dA_minus));
            outO.WriteLine(String.Format(" c_minus:            {0:E6}\t \n", OrderOfMagnitude * tm.dC_minus));
            outO.WriteLine(String.Format(" d_minus:            {0:E6}\t \n", tm.dD_minus));
            outO.WriteLine(String.Format(" Tc:                 {0:E6}\t \n", tm.dTc));
            outO.WriteLine(String.Format(" ax_s:               {0:E6}\t \n", OrderOfMagnitude * tm.dAx_s));
            outO.WriteLine(String.Format(" ay_s:               {0:E6}\t \n", OrderOfMagnitude * tm.dAy_s));
            outO.WriteLine(String.Format(" d2_s:               {0:E6}\t \n", tm.dD2_s));
            outO.WriteLine(String.Format(" Az_AzC_s:           {0:E6}\t \n", OrderOfMagnitude * tm.dAz_AzC_s));
            outO.WriteLine(String.Format(" Az_AzS_s:           {0:E6}\t \n", OrderOfMagnitude * tm.dAz_AzS_s));
            outO.WriteLine(String.Format(" El_ElS_s:           {0:E6}\t \n", OrderOfMagnitude * tm.dEl_ElS_s));
            outO.WriteLine(String.Format(" El_ElC_s:           {0:E6}\t \n", OrderOfMagnitude * tm.dEl_ElC_s));
            outO.WriteLine(String.Format(" a1_s:               {0:E6}\t \n", OrderOfMagnitude * tm.dA1_s));
            outO.WriteLine(String.Format(" a2_s:               {0:E6}\t \n", OrderOfMagnitude * tm.dA2_s));
            outO.WriteLine(String.Format(" a3_s:               {0:E6}\t \n", OrderOfMagnitude * tm.dA3_s));
            outO.WriteLine(String.Format(" a1_a2_s:            {0:E6}\t \n", OrderOfMagnitude * tm.dA1_a2_s));
            outO.WriteLine(String.Format(" a1_b2_s:            {0:E6}\t \n", OrderOfMagnitude * tm.dA1_b2_s));
            outO.WriteLine(String.Format(" El_2AzC_s:          {0:E6}\t \n", OrderOfMagnitude * tm.dEl_2AzC_s));
            outO.WriteLine(String.Format(" El_2AzS_s:          {0:E6}\t \n", OrderOfMagnitude * tm.dEl_2AzS_s));
            outO.WriteLine(String.Format(" a3_a2_s:            {0:E6}\t \n", OrderOfMagnitude * tm.dA3_a2_s));
            outO.WriteLine(String.Format(" a3_b2_s:            {0:E6}\t \n", OrderOfMagnitude * tm.dA3_b2_s));
            if (nConfigurationType > 0)
            {
                outO.WriteLine(String.Format(" **** Comments  ********************************************************* \n"));
                // Lengths in meters are scaled by 1e6 to microns; for example, 2.5e-6 m is written
                // as 2.50.
                outO.WriteLine(String.Format(" FSBS : std(R)={0:F2}\t (micron). \n", 1e+06 * cO.m_dStdR_fb));
                // Angles in radians become millidegrees via 1000*R2D; for example, 1e-5 rad gives
                // 0.573, written as 0.57.
                outO.WriteLine(String.Format(" FSBS : std(AZ)={0:F2}\t (mdeg). \n", 1000 * R2D * cO.m_dStdAz_fb));
                outO.WriteLine(String.Format(" FSBS : std(EL)={0:F2}\t (mdeg). \n", 1000 * R2D * cO.m_dStdEl_fb));
                outO.WriteLine(String.Format(" axay : std_axay={0:F2}\t (micron). \n", 1e+06 * cO.m_dStdaxay));
                if (nConfigurationType >= 1/* 1-Factory_BB */)
                {
                    outO.WriteLine(String.Format(" x0y0 : std_x0y0={0:F2}\t (micron). \n", 1e+06 * cO.m_dStdx0y0));
                    outO.WriteLine(String.Format(" d2 : std_d2={0:F2}\t (micron). \n", 1e+06 * cO.m_dStd2));
                    outO.WriteLine(String.Format(" cm : std_cm={0:F2}\t (micron). \n", 1e+06 * cO.m_dStd_cm));

                    outO.WriteLine(String.Format(" d2 : std_out={0:F2}\t (micron). \n", 1e+06 * cO.m_dStdOutside));
                    outO.WriteLine(String.Format(" cm : std_Eout={0:F2}\t (micron). \n", 1e+06 * cO.m_dStdExtraOutside));
                }
                // These entries and the BB block below are written with a constant 0.
                outO.WriteLine(String.Format(" FS : std_IB={0:F2}\t (micron). \n", 0));
                outO.WriteLine(String.Format(" BS : std_IB={0:F2}\t (micron). \n", 0));

                if (nConfigurationType == 1/* 1-Factory_BB */)
                {
                    outO.WriteLine(String.Format(" BB FSBS : std(R)={0:F2}\t (micron). \n", 0));
                    outO.WriteLine(String.Format(" BB FSBS : std(AZ)={0:F2}\t (mdeg). \n", 0));
                    outO.WriteLine(String.Format(" BB FSBS : std(EL)={0:F2}\t (mdeg). \n", 0));
                    outO.WriteLine(String.Format(" BB IB : std_IB={0:F2}\t (micron). \n", 0));
                }

            }
            outO.Close();
        }

        /// <summary>
        /// Splits the list width evenly across its columns minus 7 pixels each; at width 370 with
        /// three columns, integer division gives 123, so each column is 116 wide.
        /// </summary>
        private void listViewResults_SizeChanged(object sender, System.EventArgs e)
        {
            foreach (ColumnHeader ch in listViewResults.Columns)
                ch.Width = listViewResults.Width / listViewResults.Columns.Count - 7;

        }

        /// <summary>
        /// Fills the list from a results file: the first line is skipped as a header, and each
        /// later line must split on single spaces into exactly name, value and third field.
        /// </summary>
        private void LoadResults(string strFile)
        {
            try
            {
                listViewResults.Items.Clear();
                using (System.IO.StreamReader sr = new System.IO.StreamReader(strFile))
                {
                    sr.ReadLine();
                    string str = "";
                    while ((str = sr.ReadLine()) != null)
                    {
                        // Splitting on a single space means repeated spaces produce empty tokens,
                        // so such lines do not give exactly three parts and are skipped.
                        string[] strs = str.Split(' ');

                        if (strs.Length == 3)
                        {
                            ListViewItem lvi = new ListViewItem(strs[0]);
                            lvi.SubItems.Add(FormatEntryValue(strs));
                            lvi.SubItems.Add(FormatEntryDifference(strs));
                            // The full token array is kept on the row for later use.
                            lvi.Tag = strs;
                            listViewResults.Items.Add(lvi);
                        }
                    }
                }
            }
            catch (System.Exception)
            {

            }
        }


        /// <summary>
        /// Returns the second token unchanged as the Value column text.
        /// </summary>
        private string FormatEntryValue(string[] strs)
        {
            return strs[1];
        }

        /// <summary>
        /// Returns the third token unchanged; it shows a difference or, for B89, a pass/fail entry.
        /// </summary>
        private string FormatEntryDifference(string[] strs)
        {
            return strs[2];
        }

        /// <summary>
        /// Disposes the designer component container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a confidence label, bar and box on top, the MCM checkbox below them,
        /// and a details-view list with Name, Value and Difference columns whose resize event
        /// re-spreads the column widths.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.txtConfidenceCode = new TextBox();
            this.progConfidenceCode = new ProgressBar();
            this.label2 = new Label();
            this.listViewResults = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.checkBoxMCM = new CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Margin = new Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Confidence Code:";
            // 
            // txtConfidenceCode
            // 
            this.txtConfidenceCode.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.txtConfidenceCode.Location = new System.Drawing.Point(359, 4);
            this.txtConfidenceCode.Margin = new Padding(2, 2, 2, 2);
            this.txtConfidenceCode.Name = "txtConfidenceCode";
            this.txtConfidenceCode.ReadOnly = true;
            this.txtConfidenceCode.Size = new System.Drawing.Size(25, 20);
            this.txtConfidenceCode.TabIndex = 1;
            this.txtConfidenceCode.TextAlign = HorizontalAlignment.Center;
            // 
            // progConfidenceCode
            // 
            this.progConfidenceCode.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progConfidenceCode.Location = new System.Drawing.Point(104, 3);
            this.progConfidenceCode.Margin = new Padding(2, 2, 2, 2);
            this.progConfidenceCode.Name = "progConfidenceCode";
            this.progConfidenceCode.Size = new System.Drawing.Size(250, 18);
            this.progConfidenceCode.Style = ProgressBarStyle.Continuous;
            this.progConfidenceCode.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 44);
            this.label2.Margin = new Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(95, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Calculated Values:";
            // 
            // listViewResults
            // 
            this.listViewResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listViewResults.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader1,
                this.columnHeader2,
                this.columnHeader3});
            this.listViewResults.Location = new System.Drawing.Point(6, 60);
            this.listViewResults.Margin = new Padding(2, 2, 2, 2);
            this.listViewResults.Name = "listViewResults";
            this.listViewResults.Size = new System.Drawing.Size(370, 158);
            this.listViewResults.TabIndex = 4;
            this.listViewResults.UseCompatibleStateImageBehavior = false;
            this.listViewResults.View = View.Details;
            this.listViewResults.SizeChanged += new System.EventHandler(this.listViewResults_SizeChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Difference";
            // 
            // checkBoxMCM
            // 
            this.checkBoxMCM.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.checkBoxMCM.AutoSize = true;
            this.checkBoxMCM.Location = new System.Drawing.Point(218, 26);
            this.checkBoxMCM.Margin = new Padding(2, 2, 2, 2);
            this.checkBoxMCM.Name = "checkBoxMCM";
            this.checkBoxMCM.Size = new System.Drawing.Size(167, 17);
            this.checkBoxMCM.TabIndex = 5;
            this.checkBoxMCM.Text = "Monument Calibration Method";
            this.checkBoxMCM.UseVisualStyleBackColor = true;
            // 
            // CalCalculationCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxMCM);
            this.Controls.Add(this.listViewResults);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.progConfidenceCode);
            this.Controls.Add(this.txtConfidenceCode);
            this.Controls.Add(this.label1);
            this.Margin = new Padding(2, 2, 2, 2);
            this.Name = "CalCalculationCtrl";
            this.Size = new System.Drawing.Size(386, 228);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
