/*
 * Edits the session's preferences in a dialog. The Load handler copies values from the session
 * prefs into the controls and into double fields, and btnOK_Click writes them back and saves them.
 * Integer boxes are parsed again on OK. The unit-converted doubles are held in fields that each
 * Validated handler refreshes only after the matching Validating handler has accepted the text,
 * because a cancelled Validating suppresses Validated. On OK, target debug flags are pushed to the
 * controller's configuration before the prefs are stored; without prefs the OK button is disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI10;
using AlbeNex.LR.UI;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.UI6
{
    internal partial class PreferencesForm : CLRFormBase
    {
        #region Data Members
        
        /// <summary>
        /// Tooling Ball Diameter which is read from the textbox and is converted to linear units
        /// </summary>
        private double _defaultToolingBallRadius;

        /// <summary>
        /// Quality threshold on autofocus which is read from the textbox
        /// </summary>
        private double _qualityThresholdOnAutofocus;

        /// <summary>
        /// Relative MCM azimuth threshold, copied from prefs when the form loads, like the two
        /// fields below it.
        /// </summary>
        private double _relativeMCMAzThreshold;

        private double _relativeMCMElThreshold;

        private double _relativeMCMRangeThreshold;
        
        /// <summary>
        /// Calibration Azimuth Threshold which is read from the textbox
        /// </summary>
        private double _azRepeatThreshold;

        /// <summary>
        /// Calibration Elevation Threshold which is read from the textbox
        /// </summary>
        private double _elRepeatThreshold;

        /// <summary>
        /// Calibration Range Threshold which is read from the textbox and is converted to linear units
        /// </summary>
        private double _rangeRepeatThreshold;

        #endregion
        /// <summary>
        /// Builds the controls and wires their handlers; the values are filled later by
        /// PreferencesForm_Load, since the constructor does not read the session.
        /// </summary>
        public PreferencesForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Supplies the resource manager for the form base class, reading the resource set named
        /// "AlbeNex.LR.UI6.Properties.Resources" from the assembly that defines ClrUI; a new
        /// manager is created on each call.
        /// </summary>
        public override ResourceManager GetResources()
        {
            return new ResourceManager("AlbeNex.LR.UI6.Properties.Resources",
                typeof(ClrUI).Assembly);
        }
        
        #region Implementation
        //********************************************************************
        //
        // Function: PreferencesForm_Load
        //********************************************************************
        private void PreferencesForm_Load(object sender, EventArgs e)
        {
            // With no session, prefs stays null and the else branch below disables OK, so nothing
            // can be written back.
            IPreferences prefs = (Session != null) ? Session.Prefs : null;
            // The target-type list is bound before prefs are checked so the combo always has
            // items. SelectedValue is later cast to McmTargetType, so the Key member must hold the
            // enum value. ThreeSixtySixMM stays selected until prefs replace it further down.
            comboBoxTargetType.DataSource = EnumHelper.ToList(typeof(McmTargetType));
            comboBoxTargetType.ValueMember =    "Key";
            comboBoxTargetType.DisplayMember =  "Value";
            comboBoxTargetType.SelectedValue = McmTargetType.ThreeSixtySixMM;

            // Inside this branch Session is non-null, because prefs was only taken from it; that
            // is why the later Session uses carry no null check.
            if (prefs != null)
            {
                // On the machine the prefs are in meter and after calibration we may have values up to 16 digits.
                _defaultToolingBallRadius = prefs.DefaultToolingBallRadius;
                // Seeding the fields matters: each field is replaced only when its text box raises
                // Validated, so a box the user never enters keeps the exact stored value on OK
                // rather than its rounded display text. For example, a quality threshold of 20.4
                // is shown as "20" by F0, but 20.4 is saved unchanged if that box is left alone.
                _qualityThresholdOnAutofocus = prefs.QualityThresholdOnAutofocus;
                _relativeMCMAzThreshold = prefs.RelativeMCMAzThreshold;
                _relativeMCMElThreshold = prefs.RelativeMCMElThreshold;
                _relativeMCMRangeThreshold = prefs.RelativeMCMRangeThreshold;
                _azRepeatThreshold = prefs.AzRepeatThreshold;
                _elRepeatThreshold = prefs.ElRepeatThreshold;
                _rangeRepeatThreshold = prefs.RangeRepeatThreshold;

                // Stored times are milliseconds shown in whole seconds by integer division, so
                // 120000 becomes "120" and 1500 becomes "1". The stored radius is shown as a
                // diameter in user units: it is converted with LinearUnitsToUserUnits and then
                // doubled.
                DisplayFormat displayformat = prefs.DisplayFormat;

                // General Timeout
                // Convert to seconds for display
                txtGeneralTimeout.Text = (prefs.GeneralTimeout / 1000).ToString();

                // Default Stacking
                txtDefaultStacking.Text = prefs.DefaultStacking.ToString();

                // Default Tooling Ball Diameter
                txtDefaultTBDiameter.Text
                    = displayformat.FormatLinearToString(displayformat.LinearUnitsToUserUnits(prefs.DefaultToolingBallRadius) * 2.0);
                
                // Inverted System
                checkBoxInvertedSystem.Checked = prefs.InvertedSystem;

                // Display MCM Name
                chkShowMCM.Checked = prefs.DisplayMCMName;

                // Auto-Connect
                chkAutoConnect.Checked = prefs.AutoConnect;
                
                // Auto-Connect Timeout
                // Convert to seconds for display
                txtAutoConnectTimeout.Text = (prefs.AutoConnectTimeout / 1000).ToString();

                // Start Video on Connect
                chkStartVideoOnConnect.Checked = prefs.StartVideoOnConnect;

                // Show IR Power On Connect
                chkShowIRPowerOnConnect.Checked = prefs.ShowIRPowerSpectrumOnConnect;

                // Default CLR System
                txtDefaultCLRSystem.Text = prefs.DefaultCLRSystem;

                // Drift Rejection Azimuth threshold
                txtCalAzThreshold.Text =
                     displayformat.FormatAngleToString(prefs.AzRepeatThreshold);

                // Drift Rejection Elevation threshold
                txtCalElThreshold.Text =
                     displayformat.FormatAngleToString(prefs.ElRepeatThreshold);

                // Drift Rejection Range threshold
                txtCalRgThreshold.Text =
                     displayformat.FormatLinearToString(displayformat.LinearUnitsToUserUnits(prefs.RangeRepeatThreshold));

                // NumericUpDown throws ArgumentOutOfRangeException for a Value below Minimum (1 in
                // the designer) or above Maximum, so the stored failure count must lie in that
                // range.
                numericUpDownIterations.Value = Convert.ToDecimal(prefs.NumberOfFailuresUntilPromptUser);

                // Quality Threshold On Autofocus [dB]
                txtQualOnAutofocus.Text = prefs.QualityThresholdOnAutofocus.ToString("F0");

                // Beam steering, and autofocus from the keyboard.
                comboBoxKeyboardHook.SelectedIndex = (int)prefs.KeyboardHooking;

                // Auto-Connect is valid only if Default CLR System is specified
                if (0 == txtDefaultCLRSystem.Text.Length)
                {
                    // A checked Auto-Connect without a system would be rejected by
                    // chkAutoConnect_Validating, so it is cleared and locked here;
                    // btnDefaultCLRSystem_Click enables it again once a system is chosen.
                    chkAutoConnect.Checked = false;
                    chkAutoConnect.Enabled = false;
                }

                // The three debug flags come from the session, not prefs, and
                // SetTargetDebugSettings compares the boxes against the same session values. The
                // cast to ISessionMV300Internal throws InvalidCastException if the session does
                // not implement that interface.
                chkFullBallData.Checked = Session.IsFullBallFlagEnabled;
                chkPVIFullDataLog.Checked = ((ISessionMV300Internal)Session).IsPVIDebugFilesFlagEnabled;
                chkEdgeFullDataLog.Checked = ((ISessionMV300Internal)Session).IsEdgeSearchDebugFilesFlagEnabled;
                // This flag lives only in the registry and reads as false when the value is
                // absent; SetTargetDebugSettings writes it back.
                chkHoleUniqueLogFiles.Checked = LRRegistry.GetRegValueBool("RobustHoleActionUniqueLogFiles", false);
                // Replaces the default selection made above with the stored target type.
                comboBoxTargetType.SelectedValue = prefs.McmTargetType;
                chkEParamChk.Checked = prefs.MeasurementParameterCheck;

                if (Session.CurrentUserLevel < UserLevel.Technician)
                {
                    // Below Technician the check is forced on and written straight into prefs at
                    // load time, independent of OK. The box is locked so the user cannot clear it.
                    prefs.MeasurementParameterCheck = chkEParamChk.Checked = true;
                    chkEParamChk.Enabled = false;
                }
                // Below ServiceRep the charts and calibration pages are removed from the tab
                // control, but btnOK_Click still reads their controls and the fields loaded above.
                if (Session.CurrentUserLevel < UserLevel.ServiceRep)
                {
                    // Remove the chart visibility and calibration settings for operators
                    tabControl1.Controls.Remove(tabCharts);
                    tabControl1.Controls.Remove(tabPageCalibration);
                }
            }
            else
            {
                // Only the form's direct children are visited, namely the tab control and the two
                // buttons, so btnOK is the one disabled here and Cancel stays usable.
                foreach (var control in Controls)
                {
                    if (control is GroupBox || control == btnOK)
                        ((Control)control).Enabled = false;
                }
            }
            // The log folder is located from the session host name, so the button works only with
            // a connected controller session.
            if (Controller == null || Controller.Session == null || !Controller.Session.Connection.Connected)
            {
                btnOpenMainLogFolder.Enabled = false;
            }
        }

        //********************************************************************
        //
        // Function: btnOK_Click
        //********************************************************************
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Debug flags are sent to the controller first. Each failure there is reported in its
            // own message box and does not stop the prefs from being saved.
            SetTargetDebugSettings();

            // OK is disabled in Load when the form has no prefs, so prefs are expected to be
            // present here.
            IPreferences prefs = Controller.Session.Prefs;
            if (prefs != null)
            {
                // The int.Parse calls below depend on the Validating handlers: a box whose text
                // fails validation keeps focus, so the OK click does not go through until the text
                // parses as a positive integer. Seconds are multiplied by 1000, so "120" is stored
                // as 120000 ms.
                DisplayFormat displayformat = prefs.DisplayFormat;

                // General Timeout
                // Convert to milli-seconds for internal purposes
                prefs.GeneralTimeout = int.Parse(txtGeneralTimeout.Text) * 1000;

                // Default Stacking
                prefs.DefaultStacking = int.Parse(txtDefaultStacking.Text);

                // Default Tooling Ball Diameter
                prefs.DefaultToolingBallRadius = _defaultToolingBallRadius;
                
                // Inverted System
                prefs.InvertedSystem = checkBoxInvertedSystem.Checked;

                // Display MCM Name
                prefs.DisplayMCMName = chkShowMCM.Checked;

                // Auto-Connect
                prefs.AutoConnect = chkAutoConnect.Checked;
                
                // Auto Connect Timeout
                // Convert to milli-seconds for internal use
                prefs.AutoConnectTimeout = int.Parse(txtAutoConnectTimeout.Text) * 1000;

                // Start Video on Connect
                prefs.StartVideoOnConnect = chkStartVideoOnConnect.Checked;

                // Show IR Power On Connect
                prefs.ShowIRPowerSpectrumOnConnect = chkShowIRPowerOnConnect.Checked;

                // Default System
                prefs.DefaultCLRSystem = txtDefaultCLRSystem.Text;

                // Drift Rejection Azimuth Threshold
                prefs.AzRepeatThreshold = _azRepeatThreshold;

                // Drift Rejection Elevation Threshold
                prefs.ElRepeatThreshold = _elRepeatThreshold;
               
                // Drift Rejection Range Threshold
                prefs.RangeRepeatThreshold = _rangeRepeatThreshold;

                // The designer sets no decimal places, so the value is whole and converts to the
                // same integer.
                prefs.NumberOfFailuresUntilPromptUser = Convert.ToInt32(numericUpDownIterations.Value);

                //Quality Threshold On Autofocus [dB]
                prefs.QualityThresholdOnAutofocus = _qualityThresholdOnAutofocus;

                // The cast maps the list position straight to the enum, so the designer order
                // "Disabled", "Local", "Global" must match the numeric values of KeyboardHookMode;
                // Load relies on the same mapping in reverse.
                prefs.KeyboardHooking = (KeyboardHookMode)comboBoxKeyboardHook.SelectedIndex;

                // Target Type selected by the user
                prefs.McmTargetType = (McmTargetType)comboBoxTargetType.SelectedValue;
                // Below Technician this box is locked checked, so the value saved here is true.
                prefs.MeasurementParameterCheck = chkEParamChk.Checked;

                // Target settings are saved through their own control, and only while its tab is
                // still part of the tab control.
                if (tabControl1.Controls.Contains(tabTargets))
                {
                    advConfigTargetSettingsCtrl1.SaveConfig();
                }

                ((Preferences)prefs).SaveToReg();
            }

            // btnOK has no DialogResult set in the designer, so the result is set here before
            // closing; Cancel gets DialogResult.Cancel from its designer setting.
            DialogResult = DialogResult.OK;
            Close();
        }
        
        //********************************************************************
        //
        // Function: txtDefaultCLRSystem_Validating
        //********************************************************************
        private void txtDefaultCLRSystem_Validating(object sender, CancelEventArgs e)
        {
            
        }

        //********************************************************************
        //
        // Function: txtGeneralTimeout_Validating
        //********************************************************************
        private void txtGeneralTimeout_Validating(object sender, CancelEventArgs e)
        {
            int generalTimeout;
            // Accepts only a whole number of seconds above zero, so "0", "-5", "2.5" and empty
            // text are rejected. Cancelling keeps focus in the box until the text is corrected.
            if (!int.TryParse(txtGeneralTimeout.Text, out generalTimeout) || generalTimeout <= 0)
            {
                MessageBox.Show(Properties.Resources.PrefsErrGeneralTimeout, 
                    Properties.Resources.Preferences,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                    
                e.Cancel = true;
            }
        }

        //********************************************************************
        //
        // Function: txtDefaultStacking_Validating
        //********************************************************************
        private void txtDefaultStacking_Validating(object sender, CancelEventArgs e)
        {
            int Stacking;
            // Same rule as the timeout: a positive integer, so "4" passes and "0" fails.
            if (!int.TryParse(txtDefaultStacking.Text, out Stacking) || Stacking <= 0)
            {
                MessageBox.Show(Properties.Resources.PrefsErrDefaultStacking,
                    Properties.Resources.Preferences,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
        }

        //********************************************************************
        //
        // Function: btnDefaultCLRSystem_Click
        //********************************************************************
        private void btnDefaultCLRSystem_Click(object sender, EventArgs e)
        {
            // The host picker is reused for selection by relabelling its connect button, and the
            // using block disposes the dialog whatever the outcome.
            using (SelectHostForm connectForm = new SelectHostForm())
            {
                connectForm.btnConnect.Text = Properties.Resources.HostSelect;
                if (connectForm.ShowDialog() == DialogResult.OK)
                {
                    ClrHost selectedHost = connectForm.SelectedHost;
                    // The text follows the format shown next to the box, IP:Port,HostName. A null
                    // or empty host name is replaced by the UnknownStr resource so the part after
                    // the comma is never blank.
                    if (selectedHost.HostName == null || selectedHost.HostName.Length == 0)
                    {
                        txtDefaultCLRSystem.Text = connectForm.SelectedHost.IPAddr.ToString()
                            + ":" + connectForm.SelectedHost.Port.ToString()
                            + "," + Properties.Resources.UnknownStr;

                    }
                    else
                    {
                        txtDefaultCLRSystem.Text = connectForm.SelectedHost.IPAddr.ToString()
                            + ":" + connectForm.SelectedHost.Port.ToString()
                            + "," + connectForm.SelectedHost.HostName;
                    }

                    // A chosen system lifts the lock that Load puts on Auto-Connect when no system
                    // was stored.
                    if (0 < txtDefaultCLRSystem.Text.Length)
                    {
                        chkAutoConnect.Enabled = true;
                    }
                }
            }
        }

        //********************************************************************
        //
        // Function: chkAutoConnect_Validating
        //********************************************************************
        private void chkAutoConnect_Validating(object sender, CancelEventArgs e)
        {
            // Raised when focus leaves the check box. A checked Auto-Connect with no default
            // system keeps focus on the box while that combination holds.
            if (chkAutoConnect.Checked && 0 == txtDefaultCLRSystem.Text.Length)
            {
                MessageBox.Show(
                    String.Format("Auto-Connect setting will not be saved because " +
                    "no default CLR system is specified."),
                    String.Format("Settings Alert"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);

                e.Cancel = true;
            }
        }

        //********************************************************************
        //
        // Function: txtAutoConnectTimeout_Validating
        //********************************************************************
        private void txtAutoConnectTimeout_Validating(object sender, CancelEventArgs e)
        {
            int autoConnectTimeout;
            // Same positive-integer rule as the general timeout, applied to the Auto-Connect
            // timeout in seconds.
            if (!int.TryParse(txtAutoConnectTimeout.Text, out autoConnectTimeout) || autoConnectTimeout <= 0)
            {
                MessageBox.Show(Properties.Resources.PrefsErrAutoConnect, 
                    Properties.Resources.Preferences,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }           
        }
        
        //********************************************************************
        //
        // Function: tabControl1_SelectedIndexChanged
        //********************************************************************
        
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs each time Charts is selected, so the chart control is initialised on every
            // visit rather than once at load.
            if (tabControl1.SelectedTab == tabCharts)
            {
                chartVisibilityCtrl1.Init();
            }
        }
        
        //********************************************************************
        //
        // Function: tabControl1_Deselecting
        //********************************************************************

        private void tabControl1_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            if (e.TabPage == tabCharts)
            {
                // The chart control decides whether the user may leave its tab; a false answer
                // cancels the tab change and keeps Charts shown.
                e.Cancel = !chartVisibilityCtrl1.CheckAllowLoseFocus();
            }
        }

        private void btnOpenMainLogFolder_Click(object sender, EventArgs e)
        {
            // Opens the folder returned by LRLogFiles.MainLogFolder for the session host through
            // the shell.
            System.Diagnostics.Process.Start(LRLogFiles.MainLogFolder(_session.HostName));
        }

        /// <summary>
        /// Shared by the tooling ball diameter and the three drift-rejection boxes. The text must
        /// parse as a double greater than zero in the current culture, so "0" and "-1.5" fail while
        /// "0.0127" passes.
        /// </summary>
        private void TextBoxLessOrEqualToZero_Validating(object sender, CancelEventArgs e)
        {
            double valueToTest;
            if (!double.TryParse((sender as TextBoxBase).Text, out valueToTest) || valueToTest <= 0)
            {
                MessageBox.Show(Properties.Resources.InvalidFieldLessOrEqualToZero,
                    Properties.Resources.Preferences,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                e.Cancel = true;
            }

        }
        /// <summary>
        /// Used by the autofocus quality box, where zero is allowed: "0" passes, while "-1" and
        /// non-numbers fail.
        /// </summary>
        private void TextBoxLessThanZero_Validating(object sender, CancelEventArgs e)
        {
            double valueToTest;
            if (!double.TryParse((sender as TextBoxBase).Text, out valueToTest) || valueToTest < 0)
            {
                MessageBox.Show(Properties.Resources.InvalidFieldLessThanZero,
                    Properties.Resources.Preferences,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                e.Cancel = true;
            }

        }
        /// <summary>
        /// Runs only after TextBoxLessOrEqualToZero_Validating has accepted the text, so
        /// Double.Parse does not fail on format here. The diameter typed in user units becomes a
        /// stored radius in linear units; when the two units agree, "0.0254" gives 0.0127.
        /// </summary>
        private void DefaultToolingBallRadius_Validated(object sender, EventArgs e)
        {
            DisplayFormat displayFormat = null;
            if (Controller != null && Controller.Session != null)
            {
                displayFormat = Controller.Session.Prefs.DisplayFormat;
            }
            // With no controller session the field keeps its loaded value, and the edit does not
            // reach OK.
            if (displayFormat != null)
            {
                // Convert the Tooling Ball Diameter to linear units
                _defaultToolingBallRadius = (displayFormat.UserUnitsToLinearUnits(Double.Parse(txtDefaultTBDiameter.Text))) / 2.0;
            }
        }

        /// <summary>
        /// Stores the accepted dB value as typed; the display format only serves as a check that a
        /// controller session exists.
        /// </summary>
        private void QualityThresholdOnAutofocus_Validated(object sender, EventArgs e)
        {
            DisplayFormat displayFormat = null;
            if (Controller != null && Controller.Session != null)
            {
                displayFormat = Controller.Session.Prefs.DisplayFormat;
            }
            if (displayFormat != null)
            {
                _qualityThresholdOnAutofocus = Convert.ToDouble(txtQualOnAutofocus.Text);
            }
        }

        /// <summary>
        /// Angle thresholds are stored as typed, with no unit conversion, matching Load, which
        /// shows the stored value through FormatAngleToString; "1.5" is kept as 1.5.
        /// </summary>
        private void AzRepeatThreshold_Validated(object sender, EventArgs e)
        {
            DisplayFormat displayFormat = null;
            if (Controller != null && Controller.Session != null)
            {
                displayFormat = Controller.Session.Prefs.DisplayFormat;
            }
            if (displayFormat != null)
            {
                _azRepeatThreshold = Convert.ToDouble(txtCalAzThreshold.Text);
            }
        }

        /// <summary>
        /// Same as azimuth, for the elevation threshold box.
        /// </summary>
        private void ElRepeatThreshold_Validated(object sender, EventArgs e)
        {
            DisplayFormat displayFormat = null;
            if (Controller != null && Controller.Session != null)
            {
                displayFormat = Controller.Session.Prefs.DisplayFormat;
            }
            if (displayFormat != null)
            {
                _elRepeatThreshold = Convert.ToDouble(txtCalElThreshold.Text);
            }
        }

        /// <summary>
        /// Unlike the angle thresholds, the range threshold is converted from user units to linear
        /// units, the reverse of the conversion Load applies for display.
        /// </summary>
        private void RgRepeatThreshold_Validated(object sender, EventArgs e)
        {
            DisplayFormat displayFormat = null;
            if (Controller != null && Controller.Session != null)
            {
                displayFormat = Controller.Session.Prefs.DisplayFormat;
            }
            if (displayFormat != null)
            {
                _rangeRepeatThreshold = displayFormat.UserUnitsToLinearUnits(Double.Parse(txtCalRgThreshold.Text));
            }
        }

        /// <summary>
        /// Pushes each changed debug flag to the controller, but only while connected. Each flag is
        /// compared with the session's current value, so unchanged flags cause no configuration
        /// round trip.
        /// </summary>
        private void SetTargetDebugSettings()
        {
            // Save (possibly) changed settings
            if (_controller != null
                && _controller.Session != null
                && _controller.Session.Connection.Connected)
            {
                if (chkFullBallData.Checked != Session.IsFullBallFlagEnabled)
                {
                    try
                    {
                        // Each flag follows the same read-modify-write sequence: fetch the whole
                        // configuration for one type, set one key in the Debug section to "True"
                        // or "False" from bool.ToString, then send it back.
                        var targetConfig = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).GetConfig(ConfigType.ToolingBall);
                        targetConfig[ConfigSection.Debug.ToString(), ConfigDebug.FullBallData.ToString()] = chkFullBallData.Checked.ToString();
                        ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).SetConfig(targetConfig);
                    }
                    catch (Exception ex)
                    {
                        // A failure is passed to MError.Dismiss and shown to the user, and the
                        // remaining flags are still tried.
                        MError.Dismiss(ex);
                        MessageBox.Show(this, string.Format(Properties.Resources.TargetDebugSettingError, ex.Message),
                                Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                if (chkPVIFullDataLog.Checked != ((ISessionMV300Internal)Session).IsPVIDebugFilesFlagEnabled)
                {
                    try
                    {
                        // The PVI flag goes to the MCMTargetPositionDetection_OCP configuration
                        // under the DebugFilesFlag key.
                        var targetConfig = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).GetConfig(ConfigType.MCMTargetPositionDetection_OCP);
                        targetConfig[ConfigSection.Debug.ToString(), ConfigDebug.DebugFilesFlag.ToString()] = chkPVIFullDataLog.Checked.ToString();
                        ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).SetConfig(targetConfig);
                    }
                    catch (Exception ex)
                    {
                        MError.Dismiss(ex);
                        MessageBox.Show(this, string.Format(Properties.Resources.TargetDebugSettingError, ex.Message),
                                Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                if (chkEdgeFullDataLog.Checked != ((ISessionMV300Internal)Session).IsEdgeSearchDebugFilesFlagEnabled)
                {
                    try
                    {
                        // The edge flag uses the same DebugFilesFlag key, but in the
                        // OCPEdgeSearch_OCP configuration.
                        var targetConfig = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).GetConfig(ConfigType.OCPEdgeSearch_OCP);
                        targetConfig[ConfigSection.Debug.ToString(), ConfigDebug.DebugFilesFlag.ToString()] = chkEdgeFullDataLog.Checked.ToString();
                        ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).SetConfig(targetConfig);
                    }
                    catch (Exception ex)
                    {
                        MError.Dismiss(ex);
                        MessageBox.Show(this, string.Format(Properties.Resources.TargetDebugSettingError, ex.Message),
                                Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            // Written whether or not a controller is connected, since this flag is kept only in
            // the registry through LRRegistry.
            LRRegistry.SetRegValueBool("RobustHoleActionUniqueLogFiles", chkHoleUniqueLogFiles.Checked);

        }

        #endregion
    }
}
