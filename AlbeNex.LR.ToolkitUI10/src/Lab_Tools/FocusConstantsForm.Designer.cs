namespace AlbeNex.LR.ToolkitUI10.Lab_Tools
{
	partial class FocusConstantsForm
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FocusConstantsForm));
			this.groupBoxMeasurements = new System.Windows.Forms.GroupBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageMeasurements = new System.Windows.Forms.TabPage();
			this.listViewMeasurements = new System.Windows.Forms.ListView();
			this.columnHeaderRange = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderStageIR = new System.Windows.Forms.ColumnHeader();
			this.tabPagePlot = new System.Windows.Forms.TabPage();
			this.chartFindFocus = new AlbeNex.LR.UI.ChartCtrl();
			this.stoplightLEDCtrl = new AlbeNex.LR.ToolkitUI6.Lab_Tools.StoplightLEDCtrl();
			this.btnMeasure = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.txtIRStage = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.txtRange = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.txtFocusStagePosition = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.txtFocusStageIncrement = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this.btnCalculate = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.measurementTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolingBallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.surfaceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.focusStageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openFileDialogImport = new System.Windows.Forms.OpenFileDialog();
			this.label1 = new System.Windows.Forms.Label();
			this.lblLogFile = new System.Windows.Forms.LinkLabel();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.tsStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.fileSystemWatcher = new System.IO.FileSystemWatcher();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.groupBoxMeasurements.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPageMeasurements.SuspendLayout();
			this.tabPagePlot.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxMeasurements
			// 
			this.groupBoxMeasurements.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxMeasurements.Controls.Add(this.tabControl1);
			this.groupBoxMeasurements.Controls.Add(this.stoplightLEDCtrl);
			this.groupBoxMeasurements.Controls.Add(this.btnMeasure);
			this.groupBoxMeasurements.Controls.Add(this.btnAdd);
			this.groupBoxMeasurements.Controls.Add(this.txtIRStage);
			this.groupBoxMeasurements.Controls.Add(this.label5);
			this.groupBoxMeasurements.Controls.Add(this.txtRange);
			this.groupBoxMeasurements.Controls.Add(this.label6);
			this.groupBoxMeasurements.Location = new System.Drawing.Point(16, 100);
			this.groupBoxMeasurements.Name = "groupBoxMeasurements";
			this.groupBoxMeasurements.Size = new System.Drawing.Size(347, 241);
			this.groupBoxMeasurements.TabIndex = 2;
			this.groupBoxMeasurements.TabStop = false;
			this.groupBoxMeasurements.Text = "Measurements";
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tabPageMeasurements);
			this.tabControl1.Controls.Add(this.tabPagePlot);
			this.tabControl1.Location = new System.Drawing.Point(109, 19);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(232, 216);
			this.tabControl1.TabIndex = 9;
			// 
			// tabPageMeasurements
			// 
			this.tabPageMeasurements.Controls.Add(this.listViewMeasurements);
			this.tabPageMeasurements.Location = new System.Drawing.Point(4, 22);
			this.tabPageMeasurements.Name = "tabPageMeasurements";
			this.tabPageMeasurements.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageMeasurements.Size = new System.Drawing.Size(224, 190);
			this.tabPageMeasurements.TabIndex = 0;
			this.tabPageMeasurements.Text = "Measurements";
			this.tabPageMeasurements.UseVisualStyleBackColor = true;
			// 
			// listViewMeasurements
			// 
			this.listViewMeasurements.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderRange,
			this.columnHeaderStageIR});
			this.listViewMeasurements.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewMeasurements.HideSelection = false;
			this.listViewMeasurements.Location = new System.Drawing.Point(3, 3);
			this.listViewMeasurements.Name = "listViewMeasurements";
			this.listViewMeasurements.Size = new System.Drawing.Size(218, 184);
			this.listViewMeasurements.TabIndex = 9;
			this.toolTip.SetToolTip(this.listViewMeasurements, "The list of measurements to be used to calculate focus constants.");
			this.listViewMeasurements.UseCompatibleStateImageBehavior = false;
			this.listViewMeasurements.View = System.Windows.Forms.View.Details;
			this.listViewMeasurements.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewMeasurements_KeyUp);
			// 
			// columnHeaderRange
			// 
			this.columnHeaderRange.Text = "Range";
			// 
			// columnHeaderStageIR
			// 
			this.columnHeaderStageIR.Text = "Stage IR";
			this.columnHeaderStageIR.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeaderStageIR.Width = 65;
			// 
			// tabPagePlot
			// 
			this.tabPagePlot.Controls.Add(this.chartFindFocus);
			this.tabPagePlot.Location = new System.Drawing.Point(4, 22);
			this.tabPagePlot.Name = "tabPagePlot";
			this.tabPagePlot.Padding = new System.Windows.Forms.Padding(3);
			this.tabPagePlot.Size = new System.Drawing.Size(224, 190);
			this.tabPagePlot.TabIndex = 1;
			this.tabPagePlot.Text = "Measurement Plot";
			this.tabPagePlot.UseVisualStyleBackColor = true;
			// 
			// chartFindFocus
			// 
			this.chartFindFocus.BackColor = System.Drawing.SystemColors.Window;
			this.chartFindFocus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chartFindFocus.Location = new System.Drawing.Point(3, 3);
			this.chartFindFocus.Markers = false;
			this.chartFindFocus.MinXAxisMax = 0D;
			this.chartFindFocus.Name = "chartFindFocus";
			this.chartFindFocus.Size = new System.Drawing.Size(218, 184);
			this.chartFindFocus.TabIndex = 16;
			this.chartFindFocus.Title = "Find Focus Data";
			this.chartFindFocus.XAxisLabel = "Stage";
			this.chartFindFocus.XAxisLimitsBuffer = 0D;
			this.chartFindFocus.YAxisLabel = "Width";
			// 
			// stoplightLEDCtrl
			// 
			this.stoplightLEDCtrl.Location = new System.Drawing.Point(10, 55);
			this.stoplightLEDCtrl.MaximumSize = new System.Drawing.Size(26, 26);
			this.stoplightLEDCtrl.MinimumSize = new System.Drawing.Size(26, 26);
			this.stoplightLEDCtrl.Name = "stoplightLEDCtrl";
			this.stoplightLEDCtrl.Size = new System.Drawing.Size(26, 26);
			this.stoplightLEDCtrl.State = AlbeNex.LR.ToolkitUI6.Lab_Tools.StoplightLEDState.Off;
			this.stoplightLEDCtrl.StoplightStyle = AlbeNex.LR.ToolkitUI6.Lab_Tools.StoplightLEDStyle.Round;
			this.stoplightLEDCtrl.TabIndex = 1;
			this.toolTip.SetToolTip(this.stoplightLEDCtrl, "displays measurement progress, success, and failure.");
			// 
			// btnMeasure
			// 
			this.btnMeasure.Location = new System.Drawing.Point(10, 19);
			this.btnMeasure.Name = "btnMeasure";
			this.btnMeasure.Size = new System.Drawing.Size(76, 33);
			this.btnMeasure.TabIndex = 0;
			this.btnMeasure.Text = "Measure";
			this.toolTip.SetToolTip(this.btnMeasure, "Measure the target type selected in the \'Measurement\' menu, determining the optimal IR focus.");
			this.btnMeasure.UseVisualStyleBackColor = true;
			this.btnMeasure.Click += new System.EventHandler(this.btnMeasure_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(10, 212);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(76, 23);
			this.btnAdd.TabIndex = 8;
			this.btnAdd.Text = "Add -->";
			this.toolTip.SetToolTip(this.btnAdd, "Add the current measurement values to the list of measurements.");
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// txtIRStage
			// 
			this.txtIRStage.Location = new System.Drawing.Point(10, 146);
			this.txtIRStage.Name = "txtIRStage";
			this.txtIRStage.Size = new System.Drawing.Size(76, 20);
			this.txtIRStage.TabIndex = 5;
			this.toolTip.SetToolTip(this.txtIRStage, "The optimal IR stage of the last measurement.");
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(7, 129);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(49, 13);
			this.label5.TabIndex = 4;
			this.label5.Text = "IR Stage";
			// 
			// txtRange
			// 
			this.txtRange.Location = new System.Drawing.Point(10, 106);
			this.txtRange.Name = "txtRange";
			this.txtRange.Size = new System.Drawing.Size(76, 20);
			this.txtRange.TabIndex = 3;
			this.toolTip.SetToolTip(this.txtRange, "The range of the last measurement");
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(7, 89);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(39, 13);
			this.label6.TabIndex = 2;
			this.label6.Text = "Range";
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox3.Controls.Add(this.txtFocusStagePosition);
			this.groupBox3.Controls.Add(this.label14);
			this.groupBox3.Controls.Add(this.txtFocusStageIncrement);
			this.groupBox3.Controls.Add(this.label15);
			this.groupBox3.Location = new System.Drawing.Point(16, 27);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(347, 67);
			this.groupBox3.TabIndex = 1;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Focus Stage";
			// 
			// txtFocusStagePosition
			// 
			this.txtFocusStagePosition.Location = new System.Drawing.Point(16, 32);
			this.txtFocusStagePosition.Name = "txtFocusStagePosition";
			this.txtFocusStagePosition.ReadOnly = true;
			this.txtFocusStagePosition.Size = new System.Drawing.Size(88, 20);
			this.txtFocusStagePosition.TabIndex = 1;
			this.toolTip.SetToolTip(this.txtFocusStagePosition, "The current location of the LR focus stage.");
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(12, 16);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(81, 13);
			this.label14.TabIndex = 0;
			this.label14.Text = "Current Position";
			// 
			// txtFocusStageIncrement
			// 
			this.txtFocusStageIncrement.Location = new System.Drawing.Point(171, 32);
			this.txtFocusStageIncrement.Name = "txtFocusStageIncrement";
			this.txtFocusStageIncrement.Size = new System.Drawing.Size(88, 20);
			this.txtFocusStageIncrement.TabIndex = 4;
			this.toolTip.SetToolTip(this.txtFocusStageIncrement, "The amount by which to increment the focus stage after each measurement is added to the list.");
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(169, 16);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(140, 13);
			this.label15.TabIndex = 3;
			this.label15.Text = "Increment Per Measurement";
			// 
			// btnCalculate
			// 
			this.btnCalculate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.btnCalculate.Location = new System.Drawing.Point(12, 347);
			this.btnCalculate.Name = "btnCalculate";
			this.btnCalculate.Size = new System.Drawing.Size(351, 32);
			this.btnCalculate.TabIndex = 3;
			this.btnCalculate.Text = "Calculate";
			this.toolTip.SetToolTip(this.btnCalculate, "Calculate focus constants based on measurements in the measurement list.");
			this.btnCalculate.UseVisualStyleBackColor = true;
			this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(288, 385);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 24);
			this.btnClose.TabIndex = 6;
			this.btnClose.Text = "Close";
			this.toolTip.SetToolTip(this.btnClose, "Close this focus constants form.");
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.fileToolStripMenuItem,
			this.measurementTypeToolStripMenuItem,
			this.toolsToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(374, 24);
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.importToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileToolStripMenuItem.Text = "File";
			// 
			// importToolStripMenuItem
			// 
			this.importToolStripMenuItem.Name = "importToolStripMenuItem";
			this.importToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
			this.importToolStripMenuItem.Text = "Import Measurements...";
			this.importToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
			// 
			// measurementTypeToolStripMenuItem
			// 
			this.measurementTypeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolingBallToolStripMenuItem,
			this.surfaceToolStripMenuItem});
			this.measurementTypeToolStripMenuItem.Name = "measurementTypeToolStripMenuItem";
			this.measurementTypeToolStripMenuItem.Size = new System.Drawing.Size(92, 20);
			this.measurementTypeToolStripMenuItem.Text = "Measurement";
			// 
			// toolingBallToolStripMenuItem
			// 
			this.toolingBallToolStripMenuItem.Checked = true;
			this.toolingBallToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolingBallToolStripMenuItem.Name = "toolingBallToolStripMenuItem";
			this.toolingBallToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
			this.toolingBallToolStripMenuItem.Text = "Tooling Ball";
			this.toolingBallToolStripMenuItem.Click += new System.EventHandler(this.measurementMenuChoice_Click);
			// 
			// surfaceToolStripMenuItem
			// 
			this.surfaceToolStripMenuItem.Name = "surfaceToolStripMenuItem";
			this.surfaceToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
			this.surfaceToolStripMenuItem.Text = "Surface";
			this.surfaceToolStripMenuItem.Click += new System.EventHandler(this.measurementMenuChoice_Click);
			// 
			// toolsToolStripMenuItem
			// 
			this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.focusStageToolStripMenuItem});
			this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
			this.toolsToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
			this.toolsToolStripMenuItem.Text = "Tools";
			// 
			// focusStageToolStripMenuItem
			// 
			this.focusStageToolStripMenuItem.Name = "focusStageToolStripMenuItem";
			this.focusStageToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
			this.focusStageToolStripMenuItem.Text = "Focus Stage...";
			this.focusStageToolStripMenuItem.Click += new System.EventHandler(this.focusStageToolStripMenuItem_Click);
			// 
			// openFileDialogImport
			// 
			this.openFileDialogImport.DefaultExt = "fct";
			this.openFileDialogImport.Filter = "Focus Constants|*.fct|All files|*.*";
			this.openFileDialogImport.Title = "Select Focus Constants File";
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(13, 390);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(47, 13);
			this.label1.TabIndex = 4;
			this.label1.Text = "Log File:";
			// 
			// lblLogFile
			// 
			this.lblLogFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lblLogFile.Location = new System.Drawing.Point(65, 390);
			this.lblLogFile.Name = "lblLogFile";
			this.lblLogFile.Size = new System.Drawing.Size(218, 13);
			this.lblLogFile.TabIndex = 5;
			this.lblLogFile.TabStop = true;
			this.lblLogFile.Text = "C:\\blah\\blah\\blah.fct";
			this.lblLogFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLogFile_Click);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsStatus});
			this.statusStrip1.Location = new System.Drawing.Point(0, 415);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(374, 22);
			this.statusStrip1.TabIndex = 7;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// tsStatus
			// 
			this.tsStatus.Name = "tsStatus";
			this.tsStatus.Size = new System.Drawing.Size(236, 17);
			this.tsStatus.Text = "Status Here, i.e. Click \'Measure\' to measure.";
			// 
			// fileSystemWatcher
			// 
			this.fileSystemWatcher.EnableRaisingEvents = true;
			this.fileSystemWatcher.NotifyFilter = System.IO.NotifyFilters.LastWrite;
			this.fileSystemWatcher.SynchronizingObject = this;
			this.fileSystemWatcher.Changed += new System.IO.FileSystemEventHandler(this.fileSystemWatcher_Changed);
			// 
			// FocusConstantsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(374, 437);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.lblLogFile);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBoxMeasurements);
			this.Controls.Add(this.btnCalculate);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.MinimumSize = new System.Drawing.Size(390, 471);
			this.Name = "FocusConstantsForm";
			this.ShowInTaskbar = false;
			this.Text = "Focus Constants Data Acquisition";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FocusConstantsForm_FormClosed);
			this.Load += new System.EventHandler(this.FocusConstantsForm_Load);
			this.Resize += new System.EventHandler(this.FocusConstantsForm_Resize);
			this.groupBoxMeasurements.ResumeLayout(false);
			this.groupBoxMeasurements.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.tabPageMeasurements.ResumeLayout(false);
			this.tabPagePlot.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.GroupBox groupBoxMeasurements;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.TextBox txtIRStage;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtRange;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button btnMeasure;
		private System.Windows.Forms.ListView listViewMeasurements;
		private System.Windows.Forms.Button btnCalculate;
		private System.Windows.Forms.TextBox txtFocusStageIncrement;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.ColumnHeader columnHeaderRange;
		private System.Windows.Forms.ColumnHeader columnHeaderStageIR;
		private System.Windows.Forms.TextBox txtFocusStagePosition;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem measurementTypeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolingBallToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem surfaceToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem focusStageToolStripMenuItem;
		private System.Windows.Forms.OpenFileDialog openFileDialogImport;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel lblLogFile;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel tsStatus;
		private System.IO.FileSystemWatcher fileSystemWatcher;
		private AlbeNex.LR.ToolkitUI6.Lab_Tools.StoplightLEDCtrl stoplightLEDCtrl;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageMeasurements;
		private System.Windows.Forms.TabPage tabPagePlot;
		private AlbeNex.LR.UI.ChartCtrl chartFindFocus;
	}
}
