/*
 * Plots residual errors against range as blue star markers and overlays red upper and lower spec
 * limit lines built from the offset fRG_STD plus the slope fRG_PPM. WithinSpec reports whether
 * every point lies between those lines. The constructor stores the inputs and calls RunChart at
 * once. RunChart draws the chart and also fills the limit vectors that WithinSpec reads, so
 * WithinSpec depends on RunChart having run first. Dump writes the finished chart to a PNG file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using AlbeNex.LR.MathLib;
using System.IO;
using System.Linq.Expressions;
using System.ComponentModel;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    public class AutoRangeVerificationChart : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataVisualization.Charting.Chart chart1;

        /// <summary>
        /// clrRange and drLO12 are paired by index, so they need the same length, and both must be
        /// non-empty because RunChart calls Max and Min on them. InitializeComponent has to come
        /// first because it creates chart1 with the ChartArea1 and legend that RunChart indexes.
        /// </summary>
        public AutoRangeVerificationChart(List<double> clrRange, List<double> drLO12,int frg_std,double frg_ppm)
        {
            InitializeComponent();

            CLRRange = clrRange;
            DRangeLO12 = drLO12;
            fRG_STD = frg_std;
            fRG_PPM = frg_ppm;

            RunChart();
        }


        void RunChart()
        {
            chart1.Dock = DockStyle.Fill;
            this.chart1.Titles.Add("Residual Error vs Specification");
            this.chart1.Titles[0].Font = new Font("Arial", 12, FontStyle.Bold);

            var series = new Series("Residual Error - Spec: 10.0 microns");

            // DataBindXY takes an array of Y arrays, so the single residual array is wrapped to
            // give one Y value per point.
            series.Points.DataBindXY(CLRRange.ToArray(), new[] { DRangeLO12.ToArray() });
            series.ChartType = SeriesChartType.Point;
            series.MarkerSize = 8;
            series.MarkerStyle = MarkerStyle.Star4;
            series.MarkerColor = Color.Blue;
            chart1.Series.Add(series);


            this.chart1.ChartAreas[series.ChartArea].AxisX.Title = "CLR Range, meters";
            this.chart1.ChartAreas[series.ChartArea].AxisY.Title = "Residual Error, Microns";

            // Set X Grid
            Double v = 2;   //   per the Forum
            this.chart1.ChartAreas[series.ChartArea].AxisX.Interval = v;
            // Rounds the largest range up to the next multiple of 2 past it. A max of 9.3 gives
            // (int)4.65 = 4, plus 1, times 2 = 10, and an exact 8 still goes to 10.
            this.chart1.ChartAreas[series.ChartArea].AxisX.Maximum = v * ((int)(CLRRange.Max() / v) + 1);
            this.chart1.ChartAreas[series.ChartArea].AxisX.Minimum = 0;

            // According to Forum.  Change default grid to outliers
            this.chart1.ChartAreas[series.ChartArea].AxisX.MajorGrid.LineColor = Color.LightGray;
            this.chart1.ChartAreas[series.ChartArea].AxisY.MajorGrid.LineColor = Color.LightGray;
            this.chart1.ChartAreas[series.ChartArea].AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dot;
            this.chart1.ChartAreas[series.ChartArea].AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dot;

            /*  Move Legend outside the chart area */
            var thisLegend = chart1.Legends[0];
            thisLegend.BorderColor = Color.Black; // Sets border color.
            thisLegend.Position.Auto = false;   // Override the default position and size settings.
            thisLegend.Position.X = 60;
            thisLegend.Position.Y = 12;
            thisLegend.Position.Width = 35;
            thisLegend.Position.Height = 8;
            thisLegend.TextWrapThreshold = 50;  // Text length in pixels at which text is wrapped.
            /*  End Legend Move */


            // Plot Spec +/-

            int maxindex = (int)chart1.ChartAreas["ChartArea1"].AxisX.Maximum;
            // Reads back the X maximum just set, so the limit lines get one point per whole unit
            // from 0 to that maximum; a maximum of 10 gives 11 points.
            double[] dumx = new double[maxindex + 1];
            double[] dumy = new double[maxindex + 1];



            for (int i = 0; i < dumx.Count(); i++)
            {
                dumx[i] = i;
                dumy[i] = fRG_STD;
            }
            vCLRSpecRange = new AsiVectorN(dumx);
            AsiVectorN vRG_STD = new AsiVectorN(dumy);
            // The upper limit at each x is the fRG_STD offset plus x times fRG_PPM, so fRG_STD 10
            // and fRG_PPM 2.5 give 20 at x = 4. The lower limit is the same line mirrored about
            // zero.
            vUCLBoundaries = (vRG_STD + vCLRSpecRange * fRG_PPM);
            vLCLBoundaries = AsiVectorN.Negate(vUCLBoundaries);

            var series2 = new Series("Scale Error - Spec: 2.5 ppm [1-Sigma]");
            series2.Points.DataBindXY(vCLRSpecRange._dubs, new[] { vUCLBoundaries._dubs });
            series2.ChartType = SeriesChartType.Line;
            series2.Color = Color.Red;
            chart1.Series.Add(series2);

            var series3 = new Series();
            series3.Points.DataBindXY(vCLRSpecRange._dubs, new[] { vLCLBoundaries._dubs });
            series3.ChartType = SeriesChartType.Line;
            series3.Color = Color.Red;
            chart1.Series.Add(series3);

            // Index 2 is series3, the lower limit line, so the legend shows one red entry for both
            // limits.
            chart1.Series[2].IsVisibleInLegend = false;


            double v2 = 20;
            // The Y range must span both the residuals and the limit lines so neither is clipped.
            double yymax = Math.Max(DRangeLO12.Max(), vUCLBoundaries._dubs.ToList().Max());
            double yymin = Math.Min(DRangeLO12.Min(), vLCLBoundaries._dubs.ToList().Min());

            this.chart1.ChartAreas[series2.ChartArea].AxisY.Interval = v2;
            this.chart1.ChartAreas[series2.ChartArea].AxisY.Maximum = v2 * ((int)(yymax / v2) + 1);
            // Integer casts truncate toward zero, so the minus one is what pushes a negative
            // minimum down a step. A yymin of -33 gives (int)-1.65 = -1, minus 1, times 20 = -40,
            // and a yymax of 27 gives 40.
            this.chart1.ChartAreas[series2.ChartArea].AxisY.Minimum = v2 * ((int)(yymin / v2) - 1);

        }   //   End Private RunChart()

        //    Save the Chart to a Graphic File
        public void Dump(string full_path)
        {
            chart1.SaveImage(full_path, ChartImageFormat.Png);

        }

        /// <summary>
        /// Each read refits degree-one polynomials through the stored limit points and evaluates
        /// them at every measured range. It returns false at the first residual above the upper
        /// value or below the lower one. A residual exactly on a limit still passes because the
        /// comparisons are strict.
        /// </summary>
        public bool WithinSpec
        {
            get
            {
                AsiVectorN p = new AsiVectorN();
                p.Polyfit(vCLRSpecRange, new AsiVectorN(vUCLBoundaries._dubs), 1);
                AsiVectorN p2 = new AsiVectorN();
                p2.Polyfit(vCLRSpecRange, new AsiVectorN(vLCLBoundaries._dubs), 1);

                for (int i = 0; i < CLRRange.Count; i++)
                {
                    double xpos = CLRRange[i];
                    AsiVectorN test = p.Polyval(new AsiVectorN(new[] { xpos }));
                    AsiVectorN test2 = p2.Polyval(new AsiVectorN(new[] { xpos }));
                    if ((DRangeLO12[i] > test[0]) || (DRangeLO12[i] < test2[0]))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Parallel lists read index by index in RunChart and WithinSpec.
        /// </summary>
        private List<double> CLRRange { get; set; }
        private List<double> DRangeLO12 { get; set; }

        /// <summary>
        /// Filled by RunChart and read by WithinSpec; they stay null until RunChart runs.
        /// </summary>
        private AsiVectorN vUCLBoundaries { get; set; }
        private AsiVectorN vLCLBoundaries { get; set; }
        private AsiVectorN vCLRSpecRange { get; set; }

        private int fRG_STD { get; set; }
        private double fRG_PPM { get; set; }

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
            this.chart1.Location = new System.Drawing.Point(38, 12);
            this.chart1.Name = "chart1";
            this.chart1.Size = new System.Drawing.Size(739, 426);
            this.chart1.TabIndex = 0;
            this.chart1.Text = "chart1";
            // 
            // AutoRangeVerificationChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(575, 500);
            this.Controls.Add(this.chart1);
            this.Name = "AutoRangeVerificationChart";
            this.Text = "AutoRangeVerificationChart";
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }

}
