/*
 * Draws three detrended residual data sets as blue, red and orange lines with distinct markers on
 * one chart, and can save it as a PNG. The constructor keeps the nine arguments and calls RunChart
 * straight away. RunChart sizes both axes in steps of 2 from the first data set only, then adds
 * the other two series over that range.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    public class AutoResidualErrorDeTrendedChart : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataVisualization.Charting.Chart chart1;

        /// <summary>
        /// Arguments come in triples of X list, Y list and legend text, and the lists in a triple
        /// are matched by index. The first X and Y lists must hold at least one value for the Max
        /// and Min calls.
        /// </summary>
        public AutoResidualErrorDeTrendedChart(List<double> xvals01, List<double> yvals01, string str01,
            List<double> xvals02, List<double> yvals02, string str02,
            List<double> xvals03, List<double> yvals03, string str03)
        {
            InitializeComponent();
            vCLRLO1Range = xvals01;
            vDRangeLO1 = yvals01;
            sLegend01 = str01;
            vCLRLO2Range = xvals02;
            vDRangeLO2 = yvals02;
            sLegend02 = str02;
            vCLRRange = xvals03;
            vDRangeLO12 = yvals03;
            sLegend03 = str03;


            RunChart();
        }

        private void AutoResidualErrorDeTrendedChart_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs once from the constructor and binds ToArray copies of the lists, so the chart does
        /// not follow later edits to them.
        /// </summary>
        private void RunChart()
        {
            // Docking to fill overrides the designer Location and Size, so the chart follows the
            // form's size.
            chart1.Dock = DockStyle.Fill;
            this.chart1.Titles.Add("Detrended Residual Error vs. CLR Range");
            this.chart1.Titles[0].Font = new Font("Arial", 12, FontStyle.Bold);

            var series = new Series(sLegend01);

            // The Y array is wrapped in an outer array because DataBindXY accepts several Y value
            // sets per point.
            series.Points.DataBindXY(vCLRLO1Range.ToArray(), new[] { vDRangeLO1.ToArray() });
            series.ChartType = SeriesChartType.Line;
            series.MarkerStyle = MarkerStyle.Circle;
            series.MarkerSize = 8;
            series.MarkerColor = Color.Transparent;
            series.MarkerBorderColor = Color.Blue;
            series.Color = Color.Blue;
            chart1.Series.Add(series);


            this.chart1.ChartAreas[series.ChartArea].AxisX.Title = "CLR Range, meters";
            this.chart1.ChartAreas[series.ChartArea].AxisY.Title = "Residual Error, microns";

            // Set X Grid
            double v = 2;   //   per the Forum
            this.chart1.ChartAreas[series.ChartArea].AxisX.Interval = v;
            // For non-negative ranges, truncation runs the X axis from the multiple of 2 at or
            // below the smallest range to the next multiple above the largest. Ranges of 0.8 to 10
            // give 0 to 12.
            this.chart1.ChartAreas[series.ChartArea].AxisX.Maximum = (double)(v * ((int)(vCLRLO1Range.Max() / v) + 1));
            this.chart1.ChartAreas[series.ChartArea].AxisX.Minimum = (double)(v * (int)(vCLRLO1Range.Min() / v));

            // Set Y Grid
            double v2 = 2;   //   per the Forum
            this.chart1.ChartAreas[series.ChartArea].AxisY.Interval = v2;
            // A largest residual of 3.9 gives ((int)1.95 + 2) * 2 = 6, and a smallest of -0.5
            // gives ((int)-0.25 - 1) * 2 = -2. The top always sits more than one grid step above
            // the largest residual.
            this.chart1.ChartAreas[series.ChartArea].AxisY.Maximum = v2 * ((int)(vDRangeLO1.Max() / v2) + 2);   // I added a  + 2  to give room
            this.chart1.ChartAreas[series.ChartArea].AxisY.Minimum = v2 * ((int)(vDRangeLO1.Min() / v2) - 1);   // put them on the Minimum


            // According to Forum.  Change default grid to outliers
            this.chart1.ChartAreas[series.ChartArea].AxisX.MajorGrid.LineColor = Color.LightGray;
            this.chart1.ChartAreas[series.ChartArea].AxisY.MajorGrid.LineColor = Color.LightGray;
            this.chart1.ChartAreas[series.ChartArea].AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dot;
            this.chart1.ChartAreas[series.ChartArea].AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dot;

            /*  Move Legend outside the chart area */
            var thisLegend = chart1.Legends[0];
            thisLegend.BorderColor = Color.Black; // Sets border color.
            thisLegend.Position.Auto = false;   // Override the default position and size settings.
            // Legend X, Y, Width and Height are percentages of the chart, which take effect
            // because Position.Auto is false.
            thisLegend.Position.X = 25;
            thisLegend.Position.Y = 12;
            thisLegend.Position.Width = 70;
            thisLegend.Position.Height = 11;
            thisLegend.TextWrapThreshold = 70;  // Text length in pixels at which text is wrapped.
            /*  End Legend Move */



            var series2 = new Series(sLegend02);
            series2.Points.DataBindXY(vCLRLO2Range.ToArray(), new[] { vDRangeLO2.ToArray() });
            series2.ChartType = SeriesChartType.Line;
            series2.MarkerSize = 8;
            series2.MarkerStyle = MarkerStyle.Star5;
            series2.MarkerColor = Color.Red;
            series2.Color = Color.Red;
            chart1.Series.Add(series2);


            var series3 = new Series(sLegend03);
            series3.Points.DataBindXY(vCLRRange.ToArray(), new[] { vDRangeLO12.ToArray() });
            series3.ChartType = SeriesChartType.Line;
            series3.MarkerSize = 8;
            // Orange cross markers set the third line apart from the hollow blue circles and red
            // stars.
            series3.MarkerStyle = MarkerStyle.Cross;
            series3.MarkerColor = Color.Orange;
            series3.Color = Color.Orange;
            chart1.Series.Add(series3);

        }   //   End Private RunChart()

        //    Save the Chart to a Graphic File
        public void Dump(string full_path)
        {
            // Saves the current chart image as a PNG at full_path.
            chart1.SaveImage(full_path, ChartImageFormat.Png);

        }


        /// <summary>
        /// Inputs for RunChart, assigned only in the constructor.
        /// </summary>
        private List<double> vCLRLO1Range { get; set; }
        private List<double> vDRangeLO1 { get; set; }
        private string sLegend01 { get; set; }
        private List<double> vCLRLO2Range { get; set; }
        private List<double> vDRangeLO2 { get; set; }
        private string sLegend02 { get; set; }
        private List<double> vCLRRange { get; set; }
        private List<double> vDRangeLO12 { get; set; }
        private string sLegend03 { get; set; }

        /// <summary>
        /// Disposes the designer container if present, then the base form, which also disposes
        /// chart1 as a child control.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.SuspendLayout();
            // 
            // chart1
            // 
            chartArea1.Name = "ChartArea1";
            this.chart1.ChartAreas.Add(chartArea1);
            legend1.Name = "Legend1";
            this.chart1.Legends.Add(legend1);
            this.chart1.Location = new System.Drawing.Point(12, 12);
            this.chart1.Name = "chart1";
            this.chart1.Size = new System.Drawing.Size(776, 426);
            this.chart1.TabIndex = 0;
            this.chart1.Text = "chart1";
            // 
            // AutoResidualErrorDeTrendedChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(575, 500);
            this.Controls.Add(this.chart1);
            this.Name = "AutoResidualErrorDeTrendedChart";
            this.Text = "AutoResidualErrorDeTrendedChart";
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
