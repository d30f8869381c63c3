/*
 * Shows a window that turns batches of stare-scan range samples into an acceleration trace and its
 * spectrum. Each new range is differenced with the previous one to give a velocity, and each
 * velocity with the previous one to give an acceleration, which is plotted on a scrolling strip
 * chart and buffered. When the buffer holds _fftSize values it is Hamming-windowed and
 * transformed, and the dB spectrum, its five largest bins and an optional text-file snapshot are
 * produced. The buffer then slides forward by _clearSize so that successive spectra overlap.
 * Public entry points queue their work with BeginInvoke, so all buffers and chart state are
 * handled on the form's thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using DSPLib;
using System.Numerics;
using System.IO;

namespace AlbeNex.LR.UI6
{
	public class StareFFT : Form
	{
        private FFT _fft;

        /// <summary>
        /// Toggled after every differenced sample and reset to false when a new sequence starts, so
        /// the sign applied to the range difference alternates from sample to sample.
        /// </summary>
        private bool _flipSign;

        /// <summary>Number of iterations for streaming window</summary>
		private int _streamingWindowIterations = 4000;

		/// <summary>Number of samples for FFT</summary>
        private int _fftSize = 4096;

        /// <summary>Number of samples to skip after each FFT</summary>
        private int _clearSize = 512;

        /// <summary>
        /// NaN means no earlier sample, so the next range only seeds this value and yields no
        /// velocity.
        /// </summary>
        private double _prevRange = double.NaN;
        /// <summary>Previous velocity</summary>
		private double _prevVel = double.NaN;
        /// <summary>Time stamp counter variable</summary>
        private int _timeStamp;

        /// <summary>
        /// Trimmed together with _dopplerAcc after each FFT. After a fresh start it holds two more
        /// entries than _dopplerAcc, because the first two ranges produce no acceleration.
        /// </summary>
        private List<double> _range = new List<double>();
        private List<double> _dopplerAcc = new List<double>();

        /// <summary>
        /// Velocity = range difference * this ratio * _waveLength / 4; e.g. a difference of 0.001
        /// gives 0.001 * 1875000 * 1.55e-6 / 4 ≈ 7.27e-4.
        /// </summary>
        private double _freqRangeRatio = 1875000.0;
        /// <summary>
        /// In Hz: multiplies velocity differences into acceleration and sets the frequency of each
        /// FFT bin.
        /// </summary>
        private double _sampleRate = 4000;
        private double _waveLength = 1.55 * 1e-6;

        /// <summary>
        /// One-shot request set by the Write To File button and cleared by the next FFT, which does
        /// the write.
        /// </summary>
        private bool _writeToFile;
        private bool _paused;
        /// <summary>
        /// Staging copies for WriteToFile. They are emptied after each write and also when no log
        /// folder exists.
        /// </summary>
        private List<double> _rangeToWrite = new List<double>();
        private List<double> _dopplerAccToWrite = new List<double>();

        private List<double> _dopplerAccFftBinToWrite = new List<double>();
        private List<double> _dopplerAccFftMagToWrite = new List<double>();

        private string _logFolder;

        /// <summary>
        /// Spectrum y-axis limits in dB, kept in step with the Min/Max boxes by ValidateMinMax.
        /// Only the constructor and ButtonOK_Click apply them to the chart.
        /// </summary>
        private int _minFftYaxis = -60;
        private int _maxFftYaxis = 20;

        private System.ComponentModel.IContainer components;
        private Chart StareAcc;
        private Chart StareAccFft;
        private Button btnSetWindowSize;
        private TextBox txtWindowLen;
        private Label label2;
        private Button buttonWriteToFile;
        private ListView listViewPeaks;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Label label3;
        private Label label5;
        private TextBox textBoxMax;
        private TextBox textBoxMin;
        private Button buttonOK;

        public StareFFT(double freqRangeRatio, int fftSize = 4096)
		{
			InitializeComponent();

            StareAccFft.ChartAreas[0].AxisX.LabelStyle.Format = "#.##";
            StareAccFft.ChartAreas[0].AxisX.IsMarginVisible = false;
            textBoxMin.Text = _minFftYaxis.ToString();
            textBoxMax.Text = _maxFftYaxis.ToString();
            StareAccFft.ChartAreas[0].AxisY.Minimum = _minFftYaxis;
            StareAccFft.ChartAreas[0].AxisY.Maximum = _maxFftYaxis;

            txtWindowLen.Text = _streamingWindowIterations.ToString();

            _freqRangeRatio = freqRangeRatio;
            _fftSize = fftSize;
            // Slide step is a quarter of the FFT length, e.g. 4096 gives 1024, so consecutive
            // spectra share three quarters of their samples.
            _clearSize = fftSize / 4;

            _fft = new FFT();
            /* Initialize the FFT for the configured number of samples: */
            _fft.Initialize((uint)_fftSize, 0u);

            // Initialize the folder to write the output
            _logFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            _logFolder = Path.Combine(_logFolder, @"AlbeNex\Laser Radar\StareTestData");

            try
            {
                Directory.CreateDirectory(_logFolder);
            }
            catch (Exception ex)
            {
                // An empty folder path is the signal WriteToFile checks in order to discard
                // snapshots instead of writing them.
                MError.Dismiss($"Cannot create dir '{_logFolder}'", ex);
                _logFolder = string.Empty;
            }
		}

        /// <summary>
        /// Updates chart with stare data
        /// </summary>
        /// <param name="data">Input data</param>
        internal void UpdateChartData(ITxnClrStareScanData data)
        {
            // Returns at once. The batch is processed later on the form's thread, in the order the
            // calls were queued.
            BeginInvoke(new UpdateChartITxnClrPositionStreamDataDelegate(UpdateChartITxnClrPositionStreamDataInternal), new object[] { data });
        }

        public void ClearChart()
        {
            BeginInvoke(new ClearChartDelegate(ClearChartInternal));
        }

        private void UpdateChartITxnClrPositionStreamDataInternal(ITxnClrStareScanData data)
        {
            if (_paused)
            {
                return;
            }

            // Suspending both series lets a whole batch of points be added with a single redraw at
            // ResumeUpdates.
            StareAcc.Series["StareAcc"].Points.SuspendUpdates();
            StareAccFft.Series["StareAccFft"].Points.SuspendUpdates();

            // Compute the acceleration
            foreach (var point in data.ScanData)
            {
                var currRange = point.Range;

                if (double.IsNaN(_prevRange))
                {
                    _range.Add(currRange); 
                    _prevRange = currRange;
                    _flipSign = false;
                    continue;
                }
                _range.Add(currRange); 
                // E.g. ranges 10, 12, 11 give velocities (12-10)*k on the first difference
                // (_flipSign false) and (12-11)*k on the next, where k = _freqRangeRatio *
                // _waveLength / 4.
                double currVel = (_flipSign ? _prevRange - currRange : -(_prevRange - currRange) ) * _freqRangeRatio * _waveLength / 4;
                _prevRange = currRange;
                _flipSign = !_flipSign;

                // The second range of a sequence only seeds the velocity, so accelerations begin
                // with the third range.
                if (double.IsNaN(_prevVel))
                {
                    // No previous velocity.
                    _prevVel = currVel;
                    continue;
                }

                {
                    // Compute the acceleration and add point to the acceleration strip chart

                    double currAcc = (_prevVel - currVel) * _sampleRate;

                    // Must follow the acceleration step, e.g. velocities 2k then k give (2k - k) *
                    // 4000 = 4000k.
                    _prevVel = currVel;

                    // Chart acceleration data
                    _dopplerAcc.Add(currAcc);

                    // Fires on reaching exactly _fftSize. Each pass then removes _clearSize
                    // entries, so it fires again after _clearSize more accelerations.
                    if (_dopplerAcc.Count == _fftSize)
                    {
                        // Clear the FFT series
                        while (StareAccFft.Series["StareAccFft"].Points.Count > 0)
                        {
                            StareAccFft.Series["StareAccFft"].Points.RemoveAt(StareAccFft.Series["StareAccFft"].Points.Count - 1);
                        }

                        double[] hamming = DSP.Window.Coefficients(DSP.Window.Type.Hamming, (uint)_fftSize);

                        DSP.Window.ScaleFactor.Signal(hamming);

                        // Apply the found window properties to the source
                        double[] windowedArr = DSP.Math.Multiply(_dopplerAcc.ToArray(), hamming);

                        // Each magnitude is paired with the frequency at the same index in
                        // freqSpan, both for plotting and for the peak list.
                        Complex[] cSpectrum = _fft.Execute(windowedArr);
                        double[] freqSpan = _fft.FrequencySpan(_sampleRate);
                        // Magnitudes are in dB relative to 1 V, which the fixed y-axis limits are
                        // chosen against.
                        double[] fftMagnitudes = DSP.ConvertMagnitude.ToMagnitudeDBV(DSP.ConvertComplex.ToMagnitude(cSpectrum));

                        for (int i = 0; i < fftMagnitudes.Length; i++)
                        {
                            StareAccFft.Series["StareAccFft"].Points.AddXY(freqSpan[i], fftMagnitudes[i]);
                        }

                        // If writing to csv files
                        if (_writeToFile)
                        {
                            // Copies the full buffers that produced this spectrum, so the files
                            // describe exactly this window.
                            _rangeToWrite.AddRange(_range);
                            _dopplerAccToWrite.AddRange(_dopplerAcc);
                            _dopplerAccFftBinToWrite.AddRange(freqSpan.ToList());
                            _dopplerAccFftMagToWrite.AddRange(fftMagnitudes.ToList());

                            // Cleared before writing so that only one snapshot is taken per button
                            // press. The button is re-enabled after the synchronous write.
                            _writeToFile = false;

                            // Do writing to CSV file here

                            WriteToFile();

                            buttonWriteToFile.Enabled = true;
                        }

                        // Each pass takes the current maximum bin and then overwrites it with
                        // Double.MinValue so the next pass finds the next largest. Peaks are
                        // single bins, so neighbouring bins of one lobe can both appear. This must
                        // come after plotting and staging, because it modifies fftMagnitudes.
                        int peaks = 5;
                        listViewPeaks.Items.Clear();
                        for (int k = 0; k < peaks; ++k)
                        {
                            uint indexMaxMag = DSP.Analyze.FindMaxPosition(fftMagnitudes);

                            var peakFreqText = freqSpan[indexMaxMag].ToString("F2");
                            var peakMagText = fftMagnitudes[indexMaxMag].ToString("F2");

                            var item = new ListViewItem();

                            item.Text = peakFreqText;
                            item.SubItems.Add(peakMagText);

                            listViewPeaks.Items.Add(item);

                            // Set invalid in order to find the next max
                            fftMagnitudes[indexMaxMag] = Double.MinValue;
                        }

                        if (_clearSize != _fftSize)
                        {
							// Drops the oldest _clearSize entries from both lists. _range holds at
							// least as many entries, so both removals stay in bounds.
							_range.RemoveRange(0, _clearSize);
							_dopplerAcc.RemoveRange(0, _clearSize);
						}
                        else
                        {
                            _range.Clear();
                            _dopplerAcc.Clear();
                            _prevRange = double.NaN;
                            _prevVel = double.NaN;
                        }
                    }

                    // Add acceleration data point
                    StareAcc.Series["StareAcc"].Points.AddXY(++_timeStamp, currAcc);

                    // Clear old data along x axis to stay in the same window size
                    double firstX = StareAcc.Series["StareAcc"].Points[0].XValue;
                    // X values are a running sample count. With a window of 4000 and lastX 4005,
                    // points are removed until firstX is 5, leaving a span of exactly 4000.
                    double lastX = StareAcc.Series["StareAcc"].Points[StareAcc.Series["StareAcc"].Points.Count - 1].XValue;
                    while (lastX - firstX > _streamingWindowIterations)
                    {
                        StareAcc.Series["StareAcc"].Points.RemoveAt(0);
                        firstX = StareAcc.Series["StareAcc"].Points[0].XValue;
                    }
                  }
            }

            StareAcc.Series["StareAcc"].Points.ResumeUpdates();
            StareAccFft.Series["StareAccFft"].Points.ResumeUpdates();
            // Recomputes autoscaled axes after the batch. The spectrum's y-axis keeps its fixed
            // limits.
            StareAcc.ResetAutoValues();
            StareAccFft.ResetAutoValues();
		}

        private delegate void UpdateChartITxnClrPositionStreamDataDelegate(ITxnClrStareScanData data);

        /// <summary>
        /// Empties only the strip chart and restarts seeding from the next range. The spectrum, the
        /// peak list and the file request are left as they are.
        /// </summary>
        private void ClearChartInternal()
        {
            StareAcc.Series["StareAcc"].Points.SuspendUpdates();
            // Clear the StareAcc series
            while (StareAcc.Series["StareAcc"].Points.Count > 0)
            {
                StareAcc.Series["StareAcc"].Points.RemoveAt(StareAcc.Series["StareAcc"].Points.Count - 1);
            }
            StareAcc.Series["StareAcc"].Points.ResumeUpdates();


            //Clear age variable
            _timeStamp = 0;

            _range.Clear();
            _dopplerAcc.Clear();
            _prevRange = double.NaN;
            _prevVel = double.NaN;
        }

        private delegate void ClearChartDelegate();

        public event EventHandler OnStareFftClosing;

        private void StareFft_FormClosing(object sender, FormClosingEventArgs e)
        {
			if (OnStareFftClosing != null)
            {
				// Raised with null event args, so handlers must not rely on the args.
				OnStareFftClosing(this, null);
			}
		}

        private void BtnSetWindowSize_Click(object sender, EventArgs e)
        {
            // No need to validate, if it is invalid it can't set
			_streamingWindowIterations = int.Parse(txtWindowLen.Text);
        }

        private void TxtWindowLen_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int tempWindowIterations = _streamingWindowIterations;
            // Accepts 2 to 10000. Otherwise the last good value is restored and e.Cancel keeps
            // focus in the box.
            if (!int.TryParse(txtWindowLen.Text, out tempWindowIterations) || tempWindowIterations < 2 || tempWindowIterations > 10000)
            {
                txtWindowLen.Text = _streamingWindowIterations.ToString();
                e.Cancel = true;
            }
            else
            {
                _streamingWindowIterations = tempWindowIterations;
            }
        }

        private void ButtonWriteToFile_Click(object sender, EventArgs e)
        {
            buttonWriteToFile.Enabled = false;
            _writeToFile = true;
        }

        /// <summary>
        /// All four files share one timestamp with one-second resolution, so two snapshots in the
        /// same second would reuse the same file names.
        /// </summary>
        private void WriteToFile()
        {
            // Abort
            if (string.IsNullOrEmpty(_logFolder))
            {
                _rangeToWrite.Clear();
                _dopplerAccToWrite.Clear();
                _dopplerAccFftBinToWrite.Clear();
                _dopplerAccFftMagToWrite.Clear();

                return;
            }

			string ts = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");

            using (var writer = new System.IO.StreamWriter(Path.Combine(_logFolder, string.Format("info_{0}.txt", ts))))
            {
                writer.WriteLine(string.Format("FreqRangeRatio={0}", _freqRangeRatio));
                writer.WriteLine(string.Format("FftSize={0}", _fftSize));
            }

            using (var writer = new System.IO.StreamWriter(Path.Combine(_logFolder, string.Format("range_{0}.txt", ts))))
            {
                foreach (var num in _rangeToWrite)
                {
                    writer.WriteLine(num);
                }
            }

            using (var writer = new System.IO.StreamWriter(Path.Combine(_logFolder, string.Format("dop_acc_{0}.txt", ts))))
            {
                foreach (var num in _dopplerAccToWrite)
                {
                    writer.WriteLine(num);
                }
            }

            using (var writer = new System.IO.StreamWriter(Path.Combine(_logFolder, string.Format("dop_acc_spectrum_{0}.txt", ts))))
            {
                // One line per bin as "frequency,magnitude". Zip pairs the lists by index and
                // stops at the shorter one.
                foreach (var line in _dopplerAccFftBinToWrite.Zip(_dopplerAccFftMagToWrite, (b, m) => (b.ToString() + "," + m.ToString())))
                {
                    writer.WriteLine(line);
                }
            }

			_rangeToWrite.Clear();
			_dopplerAccToWrite.Clear();
			_dopplerAccFftBinToWrite.Clear();
			_dopplerAccFftMagToWrite.Clear();
		}

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // The chart changes only here. Editing the boxes alone updates the stored limits but
            // not the axis.
            StareAccFft.ChartAreas[0].AxisY.Minimum = _minFftYaxis;
            StareAccFft.ChartAreas[0].AxisY.Maximum = _maxFftYaxis;
        }

        private void TextBoxMin_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int value;
            // An unparsable entry reverts to the last stored limit. Validation is not cancelled,
            // so focus can still leave the box.
            if (!int.TryParse(textBoxMin.Text, out value))
            {
                textBoxMin.Text = _minFftYaxis.ToString();
            }

            ValidateMinMax();
        }

        private void TextBoxMax_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int value;
            if (!int.TryParse(textBoxMax.Text, out value))
            {
                textBoxMax.Text = _maxFftYaxis.ToString();
            }

            ValidateMinMax();
        }

        /// <summary>
        /// Swaps the limits when they are reversed (min 30, max 10 becomes 10 and 30). When they
        /// are equal it lowers the minimum by 20 (5 and 5 becomes -15 and 5).
        /// </summary>
        private void ValidateMinMax()
        {
            _minFftYaxis = int.Parse(textBoxMin.Text);
            _maxFftYaxis = int.Parse(textBoxMax.Text);

            if (_minFftYaxis > _maxFftYaxis)
            {
                textBoxMin.Text = _maxFftYaxis.ToString();
                textBoxMax.Text = _minFftYaxis.ToString();

                _minFftYaxis = int.Parse(textBoxMin.Text);
                _maxFftYaxis = int.Parse(textBoxMax.Text);
            }

            if (_minFftYaxis == _maxFftYaxis)
            {
                textBoxMin.Text = (_maxFftYaxis - 20).ToString();
                _minFftYaxis = int.Parse(textBoxMin.Text);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // components holds designer-created components that need disposing with the form.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates two charts, each with one area named "ChartArea" and one FastLine series. Each
        /// series is named after its chart, and the update code looks the series up by those names
        /// and the area by index 0, so renaming them breaks that lookup.
        /// </summary>
        private void InitializeComponent()
        {
            ChartArea chartArea1 = new ChartArea();
            Series series1 = new Series();
            Title title1 = new Title();
            ChartArea chartArea2 = new ChartArea();
            Series series2 = new Series();
            Title title2 = new Title();
            this.StareAcc = new Chart();
            this.StareAccFft = new Chart();
            this.btnSetWindowSize = new Button();
            this.txtWindowLen = new TextBox();
            this.label2 = new Label();
            this.buttonWriteToFile = new Button();
            this.listViewPeaks = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.label3 = new Label();
            this.label5 = new Label();
            this.textBoxMax = new TextBox();
            this.textBoxMin = new TextBox();
            this.buttonOK = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.StareAcc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StareAccFft)).BeginInit();
            this.SuspendLayout();
            // 
            // StareAcc
            // 
            this.StareAcc.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.StareAcc.BackColor = System.Drawing.Color.Transparent;
            chartArea1.AxisX.Title = "Sample #";
            chartArea1.AxisY.Title = "Acceleration, m/sec^2";
            chartArea1.Name = "ChartArea";
            this.StareAcc.ChartAreas.Add(chartArea1);
            this.StareAcc.Location = new System.Drawing.Point(14, 12);
            this.StareAcc.Name = "StareAcc";
            series1.ChartArea = "ChartArea";
            series1.ChartType = SeriesChartType.FastLine;
            series1.Name = "StareAcc";
            this.StareAcc.Series.Add(series1);
            this.StareAcc.Size = new System.Drawing.Size(935, 285);
            this.StareAcc.TabIndex = 0;
            this.StareAcc.Text = "StareAcc";
            title1.DockedToChartArea = "ChartArea";
            title1.IsDockedInsideChartArea = false;
            title1.Name = "Title";
            title1.Text = "Doppler Acceleration";
            this.StareAcc.Titles.Add(title1);
            // 
            // StareAccFft
            // 
            this.StareAccFft.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.StareAccFft.BackColor = System.Drawing.Color.Transparent;
            chartArea2.AxisX.Title = "Frequency, Hz";
            chartArea2.AxisY.Title = "Magnitude, dB";
            chartArea2.Name = "ChartArea";
            this.StareAccFft.ChartAreas.Add(chartArea2);
            this.StareAccFft.Location = new System.Drawing.Point(12, 318);
            this.StareAccFft.Name = "StareAccFft";
            series2.ChartArea = "ChartArea";
            series2.ChartType = SeriesChartType.FastLine;
            series2.Name = "StareAccFft";
            this.StareAccFft.Series.Add(series2);
            this.StareAccFft.Size = new System.Drawing.Size(935, 300);
            this.StareAccFft.TabIndex = 0;
            this.StareAccFft.Text = "StareAccFft";
            title2.DockedToChartArea = "ChartArea";
            title2.IsDockedInsideChartArea = false;
            title2.Name = "Title";
            title2.Text = "Doppler Acceleration Spectrum";
            this.StareAccFft.Titles.Add(title2);
            // 
            // btnSetWindowSize
            // 
            this.btnSetWindowSize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSetWindowSize.Location = new System.Drawing.Point(1039, 221);
            this.btnSetWindowSize.Name = "btnSetWindowSize";
            this.btnSetWindowSize.Size = new System.Drawing.Size(46, 23);
            this.btnSetWindowSize.TabIndex = 13;
            this.btnSetWindowSize.Text = "Set";
            this.btnSetWindowSize.UseVisualStyleBackColor = true;
            this.btnSetWindowSize.Click += new EventHandler(this.BtnSetWindowSize_Click);
            // 
            // txtWindowLen
            // 
            this.txtWindowLen.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.txtWindowLen.Location = new System.Drawing.Point(971, 223);
            this.txtWindowLen.Name = "txtWindowLen";
            this.txtWindowLen.Size = new System.Drawing.Size(62, 20);
            this.txtWindowLen.TabIndex = 12;
            this.txtWindowLen.TextAlign = HorizontalAlignment.Right;
            this.txtWindowLen.Validating += new System.ComponentModel.CancelEventHandler(this.TxtWindowLen_Validating);
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(968, 205);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(69, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Window Size";
            // 
            // buttonWriteToFile
            // 
            this.buttonWriteToFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonWriteToFile.Location = new System.Drawing.Point(1102, 606);
            this.buttonWriteToFile.Name = "buttonWriteToFile";
            this.buttonWriteToFile.Size = new System.Drawing.Size(95, 23);
            this.buttonWriteToFile.TabIndex = 13;
            this.buttonWriteToFile.Text = "Write To File";
            this.buttonWriteToFile.UseVisualStyleBackColor = true;
            this.buttonWriteToFile.Click += new EventHandler(this.ButtonWriteToFile_Click);
            // 
            // listViewPeaks
            // 
            this.listViewPeaks.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.listViewPeaks.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2 });
            this.listViewPeaks.HideSelection = false;
            this.listViewPeaks.Location = new System.Drawing.Point(953, 357);
            this.listViewPeaks.Name = "listViewPeaks";
            this.listViewPeaks.Size = new System.Drawing.Size(132, 209);
            this.listViewPeaks.TabIndex = 14;
            this.listViewPeaks.UseCompatibleStateImageBehavior = false;
            this.listViewPeaks.View = View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Freq, Hz";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Mag, dB";
            // 
            // label3
            // 
            this.label3.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(1100, 506);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(30, 13);
            this.label3.TabIndex = 20;
            this.label3.Text = "Max:";
            // 
            // label5
            // 
            this.label5.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(1100, 480);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(27, 13);
            this.label5.TabIndex = 21;
            this.label5.Text = "Min:";
            // 
            // textBoxMax
            // 
            this.textBoxMax.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.textBoxMax.Location = new System.Drawing.Point(1133, 503);
            this.textBoxMax.Name = "textBoxMax";
            this.textBoxMax.Size = new System.Drawing.Size(61, 20);
            this.textBoxMax.TabIndex = 16;
            this.textBoxMax.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxMax_Validating);
            // 
            // textBoxMin
            // 
            this.textBoxMin.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.textBoxMin.Location = new System.Drawing.Point(1133, 477);
            this.textBoxMin.Name = "textBoxMin";
            this.textBoxMin.Size = new System.Drawing.Size(61, 20);
            this.textBoxMin.TabIndex = 17;
            this.textBoxMin.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxMin_Validating);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonOK.Location = new System.Drawing.Point(1122, 543);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 15;
            this.buttonOK.Text = "Set Y-Axis";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.ButtonOK_Click);
            // 
            // StareFFT
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1209, 641);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBoxMax);
            this.Controls.Add(this.textBoxMin);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.listViewPeaks);
            this.Controls.Add(this.buttonWriteToFile);
            this.Controls.Add(this.btnSetWindowSize);
            this.Controls.Add(this.txtWindowLen);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.StareAccFft);
            this.Controls.Add(this.StareAcc);
            this.MaximumSize = new System.Drawing.Size(1225, 680);
            this.MinimumSize = new System.Drawing.Size(680, 680);
            this.Name = "StareFFT";
            this.Text = "StareFFT";
            this.FormClosing += new FormClosingEventHandler(this.StareFft_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.StareAcc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StareAccFft)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
