using System;
using System.Windows.Forms;
using AlbeNex.LR.Controller;
using AlbeNex.LR.ToolkitUI6.Lab_Tools;
using AlbeNex.LR.ToolkitUI;
using AlbeNex.LR.ToolkitUI6.InField_Diagnostics.Diagnostic_Tool;
using AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning;
using System.Net;
using AlbeNex.LR.ToolkitUI6.Properties;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI6
{
    /// <summary>
    /// Used to display the ToolkitUI forms (Diag_Tools.dll).
    /// </summary>
    class ToolkitUI : IToolkitUI
    {
        #region fields
        protected AlbeNex.LR.UI.IClrUIInternal _ui;

        private VideoForm _videoG3;
        private VideoCalibrationForm _videoCalG3;

        /// <summary>
        /// This class never reads the property itself. It is exposed through the interface for
        /// callers.
        /// </summary>
        public bool CameraAutoFocusEnabled { get; set; } = true;

        #endregion

        /// <summary>
        /// Constructor.  User passes in a valid LM UI object.
        /// </summary>
        /// <param name="ui">Valid LM UI Object.</param>
        public ToolkitUI(AlbeNex.LR.UI.IClrUIInternal ui)
        {
            _ui = ui;
        }

        /// <summary>
        /// Indicates whether the Range Calibration Form is open.
        /// </summary>
        public bool RangeCalFormOpen
        {
            get { return _rangeCalFormOpen; }
        }
        private bool _rangeCalFormOpen = false;

        /// <summary>
        /// Indicates whether the Aries Range Calibration Form is open.
        /// </summary>
        public bool AriesRangeCalFormOpen
        {
            get { return _ariesrangeCalFormOpen; }
        }
        private bool _ariesrangeCalFormOpen = false;

        /// <summary>
        /// Indicates whether the AutomatedRange Form is open.
        /// </summary>
        public bool AutomatedRangeFormOpen
        {
            get { return _automatedRangeFormOpen; }
        }
        private bool _automatedRangeFormOpen = false;

        /// <summary>
        /// Indicates whether the Video Calibration Form is open.
        /// </summary>
        public bool VideoCalFormOpen
        {
            get { return _videoCalFormOpen; }
        }

        private bool _videoCalFormOpen = false;

        /// <summary>
        /// Indicates whether the Video Form is open.
        /// </summary>
        public bool VideoFormOpen
        {
            // This value comes from the UI's video state rather than from _videoG3, so it also
            // covers the G4Plus video window, which is not tracked here.
            get { return _ui != null && _ui.IsVideoOn; }
        }

        /// <summary>
        /// Show the SigProc form
        /// </summary>
        public void ShowSigProcForm()
        {
            // A tool window is opened only when no form of its type is tracked yet. Each form is
            // added to the tracker and given the shared close handler before it is shown, so its
            // close can always remove it from the tracker.
            if (!_ui.ClrFormTracker.Contains(typeof(SignalProcessingFormMV300)))
            {
                Form sigProcForm = new SignalProcessingFormMV300(_ui);
                _ui.ClrFormTracker.Add(sigProcForm, false);
                sigProcForm.FormClosed += frm_FormClosed;
                sigProcForm.Show(_ui.ParentWindow);
            }
        }

        /// <summary>
        /// Show the external tuning form
        /// </summary>
        public void ShowExternalTuningForm()
        {
            if (!_ui.ClrFormTracker.Contains(typeof(ExternalTuner)))
            {
                // This form is shown without the parent window as its owner, unlike most of the
                // tool windows here.
                Form frm = new ExternalTuner();
                _ui.ClrFormTracker.Add(frm, false);
                frm.FormClosed += frm_FormClosed;
                ((ExternalTuner)frm).UI = _ui;
                ((ExternalTuner)frm).Controller = (_ui.Controller as IClrControllerInternal);
                ((ExternalTuner)frm).Show();
            }
        }

        /// <summary>
        /// Show the Focus Constants form
        /// </summary>
        public virtual void ShowFocusConstantsForm()
        {
            //if the Focus constants form isn't open already....
            if (!_ui.ClrFormTracker.Contains(typeof(FocusConstantsForm)))
            {
                //create a window that will host the form (the hosting window is collapsible)
                var contFrm = new FocusConstantsForm();
                _ui.ClrFormTracker.Add(contFrm, false);
                contFrm.FormClosed += frm_FormClosed;

                //give the hosting window a reference to the app and the controller
                contFrm.UI = _ui;
                // The controller is cast with "as", so the form receives null if the controller
                // does not implement IClrControllerInternal.
                contFrm.Controller = _ui.Controller as IClrControllerInternal;

                //show the hosting window
                contFrm.Show(_ui.ParentWindow);
            }
        }

        /// <summary>
        /// Shows the Focus Stage form
        /// </summary>
        public void ShowFocusStageForm()
        {
            //if the Focus Stage form isn't open already....
            if (!_ui.ClrFormTracker.Contains(typeof(FocusStageForm)))
            {
                FocusStageForm focStageForm = new FocusStageForm();
                focStageForm.UI = _ui;
                focStageForm.Controller = _ui.Controller as IClrControllerInternal;
                _ui.ClrFormTracker.Add(focStageForm, false);
                focStageForm.FormClosed += frm_FormClosed;

                //show the hosting window
                focStageForm.Show(_ui.ParentWindow);
            }
        }

        /// <summary>
        /// Shows the Amp Control form
        /// </summary>
        public void ShowAmpControlForm()
        {
            //if the Amp Control form isn't open already....
            if (!_ui.ClrFormTracker.Contains(typeof(AmpControlForm)))
            {
                //create a window that will host the form (the hosting window is collapsible)
                var contFrm = new AmpControlForm();
                _ui.ClrFormTracker.Add(contFrm, false);
                contFrm.FormClosed += frm_FormClosed;

                //give the hosting window a reference to the app and the controller
                contFrm.UI = _ui;
                contFrm.Controller = _ui.Controller as IClrControllerInternal;

                //show the hosting window
                contFrm.Show(_ui.ParentWindow);
            }
        }

        /// <summary>
        /// Shows the Range Cal Assistant.
        /// </summary>
        public void ShowRangeCalForm()
        {
            //if the range cal form isn't open already....
            if (!_ui.ClrFormTracker.Contains(typeof(RangeCalForm)))
            {
                //create a window that will host the form (the hosting window is collapsible)
                RangeCalForm rngCalForm = new RangeCalForm(_ui.Controller.Session.ScannerType);
                _ui.ClrFormTracker.Add(rngCalForm, false);
                rngCalForm.FormClosed += frm_FormClosed;

                //give the hosting window a reference to the app and the controller
                rngCalForm.UI = _ui;
                rngCalForm.Controller = _ui.Controller as IClrControllerInternal;

                //show the hosting window
                rngCalForm.Show(_ui.ParentWindow);

                // This flag is set only after the form is shown. frm_FormClosed clears it by the
                // form's type.
                _rangeCalFormOpen = true;
            }
        }

        /// <summary>
        /// Shows the AriesRange Cal Assistant.
        /// </summary>
        public void ShowAriesRangeCalForm(bool ovenCalibration = false)
        {
            // The Aries and automated range tools run only in a 32-bit process. In a 64-bit
            // process the user gets a message instead.
            if (!Environment.Is64BitProcess)
            {
                //if the range cal form isn't open already....
                if (!_ui.ClrFormTracker.Contains(typeof(AriesRangeCalForm)))
                {
                    //create a window that will host the form (the hosting window is collapsible)
                    AriesRangeCalForm rngCalForm =
                        new AriesRangeCalForm(_ui.Controller.Session.ScannerType, ovenCalibration);
                    _ui.ClrFormTracker.Add(rngCalForm, false);
                    rngCalForm.FormClosed += frm_FormClosed;

                    //give the hosting window a reference to the app and the controller
                    rngCalForm.UI = _ui;
                    rngCalForm.Controller = _ui.Controller as IClrControllerInternal;

                    //show the hosting window
                    rngCalForm.Show(_ui.ParentWindow);

                    _ariesrangeCalFormOpen = true;
                }
            }
            else
            {
                MessageBox.Show(_ui.ParentWindow,
                    Resources.AutomatedRangeNotAvailable,
                    Resources.Information,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Shows the Range Verification Assistant.
        /// </summary>
        public void ShowRangeVerificationForm()
        {
            //if the range verification form isn't open already....
            if (!_ui.ClrFormTracker.Contains(typeof(RangeVerificationForm)))
            {
                //create a window that will host the form (the hosting window is collapsible)
                RangeVerificationForm rngVerForm = new RangeVerificationForm(_ui.Controller.Session.ScannerType);
                _ui.ClrFormTracker.Add(rngVerForm, false);
                rngVerForm.FormClosed += frm_FormClosed;

                //give the hosting window a reference to the app and the controller
                rngVerForm.UI = _ui;
                rngVerForm.Controller = _ui.Controller as IClrControllerInternal;

                //show the hosting windnow
                rngVerForm.Show(_ui.ParentWindow);
            }
        }

        /// <summary>
        /// Shows the ARies Range Verificationn Assistant.
        /// </summary>
        public void ShowAriesRangeVerificationForm(bool ovenVerification = false)
        {
            if (!Environment.Is64BitProcess)
            {
                //if the range verification form isn't open already....
                if (!_ui.ClrFormTracker.Contains(typeof(AriesRangeVerificationForm)))
                {
                    //create a window that will host the form (the hosting window is collapsible)
                    AriesRangeVerificationForm rngVerForm = new AriesRangeVerificationForm(_ui.Controller.Session.ScannerType, ovenVerification);
                    _ui.ClrFormTracker.Add(rngVerForm, false);
                    rngVerForm.FormClosed += frm_FormClosed;

                    //give the hosting window a reference to the app and the controller
                    rngVerForm.UI = _ui;
                    rngVerForm.Controller = _ui.Controller as IClrControllerInternal;

                    //show the hosting windnow
                    rngVerForm.Show(_ui.ParentWindow);
                }
            }
            else
            {
                MessageBox.Show(_ui.ParentWindow,
                    Resources.AutomatedRangeNotAvailable,
                    Resources.Information,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Shows the Automated Range.
        /// </summary>
        public void ShowAutomatedRangeForm()
        {
            if (!Environment.Is64BitProcess)
            {
                //if the Automated Range form isn't open already....
                if (!_ui.ClrFormTracker.Contains(typeof(AutomatedRangeForm)))
                {
                    //create a window that will host the form (the hosting window is collapsible)
                    AutomatedRangeForm AutoRangeForm = new AutomatedRangeForm(_ui.Controller.Session.ScannerType);
                    _ui.ClrFormTracker.Add(AutoRangeForm, false);
                    AutoRangeForm.FormClosed += frm_FormClosed;

                    //give the hosting window a reference to the app and the controller
                    AutoRangeForm.UI = _ui;
                    AutoRangeForm.Controller = _ui.Controller as IClrControllerInternal;

                    //show the hosting window
                    AutoRangeForm.Show(_ui.ParentWindow);

                    _automatedRangeFormOpen = true;
                }
            }
            else
            {
                MessageBox.Show(_ui.ParentWindow,
                    Resources.AutomatedRangeNotAvailable,
                    Resources.Information,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Shows the Grid Measure Form.
        /// </summary>
        public void ShowGridMeasure()
        {
        }

        /// <summary>
        /// Robot quick calibration belongs to generation 10 (ToolkitUI10); there is none here.
        /// </summary>
        public virtual void ShowRobotQuickCalWindow()
        {
        }

        /// <summary>
        /// Shows the Diagnostic Tool (DMC, GM, FT, Bus 1 & Bus 2)
        /// </summary>
        public void ShowDiagnosticToolForm()
        {
            if (!_ui.ClrFormTracker.Contains(typeof(DiagnosticToolForm)))
            {
                // The diagnostic tool is shown without an owner window.
                var contFrm = new DiagnosticToolForm();
                _ui.ClrFormTracker.Add(contFrm, false);
                contFrm.FormClosed += frm_FormClosed;

                //give the hosting window a reference to the app and the controller
                contFrm.UI = _ui;
                contFrm.Controller = _ui.Controller as IClrControllerInternal;

                contFrm.Show();
            }
        }

        private TargetMeasurementForm _targetMeasurementForm;
        
        /// <summary>
        /// Shows the Target position form
        /// </summary>
        public void ShowTargetMeasurementForm()
        {
            // This form is tracked by a field instead of the form tracker, so a repeat request
            // focuses the existing window. The field is cleared in frm_FormClosed.
            if (_targetMeasurementForm != null)
            {
                _targetMeasurementForm.Focus();
                return;
            }

            _targetMeasurementForm = new TargetMeasurementForm(_ui);
            _targetMeasurementForm.FormClosed += frm_FormClosed;
            _targetMeasurementForm.Show(_ui.ParentWindow);
        }

        /// <summary>
        /// Shows the Backup/Restore form.
        /// </summary>
        public void ShowBackupRestoreForm()
        {
            // The backup dialog opens even without a session. In that case no preferences or
            // firmware version are given to it.
            var backupRestoreForm = new BackupRestoreForm();

            if (_ui.Controller.Session != null)
            {
                // The last backup address is recorded only while connected, because
                // ConnectedEndPoint is read only in that state.
                if (_ui.Controller.Session.Connection.Connected)
                {
                    _ui.Controller.Session.Prefs.LastBackupRestoreLRAddress =
                        _ui.Controller.Session.Connection.ConnectedEndPoint.Address.ToString();
                }
                backupRestoreForm.LRPreferences = _ui.Controller.Session.Prefs;
                backupRestoreForm.FirmwareVersion = _ui.Controller.Session.FirmwareVersion;
            }
            backupRestoreForm.ShowDialog();
        }

        /// <summary>
        /// Shows the Operator Input Focus Constants form.
        /// </summary>
        public void ShowOIFocusConstantsForm()
        {
            new OIFocusConstantsForm
            {
                UI = _ui,
                Controller = _ui.Controller as IClrControllerInternal,
            }.ShowDialog(_ui.ParentWindow);
        }

        /// <summary>
        /// Shows the Host Configuration form.
        /// Will scan for LM according to ipAddress.
        /// </summary>
        /// <param name="ipAddress">The IP address to scan for LM.</param>
        public void ShowHostConfigurationForm(IPAddress ipAddress)
        {
            // The QNX6 form is the default. The QNX4 form is used only when the host is detected
            // as QNX4 and the form can be loaded for that address.
            if (!HostConfigurationForm.IsHostQnx4(ipAddress))
            {
                var hostConfigForm = new HostConfigurationFormQnx6(ipAddress)
                {
                    UI = _ui,
                    Controller = _ui.Controller as IClrControllerInternal,
                    Session = _ui.Controller.Session
                };
                hostConfigForm.ShowDialog();
                // Modal dialogs are not disposed when they close, so each one is disposed here
                // after ShowDialog returns.
                hostConfigForm.Dispose();
                return;
            }
            else
            {
                if (!HostConfigurationForm.IsFormLoadable(ipAddress))
                {
                    MessageBox.Show(_ui.ParentWindow,
                        Resources.HostConfigUnableToLoad,
                        Resources.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    return;
                }

                var hostConfigForm = new HostConfigurationForm(ipAddress)
                {
                    UI = _ui,
                    Controller = _ui.Controller as IClrControllerInternal,
                    Session = _ui.Controller.Session
                };
                hostConfigForm.ShowDialog();
                hostConfigForm.Dispose();
            }
        }

        /// <summary>
        /// Event for when the ToolKit UI forms are closed...we don't want them hanging around.
        /// </summary>
        /// <param name="sender">The sending window/form.</param>
        /// <param name="e">The instance containing the event data.</param>
        protected void frm_FormClosed(object sender, FormClosedEventArgs e)
        {
            //keep our windows manager clear of items once a form closes
            if (_ui.ClrFormTracker.FormOpen)
            {
                // The tracker entry is removed only when the tracker reports an open form. While
                // an entry stays in the tracker, the Contains check in the matching Show method
                // stops that tool from opening again.
                _ui.ClrFormTracker.Remove((Form) sender);
            }

            // The open flags are cleared by exact runtime type, so a subclass of one of these
            // forms would leave its flag set after it closes.
            if (typeof(RangeCalForm) == sender.GetType())
            {
                _rangeCalFormOpen = false;
            }

            if (typeof(AriesRangeCalForm) == sender.GetType())
            {
                _ariesrangeCalFormOpen = false;
            }

            if (typeof(AutomatedRangeForm) == sender.GetType())
            {
                _automatedRangeFormOpen = false;
            }

            if (((Form)sender) == _targetMeasurementForm)
            {
                _targetMeasurementForm = null;
            }

            // Only the current video calibration window clears this state. Closing it turns the
            // live video window's output configuration back on, since ShowVideoCalForm turned it
            // off while calibration was running.
            if ((Form)sender == _videoCalG3)
            {
                _videoCalG3 = null;
                if (_videoG3 != null)
                    _videoG3.EnableVideoOutputConfig = true;
                _videoCalFormOpen = false;
            }
        }

        /// <summary>
        /// Shows the blocked beam check form.
        /// </summary>
        public void ShowBlockedBeamCheckForm()
        {
            new BlockedBeamCheckForm
            {
                Controller = _ui.Controller as IClrControllerInternal
            }.ShowDialog();
        }

        public void ShowMcmDatabaseFormModal()
        {
            _ui.ShowMcmDatabaseFormModal();
        }

        /// <summary>
        /// Shows the VideoCalForm if this is not a G4 firmware
        /// </summary>
        public void ShowVideoCalForm()
        {
            // With no UI or controller there is no video device to calibrate, so the call does
            // nothing.
            if (_ui == null || _ui.Controller == null)
            {
                return;
            }

            // The null-conditional chain passes null to IsG4 when there is no session, so the G4
            // check depends on how IsG4 handles a null version.
            if (Core.FirmwareSupportChecker.IsG4(_ui?.Controller?.Session?.FirmwareVersion))
            {
                LogManager.GetLogger().ErrorFormat("VideoCal form not supported with APDIS");
                return;
            }

            //set the 320 x 240 resolution (if needed) for the form
            int width = 0, height = 0;
            _ui.GetVideoResolution(ref width, ref height);

            // The resolution is changed only when it is larger than 320x240 in either dimension.
            // For example, 640x480 or 320x480 is reduced, but 160x120 is kept.
            if (width > 320 || height > 240)
            {
                _ui.SetVideoResolution320x240();
            }

            //open the form and configure it so it is able to close
            _videoCalG3 = new VideoCalibrationForm(_ui, _ui.Controller as IClrControllerInternal);
            _videoCalG3.FormClosed += frm_FormClosed;
            _videoCalFormOpen = true;

            //Disable clear and reset
            if (_videoG3 != null)
                _videoG3.EnableVideoOutputConfig = false;

            //show the form
            _videoCalG3.Show(_ui.ParentWindow);
        }

        /// <summary>
        ///  Closes the G3 video form
        /// </summary>
        public void HideVideoCalForm()
        {
            // This closes the calibration window held in _videoCalG3. The close handler then
            // clears the reference.
            if (_videoCalG3 != null)
            {
                _videoCalG3.Close();
            }
        }

        /// <summary>
        /// Shows the Video form
        /// </summary>
        public void ShowVideoForm()
        {
            // G4Plus scanners use the UI's own video window, hosted on the parent window handle,
            // and do not track it here. Older scanners use a VideoForm that is tracked in
            // _videoG3.
            if (ScannerTypeHelper.IsG4Plus(_ui.Controller.Session.ScannerType))
            {
                //use the new api
                if (!_ui.IsVideoOn)
                {
                    bool processImage = true;
                    bool invertedImage = false;
                    //use the core version!
                    _ui.ShowVideoWindow(_ui.ParentWindow.Handle, processImage, invertedImage, null);
                }
            }
            else
            {
                // At most one G3 video window exists at a time. A second request only brings the
                // existing one to the front.
                if (_videoG3 == null)
                {
                    _videoG3 = new VideoForm(this, _ui);
                    // This window has its own close handler instead of frm_FormClosed because
                    // closing it must stop the video stream and clear _videoG3.
                    _videoG3.FormClosed += G3VideoWindow_FormClosed;

                    bool processImage = true;
                    bool invertedImage = false;
                    string devName = _ui.Controller.Session.Prefs.LastSelectedDevice;
                    //use the core version!
                    _ui.ShowVideoWindow(_videoG3.Handle, processImage, invertedImage, devName);

                    //set the 320 x 240 resolution (if needed) for the form
                    if (_ui.IsVideoOn && _videoCalFormOpen)
                    {
                        int width = 0, height = 0;
                        _ui.GetVideoResolution(ref width, ref height);

                        if (width > 320 || height > 240)
                        {
                            _ui.SetVideoResolution320x240();
                        }
                    }

                    // If the video did not start, the window is never shown and the reference is
                    // dropped. The next call then makes a new attempt instead of focusing a hidden
                    // form.
                    if (_ui.IsVideoOn)
                        _videoG3.Show(_ui.ParentWindow);
                    else
                    {
                        _ui.StopVideo();
                        _videoG3 = null;
                    }
                }
                else
                {
                    _videoG3.Focus();
                }
            }
        }

        /// <summary>
        /// Occurs when G3 video window closes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FormClosedEventArgs"/> instance containing the event data.</param>
        private void G3VideoWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            //just in case
            if (_ui != null)
            {
                // The video is stopped even when the window closes without HideVideoForm, for
                // example when the user closes it directly.
                _ui.StopVideo();
            }

            _videoG3 = null;

            // After the video window closes, focus goes back to the first open form so the
            // application does not lose focus.
            if (Application.OpenForms.Count > 0)
            {
                Application.OpenForms[0].Focus();
            }
        }

        /// <summary>
        /// Hides the Video form.
        /// </summary>
        public void HideVideoForm()
        {
            // On G4Plus scanners there is no tracked form to close, so stopping the video is
            // enough to hide it.
            if (ScannerTypeHelper.IsG4Plus(_ui.Controller.Session.ScannerType))
            {
                _ui.StopVideo();
            }
            else
            {
                if (_videoG3 != null)
                {
                    _videoG3.Close();
                }
            }
        }
    }
}
