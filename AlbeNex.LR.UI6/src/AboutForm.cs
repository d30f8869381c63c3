using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// About box: this software's version and, when connected, the LR's host, firmware and
    /// scanner type.
    /// </summary>
    internal class AboutForm : CLRFormBase
    {
        private readonly TextBox _info = new TextBox();
        private readonly Button _ok = new Button();

        public AboutForm()
        {
            Text = "About";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 200);
            _info.Multiline = true;
            _info.ReadOnly = true;
            _info.SetBounds(10, 10, 380, 145);
            _ok.Text = "OK";
            _ok.DialogResult = DialogResult.OK;
            _ok.SetBounds(315, 165, 75, 25);
            AcceptButton = _ok;
            Controls.AddRange(new Control[] { _info, _ok });
        }

        public string InfoText
        {
            get { return _info.Text; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string text = "LR UI " + Assembly.GetExecutingAssembly().GetName().Version;
            if (Controller != null && Controller.Session != null && Connected)
            {
                text += Environment.NewLine + "Host: " + Controller.Session.HostName;
                if (Controller.Session.FirmwareVersion != null)
                {
                    text += Environment.NewLine + "Firmware: " + Controller.Session.FirmwareVersion.VersionOnlyString;
                    text += Environment.NewLine + "Scanner: " + Controller.Session.FirmwareVersion.ScannerType;
                }
            }
            _info.Text = text;
        }
    }
}
