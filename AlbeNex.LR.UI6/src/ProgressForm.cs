using System;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Small modeless progress window for long measurements: a message, a percentage bar (or a
    /// running marquee), and Cancel when the caller allows it. Cancelled stays set once pressed.
    /// </summary>
    internal class ProgressForm : Form, IProgressForm
    {
        private readonly Label _message = new Label();
        private readonly ProgressBar _bar = new ProgressBar();
        private readonly Button _cancel = new Button();
        private volatile bool _cancelled;

        public ProgressForm()
            : this(false)
        {
        }

        public ProgressForm(bool marquee)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 110);
            _message.SetBounds(10, 10, 340, 30);
            _bar.SetBounds(10, 45, 340, 20);
            _bar.Style = marquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
            _cancel.Text = "Cancel";
            _cancel.SetBounds(275, 75, 75, 25);
            _cancel.Click += (s, e) => _cancelled = true;
            Controls.AddRange(new Control[] { _message, _bar, _cancel });
        }

        public bool Cancelled
        {
            get { return _cancelled; }
        }

        public string Message
        {
            get { return _message.Text; }
        }

        public int Percent
        {
            get { return _bar.Value; }
        }

        public void Show(IWin32Window owner, string strTitle, string strMessage, bool bCancellable)
        {
            Action show = () =>
            {
                _cancelled = false;
                Text = strTitle;
                _message.Text = strMessage;
                _cancel.Visible = bCancellable;
                if (!Visible)
                {
                    Show(owner);
                }
            };
            Run(show);
        }

        public void UpdateProgress(string strMessage, int nPercent)
        {
            Run(() =>
            {
                _message.Text = strMessage;
                if (_bar.Style != ProgressBarStyle.Marquee)
                {
                    _bar.Value = Math.Max(_bar.Minimum, Math.Min(_bar.Maximum, nPercent));
                }
            });
        }

        public new void Hide()
        {
            Run(() => base.Hide());
        }

        private void Run(Action a)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                Invoke(a);
            }
            else
            {
                a();
            }
            Application.DoEvents();
        }
    }
}
