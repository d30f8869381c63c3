namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    partial class AutoMeasureOutputViewerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoMeasureOutputViewerForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearCurrentDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadMostRecentDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.generateReportToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.emailReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openReportFolderInExplorerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.saveLegacyFormatLogFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showLegacyLogFileFolderInExplorerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chooseChartsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialogLegacyLog = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip1.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.chartToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1551, 33);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearCurrentDataToolStripMenuItem,
            this.loadMostRecentDataToolStripMenuItem,
            this.openToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripMenuItem1,
            this.generateReportToolStripMenuItem1,
            this.emailReportToolStripMenuItem,
            this.openReportFolderInExplorerToolStripMenuItem,
            this.toolStripMenuItem2,
            this.saveLegacyFormatLogFileToolStripMenuItem,
            this.showLegacyLogFileFolderInExplorerToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(50, 29);
            this.fileToolStripMenuItem.Text = "File";
            this.fileToolStripMenuItem.DropDownOpening += new System.EventHandler(this.fileToolStripMenuItem_DropDownOpening);
            // 
            // clearCurrentDataToolStripMenuItem
            // 
            this.clearCurrentDataToolStripMenuItem.Name = "clearCurrentDataToolStripMenuItem";
            this.clearCurrentDataToolStripMenuItem.Size = new System.Drawing.Size(388, 30);
            this.clearCurrentDataToolStripMenuItem.Text = "Clear Current Session Data";
            this.clearCurrentDataToolStripMenuItem.Click += new System.EventHandler(this.clearCurrentDataToolStripMenuItem_Click);
            // 
            // loadMostRecentDataToolStripMenuItem
            // 
            this.loadMostRecentDataToolStripMenuItem.Name = "loadMostRecentDataToolStripMenuItem";
            this.loadMostRecentDataToolStripMenuItem.Size = new System.Drawing.Size(388, 30);
            this.loadMostRecentDataToolStripMenuItem.Text = "Load Most Recent Session";
            this.loadMostRecentDataToolStripMenuItem.Click += new System.EventHandler(this.loadMostRecentDataToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(388, 30);
            this.openToolStripMenuItem.Text = "Load Session From File......";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(388, 30);
            this.saveAsToolStripMenuItem.Text = "Save Current Session As...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(385, 6);
            // 
            // generateReportToolStripMenuItem1
            // 
            this.generateReportToolStripMenuItem1.Name = "generateReportToolStripMenuItem1";
            this.generateReportToolStripMenuItem1.Size = new System.Drawing.Size(388, 30);
            this.generateReportToolStripMenuItem1.Text = "Generate Report...";
            this.generateReportToolStripMenuItem1.Click += new System.EventHandler(this.generateReportToolStripMenuItem_Click);
            // 
            // emailReportToolStripMenuItem
            // 
            this.emailReportToolStripMenuItem.Name = "emailReportToolStripMenuItem";
            this.emailReportToolStripMenuItem.Size = new System.Drawing.Size(388, 30);
            this.emailReportToolStripMenuItem.Text = "Email Report...";
            this.emailReportToolStripMenuItem.Click += new System.EventHandler(this.emailReportToolStripMenuItem_Click);
            // 
            // openReportFolderInExplorerToolStripMenuItem
            // 
            this.openReportFolderInExplorerToolStripMenuItem.Name = "openReportFolderInExplorerToolStripMenuItem";
            this.openReportFolderInExplorerToolStripMenuItem.Size = new System.Drawing.Size(388, 30);
            this.openReportFolderInExplorerToolStripMenuItem.Text = "Show Report Folder in Explorer";
            this.openReportFolderInExplorerToolStripMenuItem.Click += new System.EventHandler(this.openReportFolderInExplorerToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(385, 6);
            // 
            // saveLegacyFormatLogFileToolStripMenuItem
            // 
            this.saveLegacyFormatLogFileToolStripMenuItem.Name = "saveLegacyFormatLogFileToolStripMenuItem";
            this.saveLegacyFormatLogFileToolStripMenuItem.Size = new System.Drawing.Size(388, 30);
            this.saveLegacyFormatLogFileToolStripMenuItem.Text = "Save Raw Format Log File...";
            this.saveLegacyFormatLogFileToolStripMenuItem.Click += new System.EventHandler(this.saveLegacyFormatLogFileToolStripMenuItem_Click);
            // 
            // showLegacyLogFileFolderInExplorerToolStripMenuItem
            // 
            this.showLegacyLogFileFolderInExplorerToolStripMenuItem.Name = "showLegacyLogFileFolderInExplorerToolStripMenuItem";
            this.showLegacyLogFileFolderInExplorerToolStripMenuItem.Size = new System.Drawing.Size(388, 30);
            this.showLegacyLogFileFolderInExplorerToolStripMenuItem.Text = "Show Raw Log File Folder in Explorer";
            this.showLegacyLogFileFolderInExplorerToolStripMenuItem.Click += new System.EventHandler(this.showLegacyLogFileFolderInExplorerToolStripMenuItem_Click);
            // 
            // chartToolStripMenuItem
            // 
            this.chartToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chartSettingsToolStripMenuItem,
            this.chooseChartsToolStripMenuItem});
            this.chartToolStripMenuItem.Name = "chartToolStripMenuItem";
            this.chartToolStripMenuItem.Size = new System.Drawing.Size(66, 29);
            this.chartToolStripMenuItem.Text = "Chart";
            // 
            // chartSettingsToolStripMenuItem
            // 
            this.chartSettingsToolStripMenuItem.Name = "chartSettingsToolStripMenuItem";
            this.chartSettingsToolStripMenuItem.Size = new System.Drawing.Size(224, 30);
            this.chartSettingsToolStripMenuItem.Text = "Chart Settings...";
            this.chartSettingsToolStripMenuItem.Click += new System.EventHandler(this.chartSettingsToolStripMenuItem_Click);
            // 
            // chooseChartsToolStripMenuItem
            // 
            this.chooseChartsToolStripMenuItem.Name = "chooseChartsToolStripMenuItem";
            this.chooseChartsToolStripMenuItem.Size = new System.Drawing.Size(224, 30);
            this.chooseChartsToolStripMenuItem.Text = "Choose Charts...";
            this.chooseChartsToolStripMenuItem.Click += new System.EventHandler(this.chooseChartsToolStripMenuItem_Click);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Controls.Add(this.tabPage2);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 33);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(1551, 745);
            this.tabControl.TabIndex = 3;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 29);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(1543, 712);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Location = new System.Drawing.Point(4, 29);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(1543, 712);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = "Measurement Run Data (*.xml)|*.xml";
            this.saveFileDialog.Title = "Save Measurement Run Data As";
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "xml";
            this.openFileDialog.Filter = "Automeasure Session Data (*.xml)|*.xml";
            // 
            // saveFileDialogLegacyLog
            // 
            this.saveFileDialogLegacyLog.Filter = "Legacy Log File (*.txt)|*.txt";
            this.saveFileDialogLegacyLog.Title = "Save Legacy Log File As";
            // 
            // AutoMeasureOutputViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1551, 778);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "AutoMeasureOutputViewerForm";
            this.Text = "AutoMeasure Output Viewer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutoMeasureOutputViewerForm_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem chartToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem chartSettingsToolStripMenuItem;
        public System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem generateReportToolStripMenuItem1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ToolStripMenuItem clearCurrentDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadMostRecentDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openReportFolderInExplorerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem emailReportToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem saveLegacyFormatLogFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showLegacyLogFileFolderInExplorerToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialogLegacyLog;
        private System.Windows.Forms.ToolStripMenuItem chooseChartsToolStripMenuItem;
    }
}
