/*
 * Drives the calculation step of the calibration wizard through the Next button. While the data is
 * writable, a click runs a calculation: B89 verification, a monument fit when the MCM box is
 * checked, or PerformCalcs. It then shows the confidence code and lists the resulting parameter
 * file. After a successful calculation the data is read-only, and the next click accepts the
 * result: SetState(Saving) calls AcceptConfig, which stores the transaction id in _nIDWaiting and
 * starts the timeout timer. OnConfiguration later matches the controller's reply against that id.
 * DumpResults writes the mapper parameters and fit statistics to a text file.
 */
using AlbeNex.LR.UI6;

namespace AlbeNex.LR.UI5
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;

    using AlbeNex.LR.Comm;
    using AlbeNex.LR.Comm5;
    using AlbeNex.LR.Controller;
    using AlbeNex.LR.Controller6.Actions;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.Core6;
    using AlbeNex.LR.MathLib;

    /// <summary>
    /// Calculation control for Calibration Wizard
    /// </summary>
    internal partial class CalCalculationCtrl : CalCtrl
    {
        /// <summary>
        /// Confidence at or below this value disables the accept button after a calculation: with
        /// m_nConf of 90 the button is off, with 91 it stays on.
        /// </summary>
        const int MINIMUM_APPLICABLE_CONFIDENCE = 90;

        /// <summary>
        /// Calculation control states
        /// </summary>
        enum State
        {
            /// <summary>
            /// No controller transaction is pending and the controls are enabled.
            /// </summary>
            Ready,
            /// <summary>
            /// A configuration download is pending, the controls are disabled and the timeout timer
            /// waits for the reply.
            /// </summary>
            Saving
        }
        /// <summary>
        /// Read directly by the CurrentState getter but written only by SetState, so a value posted
        /// through the CurrentState setter appears here only after the UI thread runs it.
        /// </summary>
        State _currentState = State.Ready;

        // R and AZ/EL from control program are in mm, rad
        readonly double R2D = 180.0 / System.Math.PI;		// Change from rad to deg

        public CalCalculationCtrl()
        {
            this.InitializeComponent();
        }

        #region Abstract Overrides

        /// <summary>
        /// Picks the step description. While the data is writable it depends on whether the
        /// calculation inputs are ready; once a calculation has made the data read-only, the done
        /// text is shown.
        /// </summary>
        public override string Description
        {
            get
            {
                if (!this.CalData.IsReadOnly)
                {
                    if (this.CalcData.ReadyForCalcs)
                    {
                        return Properties.Resources.CalculationDesc;
                    }
                    else
                    {
                        return Properties.Resources.CalculationNotReadyDesc;
                    }
                }
                else
                {                   
                    return Properties.Resources.CalculationDoneDesc;
                }
            }
        }

        /// <summary>
        /// Typed view of the shared CalData; the cast throws InvalidCastException if this step is
        /// given any other data type.
        /// </summary>
        CalCalculationData CalcData { get { return (CalCalculationData)this.CalData; } }

        public override void OnActivating()
        {
            base.OnActivating();

            // B89 verification sets no confidence code in OnNextClicked, so the label, bar and box
            // are hidden. Other calibration types show them again, since the same control may be
            // activated again with another type.
            if (this.CalcData.ParentData.Settings.CalibrationType == CalType.B89Verifiction)
            {
                this.label1.Hide();
                this.progConfidenceCode.Hide();
                this.txtConfidenceCode.Hide();
            }
            else
            {
                this.label1.Show();
                this.progConfidenceCode.Show();
                this.txtConfidenceCode.Show();
            }

            // The MCM path is offered only at UserLevel.Bellerio.
            this.checkBoxMCM.Visible = (this.Controller.Session.CurrentUserLevel == UserLevel.Bellerio);

            // Each activation returns the step to its calculate stage: the Next button is
            // relabeled Calculate and enabled only once the calculation inputs are ready.
            this.CalData.IsReadOnly = false;

            if (!this.CalData.IsReadOnly)  
            {
                this.NextButton.Text = Properties.Resources.Calculate;
                this.NextButton.Enabled = this.CalcData.ReadyForCalcs;
            }
            else
            {
                this.NextButton.Text = Properties.Resources.AcceptCalibration;
            }

            // Called directly with no sender so the columns fit the current list width before any
            // resize event happens.
            listViewResults_SizeChanged(null, EventArgs.Empty);
        }

        public override void OnControllerConnect()
        {
            base.OnControllerConnect();
            // Subscribes to configuration replies so the answer to the SetConfig transaction sent
            // by AcceptConfig reaches OnConfiguration.
            this.Controller.OnConfiguration += new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(this.OnConfiguration);
        }

        public override void OnControllerDisconnect()
        {
            base.OnControllerDisconnect();
            // Removing with a new delegate works because delegates compare equal when their target
            // and method match; without this, replies would keep reaching a control that is no
            // longer connected.
            this.Controller.OnConfiguration -= new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(this.OnConfiguration);
        }

        /// <summary>
        /// Handles the controller's reply to a configuration download. Replies whose TransID
        /// differs from _nIDWaiting are ignored, which covers every reply while _nIDWaiting is -1
        /// in Ready. On success the data is backed up and the wizard form closed; on failure the
        /// error text is shown and the step returns to Ready.
        /// </summary>
        void OnConfiguration(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
        {
            // Prevent cross-thread calls
            if (this.InvokeRequired)
            {
                // Re-posts the same call with the same arguments onto the UI thread and returns,
                // so the rest of the method only runs where touching controls is allowed.
                this.BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(this.OnConfiguration), new object[] { sender, e });
                return;
            }

            // Check pending transaction
            if ((e != null) && (e.TransID == _nIDWaiting))
            {
                // Disable timeout
                if (this.timerTimeout != null)
                {
                    // The reply has arrived, so the timeout must not fire and offer a retry.
                    this.timerTimeout.Enabled = false;
                }

                // Check return value
                if (e.Success)
                {
                    // Queued rather than applied at once; SetState then clears _nIDWaiting and
                    // re-enables the controls.
                    this.CurrentState = State.Ready;
                    string sMessage = String.Format(Properties.Resources.AcceptCalSucceeded, ErrorLookup.ErrorToString(e.Error.ErrorCode));
                    MessageBox.Show(this, sMessage, Properties.Resources.Success, MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // Backup the measurements file
                    CalibrationForm calForm = this.ParentForm as CalibrationForm;
                    // The backup and close happen only when the parent is a CalibrationForm; under
                    // another parent the control just returns to Ready.
                    if (calForm != null)
                    {
                        calForm.Data.Backup();
                        this.ParentForm.Close();
                    }
                }
                else
                {
                    string sMessage = String.Format(Properties.Resources.AcceptCalFailed, ErrorLookup.ErrorToString(e.Error.ErrorCode));
                    MessageBox.Show(this, sMessage, Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.CurrentState = State.Ready;
                }
            }
        }

        /// <summary>
        /// Set state
        /// </summary>
        /// <param name="value">state</param>
        void SetState(State value)
        {
            // Is same?
            if (_currentState == value)
            {
                // A repeated transition is dropped, so posting Ready twice, or calling
                // SetState(Saving) while already saving, does not send a second configuration.
                return;
            }


            // Stored before the switch so CurrentState already reads Saving while AcceptConfig
            // runs.
            _currentState = value;

            // Determine new state
            switch (value)
            {
                // Ready stops the timer and restores the cursor and controls. It also resets
                // _nIDWaiting to -1, so a late reply to an abandoned transaction no longer matches
                // in OnConfiguration.
                case State.Ready:
                    {
                        // Done
                        this.timerTimeout.Enabled = false;
                        this.Cursor = Cursors.Default;
                        this.EnableAllControls(true);
                        // No transaction currently pending, set this for sure.
                        _nIDWaiting = -1;
                    }
                    break;

                case State.Saving:
                    {
                        // Saving
                        this.Cursor = Cursors.AppStarting;
                        this.EnableAllControls(false);
                        // AcceptConfig returns the transaction id to wait for, a negative error
                        // code, or 0 for B89 verification; the value is kept so OnConfiguration
                        // can match the reply.
                        _nIDWaiting = this.AcceptConfig();
                   }
                    break;
            }
        }

        /// <summary>
        /// Delegate type that lets the CurrentState setter post SetState through BeginInvoke.
        /// </summary>
        delegate void SetStateFunc(State value);

        State CurrentState
        {
            get { return _currentState; }
            // BeginInvoke queues SetState on the UI thread and returns at once, so reading
            // CurrentState right after setting it still gives the old state.
            set { this.BeginInvoke(new SetStateFunc(this.SetState), new object[] { value }); }
        }

        /// <summary>
        /// Sends the computed compensation to the controller and returns the transaction id. For
        /// B89 verification nothing is sent: the data is backed up, the spreadsheet import written
        /// and the form closed, and 0 is returned.
        /// </summary>
        int AcceptConfig()
        {
            // If B89 verification do not calculate or download anything to the controller
            if (CalcData.ParentData.Settings.CalibrationType == CalType.B89Verifiction)
            {
                CalibrationForm calForm = this.ParentForm as CalibrationForm;
                if (calForm != null)
                {
                    calForm.Data.Backup();
                    calForm.Data.WriteExcelImport();
                    this.ParentForm.Close();
                }

                return 0; // Must be ok
            }

            // Accept config
            this.CalcData.SetCfgValues();
            // SetConfig returns either the transaction id to wait for or a negative value that is
            // an error code; both are kept in _nIDWaiting.
            _nIDWaiting = this.Controller.SetConfig(this.CalcData.ParentData.Measurements.CompensationCfg);

            Session s = (Session)this.Controller.Session;
            // The session's calibration time is set whether or not SetConfig accepted the request.
            s.LastCalibrationTime = System.DateTime.Now;

            // Check
            if (_nIDWaiting < 0)
            {
                // A negative id is cast back to ClrError to look up its text.
                string sMessage = String.Format(Properties.Resources.AcceptCalFailed, ErrorLookup.ErrorToString((ClrError)_nIDWaiting));
                MessageBox.Show(this, sMessage, Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // Only a request that was sent starts the timer; timerTimeout_Tick handles the
                // case where no reply comes.
                this.timerTimeout.Enabled = true;
            }
            return _nIDWaiting;
        }

        /// <summary>
        /// While saving, the timer is stopped during the prompt so it cannot tick again. Retry
        /// restarts it and keeps waiting for the same transaction id. Cancel goes to Ready at once
        /// through SetState, which drops the pending id. In any other state the tick queues Ready
        /// through CurrentState.
        /// </summary>
        protected override void timerTimeout_Tick(object sender, EventArgs e)
        {
            base.timerTimeout_Tick(sender, e);
            if (this.CurrentState == State.Saving)
            {
                this.timerTimeout.Enabled = false;

                if (DialogResult.Retry == MessageBox.Show(this, Properties.Resources.TimeoutAcceptCal, Properties.Resources.TimeoutError,
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Information))
                {
                    this.timerTimeout.Enabled = true;
                }
                else
                {
                    this.SetState(State.Ready);
                }
            }
            else
            {
                this.CurrentState = State.Ready;
            }
        }
        #endregion

        /// <summary>
        /// The same button does two jobs. While the data is writable it calculates; after a
        /// successful calculation has made the data read-only, it accepts by starting the download
        /// through SetState(Saving). The method always returns false, so the wizard stays on this
        /// step.
        /// </summary>
        public override bool OnNextClicked()
        {

            // Reset on each click because the B89 branch renames this header to Pass/Fail.
            columnHeader3.Text = "Difference";

            if (this.CalData.IsReadOnly)
            {
                // Accept this config to controller
                this.SetState(State.Saving);
            }
            else
            {
                // Calculate!
                if (CalcData.ParentData.Settings.CalibrationType == CalType.B89Verifiction)
                {
                    // B89 results are read from the B89 log file, and the step turns read-only, so
                    // the next click reaches AcceptConfig's B89 branch.
                    this.CalcData.CalcB89();
                    this.NextButton.Enabled = false;
                    LoadResults(CalcData.ParentData.Settings.B89LogFile);
                    columnHeader3.Text = "Pass/Fail";
                    this.CalData.IsReadOnly = true;
                    this.NextButton.Text = AlbeNex.LR.UI5.Properties.Resources.B89Complete;
                    this.NextButton.Enabled = true;
                }
                else
                {
                    // Holds PerformCalcs' return code; only 0 counts as success in the checks
                    // below.
                    int nRetVal = -1;


                    // Builds two parallel lists: one target file per view, in the order inner
                    // views, outer view if present, then FBB views, each paired at the same index
                    // with a new AsiTransformationMatrix. Two inner views, an outer view and one
                    // FBB view give four entries in each list.
                    if (this.checkBoxMCM.Checked)
                    {
                        // Get Targets
                        List<CalDriveFile> targetFiles = new List<CalDriveFile>();
                        List<AsiTransformationMatrix> mats= new List<AsiTransformationMatrix>();
                        foreach (CalMeasViewInner iv in this.CalcData.ParentData.Measurements.InnerViews)
                        {
                            targetFiles.Add(iv.Targets);
                            mats.Add(new AsiTransformationMatrix());
                        }
                        if (this.CalcData.ParentData.Measurements.OuterView != null)
                        {
                            targetFiles.Add(this.CalcData.ParentData.Measurements.OuterView.Targets);
                            mats.Add(new AsiTransformationMatrix());
                        }
                        foreach (CalMeasViewFBB fbbView in this.CalcData.ParentData.Measurements.FBBViews)
                        {
                            targetFiles.Add(fbbView.Targets);
                            mats.Add(new AsiTransformationMatrix());
                        }

                        // An empty compensation configuration for the controller's firmware, which
                        // EvaluateMCMInternal fills.
                        CfgCompensation cfg = new CfgCompensation(this.Controller.Session.FirmwareVersion);

                        double confid = 0;
                        List<CalibrationControlPt> pts;
                        CalibrationParameters actualParams;
                        if (MCMCalibrationAction.EvaluateMCMInternal(this.Controller.Session, this.CalcData.Mapper, targetFiles, mats,
                            cfg,
                            out pts, out actualParams, out confid))
                        {
                            // The filled configuration is loaded into the mapper. The confidence
                            // is rounded to an int (Convert.ToInt32 rounds halves to even, so 89.5
                            // becomes 90) and the type switched to FactoryAngle. The parameter
                            // file is then written to EmbParamDeltaFile, the file LoadResults
                            // reads.
                            this.CalcData.Mapper.FromCfgCompensation(cfg);
                            this.CalcData.CompOut.m_nConf = Convert.ToInt32(confid);
                            this.CalcData.ParentData.Settings.CalibrationType = CalType.FactoryAngle;
                            this.CalcData.CreateImportFileFull(this.CalcData.ParentData.Settings.EmbParamDeltaFile);
                        }
                    }
                    else
                    {
                        // The flag passed is true when the controller firmware is at or below
                        // CfgCompensation.MaxSixHarmonicsFirmwareVersion.
                        nRetVal = CalcData.PerformCalcs(this.Controller.Session.FirmwareVersion <= CfgCompensation.MaxSixHarmonicsFirmwareVersion);
                    }

                    if (nRetVal != 0) 
                    {
                        // A nonzero code is shown in the message and the confidence reset to 0, so
                        // the box and bar below show 0.
                        MessageBox.Show(this, String.Format(Properties.Resources.CalCalcFailed, nRetVal), Properties.Resources.CLRError, 
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.CalcData.CompOut.m_nConf = 0;
                    }

                    this.txtConfidenceCode.Text = this.CalcData.CompOut.m_nConf.ToString();
                    // The bar keeps its default 0 to 100 range and throws on values outside it, so
                    // the confidence is clamped: 105 shows full and -3 empty, while the text box
                    // shows the raw number.
                    this.progConfidenceCode.Value = System.Math.Max(0, System.Math.Min(100, this.CalcData.CompOut.m_nConf));

                    if (nRetVal == 0)
                    {
                        // Lists the parameter file written by the calculation, then makes the step
                        // read-only so the next click accepts the calibration.
                        LoadResults(this.CalcData.ParentData.Settings.EmbParamDeltaFile);
                        MessageBox.Show(this, String.Format(Properties.Resources.CalCalcSucceeded, this.CalcData.CompOut.m_nConf),
                            Properties.Resources.Success, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.NextButton.Text = Properties.Resources.Calculate;
                        this.CalData.IsReadOnly = true;
                        this.NextButton.Text = Properties.Resources.AcceptCalibration;

                        // A low-confidence result can be viewed but not accepted; the button stays
                        // off until OnActivating re-enables it for a new calculation.
                        if (this.CalcData.CompOut.m_nConf <= MINIMUM_APPLICABLE_CONFIDENCE)
                        {
                            this.NextButton.Enabled = false;
                            MessageBox.Show(AlbeNex.LR.UI5.Properties.Resources.LowConfidenceText, AlbeNex.LR.UI5.Properties.Resources.LowConfidenceCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }

            // Tell wizard NO, user must click again
            return false;
        }

        /// <summary>
        /// Both deactivation overrides only forward to the base class.
        /// </summary>
        public override bool OnDeactivating(bool bCommitting)
        {
            return base.OnDeactivating(bCommitting);
        }

        public override void OnDeactivated(bool bCommit)
        {
            base.OnDeactivated(bCommit);
        }
        #region Export
        /// <summary>
        /// Writes the mapper's compensation parameters and, for angle calibrations, fit statistics
        /// to a text file. Each value uses the E6 format, so 0.00123 becomes 1.230000E-003. Every
        /// entry is followed by a blank line because the text ends in \n and WriteLine adds another
        /// line break.
        /// </summary>
        void DumpResults(String strFname)
        {
            StreamWriter outs = new StreamWriter(strFname);

            TMapper pMapper = this.CalcData.Mapper;
            CompOut compOut = this.CalcData.CompOut;

            // angleType is 1 for FactoryAngle, 2 for Angle and 0 otherwise. 0 leaves out the
            // Comments section, and only 1 adds the BB lines.
            int angleType = 0;
            if (this.CalcData.ParentData.Settings.CalibrationType == CalType.FactoryAngle)
            {
                angleType = 1; // factory with angle
            }
            else if (this.CalcData.ParentData.Settings.CalibrationType == CalType.Angle)
            {
                angleType = 2; // customer with angle
            }

            // With this factor at 1.0, the angular parameters are written in the mapper's own
            // units.
            double rad2deg = 1.0;

            // output
            outs.WriteLine(String.Format(" a1:                 {0:E6}\t \n", rad2deg * pMapper.dA1));
            outs.WriteLine(String.Format(" a1_a1:              {0:E6}\t \n", rad2deg * pMapper.dA1_a1));
            outs.WriteLine(String.Format(" a1_b1:              {0:E6}\t \n", rad2deg * pMapper.dA1_b1));
            outs.WriteLine(String.Format(" a1_a2:              {0:E6}\t \n", rad2deg * pMapper.dA1_a2));
            outs.WriteLine(String.Format(" a1_b2:              {0:E6}\t \n", rad2deg * pMapper.dA1_b2));
            outs.WriteLine(String.Format(" a1_a3:              {0:E6}\t \n", rad2deg * pMapper.dA1_a3));
            outs.WriteLine(String.Format(" a1_b3:              {0:E6}\t \n", rad2deg * pMapper.dA1_b3));
            outs.WriteLine(String.Format(" a1_a4:              {0:E6}\t \n", rad2deg * pMapper.dA1_a4));
            outs.WriteLine(String.Format(" a1_b4:              {0:E6}\t \n", rad2deg * pMapper.dA1_b4));
            outs.WriteLine(String.Format(" a1_a5:              {0:E6}\t \n", rad2deg * pMapper.dA1_a5));
            outs.WriteLine(String.Format(" a1_b5:              {0:E6}\t \n", rad2deg * pMapper.dA1_b5));
            outs.WriteLine(String.Format(" a1_a6:              {0:E6}\t \n", rad2deg * pMapper.dA1_a6));
            outs.WriteLine(String.Format(" a1_b6:              {0:E6}\t \n", rad2deg * pMapper.dA1_b6));
            outs.WriteLine(String.Format(" a1_a7:              {0:E6}\t \n", rad2deg * pMapper.dA1_a7));
            outs.WriteLine(String.Format(" a1_b7:              {0:E6}\t \n", rad2deg * pMapper.dA1_b7));
            outs.WriteLine(String.Format(" a1_a8:              {0:E6}\t \n", rad2deg * pMapper.dA1_a8));
            outs.WriteLine(String.Format(" a1_b8:              {0:E6}\t \n", rad2deg * pMapper.dA1_b8));
            outs.WriteLine(String.Format(" a1_a9:              {0:E6}\t \n", rad2deg * pMapper.dA1_a9));
            outs.WriteLine(String.Format(" a1_b9:              {0:E6}\t \n", rad2deg * pMapper.dA1_b9));

            outs.WriteLine(String.Format(" a2:                 {0:E6}\t \n", rad2deg * pMapper.dA2));
            outs.WriteLine(String.Format(" a2_a3:              {0:E6}\t \n", rad2deg * pMapper.dA2_a3));
            outs.WriteLine(String.Format(" a2_b3:              {0:E6}\t \n", rad2deg * pMapper.dA2_b3));
            outs.WriteLine(String.Format(" a2_a5:              {0:E6}\t \n", rad2deg * pMapper.dA2_a5));
            outs.WriteLine(String.Format(" a2_b5:              {0:E6}\t \n", rad2deg * pMapper.dA2_b5));
            outs.WriteLine(String.Format(" a2_a7:              {0:E6}\t \n", rad2deg * pMapper.dA2_a7));
            outs.WriteLine(String.Format(" a2_b7:              {0:E6}\t \n", rad2deg * pMapper.dA2_b7));
            outs.WriteLine(String.Format(" a2_a9:              {0:E6}\t \n", rad2deg * pMapper.dA2_a9));
            outs.WriteLine(String.Format(" a2_b9:              {0:E6}\t \n", rad2deg * pMapper.dA2_b9));

            outs.WriteLine(String.Format(" a3:                 {0:E6}\t \n", rad2deg * pMapper.dA3));
            outs.WriteLine(String.Format(" a3_a1:              {0:E6}\t \n", rad2deg * pMapper.dA3_a1));
            outs.WriteLine(String.Format(" a3_b1:              {0:E6}\t \n", rad2deg * pMapper.dA3_b1));
            outs.WriteLine(String.Format(" a3_a2:              {0:E6}\t \n", rad2deg * pMapper.dA3_a2));
            outs.WriteLine(String.Format(" a3_b2:              {0:E6}\t \n", rad2deg * pMapper.dA3_b2));
            outs.WriteLine(String.Format(" a3_a3:              {0:E6}\t \n", rad2deg * pMapper.dA3_a3));
            outs.WriteLine(String.Format(" a3_b3:              {0:E6}\t \n", rad2deg * pMapper.dA3_b3));
            outs.WriteLine(String.Format(" a3_a4:              {0:E6}\t \n", rad2deg * pMapper.dA3_a4));
            outs.WriteLine(String.Format(" a3_b4:              {0:E6}\t \n", rad2deg * pMapper.dA3_b4));
            outs.WriteLine(String.Format(" a3_a5:              {0:E6}\t \n", rad2deg * pMapper.dA3_a5));
            outs.WriteLine(String.Format(" a3_b5:              {0:E6}\t \n", rad2deg * pMapper.dA3_b5));
            outs.WriteLine(String.Format(" a3_a6:              {0:E6}\t \n", rad2deg * pMapper.dA3_a6));
            outs.WriteLine(String.Format(" a3_b6:              {0:E6}\t \n", rad2deg * pMapper.dA3_b6));
            outs.WriteLine(String.Format(" a3_a7:              {0:E6}\t \n", rad2deg * pMapper.dA3_a7));
            outs.WriteLine(String.Format(" a3_b7:              {0:E6}\t \n", rad2deg * pMapper.dA3_b7));
            outs.WriteLine(String.Format(" a3_a8:              {0:E6}\t \n", rad2deg * pMapper.dA3_a8));
            outs.WriteLine(String.Format(" a3_b8:              {0:E6}\t \n", rad2deg * pMapper.dA3_b8));
            outs.WriteLine(String.Format(" a3_a9:              {0:E6}\t \n", rad2deg * pMapper.dA3_a9));
            outs.WriteLine(String.Format(" a3_b9:              {0:E6}\t \n", rad2deg * pMapper.dA3_b9));

            outs.WriteLine(String.Format(" ax:                 {0:E6}\t \n", rad2deg * pMapper.dAx));
            outs.WriteLine(String.Format(" ay:                 {0:E6}\t \n", rad2deg * pMapper.dAy));
            outs.WriteLine(String.Format(" d1:                 {0:E6}\t \n", pMapper.dD1));
            outs.WriteLine(String.Format(" d2:                 {0:E6}\t \n", pMapper.dD2));
            outs.WriteLine(String.Format(" d2_a1:              {0:E6}\t \n", pMapper.dD2_a1));
            outs.WriteLine(String.Format(" d2_b1:              {0:E6}\t \n", pMapper.dD2_b1));
            outs.WriteLine(String.Format(" x0:                 {0:E6}\t \n", pMapper.dX0));
            outs.WriteLine(String.Format(" y0:                 {0:E6}\t \n", pMapper.dY0));
            outs.WriteLine(String.Format(" Az_AzC:             {0:E6}\t \n", rad2deg * pMapper.dAz_AzC));
            outs.WriteLine(String.Format(" Az_AzS:             {0:E6}\t \n", rad2deg * pMapper.dAz_AzS));
            outs.WriteLine(String.Format(" Az_2AzC:            {0:E6}\t \n", rad2deg * pMapper.dAz_2AzC));
            outs.WriteLine(String.Format(" Az_2AzS:            {0:E6}\t \n", rad2deg * pMapper.dAz_2AzS));
            outs.WriteLine(String.Format(" Az_3AzC:            {0:E6}\t \n", rad2deg * pMapper.dAz_3AzC));
            outs.WriteLine(String.Format(" Az_3AzS:            {0:E6}\t \n", rad2deg * pMapper.dAz_3AzS));
            outs.WriteLine(String.Format(" Az_4AzC:            {0:E6}\t \n", rad2deg * pMapper.dAz_4AzC));
            outs.WriteLine(String.Format(" Az_4AzS:            {0:E6}\t \n", rad2deg * pMapper.dAz_4AzS));
            outs.WriteLine(String.Format(" Az_5AzC:            {0:E6}\t \n", rad2deg * pMapper.dAz_5AzC));
            outs.WriteLine(String.Format(" Az_5AzS:            {0:E6}\t \n", rad2deg * pMapper.dAz_5AzS));
            outs.WriteLine(String.Format(" Az_6AzC:            {0:E6}\t \n", rad2deg * pMapper.dAz_6AzC));
            outs.WriteLine(String.Format(" Az_6AzS:            {0:E6}\t \n", rad2deg * pMapper.dAz_6AzS));
            outs.WriteLine(String.Format(" Az_7AzC:            {0:E6}\t \n", rad2deg * pMapper.dAz_7AzC));
            outs.WriteLine(String.Format(" Az_7AzS:            {0:E6}\t \n", rad2deg * pMapper.dAz_7AzS));
            outs.WriteLine(String.Format(" Az_8AzC:            {0:E6}\t \n", rad2deg * pMapper.dAz_8AzC));
            outs.WriteLine(String.Format(" Az_8AzS:            {0:E6}\t \n", rad2deg * pMapper.dAz_8AzS));
            outs.WriteLine(String.Format(" Az_9AzC:            {0:E6}\t \n", rad2deg * pMapper.dAz_9AzC));
            outs.WriteLine(String.Format(" Az_9AzS:            {0:E6}\t \n", rad2deg * pMapper.dAz_9AzS));
            outs.WriteLine(String.Format(" El_2AzC:            {0:E6}\t \n", rad2deg * pMapper.dEl_2AzC));
            outs.WriteLine(String.Format(" El_2AzS:            {0:E6}\t \n", rad2deg * pMapper.dEl_2AzS));
            outs.WriteLine(String.Format(" El_4AzC:            {0:E6}\t \n", rad2deg * pMapper.dEl_4AzC));
            outs.WriteLine(String.Format(" El_4AzS:            {0:E6}\t \n", rad2deg * pMapper.dEl_4AzS));
            outs.WriteLine(String.Format(" El_6AzC:            {0:E6}\t \n", rad2deg * pMapper.dEl_6AzC));
            outs.WriteLine(String.Format(" El_6AzS:            {0:E6}\t \n", rad2deg * pMapper.dEl_6AzS));
            outs.WriteLine(String.Format(" El_8AzC:            {0:E6}\t \n", rad2deg * pMapper.dEl_8AzC));
            outs.WriteLine(String.Format(" El_8AzS:            {0:E6}\t \n", rad2deg * pMapper.dEl_8AzS));
            outs.WriteLine(String.Format(" El_ElS:             {0:E6}\t \n", rad2deg * pMapper.dEl_ElS));
            outs.WriteLine(String.Format(" El_ElC:             {0:E6}\t \n", rad2deg * pMapper.dEl_ElC));


            outs.WriteLine(String.Format(" b_plus:             {0:E6}\t \n", pMapper.dB_plus));
            outs.WriteLine(String.Format(" a_plus:             {0:E6}\t \n", pMapper.dA_plus));
            outs.WriteLine(String.Format(" d_plus:             {0:E6}\t \n", pMapper.dD_plus));
            outs.WriteLine(String.Format(" b_minus:            {0:E6}\t \n", pMapper.dB_minus));
            outs.WriteLine(String.Format(" a_minus:            {0:E6}\t \n", pMapper.dA_minus));
            outs.WriteLine(String.Format(" c_minus:            {0:E6}\t \n", rad2deg * pMapper.dC_minus));
            outs.WriteLine(String.Format(" d_minus:            {0:E6}\t \n", pMapper.dD_minus));
            outs.WriteLine(String.Format(" Tc:                 {0:E6}\t \n", pMapper.dTc));
            outs.WriteLine(String.Format(" ax_s:               {0:E6}\t \n", rad2deg * pMapper.dAx_s));
            outs.WriteLine(String.Format(" ay_s:               {0:E6}\t \n", rad2deg * pMapper.dAy_s));
            outs.WriteLine(String.Format(" d2_s:               {0:E6}\t \n", pMapper.dD2_s));
            outs.WriteLine(String.Format(" Az_AzC_s:           {0:E6}\t \n", rad2deg * pMapper.dAz_AzC_s));
            outs.WriteLine(String.Format(" Az_AzS_s:           {0:E6}\t \n", rad2deg * pMapper.dAz_AzS_s));
            outs.WriteLine(String.Format(" El_ElS_s:           {0:E6}\t \n", rad2deg * pMapper.dEl_ElS_s));
            outs.WriteLine(String.Format(" El_ElC_s:           {0:E6}\t \n", rad2deg * pMapper.dEl_ElC_s));

            outs.WriteLine(String.Format(" a1_s:               {0:E6}\t \n", rad2deg * pMapper.dA1_s));
            outs.WriteLine(String.Format(" a2_s:               {0:E6}\t \n", rad2deg * pMapper.dA2_s));
            outs.WriteLine(String.Format(" a3_s:               {0:E6}\t \n", rad2deg * pMapper.dA3_s));
            outs.WriteLine(String.Format(" a1_a2_s:            {0:E6}\t \n", rad2deg * pMapper.dA1_a2_s));
            outs.WriteLine(String.Format(" a1_b2_s:            {0:E6}\t \n", rad2deg * pMapper.dA1_b2_s));
            outs.WriteLine(String.Format(" El_2AzC_s:          {0:E6}\t \n", rad2deg * pMapper.dEl_2AzC_s));
            outs.WriteLine(String.Format(" El_2AzS_s:          {0:E6}\t \n", rad2deg * pMapper.dEl_2AzS_s));
            outs.WriteLine(String.Format(" a3_a2_s:            {0:E6}\t \n", rad2deg * pMapper.dA3_a2_s));
            outs.WriteLine(String.Format(" a3_b2_s:            {0:E6}\t \n", rad2deg * pMapper.dA3_b2_s));

            if (angleType > 0)
            {
                outs.WriteLine(String.Format(" **** Comments  ********************************************************* \n"));



                // Statistics are scaled and written with two decimals: lengths by 1000000, angles
                // by 1000 * R2D. For example 0.0001 rad gives 0.0001 × 57.2958 × 1000 ≈ 5.73
                // millidegrees.
                outs.WriteLine(String.Format(" FSBS : std(R)={0:F2}\t (micron). \n", 1000000 * compOut.m_dStdR_fb));
                outs.WriteLine(String.Format(" FSBS : std(AZ)={0:F2}\t (mdeg). \n", 1000 * R2D * compOut.m_dStdAz_fb));
                outs.WriteLine(String.Format(" FSBS : std(EL)={0:F2}\t (mdeg). \n", 1000 * R2D * compOut.m_dStdEl_fb));

                outs.WriteLine(String.Format(" axay : std_axay={0:F2}\t (micron). \n", 1000000 * compOut.m_dStdaxay));

                if (angleType >= 1)
                {
                    outs.WriteLine(String.Format(" x0y0 : std_x0y0={0:F2}\t (micron). \n", 1000000 * compOut.m_dStdx0y0));
                    outs.WriteLine(String.Format(" d2 : std_d2={0:F2}\t (micron). \n", 1000000 * compOut.m_dStd2));
                    outs.WriteLine(String.Format(" cm : std_cm={0:F2}\t (micron). \n", 1000000 * compOut.m_dStd_cm));
                    outs.WriteLine(String.Format(" d2 : std_out={0:F2}\t (micron). \n", 1000000 * compOut.m_dStdOutside));
                    outs.WriteLine(String.Format(" cm : std_Eout={0:F2}\t (micron). \n", 1000000 * compOut.m_dStdExtraOutside));
                }
                // These lines always write 0.
                outs.WriteLine(String.Format(" FS : std_IB={0:F2}\t (micron). \n", 0));
                outs.WriteLine(String.Format(" BS : std_IB={0:F2}\t (micron). \n", 0));

                if (angleType == 1)
                {
                    outs.WriteLine(String.Format(" BB FSBS : std(R)={0:F2}\t (micron). \n", 0));
                    outs.WriteLine(String.Format(" BB FSBS : std(AZ)={0:F2}\t (mdeg). \n", 0));
                    outs.WriteLine(String.Format(" BB FSBS : std(EL)={0:F2}\t (mdeg). \n", 0));
                    outs.WriteLine(String.Format(" BB IB : std_IB={0:F2}\t (micron). \n", 0));
                }
            }

            // Close flushes the buffered text to the file.
            outs.Close();
        }

        #endregion

        #region MFC Calibration
        /// <summary>
        /// Divides the list width evenly over the columns, less 7 pixels each, with integer
        /// division: 432 pixels over 3 columns gives 137 per column. With no columns the loop body
        /// never runs, so there is no division by zero.
        /// </summary>
        void listViewResults_SizeChanged(object sender, EventArgs e)
        {
            foreach (ColumnHeader header in this.listViewResults.Columns)
            {
                header.Width = listViewResults.Width / listViewResults.Columns.Count - 7;
            }
        }

        /// <summary>
        /// Replaces the list contents with the rows of strFile. The first line is skipped; each
        /// later line is split on single spaces and kept only if it gives exactly three parts:
        /// name, value and difference. So "a1 0.0012 0.0003" becomes one row, while a line with a
        /// doubled space yields an empty part and is dropped. Any exception, such as a missing
        /// file, is caught and ignored, leaving the list cleared or partly filled.
        /// </summary>
        void LoadResults(String strFile)
        {
            try
            {
                listViewResults.Items.Clear();

                using (StreamReader st = new StreamReader(strFile))
                {
                    string str = st.ReadLine(); // empty
                    while ((str = st.ReadLine()) != null)
                    {
                        // Break line into substrings
                        string[] strs = str.Split(' ');
                        if (strs.Length == 3)
                        {
                            ListViewItem item = new ListViewItem(strs[0]);
                            item.SubItems.Add(this.FormatEntryValue(strs));
                            item.SubItems.Add(this.FormatEntryDifference(strs));
                            // The split parts are kept on the item for later lookup.
                            item.Tag = strs;

                            listViewResults.Items.Add(item);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the second part of a split line unchanged; LoadResults only calls it with
        /// three-part arrays.
        /// </summary>
        string FormatEntryValue(string[] strs)
        {
            return strs[1];
        }

        /// <summary>
        /// Returns the third part unchanged, shown under Difference or, after a B89 run, under
        /// Pass/Fail.
        /// </summary>
        string FormatEntryDifference(string[] strs)
        {
            return strs[2];
        } 
        #endregion
    }
}
