namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    partial class AriesRangeVerificationForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AriesRangeVerificationForm));
            this.btnInput = new System.Windows.Forms.Button();
            this.btnOptions = new System.Windows.Forms.Button();
            this.btnMeasure = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnOpenFolder = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtIRC = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnSetPosition = new System.Windows.Forms.Button();
            this.lblLUOM1 = new System.Windows.Forms.Label();
            this.txtRange = new System.Windows.Forms.TextBox();
            this.lblAUOM2 = new System.Windows.Forms.Label();
            this.lblAUOM1 = new System.Windows.Forms.Label();
            this.txtEl = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtAz = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.humidityLabel = new System.Windows.Forms.Label();
            this.humLabel = new System.Windows.Forms.Label();
            this.lrAirPressureLabel = new System.Windows.Forms.Label();
            this.lrAirPressLabel = new System.Windows.Forms.Label();
            this.lrAirTempLabel = new System.Windows.Forms.Label();
            this.lrAirTmpLabel = new System.Windows.Forms.Label();
            this.lmkAirPressureLabel = new System.Windows.Forms.Label();
            this.lmkAirPressLabel = new System.Windows.Forms.Label();
            this.lmkAirTempLabel = new System.Windows.Forms.Label();
            this.lmkAirTmpLabel = new System.Windows.Forms.Label();
            this.lmkRangeLabel = new System.Windows.Forms.Label();
            this.lmkLasRngLabel = new System.Windows.Forms.Label();
            this.lrFreqLabel = new System.Windows.Forms.Label();
            this.lrFqcyLabel = new System.Windows.Forms.Label();
            this.lrRangeLabel = new System.Windows.Forms.Label();
            this.lrRngLabel = new System.Windows.Forms.Label();
            this.qualityLabel = new System.Windows.Forms.Label();
            this.lmkQualLabel = new System.Windows.Forms.Label();
            this.lmkLaserStatus = new System.Windows.Forms.Label();
            this.lmkLaserStatLabel = new System.Windows.Forms.Label();
            this.iterationLabel = new System.Windows.Forms.Label();
            this.iterLabel = new System.Windows.Forms.Label();
            this.distanceLabel = new System.Windows.Forms.Label();
            this.distLabel = new System.Windows.Forms.Label();
            this.lrStatusLabel = new System.Windows.Forms.Label();
            this.lrConnLabel = new System.Windows.Forms.Label();
            this.lmkStatusLabel = new System.Windows.Forms.Label();
            this.lmkConnLabel = new System.Windows.Forms.Label();
            this.ariesStatusLabel = new System.Windows.Forms.Label();
            this.ariesConnLabel = new System.Windows.Forms.Label();
            this.progressLabel = new System.Windows.Forms.Label();
            this.labelp = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnInput
            // 
            this.btnInput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInput.Location = new System.Drawing.Point(312, 13);
            this.btnInput.Name = "btnInput";
            this.btnInput.Size = new System.Drawing.Size(95, 23);
            this.btnInput.TabIndex = 3;
            this.btnInput.Text = "Input...";
            this.btnInput.UseVisualStyleBackColor = true;
            this.btnInput.Click += new System.EventHandler(this.btnInput_Click);
            // 
            // btnOptions
            // 
            this.btnOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOptions.Location = new System.Drawing.Point(311, 42);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(95, 23);
            this.btnOptions.TabIndex = 5;
            this.btnOptions.Text = "Options...";
            this.btnOptions.UseVisualStyleBackColor = true;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnMeasure
            // 
            this.btnMeasure.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMeasure.Location = new System.Drawing.Point(311, 71);
            this.btnMeasure.Name = "btnMeasure";
            this.btnMeasure.Size = new System.Drawing.Size(95, 23);
            this.btnMeasure.TabIndex = 6;
            this.btnMeasure.Text = "Measure...";
            this.btnMeasure.UseVisualStyleBackColor = true;
            this.btnMeasure.Click += new System.EventHandler(this.btnMeasure_Click);
            // 
            // btnOpenFolder
            // 
            this.btnOpenFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenFolder.Location = new System.Drawing.Point(311, 100);
            this.btnOpenFolder.Name = "btnOpenFolder";
            this.btnOpenFolder.Size = new System.Drawing.Size(95, 23);
            this.btnOpenFolder.TabIndex = 6;
            this.btnOpenFolder.Text = "Open Folder...";
            this.btnOpenFolder.UseVisualStyleBackColor = true;
            this.btnOpenFolder.Click += new System.EventHandler(this.btnOpenFolder_Click);
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.Location = new System.Drawing.Point(311, 129);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(95, 23);
            this.btnReset.TabIndex = 6;
            this.btnReset.Text = "Reset...";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(311, 187);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(95, 23);
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.txtIRC);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(15, 9);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(290, 56);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Auto Focus Constants";
            // 
            // txtIRC
            // 
            this.txtIRC.Location = new System.Drawing.Point(79, 22);
            this.txtIRC.Name = "txtIRC";
            this.txtIRC.ReadOnly = true;
            this.txtIRC.Size = new System.Drawing.Size(102, 20);
            this.txtIRC.TabIndex = 1;
            this.txtIRC.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "IR-C:";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.btnSetPosition);
            this.groupBox3.Controls.Add(this.lblLUOM1);
            this.groupBox3.Controls.Add(this.txtRange);
            this.groupBox3.Controls.Add(this.lblAUOM2);
            this.groupBox3.Controls.Add(this.lblAUOM1);
            this.groupBox3.Controls.Add(this.txtEl);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.txtAz);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Location = new System.Drawing.Point(15, 71);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(290, 139);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Beam Position";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(16, 26);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(42, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Range:";
            // 
            // btnSetPosition
            // 
            this.btnSetPosition.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnSetPosition.Location = new System.Drawing.Point(79, 103);
            this.btnSetPosition.Name = "btnSetPosition";
            this.btnSetPosition.Size = new System.Drawing.Size(100, 23);
            this.btnSetPosition.TabIndex = 9;
            this.btnSetPosition.Text = "Set Position...";
            this.btnSetPosition.UseVisualStyleBackColor = true;
            this.btnSetPosition.Click += new System.EventHandler(this.btnSetPosition_Click);
            // 
            // lblLUOM1
            // 
            this.lblLUOM1.AutoSize = true;
            this.lblLUOM1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblLUOM1.Location = new System.Drawing.Point(185, 26);
            this.lblLUOM1.Name = "lblLUOM1";
            this.lblLUOM1.Size = new System.Drawing.Size(38, 13);
            this.lblLUOM1.TabIndex = 2;
            this.lblLUOM1.Text = "UOLM";
            // 
            // txtRange
            // 
            this.txtRange.Location = new System.Drawing.Point(79, 23);
            this.txtRange.Name = "txtRange";
            this.txtRange.ReadOnly = true;
            this.txtRange.Size = new System.Drawing.Size(100, 20);
            this.txtRange.TabIndex = 1;
            this.txtRange.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblAUOM2
            // 
            this.lblAUOM2.AutoSize = true;
            this.lblAUOM2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblAUOM2.Location = new System.Drawing.Point(185, 80);
            this.lblAUOM2.Name = "lblAUOM2";
            this.lblAUOM2.Size = new System.Drawing.Size(39, 13);
            this.lblAUOM2.TabIndex = 8;
            this.lblAUOM2.Text = "UOAM";
            // 
            // lblAUOM1
            // 
            this.lblAUOM1.AutoSize = true;
            this.lblAUOM1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblAUOM1.Location = new System.Drawing.Point(185, 54);
            this.lblAUOM1.Name = "lblAUOM1";
            this.lblAUOM1.Size = new System.Drawing.Size(39, 13);
            this.lblAUOM1.TabIndex = 5;
            this.lblAUOM1.Text = "UOAM";
            // 
            // txtEl
            // 
            this.txtEl.Location = new System.Drawing.Point(79, 77);
            this.txtEl.Name = "txtEl";
            this.txtEl.ReadOnly = true;
            this.txtEl.Size = new System.Drawing.Size(100, 20);
            this.txtEl.TabIndex = 7;
            this.txtEl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(16, 77);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(54, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Elevation:";
            // 
            // txtAz
            // 
            this.txtAz.Location = new System.Drawing.Point(79, 51);
            this.txtAz.Name = "txtAz";
            this.txtAz.ReadOnly = true;
            this.txtAz.Size = new System.Drawing.Size(100, 20);
            this.txtAz.TabIndex = 4;
            this.txtAz.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(16, 51);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Azimuth:";
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this.statusLabel);
            this.groupBox4.Location = new System.Drawing.Point(16, 432);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(388, 48);
            this.groupBox4.TabIndex = 11;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Status";
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.statusLabel.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.statusLabel.Location = new System.Drawing.Point(11, 16);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(371, 23);
            this.statusLabel.TabIndex = 14;
            this.statusLabel.Text = "Stopped";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.humidityLabel);
            this.groupBox1.Controls.Add(this.humLabel);
            this.groupBox1.Controls.Add(this.lrAirPressureLabel);
            this.groupBox1.Controls.Add(this.lrAirPressLabel);
            this.groupBox1.Controls.Add(this.lrAirTempLabel);
            this.groupBox1.Controls.Add(this.lrAirTmpLabel);
            this.groupBox1.Controls.Add(this.lmkAirPressureLabel);
            this.groupBox1.Controls.Add(this.lmkAirPressLabel);
            this.groupBox1.Controls.Add(this.lmkAirTempLabel);
            this.groupBox1.Controls.Add(this.lmkAirTmpLabel);
            this.groupBox1.Controls.Add(this.lmkRangeLabel);
            this.groupBox1.Controls.Add(this.lmkLasRngLabel);
            this.groupBox1.Controls.Add(this.lrFreqLabel);
            this.groupBox1.Controls.Add(this.lrFqcyLabel);
            this.groupBox1.Controls.Add(this.lrRangeLabel);
            this.groupBox1.Controls.Add(this.lrRngLabel);
            this.groupBox1.Controls.Add(this.qualityLabel);
            this.groupBox1.Controls.Add(this.lmkQualLabel);
            this.groupBox1.Controls.Add(this.lmkLaserStatus);
            this.groupBox1.Controls.Add(this.lmkLaserStatLabel);
            this.groupBox1.Controls.Add(this.iterationLabel);
            this.groupBox1.Controls.Add(this.iterLabel);
            this.groupBox1.Controls.Add(this.distanceLabel);
            this.groupBox1.Controls.Add(this.distLabel);
            this.groupBox1.Controls.Add(this.lrStatusLabel);
            this.groupBox1.Controls.Add(this.lrConnLabel);
            this.groupBox1.Controls.Add(this.lmkStatusLabel);
            this.groupBox1.Controls.Add(this.lmkConnLabel);
            this.groupBox1.Controls.Add(this.ariesStatusLabel);
            this.groupBox1.Controls.Add(this.ariesConnLabel);
            this.groupBox1.Controls.Add(this.progressLabel);
            this.groupBox1.Controls.Add(this.labelp);
            this.groupBox1.Location = new System.Drawing.Point(16, 228);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(388, 198);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Data Collection";
            // 
            // humidityLabel
            // 
            this.humidityLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.humidityLabel.Location = new System.Drawing.Point(307, 179);
            this.humidityLabel.Name = "humidityLabel";
            this.humidityLabel.Size = new System.Drawing.Size(49, 13);
            this.humidityLabel.TabIndex = 39;
            this.humidityLabel.Text = "0.00";
            this.humidityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // humLabel
            // 
            this.humLabel.AutoSize = true;
            this.humLabel.Location = new System.Drawing.Point(196, 179);
            this.humLabel.Name = "humLabel";
            this.humLabel.Size = new System.Drawing.Size(50, 13);
            this.humLabel.TabIndex = 14;
            this.humLabel.Text = "Humidity:";
            // 
            // lrAirPressureLabel
            // 
            this.lrAirPressureLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lrAirPressureLabel.Location = new System.Drawing.Point(307, 162);
            this.lrAirPressureLabel.Name = "lrAirPressureLabel";
            this.lrAirPressureLabel.Size = new System.Drawing.Size(80, 13);
            this.lrAirPressureLabel.TabIndex = 38;
            this.lrAirPressureLabel.Text = "0.00 mbar";
            this.lrAirPressureLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lrAirPressLabel
            // 
            this.lrAirPressLabel.AutoSize = true;
            this.lrAirPressLabel.Location = new System.Drawing.Point(196, 162);
            this.lrAirPressLabel.Name = "lrAirPressLabel";
            this.lrAirPressLabel.Size = new System.Drawing.Size(83, 13);
            this.lrAirPressLabel.TabIndex = 14;
            this.lrAirPressLabel.Text = "LR Air Pressure:";
            // 
            // lrAirTempLabel
            // 
            this.lrAirTempLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lrAirTempLabel.Location = new System.Drawing.Point(307, 145);
            this.lrAirTempLabel.Name = "lrAirTempLabel";
            this.lrAirTempLabel.Size = new System.Drawing.Size(61, 13);
            this.lrAirTempLabel.TabIndex = 37;
            this.lrAirTempLabel.Text = "0.00 'C";
            this.lrAirTempLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lrAirTmpLabel
            // 
            this.lrAirTmpLabel.AutoSize = true;
            this.lrAirTmpLabel.Location = new System.Drawing.Point(196, 145);
            this.lrAirTmpLabel.Name = "lrAirTmpLabel";
            this.lrAirTmpLabel.Size = new System.Drawing.Size(69, 13);
            this.lrAirTmpLabel.TabIndex = 14;
            this.lrAirTmpLabel.Text = "LR Air Temp:";
            // 
            // lmkAirPressureLabel
            // 
            this.lmkAirPressureLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lmkAirPressureLabel.Location = new System.Drawing.Point(307, 128);
            this.lmkAirPressureLabel.Name = "lmkAirPressureLabel";
            this.lmkAirPressureLabel.Size = new System.Drawing.Size(77, 13);
            this.lmkAirPressureLabel.TabIndex = 36;
            this.lmkAirPressureLabel.Text = "0.00 mmHg";
            this.lmkAirPressureLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lmkAirPressLabel
            // 
            this.lmkAirPressLabel.AutoSize = true;
            this.lmkAirPressLabel.Location = new System.Drawing.Point(196, 128);
            this.lmkAirPressLabel.Name = "lmkAirPressLabel";
            this.lmkAirPressLabel.Size = new System.Drawing.Size(91, 13);
            this.lmkAirPressLabel.TabIndex = 14;
            this.lmkAirPressLabel.Text = "LMK Air Pressure:";
            // 
            // lmkAirTempLabel
            // 
            this.lmkAirTempLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lmkAirTempLabel.Location = new System.Drawing.Point(307, 111);
            this.lmkAirTempLabel.Name = "lmkAirTempLabel";
            this.lmkAirTempLabel.Size = new System.Drawing.Size(61, 13);
            this.lmkAirTempLabel.TabIndex = 35;
            this.lmkAirTempLabel.Text = "0.00 'C";
            this.lmkAirTempLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lmkAirTmpLabel
            // 
            this.lmkAirTmpLabel.AutoSize = true;
            this.lmkAirTmpLabel.Location = new System.Drawing.Point(196, 111);
            this.lmkAirTmpLabel.Name = "lmkAirTmpLabel";
            this.lmkAirTmpLabel.Size = new System.Drawing.Size(77, 13);
            this.lmkAirTmpLabel.TabIndex = 14;
            this.lmkAirTmpLabel.Text = "LMK Air Temp:";
            // 
            // lmkRangeLabel
            // 
            this.lmkRangeLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lmkRangeLabel.Location = new System.Drawing.Point(307, 94);
            this.lmkRangeLabel.Name = "lmkRangeLabel";
            this.lmkRangeLabel.Size = new System.Drawing.Size(76, 13);
            this.lmkRangeLabel.TabIndex = 34;
            this.lmkRangeLabel.Text = "0.000000 m";
            this.lmkRangeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lmkLasRngLabel
            // 
            this.lmkLasRngLabel.AutoSize = true;
            this.lmkLasRngLabel.Location = new System.Drawing.Point(196, 94);
            this.lmkLasRngLabel.Name = "lmkLasRngLabel";
            this.lmkLasRngLabel.Size = new System.Drawing.Size(96, 13);
            this.lmkLasRngLabel.TabIndex = 33;
            this.lmkLasRngLabel.Text = "LMK Laser Range:";
            // 
            // lrFreqLabel
            // 
            this.lrFreqLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lrFreqLabel.Location = new System.Drawing.Point(307, 77);
            this.lrFreqLabel.Name = "lrFreqLabel";
            this.lrFreqLabel.Size = new System.Drawing.Size(74, 13);
            this.lrFreqLabel.TabIndex = 32;
            this.lrFreqLabel.Text = "0.00 MHz";
            this.lrFreqLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lrFqcyLabel
            // 
            this.lrFqcyLabel.AutoSize = true;
            this.lrFqcyLabel.Location = new System.Drawing.Point(196, 77);
            this.lrFqcyLabel.Name = "lrFqcyLabel";
            this.lrFqcyLabel.Size = new System.Drawing.Size(77, 13);
            this.lrFqcyLabel.TabIndex = 31;
            this.lrFqcyLabel.Text = "LR Frequency:";
            // 
            // lrRangeLabel
            // 
            this.lrRangeLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lrRangeLabel.Location = new System.Drawing.Point(307, 60);
            this.lrRangeLabel.Name = "lrRangeLabel";
            this.lrRangeLabel.Size = new System.Drawing.Size(76, 13);
            this.lrRangeLabel.TabIndex = 14;
            this.lrRangeLabel.Text = "0.000000 m";
            this.lrRangeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lrRngLabel
            // 
            this.lrRngLabel.AutoSize = true;
            this.lrRngLabel.Location = new System.Drawing.Point(196, 60);
            this.lrRngLabel.Name = "lrRngLabel";
            this.lrRngLabel.Size = new System.Drawing.Size(59, 13);
            this.lrRngLabel.TabIndex = 30;
            this.lrRngLabel.Text = "LR Range:";
            // 
            // qualityLabel
            // 
            this.qualityLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.qualityLabel.AutoSize = true;
            this.qualityLabel.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.qualityLabel.Location = new System.Drawing.Point(307, 43);
            this.qualityLabel.Name = "qualityLabel";
            this.qualityLabel.Size = new System.Drawing.Size(53, 13);
            this.qualityLabel.TabIndex = 29;
            this.qualityLabel.Text = "Unknown";
            // 
            // lmkQualLabel
            // 
            this.lmkQualLabel.AutoSize = true;
            this.lmkQualLabel.Location = new System.Drawing.Point(196, 43);
            this.lmkQualLabel.Name = "lmkQualLabel";
            this.lmkQualLabel.Size = new System.Drawing.Size(67, 13);
            this.lmkQualLabel.TabIndex = 28;
            this.lmkQualLabel.Text = "LMK Quality:";
            // 
            // lmkLaserStatus
            // 
            this.lmkLaserStatus.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lmkLaserStatus.AutoSize = true;
            this.lmkLaserStatus.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.lmkLaserStatus.Location = new System.Drawing.Point(307, 26);
            this.lmkLaserStatus.Name = "lmkLaserStatus";
            this.lmkLaserStatus.Size = new System.Drawing.Size(53, 13);
            this.lmkLaserStatus.TabIndex = 27;
            this.lmkLaserStatus.Text = "Unknown";
            // 
            // lmkLaserStatLabel
            // 
            this.lmkLaserStatLabel.AutoSize = true;
            this.lmkLaserStatLabel.Location = new System.Drawing.Point(196, 26);
            this.lmkLaserStatLabel.Name = "lmkLaserStatLabel";
            this.lmkLaserStatLabel.Size = new System.Drawing.Size(65, 13);
            this.lmkLaserStatLabel.TabIndex = 26;
            this.lmkLaserStatLabel.Text = "LMK Status:";
            // 
            // iterationLabel
            // 
            this.iterationLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.iterationLabel.Location = new System.Drawing.Point(113, 139);
            this.iterationLabel.Name = "iterationLabel";
            this.iterationLabel.Size = new System.Drawing.Size(54, 13);
            this.iterationLabel.TabIndex = 25;
            this.iterationLabel.Text = "0";
            this.iterationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // iterLabel
            // 
            this.iterLabel.AutoSize = true;
            this.iterLabel.Location = new System.Drawing.Point(6, 139);
            this.iterLabel.Name = "iterLabel";
            this.iterLabel.Size = new System.Drawing.Size(48, 13);
            this.iterLabel.TabIndex = 24;
            this.iterLabel.Text = "Iteration:";
            // 
            // distanceLabel
            // 
            this.distanceLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.distanceLabel.Location = new System.Drawing.Point(85, 122);
            this.distanceLabel.Name = "distanceLabel";
            this.distanceLabel.Size = new System.Drawing.Size(82, 13);
            this.distanceLabel.TabIndex = 23;
            this.distanceLabel.Text = "0.000000 m";
            this.distanceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // distLabel
            // 
            this.distLabel.AutoSize = true;
            this.distLabel.Location = new System.Drawing.Point(6, 122);
            this.distLabel.Name = "distLabel";
            this.distLabel.Size = new System.Drawing.Size(52, 13);
            this.distLabel.TabIndex = 22;
            this.distLabel.Text = "Distance:";
            // 
            // lrStatusLabel
            // 
            this.lrStatusLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lrStatusLabel.ForeColor = System.Drawing.Color.Green;
            this.lrStatusLabel.Location = new System.Drawing.Point(92, 89);
            this.lrStatusLabel.Name = "lrStatusLabel";
            this.lrStatusLabel.Size = new System.Drawing.Size(75, 13);
            this.lrStatusLabel.TabIndex = 21;
            this.lrStatusLabel.Text = "Connected";
            this.lrStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lrConnLabel
            // 
            this.lrConnLabel.AutoSize = true;
            this.lrConnLabel.Location = new System.Drawing.Point(6, 89);
            this.lrConnLabel.Name = "lrConnLabel";
            this.lrConnLabel.Size = new System.Drawing.Size(68, 13);
            this.lrConnLabel.TabIndex = 20;
            this.lrConnLabel.Text = "Laser Radar:";
            // 
            // lmkStatusLabel
            // 
            this.lmkStatusLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lmkStatusLabel.ForeColor = System.Drawing.Color.DarkGray;
            this.lmkStatusLabel.Location = new System.Drawing.Point(89, 72);
            this.lmkStatusLabel.Name = "lmkStatusLabel";
            this.lmkStatusLabel.Size = new System.Drawing.Size(78, 13);
            this.lmkStatusLabel.TabIndex = 19;
            this.lmkStatusLabel.Text = "Not connected";
            this.lmkStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lmkConnLabel
            // 
            this.lmkConnLabel.AutoSize = true;
            this.lmkConnLabel.Location = new System.Drawing.Point(6, 72);
            this.lmkConnLabel.Name = "lmkConnLabel";
            this.lmkConnLabel.Size = new System.Drawing.Size(61, 13);
            this.lmkConnLabel.TabIndex = 18;
            this.lmkConnLabel.Text = "LMK Laser:";
            // 
            // ariesStatusLabel
            // 
            this.ariesStatusLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ariesStatusLabel.ForeColor = System.Drawing.Color.DarkGray;
            this.ariesStatusLabel.Location = new System.Drawing.Point(89, 55);
            this.ariesStatusLabel.Name = "ariesStatusLabel";
            this.ariesStatusLabel.Size = new System.Drawing.Size(78, 13);
            this.ariesStatusLabel.TabIndex = 17;
            this.ariesStatusLabel.Text = "Not connected";
            this.ariesStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ariesConnLabel
            // 
            this.ariesConnLabel.AutoSize = true;
            this.ariesConnLabel.Location = new System.Drawing.Point(6, 55);
            this.ariesConnLabel.Name = "ariesConnLabel";
            this.ariesConnLabel.Size = new System.Drawing.Size(80, 13);
            this.ariesConnLabel.TabIndex = 16;
            this.ariesConnLabel.Text = "Aries Controller:";
            // 
            // progressLabel
            // 
            this.progressLabel.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.progressLabel.Location = new System.Drawing.Point(92, 26);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(75, 13);
            this.progressLabel.TabIndex = 15;
            this.progressLabel.Text = "Inactive";
            this.progressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelp
            // 
            this.labelp.AutoSize = true;
            this.labelp.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.labelp.Location = new System.Drawing.Point(6, 26);
            this.labelp.Name = "labelp";
            this.labelp.Size = new System.Drawing.Size(51, 13);
            this.labelp.TabIndex = 14;
            this.labelp.Text = "Progress:";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(6);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(412, 502);
            this.flowLayoutPanel1.TabIndex = 13;
            // 
            // AriesRangeVerificationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(412, 502);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnMeasure);
            this.Controls.Add(this.btnOpenFolder);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnOptions);
            this.Controls.Add(this.btnInput);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximumSize = new System.Drawing.Size(2000, 1000);
            this.MinimumSize = new System.Drawing.Size(375, 260);
            this.Name = "AriesRangeVerificationForm";
            this.Text = "Range Verification (Aries Rail)";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AriesRangeVerificationForm_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AriesRangeVerificationForm_FormClosing);
            this.Load += new System.EventHandler(this.AriesRangeVerificationForm_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnInput;
        private System.Windows.Forms.Button btnOptions;
        private System.Windows.Forms.Button btnMeasure;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Button btnOpenFolder;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox txtIRC;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnSetPosition;
        private System.Windows.Forms.Label lblLUOM1;
        private System.Windows.Forms.TextBox txtRange;
        private System.Windows.Forms.Label lblAUOM2;
        private System.Windows.Forms.Label lblAUOM1;
        private System.Windows.Forms.TextBox txtEl;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtAz;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label labelp;
        private System.Windows.Forms.Label progressLabel;
        private System.Windows.Forms.Label ariesStatusLabel;
        private System.Windows.Forms.Label ariesConnLabel;
        private System.Windows.Forms.Label lmkConnLabel;
        private System.Windows.Forms.Label lmkStatusLabel;
        private System.Windows.Forms.Label lrStatusLabel;
        private System.Windows.Forms.Label lrConnLabel;
        private System.Windows.Forms.Label distanceLabel;
        private System.Windows.Forms.Label distLabel;
        private System.Windows.Forms.Label iterLabel;
        private System.Windows.Forms.Label iterationLabel;
        private System.Windows.Forms.Label lmkLaserStatus;
        private System.Windows.Forms.Label lmkLaserStatLabel;
        private System.Windows.Forms.Label lmkQualLabel;
        private System.Windows.Forms.Label qualityLabel;
        private System.Windows.Forms.Label lrRngLabel;
        private System.Windows.Forms.Label lrRangeLabel;
        private System.Windows.Forms.Label lrFqcyLabel;
        private System.Windows.Forms.Label lrFreqLabel;
        private System.Windows.Forms.Label lmkLasRngLabel;
        private System.Windows.Forms.Label lmkRangeLabel;
        private System.Windows.Forms.Label lmkAirTmpLabel;
        private System.Windows.Forms.Label lmkAirTempLabel;
        private System.Windows.Forms.Label lmkAirPressureLabel;
        private System.Windows.Forms.Label lmkAirPressLabel;
        private System.Windows.Forms.Label lrAirTmpLabel;
        private System.Windows.Forms.Label lrAirTempLabel;
        private System.Windows.Forms.Label lrAirPressureLabel;
        private System.Windows.Forms.Label lrAirPressLabel;
        private System.Windows.Forms.Label humidityLabel;
        private System.Windows.Forms.Label humLabel;
    }
}
