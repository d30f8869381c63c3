using System;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Camera focus dialog: the CameraFocusCtrl slider sends the focus to the camera when the user
    /// lets go; "Auto" switches the camera's auto focus on and off.
    /// </summary>
    internal class CameraFocusForm : CLRFormBase
    {
        private readonly CameraFocusCtrl _focus = new CameraFocusCtrl();
        private readonly CheckBox _auto = new CheckBox();
        private readonly Button _close = new Button();

        public CameraFocusForm(bool autoFocus)
        {
            Text = "Camera Focus";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 130);
            _focus.SetBounds(10, 10, 400, 60);
            _focus.MinExtent = 0.0;
            _focus.MaxExtent = 1.0;
            _auto.Text = "Auto";
            _auto.Checked = autoFocus;
            _auto.SetBounds(10, 90, 100, 25);
            _close.Text = "Close";
            _close.SetBounds(335, 90, 75, 25);
            _close.Click += (s, e) => Close();
            _focus.OnCameraFocusChangeFinished += Focus_OnCameraFocusChangeFinished;
            _auto.CheckedChanged += (s, e) => ApplyAuto();
            Controls.AddRange(new Control[] { _focus, _auto, _close });
        }

        internal CameraFocusCtrl FocusCtrl
        {
            get { return _focus; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _focus.Enabled = !_auto.Checked;
            if (Controller != null)
            {
                ApplyAuto();
            }
        }

        private void ApplyAuto()
        {
            _focus.Enabled = !_auto.Checked;
            if (Controller != null)
            {
                Controller.SetCameraAutoFocusEnable(_auto.Checked);
            }
        }

        private void Focus_OnCameraFocusChangeFinished(object sender, CameraFocusEventArgs e)
        {
            if (Controller != null && !_auto.Checked)
            {
                Controller.SetCameraFocus(e.Value);
            }
        }
    }
}
