/*
 * Edits one measurement in place. The constructor copies its range, IR width and both stage values
 * into text boxes, and Apply parses all four fields and writes them back into the same object the
 * caller passed. After the form closes, the caller reads IsAccepted to learn whether the values
 * were changed.
 */
using System;
using System.Windows.Forms;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    internal partial class OIFocusConstantEditMeasForm : AlbeNex.LR.UI.CLRFormBase
    {
        private const string MESSAGE_ERROR = "Error";
        private const string MESSAGE_INVALID_RANGE = "Invalid Range Field.";
        private const string MESSAGE_INVALID_IR_STAGE = "Invalid IR Stage Field.";
        private const string MESSAGE_INVALID_RED_STAGE = "Invalid Red Stage Field.";
        private const string MESSAGE_INVALID_IR_WIDTH = "Invalid IR Width Field.";

        /// <summary>
        /// Starts false, so closing the form any way other than Apply reports it as not accepted.
        /// </summary>
        private bool _isAccepted;
        private OIFocusConstantMeasurement _meas;

        public OIFocusConstantEditMeasForm(OIFocusConstantMeasurement meas)
        {
            InitializeComponent();
            _meas = meas;
            // Range shows six decimals. All four fields use the current culture, which matches the
            // parsing in btnApply_Click.
            txtRange.Text = _meas.Range.ToString("F6");
            txtWidthIR.Text = _meas.IRWidth.ToString();
            txtStageIR.Text = _meas.IRStage.ToString();
            txtStageRed.Text = _meas.RedStage.ToString();
        }

        public bool IsAccepted { get { return _isAccepted; } }

        public OIFocusConstantMeasurement Measurement { get { return _meas; } }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // Fields are checked in the order range, IR stage, red stage, IR width, and only the
            // first bad one is reported. The form then stays open and nothing is written.
            double range;
            if (!Double.TryParse(txtRange.Text, out range))
            {
                MessageBox.Show(this, MESSAGE_INVALID_RANGE, MESSAGE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            int stageIR;
            if (!Int32.TryParse(txtStageIR.Text, out stageIR))
            {
                MessageBox.Show(this, MESSAGE_INVALID_IR_STAGE, MESSAGE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            int stageRed;
            if (!Int32.TryParse(txtStageRed.Text, out stageRed))
            {
                MessageBox.Show(this, MESSAGE_INVALID_RED_STAGE, MESSAGE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            int widthIR;
            if (!Int32.TryParse(txtWidthIR.Text, out widthIR))
            {
                MessageBox.Show(this, MESSAGE_INVALID_IR_WIDTH, MESSAGE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The measurement is written only after every field has parsed, so a rejected entry
            // never leaves it half updated.
            _meas.Range = range;
            _meas.IRWidth = widthIR;
            _meas.IRStage = stageIR;
            _meas.RedStage = stageRed;

            _isAccepted = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _isAccepted = false;
            this.Close();
        }
    }
}
