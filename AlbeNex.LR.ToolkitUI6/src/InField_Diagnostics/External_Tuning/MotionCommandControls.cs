namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning;
    using AlbeNex.LR.UI;

    /// <summary>
    /// Layout shared by the external tuner's motion command controls: labelled number boxes and
    /// one command button, the worker's result shown when it is not success.
    /// </summary>
    internal class MotionCommandControlBase : ClrCtrlBase, IMotionControl
    {
        protected readonly IMotionWorker _worker;
        private readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };

        protected MotionCommandControlBase(IMotionWorker worker)
        {
            _worker = worker;
            Controls.Add(_table);
        }

        protected TextBox AddNumber(string label, double value)
        {
            var box = new TextBox { Text = value.ToString(CultureInfo.CurrentCulture), Dock = DockStyle.Fill };
            _table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            _table.Controls.Add(box);
            return box;
        }

        protected ComboBox AddChoice(string label, Type enumType)
        {
            var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill, DataSource = Enum.GetValues(enumType) };
            _table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            _table.Controls.Add(box);
            return box;
        }

        protected Button AddButton(string text, Action command)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => Run(command);
            _table.Controls.Add(new Label());
            _table.Controls.Add(button);
            return button;
        }

        protected static double Number(TextBox box)
        {
            if (!double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var value))
                throw new FormatException($"'{box.Text}' is not a number.");
            return value;
        }

        protected void Check(ClrError result)
        {
            if (result != ClrError.ERR_SUCCESS)
                MessageBox.Show(this, result.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void Run(Action command)
        {
            try
            {
                command();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, AlbeNex.LR.Common.MError.GetFullMessage(ex), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public virtual void CloseMotionControl()
        {
        }
    }

    /// <summary>A step of one axis (MEI controllers): the axis, the target in degrees (counts for the focus stage).</summary>
    internal class MotionStepControl : MotionCommandControlBase
    {
        public MotionStepControl(IMotionWorker worker) : base(worker)
        {
            Text = "Step";
            var axis = AddChoice("Axis", typeof(MeiMotionType));
            var target = AddNumber("Step to", 0.0);
            AddButton("Step", () =>
            {
                double value = Number(target);
                var type = (MeiMotionType)axis.SelectedItem;
                Check(_worker.Step(new AzElFsMotion(type == MeiMotionType.Az ? value : 0, type == MeiMotionType.El ? value : 0,
                    type == MeiMotionType.Fs ? value : 0, type)));
            });
        }
    }

    /// <summary>Jitter: the axes held still for a dwell time while the motion is recorded.</summary>
    internal class JitterControl : MotionCommandControlBase
    {
        public JitterControl(IMotionWorker worker) : base(worker)
        {
            Text = "Jitter";
            var dwell = AddNumber("Dwell time, ms", 1000);
            AddButton("Jitter", () => Check(_worker.Jitter((int)Number(dwell))));
        }
    }

    /// <summary>A spiral scan with the given line and point spacing, charted as it runs.</summary>
    internal class SpiralControl : MotionCommandControlBase
    {
        public SpiralControl(IMotionWorker worker) : base(worker)
        {
            Text = "Spiral";
            var line = AddNumber("Line spacing, m", 0.001);
            var point = AddNumber("Point spacing, m", 0.001);
            AddButton("Start Spiral", () => Check(_worker.Spiral(Number(line), Number(point))));
            AddButton("Stop", () => _worker.Stop());
        }
    }

    /// <summary>Starts and stops the worker's position stream.</summary>
    internal class StreamControl : MotionCommandControlBase
    {
        private bool _streaming;
        private readonly Button _button;

        public StreamControl(IMotionWorker worker) : base(worker)
        {
            Text = "Stream";
            _button = AddButton("Start Streaming", Toggle);
            _worker.OnStreamingStopped += OnStreamingStopped;
        }

        private void Toggle()
        {
            Check(_worker.SetStreamingMode(!_streaming));
            _streaming = !_streaming;
            _button.Text = _streaming ? "Stop Streaming" : "Start Streaming";
        }

        private void OnStreamingStopped(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnStreamingStopped), sender, e);
                return;
            }

            _streaming = false;
            _button.Text = "Start Streaming";
        }

        public override void CloseMotionControl()
        {
            _worker.OnStreamingStopped -= OnStreamingStopped;
            if (_streaming)
                _worker.SetStreamingMode(false);
        }
    }

    /// <summary>The motion settings in a property grid; they apply as they are edited.</summary>
    internal class SettingsForm : Form
    {
        public SettingsForm(MotionSettings settings)
        {
            Text = "Motion Settings";
            Width = 420;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = settings });
            var close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(close);
            AcceptButton = close;
        }
    }
}
