using System;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.UI
{
    /// <summary>
    /// Line chart of one device chart stream (ITxnClrChart): title, axis labels, the Y range from
    /// the data or the fixed YMin/YMax, optional point markers. The X axis never shrinks below
    /// MinXAxisMax and gets XAxisLimitsBuffer of room on both sides.
    /// </summary>
    internal class ChartCtrl : UserControl
    {
        private float[] _x = new float[0];
        private float[] _y = new float[0];
        private bool _autoScale = true;
        private double _yMin;
        private double _yMax;
        private readonly System.Collections.Generic.List<float[]> _seriesX = new System.Collections.Generic.List<float[]>();
        private readonly System.Collections.Generic.List<float[]> _seriesY = new System.Collections.Generic.List<float[]>();
        private int _seriesMax = 1;
        private static readonly Color[] SeriesColors = { Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Purple };

        public ChartCtrl()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public string Title { get; set; } = string.Empty;

        public string XAxisLabel { get; set; } = string.Empty;

        public string YAxisLabel { get; set; } = string.Empty;

        public bool Markers { get; set; }

        public double MinXAxisMax { get; set; }

        public double XAxisLimitsBuffer { get; set; }

        /// <summary>
        /// Number of points shown now.
        /// </summary>
        public int PointCount
        {
            get { return System.Math.Min(_x.Length, _y.Length); }
        }

        public void SetData(IClrChartData data)
        {
            _seriesX.Clear();
            _seriesY.Clear();
            _x = data.X ?? new float[0];
            _y = data.Y ?? new float[0];
            if (!string.IsNullOrEmpty(data.XLabel))
            {
                XAxisLabel = data.XLabel;
            }
            if (!string.IsNullOrEmpty(data.YLabel))
            {
                YAxisLabel = data.YLabel;
            }
            _autoScale = data.AutoScale;
            _yMin = data.YMin;
            _yMax = data.YMax;
            Invalidate();
        }

        /// <summary>
        /// Clears the chart for seriesCount curves, filled in turn by SetXYData/AddXYData.
        /// </summary>
        public void ResetChart(int seriesCount)
        {
            _seriesMax = System.Math.Max(1, seriesCount);
            _seriesX.Clear();
            _seriesY.Clear();
            _x = new float[0];
            _y = new float[0];
            Invalidate();
        }

        /// <summary>
        /// Sets the next curve; once all curves of the last ResetChart are set, the next call starts over.
        /// </summary>
        public void SetXYData(float[] x, float[] y, bool redraw)
        {
            AddXYData(x, y, redraw);
        }

        public void AddXYData(float[] x, float[] y, bool redraw)
        {
            if (_seriesX.Count >= _seriesMax)
            {
                _seriesX.Clear();
                _seriesY.Clear();
            }
            _seriesX.Add(x ?? new float[0]);
            _seriesY.Add(y ?? new float[0]);
            _x = _seriesX[0];
            _y = _seriesY[0];
            if (redraw)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// A legend: one line per name in the colour of that curve.
        /// </summary>
        public Bitmap GenerateLegendBitmap(string[] names)
        {
            int lineHeight = Font.Height + 2;
            int width = 30;
            using (Bitmap probe = new Bitmap(1, 1))
            using (Graphics pg = Graphics.FromImage(probe))
            {
                foreach (string name in names)
                {
                    width = System.Math.Max(width, (int)pg.MeasureString(name, Font).Width + 30);
                }
            }
            Bitmap bmp = new Bitmap(width, System.Math.Max(1, lineHeight * names.Length));
            using (Graphics g = Graphics.FromImage(bmp))
            using (Brush text = new SolidBrush(ForeColor))
            {
                g.Clear(BackColor);
                for (int i = 0; i < names.Length; i++)
                {
                    using (Pen pen = new Pen(SeriesColors[i % SeriesColors.Length], 2))
                    {
                        g.DrawLine(pen, 2, i * lineHeight + lineHeight / 2, 22, i * lineHeight + lineHeight / 2);
                    }
                    g.DrawString(names[i], Font, text, 26, i * lineHeight);
                }
            }
            return bmp;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle plot = new Rectangle(60, 30, System.Math.Max(10, Width - 80), System.Math.Max(10, Height - 70));
            using (Brush text = new SolidBrush(ForeColor))
            {
                g.DrawString(Title, Font, text, plot.Left, 5);
                g.DrawString(XAxisLabel, Font, text, plot.Left + plot.Width / 2 - 20, plot.Bottom + 20);
                g.DrawString(YAxisLabel, Font, text, 2, plot.Top - 20);
            }
            g.DrawRectangle(Pens.Gray, plot);

            System.Collections.Generic.List<float[]> xs = _seriesX.Count > 0 ? _seriesX : new System.Collections.Generic.List<float[]> { _x };
            System.Collections.Generic.List<float[]> ys = _seriesX.Count > 0 ? _seriesY : new System.Collections.Generic.List<float[]> { _y };
            int n = PointCount;
            if (n == 0)
            {
                return;
            }
            double xMin = double.MaxValue, xMax = double.MinValue, yMin = double.MaxValue, yMax = double.MinValue;
            for (int s = 0; s < xs.Count; s++)
            {
                for (int i = 0; i < System.Math.Min(xs[s].Length, ys[s].Length); i++)
                {
                    xMin = System.Math.Min(xMin, xs[s][i]);
                    xMax = System.Math.Max(xMax, xs[s][i]);
                    yMin = System.Math.Min(yMin, ys[s][i]);
                    yMax = System.Math.Max(yMax, ys[s][i]);
                }
            }
            xMax = System.Math.Max(xMax, MinXAxisMax);
            xMin -= XAxisLimitsBuffer;
            xMax += XAxisLimitsBuffer;
            if (!_autoScale && _yMax > _yMin)
            {
                yMin = _yMin;
                yMax = _yMax;
            }
            if (xMax <= xMin) xMax = xMin + 1;
            if (yMax <= yMin) yMax = yMin + 1;

            using (Brush text = new SolidBrush(ForeColor))
            {
                g.DrawString(yMax.ToString("G4"), Font, text, 2, plot.Top);
                g.DrawString(yMin.ToString("G4"), Font, text, 2, plot.Bottom - 12);
                g.DrawString(xMin.ToString("G4"), Font, text, plot.Left, plot.Bottom + 2);
                g.DrawString(xMax.ToString("G4"), Font, text, plot.Right - 40, plot.Bottom + 2);
            }
            for (int s = 0; s < xs.Count; s++)
            {
                n = System.Math.Min(xs[s].Length, ys[s].Length);
                Color color = SeriesColors[s % SeriesColors.Length];
                PointF[] pts = new PointF[n];
                for (int i = 0; i < n; i++)
                {
                    pts[i] = new PointF(
                        (float)(plot.Left + (xs[s][i] - xMin) / (xMax - xMin) * plot.Width),
                        (float)(plot.Bottom - (ys[s][i] - yMin) / (yMax - yMin) * plot.Height));
                }
                using (Pen pen = new Pen(color))
                using (Brush brush = new SolidBrush(color))
                {
                    if (n > 1)
                    {
                        g.DrawLines(pen, pts);
                    }
                    if (Markers || n == 1)
                    {
                        foreach (PointF p in pts)
                        {
                            g.FillRectangle(brush, p.X - 2, p.Y - 2, 4, 4);
                        }
                    }
                }
            }
        }
    }
}
