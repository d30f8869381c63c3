using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// LO separation test: measures the surface numRangeMeasurements times with the primary LO and
    /// with the other LO, and shows range and quality statistics of each and the range separation.
    /// Results holds them when the dialog closes (null when no test ran).
    /// </summary>
    internal class LOSeparationTestForm : CLRFormBase
    {
        private readonly bool _autoStart;
        private readonly int _region;
        private readonly int _count;
        private readonly TextBox _text = new TextBox();
        private readonly Button _start = new Button();
        private readonly Button _close = new Button();

        public LOSeparationTestForm(bool bAutoStart, int region, int numRangeMeasurements)
        {
            _autoStart = bAutoStart;
            _region = region;
            _count = Math.Max(1, numRangeMeasurements);
            Text = "LO Separation Test";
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

        public LOSeparationTestResults Results { get; private set; }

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
            var results = new LOSeparationTestResults
            {
                PrimaryLOMeasurementRange = new AsiStat(),
                SecondaryLOMeasurementRange = new AsiStat(),
                PrimaryLOMeasurementQuality = new AsiStat(),
                SecondaryLOMeasurementQuality = new AsiStat()
            };
            try
            {
                for (int i = 0; i < _count; i++)
                {
                    _text.Text = string.Format("Region {0}: measurement {1} of {2}", _region, i + 1, _count);
                    ITxnClrMeasure primary = await Controller.AsyncCallWrapper.MeasureSurfaceFullDataAsync();
                    results.PrimaryLO = primary.LO;
                    results.PrimaryLOMeasurementRange.AddValue(primary.Range1);
                    results.PrimaryLOMeasurementQuality.AddValue(primary.Quality);
                    ITxnClrMeasure other = await Controller.AsyncCallWrapper.MeasureSurfaceOtherLOFullDataAsync();
                    results.SecondaryLO = other.LO;
                    results.SecondaryLOMeasurementRange.AddValue(other.Range1);
                    results.SecondaryLOMeasurementQuality.AddValue(other.Quality);
                }
                _text.Text = string.Format("LO {0}: range {1:F6} (sd {2:E2}), quality {3:F1}\r\nLO {4}: range {5:F6} (sd {6:E2}), quality {7:F1}\r\nSeparation: {8:E3}",
                    results.PrimaryLO, results.PrimaryLOMeasurementRange.Mean, results.PrimaryLOMeasurementRange.StandardDeviation, results.PrimaryLOMeasurementQuality.Mean,
                    results.SecondaryLO, results.SecondaryLOMeasurementRange.Mean, results.SecondaryLOMeasurementRange.StandardDeviation, results.SecondaryLOMeasurementQuality.Mean,
                    results.SecondaryLOMeasurementRange.Mean - results.PrimaryLOMeasurementRange.Mean);
                Results = results;
            }
            catch (Exception ex)
            {
                _text.Text = ex.Message;
            }
            _start.Enabled = true;
        }
    }
}
