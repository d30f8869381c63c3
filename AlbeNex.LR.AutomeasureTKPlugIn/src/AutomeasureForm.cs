/*
 * Hosts the measurement plan control above the run settings control and gives both the same
 * AutomeasureContext. The group box caption is a resource title followed by the plan control's
 * Title, and it is refreshed whenever the plan control reports a property change.
 */
using System.ComponentModel;
using System.Windows.Forms;

using AlbeNex.LR.Common;
using AlbeNex.LR.ToolkitUI;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    partial class AutoMeasureForm : Form
    {
        /// <summary>
        /// Leaves Context null, so Session returns null and both child controls keep the null
        /// context that the designer code assigns.
        /// </summary>
        public AutoMeasureForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The context for this AutomeasureForm
        /// </summary>
        public AutomeasureContext Context { get; private set; }

        /// <summary>
        /// The session for this AutomeasureForm
        /// </summary>
        public AutomeasureSession Session
        {
            get
            {
                if (Context == null) return null;
                return Context.AutomeasureSession;
            }
        }

        /// <summary>
        /// Interactive Instantiation
        /// </summary>
        /// <param name="context">The AutomeasureContext for this form</param>
        public AutoMeasureForm( AutomeasureContext context )
        {
            Context = context;
            // The child controls exist only after InitializeComponent, which also sets their
            // contexts to null, so the context has to be handed over after this call.
            InitializeComponent();
            measurementPlanCtrl.AutomeasureContext = Context;
            automeasureRunSettingsCtrl.AutomeasureContext = Context;
            groupBoxMeasurementPlan.Text = Properties.Resources.MeasurementPlanGroupBoxTitle + ": " + measurementPlanCtrl.Title;
        }

        private void measurementPlanCtrl_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            groupBoxMeasurementPlan.Text = Properties.Resources.MeasurementPlanGroupBoxTitle + ": " + measurementPlanCtrl.Title;
        }
    }
}
