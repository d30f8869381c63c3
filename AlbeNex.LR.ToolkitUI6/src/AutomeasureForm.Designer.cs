namespace AlbeNex.LR.ToolkitUI6
{
    partial class AutomeasureForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnClose = new System.Windows.Forms.Button();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.drivePointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openLogFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openLogFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearDisplayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.driftCheckModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rangeDriftWindowminToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.driftWindow10 = new System.Windows.Forms.ToolStripMenuItem();
            this.driftWindow30 = new System.Windows.Forms.ToolStripMenuItem();
            this.driftWindow60 = new System.Windows.Forms.ToolStripMenuItem();
            this.driftWindow90 = new System.Windows.Forms.ToolStripMenuItem();
            this.driftWindow120 = new System.Windows.Forms.ToolStripMenuItem();
            this.driftWindow240 = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.tssMeasure = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssLinearization = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssSelfTest = new System.Windows.Forms.ToolStripStatusLabel();
            this.listViewDrivePts = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.label4 = new System.Windows.Forms.Label();
            this.btnProperties = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.TargetList = new System.Windows.Forms.ListBox();
            this.btnMeasure = new System.Windows.Forms.Button();
            this.btnMoveTo = new System.Windows.Forms.Button();
            this.groupBoxDrivePoint = new System.Windows.Forms.GroupBox();
            this.btnAutoMeasure = new System.Windows.Forms.Button();
            this.listViewResults = new System.Windows.Forms.ListView();
            this.columnHeaderIteration = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSuccess = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderRg = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderAz = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderEl = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderQu = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderMag = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderTime = new System.Windows.Forms.ColumnHeader();
            this.groupBoxAutomeasure = new System.Windows.Forms.GroupBox();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.groupBoxDrivePoint.SuspendLayout();
            this.groupBoxAutomeasure.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(1026, 464);
            this.btnClose.Margin = new System.Windows.Forms.Padding(4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 30);
            this.btnClose.TabIndex = 17;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.drivePointToolStripMenuItem,
            this.settingsToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(1150, 28);
            this.menuStrip.TabIndex = 19;
            this.menuStrip.Text = "menuStrip1";
            // 
            // drivePointToolStripMenuItem
            // 
            this.drivePointToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importToolStripMenuItem,
            this.exportToolStripMenuItem,
            this.clearAllToolStripMenuItem});
            this.drivePointToolStripMenuItem.Name = "drivePointToolStripMenuItem";
            this.drivePointToolStripMenuItem.Size = new System.Drawing.Size(94, 24);
            this.drivePointToolStripMenuItem.Text = "Drive Point";
            // 
            // importToolStripMenuItem
            // 
            this.importToolStripMenuItem.Name = "importToolStripMenuItem";
            this.importToolStripMenuItem.Size = new System.Drawing.Size(134, 24);
            this.importToolStripMenuItem.Text = "Import...";
            this.importToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Size = new System.Drawing.Size(134, 24);
            this.exportToolStripMenuItem.Text = "Export...";
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // clearAllToolStripMenuItem
            // 
            this.clearAllToolStripMenuItem.Name = "clearAllToolStripMenuItem";
            this.clearAllToolStripMenuItem.Size = new System.Drawing.Size(134, 24);
            this.clearAllToolStripMenuItem.Text = "Clear All";
            this.clearAllToolStripMenuItem.Click += new System.EventHandler(this.clearAllToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openLogFolderToolStripMenuItem,
            this.openLogFileToolStripMenuItem,
            this.clearDisplayToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.toolStripSeparator1,
            this.driftCheckModeToolStripMenuItem,
            this.rangeDriftWindowminToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(109, 24);
            this.settingsToolStripMenuItem.Text = "Automeasure";
            this.settingsToolStripMenuItem.DropDownOpening += new System.EventHandler(this.settingsToolStripMenuItem_DropDownOpening);
            // 
            // openLogFolderToolStripMenuItem
            // 
            this.openLogFolderToolStripMenuItem.Name = "openLogFolderToolStripMenuItem";
            this.openLogFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 24);
            this.openLogFolderToolStripMenuItem.Text = "Open Log Folder...";
            this.openLogFolderToolStripMenuItem.Click += new System.EventHandler(this.openLogFolderToolStripMenuItem_Click);
            // 
            // openLogFileToolStripMenuItem
            // 
            this.openLogFileToolStripMenuItem.Name = "openLogFileToolStripMenuItem";
            this.openLogFileToolStripMenuItem.Size = new System.Drawing.Size(252, 24);
            this.openLogFileToolStripMenuItem.Text = "Open Log File...";
            this.openLogFileToolStripMenuItem.Click += new System.EventHandler(this.openLogFileToolStripMenuItem_Click);
            // 
            // clearDisplayToolStripMenuItem
            // 
            this.clearDisplayToolStripMenuItem.Name = "clearDisplayToolStripMenuItem";
            this.clearDisplayToolStripMenuItem.Size = new System.Drawing.Size(252, 24);
            this.clearDisplayToolStripMenuItem.Text = "Clear Display";
            this.clearDisplayToolStripMenuItem.Click += new System.EventHandler(this.clearDisplayToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(252, 24);
            this.optionsToolStripMenuItem.Text = "Options...";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(249, 6);
            // 
            // driftCheckModeToolStripMenuItem
            // 
            this.driftCheckModeToolStripMenuItem.Name = "driftCheckModeToolStripMenuItem";
            this.driftCheckModeToolStripMenuItem.Size = new System.Drawing.Size(252, 24);
            this.driftCheckModeToolStripMenuItem.Text = "Range Drift Plot...";
            this.driftCheckModeToolStripMenuItem.Click += new System.EventHandler(this.driftCheckModeToolStripMenuItem_Click);
            // 
            // rangeDriftWindowminToolStripMenuItem
            // 
            this.rangeDriftWindowminToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.driftWindow10,
            this.driftWindow30,
            this.driftWindow60,
            this.driftWindow90,
            this.driftWindow120,
            this.driftWindow240});
            this.rangeDriftWindowminToolStripMenuItem.Name = "rangeDriftWindowminToolStripMenuItem";
            this.rangeDriftWindowminToolStripMenuItem.Size = new System.Drawing.Size(252, 24);
            this.rangeDriftWindowminToolStripMenuItem.Text = "Range Drift Window (min)";
            // 
            // driftWindow10
            // 
            this.driftWindow10.Name = "driftWindow10";
            this.driftWindow10.Size = new System.Drawing.Size(152, 24);
            this.driftWindow10.Text = "10";
            this.driftWindow10.Click += new System.EventHandler(this.driftWindow10_Click);
            // 
            // driftWindow30
            // 
            this.driftWindow30.Name = "driftWindow30";
            this.driftWindow30.Size = new System.Drawing.Size(152, 24);
            this.driftWindow30.Text = "30";
            this.driftWindow30.Click += new System.EventHandler(this.driftWindow30_Click);
            // 
            // driftWindow60
            // 
            this.driftWindow60.Name = "driftWindow60";
            this.driftWindow60.Size = new System.Drawing.Size(152, 24);
            this.driftWindow60.Text = "60";
            this.driftWindow60.Click += new System.EventHandler(this.driftWindow60_Click);
            // 
            // driftWindow90
            // 
            this.driftWindow90.Name = "driftWindow90";
            this.driftWindow90.Size = new System.Drawing.Size(152, 24);
            this.driftWindow90.Text = "90";
            this.driftWindow90.Click += new System.EventHandler(this.driftWindow90_Click);
            // 
            // driftWindow120
            // 
            this.driftWindow120.Name = "driftWindow120";
            this.driftWindow120.Size = new System.Drawing.Size(152, 24);
            this.driftWindow120.Text = "120";
            this.driftWindow120.Click += new System.EventHandler(this.driftWindow120_Click);
            // 
            // driftWindow240
            // 
            this.driftWindow240.Name = "driftWindow240";
            this.driftWindow240.Size = new System.Drawing.Size(152, 24);
            this.driftWindow240.Text = "240";
            this.driftWindow240.Click += new System.EventHandler(this.driftWindow240_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssMeasure,
            this.tssLinearization,
            this.tssSelfTest});
            this.statusStrip.Location = new System.Drawing.Point(0, 498);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1150, 29);
            this.statusStrip.SizingGrip = false;
            this.statusStrip.TabIndex = 20;
            this.statusStrip.Text = "statusStrip1";
            // 
            // tssMeasure
            // 
            this.tssMeasure.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.tssMeasure.Name = "tssMeasure";
            this.tssMeasure.Size = new System.Drawing.Size(113, 24);
            this.tssMeasure.Text = "Measure Status";
            // 
            // tssLinearization
            // 
            this.tssLinearization.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.tssLinearization.Name = "tssLinearization";
            this.tssLinearization.Size = new System.Drawing.Size(248, 24);
            this.tssLinearization.Text = "Automeasure Linearization Enabled";
            // 
            // tssSelfTest
            // 
            this.tssSelfTest.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.tssSelfTest.Name = "tssSelfTest";
            this.tssSelfTest.Size = new System.Drawing.Size(224, 24);
            this.tssSelfTest.Text = "Automeasure Self Test Disabled";
            // 
            // listViewDrivePts
            // 
            this.listViewDrivePts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6});
            this.listViewDrivePts.FullRowSelect = true;
            this.listViewDrivePts.HideSelection = false;
            this.listViewDrivePts.Location = new System.Drawing.Point(7, 22);
            this.listViewDrivePts.Margin = new System.Windows.Forms.Padding(4);
            this.listViewDrivePts.MultiSelect = false;
            this.listViewDrivePts.Name = "listViewDrivePts";
            this.listViewDrivePts.Size = new System.Drawing.Size(829, 143);
            this.listViewDrivePts.TabIndex = 30;
            this.listViewDrivePts.UseCompatibleStateImageBehavior = false;
            this.listViewDrivePts.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Type";
            this.columnHeader2.Width = 99;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Range, m";
            this.columnHeader3.Width = 104;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Az, deg";
            this.columnHeader4.Width = 102;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "El, deg";
            this.columnHeader5.Width = 102;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Quality, dB";
            this.columnHeader6.Width = 81;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(855, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(86, 17);
            this.label4.TabIndex = 29;
            this.label4.Text = "Target Type";
            // 
            // btnProperties
            // 
            this.btnProperties.Location = new System.Drawing.Point(1014, 135);
            this.btnProperties.Name = "btnProperties";
            this.btnProperties.Size = new System.Drawing.Size(100, 30);
            this.btnProperties.TabIndex = 27;
            this.btnProperties.Text = "Properties";
            this.btnProperties.UseVisualStyleBackColor = true;
            this.btnProperties.Click += new System.EventHandler(this.btnProperties_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(1014, 98);
            this.btnRemove.Margin = new System.Windows.Forms.Padding(4);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(100, 30);
            this.btnRemove.TabIndex = 26;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // TargetList
            // 
            this.TargetList.FormattingEnabled = true;
            this.TargetList.ItemHeight = 16;
            this.TargetList.Location = new System.Drawing.Point(858, 49);
            this.TargetList.Margin = new System.Windows.Forms.Padding(4);
            this.TargetList.Name = "TargetList";
            this.TargetList.Size = new System.Drawing.Size(135, 116);
            this.TargetList.TabIndex = 28;
            // 
            // btnMeasure
            // 
            this.btnMeasure.Location = new System.Drawing.Point(1014, 22);
            this.btnMeasure.Margin = new System.Windows.Forms.Padding(4);
            this.btnMeasure.Name = "btnMeasure";
            this.btnMeasure.Size = new System.Drawing.Size(100, 30);
            this.btnMeasure.TabIndex = 24;
            this.btnMeasure.Text = "Measure";
            this.btnMeasure.UseVisualStyleBackColor = true;
            this.btnMeasure.Click += new System.EventHandler(this.btnMeasure_Click);
            // 
            // btnMoveTo
            // 
            this.btnMoveTo.Location = new System.Drawing.Point(1014, 60);
            this.btnMoveTo.Margin = new System.Windows.Forms.Padding(4);
            this.btnMoveTo.Name = "btnMoveTo";
            this.btnMoveTo.Size = new System.Drawing.Size(100, 30);
            this.btnMoveTo.TabIndex = 25;
            this.btnMoveTo.Text = "Move To";
            this.btnMoveTo.UseVisualStyleBackColor = true;
            this.btnMoveTo.Click += new System.EventHandler(this.btnMoveTo_Click);
            // 
            // groupBoxDrivePoint
            // 
            this.groupBoxDrivePoint.Controls.Add(this.listViewDrivePts);
            this.groupBoxDrivePoint.Controls.Add(this.label4);
            this.groupBoxDrivePoint.Controls.Add(this.btnProperties);
            this.groupBoxDrivePoint.Controls.Add(this.btnRemove);
            this.groupBoxDrivePoint.Controls.Add(this.TargetList);
            this.groupBoxDrivePoint.Controls.Add(this.btnMeasure);
            this.groupBoxDrivePoint.Controls.Add(this.btnMoveTo);
            this.groupBoxDrivePoint.Location = new System.Drawing.Point(12, 31);
            this.groupBoxDrivePoint.Name = "groupBoxDrivePoint";
            this.groupBoxDrivePoint.Size = new System.Drawing.Size(1121, 188);
            this.groupBoxDrivePoint.TabIndex = 22;
            this.groupBoxDrivePoint.TabStop = false;
            this.groupBoxDrivePoint.Text = "Drive Points";
            // 
            // btnAutoMeasure
            // 
            this.btnAutoMeasure.Location = new System.Drawing.Point(1014, 21);
            this.btnAutoMeasure.Name = "btnAutoMeasure";
            this.btnAutoMeasure.Size = new System.Drawing.Size(100, 30);
            this.btnAutoMeasure.TabIndex = 23;
            this.btnAutoMeasure.Text = "Start";
            this.btnAutoMeasure.UseVisualStyleBackColor = true;
            this.btnAutoMeasure.Click += new System.EventHandler(this.btnAutoMeasure_Click);
            // 
            // listViewResults
            // 
            this.listViewResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderIteration,
            this.columnHeaderName,
            this.columnHeaderType,
            this.columnHeaderSuccess,
            this.columnHeaderRg,
            this.columnHeaderAz,
            this.columnHeaderEl,
            this.columnHeaderQu,
            this.columnHeaderMag,
            this.columnHeaderTime});
            this.listViewResults.FullRowSelect = true;
            this.listViewResults.HideSelection = false;
            this.listViewResults.Location = new System.Drawing.Point(7, 21);
            this.listViewResults.Name = "listViewResults";
            this.listViewResults.Size = new System.Drawing.Size(986, 189);
            this.listViewResults.TabIndex = 24;
            this.listViewResults.UseCompatibleStateImageBehavior = false;
            this.listViewResults.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderIteration
            // 
            this.columnHeaderIteration.Text = "Iteration";
            this.columnHeaderIteration.Width = 64;
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Target Name";
            this.columnHeaderName.Width = 105;
            // 
            // columnHeaderType
            // 
            this.columnHeaderType.Text = "Target Type";
            this.columnHeaderType.Width = 93;
            // 
            // columnHeaderSuccess
            // 
            this.columnHeaderSuccess.Text = "Success";
            this.columnHeaderSuccess.Width = 82;
            // 
            // columnHeaderRg
            // 
            this.columnHeaderRg.Text = "Range, m";
            this.columnHeaderRg.Width = 95;
            // 
            // columnHeaderAz
            // 
            this.columnHeaderAz.Text = "Az, deg";
            this.columnHeaderAz.Width = 105;
            // 
            // columnHeaderEl
            // 
            this.columnHeaderEl.Text = "El, deg";
            this.columnHeaderEl.Width = 111;
            // 
            // columnHeaderQu
            // 
            this.columnHeaderQu.Text = "Quality";
            this.columnHeaderQu.Width = 66;
            // 
            // columnHeaderMag
            // 
            this.columnHeaderMag.Text = "Dist from Nom, mm";
            this.columnHeaderMag.Width = 128;
            // 
            // columnHeaderTime
            // 
            this.columnHeaderTime.Text = "Time Stamp";
            this.columnHeaderTime.Width = 131;
            // 
            // groupBoxAutomeasure
            // 
            this.groupBoxAutomeasure.Controls.Add(this.listViewResults);
            this.groupBoxAutomeasure.Controls.Add(this.btnAutoMeasure);
            this.groupBoxAutomeasure.Location = new System.Drawing.Point(12, 226);
            this.groupBoxAutomeasure.Name = "groupBoxAutomeasure";
            this.groupBoxAutomeasure.Size = new System.Drawing.Size(1121, 231);
            this.groupBoxAutomeasure.TabIndex = 25;
            this.groupBoxAutomeasure.TabStop = false;
            this.groupBoxAutomeasure.Text = "Automeasure";
            // 
            // AutomeasureForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1150, 527);
            this.Controls.Add(this.groupBoxAutomeasure);
            this.Controls.Add(this.groupBoxDrivePoint);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.menuStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "AutomeasureForm";
            this.Text = "Automeasure Form";
            this.Load += new System.EventHandler(this.AutomeasureForm_Load);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.groupBoxDrivePoint.ResumeLayout(false);
            this.groupBoxDrivePoint.PerformLayout();
            this.groupBoxAutomeasure.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.Button btnProperties;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnMeasure;
        private System.Windows.Forms.Button btnMoveTo;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ListBox TargetList;
        private System.Windows.Forms.ListView listViewDrivePts;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ToolStripMenuItem drivePointToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel tssMeasure;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openLogFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openLogFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearDisplayToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel tssLinearization;
        private System.Windows.Forms.ToolStripStatusLabel tssSelfTest;
        private System.Windows.Forms.GroupBox groupBoxDrivePoint;
        private System.Windows.Forms.Button btnAutoMeasure;
        private System.Windows.Forms.ListView listViewResults;
        private System.Windows.Forms.ColumnHeader columnHeaderIteration;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderType;
        private System.Windows.Forms.ColumnHeader columnHeaderSuccess;
        private System.Windows.Forms.ColumnHeader columnHeaderRg;
        private System.Windows.Forms.ColumnHeader columnHeaderAz;
        private System.Windows.Forms.ColumnHeader columnHeaderEl;
        private System.Windows.Forms.ColumnHeader columnHeaderQu;
        private System.Windows.Forms.ColumnHeader columnHeaderMag;
        private System.Windows.Forms.ColumnHeader columnHeaderTime;
        private System.Windows.Forms.GroupBox groupBoxAutomeasure;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem driftCheckModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rangeDriftWindowminToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem driftWindow10;
        private System.Windows.Forms.ToolStripMenuItem driftWindow30;
        private System.Windows.Forms.ToolStripMenuItem driftWindow60;
        private System.Windows.Forms.ToolStripMenuItem driftWindow90;
        private System.Windows.Forms.ToolStripMenuItem driftWindow120;
        private System.Windows.Forms.ToolStripMenuItem driftWindow240;
    }
}
