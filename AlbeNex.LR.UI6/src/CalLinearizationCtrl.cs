using System;
using System.ComponentModel;
using System.Windows.Forms;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// UI for the Linearization step of CLR Calibration
    /// </summary>
    internal partial class CalLinearizationCtrl : CalCtrl
    {
        /// <summary>
        /// Constructor for CalLinearizationCtrl
        /// </summary>
        public CalLinearizationCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Description for this page
        /// </summary>
        public override string Description
        {
            get { return Properties.Resources.LinearizationDesc; }
        }

        /// <summary>
        /// Override of the OnControllerConnect Event
        /// </summary>
        public override void OnControllerConnect()
        {
            base.OnControllerConnect();
        }

        /// <summary>
        /// Override of the OnControllerDisonnect Event
        /// </summary>
        public override void OnControllerDisconnect()
        {
            base.OnControllerDisconnect();
        }

        /// <summary>
        /// Override of the OnActivating event
        /// </summary>
        public override void OnActivating()
        {
            base.OnActivating();
            // Fills the fields at once instead of waiting for the first 1000 ms tick.
            timerElapsed_Tick(null, EventArgs.Empty);
            timerElapsed.Enabled = true;
        }

        /// <summary>
        /// Override of the OnDeactivating Event.
        /// </summary>
        /// <param name="bCommitting">Whether this step is being committed forward</param>
        /// <returns></returns>
        public override bool OnDeactivating(bool bCommitting)
        {
            // Verify that we have received a linearization value since connection
            if (bCommitting)
            {
                double dLin = Controller.Session.MostRecentLinearity;
                // NaN or 0.0 means no linearization value has been received, and the step cannot
                // be committed forward.
                if ((double.IsNaN(dLin)) || (dLin == 0.0))
                {
                    MessageBox.Show(
                        this,
                        Properties.Resources.CurrentLinNotKnown,
                        Properties.Resources.CLRError,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return false;
                }
            }
            return base.OnDeactivating(bCommitting);
        }

        /// <summary>
        /// Override of the OnDeactivated Event
        /// </summary>
        /// <param name="bCommit">Whether this step was committed forward</param>
        public override void OnDeactivated(bool bCommit)
        {
            base.OnDeactivated(bCommit);
            // Stops the once-a-second refresh while the page is not shown.
            timerElapsed.Enabled = false;

            // Save info if committed and not already saved
            if ((bCommit) && (!CalData.IsReadOnly))
            {
                CalLinearizationData cld = (CalLinearizationData)CalData;
                cld.Linearity = Controller.Session.MostRecentLinearity;
                cld.TimeOfLinearity = Controller.Session.TimeMostRecentLinearity;
                // Must be set before the replacement control below reads cld.
                cld.IsReadOnly = true; // Commit the data, Do this to fill a value in CalLinearizationSetCtrl

                // Replaces this page in the tree with a read-only view of the recorded values.
                TreeNode.CalCtrl = new CalLinearizationSetCtrl();
                TreeNode.CalCtrl.CalData = cld;
            }
        }

        #region Private Methods - Event Handlers

        /// <summary>
        /// Event Handler for when elapsed timer tics
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerElapsed_Tick(object sender, EventArgs e)
        {
            double dLin = Controller.Session.MostRecentLinearity;
            // The value is scaled by 1000 for display, e.g. 0.0125 shows as "12.500 kHz".
            txtLin.Text = string.Format("{0:F3} kHz", dLin * 1000);

            TimeSpan span = DateTime.Now - Controller.Session.TimeMostRecentLinearity;
            // Days are not shown, so an age of 26 h 5 m 0 s displays as "2h 5m 0s".
            txtLinTime.Text = string.Format("{0}h {1}m {2}s", span.Hours, span.Minutes, span.Seconds);
        }

        /// <summary>
        /// Performs Linearization and returns to this page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLinearize_Click(object sender, EventArgs e)
        {
            UI.ShowLinearizationFormModal(true, true);
        }

        #endregion
    }
}
