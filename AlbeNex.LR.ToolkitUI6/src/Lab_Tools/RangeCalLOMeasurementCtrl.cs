/*
 * Shows progress and statistics for a series of range measurements taken on one LO. Each added
 * measurement goes into a list and into two running statistics, one for range and one for quality.
 * UpdateUI then refreshes the progress bar, the latest reading, both averages and the range
 * standard deviation. Range values pass through the session's display format before they are
 * shown, while quality values are printed directly. ResetMeasurements empties the list and both
 * statistics together, and setting LONum refreshes only the two group titles.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    internal class RangeCalLOMeasurementCtrl : AlbeNex.LR.UI.ClrCtrlBase
    {
        /// <summary>
        /// The list and both statistics already exist from their field initializers, so a
        /// measurement can be added right after construction.
        /// </summary>
        public RangeCalLOMeasurementCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns a read-only wrapper over the live list, so later additions or a reset show
        /// through it.
        /// </summary>
        public ReadOnlyCollection<AlbeNex.LR.Comm.ITxnClrMeasure> Measurements { get { return new ReadOnlyCollection<AlbeNex.LR.Comm.ITxnClrMeasure>(_measurements); } }

        /// <summary>
        /// The list and both running statistics are updated together so the averages always cover
        /// exactly the listed measurements.
        /// </summary>
        public void AddMeasurement(AlbeNex.LR.Comm.ITxnClrMeasure measurement)
        {
            _measurements.Add(measurement);
            _rangeStat.AddValue(measurement.Range1);
            _qualityStat.AddValue(measurement.Quality);
            UpdateUI();
        }

        public string LOName { get { return lblLOName.Text; } set { lblLOName.Text = value; } }
        /// <summary>
        /// Changing the number refreshes both group titles, which embed it with the current count.
        /// </summary>
        public int LONum { get { return _loNum; } set { _loNum = value; UpdateCurGroupBox(); UpdateResultGroupBox(); } }
        /// <summary>
        /// This count drives the group titles, the progress bar value and the index of the latest
        /// reading in UpdateUI.
        /// </summary>
        public int MeasurementCount { get { return _measurements.Count; } }
        /// <summary>
        /// Set this at least as high as the number of measurements to be added, because UpdateUI
        /// assigns the count to the progress bar value, which must not exceed Maximum.
        /// </summary>
        public int MaxMeasurements { get { return progressBar.Maximum; } set { progressBar.Maximum = value; } }

        /// <summary>
        /// Clearing the list and both statistics together keeps the averages matched to the list,
        /// and UpdateUI then blanks the display back to zeros.
        /// </summary>
        public void ResetMeasurements()
        {
            _measurements.Clear();
            _rangeStat.Reset();
            _qualityStat.Reset();
            UpdateUI();
        }

        /// <summary>
        /// Titles are refreshed first, so their counts match the progress bar and the fields set
        /// below.
        /// </summary>
        private void UpdateUI()
        {
            UpdateCurGroupBox();
            UpdateResultGroupBox();
            // Keeps the bar in step with the count, so after a reset it returns to zero.
            progressBar.Value = MeasurementCount;

            // With no measurements the last reading fields show 0.0 rather than indexing an empty
            // list.
            double dLastRange = MeasurementCount == 0 ? 0.0 : _measurements[MeasurementCount - 1].Range1;
            double dLastQuality = MeasurementCount == 0 ? 0.0 : _measurements[MeasurementCount - 1].Quality;

            // Requires the controller to be an IClrController with a session, so range values can
            // be shown in the user's chosen units.
            var displayFormat = Controller.Session.Prefs.DisplayFormat;
            txtRange.Text = displayFormat.FormatLinearToString(displayFormat.LinearUnitsToUserUnits(dLastRange));
            // Quality is shown in dB with one decimal, for example 23.456 shows as 23.5.
            txtQuality.Text = dLastQuality.ToString("F1");

            // The standard deviation goes through the same unit conversion and formatting as the
            // mean, so both appear in the user's chosen units.
            txtAverageRange.Text = displayFormat.FormatLinearToString(displayFormat.LinearUnitsToUserUnits(_rangeStat.Mean));
            txtStandardDeviation.Text = displayFormat.FormatLinearToString(displayFormat.LinearUnitsToUserUnits(_rangeStat.StandardDeviation));
            txtAverageQuality.Text = _qualityStat.Mean.ToString("F1");
        }

        private void UpdateCurGroupBox()
        {
            // The LO number and the current count are passed as the first two format arguments;
            // for example, LO 2 with 3 measurements passes 2 and 3.
            groupBox1.Text = string.Format(ToolkitUI6.Properties.Resources.LONameMeasurement, _loNum, MeasurementCount);
        }

        private void UpdateResultGroupBox()
        {
            groupBox2.Text = string.Format(ToolkitUI6.Properties.Resources.LONameResult, _loNum, MeasurementCount);
        }

        /// <summary>
        /// The component container is disposed only on an explicit dispose, before the base class
        /// releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout of all three containers is suspended while the children are placed, then resumed
        /// once, so the control is laid out a single time.
        /// </summary>
        private void InitializeComponent()
        {
            lblLOName = new Label();
            progressBar = new ProgressBar();
            groupBox1 = new GroupBox();
            txtQuality = new TextBox();
            txtRange = new TextBox();
            label3 = new Label();
            label2 = new Label();
            groupBox2 = new GroupBox();
            txtAverageQuality = new TextBox();
            txtStandardDeviation = new TextBox();
            label6 = new Label();
            txtAverageRange = new TextBox();
            label4 = new Label();
            label5 = new Label();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            //
            // lblLOName
            //
            lblLOName.AutoSize = true;
            lblLOName.Location = new Point(4, 4);
            lblLOName.Name = "lblLOName";
            lblLOName.Size = new Size(52, 13);
            lblLOName.TabIndex = 0;
            lblLOName.Text = "LO Name";
            //
            // progressBar
            //
            progressBar.Location = new Point(7, 20);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(236, 23);
            progressBar.Style = ProgressBarStyle.Continuous;
            progressBar.TabIndex = 1;
            //
            // groupBox1
            //
            groupBox1.Controls.Add(txtQuality);
            groupBox1.Controls.Add(txtRange);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(label2);
            groupBox1.Location = new Point(7, 49);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(236, 76);
            groupBox1.TabIndex = 2;
            groupBox1.TabStop = false;
            groupBox1.Text = "LO Measurement";
            //
            // txtQuality
            //
            txtQuality.Location = new Point(130, 41);
            txtQuality.Name = "txtQuality";
            txtQuality.ReadOnly = true;
            txtQuality.Size = new Size(100, 20);
            txtQuality.TabIndex = 3;
            txtQuality.TextAlign = HorizontalAlignment.Right;
            //
            // txtRange
            //
            txtRange.Location = new Point(130, 17);
            txtRange.Name = "txtRange";
            txtRange.ReadOnly = true;
            txtRange.Size = new Size(100, 20);
            txtRange.TabIndex = 1;
            txtRange.TextAlign = HorizontalAlignment.Right;
            //
            // label3
            //
            label3.AutoSize = true;
            label3.Location = new Point(13, 44);
            label3.Name = "label3";
            label3.Size = new Size(64, 13);
            label3.TabIndex = 2;
            label3.Text = "Quality (dB):";
            //
            // label2
            //
            label2.AutoSize = true;
            label2.Location = new Point(13, 20);
            label2.Name = "label2";
            label2.Size = new Size(82, 13);
            label2.TabIndex = 0;
            label2.Text = "Range (UOLM):";
            //
            // groupBox2
            //
            groupBox2.Controls.Add(txtAverageQuality);
            groupBox2.Controls.Add(txtStandardDeviation);
            groupBox2.Controls.Add(label6);
            groupBox2.Controls.Add(txtAverageRange);
            groupBox2.Controls.Add(label4);
            groupBox2.Controls.Add(label5);
            groupBox2.Location = new Point(7, 131);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(236, 103);
            groupBox2.TabIndex = 3;
            groupBox2.TabStop = false;
            groupBox2.Text = "LO Results";
            //
            // txtAverageQuality
            //
            txtAverageQuality.Location = new Point(130, 65);
            txtAverageQuality.Name = "txtAverageQuality";
            txtAverageQuality.ReadOnly = true;
            txtAverageQuality.Size = new Size(100, 20);
            txtAverageQuality.TabIndex = 5;
            txtAverageQuality.TextAlign = HorizontalAlignment.Right;
            //
            // txtStandardDeviation
            //
            txtStandardDeviation.Location = new Point(130, 41);
            txtStandardDeviation.Name = "txtStandardDeviation";
            txtStandardDeviation.ReadOnly = true;
            txtStandardDeviation.Size = new Size(100, 20);
            txtStandardDeviation.TabIndex = 3;
            txtStandardDeviation.TextAlign = HorizontalAlignment.Right;
            //
            // label6
            //
            label6.AutoSize = true;
            label6.Location = new Point(13, 68);
            label6.Name = "label6";
            label6.Size = new Size(107, 13);
            label6.TabIndex = 4;
            label6.Text = "Average Quality (dB):";
            //
            // txtAverageRange
            //
            txtAverageRange.Location = new Point(130, 17);
            txtAverageRange.Name = "txtAverageRange";
            txtAverageRange.ReadOnly = true;
            txtAverageRange.Size = new Size(100, 20);
            txtAverageRange.TabIndex = 1;
            txtAverageRange.TextAlign = HorizontalAlignment.Right;
            //
            // label4
            //
            label4.AutoSize = true;
            label4.Location = new Point(13, 44);
            label4.Name = "label4";
            label4.Size = new Size(101, 13);
            label4.TabIndex = 2;
            label4.Text = "Standard Deviation:";
            //
            // label5
            //
            label5.AutoSize = true;
            label5.Location = new Point(13, 20);
            label5.Name = "label5";
            label5.Size = new Size(85, 13);
            label5.TabIndex = 0;
            label5.Text = "Average Range:";
            //
            // RangeCalLOMeasurementCtrl
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Controls.Add(progressBar);
            Controls.Add(lblLOName);
            Name = "RangeCalLOMeasurementCtrl";
            Size = new Size(258, 244);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// This stays 0 until LONum is set, so the titles show 0 before then.
        /// </summary>
        private int _loNum;
        /// <summary>
        /// The control owns this list; Measurements exposes it only through a read-only wrapper.
        /// </summary>
        private List<AlbeNex.LR.Comm.ITxnClrMeasure> _measurements = new List<AlbeNex.LR.Comm.ITxnClrMeasure>();
        private AlbeNex.LR.MathLib.AsiStat _rangeStat = new AlbeNex.LR.MathLib.AsiStat();
        private AlbeNex.LR.MathLib.AsiStat _qualityStat = new AlbeNex.LR.MathLib.AsiStat();

        private IContainer components;
        private Label lblLOName;
        private ProgressBar progressBar;
        private GroupBox groupBox1;
        private TextBox txtQuality;
        private TextBox txtRange;
        private Label label3;
        private Label label2;
        private GroupBox groupBox2;
        private TextBox txtAverageQuality;
        private TextBox txtStandardDeviation;
        private Label label6;
        private TextBox txtAverageRange;
        private Label label4;
        private Label label5;
    }
}
