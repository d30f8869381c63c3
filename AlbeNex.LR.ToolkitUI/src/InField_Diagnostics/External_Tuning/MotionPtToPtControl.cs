/*
 * Gives the user two target points of azimuth, elevation and focus stage, and sends the worker a
 * move to one point or the other, or switches it into and out of streaming mode. On load the boxes
 * of both points are filled with the controller's current position, and the axis-motion list
 * depends on the motion controller type. The Validating handlers keep the Move and Stream buttons
 * disabled while any box has an error. The _streaming flag is shared by the Move and Stream
 * buttons and by the worker's stopped event. SetStreamingModeFalse is the one place that reports a
 * pending move error and restores the controls.
 */
using System;
using System.Windows.Forms;
using AlbeNex.LR.Common.Diagnostics;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI.Properties;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// Interface for user control to move things to point to point
    /// </summary>
    internal partial class MotionPtToPtControl : ClrCtrlBase, IMotionControl
    {
        /// <summary>
        /// Set in the constructor; the stopped-event subscription made there must be undone through
        /// CloseMotionControl.
        /// </summary>
        private IMotionWorker _worker;
        /// <summary>
        /// Used only to seed the text boxes and the axis selection on load; moves are built from
        /// the text boxes instead.
        /// </summary>
        private AzElFsMotion _position;
        /// <summary>
        /// True from the start of a move or stream until it is stopped; while true, the Move button
        /// acts as a stop.
        /// </summary>
        private bool _streaming;
        /// <summary>
        /// Holds the result of the last Move until SetStreamingModeFalse reports it and resets it
        /// to success.
        /// </summary>
        private ClrError _error = (ClrError) NMClrExceptionCode.ExcSuccess;

        /// <summary>
        /// Constructor of MotionPtToPtControl, initializes components.
        /// </summary>
        /// <param name="worker">The worker we are Motion Controlling.</param>
        public MotionPtToPtControl(IMotionWorker worker)
        {
            InitializeComponent();
            _worker = worker;
            _position = new AzElFsMotion(0, 0, 0, NmMotionType.AzEl, 0);
            // The handler may be raised off the UI thread, which is why it marshals with
            // BeginInvoke.
            _worker.OnStreamingStopped += OnStreamingStopped;
        }

        /// <summary>
        /// Cleans up any user control resources.
        /// </summary>
        public void CloseMotionControl()
        {
            if (_worker != null)
            {
                _worker.OnStreamingStopped -= OnStreamingStopped;
            }
        }

        /// <summary>
        /// Event sent when loading MotionPtToPtControl.
        /// </summary>
        private void MotionPtToPtControl_Load(object sender, EventArgs e)
        {
            // The focus limits call's result is discarded; the position and focus values become
            // both points' starting text.
            var currentAzEl = Controller.SynchronousCallWrapper.GetPosition();
            var currentFs = Controller.SynchronousCallWrapper.GetFocusStage();
            Controller.SynchronousCallWrapper.GetFocusLimits();
            // Mei controllers offer MeiMotionType choices starting at Az; any other type offers
            // NmMotionType starting at AzEl.
            switch (VersionChecker.MotionControlType(Controller))
            {
                case MotionControllerType.Mei:
                    _position = new AzElFsMotion(currentAzEl.Az, currentAzEl.El, currentFs,
                        MeiMotionType.Az, 0);
                    comboBoxAxisMotion.DataSource = EnumHelper.ToList(typeof (MeiMotionType));
                    break;
                default:
                    _position = new AzElFsMotion(currentAzEl.Az, currentAzEl.El, currentFs,
                        NmMotionType.AzEl, 0);
                    comboBoxAxisMotion.DataSource = EnumHelper.ToList(typeof (NmMotionType));
                    break;
            }
            // The list items expose Key and Value, so SelectedValue yields the enum that Point1
            // and Point2 cast to Enum.
            comboBoxAxisMotion.ValueMember = "Key";
            comboBoxAxisMotion.DisplayMember = "Value";

            var displayFormat = Controller.Session.Prefs.DisplayFormat;
            // Stored angles are converted to the user's units for display; Point1 and Point2
            // convert back with UserUnitsToAngularUnits.
            textBoxAzPoint1.Text = displayFormat.FormatAngleToString(displayFormat.AngularUnitsToUserUnits(_position.Az));
            textBoxAzPoint2.Text = displayFormat.FormatAngleToString(displayFormat.AngularUnitsToUserUnits(_position.Az));
            textBoxElPoint1.Text = displayFormat.FormatAngleToString(displayFormat.AngularUnitsToUserUnits(_position.El));
            textBoxElPoint2.Text = displayFormat.FormatAngleToString(displayFormat.AngularUnitsToUserUnits(_position.El));
            textBoxFsPoint1.Text = _position.Fs.ToString();
            textBoxFsPoint2.Text = _position.Fs.ToString();
            // The checked radio marks the point last reached, so the first Move goes to Point 2.
            radioButtonPoint1.Checked = true;
            radioButtonPoint2.Checked = false;
            comboBoxAxisMotion.SelectedValue = _position.MotionType;
            buttonRepeat.Enabled = false;
        }

        /// <summary>
        /// Event sent when buttonMove is clicked, does a move command if not streaming.
        /// </summary>
        private void buttonMove_Click(object sender, EventArgs e)
        {
            // A second click while a move is active takes the else branch and stops the worker.
            if (!_streaming)
            {
                try
                {
                    _streaming = !_streaming;
                    EnableAllControls(false);
                    // Moves to the point that is not checked; on success the radios swap, so
                    // repeated clicks alternate Point 1, Point 2, Point 1.
                    if (!radioButtonPoint1.Checked)
                    {
                        _error = _worker.Move(Point1);
                        if (_error != (ClrError) NMClrExceptionCode.ExcSuccess)
                        {
                            // On failure the error stays in _error and is shown later by
                            // SetStreamingModeFalse.
                            _worker.SetStreamingMode(false);
                        }
                        else
                        {
                            radioButtonPoint1.Checked = true;
                            radioButtonPoint2.Checked = false;
                        }
                    }
                    else
                    {
                        _error = _worker.Move(Point2);
                        if (_error != (ClrError) NMClrExceptionCode.ExcSuccess)
                        {
                            _worker.SetStreamingMode(false);
                        }
                        else
                        {
                            radioButtonPoint1.Checked = false;
                            radioButtonPoint2.Checked = true;
                        }
                    }

                    // Only the control and its title are re-enabled by name; the rest stay
                    // disabled until SetStreamingModeFalse runs.
                    EnableCtrlNamed(Name, true);
                    EnableCtrlNamed(labelTitle.Name, true);

                }
                catch (Common.MException ex)
                {
                    _worker.Stop();
                    // Clearing the error first keeps SetStreamingModeFalse from showing a second
                    // message box after the one below.
                    _error = (ClrError) NMClrExceptionCode.ExcSuccess;
                    SetStreamingModeFalse();
                    MessageBox.Show(string.Format(AlbeNex.LR.ToolkitUI.Properties.Resources.PtToPtError, ex.Message),
                        Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);                    
                }
            }
            else
            {
                _worker.Stop();
                _error = (ClrError) NMClrExceptionCode.ExcSuccess;
                SetStreamingModeFalse();
            }
        }

        private void buttonRepeat_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event sent when buttonStream is clicked, starts/stops streaming based on state.
        /// </summary>
        private void buttonStream_Click(object sender, EventArgs e)
        {
            if (_worker != null)
            {
                // Each click toggles: the first starts streaming with the button reading Stop, the
                // next stops it.
                _streaming = !_streaming;
                EnableAllControls(false);
                _worker.SetStreamingMode(_streaming);
                // While streaming everything stays disabled except the control, its title and the
                // Stream button, so streaming can be stopped.
                EnableAllControls(!_streaming);
                EnableCtrlNamed(Name, true);
                EnableCtrlNamed(labelTitle.Name, true);
                EnableCtrlNamed(buttonStream.Name, true);
                buttonRepeat.Enabled = false;
                buttonStream.Text = _streaming ? Properties.Resources.Stop : Properties.Resources.Stream;
            }
        }

        /// <summary>
        /// Parses the text as it stands, so it depends on the Validating handlers having left
        /// well-formed numbers in the boxes.
        /// </summary>
        private AzElFsMotion Point1
        {
            get
            {
                var displayFormat = Controller.Session.Prefs.DisplayFormat;
                return new AzElFsMotion(displayFormat.UserUnitsToAngularUnits(double.Parse(textBoxAzPoint1.Text)),
                    displayFormat.UserUnitsToAngularUnits(double.Parse(textBoxElPoint1.Text)),
                    int.Parse(textBoxFsPoint1.Text), (Enum) comboBoxAxisMotion.SelectedValue, 0);
            }
        }

        /// <summary>
        /// Same as Point1, but built from the Point 2 boxes; both points share the single
        /// axis-motion selection.
        /// </summary>
        private AzElFsMotion Point2
        {
            get
            {
                var displayFormat = Controller.Session.Prefs.DisplayFormat;
                return new AzElFsMotion(displayFormat.UserUnitsToAngularUnits(double.Parse(textBoxAzPoint2.Text)),
                    displayFormat.UserUnitsToAngularUnits(double.Parse(textBoxElPoint2.Text)),
                    int.Parse(textBoxFsPoint2.Text), (Enum) comboBoxAxisMotion.SelectedValue, 0);
            }
        }

        /// <summary>
        /// Event validates the text in the Focus Stage text boxes, sets error/buttons accordingly.
        /// </summary>
        private void txtFocusStage_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var thisTextBox = sender as TextBox;

            if (thisTextBox == null)
            {
                errorProvider.SetError(thisTextBox, Properties.Resources.TextBoxEmptyError);
                SetButtonsEnableState(false);
            }
            else
            {
                int thisResult;
                if (!int.TryParse(thisTextBox.Text, out thisResult))
                {
                    errorProvider.SetError(thisTextBox, Properties.Resources.TextBoxIntegerError);
                    SetButtonsEnableState(false);
                }
                else
                {
                    errorProvider.SetError(thisTextBox, string.Empty);
                    // Rewrites the box with the parsed number, so for example " 042" becomes "42".
                    thisTextBox.Text = thisResult.ToString();
                    // The buttons come back only when no box has an error; one bad box keeps them
                    // disabled.
                    if (ValidateAllTextBoxes())
                    {
                        SetButtonsEnableState(true);
                    }
                }
            }
        }

        /// <summary>
        /// Event validates the text in the azimuth/elevation text boxes, sets error/buttons accordingly.
        /// </summary>
        private void textBoxAngle_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var thisTextBox = sender as TextBox;

            if (thisTextBox == null)
            {
                errorProvider.SetError(thisTextBox, Properties.Resources.TextBoxEmptyError);
                SetButtonsEnableState(false);
            }
            else
            {
                double thisResult;
                if (!double.TryParse(thisTextBox.Text, out thisResult))
                {
                    errorProvider.SetError(thisTextBox, Properties.Resources.TextBoxDoubleError);
                    SetButtonsEnableState(false);
                }
                else
                {
                    errorProvider.SetError(thisTextBox, string.Empty);
                    // The parsed value is already in user units, so it is only reformatted, not
                    // converted.
                    thisTextBox.Text = Controller.Session.Prefs.DisplayFormat.FormatAngleToString(thisResult);
                    if (ValidateAllTextBoxes())
                    {
                        SetButtonsEnableState(true);
                    }
                }
            }
        }

        /// <summary>
        /// Enables/disables buttons according to bool passed in.
        /// </summary>
        /// <param name="enabled"></param>
        private void SetButtonsEnableState(bool enabled)
        {
            buttonMove.Enabled = enabled;
            // Repeat is forced off whatever the argument, matching every other place in the
            // control.
            buttonRepeat.Enabled = false;
            buttonStream.Enabled = enabled;
        }

        /// <summary>
        /// Validates all text boxes.
        /// </summary>
        /// <returns>True if all are valid, false otherwise.</returns>
        private bool ValidateAllTextBoxes()
        {
            // Walks every child control, labels and buttons included; controls with no error
            // return an empty string and pass.
            foreach (Control thisTextBox in Controls)
            {
                if (errorProvider.GetError(thisTextBox) != string.Empty)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Event sent when streaming has stoped from worker, resets streaming to false.
        /// </summary>
        private void OnStreamingStopped(object sender, EventArgs e)
        {
            // Ignored when no move or stream is active, so a stop the control started itself is
            // not handled twice.
            if (_streaming)
            {
                // BeginInvoke runs the reset on the UI thread, because the worker may raise this
                // event from another thread.
                BeginInvoke(new Action(SetStreamingModeFalse));
            }
        }

        /// <summary>
        /// Set erro and button text for streaming mode to false.
        /// </summary>
        private void SetStreamingModeFalse()
        {
            _streaming = false;
            // Controls stay disabled while the error box is open, then all are re-enabled below.
            EnableAllControls(false);

            if (_error != (ClrError) NMClrExceptionCode.ExcSuccess)
            {
                MessageBox.Show(
                    string.Format(Properties.Resources.PtToPtError,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_error)), Properties.Resources.Error, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            EnableAllControls(true);
            buttonStream.Text = Properties.Resources.Stream;
            buttonRepeat.Enabled = false;
            // Reset so a later stop does not report the same error again.
            _error = (ClrError) NMClrExceptionCode.ExcSuccess;
        }
    }
}
