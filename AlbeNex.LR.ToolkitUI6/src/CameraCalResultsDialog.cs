/*
 * Dialog that shows calibration values side by side: the current ones read from the config in the
 * left list, and newly computed ones passed to the constructor in the right list. Each row in one
 * list pairs with the same row in the other, so both lists must get their entries in the same
 * order. The dialog only displays values and writes nothing to the config. Accept and Reject set
 * the DialogResult, and the caller reads it to decide what to do next.
 */
using System;
using System.Windows.Forms;
using AlbeNex.LR.UI;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI6
{
    internal partial class CameraCalResultsDialog : CLRFormBase
    {
        /// <summary>
        /// Adds 14 rows to each list, all old values taken from the "CirclePointingModel" section.
        /// </summary>
        public CameraCalResultsDialog(string resultsText, ICfgGeneric cfg, double dx, double zdx, double thetaX, double phiX, double ax, double bx, double cx, double dy, double zdy, double thetaY, double phiY, double ay, double by, double cy, double rotation)
        {
            InitializeComponent();
            // The summary label auto-sizes, so a long text can run past the dialog, whose size is
            // fixed.
            labelResultsSummary.Text = resultsText;
            
            // Add an item to the listview for each result
            this.listViewOld.Items.Add("dDX = " + cfg["CirclePointingModel","dDX"]);
            // For example, dx = 0.5 shows as "dDX = 0.5" in the right-hand list.
            this.listViewNew.Items.Add("dDX = " + dx.ToString());

            this.listViewOld.Items.Add("dZdX = " + cfg["CirclePointingModel", "dZdX"]);
            this.listViewNew.Items.Add("dZdX = " + zdx.ToString());

            this.listViewOld.Items.Add("dThetaX = " + cfg["CirclePointingModel","dThetaX"]);
            this.listViewNew.Items.Add("dThetaX = " + thetaX.ToString());
            
            this.listViewOld.Items.Add("dPhiX = " + cfg["CirclePointingModel","dPhiX"]);
            this.listViewNew.Items.Add("dPhiX = " + phiX.ToString());

            this.listViewOld.Items.Add("dAX = " + cfg["CirclePointingModel","dAX"]);
            this.listViewNew.Items.Add("dAX = " + ax.ToString());

            this.listViewOld.Items.Add("dBX = " + cfg["CirclePointingModel","dBX"]);
            this.listViewNew.Items.Add("dBX = " + bx.ToString());

            this.listViewOld.Items.Add("dCX = " + cfg["CirclePointingModel","dCX"]);
            this.listViewNew.Items.Add("dCX = " + cx.ToString());

            this.listViewOld.Items.Add("dDY = " + cfg["CirclePointingModel","dDY"]);
            this.listViewNew.Items.Add("dDY = " + dy.ToString());

            this.listViewOld.Items.Add("dZdY = " + cfg["CirclePointingModel","dZdY"]);
            this.listViewNew.Items.Add("dZdY = " + zdy.ToString());

            this.listViewOld.Items.Add("dThetaY = " + cfg["CirclePointingModel","dThetaY"]);
            this.listViewNew.Items.Add("dThetaY = " + thetaY.ToString());

            this.listViewOld.Items.Add("dPhiY = " + cfg["CirclePointingModel","dPhiY"]);
            this.listViewNew.Items.Add("dPhiY = " + phiY.ToString());

            this.listViewOld.Items.Add("dAY = " + cfg["CirclePointingModel","dAY"]);
            this.listViewNew.Items.Add("dAY = " + ay.ToString());

            this.listViewOld.Items.Add("dBY = " + cfg["CirclePointingModel","dBY"]);
            this.listViewNew.Items.Add("dBY = " + by.ToString());

            this.listViewOld.Items.Add("dCY = " + cfg["CirclePointingModel","dCY"]);
            this.listViewNew.Items.Add("dCY = " + cy.ToString());

            this.listViewOld.Items.Add("dRotation = " + cfg["CirclePointingModel","dRotation"]);
            this.listViewNew.Items.Add("dRotation = " + rotation.ToString());
        
        }

        /// <summary>
        /// Same 14 rows as the other constructor, plus two slope rows, for 16 in total; a change to
        /// the shared rows must be made in both constructors.
        /// </summary>
        public CameraCalResultsDialog(string resultsText, ICfgGeneric cfg, double dx, double zdx, double thetaX, double phiX, double ax, double bx, double cx, double dy, double zdy, double thetaY, double phiY, double ay, double by, double cy, double rotation, double phiXSlope, double phiYSlope)
        {
            InitializeComponent();
            labelResultsSummary.Text = resultsText;
            
            // Add an item to the listview for each result
            this.listViewOld.Items.Add("dDX = " + cfg["CirclePointingModel","dDX"]);
            this.listViewNew.Items.Add("dDX = " + dx.ToString());

            this.listViewOld.Items.Add("dZdX = " + cfg["CirclePointingModel", "dZdX"]);
            this.listViewNew.Items.Add("dZdX = " + zdx.ToString());

            this.listViewOld.Items.Add("dThetaX = " + cfg["CirclePointingModel","dThetaX"]);
            this.listViewNew.Items.Add("dThetaX = " + thetaX.ToString());
            
            this.listViewOld.Items.Add("dPhiX = " + cfg["CirclePointingModel","dPhiX"]);
            this.listViewNew.Items.Add("dPhiX = " + phiX.ToString());

            this.listViewOld.Items.Add("dAX = " + cfg["CirclePointingModel","dAX"]);
            this.listViewNew.Items.Add("dAX = " + ax.ToString());

            this.listViewOld.Items.Add("dBX = " + cfg["CirclePointingModel","dBX"]);
            this.listViewNew.Items.Add("dBX = " + bx.ToString());

            this.listViewOld.Items.Add("dCX = " + cfg["CirclePointingModel","dCX"]);
            this.listViewNew.Items.Add("dCX = " + cx.ToString());

            this.listViewOld.Items.Add("dDY = " + cfg["CirclePointingModel","dDY"]);
            this.listViewNew.Items.Add("dDY = " + dy.ToString());

            this.listViewOld.Items.Add("dZdY = " + cfg["CirclePointingModel","dZdY"]);
            this.listViewNew.Items.Add("dZdY = " + zdy.ToString());

            this.listViewOld.Items.Add("dThetaY = " + cfg["CirclePointingModel","dThetaY"]);
            this.listViewNew.Items.Add("dThetaY = " + thetaY.ToString());

            this.listViewOld.Items.Add("dPhiY = " + cfg["CirclePointingModel","dPhiY"]);
            this.listViewNew.Items.Add("dPhiY = " + phiY.ToString());

            this.listViewOld.Items.Add("dAY = " + cfg["CirclePointingModel","dAY"]);
            this.listViewNew.Items.Add("dAY = " + ay.ToString());

            this.listViewOld.Items.Add("dBY = " + cfg["CirclePointingModel","dBY"]);
            this.listViewNew.Items.Add("dBY = " + by.ToString());

            this.listViewOld.Items.Add("dCY = " + cfg["CirclePointingModel","dCY"]);
            this.listViewNew.Items.Add("dCY = " + cy.ToString());

            this.listViewOld.Items.Add("dRotation = " + cfg["CirclePointingModel","dRotation"]);
            this.listViewNew.Items.Add("dRotation = " + rotation.ToString());

            // The slope values come from a different config section, "CirclePointingModelCoeff".
            this.listViewOld.Items.Add("dPhiXSlope = " + cfg["CirclePointingModelCoeff","dPhiXSlope"]);
            this.listViewNew.Items.Add("dPhiXSlope = " + phiXSlope.ToString());

            this.listViewOld.Items.Add("dPhiYSlope = " + cfg["CirclePointingModelCoeff", "dPhiYSlope"]);
            this.listViewNew.Items.Add("dPhiYSlope = " + phiYSlope.ToString());
        
        }

        /// <summary>
        /// A rejection is reported as Abort, not Cancel, so a caller checking for Cancel would miss
        /// it.
        /// </summary>
        private void buttonReject_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.Close();
        }

        /// <summary>
        /// OK is the only result that marks the new values as accepted.
        /// </summary>
        private void buttonAccept_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
    }
}
