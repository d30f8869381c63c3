using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// Picks a time span as hours, minutes and seconds; ValueChanged follows every change.
    /// </summary>
    internal class TimeSpanPicker : UserControl
    {
        private readonly NumericUpDown _hours = new NumericUpDown { Maximum = 9999, Width = 52 };
        private readonly NumericUpDown _minutes = new NumericUpDown { Maximum = 59, Width = 40 };
        private readonly NumericUpDown _seconds = new NumericUpDown { Maximum = 59, Width = 40 };
        private bool _updating;

        public TimeSpanPicker()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoSize = true };
            panel.Controls.Add(_hours);
            panel.Controls.Add(new Label { Text = "h", AutoSize = true, Anchor = AnchorStyles.Left });
            panel.Controls.Add(_minutes);
            panel.Controls.Add(new Label { Text = "m", AutoSize = true, Anchor = AnchorStyles.Left });
            panel.Controls.Add(_seconds);
            panel.Controls.Add(new Label { Text = "s", AutoSize = true, Anchor = AnchorStyles.Left });
            Controls.Add(panel);
            Height = 26;
            _hours.ValueChanged += Part_ValueChanged;
            _minutes.ValueChanged += Part_ValueChanged;
            _seconds.ValueChanged += Part_ValueChanged;
        }

        public event EventHandler ValueChanged;

        [DefaultValue(typeof(TimeSpan), "00:00:00")]
        public TimeSpan Value
        {
            get { return new TimeSpan((int)_hours.Value, (int)_minutes.Value, (int)_seconds.Value); }
            set
            {
                if (value < TimeSpan.Zero) value = TimeSpan.Zero;
                _updating = true;
                _hours.Value = Math.Min(_hours.Maximum, (int)value.TotalHours);
                _minutes.Value = value.Minutes;
                _seconds.Value = value.Seconds;
                _updating = false;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Part_ValueChanged(object sender, EventArgs e)
        {
            if (!_updating) ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Edits the linear and angular units and precisions of a display format.
    /// </summary>
    internal class UnitsCtrl : UserControl
    {
        private readonly ComboBox _linear = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 110 };
        private readonly ComboBox _angular = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 110 };
        private readonly NumericUpDown _linearPrecision = new NumericUpDown { Maximum = 10, Width = 40 };
        private readonly NumericUpDown _angularPrecision = new NumericUpDown { Maximum = 10, Width = 40 };
        private DisplayFormat _df;
        private bool _updating;

        public UnitsCtrl()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 2 };
            table.Controls.Add(new Label { Text = "Linear", AutoSize = true }, 0, 0);
            table.Controls.Add(_linear, 1, 0);
            table.Controls.Add(_linearPrecision, 2, 0);
            table.Controls.Add(new Label { Text = "Angular", AutoSize = true }, 0, 1);
            table.Controls.Add(_angular, 1, 1);
            table.Controls.Add(_angularPrecision, 2, 1);
            Controls.Add(table);
            Size = new Size(260, 64);
            _linear.SelectedIndexChanged += (s, e) => Apply();
            _angular.SelectedIndexChanged += (s, e) => Apply();
            _linearPrecision.ValueChanged += (s, e) => Apply();
            _angularPrecision.ValueChanged += (s, e) => Apply();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DisplayFormat DisplayFormat
        {
            get { return _df; }
            set
            {
                _df = value;
                _updating = true;
                _linear.Items.Clear();
                _angular.Items.Clear();
                if (_df != null)
                {
                    foreach (var v in Enum.GetValues(_df.LinearUnits.GetType()).Cast<object>().Distinct()) _linear.Items.Add(v);
                    foreach (var v in Enum.GetValues(_df.AngularUnits.GetType()).Cast<object>().Distinct()) _angular.Items.Add(v);
                    _linear.SelectedItem = _df.LinearUnits;
                    _angular.SelectedItem = _df.AngularUnits;
                    _linearPrecision.Value = Math.Max(0, Math.Min(10, _df.LinearPrecision));
                    _angularPrecision.Value = Math.Max(0, Math.Min(10, _df.AngularPrecision));
                }
                _updating = false;
            }
        }

        private void Apply()
        {
            if (_updating || _df == null) return;
            if (_linear.SelectedItem != null) _df.LinearUnits = (LinearUnits)_linear.SelectedItem;
            if (_angular.SelectedItem != null) _df.AngularUnits = (AngularUnits)_angular.SelectedItem;
            _df.LinearPrecision = (int)_linearPrecision.Value;
            _df.AngularPrecision = (int)_angularPrecision.Value;
        }
    }

    /// <summary>
    /// The plan's targets with a check box each: unchecked targets are left out of the chart whose
    /// settings this list edits.
    /// </summary>
    internal class TargetSelectionListCtrl : UserControl
    {
        private readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private bool _updating;

        public TargetSelectionListCtrl()
        {
            Controls.Add(_list);
            _list.ItemCheck += List_ItemCheck;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AutomeasureSession Session { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MeasurementStatChartSettings Settings { get; set; }

        public void UpdateUI()
        {
            _updating = true;
            _list.Items.Clear();
            if (Session != null && Settings != null)
            {
                foreach (MeasurementPlanTarget t in Session.AutomeasureData.MeasurementPlan)
                {
                    _list.Items.Add(new TargetItem(t), !Settings.IsTargetExcluded(t));
                }
            }
            _updating = false;
        }

        private void List_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_updating || Settings == null) return;
            var target = ((TargetItem)_list.Items[e.Index]).Target;
            if (e.NewValue == CheckState.Checked)
                Settings.RemoveExcludedTarget(target);
            else
                Settings.AddExcludedTarget(target);
        }

        private class TargetItem
        {
            public TargetItem(MeasurementPlanTarget t) { Target = t; }
            public MeasurementPlanTarget Target { get; }
            public override string ToString() { return Target.Name + " (" + TargetTypePrefix.For(Target.TargetType) + ")"; }
        }
    }

    /// <summary>
    /// The output of one statistics field: its chart above, its per-target statistics table below.
    /// The report gets both.
    /// </summary>
    internal class MeasurementOutputCtrl : UserControl, IHasMeasurementStatChartSettings, IXmlReportSerializable
    {
        private readonly MeasurementStatChart _chart;
        private readonly MeasurementStatTableCtrl _table;

        public MeasurementOutputCtrl(AutomeasureSession session, MeasurementStatChartSettings settings)
        {
            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            _chart = new MeasurementStatChart(session, settings) { Dock = DockStyle.Fill };
            _table = new MeasurementStatTableCtrl { Dock = DockStyle.Fill };
            _table.Session = session;
            _table.Settings = settings;
            split.Panel1.Controls.Add(_chart);
            split.Panel2.Controls.Add(_table);
            Controls.Add(split);
            Size = new Size(600, 500);
            split.SplitterDistance = 320;
        }

        /// <summary>
        /// The settings of chart and table (the settings window edits them).
        /// </summary>
        public MeasurementStatChartSettings Settings
        {
            get { return _chart.Settings; }
            set
            {
                _chart.Settings = value;
                _table.Settings = value;
            }
        }

        public System.Windows.Forms.DataVisualization.Charting.Chart Chart
        {
            get { return _chart.Controls.OfType<System.Windows.Forms.DataVisualization.Charting.Chart>().FirstOrDefault(); }
        }

        public int XmlSerializeVersion { get { return 1; } }
        public string XmlSerializeName { get { return "MeasurementOutput"; } }

        public void XmlSerializeReport(ReportSerializationContext context)
        {
            _table.XmlSerializeReport(context);
            _chart.XmlSerializeReport(context);
        }
    }

    /// <summary>
    /// The scale bars of the run: per bar the number of lengths measured and the mean, smallest
    /// and largest length error.
    /// </summary>
    internal class ScaleBarOutputCtrl : UserControl
    {
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private readonly AutomeasureSession _session;

        public ScaleBarOutputCtrl(AutomeasureSession session, MeasurementStatChartSettings settings)
        {
            _session = session;
            _list.Columns.Add("Scale Bar", 160);
            _list.Columns.Add("Length", 90);
            _list.Columns.Add("Count", 60);
            _list.Columns.Add("Mean Error", 90);
            _list.Columns.Add("Min Error", 90);
            _list.Columns.Add("Max Error", 90);
            Controls.Add(_list);
            if (_session != null)
            {
                _session.AutomeasureData.OnScaleBarMeasurementAdded += (s, e) => Refill();
                _session.AutomeasureData.OnReset += (s, e) => Refill();
                _session.AutomeasureData.OnLoaded += (s, e) => Refill();
            }
            Refill();
        }

        private void Refill()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(Refill));
                return;
            }
            _list.Items.Clear();
            if (_session == null) return;
            DisplayFormat df = DisplayFormat.TheInstance;
            Func<double, string> f = v => double.IsNaN(v) ? "" : df.FormatLinearToString(df.LinearUnitsToUserUnits(v));
            var data = _session.AutomeasureData;
            for (int i = 0; i < data.ScaleBarDataCount; i++)
            {
                MeasuredScaleBarData sbd = data.ScaleBarDataAt(i);
                AMStat stat = sbd.ScaleBarMeasurementStats;
                _list.Items.Add(new ListViewItem(new[] { sbd.ScaleBarAssignment.DisplayName, f(sbd.ScaleBarAssignmentLength), stat.Count.ToString(), f(stat.Mean), f(stat.Min), f(stat.Max) }));
            }
        }
    }

    /// <summary>
    /// The video frame kept for each target, in as many columns as the settings ask.
    /// </summary>
    internal class TargetsVideoFrameCtrl : UserControl
    {
        private readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
        private readonly AutomeasureSession _session;
        private readonly MeasurementStatChartSettings _settings;

        public TargetsVideoFrameCtrl(AutomeasureSession session, MeasurementStatChartSettings settings)
        {
            _session = session;
            _settings = settings;
            Controls.Add(_table);
            if (_session != null)
            {
                _session.AutomeasureData.OnVideoFrameAdded += (s, e) => Refill();
                _session.AutomeasureData.OnReset += (s, e) => Refill();
                _session.AutomeasureData.OnLoaded += (s, e) => Refill();
            }
            if (_settings != null) _settings.OnPropertyChanged += (s, e) => Refill();
            Refill();
        }

        private void Refill()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(Refill));
                return;
            }
            _table.Controls.Clear();
            if (_session == null) return;
            int columns = _settings != null ? _settings.ImageColumnCount : 3;
            _table.ColumnCount = columns;
            int n = 0;
            foreach (MeasurementPlanTarget t in _session.AutomeasureData.MeasurementPlan)
            {
                Image image = _session.AutomeasureData.VideoImageFor(t.Guid);
                if (image == null) continue;
                var box = new GroupBox { Text = t.Name, Size = new Size(220, 190) };
                box.Controls.Add(new PictureBox { Image = image, Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom });
                _table.Controls.Add(box, n % columns, n / columns);
                n++;
            }
        }
    }

    /// <summary>
    /// Adds or removes the output viewer's charts, one per statistics field.
    /// </summary>
    internal class OutputChartChooserForm : Form
    {
        private readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private AutoMeasureOutputViewerForm _viewer;
        private bool _updating;

        public OutputChartChooserForm()
        {
            Text = "Charts";
            Size = new Size(300, 320);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Controls.Add(_list);
            _list.ItemCheck += List_ItemCheck;
        }

        public AutoMeasureOutputViewerForm OutputViewerForm
        {
            get { return _viewer; }
            set
            {
                _viewer = value;
                _updating = true;
                _list.Items.Clear();
                if (_viewer != null && _viewer.Settings != null)
                {
                    foreach (StatisticsField sf in Enum.GetValues(typeof(StatisticsField)))
                    {
                        bool shown = _viewer.Settings.Charts.Any(c => c.StatisticsField == sf);
                        _list.Items.Add(new FieldItem(sf), shown);
                    }
                }
                _updating = false;
            }
        }

        private void List_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_updating || _viewer == null) return;
            StatisticsField sf = ((FieldItem)_list.Items[e.Index]).Field;
            if (e.NewValue == CheckState.Checked)
            {
                _viewer.InsertChart(StatisticsFieldHelper.NewSettingsFor(sf));
            }
            else
            {
                foreach (var chart in _viewer.Settings.Charts.Where(c => c.StatisticsField == sf).ToList())
                    _viewer.RemoveChart(chart);
            }
        }

        private class FieldItem
        {
            public FieldItem(StatisticsField f) { Field = f; }
            public StatisticsField Field { get; }
            public override string ToString() { return StatisticsFieldHelper.Title(Field); }
        }
    }

    /// <summary>
    /// Shows and edits the selected plan targets (several at once: the values they share).
    /// </summary>
    internal class MeasurementPlanTargetPropertiesForm : Form
    {
        private readonly PropertyGrid _grid = new PropertyGrid { Dock = DockStyle.Fill };

        public MeasurementPlanTargetPropertiesForm()
        {
            Text = "Target Properties";
            Size = new Size(360, 420);
            Controls.Add(_grid);
            var ok = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public MeasurementPlanTarget[] Targets
        {
            get { return (_grid.SelectedObjects ?? new object[0]).Cast<MeasurementPlanTarget>().ToArray(); }
            set { _grid.SelectedObjects = value; }
        }
    }

    /// <summary>
    /// Edits the scale bar definitions of the preferences: end colours and length.
    /// </summary>
    internal class ScaleBarConfigurationForm : Form
    {
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = true };
        private readonly AutomeasureContext _context;

        public ScaleBarConfigurationForm(AutomeasureContext context)
        {
            _context = context;
            Text = "Scale Bars";
            Size = new Size(420, 300);
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Color1", HeaderText = "Colour 1" });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Color2", HeaderText = "Colour 2" });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Length", HeaderText = "Length (" + DisplayFormat.TheInstance.LinearUnitsSuffix.Trim() + ")" });
            Controls.Add(_grid);
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            ok.Click += (s, e) => Apply();
            Controls.Add(ok);
            AcceptButton = ok;
            DisplayFormat df = DisplayFormat.TheInstance;
            if (_context != null)
            {
                foreach (var sbd in _context.Preferences.MeasurementPlanCtrlData.ScaleBarDefinitions)
                    _grid.Rows.Add(sbd.Color1.Name, sbd.Color2.Name, df.LinearUnitsToUserUnits(sbd.Length).ToString());
            }
        }

        private void Apply()
        {
            if (_context == null) return;
            DisplayFormat df = DisplayFormat.TheInstance;
            var list = _context.Preferences.MeasurementPlanCtrlData.ScaleBarDefinitions;
            var defs = new List<ScaleBarDefinition>();
            foreach (DataGridViewRow row in _grid.Rows)
            {
                if (row.IsNewRow) continue;
                double length;
                if (!double.TryParse(Convert.ToString(row.Cells[2].Value), out length)) continue;
                defs.Add(new ScaleBarDefinition(Color.FromName(Convert.ToString(row.Cells[0].Value)), Color.FromName(Convert.ToString(row.Cells[1].Value)), df.UserUnitsToLinearUnits(length)));
            }
            list.Clear();
            foreach (var d in defs) list.Add(d);
        }
    }

    /// <summary>
    /// Edits the tooling ball diameters offered when measuring; SelectedRadius is the one chosen
    /// (NaN when the dialog was cancelled).
    /// </summary>
    internal class ToolingBallDiameterConfigurationForm : Form
    {
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill };
        private readonly TextBox _newDiameter = new TextBox { Dock = DockStyle.Fill };
        private readonly AutomeasureContext _context;

        public ToolingBallDiameterConfigurationForm(AutomeasureContext context)
        {
            _context = context;
            SelectedRadius = double.NaN;
            Text = "Tooling Ball Diameters (" + DisplayFormat.TheInstance.LinearUnitsSuffix.Trim() + ")";
            Size = new Size(320, 300);
            var bottom = new TableLayoutPanel { Dock = DockStyle.Bottom, ColumnCount = 4, Height = 30 };
            var add = new Button { Text = "Add" };
            var remove = new Button { Text = "Remove" };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            bottom.Controls.Add(_newDiameter, 0, 0);
            bottom.Controls.Add(add, 1, 0);
            bottom.Controls.Add(remove, 2, 0);
            bottom.Controls.Add(ok, 3, 0);
            Controls.Add(_list);
            Controls.Add(bottom);
            add.Click += (s, e) => AddDiameter();
            remove.Click += (s, e) => RemoveDiameter();
            ok.Click += (s, e) =>
            {
                if (_list.SelectedItem != null) SelectedRadius = ((Diameter)_list.SelectedItem).Radius;
            };
            Refill();
        }

        public double SelectedRadius { get; private set; }

        private IList<double> Choices
        {
            get { return _context != null ? _context.Preferences.MeasurementPlanCtrlData.BallRadiusChoices : new List<double>(); }
        }

        private void Refill()
        {
            _list.Items.Clear();
            foreach (double r in Choices.OrderBy(r => r)) _list.Items.Add(new Diameter(r));
        }

        private void AddDiameter()
        {
            double diameter;
            if (!double.TryParse(_newDiameter.Text, out diameter) || diameter <= 0) return;
            double radius = DisplayFormat.TheInstance.UserUnitsToLinearUnits(diameter) / 2;
            if (!Choices.Any(c => Math.Abs(c - radius) < 1e-6)) Choices.Add(radius);
            Refill();
        }

        private void RemoveDiameter()
        {
            if (_list.SelectedItem == null) return;
            Choices.Remove(((Diameter)_list.SelectedItem).Radius);
            Refill();
        }

        private class Diameter
        {
            public Diameter(double radius) { Radius = radius; }
            public double Radius { get; }
            public override string ToString()
            {
                DisplayFormat df = DisplayFormat.TheInstance;
                return df.FormatLinearToString(df.LinearUnitsToUserUnits(Radius * 2));
            }
        }
    }

    /// <summary>
    /// The named colours offered for scale bars and chart series.
    /// </summary>
    internal static class ColorUtil
    {
        public static readonly Color[] NamedColors = new Color[]
        {
            Color.Red, Color.Green, Color.Blue, Color.Orange, Color.Purple, Color.Brown, Color.Black, Color.Gray,
            Color.Yellow, Color.Cyan, Color.Magenta, Color.OrangeRed, Color.DarkGreen, Color.Navy, Color.Maroon, Color.Olive, Color.Teal, Color.White,
        };

        /// <summary>
        /// The named colour nearest (in RGB) to the colour.
        /// </summary>
        public static Color ClosestNamedColor(Color c)
        {
            return NamedColors.OrderBy(n => (n.R - c.R) * (n.R - c.R) + (n.G - c.G) * (n.G - c.G) + (n.B - c.B) * (n.B - c.B)).First();
        }
    }

    /// <summary>
    /// Writes an e-mail message (.eml, MIME) with a file attached, for the mail program to open.
    /// </summary>
    internal static class MailUtility
    {
        public static void WriteMail(string mailFile, string subject, string body, string attachment)
        {
            string boundary = "----=_Automeasure_" + Guid.NewGuid().ToString("N");
            var sb = new System.Text.StringBuilder();
            sb.Append("X-Unsent: 1\r\n");
            sb.Append("Subject: ").Append(subject).Append("\r\n");
            sb.Append("MIME-Version: 1.0\r\n");
            sb.Append("Content-Type: multipart/mixed; boundary=\"").Append(boundary).Append("\"\r\n\r\n");
            sb.Append("--").Append(boundary).Append("\r\n");
            sb.Append("Content-Type: text/plain; charset=utf-8\r\n\r\n");
            sb.Append(body).Append("\r\n\r\n");
            if (!string.IsNullOrEmpty(attachment))
            {
                string name = System.IO.Path.GetFileName(attachment);
                sb.Append("--").Append(boundary).Append("\r\n");
                sb.Append("Content-Type: application/octet-stream; name=\"").Append(name).Append("\"\r\n");
                sb.Append("Content-Transfer-Encoding: base64\r\n");
                sb.Append("Content-Disposition: attachment; filename=\"").Append(name).Append("\"\r\n\r\n");
                sb.Append(Convert.ToBase64String(System.IO.File.ReadAllBytes(attachment), Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");
            }
            sb.Append("--").Append(boundary).Append("--\r\n");
            System.IO.File.WriteAllText(mailFile, sb.ToString());
        }
    }
}
