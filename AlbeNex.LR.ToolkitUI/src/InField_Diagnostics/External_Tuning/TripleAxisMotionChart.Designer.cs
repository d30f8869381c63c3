namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning {
    partial class TripleAxisMotionChart {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea2 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea3 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Legend legend2 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Legend legend3 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series2 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series3 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series4 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series5 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series6 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series7 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series8 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series9 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Title title1 = new System.Windows.Forms.DataVisualization.Charting.Title();
            System.Windows.Forms.DataVisualization.Charting.Title title2 = new System.Windows.Forms.DataVisualization.Charting.Title();
            System.Windows.Forms.DataVisualization.Charting.Title title3 = new System.Windows.Forms.DataVisualization.Charting.Title();
            this.chartControl = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.plotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.seriesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmdActToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.errToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            ((System.ComponentModel.ISupportInitialize)(this.chartControl)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chartControl
            // 
            this.chartControl.BackColor = System.Drawing.SystemColors.Control;
            chartArea1.AxisX.IsMarginVisible = false;
            chartArea1.AxisX.LabelStyle.Format = "F2";
            chartArea1.AxisX.Title = "Time, msec";
            chartArea1.AxisY.IsStartedFromZero = false;
            chartArea1.AxisY.Title = "Position, cnt";
            chartArea1.AxisY2.IsStartedFromZero = false;
            chartArea1.AxisY2.MajorGrid.Enabled = false;
            chartArea1.AxisY2.Title = "Error, cnt";
            chartArea1.Name = "AzChartArea";
            chartArea2.AlignWithChartArea = "AzChartArea";
            chartArea2.AxisX.IsMarginVisible = false;
            chartArea2.AxisX.LabelStyle.Format = "F2";
            chartArea2.AxisX.Title = "Time, msec";
            chartArea2.AxisY.IsStartedFromZero = false;
            chartArea2.AxisY.Title = "Position, cnt";
            chartArea2.AxisY2.IsStartedFromZero = false;
            chartArea2.AxisY2.MajorGrid.Enabled = false;
            chartArea2.AxisY2.Title = "Error, cnt";
            chartArea2.Name = "ElChartArea";
            chartArea3.AlignWithChartArea = "AzChartArea";
            chartArea3.AxisX.IsMarginVisible = false;
            chartArea3.AxisX.LabelStyle.Format = "F2";
            chartArea3.AxisX.Title = "Time, msec";
            chartArea3.AxisY.IsStartedFromZero = false;
            chartArea3.AxisY.Title = "Position, cnt";
            chartArea3.AxisY2.IsStartedFromZero = false;
            chartArea3.AxisY2.MajorGrid.Enabled = false;
            chartArea3.AxisY2.Title = "Error, cnt";
            chartArea3.Name = "FsChartArea";
            this.chartControl.ChartAreas.Add(chartArea1);
            this.chartControl.ChartAreas.Add(chartArea2);
            this.chartControl.ChartAreas.Add(chartArea3);
            this.chartControl.Dock = System.Windows.Forms.DockStyle.Fill;
            legend1.DockedToChartArea = "AzChartArea";
            legend1.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
            legend1.IsDockedInsideChartArea = false;
            legend1.Name = "AzLegend";
            legend2.DockedToChartArea = "ElChartArea";
            legend2.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
            legend2.IsDockedInsideChartArea = false;
            legend2.Name = "ElLegend";
            legend3.DockedToChartArea = "FsChartArea";
            legend3.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
            legend3.IsDockedInsideChartArea = false;
            legend3.Name = "FsLegend";
            this.chartControl.Legends.Add(legend1);
            this.chartControl.Legends.Add(legend2);
            this.chartControl.Legends.Add(legend3);
            this.chartControl.Location = new System.Drawing.Point(0, 24);
            this.chartControl.Name = "chartControl";
            series1.ChartArea = "AzChartArea";
            series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
            series1.Color = System.Drawing.Color.Blue;
            series1.Legend = "AzLegend";
            series1.LegendText = "Act";
            series1.Name = "AzAct";
            series2.ChartArea = "AzChartArea";
            series2.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
            series2.Color = System.Drawing.Color.Lime;
            series2.Legend = "AzLegend";
            series2.LegendText = "Cmd";
            series2.Name = "AzCmd";
            series3.ChartArea = "AzChartArea";
            series3.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
            series3.Color = System.Drawing.Color.Red;
            series3.Legend = "AzLegend";
            series3.LegendText = "Err";
            series3.Name = "AzErr";
            series3.YAxisType = System.Windows.Forms.DataVisualization.Charting.AxisType.Secondary;
            series4.ChartArea = "ElChartArea";
            series4.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
            series4.Color = System.Drawing.Color.Blue;
            series4.Legend = "ElLegend";
            series4.LegendText = "Act";
            series4.Name = "ElAct";
            series5.ChartArea = "ElChartArea";
            series5.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
            series5.Color = System.Drawing.Color.Lime;
            series5.Legend = "ElLegend";
            series5.LegendText = "Cmd";
            series5.Name = "ElCmd";
            series6.ChartArea = "ElChartArea";
            series6.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
            series6.Color = System.Drawing.Color.Red;
            series6.Legend = "ElLegend";
            series6.LegendText = "Err";
            series6.Name = "ElErr";
            series6.YAxisType = System.Windows.Forms.DataVisualization.Charting.AxisType.Secondary;
            series7.ChartArea = "FsChartArea";
            series7.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
            series7.Color = System.Drawing.Color.Blue;
            series7.Legend = "FsLegend";
            series7.LegendText = "Act";
            series7.Name = "FsAct";
            series8.ChartArea = "FsChartArea";
            series8.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
            series8.Color = System.Drawing.Color.Lime;
            series8.Legend = "FsLegend";
            series8.LegendText = "Cmd";
            series8.Name = "FsCmd";
            series9.ChartArea = "FsChartArea";
            series9.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
            series9.Color = System.Drawing.Color.Red;
            series9.Legend = "FsLegend";
            series9.LegendText = "Err";
            series9.Name = "FsErr";
            series9.YAxisType = System.Windows.Forms.DataVisualization.Charting.AxisType.Secondary;
            this.chartControl.Series.Add(series1);
            this.chartControl.Series.Add(series2);
            this.chartControl.Series.Add(series3);
            this.chartControl.Series.Add(series4);
            this.chartControl.Series.Add(series5);
            this.chartControl.Series.Add(series6);
            this.chartControl.Series.Add(series7);
            this.chartControl.Series.Add(series8);
            this.chartControl.Series.Add(series9);
            this.chartControl.Size = new System.Drawing.Size(538, 503);
            this.chartControl.TabIndex = 5;
            this.chartControl.Text = "MotionChart";
            title1.DockedToChartArea = "AzChartArea";
            title1.IsDockedInsideChartArea = false;
            title1.Name = "AzTitle";
            title1.Text = "Azimuth vs. Time";
            title2.DockedToChartArea = "ElChartArea";
            title2.IsDockedInsideChartArea = false;
            title2.Name = "ElTitle";
            title2.Text = "Elevation vs. Time";
            title3.DockedToChartArea = "FsChartArea";
            title3.IsDockedInsideChartArea = false;
            title3.Name = "FsTitle";
            title3.Text = "Focus Stage vs. Time";
            this.chartControl.Titles.Add(title1);
            this.chartControl.Titles.Add(title2);
            this.chartControl.Titles.Add(title3);
            // 
            // plotToolStripMenuItem
            // 
            this.plotToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.seriesToolStripMenuItem});
            this.plotToolStripMenuItem.Name = "plotToolStripMenuItem";
            this.plotToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.plotToolStripMenuItem.Text = "Plot";
            // 
            // seriesToolStripMenuItem
            // 
            this.seriesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdActToolStripMenuItem,
            this.errToolStripMenuItem});
            this.seriesToolStripMenuItem.Name = "seriesToolStripMenuItem";
            this.seriesToolStripMenuItem.Size = new System.Drawing.Size(104, 22);
            this.seriesToolStripMenuItem.Text = "Series";
            // 
            // cmdActToolStripMenuItem
            // 
            this.cmdActToolStripMenuItem.Checked = true;
            this.cmdActToolStripMenuItem.CheckOnClick = true;
            this.cmdActToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cmdActToolStripMenuItem.Name = "cmdActToolStripMenuItem";
            this.cmdActToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.cmdActToolStripMenuItem.Text = "Command / Actual";
            this.cmdActToolStripMenuItem.CheckedChanged += new System.EventHandler(this.ToolStripMenuItem_CheckStateChanged);
            // 
            // errToolStripMenuItem
            // 
            this.errToolStripMenuItem.Checked = true;
            this.errToolStripMenuItem.CheckOnClick = true;
            this.errToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.errToolStripMenuItem.Name = "errToolStripMenuItem";
            this.errToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.errToolStripMenuItem.Text = "Error";
            this.errToolStripMenuItem.CheckedChanged += new System.EventHandler(this.ToolStripMenuItem_CheckStateChanged);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.plotToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(538, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // TripleAxisMotionChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(538, 527);
            this.ControlBox = true;
            this.Controls.Add(this.chartControl);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TripleAxisMotionChart";
            this.Text = "Motion Chart";
            this.Load += new System.EventHandler(this.MotionChart_Load);
            ((System.ComponentModel.ISupportInitialize)(this.chartControl)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataVisualization.Charting.Chart chartControl;
        private System.Windows.Forms.ToolStripMenuItem plotToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem seriesToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem cmdActToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem errToolStripMenuItem;
    }
}
