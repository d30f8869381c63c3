namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
    partial class ExternalTuningForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.btnLoad = new System.Windows.Forms.Button();
            this.labelAxis = new System.Windows.Forms.Label();
            this.cbxCurrentAxis = new System.Windows.Forms.ComboBox();
            this.grpTuningData = new System.Windows.Forms.GroupBox();
            this.btnDLFile = new System.Windows.Forms.Button();
            this.btnChangeSettle = new System.Windows.Forms.Button();
            this.lblSettleUnitsFs = new System.Windows.Forms.Label();
            this.lblSettleUnitsAzEl = new System.Windows.Forms.Label();
            this.lblSettleBand = new System.Windows.Forms.Label();
            this.txtSettleBand = new System.Windows.Forms.TextBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.lblStepUnitsFs = new System.Windows.Forms.Label();
            this.txtStepFs = new System.Windows.Forms.TextBox();
            this.pgridPIDValues = new System.Windows.Forms.PropertyGrid();
            this.btnCommit = new System.Windows.Forms.Button();
            this.btnJitter = new System.Windows.Forms.Button();
            this.lblStepUnitsAzEl = new System.Windows.Forms.Label();
            this.btnStep = new System.Windows.Forms.Button();
            this.btnRestore = new System.Windows.Forms.Button();
            this.lblStep = new System.Windows.Forms.Label();
            this.txtStepAzEl = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbtnPlotSteadyState = new System.Windows.Forms.RadioButton();
            this.rbtnPlotMotion = new System.Windows.Forms.RadioButton();
            this.rbtnPlotAll = new System.Windows.Forms.RadioButton();
            this.chkboxElevation = new System.Windows.Forms.CheckBox();
            this.chkboxAzimuth = new System.Windows.Forms.CheckBox();
            this.chartMotion = new AlbeNex.LR.UI.ChartCtrl();
            this.grpPosMotor = new System.Windows.Forms.GroupBox();
            this.btnGetPosition = new System.Windows.Forms.Button();
            this.chkboxFocusStage = new System.Windows.Forms.CheckBox();
            this.btnSetPosition = new System.Windows.Forms.Button();
            this.lblFsUnits = new System.Windows.Forms.Label();
            this.labelFsPos = new System.Windows.Forms.Label();
            this.lblElUnits = new System.Windows.Forms.Label();
            this.labelElPos = new System.Windows.Forms.Label();
            this.lblAzUnits = new System.Windows.Forms.Label();
            this.labelAzPos = new System.Windows.Forms.Label();
            this.txtFs = new System.Windows.Forms.TextBox();
            this.txtEl = new System.Windows.Forms.TextBox();
            this.txtAz = new System.Windows.Forms.TextBox();
            this.grpResults = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.rbtnError = new System.Windows.Forms.RadioButton();
            this.rbtnActCom = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBoxLegend = new System.Windows.Forms.PictureBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.ResultValues = new System.Windows.Forms.TextBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.grpTuningData.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.grpPosMotor.SuspendLayout();
            this.grpResults.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLegend)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnLoad
            // 
            this.btnLoad.Location = new System.Drawing.Point(720, 192);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(75, 25);
            this.btnLoad.TabIndex = 0;
            this.btnLoad.Text = "Load";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // labelAxis
            // 
            this.labelAxis.AutoSize = true;
            this.labelAxis.Location = new System.Drawing.Point(11, 30);
            this.labelAxis.Name = "labelAxis";
            this.labelAxis.Size = new System.Drawing.Size(66, 13);
            this.labelAxis.TabIndex = 2;
            this.labelAxis.Text = "Current Axis:";
            // 
            // cbxCurrentAxis
            // 
            this.cbxCurrentAxis.FormattingEnabled = true;
            this.cbxCurrentAxis.Items.AddRange(new object[] {
            "Azimuth",
            "Elevation",
            "Focus Stage"});
            this.cbxCurrentAxis.Location = new System.Drawing.Point(83, 28);
            this.cbxCurrentAxis.Name = "cbxCurrentAxis";
            this.cbxCurrentAxis.Size = new System.Drawing.Size(117, 21);
            this.cbxCurrentAxis.TabIndex = 3;
            this.cbxCurrentAxis.SelectedIndexChanged += new System.EventHandler(this.cbxCurrentAxis_SelectedIndexChanged);
            // 
            // grpTuningData
            // 
            this.grpTuningData.Controls.Add(this.btnDLFile);
            this.grpTuningData.Controls.Add(this.btnChangeSettle);
            this.grpTuningData.Controls.Add(this.lblSettleUnitsFs);
            this.grpTuningData.Controls.Add(this.lblSettleUnitsAzEl);
            this.grpTuningData.Controls.Add(this.lblSettleBand);
            this.grpTuningData.Controls.Add(this.txtSettleBand);
            this.grpTuningData.Controls.Add(this.btnSend);
            this.grpTuningData.Controls.Add(this.lblStepUnitsFs);
            this.grpTuningData.Controls.Add(this.txtStepFs);
            this.grpTuningData.Controls.Add(this.pgridPIDValues);
            this.grpTuningData.Controls.Add(this.btnCommit);
            this.grpTuningData.Controls.Add(this.btnJitter);
            this.grpTuningData.Controls.Add(this.lblStepUnitsAzEl);
            this.grpTuningData.Controls.Add(this.btnStep);
            this.grpTuningData.Controls.Add(this.btnRestore);
            this.grpTuningData.Controls.Add(this.cbxCurrentAxis);
            this.grpTuningData.Controls.Add(this.lblStep);
            this.grpTuningData.Controls.Add(this.labelAxis);
            this.grpTuningData.Controls.Add(this.txtStepAzEl);
            this.grpTuningData.Location = new System.Drawing.Point(9, 10);
            this.grpTuningData.Name = "grpTuningData";
            this.grpTuningData.Size = new System.Drawing.Size(680, 284);
            this.grpTuningData.TabIndex = 4;
            this.grpTuningData.TabStop = false;
            this.grpTuningData.Text = "Tuning and Data Collection";
            // 
            // btnDLFile
            // 
            this.btnDLFile.Location = new System.Drawing.Point(230, 172);
            this.btnDLFile.Name = "btnDLFile";
            this.btnDLFile.Size = new System.Drawing.Size(103, 23);
            this.btnDLFile.TabIndex = 25;
            this.btnDLFile.Text = "Download Cfg File";
            this.btnDLFile.UseVisualStyleBackColor = true;
            this.btnDLFile.Click += new System.EventHandler(this.btnDLFile_Click);
            // 
            // btnChangeSettle
            // 
            this.btnChangeSettle.Location = new System.Drawing.Point(463, 186);
            this.btnChangeSettle.Name = "btnChangeSettle";
            this.btnChangeSettle.Size = new System.Drawing.Size(56, 23);
            this.btnChangeSettle.TabIndex = 24;
            this.btnChangeSettle.Text = "Apply";
            this.btnChangeSettle.UseVisualStyleBackColor = true;
            this.btnChangeSettle.Visible = false;
            // 
            // lblSettleUnitsFs
            // 
            this.lblSettleUnitsFs.AutoSize = true;
            this.lblSettleUnitsFs.Location = new System.Drawing.Point(525, 164);
            this.lblSettleUnitsFs.Name = "lblSettleUnitsFs";
            this.lblSettleUnitsFs.Size = new System.Drawing.Size(39, 13);
            this.lblSettleUnitsFs.TabIndex = 23;
            this.lblSettleUnitsFs.Text = "counts";
            this.lblSettleUnitsFs.Visible = false;
            // 
            // lblSettleUnitsAzEl
            // 
            this.lblSettleUnitsAzEl.AutoSize = true;
            this.lblSettleUnitsAzEl.Location = new System.Drawing.Point(525, 164);
            this.lblSettleUnitsAzEl.Name = "lblSettleUnitsAzEl";
            this.lblSettleUnitsAzEl.Size = new System.Drawing.Size(39, 13);
            this.lblSettleUnitsAzEl.TabIndex = 22;
            this.lblSettleUnitsAzEl.Text = "UOAM";
            this.lblSettleUnitsAzEl.Visible = false;
            // 
            // lblSettleBand
            // 
            this.lblSettleBand.AutoSize = true;
            this.lblSettleBand.Location = new System.Drawing.Point(380, 164);
            this.lblSettleBand.Name = "lblSettleBand";
            this.lblSettleBand.Size = new System.Drawing.Size(80, 13);
            this.lblSettleBand.TabIndex = 21;
            this.lblSettleBand.Text = "Settling Criteria:";
            this.lblSettleBand.Visible = false;
            // 
            // txtSettleBand
            // 
            this.txtSettleBand.Location = new System.Drawing.Point(464, 160);
            this.txtSettleBand.Name = "txtSettleBand";
            this.txtSettleBand.Size = new System.Drawing.Size(55, 20);
            this.txtSettleBand.TabIndex = 20;
            this.txtSettleBand.Visible = false;
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(230, 85);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(103, 23);
            this.btnSend.TabIndex = 19;
            this.btnSend.Text = "Send to Scanner";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // lblStepUnitsFs
            // 
            this.lblStepUnitsFs.AutoSize = true;
            this.lblStepUnitsFs.Location = new System.Drawing.Point(525, 89);
            this.lblStepUnitsFs.Name = "lblStepUnitsFs";
            this.lblStepUnitsFs.Size = new System.Drawing.Size(39, 13);
            this.lblStepUnitsFs.TabIndex = 18;
            this.lblStepUnitsFs.Text = "counts";
            // 
            // txtStepFs
            // 
            this.txtStepFs.Location = new System.Drawing.Point(464, 85);
            this.txtStepFs.Name = "txtStepFs";
            this.txtStepFs.Size = new System.Drawing.Size(55, 20);
            this.txtStepFs.TabIndex = 16;
            // 
            // pgridPIDValues
            // 
            this.pgridPIDValues.Location = new System.Drawing.Point(15, 85);
            this.pgridPIDValues.Name = "pgridPIDValues";
            this.pgridPIDValues.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.pgridPIDValues.Size = new System.Drawing.Size(209, 174);
            this.pgridPIDValues.TabIndex = 1;
            this.pgridPIDValues.ToolbarVisible = false;
            this.pgridPIDValues.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.PIDValues_PropertyValueChanged);
            // 
            // btnCommit
            // 
            this.btnCommit.Location = new System.Drawing.Point(230, 143);
            this.btnCommit.Name = "btnCommit";
            this.btnCommit.Size = new System.Drawing.Size(103, 23);
            this.btnCommit.TabIndex = 5;
            this.btnCommit.Text = "Commit to File";
            this.btnCommit.UseVisualStyleBackColor = true;
            this.btnCommit.Click += new System.EventHandler(this.Commit_Click);
            // 
            // btnJitter
            // 
            this.btnJitter.Location = new System.Drawing.Point(486, 115);
            this.btnJitter.Margin = new System.Windows.Forms.Padding(2);
            this.btnJitter.Name = "btnJitter";
            this.btnJitter.Size = new System.Drawing.Size(56, 23);
            this.btnJitter.TabIndex = 12;
            this.btnJitter.Text = "Jitter";
            this.btnJitter.UseVisualStyleBackColor = true;
            this.btnJitter.Click += new System.EventHandler(this.Jitter_Click);
            // 
            // lblStepUnitsAzEl
            // 
            this.lblStepUnitsAzEl.AutoSize = true;
            this.lblStepUnitsAzEl.Location = new System.Drawing.Point(525, 89);
            this.lblStepUnitsAzEl.Name = "lblStepUnitsAzEl";
            this.lblStepUnitsAzEl.Size = new System.Drawing.Size(39, 13);
            this.lblStepUnitsAzEl.TabIndex = 13;
            this.lblStepUnitsAzEl.Text = "UOAM";
            // 
            // btnStep
            // 
            this.btnStep.Location = new System.Drawing.Point(426, 115);
            this.btnStep.Margin = new System.Windows.Forms.Padding(2);
            this.btnStep.Name = "btnStep";
            this.btnStep.Size = new System.Drawing.Size(56, 23);
            this.btnStep.TabIndex = 11;
            this.btnStep.Text = "Step";
            this.btnStep.UseVisualStyleBackColor = true;
            this.btnStep.Click += new System.EventHandler(this.Step_Click);
            // 
            // btnRestore
            // 
            this.btnRestore.Location = new System.Drawing.Point(230, 114);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(103, 23);
            this.btnRestore.TabIndex = 4;
            this.btnRestore.Text = "Restore from File";
            this.btnRestore.UseVisualStyleBackColor = true;
            this.btnRestore.Click += new System.EventHandler(this.Restore_Click);
            // 
            // lblStep
            // 
            this.lblStep.AutoSize = true;
            this.lblStep.Location = new System.Drawing.Point(405, 88);
            this.lblStep.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblStep.Name = "lblStep";
            this.lblStep.Size = new System.Drawing.Size(55, 13);
            this.lblStep.TabIndex = 9;
            this.lblStep.Text = "Step Size:";
            // 
            // txtStepAzEl
            // 
            this.txtStepAzEl.Location = new System.Drawing.Point(464, 85);
            this.txtStepAzEl.Margin = new System.Windows.Forms.Padding(2);
            this.txtStepAzEl.Name = "txtStepAzEl";
            this.txtStepAzEl.Size = new System.Drawing.Size(55, 20);
            this.txtStepAzEl.TabIndex = 8;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbtnPlotSteadyState);
            this.groupBox2.Controls.Add(this.rbtnPlotMotion);
            this.groupBox2.Controls.Add(this.rbtnPlotAll);
            this.groupBox2.Location = new System.Drawing.Point(522, 155);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox2.Size = new System.Drawing.Size(171, 102);
            this.groupBox2.TabIndex = 28;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Plot Area";
            // 
            // rbtnPlotSteadyState
            // 
            this.rbtnPlotSteadyState.AutoSize = true;
            this.rbtnPlotSteadyState.Location = new System.Drawing.Point(11, 72);
            this.rbtnPlotSteadyState.Margin = new System.Windows.Forms.Padding(2);
            this.rbtnPlotSteadyState.Name = "rbtnPlotSteadyState";
            this.rbtnPlotSteadyState.Size = new System.Drawing.Size(107, 17);
            this.rbtnPlotSteadyState.TabIndex = 27;
            this.rbtnPlotSteadyState.TabStop = true;
            this.rbtnPlotSteadyState.Text = "Plot Steady State";
            this.rbtnPlotSteadyState.UseVisualStyleBackColor = true;
            // 
            // rbtnPlotMotion
            // 
            this.rbtnPlotMotion.AutoSize = true;
            this.rbtnPlotMotion.Location = new System.Drawing.Point(11, 49);
            this.rbtnPlotMotion.Margin = new System.Windows.Forms.Padding(2);
            this.rbtnPlotMotion.Name = "rbtnPlotMotion";
            this.rbtnPlotMotion.Size = new System.Drawing.Size(78, 17);
            this.rbtnPlotMotion.TabIndex = 26;
            this.rbtnPlotMotion.TabStop = true;
            this.rbtnPlotMotion.Text = "Plot Motion";
            this.rbtnPlotMotion.UseVisualStyleBackColor = true;
            // 
            // rbtnPlotAll
            // 
            this.rbtnPlotAll.AutoSize = true;
            this.rbtnPlotAll.Location = new System.Drawing.Point(11, 25);
            this.rbtnPlotAll.Margin = new System.Windows.Forms.Padding(2);
            this.rbtnPlotAll.Name = "rbtnPlotAll";
            this.rbtnPlotAll.Size = new System.Drawing.Size(57, 17);
            this.rbtnPlotAll.TabIndex = 25;
            this.rbtnPlotAll.TabStop = true;
            this.rbtnPlotAll.Text = "Plot All";
            this.rbtnPlotAll.UseVisualStyleBackColor = true;
            // 
            // chkboxElevation
            // 
            this.chkboxElevation.AutoSize = true;
            this.chkboxElevation.Location = new System.Drawing.Point(21, 210);
            this.chkboxElevation.Name = "chkboxElevation";
            this.chkboxElevation.Size = new System.Drawing.Size(136, 17);
            this.chkboxElevation.TabIndex = 8;
            this.chkboxElevation.Text = "Enable Elevation Motor";
            this.chkboxElevation.UseVisualStyleBackColor = true;
            this.chkboxElevation.CheckedChanged += new System.EventHandler(this.chkboxElevation_CheckedChanged);
            // 
            // chkboxAzimuth
            // 
            this.chkboxAzimuth.AutoSize = true;
            this.chkboxAzimuth.Location = new System.Drawing.Point(21, 186);
            this.chkboxAzimuth.Name = "chkboxAzimuth";
            this.chkboxAzimuth.Size = new System.Drawing.Size(129, 17);
            this.chkboxAzimuth.TabIndex = 7;
            this.chkboxAzimuth.Text = "Enable Azimuth Motor";
            this.chkboxAzimuth.UseVisualStyleBackColor = true;
            this.chkboxAzimuth.CheckedChanged += new System.EventHandler(this.chkboxAzimuth_CheckedChanged);
            // 
            // chartMotion
            // 
            this.chartMotion.BackColor = System.Drawing.SystemColors.Control;
            this.chartMotion.Location = new System.Drawing.Point(16, 32);
            this.chartMotion.Margin = new System.Windows.Forms.Padding(4);
            this.chartMotion.Markers = false;
            this.chartMotion.Name = "chartMotion";
            this.chartMotion.Size = new System.Drawing.Size(496, 304);
            this.chartMotion.TabIndex = 6;
            this.chartMotion.Title = "Title";
            this.chartMotion.XAxisLabel = "X-Axis";
            this.chartMotion.XAxisLimitsBuffer = 0D;
            this.chartMotion.YAxisLabel = "Y-Axis";
            // 
            // grpPosMotor
            // 
            this.grpPosMotor.Controls.Add(this.btnGetPosition);
            this.grpPosMotor.Controls.Add(this.chkboxFocusStage);
            this.grpPosMotor.Controls.Add(this.chkboxElevation);
            this.grpPosMotor.Controls.Add(this.chkboxAzimuth);
            this.grpPosMotor.Controls.Add(this.btnSetPosition);
            this.grpPosMotor.Controls.Add(this.lblFsUnits);
            this.grpPosMotor.Controls.Add(this.labelFsPos);
            this.grpPosMotor.Controls.Add(this.lblElUnits);
            this.grpPosMotor.Controls.Add(this.labelElPos);
            this.grpPosMotor.Controls.Add(this.lblAzUnits);
            this.grpPosMotor.Controls.Add(this.labelAzPos);
            this.grpPosMotor.Controls.Add(this.txtFs);
            this.grpPosMotor.Controls.Add(this.txtEl);
            this.grpPosMotor.Controls.Add(this.txtAz);
            this.grpPosMotor.Location = new System.Drawing.Point(707, 10);
            this.grpPosMotor.Margin = new System.Windows.Forms.Padding(2);
            this.grpPosMotor.Name = "grpPosMotor";
            this.grpPosMotor.Padding = new System.Windows.Forms.Padding(2);
            this.grpPosMotor.Size = new System.Drawing.Size(207, 284);
            this.grpPosMotor.TabIndex = 7;
            this.grpPosMotor.TabStop = false;
            this.grpPosMotor.Text = "Position and Motor Control";
            // 
            // btnGetPosition
            // 
            this.btnGetPosition.Location = new System.Drawing.Point(78, 30);
            this.btnGetPosition.Name = "btnGetPosition";
            this.btnGetPosition.Size = new System.Drawing.Size(75, 23);
            this.btnGetPosition.TabIndex = 11;
            this.btnGetPosition.Text = "Get Position";
            this.btnGetPosition.UseVisualStyleBackColor = true;
            this.btnGetPosition.Click += new System.EventHandler(this.btnGetPosition_Click);
            // 
            // chkboxFocusStage
            // 
            this.chkboxFocusStage.AutoSize = true;
            this.chkboxFocusStage.Location = new System.Drawing.Point(21, 232);
            this.chkboxFocusStage.Margin = new System.Windows.Forms.Padding(2);
            this.chkboxFocusStage.Name = "chkboxFocusStage";
            this.chkboxFocusStage.Size = new System.Drawing.Size(122, 17);
            this.chkboxFocusStage.TabIndex = 10;
            this.chkboxFocusStage.Text = "Enable Focus Stage";
            this.chkboxFocusStage.UseVisualStyleBackColor = true;
            this.chkboxFocusStage.CheckedChanged += new System.EventHandler(this.chkboxFocusStage_CheckedChanged);
            // 
            // btnSetPosition
            // 
            this.btnSetPosition.Location = new System.Drawing.Point(78, 148);
            this.btnSetPosition.Margin = new System.Windows.Forms.Padding(2);
            this.btnSetPosition.Name = "btnSetPosition";
            this.btnSetPosition.Size = new System.Drawing.Size(75, 21);
            this.btnSetPosition.TabIndex = 9;
            this.btnSetPosition.Text = "Set Position";
            this.btnSetPosition.UseVisualStyleBackColor = true;
            this.btnSetPosition.Click += new System.EventHandler(this.btnSetPosition_Click);
            // 
            // lblFsUnits
            // 
            this.lblFsUnits.AutoSize = true;
            this.lblFsUnits.Location = new System.Drawing.Point(158, 119);
            this.lblFsUnits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblFsUnits.Name = "lblFsUnits";
            this.lblFsUnits.Size = new System.Drawing.Size(39, 13);
            this.lblFsUnits.TabIndex = 8;
            this.lblFsUnits.Text = "counts";
            // 
            // labelFsPos
            // 
            this.labelFsPos.AutoSize = true;
            this.labelFsPos.Location = new System.Drawing.Point(8, 119);
            this.labelFsPos.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelFsPos.Name = "labelFsPos";
            this.labelFsPos.Size = new System.Drawing.Size(67, 13);
            this.labelFsPos.TabIndex = 7;
            this.labelFsPos.Text = "Focus Stage";
            // 
            // lblElUnits
            // 
            this.lblElUnits.AutoSize = true;
            this.lblElUnits.Location = new System.Drawing.Point(158, 95);
            this.lblElUnits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblElUnits.Name = "lblElUnits";
            this.lblElUnits.Size = new System.Drawing.Size(39, 13);
            this.lblElUnits.TabIndex = 6;
            this.lblElUnits.Text = "UOAM";
            // 
            // labelElPos
            // 
            this.labelElPos.AutoSize = true;
            this.labelElPos.Location = new System.Drawing.Point(24, 95);
            this.labelElPos.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelElPos.Name = "labelElPos";
            this.labelElPos.Size = new System.Drawing.Size(51, 13);
            this.labelElPos.TabIndex = 5;
            this.labelElPos.Text = "Elevation";
            // 
            // lblAzUnits
            // 
            this.lblAzUnits.AutoSize = true;
            this.lblAzUnits.Location = new System.Drawing.Point(158, 71);
            this.lblAzUnits.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblAzUnits.Name = "lblAzUnits";
            this.lblAzUnits.Size = new System.Drawing.Size(39, 13);
            this.lblAzUnits.TabIndex = 4;
            this.lblAzUnits.Text = "UOAM";
            // 
            // labelAzPos
            // 
            this.labelAzPos.AutoSize = true;
            this.labelAzPos.Location = new System.Drawing.Point(30, 71);
            this.labelAzPos.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelAzPos.Name = "labelAzPos";
            this.labelAzPos.Size = new System.Drawing.Size(44, 13);
            this.labelAzPos.TabIndex = 3;
            this.labelAzPos.Text = "Azimuth";
            // 
            // txtFs
            // 
            this.txtFs.Location = new System.Drawing.Point(78, 115);
            this.txtFs.Margin = new System.Windows.Forms.Padding(2);
            this.txtFs.Name = "txtFs";
            this.txtFs.Size = new System.Drawing.Size(76, 20);
            this.txtFs.TabIndex = 2;
            // 
            // txtEl
            // 
            this.txtEl.Location = new System.Drawing.Point(78, 91);
            this.txtEl.Margin = new System.Windows.Forms.Padding(2);
            this.txtEl.Name = "txtEl";
            this.txtEl.Size = new System.Drawing.Size(76, 20);
            this.txtEl.TabIndex = 1;
            // 
            // txtAz
            // 
            this.txtAz.Location = new System.Drawing.Point(78, 67);
            this.txtAz.Margin = new System.Windows.Forms.Padding(2);
            this.txtAz.Name = "txtAz";
            this.txtAz.Size = new System.Drawing.Size(76, 20);
            this.txtAz.TabIndex = 0;
            // 
            // grpResults
            // 
            this.grpResults.Controls.Add(this.groupBox2);
            this.grpResults.Controls.Add(this.groupBox3);
            this.grpResults.Controls.Add(this.label2);
            this.grpResults.Controls.Add(this.pictureBoxLegend);
            this.grpResults.Controls.Add(this.btnSave);
            this.grpResults.Controls.Add(this.label1);
            this.grpResults.Controls.Add(this.ResultValues);
            this.grpResults.Controls.Add(this.btnClose);
            this.grpResults.Controls.Add(this.chartMotion);
            this.grpResults.Controls.Add(this.btnLoad);
            this.grpResults.Location = new System.Drawing.Point(8, 312);
            this.grpResults.Margin = new System.Windows.Forms.Padding(2);
            this.grpResults.Name = "grpResults";
            this.grpResults.Padding = new System.Windows.Forms.Padding(2);
            this.grpResults.Size = new System.Drawing.Size(906, 336);
            this.grpResults.TabIndex = 9;
            this.grpResults.TabStop = false;
            this.grpResults.Text = "Results";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbtnError);
            this.groupBox3.Controls.Add(this.rbtnActCom);
            this.groupBox3.Location = new System.Drawing.Point(522, 71);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(173, 68);
            this.groupBox3.TabIndex = 18;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Plot Type";
            // 
            // rbtnError
            // 
            this.rbtnError.AutoSize = true;
            this.rbtnError.Location = new System.Drawing.Point(11, 42);
            this.rbtnError.Name = "rbtnError";
            this.rbtnError.Size = new System.Drawing.Size(73, 17);
            this.rbtnError.TabIndex = 14;
            this.rbtnError.TabStop = true;
            this.rbtnError.Text = "Error Data";
            this.rbtnError.UseVisualStyleBackColor = true;
            // 
            // rbtnActCom
            // 
            this.rbtnActCom.AutoSize = true;
            this.rbtnActCom.Location = new System.Drawing.Point(11, 19);
            this.rbtnActCom.Name = "rbtnActCom";
            this.rbtnActCom.Size = new System.Drawing.Size(152, 17);
            this.rbtnActCom.TabIndex = 13;
            this.rbtnActCom.TabStop = true;
            this.rbtnActCom.Text = "Actual and Command Data";
            this.rbtnActCom.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(519, 270);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(43, 13);
            this.label2.TabIndex = 17;
            this.label2.Text = "Legend";
            // 
            // pictureBoxLegend
            // 
            this.pictureBoxLegend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxLegend.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBoxLegend.Location = new System.Drawing.Point(519, 286);
            this.pictureBoxLegend.Name = "pictureBoxLegend";
            this.pictureBoxLegend.Size = new System.Drawing.Size(121, 40);
            this.pictureBoxLegend.TabIndex = 16;
            this.pictureBoxLegend.TabStop = false;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(810, 192);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 25);
            this.btnSave.TabIndex = 15;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(697, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 20);
            this.label1.TabIndex = 12;
            this.label1.Text = "Results";
            // 
            // ResultValues
            // 
            this.ResultValues.Location = new System.Drawing.Point(701, 71);
            this.ResultValues.Multiline = true;
            this.ResultValues.Name = "ResultValues";
            this.ResultValues.ReadOnly = true;
            this.ResultValues.Size = new System.Drawing.Size(195, 115);
            this.ResultValues.TabIndex = 11;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(810, 301);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 665);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(935, 22);
            this.statusStrip1.TabIndex = 10;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabelStatus
            // 
            this.toolStripStatusLabelStatus.Name = "toolStripStatusLabelStatus";
            this.toolStripStatusLabelStatus.Size = new System.Drawing.Size(50, 17);
            this.toolStripStatusLabelStatus.Text = "Available";
            // 
            // ExternalTuningForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(935, 687);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.grpResults);
            this.Controls.Add(this.grpPosMotor);
            this.Controls.Add(this.grpTuningData);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ExternalTuningForm";
            this.Text = "ExternalTuningForm";
            this.Load += new System.EventHandler(this.ExternalTuningForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExternalTuningForm_FormClosing);
            this.grpTuningData.ResumeLayout(false);
            this.grpTuningData.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.grpPosMotor.ResumeLayout(false);
            this.grpPosMotor.PerformLayout();
            this.grpResults.ResumeLayout(false);
            this.grpResults.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLegend)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnLoad;
        private System.Windows.Forms.Label labelAxis;
        private System.Windows.Forms.ComboBox cbxCurrentAxis;
        private System.Windows.Forms.GroupBox grpTuningData;
        private AlbeNex.LR.UI.ChartCtrl chartMotion;
        private System.Windows.Forms.CheckBox chkboxElevation;
        private System.Windows.Forms.CheckBox chkboxAzimuth;
        private System.Windows.Forms.Button btnJitter;
        private System.Windows.Forms.Button btnStep;
        private System.Windows.Forms.Label lblStep;
        private System.Windows.Forms.TextBox txtStepAzEl;
        private System.Windows.Forms.GroupBox grpPosMotor;
        private System.Windows.Forms.CheckBox chkboxFocusStage;
        private System.Windows.Forms.Button btnSetPosition;
        private System.Windows.Forms.Label lblFsUnits;
        private System.Windows.Forms.Label labelFsPos;
        private System.Windows.Forms.Label lblElUnits;
        private System.Windows.Forms.Label labelElPos;
        private System.Windows.Forms.Label lblAzUnits;
        private System.Windows.Forms.Label labelAzPos;
        private System.Windows.Forms.TextBox txtFs;
        private System.Windows.Forms.TextBox txtEl;
        private System.Windows.Forms.TextBox txtAz;
        private System.Windows.Forms.GroupBox grpResults;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TextBox ResultValues;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton rbtnError;
        private System.Windows.Forms.RadioButton rbtnActCom;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnGetPosition;
        public System.Windows.Forms.PropertyGrid pgridPIDValues;
        private System.Windows.Forms.Button btnCommit;
        private System.Windows.Forms.Button btnRestore;
        private System.Windows.Forms.Label lblStepUnitsFs;
        private System.Windows.Forms.TextBox txtStepFs;
        private System.Windows.Forms.Label lblStepUnitsAzEl;
        private System.Windows.Forms.PictureBox pictureBoxLegend;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Button btnChangeSettle;
        private System.Windows.Forms.Label lblSettleUnitsFs;
        private System.Windows.Forms.Label lblSettleUnitsAzEl;
        private System.Windows.Forms.Label lblSettleBand;
        private System.Windows.Forms.TextBox txtSettleBand;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbtnPlotSteadyState;
        private System.Windows.Forms.RadioButton rbtnPlotMotion;
        private System.Windows.Forms.RadioButton rbtnPlotAll;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelStatus;
        private System.Windows.Forms.Button btnDLFile;
    }
}
