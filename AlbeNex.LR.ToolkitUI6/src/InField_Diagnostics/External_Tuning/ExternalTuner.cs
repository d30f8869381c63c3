/*
 * Hosts a tuning form that sets up two workers when a controller connects and drives the UI with
 * them on load. OnControllerConnect checks the MCE and firmware versions. If both pass and the
 * controller lock is obtained, it creates a parameter worker and a motion worker. If a check
 * fails, only a motion worker is made and the form enters import-only mode. Load initializes the
 * workers, shapes the motion-command menu by controller type, and hosts one command control at a
 * time in a panel. Menu clicks swap that control, Close prompts to save dirty parameters, a
 * disconnect closes the form, and closing disposes the motion worker.
 */
namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
    using System;
    using System.Windows.Forms;
    using AlbeNex.LR.Comm;
    using AlbeNex.LR.Common;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.Core6;
    using AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning;
    using AlbeNex.LR.ToolkitUI6.Properties;
    using AlbeNex.LR.UI;
    using AlbeNex.LR.UI6;

    internal partial class ExternalTuner : CLRFormBase
    {
        /// <summary>
        /// Assigned only when both version checks pass and the lock is obtained. Set back to null
        /// on controller disconnect or when Initialize fails in SetupControlParameterWorker. While
        /// null, the parameter control is disabled and btnClose skips the save prompt.
        /// </summary>
        private IControlParameterWorker _paramWorker;
        /// <summary>
        /// Single motion worker shared by every command control, the settings and multi-point
        /// dialogs, and import/export. It is disposed only in FormClosing.
        /// </summary>
        private IMotionWorker _motionWorker;
        /// <summary>
        /// The command control currently docked in panelMotionCommandCtrlContainer.
        /// SetupMotionCommandControl closes and disposes it before assigning a replacement.
        /// </summary>
        private ClrCtrlBase _motionCommandCtrl;
        /// <summary>
        /// Set by CreateMotionWorker after a failed version check. When true, Load does not call
        /// Initialize on the motion worker and btnClose closes without checking for unsaved
        /// parameters.
        /// </summary>
        private bool _importOnly;

        #region Construction

        public ExternalTuner()
        {
            InitializeComponent();
        }
        #endregion

        #region Overriden Methods

        /// <summary>
        /// Invoked by the base class after connecting to the Controller.
        /// </summary>
        protected override void OnControllerConnect()
        {
            // With no Controller, no worker is created; the warning is shown and the base method
            // still runs.
            if (null != Controller)
            {
                // On an MCE mismatch only the motion worker is built. The return also skips
                // base.OnControllerConnect on this path.
                if (!VersionChecker.CheckMceVersions(Controller))
                {
                    MessageBox.Show(this, Resources.MCEVersionWarning, Resources.Warning, 
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    CreateMotionWorker();
                    return;
                }

                // Same fallback as the MCE check, applied when the firmware versions disagree.
                if (!VersionChecker.CheckWreVersions(Controller))
                {
                    MessageBox.Show(this, Resources.FirmwareVersionWarning, Resources.Warning, 
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    CreateMotionWorker();
                    return;
                }

                // Waits at most one second for the controller lock. If no token is returned, both
                // workers stay null, which later disables the parameter control and the Command
                // submenu.
                using (var lockToken = Controller.LockManager.AcquireLock(TimeSpan.FromSeconds(1), null))
                {
                    if (null != lockToken)
                    {
                        try
                        {
                            DateTime dt = DateTime.Now;
                            // The year, month and day are zero-padded to 4, 2 and 2 digits, so
                            // month 3 becomes "03". All sessions on one day share one log file
                            // inside the host's tuning folder.
                            string logFileName = System.IO.Path.Combine(LRLogFiles.ExternalTuningLogFolder(Session.HostName),
                                string.Format("ExternalTuning_{0:D4}-{1:D2}-{2:D2}.log", dt.Year, dt.Month, dt.Day));

                            // Worker for updating controller parameters
                            _paramWorker = ControlParameterWorkerFactory.CreateControlParameterWorker(Controller, logFileName);

                            // Worker for updating motion commands
                            _motionWorker = MotionWorkerFactory.CreateMotionWorker(Controller, LRLogFiles.ExternalTuningLogFolder(Session.HostName));
                        }
                        catch (MException mex)
                        {
                            // Any worker assigned before the exception stays set. The error is
                            // dismissed once the user has been warned.
                            MessageBox.Show(this, Resources.FirmwareVersionWarning, Resources.Warning, 
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            MError.Dismiss("Unable to create Control Parameter Worker, Notified User.", mex);
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show(this, Resources.FirmwareVersionWarning, Resources.Warning, 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Reached only on paths that did not return early after a version warning.
            base.OnControllerConnect();
        }

        protected override void OnDisconnected()
        {
            base.OnDisconnected();

            // Posts Close to the form's message queue instead of closing directly while the base
            // disconnect handling is still running.
            BeginInvoke(new Action(()=>{Close();}));
        }

        /// <summary>
        /// Fallback used after a failed version check: it creates the motion worker but not the
        /// parameter worker.
        /// </summary>
        private void CreateMotionWorker()
        {
            // Set before the lock attempt, so import-only mode applies even if the lock or the
            // worker creation fails.
            _importOnly = true;

            using (var lockToken = Controller.LockManager.AcquireLock(TimeSpan.FromSeconds(1), null))
            {
                if (null != lockToken)
                {
                    try
                    {
                        DateTime dt = DateTime.Now;
                        string logFileName = System.IO.Path.Combine(LRLogFiles.ExternalTuningLogFolder(Session.HostName),
                            string.Format("ExternalTuning_{0:D4}-{1:D2}-{2:D2}.log", dt.Year, dt.Month, dt.Day));

                        // Worker for updating motion commands
                        _motionWorker = MotionWorkerFactory.CreateMotionWorker(Controller, LRLogFiles.ExternalTuningLogFolder(Session.HostName));
                    }
                    catch (MException mex)
                    {
                        MessageBox.Show(this, Resources.FirmwareVersionWarning, Resources.Warning, 
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        MError.Dismiss("Unable to create Control Parameter Worker, Notified User.", mex);
                    }
                }
            }
        }

        protected override void OnControllerDisconnect()
        {
            // Only the references are dropped here; no worker is disposed in this method.
            _paramWorker = null;
            _motionWorker = null;
            base.OnControllerDisconnect();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Invoked when this form is loaded.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ExternalTuner_Load(object sender, EventArgs e)
        {
            // Runs first, so the parameter control is enabled or disabled whatever state the
            // motion worker is in.
            SetupControlParameterWorker();
            // In import-only mode Initialize is skipped, and the command menu below is built only
            // if the worker already reports Initialized.
            if (null != _motionWorker && !_importOnly)
            {
                _motionWorker.Initialize();
            }

            // Setup Motion Commands
            if (null != _motionWorker && _motionWorker.Initialized)
            {
                // Mei controllers show Step and Jitter and start in Step. NM and every other type
                // share one layout (point-to-point, spiral, stream) and start in point-to-point.
                switch (VersionChecker.MotionControlType(Controller))
                {
                    case MotionControllerType.Mei:
                        mcPointToPointToolStripMenuItem.Visible = false;
                        mcStepToolStripMenuItem.Tag = MotionType.Step;
                        mcJitterToolStripMenuItem.Tag = MotionType.Jitter;
                        mcSpiralToolStripMenuItem.Visible = false;
                        mcWScanToolStripMenuItem.Visible = false;
                        mcStreamToolStripMenuItem.Visible = false;
                        mcStepToolStripMenuItem.Checked = true;
                        SetupMotionCommandControl(MotionType.Step);
                        break;

                    case MotionControllerType.NM:
                        mcPointToPointToolStripMenuItem.Tag = MotionType.PointToPoint;
                        mcStepToolStripMenuItem.Visible = false;
                        mcJitterToolStripMenuItem.Visible = false;
                        mcSpiralToolStripMenuItem.Visible = true;
                        mcWScanToolStripMenuItem.Visible = false;
                        mcStreamToolStripMenuItem.Tag = MotionType.Stream;
                        mcPointToPointToolStripMenuItem.Checked = true;
                        SetupMotionCommandControl(MotionType.PointToPoint);
                        break;

                    default:
                        mcPointToPointToolStripMenuItem.Tag = MotionType.PointToPoint;
                        mcStepToolStripMenuItem.Visible = false;
                        mcJitterToolStripMenuItem.Visible = false; 
                        mcSpiralToolStripMenuItem.Visible = true; 
                        mcWScanToolStripMenuItem.Visible = false; 
                        mcStreamToolStripMenuItem.Tag = MotionType.Stream;  
                        mcPointToPointToolStripMenuItem.Checked = true;
                        SetupMotionCommandControl(MotionType.PointToPoint);
                        break;
                }

                // FormClosing unsubscribes under the same Initialized condition that guards this
                // subscription.
                _motionWorker.OnStreamingStarted += OnStreamingModeStarted;
            }
            else
            {
                // Only the Command submenu is disabled; Import Data, Export Data and the settings
                // menu stay enabled.
                mcCommandToolStripMenuItem.Enabled = false;
            }
        }
        
        /// <summary>
        /// Invoked when this form is being closed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FormClosingEventArgs"/> instance containing the event data.</param>
        private void ExternalTuner_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Dispose runs for any non-null worker, including one that was never initialized in
            // import-only mode.
            if(null!= _motionWorker)
            {
                if (_motionWorker.Initialized)
                {
                    _motionWorker.OnStreamingStarted -= OnStreamingModeStarted;
                }

                _motionWorker.Dispose();
            }
        }

        private void SetupControlParameterWorker()
        {
            if (null != _paramWorker)
            {
                // On failure the worker's ErrorMessage is shown and the worker is dropped, so
                // later code treats the form as having no parameter worker.
                if (!_paramWorker.Initialize())
                {
                    MessageBox.Show("UnableToInitializeParameterWorker: " + _paramWorker.ErrorMessage);
                    _paramWorker = null;
                    parameterControl.Enabled = false;
                }
                else // Setup controller parameter control
                {
                    // On success the parameter control is given the worker.
                    parameterControl.ControlParameterWorker = _paramWorker;
                }
            }
            else
            {
                parameterControl.Enabled = false;
                return;
            }
        }

        private void SetupMotionCommandControl(MotionType type)
        {
            // Tear-down order: controls implementing IMotionControl get CloseMotionControl first,
            // then the control is removed from the panel and disposed.
            if (null != _motionCommandCtrl)
            {
                IMotionControl mc = _motionCommandCtrl as IMotionControl;
                if (null != mc)
                {
                    mc.CloseMotionControl();
                }

                panelMotionCommandCtrlContainer.Controls.Remove(_motionCommandCtrl);
                _motionCommandCtrl.Dispose();
            }

            // Only PointToPoint, Step, Spiral, Jitter and Stream have a control class here; each
            // one is constructed with the shared motion worker.
            switch (type)
            {
                case MotionType.PointToPoint:
                    _motionCommandCtrl = new MotionPtToPtControl(_motionWorker);
                    break;
                case MotionType.Step:
                    _motionCommandCtrl = new MotionStepControl(_motionWorker);
                    break;
                case MotionType.Spiral:
                    _motionCommandCtrl = new SpiralControl(_motionWorker);
                    break;
                case MotionType.Jitter:
                    _motionCommandCtrl = new JitterControl(_motionWorker);
                    break;
                case MotionType.Stream:
                    _motionCommandCtrl = new StreamControl(_motionWorker);
                    break;
            }

            panelMotionCommandCtrlContainer.Controls.Add(_motionCommandCtrl);
            // Docking after adding to the panel makes the control fill the 548x236 container area.
            _motionCommandCtrl.Dock = DockStyle.Fill;

            SetUnitsText(_motionCommandCtrl);
        }

        private void mcPointToPointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Clicking the already active type returns at once, so the live control and its
            // entered values are not rebuilt.
            if (_motionCommandCtrl as MotionPtToPtControl != null)
                return;

            // The menu items behave as a radio group by hand: the clicked item is checked and the
            // others are cleared explicitly.
            mcPointToPointToolStripMenuItem.Checked = true;
            mcStepToolStripMenuItem.Checked = false;
            mcSpiralToolStripMenuItem.Checked = false;
            mcStreamToolStripMenuItem.Checked = false;

            SetupMotionCommandControl(MotionType.PointToPoint);
        }

        private void mcStepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_motionCommandCtrl as MotionStepControl != null)
                return;

            mcPointToPointToolStripMenuItem.Checked = false;
            mcStepToolStripMenuItem.Checked = true;
            mcSpiralToolStripMenuItem.Checked = false;
            mcStreamToolStripMenuItem.Checked = false;

            SetupMotionCommandControl(MotionType.Step);
        }
        private void mcJitterToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void mcSpiralToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same pattern as point-to-point: return early if a SpiralControl is already hosted,
            // otherwise switch the checkmarks and rebuild.
            if (_motionCommandCtrl as SpiralControl != null)
                return;

            mcPointToPointToolStripMenuItem.Checked = false;
            mcStepToolStripMenuItem.Checked = false;
            mcSpiralToolStripMenuItem.Checked = true;
            mcStreamToolStripMenuItem.Checked = false;

            SetupMotionCommandControl(MotionType.Spiral);
        }

        private void mcWScanToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void mcStreamToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Return early if a StreamControl is already hosted; otherwise check Stream alone and
            // swap in a new StreamControl.
            if (_motionCommandCtrl as StreamControl != null)
                return;

            mcPointToPointToolStripMenuItem.Checked = false;
            mcStepToolStripMenuItem.Checked = false;
            mcSpiralToolStripMenuItem.Checked = false;
            mcStreamToolStripMenuItem.Checked = true;

            SetupMotionCommandControl(MotionType.Stream);
        }

        private void muliPointTestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens a modal test dialog with the controller, the motion worker's Settings object
            // and the tuning log folder.
            MultiPointResponseTest mrt = new MultiPointResponseTest(_controller, _motionWorker.Settings, 
                LRLogFiles.ExternalTuningLogFolder(Session.HostName));
            mrt.ShowDialog();
        }

        private void mcImportDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Load Motion Data File";
            ofd.Filter = "Text File|*.txt|All Files|*.*";
            // Only ERR_SUCCESS counts as success; any other code shows an error naming the chosen
            // file.
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                if (_motionWorker.ImportData(ofd.FileName) != ClrError.ERR_SUCCESS)
                {
                    MessageBox.Show("UnableToImport" + ofd.FileName,
                                    "Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        private void mcExportDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "Save Motion Data File";
            sfd.Filter = "Text File|*.txt|All Files|*.*";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                // Writes the worker's motion data to the path chosen in the save dialog.
                _motionWorker.ExportData(sfd.FileName);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // In import-only mode no parameter worker exists, so the form closes without the save
            // prompt.
            if(!_importOnly)
            {
                // Resets DialogResult so the form stays open during the prompts. Every path that
                // should end the form calls Close explicitly.
                DialogResult = DialogResult.None;

                #region Prompt User to Save Existing Parameters

                if (null == _paramWorker)
                {
                    Close();
                    return;
                }
                
                // The non-short-circuit | calls IsDirty for all three axes. The prompt appears if
                // any one of them is dirty; for example, only Yaw dirty still prompts.
                if ((_paramWorker.IsDirty(AxisType.Pitch))
                    | (_paramWorker.IsDirty(AxisType.Yaw))
                    | (_paramWorker.IsDirty(AxisType.Combined)))
                {
                    DialogResult dlgResult = MessageBox.Show(this,
                                                             Resources.ConfirmParameters,
                                                             Resources.ConfirmSave,
                                                             MessageBoxButtons.YesNoCancel,
                                                             MessageBoxIcon.Question);

                    switch (dlgResult)
                    {
                        // No discards the unsaved edits and falls through to Close.
                        case DialogResult.No:
                            // fall through and continue
                            break;

                        case DialogResult.Yes:
                            // If the commit fails, the user decides: No keeps the form open, Yes
                            // closes with the edits uncommitted.
                            if (!_paramWorker.CommitParameters())
                            {
                                if (MessageBox.Show(this,
                                                    Resources.UnableToCommitParameters,
                                                    Resources.ConfirmContinue,
                                                    MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Question) == DialogResult.No)
                                {
                                    return;
                                }
                            }
                            break;

                        // Cancel, or any other result, returns without closing.
                        default:
                            return;
                    }
                }
                #endregion
            }

            Close();
        }

        private void motionSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens a modal settings dialog on the motion worker's Settings object, the same one
            // the multi-point test receives.
            SettingsForm sf = new SettingsForm(_motionWorker.Settings);
            sf.ShowDialog();
        }
        #endregion
    }
}
