/*
 * Plots actual and commanded azimuth/elevation encoder positions as two XY line series, with one
 * point pair per sample. Callers on any thread pass position-stream batches to UpdateChartData,
 * which posts them to the UI thread with BeginInvoke. There UpdateChartDataInternal adds the
 * points and drops the oldest ones so the covered time span stays within a window that depends on
 * stream mode. _updating and _queueCount are shared between those two paths to drop one batch
 * while a redraw is busy. ClearChart posts a clear the same way.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlbeNex.LR.UI;
using AlbeNex.LR.Comm;
using System.Windows.Forms.DataVisualization.Charting;

using AlbeNex.LR.Common;
using System.Drawing;
using System.ComponentModel;

using AlbeNex.LR.Core;

using AxisType = AlbeNex.LR.Core.AxisType;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// Summary description for AzElMotionChart.
    /// </summary>
    class AzElMotionChart : CLRFormBase, IMotionChart
    {
        /// <summary>
        /// Write-only. Later sample times are measured from this value, which is zero until set.
        /// </summary>
        public long InitialTimeStamp
        {
            set
            {
                _initialTimeStamp = value;
            }
        }
        /// <summary>
        /// Both the skip check in UpdateChartData and the trimming in UpdateChartDataInternal read
        /// these settings on each call, so a replacement applies from the next batch.
        /// </summary>
        public MotionSettings MotionSettings
        {
            set
            {
                _motionSettings = value;
            }
        }
        /// <summary>
        /// The value is ignored, because this chart always plots both axes against each other.
        /// </summary>
        public AxisType Axis
        {
            set
            {
            }
        }
        private delegate void UpdateChartDataDelegate(ITxnClrPositionStream data);
        private delegate void ClearChartDelegate();

        private ChartLocation _location;
        private MotionSettings _motionSettings;
        /// <summary>
        /// Holds one time for each point in the "Act" and "Cmd" series, in the same order, so
        /// trimming can judge the span by time.
        /// </summary>
        List<double> _timePoints = new List<double>();
        /// <summary>
        /// True while UpdateChartDataInternal is adding points. UpdateChartData reads it to decide
        /// whether a batch is counted.
        /// </summary>
        bool _updating;
        /// <summary>
        /// Counts the batches that arrive during the current redraw and returns to zero when that
        /// redraw ends.
        /// </summary>
        int _queueCount;
        System.Windows.Forms.MenuStrip menuStrip1;
        System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelState;
        private System.Windows.Forms.DataVisualization.Charting.Chart chartControl;
        private IContainer components;
        long _initialTimeStamp;

        /// <summary>
        /// The location is only stored here. It is clamped and applied when the form loads.
        /// </summary>
        public AzElMotionChart(ChartLocation location, MotionSettings motionSettings)
        {
            InitializeComponent();
            _location = location;
            _motionSettings = motionSettings;

        }
        private void MotionChart_Load(object sender, EventArgs e)
        {
            var screen = SystemInformation.VirtualScreen;
            // The left edge is clamped into the virtual screen. A window past the right edge snaps
            // back to the screen's left, and Top is not checked.
            _location.Left = screen.Left > _location.Left ? screen.Left : _location.Left;
            _location.Left = (screen.Width + screen.Left) < _location.Left ? screen.Left : _location.Left; // :check if off right screen
            // Width and Height are applied as given, with no clamping.
            this.Location = new Point(_location.Left, _location.Top);
            this.Size = new Size(_location.Width, _location.Height);
        }
        public void UpdateChartData(MeiTimeMotionData data)
        {
            // This chart only accepts position streams.
            throw new NotSupportedException();
        }
        public void UpdateChartData(ITxnClrPositionStream data)
        {
            if (null == data)
            {
                MError.Throw("InvalidDataForChart");
            }
            // Outside stream mode, or when no redraw is running, every batch is queued. While a
            // redraw is in progress, the calls are counted, and only the one whose count equals
            // StreamingSkipCount is dropped.
            if (!_motionSettings.StreamMode || !_updating)
            {
                BeginInvoke(new UpdateChartDataDelegate(this.UpdateChartDataInternal), data);
            }
            else
            {
                _queueCount++;
                // Equality is used, so only one batch per redraw is dropped. With
                // StreamingSkipCount 3, the first, second and fourth batches are queued and the
                // third is dropped.
                if (_queueCount == _motionSettings.StreamingSkipCount)
                {
                    return;
                }//else
                BeginInvoke(new UpdateChartDataDelegate(this.UpdateChartDataInternal), data);
            }
        }
        public void ClearChart()
        {
            // Because the clear is posted like the updates, it runs after any batches already
            // posted before it.
            BeginInvoke(new ClearChartDelegate(this.ClearChartInternal));
        }

        void UpdateChartDataInternal(ITxnClrPositionStream data)
        {
            {
                // This runs on the UI thread through BeginInvoke. Between here and the reset
                // below, incoming batches go through the skip counting.
                _updating = true;
                // data.Size gives how many entries of each per-sample array belong to this batch.
                for (int i = 0; i < data.Size; i++)
                {
                    // Each sample's time is measured from _initialTimeStamp, scaled by
                    // StreamingSampleRate and multiplied by 1000, so it is on the same scale as the
                    // MSEC window limits below.
                    double time = (data.TimeStamp[i] - _initialTimeStamp) / _motionSettings.StreamingSampleRate * 1000;
                    _timePoints.Add(time);

                    // X is azimuth and Y is elevation, so the chart draws a path. Time is used
                    // only to decide which points to trim.
                    chartControl.Series["Act"].Points.AddXY((double)(data.AzEncoderAct[i]), (double)(data.ElEncoderAct[i]));
                    chartControl.Series["Cmd"].Points.AddXY((double)(data.AzEncoderCmd[i]), (double)(data.ElEncoderCmd[i]));

                    // _timePoints and both series are added to and removed from together, so index
                    // 0 always refers to the same sample in all three lists.
                    if (_motionSettings.StreamMode)
                    {
                        // Example: with a window of 5000, times 0, 1000, ..., 6000 cause only the
                        // point at 0 to go, because the span 6000 − 1000 = 5000 is not greater
                        // than the window.
                        double first = _timePoints[0];
                        double last = _timePoints[_timePoints.Count - 1];
                        // The oldest points are dropped until the span fits the window. The newest
                        // point is never removed, because its span to itself is zero.
                        while ((last - first) > _motionSettings.StreamingWindowTimeMSEC)
                        {
                            _timePoints.RemoveAt(0);

                            chartControl.Series["Act"].Points.RemoveAt(0);
                            chartControl.Series["Cmd"].Points.RemoveAt(0);
                           
                            first = _timePoints[0];
                        }
                    }
                    else
                    {
                        // Outside stream mode the same trimming applies, but it is limited by
                        // MaxDisplayTimeMSEC instead.
                        double first = _timePoints[0];
                        double last = _timePoints[_timePoints.Count - 1];
                        while ((last - first) > _motionSettings.MaxDisplayTimeMSEC)
                        {
                            _timePoints.RemoveAt(0);

                            chartControl.Series["Act"].Points.RemoveAt(0);
                            chartControl.Series["Cmd"].Points.RemoveAt(0);
                            

                            first = _timePoints[0];
                        }
                    }
                }
                // Axis auto-scaling is recomputed because points may have been removed.
                chartControl.ResetAutoValues();
                _updating = false;
                // The skip count restarts after each finished redraw.
                _queueCount = 0;
            }

        }
        void ClearChartInternal()
        {
            // The time list is emptied along with the series so the three lists stay the same
            // length.
            _timePoints.Clear();

            foreach (System.Windows.Forms.DataVisualization.Charting.Series s in chartControl.Series)
            {
                // Redraws are suspended so the chart is not refreshed after every single removal.
                s.Points.SuspendUpdates();
            }
            // The loop is driven by the count of "Act" and removes one point from every series per
            // pass, so all series must have the same length. Removing from the end avoids shifting
            // the remaining points.
            while (chartControl.Series["Act"].Points.Count > 0)
            {
                foreach (System.Windows.Forms.DataVisualization.Charting.Series s in chartControl.Series)
                {
                    s.Points.RemoveAt(s.Points.Count - 1);
                }
            }
            foreach (System.Windows.Forms.DataVisualization.Charting.Series s in chartControl.Series)
            {
                // The chart redraws once here, after all removals.
                s.Points.ResumeUpdates();
            }
        }
        /// <summary>
        /// Intentionally empty: this chart shows no settling time.
        /// </summary>
        public void DisplaySettlingTime()
        { }
        /// <summary>
        /// Releases the components container as well as the base form's resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The series names "Act" and "Cmd" set here are looked up by name in the update and clear
        /// code, so renaming them breaks plotting.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series2 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Title title1 = new System.Windows.Forms.DataVisualization.Charting.Title();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelState = new System.Windows.Forms.ToolStripStatusLabel();
            this.chartControl = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(538, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelState});
            this.statusStrip.Location = new System.Drawing.Point(0, 505);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(538, 22);
            this.statusStrip.TabIndex = 2;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusLabelState
            // 
            this.toolStripStatusLabelState.Name = "toolStripStatusLabelState";
            this.toolStripStatusLabelState.Size = new System.Drawing.Size(33, 17);
            this.toolStripStatusLabelState.Text = "State";
            // 
            // chartControl
            // 
            this.chartControl.BackColor = System.Drawing.SystemColors.Control;
            chartArea1.AxisX.IsMarginVisible = false;
            chartArea1.AxisX.LabelStyle.Format = "F2";
            chartArea1.AxisX.Title = "Azimuth, cnt";
            chartArea1.AxisY.IsStartedFromZero = false;
            chartArea1.AxisY.Title = "Elevation, cnt";
            chartArea1.AxisY2.IsStartedFromZero = false;
            chartArea1.AxisY2.MajorGrid.Enabled = false;
            chartArea1.AxisY2.Title = "Error, cnt";
            chartArea1.Name = "ChartArea";
            this.chartControl.ChartAreas.Add(chartArea1);
            this.chartControl.Dock = System.Windows.Forms.DockStyle.Fill;
            legend1.DockedToChartArea = "ChartArea";
            legend1.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
            legend1.IsDockedInsideChartArea = false;
            legend1.Name = "Legend";
            this.chartControl.Legends.Add(legend1);
            this.chartControl.Location = new System.Drawing.Point(0, 24);
            this.chartControl.Name = "chartControl";
            series1.ChartArea = "ChartArea";
            series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
            series1.Color = System.Drawing.Color.Blue;
            series1.Legend = "Legend";
            series1.Name = "Act";
            series2.ChartArea = "ChartArea";
            series2.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
            series2.Color = System.Drawing.Color.Lime;
            series2.Legend = "Legend";
            series2.Name = "Cmd";
            this.chartControl.Series.Add(series1);
            this.chartControl.Series.Add(series2);
            this.chartControl.Size = new System.Drawing.Size(538, 481);
            this.chartControl.TabIndex = 5;
            this.chartControl.Text = "MotionChart";
            title1.DockedToChartArea = "ChartArea";
            title1.IsDockedInsideChartArea = false;
            title1.Name = "Title";
            title1.Text = "Azimuth and Elevation Position";
            this.chartControl.Titles.Add(title1);
            // 
            // AzElMotionChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(538, 527);
            this.ControlBox = true;
            this.Controls.Add(this.chartControl);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.statusStrip);
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AzElMotionChart";
            this.Text = "Motion Chart";
            this.Load += new System.EventHandler(this.MotionChart_Load);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Forwards the interface event to the form's own FormClosed event, so handlers attached
        /// through IMotionChart fire when the form closes.
        /// </summary>
        event System.Windows.Forms.FormClosedEventHandler IMotionChart.FormClosed
        {
            add
            {
                FormClosed += value;
            }
            remove
            {
                FormClosed -= value;
            }
        }

        /// <summary>
        /// Forwards to the form's Show.
        /// </summary>
        void IMotionChart.Show()
        {
            Show();
        }

        /// <summary>
        /// Forwards to the form's Location, so any value set here bypasses the clamping done at
        /// load.
        /// </summary>
        System.Drawing.Point IMotionChart.Location
        {
            get
            {
                return Location;
            }
            set
            {
                Location = value;
            }
        }

        /// <summary>
        /// Forwards to the form's Size.
        /// </summary>
        System.Drawing.Size IMotionChart.Size
        {
            get
            {
                return Size;
            }
            set
            {
                Size = value;
            }
        }

        /// <summary>
        /// Forwards to the form's Close.
        /// </summary>
        void IMotionChart.Close()
        {
            Close();
        }
    }
}
