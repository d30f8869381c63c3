/*
 * Lets the user switch the azimuth, elevation and range amplifiers on or off. The constructor tags
 * each of the six buttons with an axis and a target state, and all six share one click handler.
 * That handler reads the tag, disables the form, calls SetAmplifier synchronously with a timeout,
 * and shows any error in a message box.
 */
using System;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.ToolkitUI6.Properties;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    internal partial class AmpControlForm : AlbeNex.LR.UI.CLRFormBase 
    {
        static ILog _log = LogManager.GetLogger();

        public AmpControlForm()
        {
            InitializeComponent();

            // Tag layout is { axis, target state }, and btnSet_Click casts by these positions, so
            // the order must match.
            btnAzOff.Tag = new object[] { AxisType.Azimuth, false };
            btnAzOn.Tag = new object[] { AxisType.Azimuth, true };

            btnElOff.Tag = new object[] { AxisType.Elevation, false };
            btnElOn.Tag = new object[] { AxisType.Elevation, true };

            btnRangeOff.Tag = new object[] { AxisType.Range, false };
            btnRangeOn.Tag = new object[] { AxisType.Range, true };
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Reports OK, not the Cancel result that the designer sets on this button.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            var o = ((Control)sender).Tag as object[];
            AxisType axisType = (AxisType)o[0];
            bool state = (bool)o[1];

            try
            {
                Cursor = System.Windows.Forms.Cursors.AppStarting;
                EnableAllControls(false);

                ISynchronousCallWrapper sync = Controller.SynchronousCallWrapper;
                // Range set OFF waits 15000 ms; every other case waits 5000 ms. For example, Range
                // ON gets 5 s.
                TimeSpan timeout = TimeSpan.FromMilliseconds((axisType == AxisType.Range && state == false) ? 15000 : 5000);
                _log.DebugFormat("Setting amp {0} state to {1}", axisType, state);
                sync.SetAmplifier(axisType, state, timeout, null);
                _log.DebugFormat("Set amp {0} state to {1}", axisType, state);
            }
            catch (Exception ex)
            {
                MError.Dismiss("Passing error onto UI", ex);

                MessageBox.Show(
                    this,
                    Resources.ErrorSettingAmpState + "\n\n" + MError.GetFullMessage(ex),
                    Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
            finally
            {
                // Runs whether SetAmplifier succeeds or throws, so the form never stays disabled.
                EnableAllControls(true);
                Cursor = System.Windows.Forms.Cursors.Default;
            }
        }
    }
}
