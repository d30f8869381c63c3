/*
 * Runs one page of a calibration wizard, where the operator picks a calibration type, a drive file
 * (plus an FBB drive file for factory calibration), operator and scanner names and an output
 * folder. On first display the page restores earlier choices from the current user's registry key.
 * If the controller is connected and no compensation config is held, it asks for one; the reply
 * reaches OnConfiguration, which stores the config and loads the mapper. A two-state machine
 * (Initializing, Ready) switches the controls and a timeout timer while that request is open. When
 * the page is left with commit, OnDeactivating validates the entries, loads the drive files and
 * compensates them with the mapper. OnDeactivated then copies everything into the shared settings
 * data, locks the page and writes the choices back to the registry.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using Microsoft.Win32;
using AlbeNex.LR.Core6;
using System.IO;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Holds the drive files loaded by OnDeactivating until OnDeactivated hands them to
    /// SettingsData.
    /// </summary>
    internal class CalSettingsCtrl : CalCtrl
    {
        /// <summary>
        /// Initializing means a compensation config request is outstanding. Ready means no request
        /// is open.
        /// </summary>
        enum State
        {
            Initializing,
            Ready
        }

        #region Data Members

        /// <summary>
        /// Starts at Ready, so the first assignment of Initializing gets past SetState's
        /// equal-state check.
        /// </summary>
        State _currentState = State.Ready;
        bool _bVirgin = true; // i.e. has not yet been displayed, needs initialization
        /// <summary>
        /// A new object is created on every commit attempt, so a refused attempt leaves a
        /// half-processed file that the next attempt discards.
        /// </summary>
        CalDriveFile _df = null;
        /// <summary>
        /// Filled only when Factory is checked at commit; otherwise it is set to null.
        /// </summary>
        CalDriveFile _dfFBB = null;
        /// <summary>
        /// Paths remembered per calibration type, read from the registry. radio_CheckChanged copies
        /// the one for the checked type into the drive file box; an empty string leaves the box as
        /// it is.
        /// </summary>
        string _strLastQuickDriveFile = "";
        string _strLastAngleDriveFile = "";
        string _strLastFactoryDriveFile = "";
        /// <summary>
        /// Only the browse button sets this, and nothing in this class clears it again.
        /// </summary>
        bool _bDriveFileManuallyEntered = false;
        /// <summary>
        /// Guards the connect and disconnect overrides so the configuration handler is added and
        /// removed once each.
        /// </summary>
        bool _bControllerConnected = false;

        #endregion

        #region Designer Members

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioFactoryCal;
        private System.Windows.Forms.RadioButton radioAngleCal;
        private System.Windows.Forms.RadioButton radioQuickCal;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnSelDriveFile;
        private System.Windows.Forms.TextBox txtDriveFile;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox txtScannerName;
        private System.Windows.Forms.TextBox txtOperatorName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.OpenFileDialog openFileDialogDriveFile;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button btnSelDir;
        private System.Windows.Forms.TextBox txtOutputDir;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserOutputDir;
        private System.Windows.Forms.GroupBox groupBoxFBBDriveFile;
        private System.Windows.Forms.Button btnSelFBBDriveFile;
        private System.Windows.Forms.TextBox txtFBBDriveFile;
        private System.Windows.Forms.OpenFileDialog openFileDialogFBBDriveFile;
        private System.Windows.Forms.Label labelViews;
        private System.Windows.Forms.NumericUpDown numericUpDownNbViews;
        private System.Windows.Forms.CheckBox checkBoxSkipTrihedral;
        private System.Windows.Forms.RadioButton radioDataCollectionCal;
        private System.Windows.Forms.RadioButton radioButtonB89;

        #endregion

        #region Construction

        public CalSettingsCtrl()
        {
            InitializeComponent();
            // The service-only controls start hidden. EnableAllControls shows them when the
            // session user is at SERVICE level.
            checkBoxSkipTrihedral.Visible = false;
            numericUpDownNbViews.Visible = false;
            labelViews.Visible = false;
            radioDataCollectionCal.Visible = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Switches to the read-only description once OnDeactivated has committed the page.
        /// </summary>
        public override string Description
        {
            get
            {
                return CalData.IsReadOnly  ? Properties.Resources.SettingsReadOnly : Properties.Resources.SettingsDesc;
            }
        }

        #endregion

        #region State Machine

        /// <summary>
        /// The getter reads the field directly, so code that reads it right after an assignment
        /// sees the old value until the queued SetState has run.
        /// </summary>
        private State CurrentState
        {
            get
            {
                return _currentState;
            }
            set
            {
                // The change is queued with BeginInvoke rather than applied here, so right after
                // an assignment the getter still returns the previous state. This also lets the
                // setter be used from any thread.
                SetStateFunc DoIt = new SetStateFunc(SetState);
                // BeginInvoke takes the delegate's arguments as an object array.
                object[] args = { value };
                // BeginInvoke needs the control's window handle, so the setter only works once the
                // control has been created on screen.
                BeginInvoke(DoIt, args);
            }
        }

        /// <summary>
        /// Delegate shape for SetState, used by the queued setter.
        /// </summary>
        private delegate void SetStateFunc( State value );

        /// <summary>
        /// Runs on the UI thread through the queued CurrentState setter. A repeated state is
        /// ignored, so setting Initializing twice does not send a second config request.
        /// </summary>
        private void SetState( State value )
        {
            if (_currentState == value)
                return;

            _currentState = value;

            switch (_currentState)
            {
                case State.Initializing:
                    // AppStarting signals that work is going on in the background while the page
                    // stays responsive.
                    Cursor = Cursors.AppStarting;
                    EnableAllControls(false);
                    // GetCompCfg stores the transaction ID itself; the assignment repeats the same
                    // value. A negative result has already shown an error and queued a return to
                    // Ready.
                    _nIDWaiting = GetCompCfg();
                    break;

                case State.Ready:
                    // Stopping the timer here keeps a late tick from raising the timeout prompt
                    // after the request has ended.
                    timerTimeout.Enabled = false;
                    Cursor = Cursors.Default;
                    EnableAllControls(true);
                    // Reset to -1 so a reply carrying the old transaction ID no longer matches in
                    // OnConfiguration. Negative values are never valid IDs, because GetCompCfg
                    // treats them as errors.
                    _nIDWaiting = -1;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Re-applies the dependent enables after the base call, so the FBB box and the data
        /// collection options stay tied to their radios and are not simply all enabled.
        /// </summary>
        protected override void EnableAllControls(bool bEnable)
        {
            // The lines after the base call overwrite whatever the base set for these controls.
            base.EnableAllControls(bEnable);
            groupBoxFBBDriveFile.Enabled = radioFactoryCal.Checked;
            checkBoxSkipTrihedral.Enabled = radioDataCollectionCal.Checked;
            numericUpDownNbViews.Enabled = radioDataCollectionCal.Checked;
            labelViews.Enabled = radioDataCollectionCal.Checked;
            // Before a controller exists, visibility stays as the constructor set it, which is
            // hidden.
            if (Controller != null)
            {
                checkBoxSkipTrihedral.Visible = Controller.Session.CurrentUserLevel == UserLevel.SERVICE;
                numericUpDownNbViews.Visible = Controller.Session.CurrentUserLevel == UserLevel.SERVICE;
                labelViews.Visible = Controller.Session.CurrentUserLevel == UserLevel.SERVICE;
                radioDataCollectionCal.Visible = Controller.Session.CurrentUserLevel == UserLevel.SERVICE;
            }
        }

        #endregion

        #region GetCompCfg

        /// <summary>
        /// Sends the compensation config request and returns the transaction ID, or a negative
        /// error code. On success it arms the timeout timer. On failure it shows the error and
        /// queues Ready. Because that Ready is queued, it runs after the Initializing branch of
        /// SetState has finished. Trace: the request fails with -5, _nIDWaiting becomes -5, and
        /// then the queued SetState(Ready) resets it to -1.
        /// </summary>
        private int GetCompCfg()
        {
            _nIDWaiting = Controller.GetConfig(ConfigType.CFG_COMPENSATION, true);

            if (_nIDWaiting < 0)
            {
                // A negative ID is an error code, so it is cast to ClrError to look up its text.
                MessageBox.Show(this, String.Format(Properties.Resources.FailedToRetrieveCompCfg, ErrorLookup.ErrorToString((ClrError)_nIDWaiting)), Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                CurrentState = State.Ready;
            }
            else
            {
                timerTimeout.Enabled = true;
            }

            return _nIDWaiting;
        }

        /// <summary>
        /// Handles the controller's configuration replies, which can arrive on a thread other than
        /// the UI thread.
        /// </summary>
        private void OnConfiguration(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
        {
            if (InvokeRequired)
            {
                //  Don't block
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(OnConfiguration), sender, e);
                return;
            }

            // Only the reply to the request this page sent is handled; replies to other
            // transactions are ignored.
            if (e.TransID == _nIDWaiting)
            {
                // The timer stops before any message box, so no timeout prompt appears on top of
                // the result.
                timerTimeout.Enabled = false;

                if (e.Success)
                {
                    //  Copy comp cfg to settings
                    SettingsData.ParentData.Measurements.CompensationCfg = e.Txn.ConfigData as CfgCompensation;

                    //  Get probe data from comp cfg
                    SettingsData.ParentData.Calculations.Mapper.FromCfgCompensation(SettingsData.ParentData.Measurements.CompensationCfg);
                    // Loaded is what later gates drive file compensation in OnDeactivating and the
                    // embedded param file in OnDeactivated. It is set only after
                    // FromCfgCompensation has run.
                    SettingsData.ParentData.Calculations.Mapper.Loaded = true;

                    CurrentState = State.Ready;
                }
                else
                {
                    // On failure Mapper.Loaded keeps its previous value, so drive files are
                    // compensated only if an earlier reply loaded the mapper.
                    String Msg = String.Format(Properties.Resources.FailedToRetrieveCompCfg, ErrorLookup.ErrorToString(e.Error.ErrorCode));
                    MessageBox.Show(this, Msg, Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    CurrentState = State.Ready;
                }
            }
        }

        /// <summary>
        /// The base handler runs first; this override then adds the compensation config timeout
        /// prompt.
        /// </summary>
        protected override void timerTimeout_Tick( object sender, System.EventArgs e )
        {
            base.timerTimeout_Tick(sender, e);

            // Only a tick during Initializing prompts; ticks in Ready do nothing here.
            if (CurrentState == State.Initializing)
            {
                // The timer is paused while the prompt is open so ticks do not stack further
                // prompts.
                timerTimeout.Enabled = false;

                // Retry only restarts the timer and sends no new request. The page keeps waiting
                // for the same transaction ID.
                if (DialogResult.Retry == MessageBox.Show(this, Properties.Resources.TimeoutGettingCompCfg, Properties.Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk))
                {
                    timerTimeout.Enabled = true;
                }
                else
                {
                    CurrentState = State.Ready;
                }
            }
        }

        #endregion

        #region Controller Events

        public override void OnControllerConnect()
        {
            // The flag keeps OnConfiguration from being subscribed twice when connect is reported
            // more than once.
            if (!_bControllerConnected)
            {
                //  Get host name from session
                IClrHost Host = Controller.Session.Host;
                // Falls back to the IP address when the host name is null or empty, and to an
                // empty name when there is no host.
                SettingsData.ScannerName = (Host != null) ? ((Host.HostName != null && Host.HostName.Length > 0) ? Host.HostName : Host.IPAddr.ToString()) : "";

                //  CLR
                Controller.OnConfiguration += OnConfiguration;

                //  Base class
                base.OnControllerConnect();

                //  Flag
                _bControllerConnected = true;
            }
        }

        /// <summary>
        /// Reverses OnControllerConnect. After this, replies to a still-open request no longer
        /// reach OnConfiguration.
        /// </summary>
        public override void OnControllerDisconnect()
        {
            if (_bControllerConnected)
            {
                //  CLR
                Controller.OnConfiguration -= OnConfiguration;

                //  Base class
                base.OnControllerDisconnect();

                //  Flag
                _bControllerConnected = false;
            }
        }

        #endregion

        /// <summary>
        /// A cast view of CalData. It throws InvalidCastException if the page is given calibration
        /// data of another type.
        /// </summary>
        public CalSettingsData SettingsData { get { return (CalSettingsData)CalData; } }

        #region CalCtrl Overrides

        /// <summary>
        /// Returns false to keep the page open. After every check passes, it returns what the base
        /// decides. Without commit, or when the page is read-only, only the timer unsubscription,
        /// the B89 block and the base call run.
        /// </summary>
        public override bool OnDeactivating( bool bCommitting )
        {
            // Reference search radius, in the controller's linear units, that the first M1 target
            // of each drive file is compared against.
            Double CameraPositionTarget = 0.00635;
            // Paired with the subscription in OnActivating, so each activation adds exactly one
            // handler.
            timerTimeout.Tick -= new System.EventHandler(this.timerTimeout_Tick);

            // Checks run in order and stop at the first refusal. Empty operator or scanner names
            // only warn, and answering Yes continues.
            if (bCommitting && !CalData.IsReadOnly)
            {
                // The B89 radio counts as a valid choice too, although OnDeactivated has its own
                // branch for it.
                if (!radioQuickCal.Checked && !radioAngleCal.Checked && !radioFactoryCal.Checked && !radioDataCollectionCal.Checked && !radioButtonB89.Checked)
                {
                    MessageBox.Show(this, Properties.Resources.MustSelectCalType, Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                // File.Exists is false for a missing file and for a path it cannot check, so both
                // refuse the commit.
                if (txtDriveFile.Text == null || txtDriveFile.Text.Length == 0 || !File.Exists(txtDriveFile.Text))
                {
                    MessageBox.Show(this, Properties.Resources.InvalidDriveFile, Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                if (radioFactoryCal.Checked)
                {
                    if (txtFBBDriveFile.Text == null || txtFBBDriveFile.Text.Length == 0 || !File.Exists(txtFBBDriveFile.Text))
                    {
                        MessageBox.Show(this, Properties.Resources.InvalidFBBDriveFile, Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }

                if (txtOperatorName.Text == null || txtOperatorName.Text.Length == 0)
                {
                    if (DialogResult.No == MessageBox.Show(this, Properties.Resources.OperatorNameEmpty, Properties.Resources.CLRWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
                        return false;
                }

                if (txtScannerName.Text == null || txtScannerName.Text.Length == 0)
                {
                    if (DialogResult.No == MessageBox.Show(this, Properties.Resources.ScannerNameEmpty, Properties.Resources.CLRWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
                        return false;
                }

                // An empty path passes this check. It then fails Directory.Exists below, which
                // offers to create the folder, and CreateDirectory throws on an empty string; the
                // error is reported in the catch.
                if (txtOutputDir.Text == null)
                {
                    MessageBox.Show(this, Properties.Resources.InvalidOutputDirectory, Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                if (!Directory.Exists(txtOutputDir.Text))
                {
                    if (DialogResult.No == MessageBox.Show(this, Properties.Resources.InvalidOutputDirectoryCreate, Properties.Resources.CLRError, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                        return false;

                    try
                    {
                        Directory.CreateDirectory(txtOutputDir.Text);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, string.Format(Properties.Resources.ErrorCreatingDirectory, ex.Message), Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }

                    // Checked again because CreateDirectory returning without an exception is not
                    // taken as proof that the folder exists.
                    if (!Directory.Exists(txtOutputDir.Text))
                    {
                        MessageBox.Show(this, Properties.Resources.InvalidOutputDirectory, Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }

                _df = new CalDriveFile();

                // Stays 0.0 when the file has no measurements or no M1 target.
                Double SearchRadiusFromDriveFile = 0.0;

                try
                {
                    // Load failures, like the later B89 and compensation errors, are caught by the
                    // handler at the end of this try.
                    _df.Load(txtDriveFile.Text);

                    // Without a controller there are no display preferences, so both search radius
                    // warnings are skipped.
                    if (Controller != null)
                    {
                        DisplayFormat Fmt = Controller.Session.Prefs.DisplayFormat;
                        // The count test only avoids an empty loop; an empty list leaves the
                        // radius at 0.0 as well.
                        if (_df.Measurements.Count > 0)
                        {
                            // Only the first M1 target counts. If the file has no M1 target, the
                            // radius stays 0.0 and the warning below is shown.
                            foreach (ICalDriveFileMeasurement m in _df.Measurements)
                            {
                                // Use search radius of the first M1 target we find
                                if (m.TargetType == TargetType.M1_TARGET_xx)
                                {
                                    SearchRadiusFromDriveFile = m.SearchRadius;
                                    break;
                                }
                            }
                        }

                        // Comparing against double.Epsilon means any difference at all counts as a
                        // mismatch. Both values are doubled for display, so the dialog shows
                        // diameters, not radii.
                        if (System.Math.Abs(SearchRadiusFromDriveFile - CameraPositionTarget) > double.Epsilon)
                        {
                            // The format arguments are the fixed "Angle Calibration" label, the
                            // file's diameter, the expected diameter and the unit suffix. Each
                            // diameter is the radius converted to user units and then multiplied
                            // by 2.0.
                            if (DialogResult.No == MessageBox.Show(this, String.Format(Properties.Resources.SearchRadiusWarning, "Angle Calibration", Fmt.FormatLinearToString(Fmt.LinearUnitsToUserUnits(SearchRadiusFromDriveFile) * 2.0), Fmt.FormatLinearToString(Fmt.LinearUnitsToUserUnits(CameraPositionTarget) * 2.0), Fmt.LinearUnitsSuffix), Properties.Resources.CLRWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
                            {
                                return false;
                            }
                        }
                    }
                    if (radioButtonB89.Checked)
                    {
                        // A B89 drive file must hold exactly four measurements: one B89 target
                        // followed by three M1 targets.
                        if (_df.Measurements.Count != 4
                            || _df.Measurements[0].TargetType != TargetType.B89_TARGET_xx
                            || _df.Measurements[1].TargetType != TargetType.M1_TARGET_xx
                            || _df.Measurements[2].TargetType != TargetType.M1_TARGET_xx
                            || _df.Measurements[3].TargetType != TargetType.M1_TARGET_xx)
                        {
                            MessageBox.Show(this, Properties.Resources.InvalidDriveFile, Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                    }
                    if (radioButtonB89.Checked)
                    {
                        // These renames rely on the layout checked just above, with indices 1 to 3
                        // being the M1 targets.
                        _df.Measurements[1].TargetName = Properties.Resources.Side1;
                        _df.Measurements[2].TargetName = Properties.Resources.Side2;
                        _df.Measurements[3].TargetName = Properties.Resources.Center;
                    }

                    //  Only Compensate if we already have had the mapper compensated from the CFG file in SetState()
                    if (SettingsData.ParentData.Calculations.Mapper.Loaded)
                    {
                        //  Compensate drive file now
                        foreach (ICalDriveFileMeasurement m in _df.Measurements)
                        {
                            // The head temperature is in Celsius and is converted before use. With
                            // no environment reading, 24.0 °C is used, which becomes 75.2 °F.
                            m.Temperature = DisplayFormat.CelsiusToFahrenheit(Controller.Session.MostRecentEnvironment != null ? Controller.Session.MostRecentEnvironment.TemperatureHead : 24.0);
                            // The temperature is assigned before Calibrate is called on the same
                            // measurement.
                            m.Calibrate(false, SettingsData.ParentData.Calculations.Mapper);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, string.Format(Properties.Resources.DriveFileLoadingError, ex.Message), Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                // The FBB file goes through the same steps as the main file: load, search radius
                // warnings, then compensation when the mapper is loaded.
                if (radioFactoryCal.Checked)
                {
                    _dfFBB = new CalDriveFile();

                    Double SearchRadiusFBBFromDriveFile = 0.0;

                    try
                    {
                        _dfFBB.Load(txtFBBDriveFile.Text);

                        if (Controller != null)
                        {
                            // The display format is read again here because the earlier local went
                            // out of scope with the first try block.
                            DisplayFormat Fmt = Controller.Session.Prefs.DisplayFormat;
                            if (_dfFBB.Measurements.Count > 0)
                            {
                                foreach (ICalDriveFileMeasurement m in _dfFBB.Measurements)
                                {
                                    // Use search radius of the first M1 target we find
                                    if (m.TargetType == TargetType.M1_TARGET_xx)
                                    {
                                        SearchRadiusFBBFromDriveFile = m.SearchRadius;
                                        break;
                                    }
                                }
                            }

                            // The same reference radius applies as for the main drive file, with
                            // the "Flying Ball Pipe" label in the message.
                            if (System.Math.Abs(SearchRadiusFBBFromDriveFile - CameraPositionTarget) > double.Epsilon)
                            {
                                if (DialogResult.No == MessageBox.Show(this, String.Format(Properties.Resources.SearchRadiusWarning, "Flying Ball Pipe", Fmt.FormatLinearToString(Fmt.LinearUnitsToUserUnits(SearchRadiusFBBFromDriveFile) * 2.0), Fmt.FormatLinearToString(Fmt.LinearUnitsToUserUnits(CameraPositionTarget) * 2.0), Fmt.LinearUnitsSuffix), Properties.Resources.CLRWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
                                {
                                    return false;
                                }
                            }

                            // Both radii come from their own files, so a file without an M1 target
                            // leaves its radius at 0.0 and this warning also fires.
                            if (System.Math.Abs(SearchRadiusFromDriveFile - SearchRadiusFBBFromDriveFile) > double.Epsilon)
                            {
                                if (DialogResult.No == MessageBox.Show(this, Properties.Resources.DifferentSearchRadiiWarning, Properties.Resources.CLRWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
                                {
                                    return false;
                                }
                            }
                        }
                        //  Only Compensate if we already have had the mapper compensated from the CFG file in SetState()
                        if (SettingsData.ParentData.Calculations.Mapper.Loaded)
                        {

                            //  Compensate drive file now
                            foreach (ICalDriveFileMeasurement m in _dfFBB.Measurements)
                            {
                                // The same temperature rule applies as for the main drive file:
                                // the head temperature in Celsius, or 24.0 when there is no
                                // reading, converted before use.
                                m.Temperature = Core.DisplayFormat.CelsiusToFahrenheit(Controller.Session.MostRecentEnvironment != null ? Controller.Session.MostRecentEnvironment.TemperatureHead : 24.0);
                                m.Calibrate(false, SettingsData.ParentData.Calculations.Mapper);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A separate resource message is used, so the operator can tell which of
                        // the two files failed.
                        MessageBox.Show(this, string.Format(Properties.Resources.FBBDriveFileLoadingError, ex.Message), Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
                else
                {
                    // For types other than Factory, OnDeactivated then stores null as the FBB
                    // drive file.
                    _dfFBB = null;
                }
            }

            // The dialog runs only after every check above has passed. Cancel keeps the page open.
            if (radioButtonB89.Checked && bCommitting)
            {
                // The cast throws if the parent form is not a CalibrationForm.
                Compensation InitialComp = ((CalibrationForm)ParentForm).InitialCompensation;
                // The form is created once and reused, so a second commit reopens it with the
                // earlier entries and the same initial compensation.
                if (b89form == null)
                    b89form = new B89ReferenceLengthForm(SettingsData, InitialComp);
                // The controller is handed over on every commit, so the dialog uses the one that
                // is current at that moment.
                b89form.Controller = Controller;
                if (b89form.ShowDialog(this) == DialogResult.Cancel)
                {
                    return false;
                }
                // The dialog's results are copied only after it closes with a result other than
                // Cancel.
                SettingsData.B89ReferenceLength = b89form.ReferenceLength;
                SettingsData.B89RefLenMeasurements = b89form.RefLenMeasurements;
            }

            // The base result is the final answer, so it can still keep the page open after all
            // checks here pass.
            return base.OnDeactivating(bCommitting);
        }

        /// <summary>
        /// Copies the entries into SettingsData only when committing a page that is not yet
        /// read-only, which means once per calibration data set.
        /// </summary>
        public override void OnDeactivated(bool bCommit)
        {
            // The base runs first, before any of this page's values are copied.
            base.OnDeactivated(bCommit);

            if (bCommit && !CalData.IsReadOnly)
            {
                // Any checked radio not matched above, in practice Factory, is stored as
                // FactoryAngle.
                if (radioQuickCal.Checked)
                    SettingsData.CalibrationType = CalType.Quick;
                else if (radioAngleCal.Checked)
                    SettingsData.CalibrationType = CalType.Angle;
                else if (radioDataCollectionCal.Checked)
                {
                    SettingsData.CalibrationType = CalType.DataCollection;
                    SettingsData.DataCollectionSkipTrihedral = checkBoxSkipTrihedral.Checked;
                    SettingsData.DataCollectionNbViews = Convert.ToInt32(numericUpDownNbViews.Value);
                }
                else if (radioButtonB89.Checked)
                    SettingsData.CalibrationType = CalType.B89Verifiction;
                else
                    SettingsData.CalibrationType = CalType.FactoryAngle;

                // Both paths are stored as typed, even the FBB path when the type is not Factory.
                SettingsData.DriveFileName = txtDriveFile.Text;
                SettingsData.FBBDriveFileName = txtFBBDriveFile.Text;
                SettingsData.OperatorName = txtOperatorName.Text;
                SettingsData.ScannerName = txtScannerName.Text;

                // The page becomes read-only once its values are copied. After that,
                // OnDeactivating skips validation and OnActivating disables the page.
                CalData.IsReadOnly = true;

                // These are the objects loaded and compensated in OnDeactivating; _dfFBB is null
                // unless Factory was chosen.
                SettingsData.DriveFile = _df;
                SettingsData.FBBDriveFile = _dfFBB;

                // Unlocks the measurement data, which InitializeMeasurementViews then sets up.
                SettingsData.ParentData.Measurements.IsReadOnly = false;

                // Runs after DriveFile and FBBDriveFile are assigned, so the views are built from
                // the files loaded in OnDeactivating.
                SettingsData.InitializeMeasurementViews();
                // The output folder was checked or created in OnDeactivating.
                SettingsData.OutputDir = txtOutputDir.Text;

                // This is required for camera calibration so it knows where to write the new embedded param file
                if (SettingsData.ParentData.Calculations.Mapper.Loaded)
                    SettingsData.ParentData.Calculations.Mapper.WriteEmbParamFile(SettingsData.ParentData.Settings.EmbParamOrigFile);

                // The form exists only if a B89 commit ran during this page's lifetime.
                if (b89form != null)
                    b89form.WriteRawDataLog(SettingsData.RefLenEndOnDataLogFile);

                // The registry is written last, so only committed choices are remembered.
                SaveToReg();
            }
        }

        #endregion

        #region Form Event Handlers

        /// <summary>
        /// Runs each time the page is shown: it restores entries once, then updates enables and
        /// arms the timeout handler.
        /// </summary>
        public override void OnActivating()
        {
            base.OnActivating();

            // A committed page stays visible but disabled.
            Enabled = !CalData.IsReadOnly;

            // Done only on the first display, so later activations keep what the operator typed.
            if (_bVirgin)
            {
                LoadFromReg();
                // LoadFromReg sets the radio before it reads the remembered drive file paths. The
                // CheckedChanged it triggers therefore saw empty paths, and this call fills the
                // drive file box.
                radio_CheckChanged(this, EventArgs.Empty);

                // Operator and scanner names come from SettingsData. The scanner name was filled
                // with the host name or IP address at connect.
                txtOperatorName.Text = SettingsData.OperatorName;
                txtScannerName.Text = SettingsData.ScannerName;

                _bVirgin = false;

                // An empty folder falls back to the calibration log folder for the session's host.
                if (txtOutputDir.Text == "")
                    txtOutputDir.Text = LRLogFiles.CalibrationLogFolder(Controller.Session.HostName);
                // The folder browser opens at the current folder.
                folderBrowserOutputDir.SelectedPath = txtOutputDir.Text;
            }

            // These run on every activation, so the dependent controls follow the radios restored
            // or chosen earlier.
            groupBoxFBBDriveFile.Enabled = radioFactoryCal.Checked;
            checkBoxSkipTrihedral.Enabled = radioDataCollectionCal.Checked;
            numericUpDownNbViews.Enabled = radioDataCollectionCal.Checked;
            labelViews.Enabled = radioDataCollectionCal.Checked;
            // NumericUpDown throws if the value is outside its range, which is a minimum of 1 from
            // the designer and the default maximum of 100.
            numericUpDownNbViews.Value = SettingsData.DataCollectionNbViews;
            checkBoxSkipTrihedral.Checked = SettingsData.DataCollectionSkipTrihedral;
            // Added on every activation and removed at the start of OnDeactivating, so at most one
            // handler is attached at a time.
            timerTimeout.Tick += new System.EventHandler(this.timerTimeout_Tick);

            // The compensation config is requested only once per calibration data set and only
            // while connected. Otherwise the mapper stays unloaded and the drive files are not
            // compensated.
            if (SettingsData.ParentData.Measurements.CompensationCfg == null && Connected)
            {
                // The assignment is queued, so the request goes out after this method returns.
                CurrentState = State.Initializing;
            }
        }

        #endregion

        #region Designer Event Handlers

        /// <summary>
        /// A cancelled dialog leaves both the path and the manual-entry flag as they were.
        /// </summary>
        private void btnSelDriveFile_Click(object sender, EventArgs e)
        {
            if (openFileDialogDriveFile.ShowDialog() == DialogResult.OK)
            {
                txtDriveFile.Text = openFileDialogDriveFile.FileName;
                // From now on, switching the calibration type no longer replaces the chosen drive
                // file with the remembered one.
                _bDriveFileManuallyEntered = true;
            }
        }

        /// <summary>
        /// Reads the last committed choices from the current user's calibration key. It is called
        /// only on the page's first display.
        /// </summary>
        private void LoadFromReg()
        {
            // CreateSubKey opens the key, or creates it when it does not exist yet.
            RegistryKey subKey = Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR\Calibration");

            if (subKey != null)
            {
                // Each value is cast to string, which throws if the registry holds it as another
                // kind.
                object value = subKey.GetValue("CalType");

                if (value != null)
                {
                    // A stored value that matches none of these leaves every radio unchecked, and
                    // OnDeactivating then refuses to commit until one is chosen. "datacollection"
                    // is only restored for SERVICE users.
                    radioQuickCal.Checked = (string)value == "quick";
                    radioAngleCal.Checked = (string)value == "angle";
                    radioFactoryCal.Checked = (string)value == "factory";
                    radioDataCollectionCal.Checked = ((string)value == "datacollection" && Controller.Session.CurrentUserLevel == UserLevel.SERVICE);
                }
                else
                {
                    // With no stored type, Quick is checked, and that raises radio_CheckChanged.
                    radioQuickCal.Checked = true;
                }

                // The remembered paths are read after the radios are set; OnActivating reapplies
                // them through radio_CheckChanged.
                value = subKey.GetValue("QuickDriveFile");
                if (value != null)
                    _strLastQuickDriveFile = (string)value;

                value = subKey.GetValue("AngleDriveFile");
                if (value != null)
                    _strLastAngleDriveFile = (string)value;

                value = subKey.GetValue("FactoryDriveFile");
                if (value != null)
                    _strLastFactoryDriveFile = (string)value;

                value = subKey.GetValue("FactoryFBBDriveFile");
                // The FBB path goes straight into its box because it does not depend on the
                // calibration type.
                if (value != null)
                    txtFBBDriveFile.Text = (string)value;

                value = subKey.GetValue("OutputDir");
                // The output folder is restored directly. OnActivating replaces it with the
                // default only if it is still empty.
                if (value != null)
                    txtOutputDir.Text = (string)value;
            }
            else
            {
                // This is the fallback when no key is returned.
                radioQuickCal.Checked = true;
            }
        }

        /// <summary>
        /// Writes the committed choices to the same key that LoadFromReg reads.
        /// </summary>
        private void SaveToReg()
        {
            RegistryKey subKey = Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR\Calibration");

            if (subKey != null)
            {
                // Only the checked type's drive file entry is written, so the paths remembered for
                // the other types stay unchanged.
                if (radioQuickCal.Checked)
                {
                    subKey.SetValue("CalType", "quick");
                    subKey.SetValue("QuickDriveFile", txtDriveFile.Text);
                }
                else if (radioAngleCal.Checked)
                {
                    subKey.SetValue("CalType", "angle");
                    subKey.SetValue("AngleDriveFile", txtDriveFile.Text);
                }
                else if (radioFactoryCal.Checked)
                {
                    subKey.SetValue("CalType", "factory");
                    subKey.SetValue("FactoryDriveFile", txtDriveFile.Text);
                }
                // Data collection shares the QuickDriveFile entry with quick calibration. Loading
                // reads it back the same way.
                if (radioDataCollectionCal.Checked)
                {
                    subKey.SetValue("CalType", "datacollection");
                    subKey.SetValue("QuickDriveFile", txtDriveFile.Text);
                }

                // The FBB path and output folder are saved for every calibration type. A B89 run
                // writes no CalType or drive file entry.
                subKey.SetValue("FactoryFBBDriveFile", txtFBBDriveFile.Text);
                subKey.SetValue("OutputDir", txtOutputDir.Text);
            }
        }

        /// <summary>
        /// The designer wires this handler only to the Quick, Angle and Factory radios. Checking
        /// Data Collection or B89 therefore runs it only through the radio that was cleared.
        /// Example: moving from Quick to Data Collection fires Quick's event with Data Collection
        /// already checked, and the box receives the Quick path.
        /// </summary>
        private void radio_CheckChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for both the radio that was cleared and the one that was set.
            // Only the branch of the checked radio changes the text.
            if (!_bDriveFileManuallyEntered)
            {
                // An empty remembered path leaves whatever is in the box.
                if (radioQuickCal.Checked && _strLastQuickDriveFile.Length > 0)
                    txtDriveFile.Text = _strLastQuickDriveFile;

                if (radioAngleCal.Checked && _strLastAngleDriveFile.Length > 0)
                    txtDriveFile.Text = _strLastAngleDriveFile;

                if (radioFactoryCal.Checked && _strLastFactoryDriveFile.Length > 0)
                    txtDriveFile.Text = _strLastFactoryDriveFile;

                if (radioDataCollectionCal.Checked && _strLastQuickDriveFile.Length > 0)
                    txtDriveFile.Text = _strLastQuickDriveFile;

                // The data collection options follow their radio only while no file has been
                // picked by hand; EnableAllControls and OnActivating set them again later.
                checkBoxSkipTrihedral.Enabled = radioDataCollectionCal.Checked;
                numericUpDownNbViews.Enabled = radioDataCollectionCal.Checked;
                labelViews.Enabled = radioDataCollectionCal.Checked;
            }

            // Kept outside the manual-entry check so the FBB box always follows the Factory
            // choice.
            groupBoxFBBDriveFile.Enabled = radioFactoryCal.Checked;
        }

        /// <summary>
        /// A cancelled dialog leaves the folder text unchanged.
        /// </summary>
        private void btnSelDir_Click(object sender, EventArgs e)
        {
            if (folderBrowserOutputDir.ShowDialog() == DialogResult.OK)
            {
                txtOutputDir.Text = folderBrowserOutputDir.SelectedPath;
            }
        }

        /// <summary>
        /// Picking the FBB file does not set the manual-entry flag; that flag only covers the main
        /// drive file.
        /// </summary>
        private void btnSelFBBDriveFile_Click(object sender, EventArgs e)
        {
            if (openFileDialogFBBDriveFile.ShowDialog() == DialogResult.OK)
            {
                txtFBBDriveFile.Text = openFileDialogFBBDriveFile.FileName;
            }
        }

        #endregion B89
        /// <summary>
        /// Created on the first B89 commit and reused afterwards. OnDeactivated writes its raw data
        /// log when it exists.
        /// </summary>
        private B89ReferenceLengthForm b89form;

        /// <summary>
        /// Returns the B89 dialog itself, which stays null until a B89 commit has opened it.
        /// </summary>
        public B89ReferenceLengthForm RefLenMeasurements
        {
            get
            {
                return b89form;
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container along with the base control.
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
        /// Builds the page's controls. The B89 radio starts disabled, the views box has a minimum
        /// of 1 and starts at 3, and only the Quick, Angle and Factory radios are wired to
        /// radio_CheckChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonB89 = new System.Windows.Forms.RadioButton();
            this.labelViews = new System.Windows.Forms.Label();
            this.numericUpDownNbViews = new System.Windows.Forms.NumericUpDown();
            this.checkBoxSkipTrihedral = new System.Windows.Forms.CheckBox();
            this.radioDataCollectionCal = new System.Windows.Forms.RadioButton();
            this.radioFactoryCal = new System.Windows.Forms.RadioButton();
            this.radioAngleCal = new System.Windows.Forms.RadioButton();
            this.radioQuickCal = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnSelDriveFile = new System.Windows.Forms.Button();
            this.txtDriveFile = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.txtScannerName = new System.Windows.Forms.TextBox();
            this.txtOperatorName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.openFileDialogDriveFile = new System.Windows.Forms.OpenFileDialog();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnSelDir = new System.Windows.Forms.Button();
            this.txtOutputDir = new System.Windows.Forms.TextBox();
            this.folderBrowserOutputDir = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBoxFBBDriveFile = new System.Windows.Forms.GroupBox();
            this.btnSelFBBDriveFile = new System.Windows.Forms.Button();
            this.txtFBBDriveFile = new System.Windows.Forms.TextBox();
            this.openFileDialogFBBDriveFile = new System.Windows.Forms.OpenFileDialog();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNbViews)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBoxFBBDriveFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            this.groupBox1.Controls.Add(this.radioButtonB89);
            this.groupBox1.Controls.Add(this.labelViews);
            this.groupBox1.Controls.Add(this.numericUpDownNbViews);
            this.groupBox1.Controls.Add(this.checkBoxSkipTrihedral);
            this.groupBox1.Controls.Add(this.radioDataCollectionCal);
            this.groupBox1.Controls.Add(this.radioFactoryCal);
            this.groupBox1.Controls.Add(this.radioAngleCal);
            this.groupBox1.Controls.Add(this.radioQuickCal);
            this.groupBox1.Location = new System.Drawing.Point(4, 0);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(565, 153);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Calibration Type";
            // 
            // radioButtonB89
            // 
            this.radioButtonB89.AutoSize = true;
            this.radioButtonB89.Enabled = false;
            this.radioButtonB89.Location = new System.Drawing.Point(254, 25);
            this.radioButtonB89.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonB89.Name = "radioButtonB89";
            this.radioButtonB89.Size = new System.Drawing.Size(160, 21);
            this.radioButtonB89.TabIndex = 7;
            this.radioButtonB89.TabStop = true;
            this.radioButtonB89.Text = "B89 Verification Test";
            this.radioButtonB89.UseVisualStyleBackColor = true;
            // 
            // labelViews
            // 
            this.labelViews.AutoSize = true;
            this.labelViews.Location = new System.Drawing.Point(341, 85);
            this.labelViews.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelViews.Name = "labelViews";
            this.labelViews.Size = new System.Drawing.Size(44, 17);
            this.labelViews.TabIndex = 6;
            this.labelViews.Text = "Views";
            // 
            // numericUpDownNbViews
            // 
            this.numericUpDownNbViews.Location = new System.Drawing.Point(276, 83);
            this.numericUpDownNbViews.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownNbViews.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownNbViews.Name = "numericUpDownNbViews";
            this.numericUpDownNbViews.Size = new System.Drawing.Size(57, 22);
            this.numericUpDownNbViews.TabIndex = 5;
            this.numericUpDownNbViews.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // checkBoxSkipTrihedral
            // 
            this.checkBoxSkipTrihedral.AutoSize = true;
            this.checkBoxSkipTrihedral.Location = new System.Drawing.Point(276, 113);
            this.checkBoxSkipTrihedral.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxSkipTrihedral.Name = "checkBoxSkipTrihedral";
            this.checkBoxSkipTrihedral.Size = new System.Drawing.Size(118, 21);
            this.checkBoxSkipTrihedral.TabIndex = 4;
            this.checkBoxSkipTrihedral.Text = "Skip Trihedral";
            this.checkBoxSkipTrihedral.UseVisualStyleBackColor = true;
            // 
            // radioDataCollectionCal
            // 
            this.radioDataCollectionCal.AutoSize = true;
            this.radioDataCollectionCal.Location = new System.Drawing.Point(254, 54);
            this.radioDataCollectionCal.Margin = new System.Windows.Forms.Padding(4);
            this.radioDataCollectionCal.Name = "radioDataCollectionCal";
            this.radioDataCollectionCal.Size = new System.Drawing.Size(195, 21);
            this.radioDataCollectionCal.TabIndex = 3;
            this.radioDataCollectionCal.TabStop = true;
            this.radioDataCollectionCal.Text = "Data Collection Calibration";
            this.radioDataCollectionCal.UseVisualStyleBackColor = true;
            // 
            // radioFactoryCal
            // 
            this.radioFactoryCal.AutoSize = true;
            this.radioFactoryCal.Location = new System.Drawing.Point(35, 81);
            this.radioFactoryCal.Margin = new System.Windows.Forms.Padding(4);
            this.radioFactoryCal.Name = "radioFactoryCal";
            this.radioFactoryCal.Size = new System.Drawing.Size(187, 21);
            this.radioFactoryCal.TabIndex = 2;
            this.radioFactoryCal.TabStop = true;
            this.radioFactoryCal.Text = "Factory Angle Calibration";
            this.radioFactoryCal.UseVisualStyleBackColor = true;
            this.radioFactoryCal.CheckedChanged += new System.EventHandler(this.radio_CheckChanged);
            // 
            // radioAngleCal
            // 
            this.radioAngleCal.AutoSize = true;
            this.radioAngleCal.Location = new System.Drawing.Point(35, 53);
            this.radioAngleCal.Margin = new System.Windows.Forms.Padding(4);
            this.radioAngleCal.Name = "radioAngleCal";
            this.radioAngleCal.Size = new System.Drawing.Size(136, 21);
            this.radioAngleCal.TabIndex = 1;
            this.radioAngleCal.TabStop = true;
            this.radioAngleCal.Text = "Angle Calibration";
            this.radioAngleCal.UseVisualStyleBackColor = true;
            this.radioAngleCal.CheckedChanged += new System.EventHandler(this.radio_CheckChanged);
            // 
            // radioQuickCal
            // 
            this.radioQuickCal.AutoSize = true;
            this.radioQuickCal.Location = new System.Drawing.Point(35, 25);
            this.radioQuickCal.Margin = new System.Windows.Forms.Padding(4);
            this.radioQuickCal.Name = "radioQuickCal";
            this.radioQuickCal.Size = new System.Drawing.Size(136, 21);
            this.radioQuickCal.TabIndex = 0;
            this.radioQuickCal.TabStop = true;
            this.radioQuickCal.Text = "Quick Calibration";
            this.radioQuickCal.UseVisualStyleBackColor = true;
            this.radioQuickCal.CheckedChanged += new System.EventHandler(this.radio_CheckChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            this.groupBox2.Controls.Add(this.btnSelDriveFile);
            this.groupBox2.Controls.Add(this.txtDriveFile);
            this.groupBox2.Location = new System.Drawing.Point(4, 161);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox2.Size = new System.Drawing.Size(565, 66);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Drive File";
            // 
            // btnSelDriveFile
            // 
            this.btnSelDriveFile.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnSelDriveFile.Location = new System.Drawing.Point(528, 22);
            this.btnSelDriveFile.Margin = new System.Windows.Forms.Padding(4);
            this.btnSelDriveFile.Name = "btnSelDriveFile";
            this.btnSelDriveFile.Size = new System.Drawing.Size(32, 28);
            this.btnSelDriveFile.TabIndex = 1;
            this.btnSelDriveFile.Text = "...";
            this.btnSelDriveFile.UseVisualStyleBackColor = true;
            this.btnSelDriveFile.Click += new System.EventHandler(this.btnSelDriveFile_Click);
            // 
            // txtDriveFile
            // 
            this.txtDriveFile.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            this.txtDriveFile.Location = new System.Drawing.Point(9, 25);
            this.txtDriveFile.Margin = new System.Windows.Forms.Padding(4);
            this.txtDriveFile.Name = "txtDriveFile";
            this.txtDriveFile.Size = new System.Drawing.Size(517, 22);
            this.txtDriveFile.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            this.groupBox3.Controls.Add(this.txtScannerName);
            this.groupBox3.Controls.Add(this.txtOperatorName);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Location = new System.Drawing.Point(4, 303);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox3.Size = new System.Drawing.Size(565, 96);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Identity";
            // 
            // txtScannerName
            // 
            this.txtScannerName.Location = new System.Drawing.Point(148, 55);
            this.txtScannerName.Margin = new System.Windows.Forms.Padding(4);
            this.txtScannerName.Name = "txtScannerName";
            this.txtScannerName.Size = new System.Drawing.Size(132, 22);
            this.txtScannerName.TabIndex = 3;
            // 
            // txtOperatorName
            // 
            this.txtOperatorName.Location = new System.Drawing.Point(148, 22);
            this.txtOperatorName.Margin = new System.Windows.Forms.Padding(4);
            this.txtOperatorName.Name = "txtOperatorName";
            this.txtOperatorName.Size = new System.Drawing.Size(132, 22);
            this.txtOperatorName.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(31, 59);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(106, 17);
            this.label3.TabIndex = 1;
            this.label3.Text = "Scanner Name:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(31, 26);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(110, 17);
            this.label2.TabIndex = 0;
            this.label2.Text = "Operator Name:";
            // 
            // openFileDialogDriveFile
            // 
            this.openFileDialogDriveFile.Filter = "Drive File (*.mvcmp)|*.mvcmp";
            this.openFileDialogDriveFile.Title = "Select Compensation Drive File";
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            this.groupBox4.Controls.Add(this.btnSelDir);
            this.groupBox4.Controls.Add(this.txtOutputDir);
            this.groupBox4.Location = new System.Drawing.Point(4, 406);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox4.Size = new System.Drawing.Size(565, 59);
            this.groupBox4.TabIndex = 5;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Output Directory";
            // 
            // btnSelDir
            // 
            this.btnSelDir.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnSelDir.Location = new System.Drawing.Point(528, 20);
            this.btnSelDir.Margin = new System.Windows.Forms.Padding(4);
            this.btnSelDir.Name = "btnSelDir";
            this.btnSelDir.Size = new System.Drawing.Size(32, 28);
            this.btnSelDir.TabIndex = 2;
            this.btnSelDir.Text = "...";
            this.btnSelDir.UseVisualStyleBackColor = true;
            this.btnSelDir.Click += new System.EventHandler(this.btnSelDir_Click);
            // 
            // txtOutputDir
            // 
            this.txtOutputDir.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            this.txtOutputDir.Location = new System.Drawing.Point(9, 22);
            this.txtOutputDir.Margin = new System.Windows.Forms.Padding(4);
            this.txtOutputDir.Name = "txtOutputDir";
            this.txtOutputDir.Size = new System.Drawing.Size(517, 22);
            this.txtOutputDir.TabIndex = 2;
            // 
            // groupBoxFBBDriveFile
            // 
            this.groupBoxFBBDriveFile.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            this.groupBoxFBBDriveFile.Controls.Add(this.btnSelFBBDriveFile);
            this.groupBoxFBBDriveFile.Controls.Add(this.txtFBBDriveFile);
            this.groupBoxFBBDriveFile.Location = new System.Drawing.Point(4, 229);
            this.groupBoxFBBDriveFile.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxFBBDriveFile.Name = "groupBoxFBBDriveFile";
            this.groupBoxFBBDriveFile.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxFBBDriveFile.Size = new System.Drawing.Size(565, 66);
            this.groupBoxFBBDriveFile.TabIndex = 4;
            this.groupBoxFBBDriveFile.TabStop = false;
            this.groupBoxFBBDriveFile.Text = "FBB Drive File";
            // 
            // btnSelFBBDriveFile
            // 
            this.btnSelFBBDriveFile.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnSelFBBDriveFile.Location = new System.Drawing.Point(528, 22);
            this.btnSelFBBDriveFile.Margin = new System.Windows.Forms.Padding(4);
            this.btnSelFBBDriveFile.Name = "btnSelFBBDriveFile";
            this.btnSelFBBDriveFile.Size = new System.Drawing.Size(32, 28);
            this.btnSelFBBDriveFile.TabIndex = 1;
            this.btnSelFBBDriveFile.Text = "...";
            this.btnSelFBBDriveFile.UseVisualStyleBackColor = true;
            this.btnSelFBBDriveFile.Click += new System.EventHandler(this.btnSelFBBDriveFile_Click);
            // 
            // txtFBBDriveFile
            // 
            this.txtFBBDriveFile.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            this.txtFBBDriveFile.Location = new System.Drawing.Point(9, 25);
            this.txtFBBDriveFile.Margin = new System.Windows.Forms.Padding(4);
            this.txtFBBDriveFile.Name = "txtFBBDriveFile";
            this.txtFBBDriveFile.Size = new System.Drawing.Size(517, 22);
            this.txtFBBDriveFile.TabIndex = 0;
            // 
            // openFileDialogFBBDriveFile
            // 
            this.openFileDialogFBBDriveFile.Filter = "FBB Drive File (*.mvcmp)|*.mvcmp";
            this.openFileDialogFBBDriveFile.Title = "Select Compensation Drive File";
            // 
            // CalSettingsCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxFBBDriveFile);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.MinimumSize = new System.Drawing.Size(525, 295);
            this.Name = "CalSettingsCtrl";
            this.Size = new System.Drawing.Size(573, 477);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNbViews)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBoxFBBDriveFile.ResumeLayout(false);
            this.groupBoxFBBDriveFile.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
