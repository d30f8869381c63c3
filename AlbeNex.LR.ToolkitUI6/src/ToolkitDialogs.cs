using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.ToolkitUI6.Lab_Tools;
using AlbeNex.LR.ToolkitUI6.Properties;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI6
{
    /// <summary>
    /// A host-configuration question with three answers: Continue (OK), keep the old value
    /// (Cancel) or abort the configuration (Abort).
    /// </summary>
    internal class HostConfigPromptForm : Form
    {
        private readonly Label _label = new Label { Dock = DockStyle.Fill, Padding = new Padding(8) };

        public HostConfigPromptForm()
        {
            Text = "Host Configuration";
            Width = 440;
            Height = 200;
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.Add(new Button { Text = "Abort", DialogResult = DialogResult.Abort, AutoSize = true });
            buttons.Controls.Add(new Button { Text = "Keep Current", DialogResult = DialogResult.Cancel, AutoSize = true });
            buttons.Controls.Add(new Button { Text = "Continue", DialogResult = DialogResult.OK, AutoSize = true });
            Controls.Add(_label);
            Controls.Add(buttons);
        }

        public string Label
        {
            get { return _label.Text; }
            set { _label.Text = value; }
        }
    }

    /// <summary>
    /// Runs a QNX 4 host configuration (HostConfigurationWorker) with progress; Yes when the LR was
    /// rebooted.
    /// </summary>
    internal class HostConfigurationProgressForm : CLRFormBase
    {
        private readonly HostConfigurationWorker _worker = new HostConfigurationWorker();
        private readonly ProgressBar _progress = new ProgressBar { Dock = DockStyle.Top };
        private readonly Label _overview = new Label { Dock = DockStyle.Top, Height = 24 };
        private readonly Label _task = new Label { Dock = DockStyle.Top, Height = 24 };
        private HostConfigurationArgs _args;

        public HostConfigurationProgressForm()
        {
            Text = "Host Configuration";
            Width = 420;
            Height = 140;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(_progress);
            Controls.Add(_task);
            Controls.Add(_overview);
            DialogResult = DialogResult.No;
            Load += (s, e) =>
            {
                _worker.OnProgress += OnProgress;
                _worker.OnError += OnError;
                _worker.OnComplete += OnComplete;
                _worker.OnUserInteraction += OnUserInteraction;
                new Thread(() => _worker.Run(_args)) { IsBackground = true }.Start();
            };
        }

        public HostConfigurationArgs Args { set { _args = value; } }

        private void Show(HostConfigurationProgressArgs e)
        {
            _progress.Value = Math.Max(0, Math.Min(100, e.ProgressPercent));
            _overview.Text = e.OverviewMessage;
            _task.Text = e.TaskMessage;
        }

        private void OnProgress(object sender, HostConfigurationProgressArgs e)
        {
            if (InvokeRequired) { BeginInvoke(new EventHandler<HostConfigurationProgressArgs>(OnProgress), sender, e); return; }
            Show(e);
        }

        private void OnError(object sender, HostConfigurationErrorArgs e)
        {
            if (InvokeRequired) { BeginInvoke(new EventHandler<HostConfigurationErrorArgs>(OnError), sender, e); return; }
            MessageBox.Show(this, Resources.HostConfigError + Environment.NewLine + e.ErrorMessage, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            Close();
        }

        private void OnComplete(object sender, HostConfigurationProgressArgs e)
        {
            if (InvokeRequired) { BeginInvoke(new EventHandler<HostConfigurationProgressArgs>(OnComplete), sender, e); return; }
            Show(e);
            MessageBox.Show(this, Resources.HostConfigComplete);
            if (e.Rebooted) DialogResult = DialogResult.Yes;
            Close();
        }

        private void OnUserInteraction(object sender, HostConfigurationUIArgs e)
        {
            if (InvokeRequired) { BeginInvoke(new EventHandler<HostConfigurationUIArgs>(OnUserInteraction), sender, e); return; }
            e.Result = MessageBox.Show(this, e.Message, e.Title, e.UIType == HostConfigurationUIType.YesNo ? MessageBoxButtons.YesNo : MessageBoxButtons.OK);
            e.EventDone.Set();
        }
    }

    /// <summary>The blocked-beam analysis settings in a property grid.</summary>
    internal class BlockedBeamCheckSettingsForm : Form
    {
        public BlockedBeamCheckSettingsForm(BlockedBeamCheckSettings settings)
        {
            Text = "Blocked Beam Check Settings";
            Width = 400;
            Height = 380;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, SelectedObject = settings });
            var close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(close);
            AcceptButton = close;
        }
    }

    /// <summary>A modal wait with a countdown that closes itself when the time is up.</summary>
    internal class WaitForm : Form
    {
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 1000 };
        private readonly Label _remaining = new Label { Dock = DockStyle.Bottom, Height = 24, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
        private int _seconds;

        private WaitForm(string title, string message, int seconds)
        {
            Text = title;
            Width = 420;
            Height = 160;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            _seconds = seconds;
            Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, Padding = new Padding(8) });
            Controls.Add(_remaining);
            _remaining.Text = _seconds + " s";
            _timer.Tick += (s, e) =>
            {
                _remaining.Text = --_seconds + " s";
                if (_seconds <= 0)
                {
                    _timer.Stop();
                    Close();
                }
            };
            Shown += (s, e) => _timer.Start();
            FormClosed += (s, e) => _timer.Dispose();
        }

        public static void ShowDialog(string title, string message, int seconds)
        {
            using (var form = new WaitForm(title, message, seconds))
                form.ShowDialog();
        }
    }
}

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// Stares at the target: the LR measures the surface repeatedly and the average range is
    /// offered; Accept takes it.
    /// </summary>
    internal class OIStareForm : CLRFormBase
    {
        const int Measurements = 10;
        private readonly ListBox _ranges = new ListBox { Dock = DockStyle.Fill };
        private readonly Label _average = new Label { Dock = DockStyle.Bottom, Height = 24 };
        private readonly Button _accept = new Button { Text = "Accept", Enabled = false, AutoSize = true };
        private readonly List<double> _values = new List<double>();
        private volatile bool _closing;

        public OIStareForm()
        {
            Text = "Stare";
            Width = 300;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true });
            buttons.Controls.Add(_accept);
            Controls.Add(_ranges);
            Controls.Add(_average);
            Controls.Add(buttons);
            _accept.Click += (s, e) => { IsAccepted = true; Close(); };
            Shown += (s, e) => new Thread(Stare) { IsBackground = true }.Start();
            FormClosing += (s, e) => _closing = true;
        }

        public bool IsAccepted { get; private set; }

        public double AvgRange { get; private set; } = double.NaN;

        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", GetType().Assembly);
        }

        private void Stare()
        {
            try
            {
                for (int i = 0; i < Measurements && !_closing; i++)
                {
                    double range = Controller.SynchronousCallWrapper.MeasureSurface().Range;
                    BeginInvoke(new Action(() =>
                    {
                        _values.Add(range);
                        _ranges.Items.Add(range.ToString("F6", CultureInfo.CurrentCulture));
                        AvgRange = _values.Average();
                        _average.Text = "Average " + AvgRange.ToString("F6", CultureInfo.CurrentCulture) + " m";
                        _accept.Enabled = true;
                    }));
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss("Stare measurement failed", ex);
                if (!_closing)
                    BeginInvoke(new Action(() => _average.Text = MError.GetFullMessage(ex)));
            }
        }
    }

    /// <summary>The fitted IR and red focus constants of the OI focus test and their fit errors.</summary>
    internal class OIFocusConstantsResultsForm : CLRFormBase
    {
        public OIFocusConstantsResultsForm(OIFocusConstants[] results, OIFocusConstantMeasurementList measurements)
        {
            Text = "OI Focus Constants Results";
            Width = 420;
            Height = 260;
            StartPosition = FormStartPosition.CenterParent;
            var text = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
            var names = new[] { "IR", "Red" };
            text.Text = string.Format(CultureInfo.CurrentCulture, "{0} measurements{1}", measurements.Count, Environment.NewLine) +
                string.Join(Environment.NewLine, results.Select((r, i) => string.Format(CultureInfo.CurrentCulture,
                    "{0}: A = {1:F6}  B = {2:F6}  C = {3:F6}  RMS = {4:F3}  max |error| = {5:F3}", names[i], r.A, r.B, r.C, r.RMS, r.AbsMax)));
            Controls.Add(text);
            var close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(close);
            AcceptButton = close;
        }

        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", GetType().Assembly);
        }
    }
}
