/*
 * A user control whose buttons switch motor amplifiers on or off for the azimuth, elevation and
 * focus stage axes, one axis at a time or all three together. The constructor stores each button's
 * axis list and enable flag in its Tag, and the single shared click handler reads them back and
 * calls the controller's synchronous wrapper once per axis. While the calls run, the controls are
 * disabled and the cursor changes, and both are restored even when a call fails.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.ToolkitUI.Properties;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning.Motion_Control
{
    internal partial class MotorAmpControl : ClrCtrlBase
    {
        #region Construction…

        public MotorAmpControl()
        {
            InitializeComponent();
            // Tag layout is an object array: element 0 is a List<AxisType>, element 1 a Boolean.
            // Button_Click casts by position, so any button wired to it needs this exact shape.
            buttonEnableAz.Tag = new object[] { new List<AxisType>
            {
                AxisType.AzimuthAxis
            }, true };
            buttonDisableAz.Tag = new object[] { new List<AxisType>
            {
                AxisType.AzimuthAxis
            }, false };
            buttonEnableEl.Tag = new object[] { new List<AxisType>
            {
                AxisType.ElevationAxis
            }, true };
            buttonDisableEl.Tag = new object[] { new List<AxisType>
            {
                AxisType.ElevationAxis
            }, false };
            buttonEnableFs.Tag = new object[] { new List<AxisType>
            {
                AxisType.FocusStageAxis
            }, true };
            buttonDisableFs.Tag = new object[] { new List<AxisType>
            {
                AxisType.FocusStageAxis
            }, false };
            // Axes are switched in list order: azimuth, then elevation, then focus stage.
            buttonEnableAll.Tag = new object[] { new List<AxisType>
            {
                AxisType.AzimuthAxis,
                AxisType.ElevationAxis,
                AxisType.FocusStageAxis
            }, true };
            buttonDisableAll.Tag = new object[] { new List<AxisType>
            {
                AxisType.AzimuthAxis,
                AxisType.ElevationAxis,
                AxisType.FocusStageAxis
            }, false };
        }

        #endregion

        #region Events…

        private void Button_Click(object sender, EventArgs e)
        {
            Object[] args = ((Control)sender).Tag as Object[];
            List<AxisType> axisTypes = (List<AxisType>)args[0];
            Boolean enable = (Boolean)args[1];
            try
            {
                Cursor = Cursors.AppStarting;
                EnableAllControls(false);
                ISynchronousCallWrapper scw = Controller.SynchronousCallWrapper;
                foreach (AxisType axisType in axisTypes)
                {
                    // Disabling the focus stage gets 15000 ms. Every other case, including
                    // enabling it, gets 5000 ms.
                    TimeSpan timeout = TimeSpan.FromMilliseconds(axisType == AxisType.FocusStageAxis && !enable ? 15000 : 5000);
                    scw.SetAmplifier(axisType, enable, timeout);
                }
                // Runs once after all axes are enabled. It reads the current azimuth and elevation
                // and commands a move to that same position with no timeout.
                if (enable)
                {
                    AzElRange azelRange = scw.GetPosition();
                    scw.MoveTo(azelRange.Az, azelRange.El, null/*No time-out*/);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, so later axes are left unchanged. The error is
                // reported in a dialog and not rethrown.
                MError.Dismiss("Passing error onto UI", ex);
                MessageBox.Show(this, Resources.ErrorSettingAmpState + "\n\n" + MError.GetFullMessage(ex),
                    Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                EnableAllControls(true);
                Cursor = Cursors.Default;
            }
        }

        #endregion
    }
}
