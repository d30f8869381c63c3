using System;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// The linearization dialog: the LinearizationCtrl page with OK and Close.
    /// </summary>
    internal class LinearizationForm : CLRFormBase
    {
        private readonly LinearizationCtrl _ctrl = new LinearizationCtrl();
        private readonly Button _ok = new Button();
        private readonly Button _close = new Button();

        public LinearizationForm(bool bAutoStart, bool initialIterateState)
        {
            Text = "Linearization";
            StartPosition = FormStartPosition.CenterParent;
            _ctrl.AutoStart = bAutoStart;
            _ctrl.InitialIterateState = initialIterateState;
            _ctrl.Dock = DockStyle.Fill;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            _close.Name = "btnClose";
            _close.Text = "Close";
            _close.Click += (s, e) => _ctrl.OnCloseClicked();
            _ok.Name = "btnOK";
            _ok.Text = "OK";
            _ok.Click += (s, e) => _ctrl.OnOKClicked();
            buttons.Controls.Add(_close);
            buttons.Controls.Add(_ok);
            Controls.Add(_ctrl);
            Controls.Add(buttons);
            ClientSize = new Size(Math.Max(_ctrl.Width, 400), _ctrl.Height + buttons.Height);
        }

        internal LinearizationCtrl Page
        {
            get { return _ctrl; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _ctrl.Initialize();
        }
    }
}
