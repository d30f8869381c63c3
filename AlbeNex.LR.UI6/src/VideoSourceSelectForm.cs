using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Picks the video capture device from those the video library reports; OK raises
    /// OnVideoSourceAccepted with the device name and whether the video window is to be resized.
    /// </summary>
    internal class VideoSourceSelectForm : Form
    {
        private readonly ComboBox _devices = new ComboBox();
        private readonly Button _ok = new Button();
        private readonly Button _cancel = new Button();
        private readonly string _lastDevice;
        private readonly bool _setWindowSize;

        public event EventHandler<VideoSourceAcceptedArgs> OnVideoSourceAccepted;

        public VideoSourceSelectForm(string lastSelectedDevice, bool setWindowSize)
        {
            _lastDevice = lastSelectedDevice;
            _setWindowSize = setWindowSize;
            Text = "Video Source";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 80);
            _devices.DropDownStyle = ComboBoxStyle.DropDownList;
            _devices.SetBounds(10, 10, 340, 25);
            _ok.Text = "OK";
            _ok.SetBounds(190, 45, 75, 25);
            _cancel.Text = "Cancel";
            _cancel.DialogResult = DialogResult.Cancel;
            _cancel.SetBounds(275, 45, 75, 25);
            _ok.Click += Ok_Click;
            Controls.AddRange(new Control[] { _devices, _ok, _cancel });
        }

        internal ClrUI UI { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            List<string> names = UI != null ? UI.GetVideoDeviceNames() : new List<string>();
            _devices.Items.AddRange(names.ToArray());
            int index = names.IndexOf(_lastDevice);
            if (index >= 0)
            {
                _devices.SelectedIndex = index;
            }
            else if (names.Count > 0)
            {
                _devices.SelectedIndex = 0;
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            if (_devices.SelectedItem != null && OnVideoSourceAccepted != null)
            {
                OnVideoSourceAccepted(this, new VideoSourceAcceptedArgs(_setWindowSize, (string)_devices.SelectedItem));
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
