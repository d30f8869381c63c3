using System;
using System.Windows.Forms;

using AlbeNex.LR.UI;
using AlbeNex.LR.UI6.Properties;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;


namespace AlbeNex.LR.UI6
{
    internal partial class ManuallyPositionForm : Form
    {
        public IClrUI UI = null;

        /// <summary>
        /// Static function to display this modal dialog.
        /// </summary>
        /// <param name="strMessage">The message to use as the window text</param>
        /// <param name="strTitle">The message to use as the window title</param>
        /// <returns>Indicator of whether the user selected OK or Cancel</returns>
        public static DialogResult Show(string strMessage, string strTitle, IClrUI ui)
        {
            // The form is disposed once ShowDialog returns the chosen result.
            using (ManuallyPositionForm form = new ManuallyPositionForm())
            {
                form.lblMessage.Text = strMessage;
                form.Text = strTitle;
                // UI must be set before ShowDialog, because Load subscribes through it. With null
                // UI, no position is shown and the menu does nothing.
                form.UI = ui; //This is the UI that is passed in!
                return form.ShowDialog();
            }
        }
        public ManuallyPositionForm()
        {
            InitializeComponent();

            btnOK.GotFocus += new EventHandler(btn_GotFocus);
            btnCancel.GotFocus += new EventHandler(btn_GotFocus);
        }

        /// <summary>
        /// Because these buttons can get focus but don't react to <Enter> by default, we need to redirect the focus back to the OK button
        /// </summary>
        private void btn_GotFocus(object sender, EventArgs e)
        {
            btnOK.Focus();
        }

        private void menuScannerBeamPosition_Click(object sender, EventArgs e)
        {
            if (UI != null)
            {
                UI.ShowBeamPositionFormModal();
            }
        }

        private void ManuallyPositionForm_Load(object sender, EventArgs e)
        {
            if (UI != null)
            {
                // The handler is subscribed before the request so the reply cannot arrive
                // unhandled.
                UI.Controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
                UI.Controller.GetPosition();
            }
        }

        private void ManuallyPositionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (UI != null)
            {
                // A new delegate instance still unsubscribes, because delegates compare equal by
                // target and method.
                UI.Controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition);
            }
        }

        private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // Replies may arrive on another thread. BeginInvoke queues the update without making
            // that thread wait for the UI.
            if (InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition), new object[] { sender, e });
                return;
            }

            // A failed reply leaves the previous position text in place.
            if (e.Success)
            {
                // The template's placeholders must follow this order: azimuth, suffix, elevation,
                // suffix, range, suffix.
                DisplayFormat format = this.UI.Controller.Session.Prefs.DisplayFormat;
                tsLblPos.Text = string.Format(Resources.CurrentPositionTemplate,
                                              format.FormatAngleToString(format.AngularUnitsToUserUnits(e.Txn.Az)),
                                              format.AngularUnitsSuffix, 
                                              format.FormatAngleToString(format.AngularUnitsToUserUnits(e.Txn.El)),
                                              format.AngularUnitsSuffix,
                                              format.FormatLinearToString(format.LinearUnitsToUserUnits(e.Txn.Range)),
                                              format.LinearUnitsSuffix);
            }
        }

    }
}
