using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI6.Lab_Tools.Auto_Range_Collection;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// Engineering runs of the Aries rail (AriesMeasurement in Engineering mode): the rail steps
    /// the target through its travel with the engineering settings while the LR and the Keysight
    /// laser measure it; each record is listed. Stop ends the run between measurements.
    /// </summary>
    internal class AutomatedRangeForm : CLRFormBase
    {
        private static readonly ManualResetEvent _abortWait = new ManualResetEvent(false);

        private readonly RangeCalProperties _properties = new RangeCalProperties();
        private readonly AriesRangeCalPrefs _prefs = new AriesRangeCalPrefs(AutoMeasureMode.Engineering);
        private readonly AriesMeasurement _ariesRail = new AriesMeasurement(AutoMeasureMode.Engineering);
        private readonly Mutex _singleCheck = new Mutex();
        private readonly Label _status = new Label { Dock = DockStyle.Bottom, Height = 24 };
        private readonly ListView _records = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true };
        private readonly Button _run = new Button { Text = "Measure", AutoSize = true };
        private ILRLock _lrLock;
        private volatile bool _measuring;

        public AutomatedRangeForm(ScannerType scanner)
        {
            _properties.ScannerType = scanner;
            Text = "Automated Range (Engineering)";
            Width = 640;
            Height = 420;
            _records.Columns.Add("Iteration", 70);
            _records.Columns.Add("Rail, mm", 90);
            _records.Columns.Add("LR distance", 110);
            _records.Columns.Add("Laser distance", 110);
            _records.Columns.Add("Quality", 70);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            var options = new Button { Text = "Options...", AutoSize = true };
            var input = new Button { Text = "Rail...", AutoSize = true };
            buttons.Controls.Add(input);
            buttons.Controls.Add(options);
            buttons.Controls.Add(_run);
            Controls.Add(_records);
            Controls.Add(_status);
            Controls.Add(buttons);
            input.Click += (s, e) => new AriesRangeCalInputForm(_prefs).ShowDialog(this);
            options.Click += (s, e) => new AriesRangeCalOptionsForm(_prefs, AutoMeasureMode.Engineering) { UI = UI, Controller = Controller }.ShowDialog(this);
            _run.Click += Run_Click;

            _ariesRail.StatusLabelChanged += text => OnUi(() => _status.Text = text);
            _ariesRail.MsgBox += text => OnUi(() => MessageBox.Show(this, text));
            _ariesRail.MsgBoxWithOptions += (text, caption, b, i) => OnUi(() => MessageBox.Show(this, text, caption, b, i), DialogResult.None);
            _ariesRail.GotLock += l => _lrLock = l;
            _ariesRail.SingleCheckWaitOne += () => _singleCheck.WaitOne();
            _ariesRail.SingleCheckReleaseMutex += () => _singleCheck.ReleaseMutex();
            _ariesRail.Measuring += () => _measuring;
            _ariesRail.MeasuringChanged += m => _measuring = m;
            _ariesRail.MeasurementStatusChanged += OnRecord;
            _ariesRail.EnableCloseButton += () => OnUi(Finished);
            FormClosing += (s, e) => _measuring = false;
        }

        public static ManualResetEvent AbortWait
        {
            get { return _abortWait; }
        }

        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.ToolkitUI6.Properties.Resources", GetType().Assembly);
        }

        private void Run_Click(object sender, EventArgs e)
        {
            if (_measuring)
            {
                // The run stops between measurements and signals AbortWait when it has.
                _measuring = false;
                _run.Enabled = false;
                new Thread(() => { _abortWait.WaitOne(); OnUi(Finished); }) { IsBackground = true }.Start();
                return;
            }

            var config = new AriesMeasurement.AutoMeasureConfig
            {
                ariesIP = _prefs.AriesIPAddress,
                maxDistance = _prefs.MaxDistance,
                homeOffset = _prefs.HomeOffset,
                macroStep = _prefs.MacroStep,
                microStep = _prefs.MicroStep,
                microCount = _prefs.MicroCount,
                dwellMacro = _prefs.DwellMacro,
                dwellMicro = _prefs.DwellMicro,
                measurementCount = _prefs.MeasurementCount,
                maxIterations = _prefs.MaxIterations,
                deadPath = _prefs.DeadPath,
                focusAll = _prefs.FocusAll,
                motorOff = _prefs.MotorOff,
                linearize = _prefs.Linearize,
                STOP_WAIT = _prefs.StopWait,
                resetRailOnStop = _prefs.ResetRailOnStop,
            };
            _abortWait.Reset();
            _measuring = true;
            _run.Text = "Stop";
            _records.Items.Clear();
            new Thread(_ariesRail.measure) { IsBackground = true }.Start(config);
        }

        private void OnRecord(RangeRecord record, int iteration, double railPosition)
        {
            OnUi(() => _records.Items.Add(new ListViewItem(new[]
            {
                iteration.ToString(CultureInfo.CurrentCulture),
                railPosition.ToString("F3", CultureInfo.CurrentCulture),
                record.lrDistance.ToString("F6", CultureInfo.CurrentCulture),
                record.lmkData == null ? string.Empty : record.lmkData.getDistance().ToString("F6", CultureInfo.CurrentCulture),
                record.lrQuality.ToString("F1", CultureInfo.CurrentCulture),
            })));
        }

        private void Finished()
        {
            _measuring = false;
            _run.Text = "Measure";
            _run.Enabled = true;
        }

        private void OnUi(Action action)
        {
            if (!InvokeRequired)
                action();
            else if (IsHandleCreated)
                Invoke(action);
        }

        private T OnUi<T>(Func<T> action, T whenClosed)
        {
            if (!InvokeRequired)
                return action();
            return IsHandleCreated ? (T)Invoke(action) : whenClosed;
        }
    }
}
