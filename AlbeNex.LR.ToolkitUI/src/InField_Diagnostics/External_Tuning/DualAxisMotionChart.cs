/*
 * Displays azimuth and elevation motion as two chart areas, each plotting actual, command and
 * error (actual minus command, on the secondary Y axis) against time. Callers on any thread pass
 * data batches to UpdateChartData and ClearChart, which post the work to the UI thread with
 * BeginInvoke. There, UpdateChartDataInternal appends decimated points and trims old ones to a
 * time window, and ClearChartInternal empties every series. DisplaySettlingTimeInternal scans the
 * plotted points backward and appends a settling-time result to each title. The _updating flag and
 * _queueCount link the caller side and the UI side so that, in stream mode, batches arriving
 * during a draw can be skipped.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.ToolkitUI.Properties;
using AlbeNex.LR.UI;

using AxisType = AlbeNex.LR.Core.AxisType;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    internal partial class DualAxisMotionChart : CLRFormBase, IMotionChart
    {
        /// <summary>
        /// Window placement applied on Load; only Left is clamped to the virtual screen there.
        /// </summary>
        private ChartLocation _location;
        private MotionSettings _motionSettings;       
        /// <summary>
        /// Used with BeginInvoke so that chart changes run on the UI thread whatever thread the
        /// caller is on.
        /// </summary>
        private delegate void UpdateChartDataDelegate(ITxnClrPositionStream data);
        private delegate void ClearChartDelegate();
        private delegate void DisplaySettlingTimeDelegate();
        /// <summary>
        /// True only while UpdateChartDataInternal runs; UpdateChartData reads it to decide whether
        /// a stream batch may be skipped.
        /// </summary>
        private bool _updating = false;
        /// <summary>
        /// Counts stream-mode batches that arrive while a draw is running; reset to 0 at the end of
        /// every draw.
        /// </summary>
        private int _queueCount = 0;
        /// <summary>
        /// Raw timestamp subtracted from every sample, so x values are times relative to it; set it
        /// before data arrives.
        /// </summary>
        private long _initialTimeStamp;

        public long InitialTimeStamp
        {
            set
            {
                _initialTimeStamp = value;
            }
        }

        /// <summary>
        /// Replaces the settings read on every update, clear and settling-time pass.
        /// </summary>
        public MotionSettings MotionSettings
        {
            set
            {
                _motionSettings = value;
            }
        }

        /// <summary>
        /// Ignored, because both axes are always drawn.
        /// </summary>
        public AxisType Axis
        {
            set
            {
                // do nothing,  a chart with both axes to display is used.
            }
        }

        /// <summary>
        /// These names match the six series the designer adds to chartControl.
        /// </summary>
        private readonly string[] ChartSeries = { "AzAct", "AzCmd", "AzErr", "ElAct", "ElCmd", "ElErr" };

        public DualAxisMotionChart(ChartLocation location, MotionSettings motionSettings)
        {
            InitializeComponent();
            _location = location;
            _motionSettings = motionSettings;
        }

        private void MotionChart_Load(object sender, EventArgs e)
        {
            // Clamps Left into the virtual screen. With a screen of Left 0 and Width 1920, a Left
            // of -50 becomes 0, and a Left of 2000 (past 1920) also becomes 0.
            _location.Left = SystemInformation.VirtualScreen.Left > _location.Left ?
                SystemInformation.VirtualScreen.Left : _location.Left;
            _location.Left = SystemInformation.VirtualScreen.Width + SystemInformation.VirtualScreen.Left < _location.Left ?
                SystemInformation.VirtualScreen.Left : _location.Left;

            Location = new Point(_location.Left, _location.Top);
            Size = new Size(_location.Width, _location.Height);
        }

        /// <summary>
        /// Keeps at least one of the two menu items checked. If the user unchecks the last one, the
        /// other is re-checked and this handler returns; that re-check raises CheckedChanged again,
        /// and the second run applies the visibility below.
        /// </summary>
        private void ToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            // Don't want to turn off both cmdActToolStripMenuItem and errToolStripMenuItem
            if (!cmdActToolStripMenuItem.Checked && !errToolStripMenuItem.Checked)
            {
                var toolStripMenuItem = sender as ToolStripMenuItem;
                if (toolStripMenuItem != null && toolStripMenuItem.Name == cmdActToolStripMenuItem.Name)
                {
                    errToolStripMenuItem.Checked = true;
                    return;
                }
                else if (toolStripMenuItem != null && toolStripMenuItem.Name == errToolStripMenuItem.Name)
                {
                    cmdActToolStripMenuItem.Checked = true;
                    return;
                }
            }

            chartControl.Series["AzAct"].Enabled = cmdActToolStripMenuItem.Checked;
            chartControl.Series["AzCmd"].Enabled = cmdActToolStripMenuItem.Checked;
            chartControl.Series["ElAct"].Enabled = cmdActToolStripMenuItem.Checked;
            chartControl.Series["ElCmd"].Enabled = cmdActToolStripMenuItem.Checked;
            chartControl.Series["ElErr"].Enabled = errToolStripMenuItem.Checked;
            chartControl.Series["AzErr"].Enabled = errToolStripMenuItem.Checked;
            // The error axis gets its own grid lines only when it is plotted alone; otherwise the
            // primary axis grid is used.
            chartControl.ChartAreas["AzChartArea"].AxisY2.MajorGrid.Enabled = !cmdActToolStripMenuItem.Checked;
            chartControl.ChartAreas["ElChartArea"].AxisY2.MajorGrid.Enabled = !cmdActToolStripMenuItem.Checked;
        }

        #region IMotionChart Members

        /// <summary>
        /// The interface members below just forward to the matching members of the form.
        /// </summary>
        event FormClosedEventHandler IMotionChart.FormClosed
        {
            add { FormClosed += value; }
            remove { FormClosed -= value; }
        }

        void IMotionChart.Show()
        {
            base.Show();
        }

        Point IMotionChart.Location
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

        Size IMotionChart.Size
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

        void IMotionChart.Close()
        {
            Close();
        }

        #endregion

        /// <summary>
        /// May be called from a non-UI thread; a null batch is rejected through MError.Throw.
        /// Outside stream mode, or when no draw is running, every batch is posted. During a draw,
        /// each new batch raises _queueCount, and only the batch whose count equals
        /// StreamingSkipCount is not posted. With a skip count of 3, the first two batches are
        /// posted and the third is dropped.
        /// </summary>
        public void UpdateChartData(ITxnClrPositionStream data)
        {
            if (data == null)
                MError.Throw("InvalidDataForChart");

            // if not in stream mode or the chart is not currently updating, update the chart with this batch
            if (!_motionSettings.StreamMode || _updating == false)
            {
                BeginInvoke(new UpdateChartDataDelegate(UpdateChartDataInternal), new object[] { data });
            }
            else
            {
                _queueCount++;
                if (_queueCount != _motionSettings.StreamingSkipCount)
                {
                    BeginInvoke(new UpdateChartDataDelegate(UpdateChartDataInternal), new object[] { data });
                }
            }
        }

        public void ClearChart()
        {
            BeginInvoke(new ClearChartDelegate(ClearChartInternal));
        }

        /// <summary>
        /// Adds one point per series for each sampled index and trims old points, with display
        /// updates suspended until the end.
        /// </summary>
        private void UpdateChartDataInternal(ITxnClrPositionStream data)
        {
            _updating = true;

            foreach (var series in chartControl.Series)
                series.Points.SuspendUpdates();

            // Decimation: with Size 1000 and DecimationRate 10, indexes 0, 10, …, 990 are used, so
            // each series gains 100 points.
            for (int i = 0; i < data.Size; i += _motionSettings.DecimationRate)
            {
                // Convert the units of TimeStamp to milliseconds
                double relativeTimeStamp = (data.TimeStamp[i] - _initialTimeStamp) / _motionSettings.StreamingSampleRate * 1000;

                chartControl.Series["AzAct"].Points.AddXY(relativeTimeStamp, data.AzEncoderAct[i]);
                chartControl.Series["AzCmd"].Points.AddXY(relativeTimeStamp, data.AzEncoderCmd[i]);
                chartControl.Series["AzErr"].Points.AddXY(relativeTimeStamp, data.AzEncoderAct[i] - data.AzEncoderCmd[i]);
                chartControl.Series["ElAct"].Points.AddXY(relativeTimeStamp, data.ElEncoderAct[i]);
                chartControl.Series["ElCmd"].Points.AddXY(relativeTimeStamp, data.ElEncoderCmd[i]);
                chartControl.Series["ElErr"].Points.AddXY(relativeTimeStamp, data.ElEncoderAct[i] - data.ElEncoderCmd[i]);

                // The trimming below tests the span of AzAct only. Removing index 0 from all six
                // series keeps their counts equal, which later code relies on when it indexes them
                // in step.
                if (_motionSettings.StreamMode)
                {
                    // remove old points if the difference between the first and last TimeStamp is greater 
                    // than _motionSettings.StreamingWindowTimeMSEC.  This results in a moving chart the represents 
                    // the last StreamingWindowTimeMSEC milliseconds.
                    double firstX = chartControl.Series["AzAct"].Points[0].XValue;
                    double lastX = chartControl.Series["AzAct"].Points[chartControl.Series["AzAct"].Points.Count - 1].XValue;
                    // With a window of 1000 ms, a first x of 0 and a last x of 1000.5, the first
                    // point of every series is removed, and the loop repeats until the span is
                    // within the window.
                    while (lastX - firstX > _motionSettings.StreamingWindowTimeMSEC)
                    {
                        foreach (var series in chartControl.Series)
                            series.Points.RemoveAt(0);
                        firstX = chartControl.Series["AzAct"].Points[0].XValue;
                    }
                }
                else
                {
                    // remove old points if the difference between the first and last data.TimeStamp is greater 
                    // than _motionSettings.MaxDisplayTimeMSEC. This limits the size of the points collections.
                    double firstX = chartControl.Series["AzAct"].Points[0].XValue;
                    double lastX = chartControl.Series["AzAct"].Points[chartControl.Series["AzAct"].Points.Count - 1].XValue;
                    while (lastX - firstX > _motionSettings.MaxDisplayTimeMSEC)
                    {
                        foreach (var series in chartControl.Series)
                            series.Points.RemoveAt(0);
                        firstX = chartControl.Series["AzAct"].Points[0].XValue;
                    }
                }
            }
            foreach (var series in chartControl.Series)
                series.Points.ResumeUpdates();

            // Recomputes the automatic axis ranges so that the view follows the new points.
            chartControl.ResetAutoValues();
            _updating = false;
            _queueCount = 0;
        }

        /// <summary>
        /// Removes all points and restores the plain titles, dropping any settling text that was
        /// appended.
        /// </summary>
        private void ClearChartInternal()
        {
            foreach (var series in chartControl.Series)
                series.Points.SuspendUpdates();

            // The loop tests only AzAct's count and removes one point from every series per pass,
            // so it depends on all series having the same length.
            while (chartControl.Series["AzAct"].Points.Count > 0)
            {
                foreach (var series in chartControl.Series)
                    series.Points.RemoveAt(series.Points.Count - 1);
            }

            chartControl.Titles["AzTitle"].Text = Resources.AzimuthTimeChartTitle;
            chartControl.Titles["ElTitle"].Text = Resources.ElevationTimeChartTitle;

            foreach (var series in chartControl.Series)
                series.Points.ResumeUpdates();
        }

        /// <summary>
        /// Does nothing unless ComputeSettlingTime is set.
        /// </summary>
        public void DisplaySettlingTime()
        {
            if (_motionSettings.ComputeSettlingTime)
            {
                BeginInvoke(new DisplaySettlingTimeDelegate(DisplaySettlingTimeInternal));
            }
        }

        /// <summary>
        /// Settling time per axis is the last time the error was outside the settle band minus the
        /// last time the command changed, both found by scanning backward from the newest point. If
        /// that out-of-band time falls within FailTimeMSEC of the end of logging, the axis is
        /// reported as not settled. Example: command change at 100 ms, last out-of-band at 350 ms,
        /// logging ends at 1000 ms, FailTimeMSEC 200: 650 is at least 200, so 250 ms is shown. An
        /// out-of-band time of 900 ms leaves only 100, so "did not settle" is shown.
        /// </summary>
        private void DisplaySettlingTimeInternal()
        {
            try
            {
                double azTimeCmdChanged = 0.0, elTimeCmdChanged = 0.0;
                bool azCmdChanged = false, elCmdChanged = false;

                // This for loop finds the point in time when the command position changed
                for (int j = chartControl.Series["AzCmd"].Points.Count - 1; j > 1; j--)
                {
                    // The scan runs down to index 2 and compares each point with the one before
                    // it. ElCmd is indexed with AzCmd's count, which relies on equal series
                    // lengths.
                    if (!azCmdChanged && chartControl.Series["AzCmd"].Points[j].YValues[0] !=
                        chartControl.Series["AzCmd"].Points[j - 1].YValues[0])
                    {
                        azTimeCmdChanged = chartControl.Series["AzCmd"].Points[j].XValue;
                        azCmdChanged = true;
                    }

                    if (!elCmdChanged && chartControl.Series["ElCmd"].Points[j].YValues[0] !=
                        chartControl.Series["ElCmd"].Points[j - 1].YValues[0])
                    {
                        elTimeCmdChanged = chartControl.Series["ElCmd"].Points[j].XValue;
                        elCmdChanged = true;
                    }

                    if (azCmdChanged && elCmdChanged)
                        break;
                }

                double azTimeBackInError = 0.0, elTimeBackInError = 0.0;
                // An axis whose command never changed starts as already found, so the error scan
                // ignores it.
                bool azBackInError = !azCmdChanged, elBackInError = !elCmdChanged;

                // If the command position changed during the actual motion loop logging
                // continue to look for the point in time when the actual position dropped
                // below the settling band.  Basically looking for the motion to settle
                // using new command position.  In the case of a spiral search or cone search
                // the command position will be a function of time.  This will truly show when
                // the actual position settled to the command.
                if (azCmdChanged || elCmdChanged)
                {
                    for (int j = chartControl.Series["AzErr"].Points.Count - 1; j > 1; j--)
                    {
                        if (!azBackInError && Math.Abs(chartControl.Series["AzErr"].Points[j].YValues[0]) >
                            _motionSettings.HgAzSettleBand)
                        {
                            azTimeBackInError = chartControl.Series["AzErr"].Points[j].XValue;
                            azBackInError = true;
                        }

                        if (!elBackInError && Math.Abs(chartControl.Series["ElErr"].Points[j].YValues[0]) >
                            _motionSettings.HgElSettleBand)
                        {
                            elTimeBackInError = chartControl.Series["ElErr"].Points[j].XValue;
                            elBackInError = true;
                        }

                        if (azBackInError && elBackInError)
                            break;
                    }
                }

                // need this value to determine if settling failed to happen before the motion stopped logging
                double stopLoggingTime = chartControl.Series["AzCmd"].Points[chartControl.Series["AzCmd"].Points.Count - 1].XValue;


                // A zero or negative difference means the error never left the band after the
                // command changed, so a not-applicable text is shown instead.
                if (azCmdChanged && azBackInError && azTimeBackInError - azTimeCmdChanged > 0.0)
                {
                    if (stopLoggingTime - azTimeBackInError < _motionSettings.FailTimeMSEC)
                    {
                        chartControl.Titles["AzTitle"].Text += " " + Resources.SettleTimeDidNotSettle;
                    }
                    else
                    {
                        // Append the difference in time from when the motion started until the actual position 
                        // stayed under the settling band to the chart header.
                        chartControl.Titles["AzTitle"].Text += " " + string.Format(Resources.SettleTime,
                            azTimeBackInError - azTimeCmdChanged);
                    }
                }
                else
                {
                    // Chart doesn't show that the command changed with the actual OR the command changed
                    // after the motion logging - can't determine settling value.
                    chartControl.Titles["AzTitle"].Text += " " + Resources.SettleTimeNAorLessThanZero;
                }

                // Do the same for the El chart
                if (elCmdChanged && elBackInError && elTimeBackInError - elTimeCmdChanged > 0.0)
                {
                    if (stopLoggingTime - elTimeBackInError < _motionSettings.FailTimeMSEC)
                    {
                        chartControl.Titles["ElTitle"].Text += " " + Resources.SettleTimeDidNotSettle;
                    }
                    else
                    {
                        chartControl.Titles["ElTitle"].Text += " " + string.Format(Resources.SettleTime,
                            elTimeBackInError - elTimeCmdChanged);
                    }
                }
                else
                {
                    chartControl.Titles["ElTitle"].Text += " " + Resources.SettleTimeNAorLessThanZero;
                }
            }
            // Place holder chart titles with out settle time value on any fatal exceptions
            catch
            {
                // Any exception, such as indexing the last point of an empty series, leaves both
                // titles at their plain text.
                chartControl.Titles["AzTitle"].Text = Resources.AzimuthTimeChartTitle;
                chartControl.Titles["ElTitle"].Text = Resources.ElevationTimeChartTitle;
            }
        }
    }
}
