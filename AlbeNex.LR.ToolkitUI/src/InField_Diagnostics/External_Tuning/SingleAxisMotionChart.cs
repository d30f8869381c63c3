/*
 * Plots one axis's actual, command and error positions against time in milliseconds, fed either by
 * a fixed capture (MeiTimeMotionData) or by position stream batches. The public update, clear and
 * settling-time methods post their work to the UI thread with BeginInvoke, so callers need not be
 * on it; the matching Internal methods then edit the three designer series "Act", "Cmd" and "Err".
 * The stream path trims old points to a time window, and shares _updating and _queueCount with the
 * public methods to drop some batches while an update is running. DisplaySettlingTime reads back
 * whatever is plotted and appends its result to the chart title, which ClearChart resets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.ToolkitUI.Properties;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    internal partial class SingleAxisMotionChart : CLRFormBase, IMotionChart
    {
        /// <summary>
        /// Each delegate matches the signature of one Internal method, so BeginInvoke can marshal
        /// that call with its argument onto the UI thread.
        /// </summary>
        delegate void UpdateChartDataSingleAxisMotionDataDelegate(MeiTimeMotionData data);
        delegate void UpdateChartITxnClrPositionStreamDataDelegate(ITxnClrPositionStream data);
        delegate void ClearChartDelegate();
        delegate void DisplaySettlingTimeDelegate();

        /// <summary>
        /// Saved window bounds applied in MotionChart_Load; only Left is adjusted to the virtual
        /// screen before use.
        /// </summary>
        private ChartLocation _location;
        private MotionSettings _motionSettings;
        /// <summary>
        /// Picks titles, axis labels and the settling band; the Axis setter changes it and
        /// refreshes the titles in the same step.
        /// </summary>
        private AxisType _axis = AxisType.Az;

        /// <summary>
        /// Set to true by the stream Internal method while it runs on the UI thread, and read by
        /// the public update methods on the caller's thread to decide whether to count and skip a
        /// batch.
        /// </summary>
        private bool _updating;
        /// <summary>
        /// Counts batches that arrive while a stream update is running; reset to 0 only at the end
        /// of the stream Internal method.
        /// </summary>
        private int _queueCount;
        /// <summary>
        /// Subtracted from every stream time stamp so stream times are measured from this point.
        /// </summary>
        private long _initialTimeStamp;
        /// <summary>
        /// True after a fixed capture and false after a stream batch; in
        /// DisplaySettlingTimeInternal it decides whether the Az/El settle band is scaled by
        /// CountsToDegree.
        /// </summary>
        private bool _convertCountsToDegree;
        /// <summary>
        /// When true, Az and El use the degree and millidegree labels; Fs always uses counts.
        /// </summary>
        private bool _isMei;

        public long InitialTimeStamp { set { _initialTimeStamp = value; } }

        public MotionSettings MotionSettings { set { _motionSettings = value; } }

        /// <summary>
        /// Axis to be displayed on the chart.
        /// </summary>
        public AxisType Axis
        {
            // SetupTitle writes chart titles, so this setter touches controls; the fixed capture
            // path sets it from inside the posted UI thread update.
            set
            {
                _axis = value;
                SetupTitle();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SingleAxisMotionChart(ChartLocation location, MotionSettings motionSettings, bool isMei)
        {
            // Must run first because it creates chartControl and the menu items that the rest of
            // the class uses.
            InitializeComponent();
            _location = location;
            _motionSettings = motionSettings;
            _isMei = isMei;
        }
 
        /// <summary>
        /// Keeps Left inside the virtual screen. With a screen Left of 0 and Width of 1920, a saved
        /// Left of -50 becomes 0, and a saved Left of 2000 also becomes 0 (the left edge, not the
        /// right); Top, Width and Height are used as saved.
        /// </summary>
        private void MotionChart_Load(object sender, EventArgs e)
        {
            _location.Left = (SystemInformation.VirtualScreen.Left > _location.Left) ? SystemInformation.VirtualScreen.Left : _location.Left;
            _location.Left = ((SystemInformation.VirtualScreen.Width + SystemInformation.VirtualScreen.Left) < _location.Left) ? SystemInformation.VirtualScreen.Left : _location.Left;
            Location = new Point(_location.Left, _location.Top);
            Size = new Size(_location.Width, _location.Height);
        }

        /// <summary>
        /// Method to show / hide each sseries.
        /// </summary>
        private void ToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            // Keeps at least one group visible. If Err is already off and the user unchecks
            // Command / Actual, Err is re-checked; that raises CheckedChanged again, and the
            // nested call applies the visibility (Act and Cmd off, Err on) before this call
            // returns.
            if (!cmdActToolStripMenuItem.Checked && !errToolStripMenuItem.Checked)
            {
                ToolStripMenuItem item = sender as ToolStripMenuItem;
                if (item != null && item.Name == cmdActToolStripMenuItem.Name)
                {
                    errToolStripMenuItem.Checked = true;
                    return;
                }
                else if (item != null && item.Name == errToolStripMenuItem.Name)
                {
                    cmdActToolStripMenuItem.Checked = true;
                    return;
                }
            }
            chartControl.Series["Act"].Enabled = cmdActToolStripMenuItem.Checked;
            chartControl.Series["Cmd"].Enabled = cmdActToolStripMenuItem.Checked;
            chartControl.Series["Err"].Enabled = errToolStripMenuItem.Checked;

            // The secondary axis grid is shown only when Err is plotted alone, so the error axis
            // still has gridlines.
            chartControl.ChartAreas["ChartArea"].AxisY2.MajorGrid.Enabled = !cmdActToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Public method to update chart when CaptureType is Fixed.
        /// </summary>
        public void UpdateChartData(MeiTimeMotionData data)
        {
            // Null data is reported through MError.Throw with the key InvalidDataForChart.
            if (data == null)
                MError.Throw("InvalidDataForChart");

            // Batches are posted directly unless stream mode is on and a stream update is running.
            // In that case each call increments the counter, and only the call whose count equals
            // StreamingSkipCount is dropped. With a skip count of 3, calls 1 and 2 are posted, 3
            // is dropped and 4 onward are posted until the next reset.
            if (!_motionSettings.StreamMode || !_updating)
            {
                BeginInvoke(new UpdateChartDataSingleAxisMotionDataDelegate(UpdateChartDataSingleAxisMotionDataInternal), new object[] { data });
            }
            else
            {
                _queueCount++;

                if (_queueCount == _motionSettings.StreamingSkipCount)
                {
                    return;
                }
                BeginInvoke(new UpdateChartDataSingleAxisMotionDataDelegate(UpdateChartDataSingleAxisMotionDataInternal), new object[] { data });
            }
        }

        /// <summary>
        /// Public method to update chart when CaptureType is Stream.
        /// </summary>
        public void UpdateChartData(ITxnClrPositionStream data)
        {
            if (data == null)
                MError.Throw("InvalidDataForChart");

            // Same skip rule as the fixed capture overload, using the shared _updating and
            // _queueCount.
            if (!_motionSettings.StreamMode || !_updating)
            {
                BeginInvoke(new UpdateChartITxnClrPositionStreamDataDelegate(UpdateChartITxnClrPositionStreamDataInternal), new object[] { data });
            }
            else
            {
                _queueCount++;

                if (_queueCount == _motionSettings.StreamingSkipCount)
                {
                    return;
                }
                BeginInvoke(new UpdateChartITxnClrPositionStreamDataDelegate(UpdateChartITxnClrPositionStreamDataInternal), new object[] { data });
            }
        }

        /// <summary>
        /// Public method to erase chart.
        /// </summary>
        public void ClearChart()
        {
            // Queued behind any updates already posted, so points sent earlier are added before
            // the clear runs.
            BeginInvoke(new ClearChartDelegate(ClearChartInternal));
        }

        /// <summary>
        /// Suspending the three point collections batches the adds so the chart redraws once on
        /// ResumeUpdates. Points are appended to any already plotted; nothing is removed here.
        /// </summary>
        private void UpdateChartDataSingleAxisMotionDataInternal(MeiTimeMotionData data)
        {
            chartControl.Series["Act"].Points.SuspendUpdates();
            chartControl.Series["Cmd"].Points.SuspendUpdates();
            chartControl.Series["Err"].Points.SuspendUpdates();

            _convertCountsToDegree = true;
            Axis = data.Axis;

            using (IEnumerator<double> itX = data.XData.GetEnumerator())
            using (IEnumerator<double> itAct = data.ActData.GetEnumerator())
            using (IEnumerator<double> itCmd = data.CmdData.GetEnumerator())
            using (IEnumerator<double> itErr = data.ErrData.GetEnumerator())
            {
                // Stops at the shortest of the four sequences. X is a sample index turned into
                // milliseconds: index 500 at a SampleRate of 1000 gives 500 ms.
                while (itX.MoveNext() && itAct.MoveNext() && itCmd.MoveNext() && itErr.MoveNext())
                {
                    double x = (itX.Current / _motionSettings.SampleRate) * 1000.0;    // Convert to msec
                    chartControl.Series["Act"].Points.AddXY(x, itAct.Current);
                    chartControl.Series["Cmd"].Points.AddXY(x, itCmd.Current);
                    chartControl.Series["Err"].Points.AddXY(x, itErr.Current);
                }
            }

            chartControl.Series["Act"].Points.ResumeUpdates();
            chartControl.Series["Cmd"].Points.ResumeUpdates();
            chartControl.Series["Err"].Points.ResumeUpdates();
        }

        private void UpdateChartITxnClrPositionStreamDataInternal(ITxnClrPositionStream data)
        {
            _updating = true;
            chartControl.Series["Act"].Points.SuspendUpdates();
            chartControl.Series["Cmd"].Points.SuspendUpdates();
            chartControl.Series["Err"].Points.SuspendUpdates();

            _convertCountsToDegree = false;
            // The plotted axis comes from NmMotionChart, not _axis, and error is computed here as
            // actual minus command.
            for (int i = 0; i < data.Size; i++)
            {
                // Example: stamp 2500, initial stamp 500 and StreamingSampleRate 2000 give (2000 /
                // 2000) * 1000 = 1000 ms.
                double x = (double)(data.TimeStamp[i] - _initialTimeStamp) / _motionSettings.StreamingSampleRate * 1000.0;    // Convert to msec
                switch (_motionSettings.NmMotionChart)
                {
                    case NmMotionChartOption.Az:
                        chartControl.Series["Act"].Points.AddXY(x, data.AzEncoderAct[i]);
                        chartControl.Series["Cmd"].Points.AddXY(x, data.AzEncoderCmd[i]);
                        chartControl.Series["Err"].Points.AddXY(x, data.AzEncoderAct[i] - data.AzEncoderCmd[i]);
                        break;
                    case NmMotionChartOption.El:
                        chartControl.Series["Act"].Points.AddXY(x, data.ElEncoderAct[i]);
                        chartControl.Series["Cmd"].Points.AddXY(x, data.ElEncoderCmd[i]);
                        chartControl.Series["Err"].Points.AddXY(x, data.ElEncoderAct[i] - data.ElEncoderCmd[i]);
                        break;
                    case NmMotionChartOption.Fs:
                        chartControl.Series["Act"].Points.AddXY(x, data.FsEncoderAct[i]);
                        chartControl.Series["Cmd"].Points.AddXY(x, data.FsEncoderCmd[i]);
                        chartControl.Series["Err"].Points.AddXY(x, data.FsEncoderAct[i] - data.FsEncoderCmd[i]);
                        break;
                }

                // After each sample, the oldest points are dropped from all three series until the
                // Act span fits the window (StreamingWindowTimeMSEC in stream mode,
                // MaxDisplayTimeMSEC otherwise). Act's x values stand for all three because the
                // series are added to and removed from in lockstep. With a 5000 ms window, a span
                // of 0 to 5000.5 loses its first point.
                if (_motionSettings.StreamMode)
                {
                    double xFirst = chartControl.Series["Act"].Points[0].XValue;
                    double xLast = chartControl.Series["Act"].Points[chartControl.Series["Act"].Points.Count - 1].XValue;
                    while ((xLast - xFirst) > _motionSettings.StreamingWindowTimeMSEC)
                    {
                        chartControl.Series["Act"].Points.RemoveAt(0);
                        chartControl.Series["Cmd"].Points.RemoveAt(0);
                        chartControl.Series["Err"].Points.RemoveAt(0);
                        xFirst = chartControl.Series["Act"].Points[0].XValue;
                    }
                }
                else
                {
                    double xFirst = chartControl.Series["Act"].Points[0].XValue;
                    double xLast = chartControl.Series["Act"].Points[chartControl.Series["Act"].Points.Count - 1].XValue;
                    while ((xLast - xFirst) > _motionSettings.MaxDisplayTimeMSEC)
                    {
                        chartControl.Series["Act"].Points.RemoveAt(0);
                        chartControl.Series["Cmd"].Points.RemoveAt(0);
                        chartControl.Series["Err"].Points.RemoveAt(0);
                        xFirst = chartControl.Series["Act"].Points[0].XValue;
                    }
                }
            }
            chartControl.Series["Act"].Points.ResumeUpdates();
            chartControl.Series["Cmd"].Points.ResumeUpdates();
            chartControl.Series["Err"].Points.ResumeUpdates();

            // Recomputes the automatic axis ranges after points were removed from the front.
            chartControl.ResetAutoValues();

            // Clearing both here lets the next stream batch be posted directly, and restarts skip
            // counting.
            _updating = false;
            _queueCount = 0;
        }

        private void ClearChartInternal()
        {
            chartControl.Series["Act"].Points.SuspendUpdates();
            chartControl.Series["Cmd"].Points.SuspendUpdates();
            chartControl.Series["Err"].Points.SuspendUpdates();

            // Uses Act's count for all three series, relying on them holding equal numbers of
            // points.
            while (chartControl.Series["Act"].Points.Count > 0)
            {
                chartControl.Series["Act"].Points.RemoveAt(chartControl.Series["Act"].Points.Count - 1);
                chartControl.Series["Cmd"].Points.RemoveAt(chartControl.Series["Cmd"].Points.Count - 1);
                chartControl.Series["Err"].Points.RemoveAt(chartControl.Series["Err"].Points.Count - 1);
            }

            // Restores the base title, dropping any settling time text appended earlier.
            SetupTitle();
            chartControl.Series["Act"].Points.ResumeUpdates();
            chartControl.Series["Cmd"].Points.ResumeUpdates();
            chartControl.Series["Err"].Points.ResumeUpdates();
        }

        /// <summary>
        /// Az and El labels depend on _isMei; Fs always uses counts; any other axis value blanks
        /// the title and both axis titles.
        /// </summary>
        private void SetupTitle()
        {
            switch (_axis)
            {
                case AxisType.Az:
                    chartControl.Titles["Title"].Text = Resources.AzimuthTimeChartTitle;
                    chartControl.ChartAreas["ChartArea"].AxisY.Title = _isMei ? Resources.PositionDegLabel : Resources.PositionCntLabel;
                    chartControl.ChartAreas["ChartArea"].AxisY2.Title = _isMei ? Resources.ErrorMdegLabel : Resources.ErrorCntLabel;
                    break;
                case AxisType.El:
                    chartControl.Titles["Title"].Text = Resources.ElevationTimeChartTitle;
                    chartControl.ChartAreas["ChartArea"].AxisY.Title = _isMei ? Resources.PositionDegLabel : Resources.PositionCntLabel;
                    chartControl.ChartAreas["ChartArea"].AxisY2.Title = _isMei ? Resources.ErrorMdegLabel : Resources.ErrorCntLabel;
                    break;
                case AxisType.Fs:
                    chartControl.Titles["Title"].Text = Resources.FocusStageTimeChartTitle;
                    chartControl.ChartAreas["ChartArea"].AxisY.Title = Resources.PositionCntLabel;
                    chartControl.ChartAreas["ChartArea"].AxisY2.Title = Resources.ErrorCntLabel;
                    break;
                default:
                    chartControl.Titles["Title"].Text = String.Empty;
                    chartControl.ChartAreas["ChartArea"].AxisY.Title = String.Empty;
                    chartControl.ChartAreas["ChartArea"].AxisY2.Title = String.Empty;
                    break;
            }
        }

        /// <summary>
        /// Method to compute & display Settling Time
        /// </summary>
        public void DisplaySettlingTime()
        {
            // Nothing is posted unless ComputeSettlingTime is set.
            if(_motionSettings.ComputeSettlingTime)
            BeginInvoke(new DisplaySettlingTimeDelegate(DisplaySettlingTimeInternal));
        }
        /// <summary>
        /// Method to compute & display Settling Time
        /// </summary>
        private void DisplaySettlingTimeInternal()
        {
            // Scans Cmd backward for the last sample whose value differs from the one before it;
            // its x is when the command last moved. The loop stops at index 2, so points 0 and 1
            // are never compared.
            double lastCmdMoveTimeMSEC = 0;
            bool chkCmdMove = false;
            for (int i = chartControl.Series["Cmd"].Points.Count-1; i > 1; i--)
            {
                if (!chkCmdMove && chartControl.Series["Cmd"].Points[i].YValues[0] != chartControl.Series["Cmd"].Points[i - 1].YValues[0])
                {
                    lastCmdMoveTimeMSEC = chartControl.Series["Cmd"].Points[i].XValue;
                    chkCmdMove = true;
                    break;
                }
            }

            double lastErrMoveTimeMSEC = 0;
            // Starts as true when the command never moved, and as false when it did.
            bool chkErrMove = !chkCmdMove;  // If the stage did not move no need to evaluate err value threshold
            // Stays 1 for an axis not listed. With conversion, a CountsToDegree of 0.0001 and an
            // Az band of 50 give 0.0001 * 50 * 1000 = 5.
            double settlingBand = 1;
            switch (_axis)
            {
                case AxisType.Az:
                    settlingBand = _convertCountsToDegree ? _motionSettings.CountsToDegree * _motionSettings.HgAzSettleBand * 1000.0 : _motionSettings.HgAzSettleBand;
                    break;
                case AxisType.El:
                    settlingBand = _convertCountsToDegree ? _motionSettings.CountsToDegree * _motionSettings.HgElSettleBand * 1000.0 : _motionSettings.HgElSettleBand;
                    break;
                case AxisType.Fs:
                    settlingBand = _motionSettings.HgFsSettleBand;
                    break;
            }

            if (chkCmdMove)
            {
                // Scans Err backward for the last sample whose absolute value exceeds the band;
                // its x is when the error last left the band.
                for (int i = chartControl.Series["Err"].Points.Count - 1; i > 1; i--)
                {
                    if (!chkErrMove && Math.Abs(chartControl.Series["Err"].Points[i].YValues[0]) > settlingBand)
                    {
                        lastErrMoveTimeMSEC = chartControl.Series["Err"].Points[i].XValue;
                        chkErrMove = true;
                        break;
                    }
                }
            }

            // Settling time is last error excursion minus last command move. Example: command
            // stops at 100 ms, error last leaves the band at 130 ms and the data ends at 1000 ms;
            // with a FailTimeMSEC of 200, 870 is not below 200, so 30 ms is shown. If no excursion
            // is found, the excursion time stays 0 and the not-applicable text is used. Text is
            // appended each call until the title is reset.
            double finalTimeMSEC = chartControl.Series["Cmd"].Points[chartControl.Series["Cmd"].Points.Count - 1].XValue;
            if (chkCmdMove && chkErrMove && lastErrMoveTimeMSEC - lastCmdMoveTimeMSEC > 0)
            {
                if ((finalTimeMSEC - lastErrMoveTimeMSEC) < _motionSettings.FailTimeMSEC)
                    chartControl.Titles["Title"].Text += @" " + Resources.SettleTimeDidNotSettle;
                else
                    chartControl.Titles["Title"].Text += @" " + String.Format(Resources.SettleTime, lastErrMoveTimeMSEC - lastCmdMoveTimeMSEC);
            }
            else
                chartControl.Titles["Title"].Text += " " + Resources.SettleTimeNAorLessThanZero;
        }

        #region Interface Implementation
 
        /// <summary>
        /// Explicit interface members forward to the inherited Form members, so callers holding
        /// only an IMotionChart can show, place, size and close the window.
        /// </summary>
        event FormClosedEventHandler IMotionChart.FormClosed
        {
            add { FormClosed += value; }
            remove { FormClosed -= value; }
        }

        void IMotionChart.Show()
        {
            Show();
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
    }
}
