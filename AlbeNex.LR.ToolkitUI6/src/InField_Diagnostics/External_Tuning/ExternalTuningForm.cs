/*
 * A Windows Forms dialog for tuning the azimuth, elevation and focus-stage control parameters of a
 * connected scanner, moving those axes, and capturing and plotting their motion. The Load handler
 * checks the scanner's motion-control and firmware versions, and drops into a load-data-only mode
 * when either is too old, disabling the tuning and position groups. Long operations run on worker
 * threads. Parameter work goes through ControlParameterAccess and motion capture through
 * MotionDataCollector, and both report back through OnAvailable events, which the form marshals to
 * the UI thread. Capture threads block on _motionEventBlocker until
 * MotionDataCollector_OnAvailable records the outcome and sets it, then queue plot and result
 * updates. Compensations are switched off while tuning and restored when the form closes.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.ToolkitUI6;
using AlbeNex.LR.ToolkitUI6.Properties;
using AlbeNex.LR.UI;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
    internal partial class ExternalTuningForm : CLRFormBase
    {
        #region Private Members

        /// <summary>
        /// Holds the current PID objects for each axis, which the property grid edits in place, and
        /// sends, commits, restores or downloads them; it reports each outcome through
        /// ControlParameterAccess_OnAvailable.
        /// </summary>
        private ControlParameterAccess _controlParameterAccess;
        /// <summary>
        /// Handshake between the capture worker threads and MotionDataCollector_OnAvailable: a
        /// worker calls Reset, starts a collector operation, then waits in WaitOne until the
        /// handler has stored _motionSuccess and _motionFile and called Set.
        /// </summary>
        private AutoResetEvent _motionEventBlocker = new AutoResetEvent(false);
        /// <summary>
        /// Axis that Step and Jitter exercise; it follows the combo box selection through
        /// cbxCurrentAxis_SelectedIndexChanged.
        /// </summary>
        private AxisType _currentAxis = AxisType.Azimuth;
        private MotionDataCollector _motionDataCollector;
        /// <summary>
        /// Compensation setting in force before Load switched compensations off; FormClosing writes
        /// it back.
        /// </summary>
        private Compensation _intialComp;
        /// <summary>
        /// Focus-stage limits in counts, used to validate Set Position and focus steps;
        /// OnFocusStage replaces these defaults with the controller's reported MinFocus and
        /// MaxFocus.
        /// </summary>
        private int _minFocusStage = 0;
        private int _maxFocusStage = 6000;
        /// <summary>
        /// Last raw position reported by OnPosition and OnFocusStage; _focus is the base position
        /// for the focus-step range check in Step_Click.
        /// </summary>
        private double _az = 0.0;
        private double _el = 0.0;
        private int _focus = 0;
        /// <summary>
        /// Outcome of the most recent collector operation, written on the UI thread before
        /// _motionEventBlocker is set, and read by the worker after WaitOne returns.
        /// </summary>
        private bool _motionSuccess = false;
        /// <summary>
        /// Outcome of the most recent parameter operation, as stored by
        /// ControlParameterAccess_OnAvailable; btnClose_Click reads it after a commit.
        /// </summary>
        private bool _parameterSuccess = false;
        /// <summary>
        /// Selects which slice of the captured data UpdatePlot draws. PlotChange is attached only
        /// after the initial radio selections in Load, so this field keeps the enum's default value
        /// until a plot-area radio button changes.
        /// </summary>
        private MotionData.MotionArea _motionArea;
        /// <summary>
        /// Path of the motion data file to read or save. A successful capture event or the Load
        /// dialog sets it, and a failed collector event clears it; an empty value tells
        /// btnSave_Click that there is nothing to save.
        /// </summary>
        private string _motionFile = string.Empty;
        /// <summary>
        /// True when the form may only load and view saved motion data. Version checks in Load set
        /// it, and so do failures reported while _initializing is still true.
        /// </summary>
        private bool _loadDataOnly = false;
        /// <summary>
        /// True until Load finishes; the OnAvailable handlers treat failures seen during this
        /// window as a reason to switch to load-only mode.
        /// </summary>
        private bool _initializing = true;

        /// <summary>
        /// Delegate types used with BeginInvoke to run form methods on the UI thread from worker
        /// threads.
        /// </summary>
        private delegate void AxisDelegate(AxisType axis);
        private delegate void BoolDelegate(bool value);
        private delegate void ExceptionDelegate(Exception ex);
        private delegate void NoParamDelegate();

        #endregion

        #region Constructor

        public ExternalTuningForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Form Handlers

        /// <summary>
        /// The checks below run in order and each one can set _loadDataOnly independently, so a
        /// scanner that fails both the motion-control and firmware checks shows both warnings.
        /// </summary>
        private void ExternalTuningForm_Load(object sender, EventArgs e)
        {
            //Check Product/Firmware
            switch (_session.FirmwareVersion.ScannerType)
            {
                // For these scanner types the motion-control version must not be older than 3.4
                // with the given build date; CompareTo below zero means older.
                case ScannerType.NSR:
                case ScannerType.NSX:
                    {
                        if (_session.MotionControlVersion.CompareTo(new MotionControlVersion(3, 4, 2010, 06, 25)) < 0)
                        {
                            MessageBox.Show(this, Resources.MCEVersionWarning, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            _loadDataOnly = true;
                        }
                    }
                    break;
                // These scanner types need motion-control version 4.3 or newer with the same build
                // date.
                case ScannerType.LV:
                case ScannerType.LC20D:
                case ScannerType.LC15D:
                case ScannerType.LC15Dx:
                    {
                        if (_session.MotionControlVersion.CompareTo(new MotionControlVersion(4, 3, 2010, 06, 25)) < 0)
                        {
                            MessageBox.Show(this, Resources.MCEVersionWarning, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            _loadDataOnly = true;
                        }
                    }
                    break;
                // Any scanner type not listed above is treated as unsupported and forced into
                // load-only mode without a version comparison.
                default:
                    {
                        MessageBox.Show(this, Resources.MCEVersionWarning, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        _loadDataOnly = true;
                    }
                    break;
            }

            // Firmware older than 6.0.0 also forces load-only mode, whatever the scanner type.
            if (_session.FirmwareVersion.CompareTo(new FirmwareVersion(ScannerType.Unknown, 6, 0, 0, FirmwareReleaseType.Bootloader)) < 0)
            {
                MessageBox.Show(this, Resources.FirmwareVersionWarning, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                _loadDataOnly = true;
            }

            //Initialize Motion Data Collector
            _motionDataCollector = new MotionDataCollector(this.Controller);
            // The handler is attached before Initialize, so any OnAvailable raised during
            // initialization reaches it; a failure that arrives while _initializing is true
            // switches the form to load-only.
            _motionDataCollector.OnAvailable += MotionDataCollector_OnAvailable;
            _motionDataCollector.Initialize();

            //Initailize Control Parameter Accessor
            _controlParameterAccess = new ControlParameterAccess(this.Controller);
            // The handler is attached before Initialize for the same reason; it re-enables the
            // form once the parameter read reports back.
            _controlParameterAccess.OnAvailable += ControlParameterAccess_OnAvailable;

            //Read Controller Parameters
            if (!_loadDataOnly)
            {
                // Controls stay disabled until ControlParameterAccess_OnAvailable calls
                // SetFormStatus(true) after the parameter read.
                SetFormStatus(false);
                _controlParameterAccess.Initialize();
            }


            //initialize radio button logic
            rbtnActCom.Checked = true;
            // These initial selections are made before EnablePlotChange attaches PlotChange, so
            // they do not trigger a replot of an empty chart.
            rbtnPlotAll.Checked = true;
            EnablePlotChange(true);

            //Set Up Legend
            Bitmap bitmapLegend;
            // The starting legend matches the default Actual and Command plot type selected above.
            bitmapLegend = chartMotion.GenerateLegendBitmap(new string[] { Resources.Actual, Resources.Command });
            this.pictureBoxLegend.Image = bitmapLegend;

            // In load-only mode the controller events are never subscribed and compensations are
            // left unchanged; FormClosing applies the same flag so that it only undoes what was
            // done here.
            if (_loadDataOnly)
            {
                SetOnlyLoadDataForm();
                _initializing = false;
                return;
            }

            //Add Event Handlers
            this.Controller.OnPosition += OnPosition;
            this.Controller.OnFocusStage += OnFocusStage;
            // These handlers are subscribed before the checkboxes below are checked. Each checkbox
            // starts unchecked, so setting it raises CheckedChanged, which sends SetAmplifier, and
            // the reply must reach OnSetAmplifier to re-enable the form.
            this.Controller.OnSetAmplifier += OnSetAmplifier;

            //Set Up Checkboxes
            chkboxAzimuth.Checked = true;
            chkboxElevation.Checked = true;
            chkboxFocusStage.Checked = true;

            //Fill Position and Motor Controls
            SetFormStatus(false);
            // This call runs synchronously on the UI thread, so UpdatePosition takes its direct
            // SetFormStatus(true) branch when it finishes.
            UpdatePosition();

            //Set Up Parameter Grid
            cbxCurrentAxis.DataSource = Enum.GetValues(typeof(AxisType));
            // Binding to the enum values makes SelectedValue an AxisType. Index 1 is the second
            // value returned by Enum.GetValues, and its SelectedIndexChanged loads the PID grid
            // and step field for that axis.
            cbxCurrentAxis.SelectedIndex = 1;

            //Fill Tuning and Data Collection
            txtStepAzEl.Text = this.Session.Prefs.DisplayFormat.FormatAngleToString(.01);
            txtStepFs.Text = 100.ToString();

            //Turn off compensations while tuning
            _intialComp = _session.Prefs.Compensations;
            _session.Prefs.Compensations = Compensation.Off;

            // Cleared before the final enable, so failures reported from here on no longer
            // downgrade the form to load-only.
            _initializing = false;

            SetFormStatus(true);
        }

        /// <summary>
        /// Asks the controller for position and focus stage. The values come back through
        /// OnPosition and OnFocusStage, which fill the text boxes. This method is called from a
        /// worker thread (Get Position, SetPosition) and from Load on the UI thread.
        /// </summary>
        private void UpdatePosition()
        {
            ExceptionDelegate ExceptionDel = new ExceptionDelegate(NotifyUser);

            try
            {
                // Spins without sleeping until the session reports it is not busy, so that each
                // request goes out only when no other transaction is pending.
                while (this.Session.IsBusy) { }
                this.Controller.SynchronousCallWrapper.GetPosition();

                while (this.Session.IsBusy) { }
                this.Controller.SynchronousCallWrapper.GetFocusStage();
            }
            catch (Exception ex)
            {
                // BeginInvoke shows the error on the UI thread without blocking the calling
                // thread.
                this.BeginInvoke(ExceptionDel, ex);
                MError.Dismiss(ex);
            }
            finally
            {
                // The branch is needed because this method can run on either thread; the finally
                // block re-enables the form whether the calls succeeded or threw.
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new BoolDelegate(SetFormStatus), true);
                }
                else
                {
                    SetFormStatus(true);
                }
            }
        }

        /// <summary>
        /// Moves azimuth and elevation (in angular units, already converted from user units) and
        /// then the focus stage (in counts), waiting for the session to be idle before each call.
        /// UpdatePosition then refreshes the displayed position.
        /// </summary>
        private void SetPosition(double rAz, double rEl, int fs)
        {
            ExceptionDelegate ExceptionDel = new ExceptionDelegate(NotifyUser);

            try
            {
                while (this.Session.IsBusy) { }
                this.Controller.SynchronousCallWrapper.MoveTo(rAz, rEl); ;

                while (this.Session.IsBusy) { }
                this.Controller.SynchronousCallWrapper.SetFocusStage(fs); ;

                //Update the position
                this.UpdatePosition();
            }
            catch (Exception ex)
            {
                this.BeginInvoke(ExceptionDel, ex);
                MError.Dismiss(ex);
            }
            finally
            {
                // This method only runs on the worker thread started by btnSetPosition_Click, so
                // it always marshals the re-enable call.
                this.BeginInvoke(new BoolDelegate(SetFormStatus), true);
            }
        }

        /// <summary>
        /// Shows the exception message, passed through Localizer, in an error box; worker threads
        /// reach it through BeginInvoke.
        /// </summary>
        private void NotifyUser(Exception ex)
        {
            if (Localizer.CheckLocalStr(ex.Message))
            {
                MessageBox.Show(this, Localizer.GetLocalStr(ex.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                MessageBox.Show(this, Localizer.GetLocalStr(ex.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Form Events

        /// <summary>
        /// Unsubscribes everything Load subscribed. The controller and parameter handlers, and the
        /// compensation restore, only apply when Load got past its load-only exit.
        /// </summary>
        private void ExternalTuningForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            _motionDataCollector.OnAvailable -= MotionDataCollector_OnAvailable;

            if (!_loadDataOnly)
            {
                //Remove Event Handlers
                this.Controller.OnPosition -= OnPosition;
                this.Controller.OnFocusStage -= OnFocusStage;
                this.Controller.OnSetAmplifier -= OnSetAmplifier;
                _controlParameterAccess.OnAvailable -= ControlParameterAccess_OnAvailable;

                //Restore Compensations
                this.Session.Prefs.Compensations = _intialComp;
            }
        }

        #region Position and Motor

        /// <summary>
        /// The form is disabled before the worker starts; UpdatePosition's finally block enables it
        /// again.
        /// </summary>
        private void btnGetPosition_Click(object sender, EventArgs e)
        {
            SetFormStatus(false);
            Thread t = new Thread(new ThreadStart(this.UpdatePosition));
            t.Start();
        }

        /// <summary>
        /// Validates all three fields before any motion starts. Azimuth and elevation are parsed in
        /// user display units and converted to angular units. The focus value must be an integer
        /// within the limits last reported by OnFocusStage; for example, with limits 0 to 6000, an
        /// entry of 6500 is rejected.
        /// </summary>
        private void btnSetPosition_Click(object sender, EventArgs e)
        {
            //Read and validate azimuth input
            Double tempAz = 0;
            if (!Double.TryParse(txtAz.Text, out tempAz))
            {
                MessageBox.Show(this, string.Format(Resources.InvalidFieldInput, Resources.Azimuth), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            double rAz = this.Session.Prefs.DisplayFormat.UserUnitsToAngularUnits(tempAz);

            //Read and validate elevation input
            Double tempEl = 0;
            if (!Double.TryParse(txtEl.Text, out tempEl))
            {
                MessageBox.Show(this, string.Format(Resources.InvalidFieldInput, Resources.Elevation), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            double rEl = this.Session.Prefs.DisplayFormat.UserUnitsToAngularUnits(tempEl);

            //Read and validate focus input
            int fs = 0;
            if (!Int32.TryParse(txtFs.Text, out fs))
            {
                MessageBox.Show(this, string.Format(Resources.InvalidFieldInput, Resources.FocusStage), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (fs < _minFocusStage)
            {
                MessageBox.Show(this, string.Format(string.Format(Resources.FocusStageMinWarning, _minFocusStage), "").ToString(), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (fs > _maxFocusStage)
            {
                MessageBox.Show(this, string.Format(string.Format(Resources.FocusStageMaxWarning, _maxFocusStage), "").ToString(), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The form is disabled only after validation, so an early return leaves it usable;
            // SetPosition's finally block enables it again.
            SetFormStatus(false);

            //SetPosition via seperate thread
            Thread t = new Thread(() =>
            {
                SetPosition(rAz, rEl, fs);
            });
            t.Start();
        }

        /// <summary>
        /// SetAmplifier returns a transaction ID, or a negative error code. The ID is stored in
        /// _nIDWaiting so that OnSetAmplifier can re-enable the form when the matching reply
        /// arrives. On a negative code no reply is awaited, so the form is re-enabled here. This
        /// wait runs on the UI thread.
        /// </summary>
        private void chkboxAzimuth_CheckedChanged(object sender, EventArgs e)
        {
            SetFormStatus(false);
            while (this.Session.IsBusy) { }
            this._nIDWaiting = this.Controller.SetAmplifier(AxisType.Azimuth, chkboxAzimuth.Checked);
            if (this._nIDWaiting < 0)
            {
                MessageBox.Show(this, string.Format(Resources.FailedToSetAmpState, ErrorLookup.ErrorToString((ClrError)this._nIDWaiting)), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetFormStatus(true);
            }
        }

        /// <summary>
        /// Same pattern as the azimuth checkbox, applied to the elevation amplifier.
        /// </summary>
        private void chkboxElevation_CheckedChanged(object sender, EventArgs e)
        {
            SetFormStatus(false);
            while (this.Session.IsBusy) { }
            this._nIDWaiting = this.Controller.SetAmplifier(AxisType.Elevation, chkboxElevation.Checked);
            if (this._nIDWaiting < 0)
            {
                MessageBox.Show(this, string.Format(Resources.FailedToSetAmpState, ErrorLookup.ErrorToString((ClrError)this._nIDWaiting)), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetFormStatus(true);
            }
        }

        /// <summary>
        /// Same pattern as the azimuth checkbox, applied to the focus-stage amplifier.
        /// </summary>
        private void chkboxFocusStage_CheckedChanged(object sender, EventArgs e)
        {
            SetFormStatus(false);
            while (this.Session.IsBusy) { }
            this._nIDWaiting = this.Controller.SetAmplifier(AxisType.FocusStage, chkboxFocusStage.Checked);
            if (this._nIDWaiting < 0)
            {
                MessageBox.Show(this, string.Format(Resources.FailedToSetAmpState, ErrorLookup.ErrorToString((ClrError)this._nIDWaiting)), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetFormStatus(true);
            }
        }

        #endregion

        #region Tuning and Data Collection

        /// <summary>
        /// Azimuth and elevation share the angular step box, while the focus stage uses the counts
        /// box. Both boxes sit at the same position on the form, so the switch below keeps exactly
        /// one of them visible for the three listed axes.
        /// </summary>
        private void cbxCurrentAxis_SelectedIndexChanged(object sender, EventArgs e)
        {
            _currentAxis = (AxisType)cbxCurrentAxis.SelectedValue;

            //Load parameter grid
            LoadPIDValues(_currentAxis);

            switch (_currentAxis)
            {
                case AxisType.Azimuth:
                    txtStepAzEl.Visible = true;
                    lblStepUnitsAzEl.Visible = true;

                    txtStepFs.Visible = false;
                    lblStepUnitsFs.Visible = false;
                    break;
                case AxisType.Elevation:
                    txtStepAzEl.Visible = true;
                    lblStepUnitsAzEl.Visible = true;

                    txtStepFs.Visible = false;
                    lblStepUnitsFs.Visible = false;
                    break;
                case AxisType.FocusStage:
                    txtStepAzEl.Visible = false;
                    lblStepUnitsAzEl.Visible = false;

                    txtStepFs.Visible = true;
                    lblStepUnitsFs.Visible = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Points the property grid at the live PID object for the axis. Grid edits write straight
        /// into that object, which is the data SendCurrentParameters and CommitCurrentParameters
        /// work from. Refresh re-reads the values after a restore has replaced them.
        /// </summary>
        private void LoadPIDValues(AxisType axis)
        {
            switch (axis)
            {
                case AxisType.Azimuth:
                    pgridPIDValues.SelectedObject = _controlParameterAccess.CurrentAzPID;
                    break;

                case AxisType.Elevation:
                    pgridPIDValues.SelectedObject = _controlParameterAccess.CurrentElPID;
                    break;

                case AxisType.FocusStage:
                    pgridPIDValues.SelectedObject = _controlParameterAccess.CurrentFsPID;
                    break;
            }
            pgridPIDValues.Refresh();
        }

        private void PIDValues_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
        }

        /// <summary>
        /// The send runs off the UI thread. In this class, only ControlParameterAccess_OnAvailable
        /// calls SetFormStatus(true) to re-enable the form afterwards.
        /// </summary>
        private void btnSend_Click(object sender, EventArgs e)
        {
            SetFormStatus(false);

            Thread t = new Thread(_controlParameterAccess.SendCurrentParameters);
            t.Start();
        }

        private void Restore_Click(object sender, EventArgs e)
        {
            SetFormStatus(false);

            // The axis is read on the UI thread before the worker starts, because the worker must
            // not touch controls; once the restore finishes, the grid is reloaded through
            // BeginInvoke.
            AxisType axis = (AxisType)cbxCurrentAxis.SelectedValue;
            AxisDelegate LoadPIDValuesDel = new AxisDelegate(LoadPIDValues);

            Thread t = new Thread(() =>
            {
                _controlParameterAccess.RestoreCommittedParameters();
                this.BeginInvoke(LoadPIDValuesDel, axis);
            });
            t.Start();
        }

        /// <summary>
        /// The commit runs on a worker thread; its result and the re-enable come through
        /// ControlParameterAccess_OnAvailable.
        /// </summary>
        private void Commit_Click(object sender, EventArgs e)
        {
            SetFormStatus(false);

            Thread t = new Thread(_controlParameterAccess.CommitCurrentParameters);
            t.Start();
        }

        /// <summary>
        /// When the parameter event carries a non-empty File, ControlParameterAccess_OnAvailable
        /// shows that path to the user.
        /// </summary>
        private void btnDLFile_Click(object sender, EventArgs e)
        {
            SetFormStatus(false);

            Thread t = new Thread(_controlParameterAccess.GetCfgFile);
            t.Start();
        }

        /// <summary>
        /// Refuses to step an axis whose amplifier checkbox is cleared. It then validates the step:
        /// focus-stage steps are counts that must keep the stage in range, and angular steps are
        /// converted from user units to angular units.
        /// </summary>
        private void Step_Click(object sender, EventArgs e)
        {
            if ((_currentAxis == AxisType.Azimuth) && (!chkboxAzimuth.Checked))
            {
                MessageBox.Show(this, string.Format(Resources.AxisDisabledWarning, Resources.Azimuth), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if ((_currentAxis == AxisType.Elevation) && (!chkboxElevation.Checked))
            {
                MessageBox.Show(this, string.Format(Resources.AxisDisabledWarning, Resources.Elevation), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if ((_currentAxis == AxisType.FocusStage) && (!chkboxFocusStage.Checked))
            {
                MessageBox.Show(this, string.Format(Resources.AxisDisabledWarning, Resources.FocusStage), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Double step = 0.0;

            //Read and validate  input
            if (_currentAxis == AxisType.FocusStage)
            {
                if (!Double.TryParse(txtStepFs.Text, out step))
                {
                    MessageBox.Show(this, Resources.InvalidStepInput, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else
                {
                    // For example, with _focus at 5950 and a step of 100, the target of 6050
                    // exceeds a maximum of 6000, so the step is rejected and the message reports
                    // 50 as the room left.
                    if ((_focus + step) > _maxFocusStage)
                    {
                        MessageBox.Show(this, string.Format(Resources.FocusStepMaxWarning, string.Format(Resources.FocusStageMaxWarning, _maxFocusStage - _focus).ToString(), ""), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // For example, with _focus at 30 and a step of -50, the target of -20 is below
                    // a minimum of 0, so the step is rejected and the message reports 0 - 30 =
                    // -30.
                    if ((_focus + step) < _minFocusStage)
                    {
                        MessageBox.Show(this, string.Format(Resources.FocusStepMinWarning, string.Format(Resources.FocusStageMinWarning, _minFocusStage - _focus).ToString(), ""), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // The form is disabled only after input passes validation, so the early returns
                // above leave it enabled.
                SetFormStatus(false);
            }
            else
            {
                if (!Double.TryParse(txtStepAzEl.Text, out step))
                {
                    MessageBox.Show(this, Resources.InvalidStepInput, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                SetFormStatus(false);
                step = this.Session.Prefs.DisplayFormat.UserUnitsToAngularUnits(step);
            }

            //Set up data collection via seperate thread
            Thread t = new Thread(() =>
            {
                // _currentAxis is read when the worker runs, not captured at click time.
                StepThread(step, _currentAxis);
            });
            t.Start();
        }

        /// <summary>
        /// Runs a capture in two phases, collecting and then reading the resulting data file. Each
        /// phase resets _motionEventBlocker, starts the collector and waits for
        /// MotionDataCollector_OnAvailable to signal. On success the plot and results are queued to
        /// the UI thread; on any failure the chart and results text are cleared.
        /// </summary>
        private void StepThread(double step, AxisType axis)
        {
            //Create Delegate to send message back to main form
            BoolDelegate ClearAllResultsDel = new BoolDelegate(ClearAllResults);
            BoolDelegate SetFormStatusDel = new BoolDelegate(SetFormStatus);
            NoParamDelegate UpdatePlotDel = new NoParamDelegate(UpdatePlot);
            NoParamDelegate LoadResultsDel = new NoParamDelegate(LoadResultsGrid);
            AxisDelegate LoadPIDValuesDel = new AxisDelegate(LoadPIDValues);

            // Shows the PID values of the axis being stepped while the capture runs.
            this.BeginInvoke(LoadPIDValuesDel, axis);
            this.BeginInvoke(SetFormStatusDel, false);

            // Resetting before the collector starts stops a Set left over from an earlier
            // operation from releasing WaitOne before this operation completes.
            _motionEventBlocker.Reset();
            _motionDataCollector.CollectMotionData(_currentAxis, step);
            _motionEventBlocker.WaitOne();

            if (_motionSuccess)
            {
                // The event handler re-enabled the form after collection, so it is disabled again
                // for the file-read phase.
                this.BeginInvoke(SetFormStatusDel, false);

                _motionEventBlocker.Reset();
                // _motionFile now holds the File reported by the collection event, if that event
                // carried one.
                _motionDataCollector.ReadDataFile(_motionFile);
                _motionEventBlocker.WaitOne();

                if (_motionSuccess)
                {
                    // Both calls are queued in order, so the plot is drawn before the results text
                    // is written.
                    this.BeginInvoke(UpdatePlotDel);
                    this.BeginInvoke(LoadResultsDel);
                }
                else
                {
                    this.BeginInvoke(ClearAllResultsDel, true);
                }
            }
            else
            {
                this.BeginInvoke(ClearAllResultsDel, true);
            }
        }

        /// <summary>
        /// Uses the same axis-enabled checks as Step_Click but takes no input; the form is disabled
        /// by JitterThread rather than here.
        /// </summary>
        private void Jitter_Click(object sender, EventArgs e)
        {
            if ((_currentAxis == AxisType.Azimuth) && (!chkboxAzimuth.Checked))
            {
                MessageBox.Show(this, string.Format(Resources.AxisDisabledWarning, Resources.Azimuth), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if ((_currentAxis == AxisType.Elevation) && (!chkboxElevation.Checked))
            {
                MessageBox.Show(this, string.Format(Resources.AxisDisabledWarning, Resources.Elevation), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if ((_currentAxis == AxisType.FocusStage) && (!chkboxFocusStage.Checked))
            {
                MessageBox.Show(this, string.Format(Resources.AxisDisabledWarning, Resources.FocusStage), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            //Set up data collection via seperate thread
            Thread t = new Thread(() =>
            {
                JitterThread(_currentAxis);
            });
            t.Start();
        }

        /// <summary>
        /// Same two-phase capture as StepThread, with a step of 0 passed to the collector.
        /// </summary>
        private void JitterThread(AxisType axis)
        {
            //Create Delegate to send message back to main form
            BoolDelegate SetFormStatusDel = new BoolDelegate(SetFormStatus);
            BoolDelegate ClearAllResultsDel = new BoolDelegate(ClearAllResults);
            NoParamDelegate UpdatePlotDel = new NoParamDelegate(UpdatePlot);
            NoParamDelegate LoadResultsDel = new NoParamDelegate(LoadResultsGrid);
            AxisDelegate LoadPIDValuesDel = new AxisDelegate(LoadPIDValues);

            this.BeginInvoke(LoadPIDValuesDel, axis);
            this.BeginInvoke(SetFormStatusDel, false);

            _motionEventBlocker.Reset();
            _motionDataCollector.CollectMotionData(_currentAxis, 0);
            _motionEventBlocker.WaitOne();

            if (_motionSuccess)
            {
                this.BeginInvoke(SetFormStatusDel, false);

                _motionEventBlocker.Reset();
                _motionDataCollector.ReadDataFile(_motionFile);
                _motionEventBlocker.WaitOne();

                if (_motionSuccess)
                {
                    this.BeginInvoke(UpdatePlotDel);
                    this.BeginInvoke(LoadResultsDel);
                }
                else
                {
                    this.BeginInvoke(ClearAllResultsDel, true);
                }
            }
            else
            {
                this.BeginInvoke(ClearAllResultsDel, true);
            }
        }

        /// <summary>
        /// UpdatePlot passes false so that re-plotting keeps the results text.
        /// </summary>
        private void ClearAllResults(bool clearResultValues)
        {
            chartMotion.ResetChart(2);

            if (clearResultValues)
            {
                ResultValues.Text = string.Empty;
            }
        }

        /// <summary>
        /// Rebuilds the chart from the collector's data for the selected _motionArea, scaling time
        /// to milliseconds and position to the display units chosen below. Nothing is drawn unless
        /// the collector reports IsValidData.
        /// </summary>
        private void UpdatePlot()
        {
            // Clear out stuff
            this.ClearAllResults(false);

            if (_motionDataCollector.IsValidData)
            {
                // Adjusts which plot-area choices are available for this motion type before the
                // data is read.
                UpdateControls();

                float[] motionActual = _motionDataCollector.GetActualPosition(_motionArea);
                float[] motionCommand = _motionDataCollector.GetCommandPosition(_motionArea);
                float[] motionError = _motionDataCollector.GetErrorPosition(_motionArea);
                float[] motionTime = _motionDataCollector.GetTimeStamp(_motionArea);

                // Converts sample timestamps to milliseconds: for example, at a SampleRate of 2000
                // Hz, tscale is 0.5, so a timestamp of 10 becomes 5 ms.
                double tscale = ((double)1 / (double)_motionDataCollector.SampleRate) * 1000; //Sample rate is in Hz, converted to msec
                String units = Resources.msec;
                double pscale;
                String pUnits = "";
                //Degree is Scaled, Focus Stage is not
                if (_motionDataCollector.Results.Axis == AxisType.FocusStage)
                {
                    // Focus-stage data is plotted in raw counts. For azimuth and elevation, actual
                    // and command traces are converted to degrees, and error traces to
                    // millidegrees (×1000) so that small errors stay readable.
                    pscale = (double)1;
                    pUnits = Resources.counts;
                }
                else
                {
                    if (rbtnActCom.Checked)
                    {
                        pscale = _motionDataCollector.CountsToDegrees;
                        pUnits = Resources.deg;
                    }
                    else
                    {
                        pscale = _motionDataCollector.CountsToDegrees * 1000;
                        pUnits = Resources.mdeg;
                    }
                }

                this.chartMotion.XAxisLabel = string.Format(Resources.XLabel, units);
                this.chartMotion.YAxisLabel = string.Format(Resources.YLabel, pUnits);
                if (rbtnActCom.Checked)
                {
                    this.chartMotion.Title = string.Format(Resources.ActPosTitle, _motionDataCollector.Results.Axis);
                }
                else
                {
                    this.chartMotion.Title = string.Format(Resources.ErrorTitle, _motionDataCollector.Results.Axis);
                }

                // The loop uses the length of motionActual for all four arrays, so it relies on
                // the collector returning arrays of equal length.
                for (int i = 0; i < motionActual.Length; i++)
                {
                    //Scale the data for proper view of degrees
                    motionActual[i] *= (float)pscale;
                    motionCommand[i] *= (float)pscale;
                    motionError[i] *= (float)pscale;
                    motionTime[i] *= (float)tscale;
                }

                if (rbtnActCom.Checked)
                {
                    // The series are added in the same order as the names in the legend bitmap
                    // built by PlotChange and Load.
                    this.chartMotion.AddXYData(motionTime, motionActual, true);
                    this.chartMotion.AddXYData(motionTime, motionCommand, true);
                }
                else
                {
                    this.chartMotion.AddXYData(motionTime, motionError, true);
                }
            }
        }

        /// <summary>
        /// Attached to all five radio buttons. A switch within a group raises CheckedChanged on
        /// both the old and the new button, so this runs once for each. It picks the area from
        /// whichever plot-area button is checked, replots, and rebuilds the legend to match the
        /// plot type.
        /// </summary>
        private void PlotChange(object sender, System.EventArgs e)
        {
            if (rbtnPlotAll.Checked)
            {
                _motionArea = MotionData.MotionArea.All;
            }
            if (rbtnPlotMotion.Checked)
            {
                _motionArea = MotionData.MotionArea.Motion;
            }
            if (rbtnPlotSteadyState.Checked)
            {
                _motionArea = MotionData.MotionArea.SteadyState;
            }

            UpdatePlot();


            //Setup Legend
            Bitmap bitmapLegend;
            if (rbtnActCom.Checked)
            {
                bitmapLegend = chartMotion.GenerateLegendBitmap(new string[] { Resources.Actual, Resources.Command });
            }
            else
            {
                bitmapLegend = chartMotion.GenerateLegendBitmap(new string[] { Resources.Error });
            }

            this.pictureBoxLegend.Image = bitmapLegend;

        }

        #endregion

        /// <summary>
        /// The chosen file becomes _motionFile, which LoadThread reads and btnSave_Click can later
        /// copy.
        /// </summary>
        private void btnLoad_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Title = "Load Motion Data File";
            dlg.Filter = "Text File|*.txt|All Files|*.*";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                _motionFile = dlg.FileName;

                SetFormStatus(false);
                //Set up data collection via seperate thread
                Thread t = new Thread(LoadThread);
                t.Start();
            }
        }

        /// <summary>
        /// Single-phase version of StepThread: reads an existing file and waits for
        /// MotionDataCollector_OnAvailable, which clears _motionFile if the read fails.
        /// </summary>
        private void LoadThread()
        {
            //Create Delegate to send message back to main form
            BoolDelegate ClearAllResultsDel = new BoolDelegate(ClearAllResults);
            NoParamDelegate UpdatePlotDel = new NoParamDelegate(UpdatePlot);
            NoParamDelegate LoadResultsDel = new NoParamDelegate(LoadResultsGrid);
            BoolDelegate SetFormStatusDel = new BoolDelegate(SetFormStatus);

            this.BeginInvoke(SetFormStatusDel, false);

            _motionEventBlocker.Reset();
            _motionDataCollector.ReadDataFile(_motionFile);
            _motionEventBlocker.WaitOne();

            if (_motionSuccess)
            {
                this.BeginInvoke(UpdatePlotDel);
                this.BeginInvoke(LoadResultsDel);
            }
            else
            {
                this.BeginInvoke(ClearAllResultsDel, true);
            }
        }

        /// <summary>
        /// Writes axis, step size, settle time and overshoot (as an amount and a percentage) from
        /// the collector's Results, one per line.
        /// </summary>
        private void LoadResultsGrid()
        {
            ResultValues.Text = string.Format(Resources.TunerAxis, Localizer.GetLocalStr(_motionDataCollector.Results.Axis.ToString()));
            ResultValues.Text += Environment.NewLine;
            ResultValues.Text += string.Format(Resources.TunerStepSize, _motionDataCollector.Results.StepSize);
            ResultValues.Text += Environment.NewLine;
            ResultValues.Text += string.Format(Resources.TunerSettleTime, _motionDataCollector.Results.SettleTime);
            ResultValues.Text += Environment.NewLine;
            ResultValues.Text += string.Format(Resources.TunerOvershootAmt, _motionDataCollector.Results.Overshoot);
            ResultValues.Text += Environment.NewLine;
            ResultValues.Text += string.Format(Resources.TunerOvershootPct, _motionDataCollector.Results.OvershootPct);
        }

        /// <summary>
        /// Copies the current data file to the chosen path, overwriting any file already there; an
        /// empty _motionFile means no capture or load has succeeded.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (_motionFile != string.Empty)
            {
                SaveFileDialog dlg = new SaveFileDialog();

                dlg.Title = Resources.SaveMotionTitle;
                dlg.Filter = Resources.SaveMotionFilter;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    System.IO.File.Copy(this._motionFile, dlg.FileName, true);
                }
            }
            else
            {
                MessageBox.Show(this, Resources.SaveError, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //Disable certain controls based on the type of motion collected
        private void UpdateControls()
        {
            // Step captures allow every area. Noisy captures disable the steady-state area, and
            // Jitter captures allow only the whole record. A disallowed selection is moved to Plot
            // All with PlotChange detached, because this runs inside UpdatePlot and a handler
            // would otherwise replot again.
            switch (_motionDataCollector.TypeOfMotion)
            {
                case MotionData.MotionType.Step:
                    rbtnPlotMotion.Enabled = true;
                    rbtnPlotSteadyState.Enabled = true;
                    break;
                case MotionData.MotionType.Noisy:
                    rbtnPlotMotion.Enabled = true;
                    rbtnPlotSteadyState.Enabled = false;
                    if (rbtnPlotSteadyState.Checked)
                    {
                        EnablePlotChange(false);
                        rbtnPlotAll.Checked = true;
                        EnablePlotChange(true);
                    }
                    break;
                case MotionData.MotionType.Jitter:
                    rbtnPlotMotion.Enabled = false;
                    rbtnPlotSteadyState.Enabled = false;
                    if (!rbtnPlotAll.Checked)
                    {
                        EnablePlotChange(false);
                        rbtnPlotAll.Checked = true;
                        EnablePlotChange(true);
                    }
                    break;
                default:
                    break;
            }
        }

        //Allows for the disabling of the radio buttons action to not spam updates onto the plot
        private void EnablePlotChange(bool enable)
        {
            // Calls must alternate between true and false: two enables in a row would attach
            // PlotChange twice, and each radio change would then replot twice.
            if (enable)
            {
                rbtnActCom.CheckedChanged += PlotChange;
                rbtnError.CheckedChanged += PlotChange;
                rbtnPlotAll.CheckedChanged += PlotChange;
                rbtnPlotMotion.CheckedChanged += PlotChange;
                rbtnPlotSteadyState.CheckedChanged += PlotChange;
            }
            else
            {
                rbtnActCom.CheckedChanged -= PlotChange;
                rbtnError.CheckedChanged -= PlotChange;
                rbtnPlotAll.CheckedChanged -= PlotChange;
                rbtnPlotMotion.CheckedChanged -= PlotChange;
                rbtnPlotSteadyState.CheckedChanged -= PlotChange;
            }

        }

        /// <summary>
        /// Closes directly in load-only mode. Otherwise it asks before discarding uncommitted
        /// parameters; the non-short-circuit | evaluates IsCommittedCurrent for all three axes. Yes
        /// commits on the UI thread and closes only if _parameterSuccess is true. That flag
        /// reflects this commit only if ControlParameterAccess_OnAvailable has already run when the
        /// call returns.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (!_loadDataOnly)
            {
                //Check to see if the parameters have been committed
                //If not prompt the user with a yes, no, or cancel dialog box
                this.DialogResult = DialogResult.None;
                if (!_controlParameterAccess.IsCommittedCurrent(AxisType.Azimuth) | !_controlParameterAccess.IsCommittedCurrent(AxisType.Elevation) | !_controlParameterAccess.IsCommittedCurrent(AxisType.FocusStage))
                {
                    switch (MessageBox.Show(this, Resources.ConfirmParameters, Resources.ConfirmSave, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                    {
                        case DialogResult.No:
                            {
                                this.Close();
                            }
                            break;
                        case DialogResult.Yes:
                            {
                                _controlParameterAccess.CommitCurrentParameters();
                                if (_parameterSuccess)
                                {
                                    this.Close();
                                }
                            }
                            break;
                        case DialogResult.Cancel:
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    this.Close();
                }
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Sets the status strip text to the busy or available message and enables or disables the
        /// form's controls through the base EnableAllControls.
        /// </summary>
        private void SetFormStatus(bool enable)
        {
            if (enable)
            {
                toolStripStatusLabelStatus.Text = Resources.CLRAvailable;
                this.EnableAllControls(enable);
            }
            else
            {
                toolStripStatusLabelStatus.Text = Resources.CLRBusy;
                this.EnableAllControls(enable);
            }
        }

        /// <summary>
        /// Leaves the Results group usable, so saved data can still be loaded, plotted and saved.
        /// </summary>
        private void SetOnlyLoadDataForm()
        {
            grpTuningData.Enabled = false;
            grpPosMotor.Enabled = false;
        }

        #endregion

        #region ECAL EVENT HANDLERS

        /// <summary>
        /// Re-posts itself to the UI thread when raised elsewhere. For GetPosition replies it shows
        /// azimuth and elevation in user display units and keeps the raw angles. The form is
        /// re-enabled only when the reply's TransID matches _nIDWaiting.
        /// </summary>
        private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            //required by thread-safe winforms error
            //check to see if the invoke is required and make the call again on the
            //UI thread
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(this.OnPosition),
                    new object[] { sender, e });
                return;
            }

            if (e.Code == ClrCode.GetPosition)
            {
                DisplayFormat displayFormat = base.Session.Prefs.DisplayFormat;

                this.txtAz.Text = displayFormat.FormatAngleToString(
                    displayFormat.AngularUnitsToUserUnits(e.Txn.Az));
                this.txtEl.Text = displayFormat.FormatAngleToString(
                    displayFormat.AngularUnitsToUserUnits(e.Txn.El));

                _az = e.Txn.Az;
                _el = e.Txn.El;
            }

            if (this._nIDWaiting == e.TransID)
            {
                this.SetFormStatus(true);
            }
        }

        /// <summary>
        /// On GetFocusStage replies it updates the text box, the allowed focus range and _focus,
        /// which Step_Click and btnSetPosition_Click validate against.
        /// </summary>
        private void OnFocusStage(object sender, ClrEventArgsTxn<ITxnClrFocusStage> e)
        {
            //required by thread-safe winforms error
            //check to see if the invoke is required and make the call again on the
            //UI thread
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>>(this.OnFocusStage),
                    new object[] { sender, e });
                return;
            }

            if (e.Code == ClrCode.GetFocusStage)
            {
                this.txtFs.Text = e.Txn.CurrentFocus.ToString();
                _minFocusStage = e.Txn.MinFocus;
                _maxFocusStage = e.Txn.MaxFocus;
                _focus = e.Txn.CurrentFocus;
            }

            if (this._nIDWaiting == e.TransID)
            {
                this.SetFormStatus(true);
            }
        }

        /// <summary>
        /// Carries no data the form uses; it only re-enables the form when the reply matches the
        /// SetAmplifier transaction stored by a checkbox handler.
        /// </summary>
        private void OnSetAmplifier(object sender, ClrEventArgsTxn<ITxnClrSetAmp> e)
        {
            //required by thread-safe winforms error
            //check to see if the invoke is required and make the call again on the
            //UI thread
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.EventHandler<ClrEventArgsTxn<ITxnClrSetAmp>>(this.OnSetAmplifier),
                    new object[] { sender, e });
                return;
            }

            if (this._nIDWaiting == e.TransID)
            {
                this.SetFormStatus(true);
            }
        }

        /// <summary>
        /// Runs on the UI thread. It records the outcome for btnClose_Click, reports errors, and
        /// during initialization switches to load-only mode on failure. When a configuration file
        /// was downloaded it shows the path, then re-enables the form.
        /// </summary>
        private void ControlParameterAccess_OnAvailable(object sender, ControlParameterAccesssArgs e)
        {
            //required by thread-safe winforms error
            //check to see if the invoke is required and make the call again on the
            //UI thread
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.EventHandler<ControlParameterAccesssArgs>(
                    this.ControlParameterAccess_OnAvailable),
                    new object[] { sender, e });
                return;
            }

            _parameterSuccess = e.Success;
            if (!e.Success)
            {
                MessageBox.Show(this, e.Ex.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (_initializing)
                {
                    _loadDataOnly = true;
                }
            }
            if (!string.IsNullOrEmpty(e.File))
            {
                MessageBox.Show(this, string.Format(Resources.CfgFileDownload, e.File), Resources.Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            SetFormStatus(true);
        }

        /// <summary>
        /// Runs on the UI thread and completes the handshake with the capture and load workers. It
        /// stores the outcome and the file path first, then calls Set, so the worker reads current
        /// values once WaitOne returns.
        /// </summary>
        private void MotionDataCollector_OnAvailable(object sender, MotionDataCollectorArgs e)
        {
            //required by thread-safe winforms error
            //check to see if the invoke is required and make the call again on the
            //UI thread
            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                    new EventHandler<MotionDataCollectorArgs>(this.MotionDataCollector_OnAvailable),
                    new object[] { sender, e });
                return;
            }

            _motionSuccess = e.Success;
            if (!e.Success)
            {
                _motionFile = string.Empty;

                // The error box is suppressed only when the form is still initializing and already
                // load-only; for example, a collector failure during Load after a version warning
                // shows no second message.
                if ((!_initializing) || (!_loadDataOnly))
                {
                    MessageBox.Show(this, e.Ex.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                if (_initializing)
                {
                    _loadDataOnly = true;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(e.File))
                {
                    _motionFile = e.File;
                }
            }
            SetFormStatus(true);
            // The worker blocked in WaitOne is not the UI thread, so marshaling this handler with
            // BeginInvoke does not deadlock it.
            _motionEventBlocker.Set();
        }

        #endregion
    }
}
