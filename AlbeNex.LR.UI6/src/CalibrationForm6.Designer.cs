namespace AlbeNex.LR.UI6
{
    partial class CalibrationForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalibrationForm));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStripMain = new System.Windows.Forms.MenuStrip();
            this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSaveCalibrationData = new System.Windows.Forms.ToolStripMenuItem();
            this.menuResetCalibrationData = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLoadCalibrationData = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuRestoreLast = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuLoadRawDataFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLoadFlyingBallBarDataFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLoadParamsFile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.createCalibrationDriveFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createFBBDriveFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exportToCLRxFormatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToRawDataFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.verboseModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuMeasurement = new System.Windows.Forms.ToolStripMenuItem();
            this.menuResetMeasurement = new System.Windows.Forms.ToolStripMenuItem();
            this.menuResetAllMeasurements = new System.Windows.Forms.ToolStripMenuItem();
            this.recreateInnerOuterViewsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recreateFBBViewsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuScanner = new System.Windows.Forms.ToolStripMenuItem();
            this.menuScannerBeamPosition = new System.Windows.Forms.ToolStripMenuItem();
            this.focusLimitsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.linearizationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.targetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.shinyToolingBallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.matteToolingBallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.treeViewCal = new System.Windows.Forms.TreeView();
            this.label1 = new System.Windows.Forms.Label();
            this.panelDescription = new System.Windows.Forms.Panel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.panelMain = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnPrev = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.panelCtrl = new System.Windows.Forms.Panel();
            this.openFileDialogRawData = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialogFBB = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialogCalData = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialogCalData = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialogEmbParam = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialogRecreateView = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialogRecreateFBBView = new System.Windows.Forms.OpenFileDialog();
            this.statusStrip1.SuspendLayout();
            this.menuStripMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelDescription.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 685);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.statusStrip1.Size = new System.Drawing.Size(1071, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsStatus
            // 
            this.tsStatus.Name = "tsStatus";
            this.tsStatus.Size = new System.Drawing.Size(79, 17);
            this.tsStatus.Text = "Disconnected";
            // 
            // menuStripMain
            // 
            this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuMeasurement,
            this.menuScanner});
            this.menuStripMain.Location = new System.Drawing.Point(0, 0);
            this.menuStripMain.Name = "menuStripMain";
            this.menuStripMain.Padding = new System.Windows.Forms.Padding(8, 2, 0, 2);
            this.menuStripMain.Size = new System.Drawing.Size(1071, 24);
            this.menuStripMain.TabIndex = 1;
            this.menuStripMain.Text = "menuStrip1";
            // 
            // menuFile
            // 
            this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuSaveCalibrationData,
            this.menuResetCalibrationData,
            this.menuLoadCalibrationData,
            this.toolStripMenuItem1,
            this.menuRestoreLast,
            this.toolStripMenuItem3,
            this.menuLoadRawDataFile,
            this.menuLoadFlyingBallBarDataFile,
            this.menuLoadParamsFile,
            this.toolStripMenuItem2,
            this.createCalibrationDriveFileToolStripMenuItem,
            this.createFBBDriveFileToolStripMenuItem,
            this.toolStripSeparator1,
            this.exportToCLRxFormatToolStripMenuItem,
            this.exportToRawDataFileToolStripMenuItem,
            this.verboseModeToolStripMenuItem});
            this.menuFile.Name = "menuFile";
            this.menuFile.Size = new System.Drawing.Size(37, 20);
            this.menuFile.Text = "File";
            this.menuFile.DropDownOpening += new System.EventHandler(this.fileToolStripMenuItem_DropDownOpening);
            // 
            // menuSaveCalibrationData
            // 
            this.menuSaveCalibrationData.Name = "menuSaveCalibrationData";
            this.menuSaveCalibrationData.Size = new System.Drawing.Size(270, 22);
            this.menuSaveCalibrationData.Text = "Save Calibration Data...";
            this.menuSaveCalibrationData.Click += new System.EventHandler(this.menuSaveCalibrationData_Click);
            // 
            // menuResetCalibrationData
            // 
            this.menuResetCalibrationData.Name = "menuResetCalibrationData";
            this.menuResetCalibrationData.Size = new System.Drawing.Size(270, 22);
            this.menuResetCalibrationData.Text = "Reset Calibration Data";
            this.menuResetCalibrationData.Click += new System.EventHandler(this.menuResetCalibrationData_Click);
            // 
            // menuLoadCalibrationData
            // 
            this.menuLoadCalibrationData.Name = "menuLoadCalibrationData";
            this.menuLoadCalibrationData.Size = new System.Drawing.Size(270, 22);
            this.menuLoadCalibrationData.Text = "Load Calibration Data...";
            this.menuLoadCalibrationData.Click += new System.EventHandler(this.menuLoadCalibrationData_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(267, 6);
            // 
            // menuRestoreLast
            // 
            this.menuRestoreLast.Name = "menuRestoreLast";
            this.menuRestoreLast.Size = new System.Drawing.Size(270, 22);
            this.menuRestoreLast.Text = "Restore Most Recent Calibration Data";
            this.menuRestoreLast.Click += new System.EventHandler(this.menuRestoreLast_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(267, 6);
            // 
            // menuLoadRawDataFile
            // 
            this.menuLoadRawDataFile.Name = "menuLoadRawDataFile";
            this.menuLoadRawDataFile.Size = new System.Drawing.Size(270, 22);
            this.menuLoadRawDataFile.Text = "Import RawData File...";
            this.menuLoadRawDataFile.Visible = false;
            this.menuLoadRawDataFile.Click += new System.EventHandler(this.menuLoadRawDataFile_Click);
            // 
            // menuLoadFlyingBallBarDataFile
            // 
            this.menuLoadFlyingBallBarDataFile.Name = "menuLoadFlyingBallBarDataFile";
            this.menuLoadFlyingBallBarDataFile.Size = new System.Drawing.Size(270, 22);
            this.menuLoadFlyingBallBarDataFile.Text = "Import Flying Ball Bar Data File...";
            this.menuLoadFlyingBallBarDataFile.Visible = false;
            this.menuLoadFlyingBallBarDataFile.Click += new System.EventHandler(this.menuLoadFlyingBallBarDataFile_Click);
            // 
            // menuLoadParamsFile
            // 
            this.menuLoadParamsFile.Name = "menuLoadParamsFile";
            this.menuLoadParamsFile.Size = new System.Drawing.Size(270, 22);
            this.menuLoadParamsFile.Text = "Import Params File...";
            this.menuLoadParamsFile.Visible = false;
            this.menuLoadParamsFile.Click += new System.EventHandler(this.menuLoadParamsFile_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(267, 6);
            this.toolStripMenuItem2.Visible = false;
            // 
            // createCalibrationDriveFileToolStripMenuItem
            // 
            this.createCalibrationDriveFileToolStripMenuItem.Name = "createCalibrationDriveFileToolStripMenuItem";
            this.createCalibrationDriveFileToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.createCalibrationDriveFileToolStripMenuItem.Text = "Create View Drive File";
            this.createCalibrationDriveFileToolStripMenuItem.Click += new System.EventHandler(this.createCalibrationDriveFileToolStripMenuItem_Click);
            // 
            // createFBBDriveFileToolStripMenuItem
            // 
            this.createFBBDriveFileToolStripMenuItem.Name = "createFBBDriveFileToolStripMenuItem";
            this.createFBBDriveFileToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.createFBBDriveFileToolStripMenuItem.Text = "Create FBB / MCM Drive File";
            this.createFBBDriveFileToolStripMenuItem.Click += new System.EventHandler(this.createFBBDriveFileToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(267, 6);
            // 
            // exportToCLRxFormatToolStripMenuItem
            // 
            this.exportToCLRxFormatToolStripMenuItem.Name = "exportToCLRxFormatToolStripMenuItem";
            this.exportToCLRxFormatToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.exportToCLRxFormatToolStripMenuItem.Text = "Export to CLRICx Format";
            this.exportToCLRxFormatToolStripMenuItem.Click += new System.EventHandler(this.exportToCLRxFormatToolStripMenuItem_Click);
            // 
            // exportToRawDataFileToolStripMenuItem
            // 
            this.exportToRawDataFileToolStripMenuItem.Name = "exportToRawDataFileToolStripMenuItem";
            this.exportToRawDataFileToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.exportToRawDataFileToolStripMenuItem.Text = "Export to RawData File...";
            this.exportToRawDataFileToolStripMenuItem.Click += new System.EventHandler(this.exportToRawDataFileToolStripMenuItem_Click);
            // 
            // verboseModeToolStripMenuItem
            // 
            this.verboseModeToolStripMenuItem.Name = "verboseModeToolStripMenuItem";
            this.verboseModeToolStripMenuItem.Size = new System.Drawing.Size(270, 22);
            this.verboseModeToolStripMenuItem.Text = "Verbose Output";
            this.verboseModeToolStripMenuItem.Click += new System.EventHandler(this.verboseModeToolStripMenuItem_Click);
            // 
            // menuMeasurement
            // 
            this.menuMeasurement.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuResetMeasurement,
            this.menuResetAllMeasurements,
            this.recreateInnerOuterViewsToolStripMenuItem,
            this.recreateFBBViewsToolStripMenuItem});
            this.menuMeasurement.Name = "menuMeasurement";
            this.menuMeasurement.Size = new System.Drawing.Size(92, 20);
            this.menuMeasurement.Text = "Measurement";
            this.menuMeasurement.Visible = false;
            // 
            // menuResetMeasurement
            // 
            this.menuResetMeasurement.Name = "menuResetMeasurement";
            this.menuResetMeasurement.Size = new System.Drawing.Size(217, 22);
            this.menuResetMeasurement.Text = "Reset Measurement";
            this.menuResetMeasurement.Click += new System.EventHandler(this.menuResetMeasurement_Click);
            // 
            // menuResetAllMeasurements
            // 
            this.menuResetAllMeasurements.Name = "menuResetAllMeasurements";
            this.menuResetAllMeasurements.Size = new System.Drawing.Size(217, 22);
            this.menuResetAllMeasurements.Text = "Reset All Measurements";
            this.menuResetAllMeasurements.Click += new System.EventHandler(this.menuResetAllMeasurements_Click);
            // 
            // recreateInnerOuterViewsToolStripMenuItem
            // 
            this.recreateInnerOuterViewsToolStripMenuItem.Name = "recreateInnerOuterViewsToolStripMenuItem";
            this.recreateInnerOuterViewsToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
            this.recreateInnerOuterViewsToolStripMenuItem.Text = "Recreate Inner/Outer Views";
            this.recreateInnerOuterViewsToolStripMenuItem.Click += new System.EventHandler(this.recreateInnerOuterViewsToolStripMenuItem_Click);
            // 
            // recreateFBBViewsToolStripMenuItem
            // 
            this.recreateFBBViewsToolStripMenuItem.Name = "recreateFBBViewsToolStripMenuItem";
            this.recreateFBBViewsToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
            this.recreateFBBViewsToolStripMenuItem.Text = "Recreate FBB Views";
            this.recreateFBBViewsToolStripMenuItem.Click += new System.EventHandler(this.recreateFBBViewsToolStripMenuItem_Click);
            // 
            // menuScanner
            // 
            this.menuScanner.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuScannerBeamPosition,
            this.focusLimitsToolStripMenuItem,
            this.linearizationToolStripMenuItem,
            this.targetToolStripMenuItem});
            this.menuScanner.Name = "menuScanner";
            this.menuScanner.Size = new System.Drawing.Size(61, 20);
            this.menuScanner.Text = "Scanner";
            this.menuScanner.DropDownOpening += new System.EventHandler(this.menuScanner_DropDownOpening);
            // 
            // menuScannerBeamPosition
            // 
            this.menuScannerBeamPosition.Name = "menuScannerBeamPosition";
            this.menuScannerBeamPosition.Size = new System.Drawing.Size(183, 22);
            this.menuScannerBeamPosition.Text = "Beam Position...";
            this.menuScannerBeamPosition.Click += new System.EventHandler(this.menuScannerBeamPosition_Click);
            // 
            // focusLimitsToolStripMenuItem
            // 
            this.focusLimitsToolStripMenuItem.Name = "focusLimitsToolStripMenuItem";
            this.focusLimitsToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.focusLimitsToolStripMenuItem.Text = "Focus Limits...";
            this.focusLimitsToolStripMenuItem.Click += new System.EventHandler(this.focusLimitsToolStripMenuItem_Click);
            // 
            // linearizationToolStripMenuItem
            // 
            this.linearizationToolStripMenuItem.Name = "linearizationToolStripMenuItem";
            this.linearizationToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.linearizationToolStripMenuItem.Text = "Linearization...";
            this.linearizationToolStripMenuItem.Click += new System.EventHandler(this.linearizationToolStripMenuItem_Click);
            // 
            // targetToolStripMenuItem
            // 
            this.targetToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.shinyToolingBallToolStripMenuItem,
            this.matteToolingBallToolStripMenuItem});
            this.targetToolStripMenuItem.Name = "targetToolStripMenuItem";
            this.targetToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.targetToolStripMenuItem.Text = "Target Type Override";
            // 
            // shinyToolingBallToolStripMenuItem
            // 
            this.shinyToolingBallToolStripMenuItem.Checked = true;
            this.shinyToolingBallToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.shinyToolingBallToolStripMenuItem.Name = "shinyToolingBallToolStripMenuItem";
            this.shinyToolingBallToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.shinyToolingBallToolStripMenuItem.Text = "Shiny Tooling Ball";
            this.shinyToolingBallToolStripMenuItem.Click += new System.EventHandler(this.shinyToolingBallToolStripMenuItem_Click);
            // 
            // matteToolingBallToolStripMenuItem
            // 
            this.matteToolingBallToolStripMenuItem.Name = "matteToolingBallToolStripMenuItem";
            this.matteToolingBallToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
            this.matteToolingBallToolStripMenuItem.Text = "Matte Tooling Ball";
            this.matteToolingBallToolStripMenuItem.Click += new System.EventHandler(this.matteToolingBallToolStripMenuItem_Click);
            // 
            // splitMain
            // 
            this.splitMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.Location = new System.Drawing.Point(0, 24);
            this.splitMain.Margin = new System.Windows.Forms.Padding(4);
            this.splitMain.Name = "splitMain";
            // 
            // splitMain.Panel1
            // 
            this.splitMain.Panel1.Controls.Add(this.splitContainer1);
            // 
            // splitMain.Panel2
            // 
            this.splitMain.Panel2.Controls.Add(this.panelMain);
            this.splitMain.Size = new System.Drawing.Size(1071, 661);
            this.splitMain.SplitterDistance = 263;
            this.splitMain.SplitterWidth = 5;
            this.splitMain.TabIndex = 2;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(4);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer1.Panel1MinSize = 80;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panelDescription);
            this.splitContainer1.Size = new System.Drawing.Size(263, 661);
            this.splitContainer1.SplitterDistance = 283;
            this.splitContainer1.SplitterWidth = 5;
            this.splitContainer1.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.treeViewCal, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(259, 279);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // treeViewCal
            // 
            this.treeViewCal.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewCal.CheckBoxes = true;
            this.treeViewCal.HideSelection = false;
            this.treeViewCal.Location = new System.Drawing.Point(4, 24);
            this.treeViewCal.Margin = new System.Windows.Forms.Padding(4);
            this.treeViewCal.Name = "treeViewCal";
            this.treeViewCal.Size = new System.Drawing.Size(251, 251);
            this.treeViewCal.TabIndex = 1;
            this.treeViewCal.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewCal_BeforeCheck);
            this.treeViewCal.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewCal_BeforeSelect);
            this.treeViewCal.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewCal_AfterSelect);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(4);
            this.label1.Size = new System.Drawing.Size(253, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Calibration Steps:";
            // 
            // panelDescription
            // 
            this.panelDescription.Controls.Add(this.lblDescription);
            this.panelDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDescription.Location = new System.Drawing.Point(0, 0);
            this.panelDescription.Name = "panelDescription";
            this.panelDescription.Size = new System.Drawing.Size(259, 369);
            this.panelDescription.TabIndex = 0;
            // 
            // lblDescription
            // 
            this.lblDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDescription.Location = new System.Drawing.Point(0, 0);
            this.lblDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(259, 369);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "Description";
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.btnClose);
            this.panelMain.Controls.Add(this.btnPrev);
            this.panelMain.Controls.Add(this.btnNext);
            this.panelMain.Controls.Add(this.panelCtrl);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(799, 657);
            this.panelMain.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnClose.Location = new System.Drawing.Point(369, 574);
            this.btnClose.Margin = new System.Windows.Forms.Padding(4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 28);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnPrev
            // 
            this.btnPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrev.Location = new System.Drawing.Point(477, 574);
            this.btnPrev.Margin = new System.Windows.Forms.Padding(4);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(100, 28);
            this.btnPrev.TabIndex = 2;
            this.btnPrev.Text = "< Prev";
            this.btnPrev.UseVisualStyleBackColor = true;
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(585, 574);
            this.btnNext.Margin = new System.Windows.Forms.Padding(4);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(189, 28);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = "Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // panelCtrl
            // 
            this.panelCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCtrl.AutoScroll = true;
            this.panelCtrl.Location = new System.Drawing.Point(5, 6);
            this.panelCtrl.Margin = new System.Windows.Forms.Padding(4);
            this.panelCtrl.Name = "panelCtrl";
            this.panelCtrl.Size = new System.Drawing.Size(771, 553);
            this.panelCtrl.TabIndex = 0;
            // 
            // openFileDialogRawData
            // 
            this.openFileDialogRawData.Filter = "RawData files (*.txt)|*.txt";
            // 
            // openFileDialogFBB
            // 
            this.openFileDialogFBB.Filter = "FBB Data files (*.txt)|*.txt";
            // 
            // saveFileDialogCalData
            // 
            this.saveFileDialogCalData.Filter = "Calibration Data (*.xml)|*.xml";
            this.saveFileDialogCalData.Title = "Save Calibration Data";
            // 
            // openFileDialogCalData
            // 
            this.openFileDialogCalData.Filter = "Calibration Data (*.xml)|*.xml";
            this.openFileDialogCalData.Title = "Load Calibration Data";
            // 
            // openFileDialogEmbParam
            // 
            this.openFileDialogEmbParam.Filter = "Embedded Parameters File (*.txt)|*.txt";
            this.openFileDialogEmbParam.Title = "Select Embedded Parameters File";
            // 
            // openFileDialogRecreateView
            // 
            this.openFileDialogRecreateView.DefaultExt = "mvcmp";
            this.openFileDialogRecreateView.Filter = "Drive Files|*.mvcmp|All files|*.*";
            this.openFileDialogRecreateView.Title = "Recreate Inner and Outer Views";
            // 
            // openFileDialogRecreateFBBView
            // 
            this.openFileDialogRecreateFBBView.DefaultExt = "mvcmp";
            this.openFileDialogRecreateFBBView.Filter = "Drive Files|*.mvcmp|All files|*.*";
            this.openFileDialogRecreateFBBView.Title = "Recerate FBB Views";
            // 
            // CalibrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1071, 707);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStripMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStripMain;
            this.Margin = new System.Windows.Forms.Padding(5);
            this.MinimumSize = new System.Drawing.Size(1071, 707);
            this.Name = "CalibrationForm";
            this.Text = "Calibration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CalibrationForm_FormClosing);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.menuStripMain.ResumeLayout(false);
            this.menuStripMain.PerformLayout();
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panelDescription.ResumeLayout(false);
            this.panelMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tsStatus;
        private System.Windows.Forms.MenuStrip menuStripMain;
        private System.Windows.Forms.ToolStripMenuItem menuFile;
        private System.Windows.Forms.SplitContainer splitMain;
        private System.Windows.Forms.TreeView treeViewCal;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Panel panelCtrl;
        public System.Windows.Forms.Button btnNext;
        public System.Windows.Forms.Button btnClose;
        public System.Windows.Forms.Button btnPrev;
        private System.Windows.Forms.ToolStripMenuItem menuLoadRawDataFile;
        private System.Windows.Forms.OpenFileDialog openFileDialogRawData;
        private System.Windows.Forms.ToolStripMenuItem menuLoadFlyingBallBarDataFile;
        private System.Windows.Forms.OpenFileDialog openFileDialogFBB;
        private System.Windows.Forms.ToolStripMenuItem menuScanner;
        private System.Windows.Forms.ToolStripMenuItem menuScannerBeamPosition;
        private System.Windows.Forms.ToolStripMenuItem createCalibrationDriveFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuSaveCalibrationData;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.SaveFileDialog saveFileDialogCalData;
        private System.Windows.Forms.ToolStripMenuItem createFBBDriveFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuRestoreLast;
        private System.Windows.Forms.ToolStripMenuItem menuLoadCalibrationData;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.OpenFileDialog openFileDialogCalData;
        private System.Windows.Forms.ToolStripMenuItem menuResetCalibrationData;
        private System.Windows.Forms.ToolStripMenuItem menuLoadParamsFile;
        private System.Windows.Forms.OpenFileDialog openFileDialogEmbParam;
        private System.Windows.Forms.ToolStripMenuItem menuResetMeasurement;
        private System.Windows.Forms.ToolStripMenuItem menuResetAllMeasurements;
        public System.Windows.Forms.ToolStripMenuItem menuMeasurement;
        private System.Windows.Forms.ToolStripMenuItem recreateInnerOuterViewsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recreateFBBViewsToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog openFileDialogRecreateView;
        private System.Windows.Forms.OpenFileDialog openFileDialogRecreateFBBView;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem exportToCLRxFormatToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem focusLimitsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem linearizationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToRawDataFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem targetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem shinyToolingBallToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem matteToolingBallToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem verboseModeToolStripMenuItem;
        private System.Windows.Forms.Panel panelDescription;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

    }
}
