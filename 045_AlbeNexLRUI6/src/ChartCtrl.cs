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

            int n = PointCount;
            if (n == 0)
            {
                return;
            }
            double xMin = double.MaxValue, xMax = double.MinValue, yMin = double.MaxValue, yMax = double.MinValue;
            for (int i = 0; i < n; i++)
            {
                xMin = System.Math.Min(xMin, _x[i]);
                xMax = System.Math.Max(xMax, _x[i]);
                yMin = System.Math.Min(yMin, _y[i]);
                yMax = System.Math.Max(yMax, _y[i]);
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
            PointF[] pts = new PointF[n];
            for (int i = 0; i < n; i++)
            {
                pts[i] = new PointF(
                    (float)(plot.Left + (_x[i] - xMin) / (xMax - xMin) * plot.Width),
                    (float)(plot.Bottom - (_y[i] - yMin) / (yMax - yMin) * plot.Height));
            }
            if (n > 1)
            {
                g.DrawLines(Pens.Blue, pts);
            }
            if (Markers || n == 1)
            {
                foreach (PointF p in pts)
                {
                    g.FillRectangle(Brushes.Blue, p.X - 2, p.Y - 2, 4, 4);
                }
            }
        }
    }
}
