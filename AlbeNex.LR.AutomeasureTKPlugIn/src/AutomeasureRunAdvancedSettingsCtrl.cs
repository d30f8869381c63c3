/*
 * Binds a user control's check boxes, radio buttons and time-span pickers to the run settings of
 * the session held by an AutomeasureContext. Assigning Context pulls the settings into the
 * controls through UpdateUI. After that, each control's change event writes its one value straight
 * back, so the settings object holds the state, not the control. Each time-span picker is enabled
 * only while its companion check box is checked. With no context set, edits change the controls
 * but nothing is stored.
 */
using System;

using System.Windows.Forms;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    internal partial class AutomeasureRunAdvancedSettingsCtrl : UserControl
    {
        private AutomeasureContext _context;

        public AutomeasureRunAdvancedSettingsCtrl()
        {
            InitializeComponent();
        }

        public AutomeasureContext Context
        {
            get { return _context; }
            // UpdateUI runs after the field is stored because it reads the settings through
            // RunSettings, which depends on _context.
            set { _context = value; UpdateUI(); }
        }

        /// <summary>
        /// Returns null while no context is assigned; UpdateUI and every handler here test for that
        /// before touching settings.
        /// </summary>
        private AutomeasureRunSettings RunSettings
        {
            get
            {
                if (_context != null)
                {
                    return _context.AutomeasureSession.RunSettings;
                }
                return null;
            }
        }

        /// <summary>
        /// Setting Checked or Value here raises the matching change handler whenever the value
        /// differs, and that handler writes the same value back into RunSettings, so loading leaves
        /// the settings unchanged.
        /// </summary>
        public void UpdateUI()
        {
            if (RunSettings != null)
            {
                checkBoxPerformLinearization.Checked = RunSettings.PerformLinearizationAtStart;
                checkBoxPerformSelfTest.Checked = RunSettings.PerformSelfTestAtStart;
                checkBoxPerformSelfTestEachIteration.Checked = RunSettings.PerformSelfTestEachIteration;
                // Each radio pair is set from one bool, and both buttons of a pair share a handler
                // that reads only the first button, so whichever event fires stores the same
                // value.
                radioBtnStartLastMeasured.Checked = RunSettings.StartMeasurementAtLastSuccessfulLocation;
                radioBtnStartNominal.Checked = !RunSettings.StartMeasurementAtLastSuccessfulLocation;
                radioBtnContinueOnFail.Checked = RunSettings.ContinueOnFailedMeasurement;
                radioBtnAbortOnFail.Checked = !RunSettings.ContinueOnFailedMeasurement;
                checkBoxPauseEachIteration.Checked = RunSettings.PauseEachIteration;
                timeSpanPickerPauseEachIteration.Enabled = RunSettings.PauseEachIteration;
                timeSpanPickerPauseEachIteration.Value = RunSettings.PauseEachIterationTime;
                timeSpanPickerSelfTest.Enabled = RunSettings.PerformSelfTestEachIteration;
                timeSpanPickerSelfTest.Value = RunSettings.SelfTestTime;
            }
        }

        private void checkBoxPerformSelfTest_CheckedChanged(object sender, EventArgs e)
        {
            if (RunSettings != null)
            {
                RunSettings.PerformSelfTestAtStart = checkBoxPerformSelfTest.Checked;
            }
        }

        private void checkBoxPerformSelfTestEachIteration_CheckedChanged(object sender, EventArgs e)
        {
            if (RunSettings != null)
            {
                RunSettings.PerformSelfTestEachIteration = checkBoxPerformSelfTestEachIteration.Checked;
            }

            // This sits outside the null check so the picker follows the box even when no context
            // is set.
            timeSpanPickerSelfTest.Enabled = checkBoxPerformSelfTestEachIteration.Checked;
        }

        private void checkBoxPerformLinearization_CheckedChanged(object sender, EventArgs e)
        {
            if (RunSettings != null)
            {
                RunSettings.PerformLinearizationAtStart = checkBoxPerformLinearization.Checked;
            }
        }

        /// <summary>
        /// Also wired to radioBtnStartNominal; checking that button unchecks this one in the same
        /// panel, so the read stores false.
        /// </summary>
        private void radioBtnStartLastMeasured_CheckedChanged(object sender, EventArgs e)
        {
            if (RunSettings != null)
            {
                RunSettings.StartMeasurementAtLastSuccessfulLocation = radioBtnStartLastMeasured.Checked;
            }
        }

        /// <summary>
        /// Also wired to radioBtnAbortOnFail; reading radioBtnContinueOnFail.Checked gives the
        /// right result from either button's event.
        /// </summary>
        private void radioBtnContinueOnFail_CheckedChanged(object sender, EventArgs e)
        {
            if (RunSettings != null)
            {
                RunSettings.ContinueOnFailedMeasurement = radioBtnContinueOnFail.Checked;
            }
        }

        private void TimeSpanPickerPauseEachIteration_ValueChanged(object sender, EventArgs e)
        {
            if (RunSettings != null)
            {
                RunSettings.PauseEachIterationTime = timeSpanPickerPauseEachIteration.Value;
            }
        }

        private void TimeSpanPickerSelfTest_ValueChanged(object sender, EventArgs e)
        {
            if (RunSettings != null)
            {
                RunSettings.SelfTestTime = timeSpanPickerSelfTest.Value;
            }
        }

        private void CheckBoxPauseEachIteration_CheckedChanged(object sender, EventArgs e)
        {
            if (RunSettings != null)
            {
                RunSettings.PauseEachIteration = checkBoxPauseEachIteration.Checked;
            }

            timeSpanPickerPauseEachIteration.Enabled = checkBoxPauseEachIteration.Checked;
        }
    }
}
