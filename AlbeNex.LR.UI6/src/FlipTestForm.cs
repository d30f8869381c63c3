using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using AlbeNex.LR.Controller;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    using FlipTestResults = AlbeNex.LR.UI.FlipTestResults;

    /// <summary>
    /// Flip test dialog: measures the target at the current position front and back side
    /// (controller flip test) and shows both measurements and their difference. Results holds the
    /// outcome when the dialog closes (null when no test ran).
    /// </summary>
    internal class FlipTestForm : CLRFormBase
    {
        private readonly bool _autoStart;
        private readonly double _radius;
        private readonly bool _isMatte;
        private readonly TextBox _text = new TextBox();
        private readonly Button _start = new Button();
        private readonly Button _close = new Button();

        public FlipTestForm(bool bAutoStart)
            : this(bAutoStart, 0.0, false)
        {
        }

        public FlipTestForm(bool bAutoStart, double radius, bool isMatte)
        {
            _autoStart = bAutoStart;
            _radius = radius;
            _isMatte = isMatte;
            Text = "Flip Test";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 220);
            _text.Multiline = true;
            _text.ReadOnly = true;
            _text.SetBounds(10, 10, 400, 165);
            _start.Text = "Start";
            _start.SetBounds(250, 185, 75, 25);
            _start.Click += async (s, e) => await RunTest();
            _close.Text = "Close";
            _close.SetBounds(335, 185, 75, 25);
            _close.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { _text, _start, _close });
        }

        public FlipTestResults Results { get; private set; }

        public string ResultText
        {
            get { return _text.Text; }
        }

        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (_autoStart)
            {
                await RunTest();
            }
        }

        internal async Task RunTest()
        {
            _start.Enabled = false;
            _text.Text = "Running...";
            var results = new FlipTestResults();
            try
            {
                AzElRange target = await Controller.AsyncCallWrapper.GetPositionAsync();
                IFlipTestResults r = await Controller.AsyncCallWrapper.FlipTestAsync(target, _radius, _isMatte);
                results.ErrorMessage = r.ErrorMessage;
                results.FrontMeasurement = r.FrontMeasurement;
                results.BackMeasurement = r.BackMeasurement;
                results.FrontBackDifference = r.FrontBackDifference;
                _text.Text = string.Format("{0}\r\nFront: {1}\r\nBack: {2}\r\nDifference: {3}\r\n{4}",
                    r.CurrentState, r.FrontMeasurement, r.BackMeasurement, r.FrontBackDifference, r.ErrorMessage);
            }
            catch (Exception ex)
            {
                results.ErrorMessage = ex.Message;
                _text.Text = ex.Message;
            }
            Results = results;
            _start.Enabled = true;
        }
    }
}
