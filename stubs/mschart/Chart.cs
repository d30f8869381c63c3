// Stand-in for MSChart (System.Windows.Forms.DataVisualization.Charting, the .NET Framework chart
// control). Mono's System.Windows.Forms.DataVisualization throws NotImplementedException, so the
// toolkit's and UI's charts use this small control instead: chart areas stacked top to bottom, each
// with its primary and secondary Y axis scaled to the points (or the fixed Minimum/Maximum), line,
// fast-line, point and error-bar series drawn with GDI+, grid lines, titles and a legend. Only the
// members the project's charts use are here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Point, FastPoint, Line, FastLine, Spline, Column, Bar, Area, ErrorBar }
    public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }
    public enum MarkerStyle { None, Square, Circle, Diamond, Triangle, Cross, Star4, Star5, Star6, Star10, Star = Star5 }
    public enum AxisType { Primary, Secondary }
    public enum Docking { Top, Right, Bottom, Left }
    public enum ChartValueType { Auto, Double, Single, Int32, Int64, UInt32, UInt64, String, Int = Int32, DateTime, Date, Time, DateTimeOffset }
    public enum ChartImageFormat { Jpeg, Png, Bmp, Tiff, Gif, Emf }
    public enum AxisEnabled { Auto, True, False }
    public enum TextOrientation { Auto, Horizontal, Rotated90, Rotated270, Stacked, Rotated = Rotated270 }
    public enum DateTimeIntervalType { Auto, Number, Years, Months, Weeks, Days, Hours, Minutes, Seconds, Milliseconds, NotSet }

    /// <summary>A collection whose items are also found by name.</summary>
    public class NamedCollection<T> : Collection<T> where T : ChartNamedElement
    {
        public T this[string name]
        {
            get
            {
                var item = FindByName(name);
                if (item == null)
                    throw new ArgumentException($"No chart element named '{name}'.");
                return item;
            }
        }

        public T FindByName(string name) => this.FirstOrDefault(i => i.Name == name);

        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
                if (this[i].Name == name)
                    return i;
            return -1;
        }

        internal Chart Owner { get; set; }

        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); item.Owner = Owner; Owner?.Invalidate(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Owner?.Invalidate(); }
        protected override void ClearItems() { base.ClearItems(); Owner?.Invalidate(); }
    }

    public abstract class ChartNamedElement
    {
        public string Name { get; set; } = string.Empty;
        internal Chart Owner { get; set; }
        public override string ToString() => Name;
    }

    public class SeriesCollection : NamedCollection<Series>
    {
        public Series Add(string name)
        {
            var s = new Series(name);
            Add(s);
            return s;
        }
    }

    public class ChartAreaCollection : NamedCollection<ChartArea>
    {
        public ChartArea Add(string name)
        {
            var a = new ChartArea(name);
            Add(a);
            return a;
        }
    }

    public class LegendCollection : NamedCollection<Legend> { }

    public class TitleCollection : NamedCollection<Title>
    {
        public Title Add(string text)
        {
            var t = new Title(text);
            Add(t);
            return t;
        }
    }

    public class DataPoint
    {
        public DataPoint() { YValues = new double[1]; }
        public DataPoint(double xValue, double yValue) { XValue = xValue; YValues = new[] { yValue }; }
        public DataPoint(double xValue, double[] yValues) { XValue = xValue; YValues = yValues; }
        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public Color Color { get; set; } = Color.Empty;
        public MarkerStyle MarkerStyle { get; set; }
        public string Label { get; set; }
        public string ToolTip { get; set; }
        public bool IsEmpty { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        private readonly Series _series;
        private int _suspended;

        internal DataPointCollection(Series series) { _series = series; }

        public int AddXY(double xValue, params double[] yValue)
        {
            Add(new DataPoint(xValue, yValue.Length == 0 ? new double[1] : yValue));
            return Count - 1;
        }

        public int AddXY(object xValue, params object[] yValue)
        {
            var ys = yValue.Select(ToDouble).ToArray();
            Add(new DataPoint(ToDouble(xValue), ys.Length == 0 ? new double[1] : ys));
            return Count - 1;
        }

        public int AddY(double yValue)
        {
            Add(new DataPoint(Count + 1, yValue));
            return Count - 1;
        }

        public void DataBindXY(System.Collections.IEnumerable xValue, params System.Collections.IEnumerable[] yValues)
        {
            Clear();
            var xs = xValue.Cast<object>().Select(ToDouble).ToList();
            var ys = yValues.Select(y => y.Cast<object>().Select(ToDouble).ToList()).ToList();
            for (int i = 0; i < xs.Count; i++)
                Add(new DataPoint(xs[i], ys.Select(y => i < y.Count ? y[i] : double.NaN).ToArray()));
        }

        public void DataBindY(params System.Collections.IEnumerable[] yValues)
        {
            Clear();
            var ys = yValues.Select(y => y.Cast<object>().Select(ToDouble).ToList()).ToList();
            int n = ys.Count == 0 ? 0 : ys.Max(y => y.Count);
            for (int i = 0; i < n; i++)
                Add(new DataPoint(i + 1, ys.Select(y => i < y.Count ? y[i] : double.NaN).ToArray()));
        }

        public void SuspendUpdates() => _suspended++;

        public void ResumeUpdates()
        {
            if (_suspended > 0)
                _suspended--;
            Changed();
        }

        public DataPoint FindMaxByValue() => this.OrderByDescending(p => p.YValues[0]).FirstOrDefault();
        public DataPoint FindMinByValue() => this.OrderBy(p => p.YValues[0]).FirstOrDefault();

        internal static double ToDouble(object value)
        {
            if (value == null) return double.NaN;
            if (value is DateTime dt) return dt.ToOADate();
            if (value is TimeSpan ts) return ts.TotalDays;
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        private void Changed()
        {
            if (_suspended == 0)
                _series.Owner?.Invalidate();
        }

        protected override void InsertItem(int index, DataPoint item) { base.InsertItem(index, item); Changed(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed(); }
        protected override void ClearItems() { base.ClearItems(); Changed(); }
    }

    public class Series : ChartNamedElement
    {
        public Series() { Points = new DataPointCollection(this); }
        public Series(string name) : this() { Name = name; }
        public string ChartArea { get; set; } = string.Empty;
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Column;
        public Color Color { get; set; } = Color.Empty;
        public string Legend { get; set; } = string.Empty;
        public string LegendText { get; set; } = string.Empty;
        public bool IsVisibleInLegend { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public AxisType YAxisType { get; set; }
        public AxisType XAxisType { get; set; }
        public ChartValueType XValueType { get; set; }
        public ChartValueType YValueType { get; set; }
        public int YValuesPerPoint { get; set; } = 1;
        public int BorderWidth { get; set; } = 1;
        public ChartDashStyle BorderDashStyle { get; set; } = ChartDashStyle.Solid;
        public MarkerStyle MarkerStyle { get; set; }
        public int MarkerSize { get; set; } = 5;
        public Color MarkerColor { get; set; } = Color.Empty;
        public Color MarkerBorderColor { get; set; } = Color.Empty;
        public string ToolTip { get; set; }
        public bool IsValueShownAsLabel { get; set; }
        public bool IsXValueIndexed { get; set; }
        public DataPointCollection Points { get; }
        public string this[string customProperty] { get => null; set { } }
    }

    public class Grid
    {
        public bool Enabled { get; set; } = true;
        public Color LineColor { get; set; } = Color.LightGray;
        public ChartDashStyle LineDashStyle { get; set; } = ChartDashStyle.Solid;
        public double Interval { get; set; } = double.NaN;
        public int LineWidth { get; set; } = 1;
    }

    public class LabelStyle
    {
        public string Format { get; set; } = string.Empty;
        public double Interval { get; set; } = double.NaN;
        public DateTimeIntervalType IntervalType { get; set; }
        public bool Enabled { get; set; } = true;
        public Font Font { get; set; }
        public int Angle { get; set; }
    }

    public class Axis
    {
        public string Title { get; set; } = string.Empty;
        public Font TitleFont { get; set; }
        public TextOrientation TextOrientation { get; set; }
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public double Interval { get; set; } = double.NaN;
        public bool IsMarginVisible { get; set; } = true;
        public bool IsStartedFromZero { get; set; } = true;
        public bool IsLogarithmic { get; set; }
        public AxisEnabled Enabled { get; set; }
        public LabelStyle LabelStyle { get; set; } = new LabelStyle();
        public Grid MajorGrid { get; set; } = new Grid();
        public Grid MinorGrid { get; set; } = new Grid { Enabled = false };
        public Color LineColor { get; set; } = Color.Black;
        public Color InterlacedColor { get; set; } = Color.Empty;
    }

    public class ChartArea : ChartNamedElement
    {
        public ChartArea() { }
        public ChartArea(string name) { Name = name; }
        public Axis AxisX { get; set; } = new Axis();
        public Axis AxisY { get; set; } = new Axis();
        public Axis AxisX2 { get; set; } = new Axis { Enabled = AxisEnabled.False };
        public Axis AxisY2 { get; set; } = new Axis();
        public Color BackColor { get; set; } = Color.White;
        public bool Visible { get; set; } = true;
        public string AlignWithChartArea { get; set; } = string.Empty;

        /// <summary>Axes are scaled to the points at every drawing, so there is nothing to keep.</summary>
        public void RecalculateAxesScale() { }
    }

    /// <summary>
    /// Saves a chart to a stream and loads it into another chart (used to draw a copy at another
    /// size): the stream holds a key under which the saved chart is kept; loading copies its areas,
    /// series with their points, titles and legends.
    /// </summary>
    public class ChartSerializer
    {
        private static readonly Dictionary<Guid, WeakReference> Saved = new Dictionary<Guid, WeakReference>();
        private readonly Chart _chart;

        internal ChartSerializer(Chart chart) { _chart = chart; }

        public void Save(IO.Stream stream)
        {
            var key = Guid.NewGuid();
            lock (Saved) Saved[key] = new WeakReference(_chart);
            var bytes = key.ToByteArray();
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Load(IO.Stream stream)
        {
            if (stream.CanSeek) stream.Position = 0;
            var bytes = new byte[16];
            if (stream.Read(bytes, 0, bytes.Length) != bytes.Length) throw new IO.InvalidDataException("No saved chart in the stream");
            Chart source;
            lock (Saved)
            {
                WeakReference reference;
                var key = new Guid(bytes);
                source = Saved.TryGetValue(key, out reference) ? reference.Target as Chart : null;
                Saved.Remove(key);
            }
            if (source == null) throw new IO.InvalidDataException("The saved chart is gone");
            _chart.Series.Clear(); _chart.ChartAreas.Clear(); _chart.Titles.Clear(); _chart.Legends.Clear();
            foreach (var a in source.ChartAreas)
                _chart.ChartAreas.Add(new ChartArea(a.Name) { AxisX = a.AxisX, AxisY = a.AxisY, AxisX2 = a.AxisX2, AxisY2 = a.AxisY2, BackColor = a.BackColor, Visible = a.Visible, AlignWithChartArea = a.AlignWithChartArea });
            foreach (var s in source.Series)
            {
                var copy = new Series(s.Name)
                {
                    ChartArea = s.ChartArea, ChartType = s.ChartType, Color = s.Color, Legend = s.Legend, LegendText = s.LegendText,
                    IsVisibleInLegend = s.IsVisibleInLegend, Enabled = s.Enabled, YAxisType = s.YAxisType, XAxisType = s.XAxisType,
                    XValueType = s.XValueType, YValueType = s.YValueType, YValuesPerPoint = s.YValuesPerPoint, BorderWidth = s.BorderWidth,
                    BorderDashStyle = s.BorderDashStyle, MarkerStyle = s.MarkerStyle, MarkerSize = s.MarkerSize, MarkerColor = s.MarkerColor,
                    MarkerBorderColor = s.MarkerBorderColor, IsXValueIndexed = s.IsXValueIndexed,
                };
                foreach (var p in s.Points)
                    copy.Points.Add(new DataPoint(p.XValue, (double[])p.YValues.Clone()) { Color = p.Color, MarkerStyle = p.MarkerStyle, Label = p.Label });
                _chart.Series.Add(copy);
            }
            foreach (var t in source.Titles)
                _chart.Titles.Add(new Title(t.Text) { Name = t.Name, Font = t.Font, Docking = t.Docking, ForeColor = t.ForeColor, DockedToChartArea = t.DockedToChartArea, IsDockedInsideChartArea = t.IsDockedInsideChartArea, Visible = t.Visible });
            foreach (var l in source.Legends)
                _chart.Legends.Add(new Legend(l.Name) { Docking = l.Docking, DockedToChartArea = l.DockedToChartArea, IsDockedInsideChartArea = l.IsDockedInsideChartArea, Enabled = l.Enabled, Font = l.Font, BorderColor = l.BorderColor, TextWrapThreshold = l.TextWrapThreshold });
            _chart.Invalidate();
        }
    }

    public class Legend : ChartNamedElement
    {
        public Legend() { }
        public Legend(string name) { Name = name; }
        public Docking Docking { get; set; } = Docking.Right;
        public string DockedToChartArea { get; set; } = string.Empty;
        public bool IsDockedInsideChartArea { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public Font Font { get; set; }
        public Color BorderColor { get; set; } = Color.Empty;
        public int TextWrapThreshold { get; set; } = 25;
        public ElementPosition Position { get; } = new ElementPosition();
    }

    /// <summary>Placement of a chart element in percent of the chart; Auto lets the chart place it.</summary>
    public class ElementPosition
    {
        public bool Auto { get; set; } = true;
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public class Title : ChartNamedElement
    {
        public Title() { }
        public Title(string text) { Text = text; }
        public string Text { get; set; } = string.Empty;
        public Font Font { get; set; }
        public Docking Docking { get; set; } = Docking.Top;
        public Color ForeColor { get; set; } = Color.Black;
        public string DockedToChartArea { get; set; } = string.Empty;
        public bool IsDockedInsideChartArea { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    public class Chart : Control, ISupportInitialize
    {
        private static readonly Color[] Palette = { Color.SteelBlue, Color.OrangeRed, Color.ForestGreen, Color.Goldenrod, Color.Purple, Color.Teal, Color.Brown };

        public Chart()
        {
            Series = new SeriesCollection { Owner = this };
            ChartAreas = new ChartAreaCollection { Owner = this };
            Legends = new LegendCollection { Owner = this };
            Titles = new TitleCollection { Owner = this };
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public SeriesCollection Series { get; }
        public ChartAreaCollection ChartAreas { get; }
        public LegendCollection Legends { get; }
        public TitleCollection Titles { get; }
        public ChartSerializer Serializer => new ChartSerializer(this);
        public Color BorderlineColor { get; set; }
        public ChartDashStyle BorderlineDashStyle { get; set; }
        public int BorderlineWidth { get; set; } = 1;

        /// <summary>Axes fall back to the points' span at the next drawing.</summary>
        public void ResetAutoValues() => Invalidate();

        public void BeginInit() { }
        public void EndInit() => Invalidate();

        /// <summary>Draws the chart as it is now into an image file.</summary>
        public void SaveImage(string imageFileName, ChartImageFormat format)
        {
            using (var bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            {
                using (var g = Graphics.FromImage(bmp))
                    Draw(g, new Rectangle(0, 0, bmp.Width, bmp.Height));
                bmp.Save(imageFileName, ToImageFormat(format));
            }
        }

        public void SaveImage(IO.Stream imageStream, ChartImageFormat format)
        {
            using (var bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            {
                using (var g = Graphics.FromImage(bmp))
                    Draw(g, new Rectangle(0, 0, bmp.Width, bmp.Height));
                bmp.Save(imageStream, ToImageFormat(format));
            }
        }

        private static ImageFormat ToImageFormat(ChartImageFormat format)
        {
            switch (format)
            {
                case ChartImageFormat.Jpeg: return ImageFormat.Jpeg;
                case ChartImageFormat.Bmp: return ImageFormat.Bmp;
                case ChartImageFormat.Tiff: return ImageFormat.Tiff;
                case ChartImageFormat.Gif: return ImageFormat.Gif;
                case ChartImageFormat.Emf: return ImageFormat.Emf;
                default: return ImageFormat.Png;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics, ClientRectangle);
        }

        private void Draw(Graphics g, Rectangle bounds)
        {
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            var font = Font ?? SystemFonts.DefaultFont;
            var area = bounds;
            foreach (var title in Titles.Where(t => t.Visible && !string.IsNullOrEmpty(t.Text)))
            {
                var f = title.Font ?? font;
                var size = g.MeasureString(title.Text, f);
                using (var b = new SolidBrush(title.ForeColor))
                    g.DrawString(title.Text, f, b, area.Left + (area.Width - size.Width) / 2, area.Top);
                area = new Rectangle(area.Left, area.Top + (int)size.Height + 2, area.Width, Math.Max(1, area.Height - (int)size.Height - 2));
            }

            var legendItems = Series.Where(s => s.IsVisibleInLegend && s.Enabled && Legends.Count > 0).ToList();
            if (legendItems.Count > 0 && Legends[0].Enabled)
            {
                int h = (int)g.MeasureString("Ag", font).Height + 4;
                int x = area.Left + 4;
                int y = area.Bottom - h;
                for (int i = 0; i < legendItems.Count; i++)
                {
                    var s = legendItems[i];
                    using (var pen = new Pen(SeriesColor(s, i), 2))
                        g.DrawLine(pen, x, y + h / 2, x + 16, y + h / 2);
                    var text = string.IsNullOrEmpty(s.LegendText) ? s.Name : s.LegendText;
                    g.DrawString(text, font, Brushes.Black, x + 20, y + 2);
                    x += 28 + (int)g.MeasureString(text, font).Width;
                }
                area = new Rectangle(area.Left, area.Top, area.Width, Math.Max(1, area.Height - h));
            }

            var areas = ChartAreas.Where(a => a.Visible).ToList();
            if (areas.Count == 0)
                return;
            int each = area.Height / areas.Count;
            for (int i = 0; i < areas.Count; i++)
            {
                var a = areas[i];
                var series = Series.Select((s, n) => new { s, n })
                    .Where(p => p.s.Enabled && (p.s.ChartArea == a.Name || (string.IsNullOrEmpty(p.s.ChartArea) && i == 0)))
                    .ToList();
                DrawArea(g, font, a, series.Select(p => p.s).ToList(), series.Select(p => p.n).ToList(),
                    new Rectangle(area.Left, area.Top + i * each, area.Width, each));
            }
        }

        private Color SeriesColor(Series s, int index) =>
            s.Color.IsEmpty ? Palette[Math.Max(0, Series.IndexOf(s)) % Palette.Length] : s.Color;

        /// <summary>The axis range: fixed Minimum/Maximum where set, else the points' span.</summary>
        internal static void Range(Axis axis, IEnumerable<double> values, out double min, out double max, bool dates = false)
        {
            var v = values.Where(d => !double.IsNaN(d) && !double.IsInfinity(d)).ToList();
            min = v.Count > 0 ? v.Min() : 0.0;
            max = v.Count > 0 ? v.Max() : 1.0;
            if (axis.IsStartedFromZero && !dates)
            {
                min = Math.Min(0.0, min);
                max = Math.Max(0.0, max);
            }

            if (!double.IsNaN(axis.Minimum)) min = axis.Minimum;
            if (!double.IsNaN(axis.Maximum)) max = axis.Maximum;
            if (max <= min)
            {
                var pad = Math.Abs(min) > 0 ? Math.Abs(min) * 0.05 : 1.0;
                min -= pad;
                max += pad;
            }
        }

        private void DrawArea(Graphics g, Font font, ChartArea a, List<Series> series, List<int> indexes, Rectangle r)
        {
            var plot = new Rectangle(r.Left + 60, r.Top + 8, Math.Max(1, r.Width - 120), Math.Max(1, r.Height - 44));
            using (var back = new SolidBrush(a.BackColor))
                g.FillRectangle(back, plot);

            // date/time x values (OLE automation dates) span their own range and are labelled as dates
            bool dates = series.Any(s => s.XValueType == ChartValueType.DateTime || s.XValueType == ChartValueType.Date || s.XValueType == ChartValueType.Time);
            Range(a.AxisX, series.SelectMany(s => s.Points.Select(p => p.XValue)), out var x0, out var x1, dates);
            var primary = series.Where(s => s.YAxisType == AxisType.Primary).ToList();
            var secondary = series.Where(s => s.YAxisType == AxisType.Secondary).ToList();
            Range(a.AxisY, primary.SelectMany(s => s.Points.Where(p => !p.IsEmpty).SelectMany(p => p.YValues)), out var y0, out var y1);
            Range(a.AxisY2, secondary.SelectMany(s => s.Points.Where(p => !p.IsEmpty).SelectMany(p => p.YValues)), out var z0, out var z1);

            DrawGridAndLabels(g, font, a, plot, x0, x1, y0, y1, z0, z1, secondary.Count > 0, dates);

            var state = g.Save();
            g.SetClip(plot);
            for (int i = 0; i < series.Count; i++)
            {
                var s = series[i];
                bool sec = s.YAxisType == AxisType.Secondary;
                double lo = sec ? z0 : y0, hi = sec ? z1 : y1;
                Func<double, float> px = x => (float)(plot.Left + (x - x0) / (x1 - x0) * plot.Width);
                Func<double, float> py = y => (float)(plot.Bottom - (y - lo) / (hi - lo) * plot.Height);
                var color = SeriesColor(s, indexes[i]);
                using (var pen = new Pen(color, Math.Max(1, s.BorderWidth)) { DashStyle = ToDash(s.BorderDashStyle) })
                using (var brush = new SolidBrush(s.MarkerColor.IsEmpty ? color : s.MarkerColor))
                {
                    var pts = s.Points.Where(p => !p.IsEmpty && !double.IsNaN(p.XValue) && p.YValues.Length > 0 && !double.IsNaN(p.YValues[0]))
                        .Select(p => new PointF(px(p.XValue), py(p.YValues[0]))).ToArray();
                    bool line = s.ChartType == SeriesChartType.Line || s.ChartType == SeriesChartType.FastLine || s.ChartType == SeriesChartType.Spline;
                    if (line && pts.Length > 1)
                        g.DrawLines(pen, pts);
                    if (s.ChartType == SeriesChartType.ErrorBar)
                        foreach (var p in s.Points.Where(p => !p.IsEmpty && p.YValues.Length >= 3))
                            g.DrawLine(pen, px(p.XValue), py(p.YValues[1]), px(p.XValue), py(p.YValues[2]));
                    if (!line || s.MarkerStyle != MarkerStyle.None)
                    {
                        int m = Math.Max(2, s.MarkerSize);
                        foreach (var p in pts)
                            g.FillEllipse(brush, p.X - m / 2f, p.Y - m / 2f, m, m);
                    }
                }
            }
            g.Restore(state);
            g.DrawRectangle(Pens.Black, plot);
        }

        private static void DrawGridAndLabels(Graphics g, Font font, ChartArea a, Rectangle plot,
            double x0, double x1, double y0, double y1, double z0, double z1, bool showY2, bool dates = false)
        {
            const int ticks = 5;
            using (var grid = new Pen(Color.LightGray))
            {
                for (int k = 0; k <= ticks; k++)
                {
                    float fx = plot.Left + plot.Width * k / (float)ticks;
                    float fy = plot.Bottom - plot.Height * k / (float)ticks;
                    if (a.AxisX.MajorGrid.Enabled) g.DrawLine(grid, fx, plot.Top, fx, plot.Bottom);
                    if (a.AxisY.MajorGrid.Enabled) g.DrawLine(grid, plot.Left, fy, plot.Right, fy);
                    var xs = Label(a.AxisX, x0 + (x1 - x0) * k / ticks, dates);
                    g.DrawString(xs, font, Brushes.Black, fx - g.MeasureString(xs, font).Width / 2, plot.Bottom + 2);
                    var ys = Label(a.AxisY, y0 + (y1 - y0) * k / ticks);
                    g.DrawString(ys, font, Brushes.Black, plot.Left - 2 - g.MeasureString(ys, font).Width, fy - font.Height / 2f);
                    if (showY2)
                        g.DrawString(Label(a.AxisY2, z0 + (z1 - z0) * k / ticks), font, Brushes.Black, plot.Right + 2, fy - font.Height / 2f);
                }
            }

            if (!string.IsNullOrEmpty(a.AxisX.Title))
            {
                var size = g.MeasureString(a.AxisX.Title, font);
                g.DrawString(a.AxisX.Title, font, Brushes.Black, plot.Left + (plot.Width - size.Width) / 2, plot.Bottom + font.Height + 4);
            }

            if (!string.IsNullOrEmpty(a.AxisY.Title))
                g.DrawString(a.AxisY.Title, font, Brushes.Black, plot.Left, plot.Top - 2 - font.Height < 0 ? 0 : plot.Top);
            if (showY2 && !string.IsNullOrEmpty(a.AxisY2.Title))
            {
                var size = g.MeasureString(a.AxisY2.Title, font);
                g.DrawString(a.AxisY2.Title, font, Brushes.Black, plot.Right - size.Width, plot.Top);
            }
        }

        private static string Label(Axis axis, double value, bool dates = false)
        {
            var format = string.IsNullOrEmpty(axis.LabelStyle.Format) ? "G4" : axis.LabelStyle.Format;
            if (dates && value >= -657435.0 && value <= 2958465.99)
            {
                try { return DateTime.FromOADate(value).ToString(string.IsNullOrEmpty(axis.LabelStyle.Format) ? "g" : format, CultureInfo.CurrentCulture); }
                catch (FormatException) { }
            }
            try { return value.ToString(format, CultureInfo.CurrentCulture); }
            catch (FormatException) { return value.ToString("G4", CultureInfo.CurrentCulture); }
        }

        private static DashStyle ToDash(ChartDashStyle style)
        {
            switch (style)
            {
                case ChartDashStyle.Dash: return DashStyle.Dash;
                case ChartDashStyle.DashDot: return DashStyle.DashDot;
                case ChartDashStyle.DashDotDot: return DashStyle.DashDotDot;
                case ChartDashStyle.Dot: return DashStyle.Dot;
                default: return DashStyle.Solid;
            }
        }
    }
}
