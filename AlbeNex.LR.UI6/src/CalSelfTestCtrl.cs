using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// UI for executing a Self Test as part of CLR Calibration
    /// </summary>
    internal partial class CalSelfTestCtrl : CalCtrl
    {
        #region Construction

        /// <summary>
        /// Constructor for the CalSelfTestCtrl
        /// </summary>
        public CalSelfTestCtrl()
        {
            InitializeComponent();
        }

        #endregion

        #region Overriden IControlWizardPage Interface

        /// <summary>
        /// Description for this page
        /// </summary>
        public override string Description
        {
            get
            {
                // A committed step shows the "done" text whether the self test ran or was skipped.
                if (!this.CalData.IsReadOnly)
                    return Properties.Resources.SelfTestDesc;
                else
                    return Properties.Resources.SelfTestDoneDesc;
            }
        }

        /// <summary>
        /// Returns the SelfTest Data
        /// </summary>
        private CalSelfTestData SelfTestData
        {
            get { return (CalSelfTestData)CalData; }
        }

        /// <summary>
        /// Override of the OnActivating Event
        /// </summary>
        public override void OnActivating()
        {
            base.OnActivating();

            UpdateUI();

            if (!this.CalData.IsReadOnly)
                NextButton.Text = Properties.Resources.PerformSelfTest;
            else
                NextButton.Text = Properties.Resources.NextArrow;
            btnSkipSelfTest.Enabled = !this.CalData.IsReadOnly;
        }

        /// <summary>
        /// Updates the UI for current values.
        /// </summary>
        private void UpdateUI()
        {
            txtSelfTestPerformed.Text = (SelfTestData.SelfTestRan ? Properties.Resources.Yes : Properties.Resources.No);
            // When committed, "Performed" reflects SelfTestRan, and a skipped test shows No with
            // blank time and date.
            if (this.CalData.IsReadOnly)
            {
                if (SelfTestData.SelfTestRan)
                {
                    txtSelfTestPerformed.Text = Properties.Resources.Yes;
                    txtSelfTestTime.Text = SelfTestData.TimeSelfTest.ToLongTimeString();
                    txtSelfTestDate.Text = SelfTestData.TimeSelfTest.ToLongDateString();
                }
                else
                {
                    txtSelfTestPerformed.Text = Properties.Resources.No; 
                    txtSelfTestTime.Text = "";
                    txtSelfTestDate.Text = "";
                }
                btnSkipSelfTest.Enabled = false;

                NextButton.Text = Properties.Resources.NextArrow;
            }
            else // Still have some work to do.
            {
                txtSelfTestPerformed.Text = Properties.Resources.No;
                txtSelfTestTime.Text = "";
                txtSelfTestDate.Text = "";

                btnSkipSelfTest.Enabled = true;

                NextButton.Text = Properties.Resources.PerformSelfTest;
            }
        }

        /// <summary>
        /// Override of the OnDeactivating Event.
        /// </summary>
        /// <param name="bCommitting">Whether this step is being committed forward</param>
        /// <returns></returns>
        public override bool OnDeactivating(bool bCommitting)
        {
            // Confirm moving on without a self test
            if (bCommitting)
            {
                // Asks for confirmation only when the test has neither run nor been skipped. The
                // default button is No.
                if ((!SelfTestData.SelfTestRan) && (!this.CalData.IsReadOnly))
                {
                    if (DialogResult.No == MessageBox.Show(this, 
                        Properties.Resources.SkipSelfTest,
                        Properties.Resources.CLRWarning,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button2))
                    {
                        return false;
                    }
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
            if (bCommit)
            {
                // Committing locks the step, so later visits show Next and a disabled Skip button.
                SelfTestData.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Override of the OnNextClicked event.
        /// </summary>
        /// <returns>Whether to honor the next setting</returns>
        public override bool OnNextClicked()
        {
            // While the step is uncommitted, Next runs the self test instead of advancing. The
            // user must click Next again to move on.
            if (!this.CalData.IsReadOnly)
            {
                // Perform the self test
                if (this.UI.ShowSelfTestModal(false, true) == DialogResult.Yes)
                {
                    // Only a Yes result from the self-test dialog records a run, with the local
                    // time.
                    SelfTestData.SelfTestRan = true;
                    SelfTestData.TimeSelfTest = DateTime.Now;
                    CalData.IsReadOnly = true;
                    UpdateUI();
                }

                // By returning false, cancel this "next"
                return false;
            }

            return base.OnNextClicked();
        }

        #region Private Methods - Event Handlers

        /// <summary>
        /// Event handler for the Skip self test button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSkipSelfTest_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show(this,
                Properties.Resources.ConfirmSkipSelfTest,
                Properties.Resources.CLRWarning,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2))
            {
                // Commits without setting SelfTestRan, so the UI reports No.
                CalData.IsReadOnly = true;
                UpdateUI();
                // Simulate clicking the Next button.
                ((CalibrationForm)ParentForm).btnNext_Click(this, EventArgs.Empty);
            }
        }

        #endregion
        #endregion
    }
}
