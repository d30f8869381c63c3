using System.ComponentModel;
using System.Windows.Forms;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// UI for the Linearization Set step of CLR Calibration
    /// </summary>
    internal partial class CalLinearizationSetCtrl : CalCtrl
    {
        #region Construction

        /// <summary>
        /// Constructor for the CalLinearizationSetCtrl
        /// </summary>
        public CalLinearizationSetCtrl()
        {
            InitializeComponent();
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Description for this step
        /// </summary>
        public override string Description
        {
            get { return Properties.Resources.LinearizationSetDesc; }
        }

        #endregion
        #region Overriden IControlWizardPage Interface

        /// <summary>
        /// ioverride of the OnActivating Event
        /// </summary>
        public override void OnActivating()
        {
            base.OnActivating();

            // CalData must be a CalLinearizationData, which CalLinearizationCtrl assigns on
            // commit.
            CalLinearizationData linData = (CalLinearizationData)CalData;
            // Format arguments: linearity times 1000, then the time, then the date. For example,
            // 0.0125 gives 12.5.
            lblLinearity.Text = string.Format(
                        Properties.Resources.LinearityValue,
                        linData.Linearity * 1000,
                        linData.TimeOfLinearity.ToLongTimeString(),
                        linData.TimeOfLinearity.ToLongDateString());
        }

        #endregion
    }
}
