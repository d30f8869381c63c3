using System;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Stare test: the LR measures the same spot continuously (MeasureStare); the dialog shows the
    /// running range and quality statistics of the stare data until stopped.
    /// </summary>
    internal class StareForm : CLRFormBase
    {
        private readonly Label _stats = new Label();
        private readonly Button _start = new Button();
        private readonly Button _close = new Button();
        private readonly AsiStat _range = new AsiStat();
        private readonly AsiStat _quality = new AsiStat();
        private IClrControllerInternal _subscribed;
        private int _stareTid = -1;

        public StareForm()
        {
            Text = "Stare";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 130);
            _stats.SetBounds(10, 10, 380, 75);
            _start.Text = "Start";
            _start.SetBounds(230, 95, 75, 25);
            _start.Click += Start_Click;
            _close.Text = "Close";
            _close.SetBounds(315, 95, 75, 25);
            _close.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { _stats, _start, _close });
        }

        public int SampleCount
        {
            get { return _range.Count; }
        }

        private void Start_Click(object sender, EventArgs e)
        {
            if (_stareTid < 0)
            {
                _range.Reset();
                _quality.Reset();
                if (_subscribed == null)
                {
                    _subscribed = Controller;
                    _subscribed.OnStareScanData += Controller_OnStareScanData;
                }
                _stareTid = Controller.MeasureStare();
                _start.Text = "Stop";
            }
            else
            {
                StopStare();
            }
        }

        private void StopStare()
        {
            if (_stareTid >= 0 && Controller != null)
            {
                Controller.Stop(_stareTid);
            }
            _stareTid = -1;
            _start.Text = "Start";
        }

        private void Controller_OnStareScanData(object sender, ClrEventArgsTxn<ITxnClrStareScanData> e)
        {
            if (e.Txn == null || e.Txn.ScanData == null)
            {
                return;
            }
            lock (_range)
            {
                foreach (var p in e.Txn.ScanData)
                {
                    _range.AddValue(p.Range);
                    _quality.AddValue(p.Quality);
                }
            }
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(ShowStats));
            }
        }

        private void ShowStats()
        {
            lock (_range)
            {
                _stats.Text = string.Format("Samples: {0}\r\nRange: mean {1:F6}, sd {2:E2}\r\nQuality: mean {3:F1}",
                    _range.Count, _range.Mean, _range.StandardDeviation, _quality.Mean);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            StopStare();
            if (_subscribed != null)
            {
                _subscribed.OnStareScanData -= Controller_OnStareScanData;
                _subscribed = null;
            }
            base.OnFormClosing(e);
        }
    }
}
