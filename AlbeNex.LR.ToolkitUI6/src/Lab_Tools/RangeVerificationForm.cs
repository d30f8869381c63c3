using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// Checks a range calibration against the interferometer: at each position of the target the
    /// LR measures the surface and the interferometer gives the travel; the range the LR should
    /// read is the dead-path offset less the travel (the same relation the calibration steps focus
    /// by). The errors, their mean and largest size are listed and can be saved as CSV.
    /// </summary>
    internal class RangeVerificationForm : CLRFormBase
    {
        private readonly ScannerType _scanner;
        private readonly RangeCalPrefs _prefs = new RangeCalPrefs();
        private readonly InterferometerController _interferometer = new InterferometerController();
        private readonly ListView _list = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true };
        private readonly Label _summary = new Label { Dock = DockStyle.Bottom, Height = 24 };
        private readonly List<double[]> _points = new List<double[]>();

        public RangeVerificationForm(ScannerType scanner)
        {
            _scanner = scanner;
            Text = "Range Verification";
            Width = 520;
            Height = 420;
            _list.Columns.Add("#", 40);
            _list.Columns.Add("Interferometer, m", 120);
            _list.Columns.Add("LR range, m", 110);
            _list.Columns.Add("Expected, m", 110);
            _list.Columns.Add("Error, um", 90);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            buttons.Controls.Add(Button("Options...", () => new RangeCalOptionsForm(_prefs) { UI = UI, Controller = Controller }.ShowDialog(this)));
            buttons.Controls.Add(Button("Measure", Measure));
            buttons.Controls.Add(Button("Clear", () => { _points.Clear(); _list.Items.Clear(); UpdateSummary(); }));
            buttons.Controls.Add(Button("Save...", Save));
            Controls.Add(_list);
            Controls.Add(_summary);
            Controls.Add(buttons);
            FormClosed += (s, e) => _interferometer.Dispose();
        }

        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", GetType().Assembly);
        }

        private Button Button(string text, Action action)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    MError.Dismiss("Range verification step failed", ex);
                    MessageBox.Show(this, MError.GetFullMessage(ex), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            };
            return button;
        }

        private void Measure()
        {
            if (!_interferometer.Connected)
            {
                var environment = new EnvironmentForm(_prefs) { UI = UI, Controller = Controller };
                if (environment.ShowDialog(this) != DialogResult.OK)
                    return;
                _interferometer.Connect(_prefs.InterferometerAutomationHost);
                _interferometer.SetEnvironment(environment.Temperature, environment.Pressure, environment.Humidity, environment.Deadpath);
                if (!_interferometer.Connected)
                    MError.Throw("InterferometerNotConnected");
            }

            double travel = _interferometer.GetRange(out bool settled);
            if (double.IsNaN(travel) || !settled)
                MError.Throw("InterferometerNotSettled");
            var measured = Controller.SynchronousCallWrapper.MeasureSurface();
            double expected = _prefs.DeadpathOffset - travel;
            double error = measured.Range - expected;
            _points.Add(new[] { travel, measured.Range, expected, error });
            _list.Items.Add(new ListViewItem(new[]
            {
                _points.Count.ToString(CultureInfo.CurrentCulture),
                travel.ToString("F6", CultureInfo.CurrentCulture),
                measured.Range.ToString("F6", CultureInfo.CurrentCulture),
                expected.ToString("F6", CultureInfo.CurrentCulture),
                (error * 1e6).ToString("F1", CultureInfo.CurrentCulture),
            }));
            UpdateSummary();
        }

        private void UpdateSummary()
        {
            _summary.Text = _points.Count == 0
                ? string.Empty
                : string.Format(CultureInfo.CurrentCulture, "{0} points on {1}: mean error {2:F1} um, largest {3:F1} um",
                    _points.Count, _scanner, _points.Average(p => p[3]) * 1e6, _points.Max(p => Math.Abs(p[3])) * 1e6);
        }

        private void Save()
        {
            using (var dialog = new SaveFileDialog { Filter = "CSV files (*.csv)|*.csv", FileName = "RangeVerification.csv" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                using (var writer = new StreamWriter(dialog.FileName))
                {
                    writer.WriteLine("Interferometer,LRRange,Expected,Error");
                    foreach (var p in _points)
                        writer.WriteLine(string.Join(",", p.Select(v => v.ToString("R", CultureInfo.InvariantCulture))));
                }
            }
        }
    }
}
