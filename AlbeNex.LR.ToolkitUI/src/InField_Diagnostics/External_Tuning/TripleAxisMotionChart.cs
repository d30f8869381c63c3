/*
 * Plots commanded, actual and error encoder counts for three axes in three aligned chart areas,
 * and can report a settling time for each axis. Callers on any thread push ITxnClrPositionStream
 * batches through UpdateChartData, which hands them to UpdateChartDataInternal on the UI thread
 * via BeginInvoke. That method appends decimated samples as milliseconds since InitialTimeStamp
 * and trims the oldest points to a time window. ClearChart empties every series and restores the
 * titles. DisplaySettlingTime scans the plotted points backward and appends its result to each
 * title. The _updating and _queueCount fields are set on the UI thread and read by UpdateChartData
 * on the caller's thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI.Properties;
using AlbeNex.LR.Core;
using System.Windows.Forms.DataVisualization.Charting;

using AxisType = AlbeNex.LR.Core.AxisType;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// This class is primarily a simple Windows Form for displaying the contents of an ITxnClrPositionStream
    /// in a data display (publicly listed methods/props) the chart is not a purely general purpose chart that would display 
    /// any ITxnClrPositionStreamSource, it was designed to track Hardware traversal.
    /// </summary>
    internal partial class TripleAxisMotionChart : CLRFormBase, IMotionChart
    {
        /// <summary>
        /// Window placement; it is applied in MotionChart_Load, not in the constructor.
        /// </summary>
        private ChartLocation _location;
        private MotionSettings _motionSettings;
        /// <summary>
        /// Counts UpdateChartData calls that arrive in stream mode while an internal update is
        /// running; reset to zero when that update ends.
        /// </summary>
        private int _queueCount;
        private bool _updating;
        /// <summary>
        /// Subtracted from every raw timestamp so the X axis is measured from this moment; only
        /// points added after it is set use the new value.
        /// </summary>
        private long _initialTimeStamp;

        private readonly string[] ChartSeries = {"AzAct", "AzCmd", "AzErr",
                                                 "ElAct", "ElCmd", "ElErr", 
                                                 "FsAct", "FsCmd", "FsErr"};


        public long InitialTimeStamp
        {   
            set { _initialTimeStamp = value; }
        }

        public MotionSettings MotionSettings
        {
            set { _motionSettings = value; }
        }

        public AlbeNex.LR.Core.AxisType Axis
        {
            set { }
        }

        #region IMotionChart Explicit members
        /// <summary>
        /// These explicit interface members forward straight to the inherited Form members.
        /// </summary>
        event FormClosedEventHandler IMotionChart.FormClosed
        {
            add { this.FormClosed += value; }
            remove { this.FormClosed -= value; }
        }

        void IMotionChart.Show()
        {
            base.Show();
        }

        Point IMotionChart.Location
        {
            get { return base.Location; }
            set { base.Location = value; }
        }

        Size IMotionChart.Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }

        void IMotionChart.Close()
        {
            base.Close();
        }
        #endregion IMotionChart Explicit members
        
        #region Methods
        /// <summary>
        /// InitializeComponent must run first because it creates the chart, series and menu items
        /// the other methods look up by name.
        /// </summary>
        public TripleAxisMotionChart(ChartLocation location, MotionSettings motionSettings)
        {
            InitializeComponent();

            _location = location;

            _motionSettings = motionSettings;
        }

        private void MotionChart_Load(object sender, EventArgs e)
        {
            // Only the left edge is clamped. With VirtualScreen Left 0 and Width 1920, a Left of
            // -50 becomes 0, and a Left of 2500 also becomes 0 because it lies past 1920. Top,
            // Width and Height are used unchanged.
            _location.Left = SystemInformation.VirtualScreen.Left > _location.Left ?
                SystemInformation.VirtualScreen.Left : _location.Left;

            _location.Left = SystemInformation.VirtualScreen.Width + SystemInformation.VirtualScreen.Left < _location.Left ?
                SystemInformation.VirtualScreen.Left : _location.Left;

            this.Location = new Point(_location.Left, _location.Top);
            this.Size = new Size(_location.Width, _location.Height);
        }

        /// <summary>
        /// Shared by both menu items and keeps at least one group visible. If the last checked item
        /// is unchecked, the other item is rechecked. That raises CheckedChanged again and
        /// re-enters this method, which then applies visibility, so the outer call just returns.
        /// </summary>
        private void ToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            if (!cmdActToolStripMenuItem.Checked && !errToolStripMenuItem.Checked)
            {
                ToolStripMenuItem senderMenuItem = sender as ToolStripMenuItem;

                if (senderMenuItem != null && senderMenuItem.Name == cmdActToolStripMenuItem.Name)
                {
                    errToolStripMenuItem.Checked = true;
                    return;
                }

                if (senderMenuItem != null && senderMenuItem.Name == errToolStripMenuItem.Name)
                {
                    cmdActToolStripMenuItem.Checked = true;
                    return;
                }
            }

            chartControl.Series["AzAct"].Enabled = cmdActToolStripMenuItem.Checked;
            chartControl.Series["AzCmd"].Enabled = cmdActToolStripMenuItem.Checked;

            chartControl.Series["ElAct"].Enabled = cmdActToolStripMenuItem.Checked;
            chartControl.Series["ElCmd"].Enabled = cmdActToolStripMenuItem.Checked;

            chartControl.Series["FsAct"].Enabled = cmdActToolStripMenuItem.Checked;
            chartControl.Series["FsCmd"].Enabled = cmdActToolStripMenuItem.Checked;

            chartControl.Series["AzErr"].Enabled = errToolStripMenuItem.Checked;
            chartControl.Series["ElErr"].Enabled = errToolStripMenuItem.Checked;
            chartControl.Series["FsErr"].Enabled = errToolStripMenuItem.Checked;

            // The secondary-axis grid is shown only when the Cmd/Act series are hidden, so the
            // error plot gets gridlines when it stands alone.
            chartControl.ChartAreas["AzChartArea"].AxisY2.MajorGrid.Enabled = !cmdActToolStripMenuItem.Checked;
            chartControl.ChartAreas["ElChartArea"].AxisY2.MajorGrid.Enabled = !cmdActToolStripMenuItem.Checked;
            chartControl.ChartAreas["FsChartArea"].AxisY2.MajorGrid.Enabled = !cmdActToolStripMenuItem.Checked;
        }


        /// <summary>
        /// A null batch is reported through MError.Throw before anything is queued.
        /// </summary>
        public void UpdateChartData(ITxnClrPositionStream data)
        {
            if (data == null)
            {
                MError.Throw("InvalidDataForChart");
            }

            // While a UI update is still running, each call raises _queueCount. Only the call that
            // makes it equal StreamingSkipCount is dropped. With a skip count of 3, the first and
            // second calls are queued, the third is dropped, and later ones are queued again,
            // until the update resets the count.
            if (_motionSettings.StreamMode && _updating)
            {
                _queueCount++;

                if (_queueCount == _motionSettings.StreamingSkipCount)
                {
                    return;
                }
            }

            // BeginInvoke posts the work to the UI thread and returns without waiting, which needs
            // the form's window handle to exist.
            BeginInvoke(new UpdateChartDataDelegate(UpdateChartDataInternal), data);
        }

        public void ClearChart()
        {
            BeginInvoke(new ClearChartDelegate(ClearChartInternal));
        }

        private delegate void UpdateChartDataDelegate(ITxnClrPositionStream data);

        /// <summary>
        /// Point updates are suspended so the chart is not redrawn after every AddXY.
        /// DecimationRate is the loop step and must be at least 1 for the loop to advance.
        /// </summary>
        private void UpdateChartDataInternal(ITxnClrPositionStream data)
        {
            _updating = true;

            foreach (Series ser in chartControl.Series)
            {
                ser.Points.SuspendUpdates();
            }

            for (int i = 0; i < data.Size; i += _motionSettings.DecimationRate)
            {
                // StreamingSampleRate is used as timestamp counts per second. For example, a stamp
                // of 15000 with an initial stamp of 10000 and a rate of 5000 gives 5000 / 5000 *
                // 1000 = 1000 msec.
                double timestamp = (data.TimeStamp[i] - _initialTimeStamp) / (double) _motionSettings.StreamingSampleRate * 1000;

                chartControl.Series["AzAct"].Points.AddXY(timestamp, data.AzEncoderAct[i]);
                chartControl.Series["AzCmd"].Points.AddXY(timestamp, data.AzEncoderCmd[i]);
                // The error is Act minus Cmd, plotted against the secondary Y axis set up for the
                // Err series.
                chartControl.Series["AzErr"].Points.AddXY(timestamp, data.AzEncoderAct[i] - data.AzEncoderCmd[i]);

                chartControl.Series["ElAct"].Points.AddXY(timestamp, data.ElEncoderAct[i]);
                chartControl.Series["ElCmd"].Points.AddXY(timestamp, data.ElEncoderCmd[i]);
                chartControl.Series["ElErr"].Points.AddXY(timestamp, data.ElEncoderAct[i] - data.ElEncoderCmd[i]);

                chartControl.Series["FsAct"].Points.AddXY(timestamp, data.FsEncoderAct[i]);
                chartControl.Series["FsCmd"].Points.AddXY(timestamp, data.FsEncoderCmd[i]);
                chartControl.Series["FsErr"].Points.AddXY(timestamp, data.FsEncoderAct[i] - data.FsEncoderCmd[i]);

                // After each sample, the oldest point is removed from all nine series together
                // while the AzAct span exceeds the window. Stream mode uses
                // StreamingWindowTimeMSEC; otherwise MaxDisplayTimeMSEC applies. Every series
                // gains one point per sample, so removing index 0 from each keeps them aligned.
                // The newest point always survives, because its own span is zero.
                if (_motionSettings.StreamMode)
                {
                    double firstTime = chartControl.Series["AzAct"].Points[0].XValue;
                    double lastTime = chartControl.Series["AzAct"].Points[chartControl.Series["AzAct"].Points.Count - 1].XValue;

                    while ((lastTime - firstTime) > _motionSettings.StreamingWindowTimeMSEC)
                    {
                        foreach(Series ser in chartControl.Series)
                        {
                            ser.Points.RemoveAt(0);
                        }
                        
                        firstTime = chartControl.Series["AzAct"].Points[0].XValue;
                    }
                }
                else
                {
                    double firstTime = chartControl.Series["AzAct"].Points[0].XValue;
                    double lastTime = chartControl.Series["AzAct"].Points[chartControl.Series["AzAct"].Points.Count - 1].XValue;

                    while ((lastTime - firstTime) > _motionSettings.MaxDisplayTimeMSEC)
                    {
                        foreach (Series ser in chartControl.Series)
                        {
                            ser.Points.RemoveAt(0);
                        }
                        
                        firstTime = chartControl.Series["AzAct"].Points[0].XValue;
                    }
                }
            }

            foreach (Series ser in chartControl.Series)
            {
                ser.Points.ResumeUpdates();
            }

            // Recomputes the automatic axis ranges from the points that remain after adding and
            // trimming.
            chartControl.ResetAutoValues();

            // Clearing these lets UpdateChartData start counting queued calls from zero again.
            _updating = false;
            _queueCount = 0;
        }

        private delegate void ClearChartDelegate();

        /// <summary>
        /// Points are removed from the end of every series in lockstep. The loop is governed by the
        /// AzAct count, so it relies on all series having equal counts.
        /// </summary>
        private void ClearChartInternal()
        {
            foreach(Series ser in chartControl.Series)
            {
                ser.Points.SuspendUpdates();
            }

            while (chartControl.Series["AzAct"].Points.Count > 0)
            {
                foreach(Series ser in chartControl.Series)
                {
                    ser.Points.RemoveAt(ser.Points.Count - 1);
                }
  
            }

            // Restoring the resource titles drops any settling-time text appended by
            // DisplaySettlingTimeInternal.
            chartControl.Titles["AzTitle"].Text = Resources.AzimuthTimeChartTitle;
            chartControl.Titles["ElTitle"].Text = Resources.ElevationTimeChartTitle;
            chartControl.Titles["FsTitle"].Text = Resources.FocusStageTimeChartTitle;

            foreach(Series ser in chartControl.Series)
            {
                ser.Points.ResumeUpdates();
            }
        }

        private delegate void DisplaySettlingTimeDelegate();

        /// <summary>
        /// Nothing is posted unless ComputeSettlingTime is set.
        /// </summary>
        public void DisplaySettlingTime()
        {
            if (_motionSettings.ComputeSettlingTime)
            {
                BeginInvoke(new DisplaySettlingTimeDelegate(DisplaySettlingTimeInternal));
            }

        }

        /// <summary>
        /// The start time for an axis is the latest point where its Cmd value differs from the
        /// previous point, found by scanning backward. The scan stops at index 2, comparing it with
        /// index 1, so point 0 is never compared. The AzCmd count bounds the El and Fs scans as
        /// well, relying on equal series lengths.
        /// </summary>
        private void DisplaySettlingTimeInternal()
        {
            double startTimeAz = 0;
            double startTimeEl = 0;
            double startTimeFs = 0;

            bool startTimeAzAssigned = false;
            bool startTimeElAssigned = false;
            bool startTimeFsAssigned = false;

            for (int i = chartControl.Series["AzCmd"].Points.Count - 1; i > 1; i--)
            {
                if (!startTimeAzAssigned && chartControl.Series["AzCmd"].Points[i].YValues[0] != chartControl.Series["AzCmd"].Points[i - 1].YValues[0])
                {
                    startTimeAz = chartControl.Series["AzCmd"].Points[i].XValue;
                    startTimeAzAssigned = true;
                }

                if (!startTimeElAssigned && chartControl.Series["ElCmd"].Points[i].YValues[0] != chartControl.Series["ElCmd"].Points[i - 1].YValues[0])
                {
                    startTimeEl = chartControl.Series["ElCmd"].Points[i].XValue;
                    startTimeElAssigned = true;
                }

                if (!startTimeFsAssigned && chartControl.Series["FsCmd"].Points[i].YValues[0] != chartControl.Series["FsCmd"].Points[i - 1].YValues[0])
                {
                    startTimeFs = chartControl.Series["FsCmd"].Points[i].XValue;
                    startTimeFsAssigned = true;
                }

                if (startTimeAzAssigned && startTimeElAssigned && startTimeFsAssigned)
                {
                    break;
                }
            }

            double endTimeAz = 0;
            double endTimeEl = 0;
            double endTimeFs = 0;

            // An axis with no command change starts as already assigned, so the error scan skips
            // it. The error scan finds, for each axis, the latest point whose absolute error
            // exceeds that axis's settle band.
            bool endTimeAzAssigned = !startTimeAzAssigned;
            bool endTimeElAssigned = !startTimeElAssigned;
            bool endTimeFsAssigned = !startTimeFsAssigned;

            if (startTimeAzAssigned || startTimeElAssigned || startTimeFsAssigned)
            {
                for (int i = chartControl.Series["AzErr"].Points.Count - 1; i > 1; i--)
                {
                    if (!endTimeAzAssigned && Math.Abs(chartControl.Series["AzErr"].Points[i].YValues[0]) > _motionSettings.HgAzSettleBand)
                    {
                        endTimeAz = chartControl.Series["AzErr"].Points[i].XValue;
                        endTimeAzAssigned = true;
                    }

                    if (!endTimeElAssigned && Math.Abs(chartControl.Series["ElErr"].Points[i].YValues[0]) > _motionSettings.HgElSettleBand)
                    {
                        endTimeEl = chartControl.Series["ElErr"].Points[i].XValue;
                        endTimeElAssigned = true;
                    }

                    if (!endTimeFsAssigned && Math.Abs(chartControl.Series["FsErr"].Points[i].YValues[0]) > _motionSettings.HgFsSettleBand)
                    {
                        endTimeFs = chartControl.Series["FsErr"].Points[i].XValue;
                        endTimeFsAssigned = true;
                    }

                    if (endTimeAzAssigned && endTimeElAssigned && endTimeFsAssigned)
                    {
                        break;
                    }
                }
            }

            double lastTime = chartControl.Series["AzCmd"].Points[chartControl.Series["AzCmd"].Points.Count - 1].XValue;

            // Example: start 100, end 350, lastTime 1000, FailTimeMSEC 500. Since 1000 - 350 = 650
            // is not below 500, a settle time of 250 is shown. With lastTime 700, 350 < 500 gives
            // the did-not-settle text. No start, or an end not after the start, gives the N/A
            // text. Titles are appended with +=, so repeated calls without ClearChart accumulate
            // text.
            if (startTimeAzAssigned && endTimeAzAssigned && ((endTimeAz - startTimeAz) > 0))
            {
                if (lastTime - endTimeAz < _motionSettings.FailTimeMSEC)
                {
                    chartControl.Titles["AzTitle"].Text += " " + Resources.SettleTimeDidNotSettle;
                }
                else
                {
                    chartControl.Titles["AzTitle"].Text += " " + string.Format(Resources.SettleTime, endTimeAz - startTimeAz);
                }

            }
            else
            {
                chartControl.Titles["AzTitle"].Text += " " + Resources.SettleTimeNAorLessThanZero;
            }

            if (startTimeElAssigned && endTimeElAssigned && ((endTimeEl - startTimeEl) > 0))
            {
                if (lastTime - endTimeEl < _motionSettings.FailTimeMSEC)
                {
                    chartControl.Titles["ElTitle"].Text += " " + Resources.SettleTimeDidNotSettle;
                }
                else
                {
                    chartControl.Titles["ElTitle"].Text += " " + string.Format(Resources.SettleTime, endTimeEl - startTimeEl);
                }
            }
            else
            {
                chartControl.Titles["ElTitle"].Text += " " + Resources.SettleTimeNAorLessThanZero;
            }

            if (startTimeFsAssigned && endTimeFsAssigned && ((endTimeFs - startTimeFs) > 0))
            {
                if (lastTime - endTimeFs < _motionSettings.FailTimeMSEC)
                {
                    chartControl.Titles["FsTitle"].Text += " " + Resources.SettleTimeDidNotSettle;
                }
                else
                {
                    chartControl.Titles["FsTitle"].Text += " " + string.Format(Resources.SettleTime, endTimeFs - startTimeFs);
                }
            }
            else
            {
                chartControl.Titles["FsTitle"].Text += " " + Resources.SettleTimeNAorLessThanZero;
            }
        }
        #endregion Methods
    }
}
