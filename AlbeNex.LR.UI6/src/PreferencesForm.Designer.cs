using System.Windows.Forms;

namespace AlbeNex.LR.UI6
{
    partial class PreferencesForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chkEParamChk = new System.Windows.Forms.CheckBox();
            this.groupBoxTargetDebugSettings = new System.Windows.Forms.GroupBox();
            this.chkHoleUniqueLogFiles = new System.Windows.Forms.CheckBox();
            this.chkEdgeFullDataLog = new System.Windows.Forms.CheckBox();
            this.chkPVIFullDataLog = new System.Windows.Forms.CheckBox();
            this.chkFullBallData = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.comboBoxKeyboardHook = new System.Windows.Forms.ComboBox();
            this.btnOpenMainLogFolder = new System.Windows.Forms.Button();
            this.label29 = new System.Windows.Forms.Label();
            this.txtQualOnAutofocus = new System.Windows.Forms.TextBox();
            this.label28 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.txtDefaultTBDiameter = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtDefaultStacking = new System.Windows.Forms.TextBox();
            this.label34 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txtGeneralTimeout = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkShowMCM = new System.Windows.Forms.CheckBox();
            this.checkBoxInvertedSystem = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.chkAutoConnect = new System.Windows.Forms.CheckBox();
            this.chkStartVideoOnConnect = new System.Windows.Forms.CheckBox();
            this.chkShowIRPowerOnConnect = new System.Windows.Forms.CheckBox();
            this.btnDefaultCLRSystem = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtDefaultCLRSystem = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtAutoConnectTimeout = new System.Windows.Forms.TextBox();
            this.tabCharts = new System.Windows.Forms.TabPage();
            this.label27 = new System.Windows.Forms.Label();
            this.chartVisibilityCtrl1 = new AlbeNex.LR.UI6.ChartVisibilityCtrl();
            this.tabTargets = new System.Windows.Forms.TabPage();
            this.advConfigTargetSettingsCtrl1 = new AlbeNex.LR.UI6.AdvConfigTargetSettingsCtrl();
            this.tabPageCalibration = new System.Windows.Forms.TabPage();
            this.groupBoxMCM = new System.Windows.Forms.GroupBox();
            this.comboBoxTargetType = new System.Windows.Forms.ComboBox();
            this.labelTargetType = new System.Windows.Forms.Label();
            this.groupBoxCalibration = new System.Windows.Forms.GroupBox();
            this.groupBoxDriftRejection = new System.Windows.Forms.GroupBox();
            this.label33 = new System.Windows.Forms.Label();
            this.label32 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.numericUpDownIterations = new System.Windows.Forms.NumericUpDown();
            this.label30 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.txtCalRgThreshold = new System.Windows.Forms.TextBox();
            this.txtCalElThreshold = new System.Windows.Forms.TextBox();
            this.txtCalAzThreshold = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tabControl1.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBoxTargetDebugSettings.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabCharts.SuspendLayout();
            this.tabTargets.SuspendLayout();
            this.tabPageCalibration.SuspendLayout();
            this.groupBoxMCM.SuspendLayout();
            this.groupBoxCalibration.SuspendLayout();
            this.groupBoxDriftRejection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIterations)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.Location = new System.Drawing.Point(164, 570);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 28);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(269, 570);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 28);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabGeneral);
            this.tabControl1.Controls.Add(this.tabCharts);
            this.tabControl1.Controls.Add(this.tabTargets);
            this.tabControl1.Controls.Add(this.tabPageCalibration);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(524, 556);
            this.tabControl1.TabIndex = 3;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabControl1.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl1_Deselecting);
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.groupBox2);
            this.tabGeneral.Controls.Add(this.groupBoxTargetDebugSettings);
            this.tabGeneral.Controls.Add(this.groupBox3);
            this.tabGeneral.Controls.Add(this.groupBox1);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabGeneral.Size = new System.Drawing.Size(516, 530);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "General";
            this.tabGeneral.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkEParamChk);
            this.groupBox2.Location = new System.Drawing.Point(8, 468);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(491, 48);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Parameter Checking";
            // 
            // chkEParamChk
            // 
            this.chkEParamChk.AutoSize = true;
            this.chkEParamChk.Location = new System.Drawing.Point(9, 19);
            this.chkEParamChk.Name = "chkEParamChk";
            this.chkEParamChk.Size = new System.Drawing.Size(357, 17);
            this.chkEParamChk.TabIndex = 5;
            this.chkEParamChk.Text = "Measurement parameter checks (Disabling applies to this session only)";
            this.chkEParamChk.UseVisualStyleBackColor = true;
            // 
            // groupBoxTargetDebugSettings
            // 
            this.groupBoxTargetDebugSettings.Controls.Add(this.chkHoleUniqueLogFiles);
            this.groupBoxTargetDebugSettings.Controls.Add(this.chkEdgeFullDataLog);
            this.groupBoxTargetDebugSettings.Controls.Add(this.chkPVIFullDataLog);
            this.groupBoxTargetDebugSettings.Controls.Add(this.chkFullBallData);
            this.groupBoxTargetDebugSettings.Location = new System.Drawing.Point(8, 350);
            this.groupBoxTargetDebugSettings.Name = "groupBoxTargetDebugSettings";
            this.groupBoxTargetDebugSettings.Size = new System.Drawing.Size(491, 112);
            this.groupBoxTargetDebugSettings.TabIndex = 3;
            this.groupBoxTargetDebugSettings.TabStop = false;
            this.groupBoxTargetDebugSettings.Text = "Target Debug Settings";
            // 
            // chkHoleUniqueLogFiles
            // 
            this.chkHoleUniqueLogFiles.AutoSize = true;
            this.chkHoleUniqueLogFiles.Location = new System.Drawing.Point(9, 87);
            this.chkHoleUniqueLogFiles.Name = "chkHoleUniqueLogFiles";
            this.chkHoleUniqueLogFiles.Size = new System.Drawing.Size(239, 17);
            this.chkHoleUniqueLogFiles.TabIndex = 3;
            this.chkHoleUniqueLogFiles.Text = "Hole - Generate unique log files for each hole";
            this.toolTip1.SetToolTip(this.chkHoleUniqueLogFiles, "If enabled, unique log files are created each time a hole is measured. If disable" +
        "d, the previous log file is overwritten each time a hole is measured.");
            this.chkHoleUniqueLogFiles.UseVisualStyleBackColor = true;
            // 
            // chkEdgeFullDataLog
            // 
            this.chkEdgeFullDataLog.AutoSize = true;
            this.chkEdgeFullDataLog.Location = new System.Drawing.Point(9, 65);
            this.chkEdgeFullDataLog.Name = "chkEdgeFullDataLog";
            this.chkEdgeFullDataLog.Size = new System.Drawing.Size(168, 17);
            this.chkEdgeFullDataLog.TabIndex = 2;
            this.chkEdgeFullDataLog.Text = "Edge - Generate Full Data File";
            this.chkEdgeFullDataLog.UseVisualStyleBackColor = true;
            // 
            // chkPVIFullDataLog
            // 
            this.chkPVIFullDataLog.AutoSize = true;
            this.chkPVIFullDataLog.Location = new System.Drawing.Point(9, 44);
            this.chkPVIFullDataLog.Name = "chkPVIFullDataLog";
            this.chkPVIFullDataLog.Size = new System.Drawing.Size(160, 17);
            this.chkPVIFullDataLog.TabIndex = 1;
            this.chkPVIFullDataLog.Text = "PVI - Generate Full Data File";
            this.chkPVIFullDataLog.UseVisualStyleBackColor = true;
            // 
            // chkFullBallData
            // 
            this.chkFullBallData.AutoSize = true;
            this.chkFullBallData.Location = new System.Drawing.Point(9, 21);
            this.chkFullBallData.Name = "chkFullBallData";
            this.chkFullBallData.Size = new System.Drawing.Size(218, 17);
            this.chkFullBallData.TabIndex = 0;
            this.chkFullBallData.Text = "Tooling Ball - Generate Full Ball Data File";
            this.chkFullBallData.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.comboBoxKeyboardHook);
            this.groupBox3.Controls.Add(this.btnOpenMainLogFolder);
            this.groupBox3.Controls.Add(this.label29);
            this.groupBox3.Controls.Add(this.txtQualOnAutofocus);
            this.groupBox3.Controls.Add(this.label28);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.txtDefaultTBDiameter);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.txtDefaultStacking);
            this.groupBox3.Controls.Add(this.label34);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.txtGeneralTimeout);
            this.groupBox3.Location = new System.Drawing.Point(8, 167);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(491, 177);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Miscellaneous";
            // 
            // comboBoxKeyboardHook
            // 
            this.comboBoxKeyboardHook.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxKeyboardHook.FormattingEnabled = true;
            this.comboBoxKeyboardHook.Items.AddRange(new object[] {
            "Disabled",
            "Local",
            "Global"});
            this.comboBoxKeyboardHook.Location = new System.Drawing.Point(365, 23);
            this.comboBoxKeyboardHook.Name = "comboBoxKeyboardHook";
            this.comboBoxKeyboardHook.Size = new System.Drawing.Size(101, 21);
            this.comboBoxKeyboardHook.TabIndex = 5;
            // 
            // btnOpenMainLogFolder
            // 
            this.btnOpenMainLogFolder.Location = new System.Drawing.Point(9, 138);
            this.btnOpenMainLogFolder.Name = "btnOpenMainLogFolder";
            this.btnOpenMainLogFolder.Size = new System.Drawing.Size(158, 28);
            this.btnOpenMainLogFolder.TabIndex = 14;
            this.btnOpenMainLogFolder.Text = "Open Main Log Folder";
            this.btnOpenMainLogFolder.UseVisualStyleBackColor = true;
            this.btnOpenMainLogFolder.Click += new System.EventHandler(this.btnOpenMainLogFolder_Click);
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(292, 108);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(20, 13);
            this.label29.TabIndex = 13;
            this.label29.Text = "dB";
            // 
            // txtQualOnAutofocus
            // 
            this.txtQualOnAutofocus.Location = new System.Drawing.Point(217, 105);
            this.txtQualOnAutofocus.Name = "txtQualOnAutofocus";
            this.txtQualOnAutofocus.Size = new System.Drawing.Size(69, 20);
            this.txtQualOnAutofocus.TabIndex = 12;
            this.txtQualOnAutofocus.Text = "20";
            this.txtQualOnAutofocus.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxLessThanZero_Validating);
            this.txtQualOnAutofocus.Validated += new System.EventHandler(this.QualityThresholdOnAutofocus_Validated);
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(9, 108);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(153, 13);
            this.label28.TabIndex = 11;
            this.label28.Text = "Quality Warning On Autofocus:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(292, 80);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(38, 13);
            this.label10.TabIndex = 10;
            this.label10.Text = "UOLM";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(9, 80);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(147, 13);
            this.label9.TabIndex = 8;
            this.label9.Text = "Default Tooling Ball Diameter:";
            // 
            // txtDefaultTBDiameter
            // 
            this.txtDefaultTBDiameter.Location = new System.Drawing.Point(217, 77);
            this.txtDefaultTBDiameter.Name = "txtDefaultTBDiameter";
            this.txtDefaultTBDiameter.Size = new System.Drawing.Size(69, 20);
            this.txtDefaultTBDiameter.TabIndex = 9;
            this.txtDefaultTBDiameter.Text = "0.012700";
            this.txtDefaultTBDiameter.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxLessOrEqualToZero_Validating);
            this.txtDefaultTBDiameter.Validated += new System.EventHandler(this.DefaultToolingBallRadius_Validated);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(9, 54);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(89, 13);
            this.label8.TabIndex = 6;
            this.label8.Text = "Default Stacking:";
            // 
            // txtDefaultStacking
            // 
            this.txtDefaultStacking.Location = new System.Drawing.Point(141, 51);
            this.txtDefaultStacking.Name = "txtDefaultStacking";
            this.txtDefaultStacking.Size = new System.Drawing.Size(47, 20);
            this.txtDefaultStacking.TabIndex = 7;
            this.txtDefaultStacking.Text = "4";
            this.txtDefaultStacking.Validating += new System.ComponentModel.CancelEventHandler(this.txtDefaultStacking_Validating);
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(242, 26);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(89, 13);
            this.label34.TabIndex = 4;
            this.label34.Text = "Keyboard Hooks:";
            this.toolTip1.SetToolTip(this.label34, "Sets the availability of beam steering, and autofocus from the keyboard.");
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 26);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(88, 13);
            this.label6.TabIndex = 1;
            this.label6.Text = "General Timeout:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(190, 26);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(27, 13);
            this.label7.TabIndex = 3;
            this.label7.Text = "sec.";
            // 
            // txtGeneralTimeout
            // 
            this.txtGeneralTimeout.Location = new System.Drawing.Point(141, 23);
            this.txtGeneralTimeout.Name = "txtGeneralTimeout";
            this.txtGeneralTimeout.Size = new System.Drawing.Size(47, 20);
            this.txtGeneralTimeout.TabIndex = 2;
            this.txtGeneralTimeout.Text = "120";
            this.txtGeneralTimeout.Validating += new System.ComponentModel.CancelEventHandler(this.txtGeneralTimeout_Validating);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkShowMCM);
            this.groupBox1.Controls.Add(this.checkBoxInvertedSystem);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.chkAutoConnect);
            this.groupBox1.Controls.Add(this.chkStartVideoOnConnect);
            this.groupBox1.Controls.Add(this.chkShowIRPowerOnConnect);
            this.groupBox1.Controls.Add(this.btnDefaultCLRSystem);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtDefaultCLRSystem);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.txtAutoConnectTimeout);
            this.groupBox1.Location = new System.Drawing.Point(8, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(491, 155);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Connection";
            // 
            // chkShowMCM
            // 
            this.chkShowMCM.AutoSize = true;
            this.chkShowMCM.Location = new System.Drawing.Point(217, 69);
            this.chkShowMCM.Name = "chkShowMCM";
            this.chkShowMCM.Size = new System.Drawing.Size(119, 17);
            this.chkShowMCM.TabIndex = 4;
            this.chkShowMCM.Text = "Display MCM Name";
            this.chkShowMCM.UseVisualStyleBackColor = true;
            // 
            // checkBoxInvertedSystem
            // 
            this.checkBoxInvertedSystem.AutoSize = true;
            this.checkBoxInvertedSystem.Location = new System.Drawing.Point(217, 42);
            this.checkBoxInvertedSystem.Name = "checkBoxInvertedSystem";
            this.checkBoxInvertedSystem.Size = new System.Drawing.Size(102, 17);
            this.checkBoxInvertedSystem.TabIndex = 15;
            this.checkBoxInvertedSystem.Text = "Inverted System";
            this.checkBoxInvertedSystem.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(153, 122);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(199, 13);
            this.label11.TabIndex = 7;
            this.label11.Text = "(Format: IP1.IP2.IP3.IP4:Port,HostName)";
            // 
            // chkAutoConnect
            // 
            this.chkAutoConnect.AutoSize = true;
            this.chkAutoConnect.Location = new System.Drawing.Point(9, 19);
            this.chkAutoConnect.Name = "chkAutoConnect";
            this.chkAutoConnect.Size = new System.Drawing.Size(91, 17);
            this.chkAutoConnect.TabIndex = 0;
            this.chkAutoConnect.Text = "Auto-Connect";
            this.chkAutoConnect.UseVisualStyleBackColor = true;
            this.chkAutoConnect.Validating += new System.ComponentModel.CancelEventHandler(this.chkAutoConnect_Validating);
            // 
            // chkStartVideoOnConnect
            // 
            this.chkStartVideoOnConnect.AutoSize = true;
            this.chkStartVideoOnConnect.Location = new System.Drawing.Point(9, 42);
            this.chkStartVideoOnConnect.Name = "chkStartVideoOnConnect";
            this.chkStartVideoOnConnect.Size = new System.Drawing.Size(136, 17);
            this.chkStartVideoOnConnect.TabIndex = 2;
            this.chkStartVideoOnConnect.Text = "Start Video on Connect";
            this.chkStartVideoOnConnect.UseVisualStyleBackColor = true;
            // 
            // chkShowIRPowerOnConnect
            // 
            this.chkShowIRPowerOnConnect.AutoSize = true;
            this.chkShowIRPowerOnConnect.Location = new System.Drawing.Point(9, 69);
            this.chkShowIRPowerOnConnect.Name = "chkShowIRPowerOnConnect";
            this.chkShowIRPowerOnConnect.Size = new System.Drawing.Size(208, 17);
            this.chkShowIRPowerOnConnect.TabIndex = 3;
            this.chkShowIRPowerOnConnect.Text = "Show IR Power Spectrum On Connect";
            this.chkShowIRPowerOnConnect.UseVisualStyleBackColor = true;
            // 
            // btnDefaultCLRSystem
            // 
            this.btnDefaultCLRSystem.Location = new System.Drawing.Point(339, 95);
            this.btnDefaultCLRSystem.Name = "btnDefaultCLRSystem";
            this.btnDefaultCLRSystem.Size = new System.Drawing.Size(28, 25);
            this.btnDefaultCLRSystem.TabIndex = 6;
            this.btnDefaultCLRSystem.Text = "...";
            this.btnDefaultCLRSystem.UseVisualStyleBackColor = true;
            this.btnDefaultCLRSystem.Click += new System.EventHandler(this.btnDefaultCLRSystem_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(214, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Auto-Connect Timeout:";
            // 
            // txtDefaultCLRSystem
            // 
            this.txtDefaultCLRSystem.Location = new System.Drawing.Point(153, 96);
            this.txtDefaultCLRSystem.Name = "txtDefaultCLRSystem";
            this.txtDefaultCLRSystem.Size = new System.Drawing.Size(180, 20);
            this.txtDefaultCLRSystem.TabIndex = 5;
            this.txtDefaultCLRSystem.Validating += new System.ComponentModel.CancelEventHandler(this.txtDefaultCLRSystem_Validating);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(426, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(27, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "sec.";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 99);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(105, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Default CLR System:";
            // 
            // txtAutoConnectTimeout
            // 
            this.txtAutoConnectTimeout.Location = new System.Drawing.Point(373, 19);
            this.txtAutoConnectTimeout.Name = "txtAutoConnectTimeout";
            this.txtAutoConnectTimeout.Size = new System.Drawing.Size(47, 20);
            this.txtAutoConnectTimeout.TabIndex = 9;
            this.txtAutoConnectTimeout.Text = "15";
            this.txtAutoConnectTimeout.Validating += new System.ComponentModel.CancelEventHandler(this.txtAutoConnectTimeout_Validating);
            // 
            // tabCharts
            // 
            this.tabCharts.Controls.Add(this.label27);
            this.tabCharts.Controls.Add(this.chartVisibilityCtrl1);
            this.tabCharts.Location = new System.Drawing.Point(4, 22);
            this.tabCharts.Name = "tabCharts";
            this.tabCharts.Size = new System.Drawing.Size(516, 530);
            this.tabCharts.TabIndex = 4;
            this.tabCharts.Text = "Charts";
            this.tabCharts.UseVisualStyleBackColor = true;
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(8, 5);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(249, 13);
            this.label27.TabIndex = 1;
            this.label27.Text = "Select which charts should be generated by the LR";
            // 
            // chartVisibilityCtrl1
            // 
            this.chartVisibilityCtrl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chartVisibilityCtrl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.chartVisibilityCtrl1.Location = new System.Drawing.Point(0, 25);
            this.chartVisibilityCtrl1.Margin = new System.Windows.Forms.Padding(5);
            this.chartVisibilityCtrl1.Name = "chartVisibilityCtrl1";
            this.chartVisibilityCtrl1.Size = new System.Drawing.Size(511, 500);
            this.chartVisibilityCtrl1.TabIndex = 0;
            // 
            // tabTargets
            // 
            this.tabTargets.Controls.Add(this.advConfigTargetSettingsCtrl1);
            this.tabTargets.Location = new System.Drawing.Point(4, 22);
            this.tabTargets.Name = "tabTargets";
            this.tabTargets.Size = new System.Drawing.Size(516, 530);
            this.tabTargets.TabIndex = 1;
            this.tabTargets.Text = "Targets";
            this.tabTargets.UseVisualStyleBackColor = true;
            // 
            // advConfigTargetSettingsCtrl1
            // 
            this.advConfigTargetSettingsCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advConfigTargetSettingsCtrl1.Location = new System.Drawing.Point(0, 0);
            this.advConfigTargetSettingsCtrl1.Margin = new System.Windows.Forms.Padding(5);
            this.advConfigTargetSettingsCtrl1.Name = "advConfigTargetSettingsCtrl1";
            this.advConfigTargetSettingsCtrl1.Size = new System.Drawing.Size(516, 500);
            this.advConfigTargetSettingsCtrl1.TabIndex = 0;
            // 
            // tabPageCalibration
            // 
            this.tabPageCalibration.Controls.Add(this.groupBoxMCM);
            this.tabPageCalibration.Controls.Add(this.groupBoxCalibration);
            this.tabPageCalibration.Location = new System.Drawing.Point(4, 22);
            this.tabPageCalibration.Name = "tabPageCalibration";
            this.tabPageCalibration.Size = new System.Drawing.Size(516, 530);
            this.tabPageCalibration.TabIndex = 3;
            this.tabPageCalibration.Text = "Calibration";
            this.tabPageCalibration.UseVisualStyleBackColor = true;
            // 
            // groupBoxMCM
            // 
            this.groupBoxMCM.Controls.Add(this.comboBoxTargetType);
            this.groupBoxMCM.Controls.Add(this.labelTargetType);
            this.groupBoxMCM.Location = new System.Drawing.Point(8, 209);
            this.groupBoxMCM.Name = "groupBoxMCM";
            this.groupBoxMCM.Size = new System.Drawing.Size(491, 45);
            this.groupBoxMCM.TabIndex = 31;
            this.groupBoxMCM.TabStop = false;
            this.groupBoxMCM.Text = "MCM";
            // 
            // comboBoxTargetType
            // 
            this.comboBoxTargetType.FormattingEnabled = true;
            this.comboBoxTargetType.Location = new System.Drawing.Point(104, 15);
            this.comboBoxTargetType.Name = "comboBoxTargetType";
            this.comboBoxTargetType.Size = new System.Drawing.Size(143, 21);
            this.comboBoxTargetType.TabIndex = 7;
            // 
            // labelTargetType
            // 
            this.labelTargetType.AutoSize = true;
            this.labelTargetType.Location = new System.Drawing.Point(15, 19);
            this.labelTargetType.Name = "labelTargetType";
            this.labelTargetType.Size = new System.Drawing.Size(65, 13);
            this.labelTargetType.TabIndex = 6;
            this.labelTargetType.Text = "Target Type";
            this.toolTip1.SetToolTip(this.labelTargetType, "Sets the availability of beam steering, and autofocus from the keyboard.");
            // 
            // groupBoxCalibration
            // 
            this.groupBoxCalibration.Controls.Add(this.groupBoxDriftRejection);
            this.groupBoxCalibration.Location = new System.Drawing.Point(8, 8);
            this.groupBoxCalibration.Name = "groupBoxCalibration";
            this.groupBoxCalibration.Size = new System.Drawing.Size(491, 194);
            this.groupBoxCalibration.TabIndex = 30;
            this.groupBoxCalibration.TabStop = false;
            this.groupBoxCalibration.Text = "Calibration";
            // 
            // groupBoxDriftRejection
            // 
            this.groupBoxDriftRejection.Controls.Add(this.label33);
            this.groupBoxDriftRejection.Controls.Add(this.label32);
            this.groupBoxDriftRejection.Controls.Add(this.label31);
            this.groupBoxDriftRejection.Controls.Add(this.numericUpDownIterations);
            this.groupBoxDriftRejection.Controls.Add(this.label30);
            this.groupBoxDriftRejection.Controls.Add(this.label24);
            this.groupBoxDriftRejection.Controls.Add(this.label25);
            this.groupBoxDriftRejection.Controls.Add(this.label26);
            this.groupBoxDriftRejection.Controls.Add(this.txtCalRgThreshold);
            this.groupBoxDriftRejection.Controls.Add(this.txtCalElThreshold);
            this.groupBoxDriftRejection.Controls.Add(this.txtCalAzThreshold);
            this.groupBoxDriftRejection.Location = new System.Drawing.Point(9, 21);
            this.groupBoxDriftRejection.Name = "groupBoxDriftRejection";
            this.groupBoxDriftRejection.Size = new System.Drawing.Size(459, 147);
            this.groupBoxDriftRejection.TabIndex = 38;
            this.groupBoxDriftRejection.TabStop = false;
            this.groupBoxDriftRejection.Text = "Drift Rejection Threshold";
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(171, 114);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(30, 13);
            this.label33.TabIndex = 47;
            this.label33.Text = "asec";
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(171, 86);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(30, 13);
            this.label32.TabIndex = 46;
            this.label32.Text = "asec";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(171, 58);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(38, 13);
            this.label31.TabIndex = 45;
            this.label31.Text = "UOLM";
            // 
            // numericUpDownIterations
            // 
            this.numericUpDownIterations.Location = new System.Drawing.Point(197, 21);
            this.numericUpDownIterations.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownIterations.Name = "numericUpDownIterations";
            this.numericUpDownIterations.Size = new System.Drawing.Size(71, 20);
            this.numericUpDownIterations.TabIndex = 44;
            this.numericUpDownIterations.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(6, 24);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(137, 13);
            this.label30.TabIndex = 43;
            this.label30.Text = "Iterations Before Prompting:";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(6, 114);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(54, 13);
            this.label24.TabIndex = 42;
            this.label24.Text = "Elevation:";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(6, 86);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(47, 13);
            this.label25.TabIndex = 41;
            this.label25.Text = "Azimuth:";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(6, 58);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(42, 13);
            this.label26.TabIndex = 40;
            this.label26.Text = "Range:";
            // 
            // txtCalRgThreshold
            // 
            this.txtCalRgThreshold.Location = new System.Drawing.Point(95, 55);
            this.txtCalRgThreshold.Name = "txtCalRgThreshold";
            this.txtCalRgThreshold.Size = new System.Drawing.Size(70, 20);
            this.txtCalRgThreshold.TabIndex = 39;
            this.txtCalRgThreshold.Text = "0.000005";
            this.txtCalRgThreshold.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxLessOrEqualToZero_Validating);
            this.txtCalRgThreshold.Validated += new System.EventHandler(this.RgRepeatThreshold_Validated);
            // 
            // txtCalElThreshold
            // 
            this.txtCalElThreshold.Location = new System.Drawing.Point(95, 111);
            this.txtCalElThreshold.Name = "txtCalElThreshold";
            this.txtCalElThreshold.Size = new System.Drawing.Size(70, 20);
            this.txtCalElThreshold.TabIndex = 38;
            this.txtCalElThreshold.Text = "1.5";
            this.txtCalElThreshold.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxLessOrEqualToZero_Validating);
            this.txtCalElThreshold.Validated += new System.EventHandler(this.ElRepeatThreshold_Validated);
            // 
            // txtCalAzThreshold
            // 
            this.txtCalAzThreshold.Location = new System.Drawing.Point(95, 83);
            this.txtCalAzThreshold.Name = "txtCalAzThreshold";
            this.txtCalAzThreshold.Size = new System.Drawing.Size(70, 20);
            this.txtCalAzThreshold.TabIndex = 37;
            this.txtCalAzThreshold.Text = "1.5";
            this.txtCalAzThreshold.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxLessOrEqualToZero_Validating);
            this.txtCalAzThreshold.Validated += new System.EventHandler(this.AzRepeatThreshold_Validated);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ShowAlways = true;
            this.toolTip1.ToolTipTitle = "Auto-Transfer";
            // 
            // PreferencesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(524, 610);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MinimumSize = new System.Drawing.Size(537, 634);
            this.Name = "PreferencesForm";
            this.ShowInTaskbar = false;
            this.Text = "Preferences";
            this.Load += new System.EventHandler(this.PreferencesForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBoxTargetDebugSettings.ResumeLayout(false);
            this.groupBoxTargetDebugSettings.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabCharts.ResumeLayout(false);
            this.tabCharts.PerformLayout();
            this.tabTargets.ResumeLayout(false);
            this.tabPageCalibration.ResumeLayout(false);
            this.groupBoxMCM.ResumeLayout(false);
            this.groupBoxMCM.PerformLayout();
            this.groupBoxCalibration.ResumeLayout(false);
            this.groupBoxDriftRejection.ResumeLayout(false);
            this.groupBoxDriftRejection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIterations)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabGeneral;
        private System.Windows.Forms.CheckBox chkAutoConnect;
        private System.Windows.Forms.Button btnDefaultCLRSystem;
        private System.Windows.Forms.TextBox txtDefaultCLRSystem;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtAutoConnectTimeout;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkShowIRPowerOnConnect;
        private System.Windows.Forms.CheckBox chkStartVideoOnConnect;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtDefaultTBDiameter;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtDefaultStacking;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtGeneralTimeout;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TabPage tabTargets;
        private AdvConfigTargetSettingsCtrl advConfigTargetSettingsCtrl1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TabPage tabPageCalibration;
        private System.Windows.Forms.GroupBox groupBoxCalibration;
        private System.Windows.Forms.GroupBox groupBoxDriftRejection;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox txtCalRgThreshold;
        private System.Windows.Forms.TextBox txtCalElThreshold;
        private System.Windows.Forms.TextBox txtCalAzThreshold;
        private System.Windows.Forms.NumericUpDown numericUpDownIterations;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.TabPage tabCharts;
        private ChartVisibilityCtrl chartVisibilityCtrl1;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.TextBox txtQualOnAutofocus;
        private System.Windows.Forms.Label label28;
        private Button btnOpenMainLogFolder;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.ComboBox comboBoxKeyboardHook;
        private GroupBox groupBoxTargetDebugSettings;
        private CheckBox chkFullBallData;
        private CheckBox chkEdgeFullDataLog;
        private CheckBox chkPVIFullDataLog;
        private GroupBox groupBoxMCM;
        private ComboBox comboBoxTargetType;
        private Label labelTargetType;
        private CheckBox chkHoleUniqueLogFiles;
        private CheckBox checkBoxInvertedSystem;
        private GroupBox groupBox2;
        private CheckBox chkEParamChk;
        private CheckBox chkShowMCM;
    }
}
