namespace AlbeNex.LR.ToolkitUI6
{
  partial class AdvLinearization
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
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabPageLinearization = new System.Windows.Forms.TabPage();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.chkPlotWaveform = new System.Windows.Forms.CheckBox();
      this.chkPlotIFM = new System.Windows.Forms.CheckBox();
      this.chkPlotStep = new System.Windows.Forms.CheckBox();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.chkOperationIterateInitialValue = new System.Windows.Forms.CheckBox();
      this.chkOperationIterateTimeConstant = new System.Windows.Forms.CheckBox();
      this.chkOperationLinearize = new System.Windows.Forms.CheckBox();
      this.lblPleaseWait = new System.Windows.Forms.Label();
      this.btnStart = new System.Windows.Forms.Button();
      this.txtStatus = new System.Windows.Forms.TextBox();
      this.label7 = new System.Windows.Forms.Label();
      this.txtCurIter = new System.Windows.Forms.TextBox();
      this.label4 = new System.Windows.Forms.Label();
      this.txtCurInTol = new System.Windows.Forms.TextBox();
      this.label5 = new System.Windows.Forms.Label();
      this.txtCurDev = new System.Windows.Forms.TextBox();
      this.label6 = new System.Windows.Forms.Label();
      this.txtMaxIter = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.txtInTolIter = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.txtGoalDev = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.tabPageLinearizationOptions = new System.Windows.Forms.TabPage();
      this.textBox7 = new System.Windows.Forms.TextBox();
      this.label18 = new System.Windows.Forms.Label();
      this.textBox8 = new System.Windows.Forms.TextBox();
      this.label19 = new System.Windows.Forms.Label();
      this.textBox1 = new System.Windows.Forms.TextBox();
      this.label12 = new System.Windows.Forms.Label();
      this.textBox2 = new System.Windows.Forms.TextBox();
      this.label13 = new System.Windows.Forms.Label();
      this.textBox3 = new System.Windows.Forms.TextBox();
      this.label14 = new System.Windows.Forms.Label();
      this.textBox4 = new System.Windows.Forms.TextBox();
      this.label15 = new System.Windows.Forms.Label();
      this.textBox5 = new System.Windows.Forms.TextBox();
      this.label16 = new System.Windows.Forms.Label();
      this.textBox6 = new System.Windows.Forms.TextBox();
      this.label17 = new System.Windows.Forms.Label();
      this.txtDwnSwpLng = new System.Windows.Forms.TextBox();
      this.label8 = new System.Windows.Forms.Label();
      this.txtDwnSwpTrig = new System.Windows.Forms.TextBox();
      this.label9 = new System.Windows.Forms.Label();
      this.txtUpSwpLng = new System.Windows.Forms.TextBox();
      this.label10 = new System.Windows.Forms.Label();
      this.txtUpSwpTrig = new System.Windows.Forms.TextBox();
      this.label11 = new System.Windows.Forms.Label();
      this.tabPageWaveformOptions = new System.Windows.Forms.TabPage();
      this.numDebugLevel = new System.Windows.Forms.NumericUpDown();
      this.label39 = new System.Windows.Forms.Label();
      this.textBox14 = new System.Windows.Forms.TextBox();
      this.label38 = new System.Windows.Forms.Label();
      this.textBox13 = new System.Windows.Forms.TextBox();
      this.label37 = new System.Windows.Forms.Label();
      this.chkFPGAEnabled = new System.Windows.Forms.CheckBox();
      this.txtFPGACodeFile = new System.Windows.Forms.TextBox();
      this.label36 = new System.Windows.Forms.Label();
      this.txtFPGAAddress = new System.Windows.Forms.TextBox();
      this.label34 = new System.Windows.Forms.Label();
      this.txtBoardRev = new System.Windows.Forms.TextBox();
      this.label35 = new System.Windows.Forms.Label();
      this.cboxDDCInChan = new System.Windows.Forms.ComboBox();
      this.txtDDCSettings = new System.Windows.Forms.TextBox();
      this.label31 = new System.Windows.Forms.Label();
      this.label32 = new System.Windows.Forms.Label();
      this.txtDDCMixFreq = new System.Windows.Forms.TextBox();
      this.label33 = new System.Windows.Forms.Label();
      this.txtDCValue = new System.Windows.Forms.TextBox();
      this.label30 = new System.Windows.Forms.Label();
      this.cboxWaveformSrc = new System.Windows.Forms.ComboBox();
      this.txtWaveformFile = new System.Windows.Forms.TextBox();
      this.label28 = new System.Windows.Forms.Label();
      this.label29 = new System.Windows.Forms.Label();
      this.txtWDwnSwpLng = new System.Windows.Forms.TextBox();
      this.label20 = new System.Windows.Forms.Label();
      this.txtWDwnSwpTrig = new System.Windows.Forms.TextBox();
      this.label21 = new System.Windows.Forms.Label();
      this.txtWUpSwpLng = new System.Windows.Forms.TextBox();
      this.label22 = new System.Windows.Forms.Label();
      this.txtWUpSwpTrig = new System.Windows.Forms.TextBox();
      this.label23 = new System.Windows.Forms.Label();
      this.tabPageStepResponse = new System.Windows.Forms.TabPage();
      this.buttonGenerate = new System.Windows.Forms.Button();
      this.txtSRStatus = new System.Windows.Forms.TextBox();
      this.label46 = new System.Windows.Forms.Label();
      this.chkSRPlotStep = new System.Windows.Forms.CheckBox();
      this.chkSRPlotIFM = new System.Windows.Forms.CheckBox();
      this.chkSRPlotWaveForm = new System.Windows.Forms.CheckBox();
      this.txtStepResponse = new System.Windows.Forms.TextBox();
      this.label45 = new System.Windows.Forms.Label();
      this.txtNumSteps = new System.Windows.Forms.TextBox();
      this.label44 = new System.Windows.Forms.Label();
      this.txtStepStride = new System.Windows.Forms.TextBox();
      this.label40 = new System.Windows.Forms.Label();
      this.txtStepLength = new System.Windows.Forms.TextBox();
      this.label41 = new System.Windows.Forms.Label();
      this.txtStepHeight = new System.Windows.Forms.TextBox();
      this.label42 = new System.Windows.Forms.Label();
      this.txtStartPos = new System.Windows.Forms.TextBox();
      this.label43 = new System.Windows.Forms.Label();
      this.tabPageWaveformOptionsMV300 = new System.Windows.Forms.TabPage();
      this.txtDCValueMV300 = new System.Windows.Forms.TextBox();
      this.label47 = new System.Windows.Forms.Label();
      this.cboxWaveformSrcMV300 = new System.Windows.Forms.ComboBox();
      this.txtWaveformFileMV300 = new System.Windows.Forms.TextBox();
      this.label48 = new System.Windows.Forms.Label();
      this.label49 = new System.Windows.Forms.Label();
      this.buttonClose = new System.Windows.Forms.Button();
      this.label24 = new System.Windows.Forms.Label();
      this.label25 = new System.Windows.Forms.Label();
      this.textBox9 = new System.Windows.Forms.TextBox();
      this.textBox10 = new System.Windows.Forms.TextBox();
      this.label26 = new System.Windows.Forms.Label();
      this.textBox11 = new System.Windows.Forms.TextBox();
      this.label27 = new System.Windows.Forms.Label();
      this.textBox12 = new System.Windows.Forms.TextBox();
      this.btnApply = new System.Windows.Forms.Button();
      this.tabControl1.SuspendLayout();
      this.tabPageLinearization.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.tabPageLinearizationOptions.SuspendLayout();
      this.tabPageWaveformOptions.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numDebugLevel)).BeginInit();
      this.tabPageStepResponse.SuspendLayout();
      this.tabPageWaveformOptionsMV300.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl1
      // 
      this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tabControl1.Controls.Add(this.tabPageLinearization);
      this.tabControl1.Controls.Add(this.tabPageLinearizationOptions);
      this.tabControl1.Controls.Add(this.tabPageWaveformOptions);
      this.tabControl1.Controls.Add(this.tabPageStepResponse);
      this.tabControl1.Controls.Add(this.tabPageWaveformOptionsMV300);
      this.tabControl1.Location = new System.Drawing.Point(9, 9);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(479, 452);
      this.tabControl1.TabIndex = 0;
      this.tabControl1.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl1_Selecting);
      // 
      // tabPageLinearization
      // 
      this.tabPageLinearization.Controls.Add(this.groupBox1);
      this.tabPageLinearization.Controls.Add(this.groupBox2);
      this.tabPageLinearization.Controls.Add(this.lblPleaseWait);
      this.tabPageLinearization.Controls.Add(this.btnStart);
      this.tabPageLinearization.Controls.Add(this.txtStatus);
      this.tabPageLinearization.Controls.Add(this.label7);
      this.tabPageLinearization.Controls.Add(this.txtCurIter);
      this.tabPageLinearization.Controls.Add(this.label4);
      this.tabPageLinearization.Controls.Add(this.txtCurInTol);
      this.tabPageLinearization.Controls.Add(this.label5);
      this.tabPageLinearization.Controls.Add(this.txtCurDev);
      this.tabPageLinearization.Controls.Add(this.label6);
      this.tabPageLinearization.Controls.Add(this.txtMaxIter);
      this.tabPageLinearization.Controls.Add(this.label3);
      this.tabPageLinearization.Controls.Add(this.txtInTolIter);
      this.tabPageLinearization.Controls.Add(this.label2);
      this.tabPageLinearization.Controls.Add(this.txtGoalDev);
      this.tabPageLinearization.Controls.Add(this.label1);
      this.tabPageLinearization.Location = new System.Drawing.Point(4, 22);
      this.tabPageLinearization.Name = "tabPageLinearization";
      this.tabPageLinearization.Padding = new System.Windows.Forms.Padding(3);
      this.tabPageLinearization.Size = new System.Drawing.Size(471, 426);
      this.tabPageLinearization.TabIndex = 0;
      this.tabPageLinearization.Text = "Linearization";
      this.tabPageLinearization.UseVisualStyleBackColor = true;
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.chkPlotWaveform);
      this.groupBox1.Controls.Add(this.chkPlotIFM);
      this.groupBox1.Controls.Add(this.chkPlotStep);
      this.groupBox1.Location = new System.Drawing.Point(229, 101);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(216, 98);
      this.groupBox1.TabIndex = 40;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Plot";
      // 
      // chkPlotWaveform
      // 
      this.chkPlotWaveform.AutoSize = true;
      this.chkPlotWaveform.Location = new System.Drawing.Point(12, 19);
      this.chkPlotWaveform.Name = "chkPlotWaveform";
      this.chkPlotWaveform.Size = new System.Drawing.Size(75, 17);
      this.chkPlotWaveform.TabIndex = 51;
      this.chkPlotWaveform.Text = "Waveform";
      this.chkPlotWaveform.UseVisualStyleBackColor = true;
      this.chkPlotWaveform.CheckedChanged += new System.EventHandler(this.chkPlotWaveform_CheckedChanged);
      // 
      // chkPlotIFM
      // 
      this.chkPlotIFM.AutoSize = true;
      this.chkPlotIFM.Location = new System.Drawing.Point(12, 42);
      this.chkPlotIFM.Name = "chkPlotIFM";
      this.chkPlotIFM.Size = new System.Drawing.Size(44, 17);
      this.chkPlotIFM.TabIndex = 52;
      this.chkPlotIFM.Text = "IFM";
      this.chkPlotIFM.UseVisualStyleBackColor = true;
      this.chkPlotIFM.CheckedChanged += new System.EventHandler(this.chkPlotIFM_CheckedChanged);
      // 
      // chkPlotStep
      // 
      this.chkPlotStep.AutoSize = true;
      this.chkPlotStep.Location = new System.Drawing.Point(12, 65);
      this.chkPlotStep.Name = "chkPlotStep";
      this.chkPlotStep.Size = new System.Drawing.Size(48, 17);
      this.chkPlotStep.TabIndex = 53;
      this.chkPlotStep.Text = "Step";
      this.chkPlotStep.UseVisualStyleBackColor = true;
      this.chkPlotStep.CheckedChanged += new System.EventHandler(this.chkPlotStep_CheckedChanged);
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.chkOperationIterateInitialValue);
      this.groupBox2.Controls.Add(this.chkOperationIterateTimeConstant);
      this.groupBox2.Controls.Add(this.chkOperationLinearize);
      this.groupBox2.Location = new System.Drawing.Point(14, 101);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(209, 98);
      this.groupBox2.TabIndex = 58;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "Operations";
      // 
      // chkOperationIterateInitialValue
      // 
      this.chkOperationIterateInitialValue.AutoSize = true;
      this.chkOperationIterateInitialValue.Location = new System.Drawing.Point(16, 19);
      this.chkOperationIterateInitialValue.Name = "chkOperationIterateInitialValue";
      this.chkOperationIterateInitialValue.Size = new System.Drawing.Size(113, 17);
      this.chkOperationIterateInitialValue.TabIndex = 32;
      this.chkOperationIterateInitialValue.Text = "Iterate Initial Value";
      this.chkOperationIterateInitialValue.UseVisualStyleBackColor = true;
      // 
      // chkOperationIterateTimeConstant
      // 
      this.chkOperationIterateTimeConstant.AutoSize = true;
      this.chkOperationIterateTimeConstant.Location = new System.Drawing.Point(16, 42);
      this.chkOperationIterateTimeConstant.Name = "chkOperationIterateTimeConstant";
      this.chkOperationIterateTimeConstant.Size = new System.Drawing.Size(127, 17);
      this.chkOperationIterateTimeConstant.TabIndex = 33;
      this.chkOperationIterateTimeConstant.Text = "Iterate Time Constant";
      this.chkOperationIterateTimeConstant.UseVisualStyleBackColor = true;
      // 
      // chkOperationLinearize
      // 
      this.chkOperationLinearize.AutoSize = true;
      this.chkOperationLinearize.Location = new System.Drawing.Point(16, 65);
      this.chkOperationLinearize.Name = "chkOperationLinearize";
      this.chkOperationLinearize.Size = new System.Drawing.Size(68, 17);
      this.chkOperationLinearize.TabIndex = 34;
      this.chkOperationLinearize.Text = "Linearize";
      this.chkOperationLinearize.UseVisualStyleBackColor = true;
      // 
      // lblPleaseWait
      // 
      this.lblPleaseWait.AutoSize = true;
      this.lblPleaseWait.Location = new System.Drawing.Point(70, 237);
      this.lblPleaseWait.Name = "lblPleaseWait";
      this.lblPleaseWait.Size = new System.Drawing.Size(298, 13);
      this.lblPleaseWait.TabIndex = 57;
      this.lblPleaseWait.Text = "Please wait while the CLR performs the linearization process...";
      this.lblPleaseWait.Visible = false;
      // 
      // btnStart
      // 
      this.btnStart.Location = new System.Drawing.Point(343, 265);
      this.btnStart.Name = "btnStart";
      this.btnStart.Size = new System.Drawing.Size(93, 29);
      this.btnStart.TabIndex = 56;
      this.btnStart.Text = "Start";
      this.btnStart.UseVisualStyleBackColor = true;
      this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
      // 
      // txtStatus
      // 
      this.txtStatus.Location = new System.Drawing.Point(75, 205);
      this.txtStatus.Name = "txtStatus";
      this.txtStatus.ReadOnly = true;
      this.txtStatus.Size = new System.Drawing.Size(361, 20);
      this.txtStatus.TabIndex = 55;
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(32, 208);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(37, 13);
      this.label7.TabIndex = 54;
      this.label7.Text = "Status";
      // 
      // txtCurIter
      // 
      this.txtCurIter.Location = new System.Drawing.Point(357, 65);
      this.txtCurIter.Name = "txtCurIter";
      this.txtCurIter.ReadOnly = true;
      this.txtCurIter.Size = new System.Drawing.Size(100, 20);
      this.txtCurIter.TabIndex = 50;
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(238, 68);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(82, 13);
      this.label4.TabIndex = 49;
      this.label4.Text = "Current Iteration";
      // 
      // txtCurInTol
      // 
      this.txtCurInTol.Location = new System.Drawing.Point(357, 39);
      this.txtCurInTol.Name = "txtCurInTol";
      this.txtCurInTol.ReadOnly = true;
      this.txtCurInTol.Size = new System.Drawing.Size(100, 20);
      this.txtCurInTol.TabIndex = 48;
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(238, 42);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(100, 13);
      this.label5.TabIndex = 47;
      this.label5.Text = "Current In-tolerance";
      // 
      // txtCurDev
      // 
      this.txtCurDev.Location = new System.Drawing.Point(357, 13);
      this.txtCurDev.Name = "txtCurDev";
      this.txtCurDev.ReadOnly = true;
      this.txtCurDev.Size = new System.Drawing.Size(100, 20);
      this.txtCurDev.TabIndex = 46;
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(238, 16);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(118, 13);
      this.label6.TabIndex = 45;
      this.label6.Text = "Current Deviation (KHz)";
      // 
      // txtMaxIter
      // 
      this.txtMaxIter.Location = new System.Drawing.Point(123, 65);
      this.txtMaxIter.Name = "txtMaxIter";
      this.txtMaxIter.Size = new System.Drawing.Size(100, 20);
      this.txtMaxIter.TabIndex = 44;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(11, 68);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(97, 13);
      this.label3.TabIndex = 43;
      this.label3.Text = "Maximum Iterations";
      // 
      // txtInTolIter
      // 
      this.txtInTolIter.Location = new System.Drawing.Point(123, 39);
      this.txtInTolIter.Name = "txtInTolIter";
      this.txtInTolIter.Size = new System.Drawing.Size(100, 20);
      this.txtInTolIter.TabIndex = 42;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(11, 42);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(109, 13);
      this.label2.TabIndex = 41;
      this.label2.Text = "In-tolerance Iterations";
      // 
      // txtGoalDev
      // 
      this.txtGoalDev.Location = new System.Drawing.Point(123, 13);
      this.txtGoalDev.Name = "txtGoalDev";
      this.txtGoalDev.Size = new System.Drawing.Size(100, 20);
      this.txtGoalDev.TabIndex = 40;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(11, 16);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(106, 13);
      this.label1.TabIndex = 39;
      this.label1.Text = "Goal Deviation (KHz)";
      // 
      // tabPageLinearizationOptions
      // 
      this.tabPageLinearizationOptions.Controls.Add(this.textBox7);
      this.tabPageLinearizationOptions.Controls.Add(this.label18);
      this.tabPageLinearizationOptions.Controls.Add(this.textBox8);
      this.tabPageLinearizationOptions.Controls.Add(this.label19);
      this.tabPageLinearizationOptions.Controls.Add(this.textBox1);
      this.tabPageLinearizationOptions.Controls.Add(this.label12);
      this.tabPageLinearizationOptions.Controls.Add(this.textBox2);
      this.tabPageLinearizationOptions.Controls.Add(this.label13);
      this.tabPageLinearizationOptions.Controls.Add(this.textBox3);
      this.tabPageLinearizationOptions.Controls.Add(this.label14);
      this.tabPageLinearizationOptions.Controls.Add(this.textBox4);
      this.tabPageLinearizationOptions.Controls.Add(this.label15);
      this.tabPageLinearizationOptions.Controls.Add(this.textBox5);
      this.tabPageLinearizationOptions.Controls.Add(this.label16);
      this.tabPageLinearizationOptions.Controls.Add(this.textBox6);
      this.tabPageLinearizationOptions.Controls.Add(this.label17);
      this.tabPageLinearizationOptions.Controls.Add(this.txtDwnSwpLng);
      this.tabPageLinearizationOptions.Controls.Add(this.label8);
      this.tabPageLinearizationOptions.Controls.Add(this.txtDwnSwpTrig);
      this.tabPageLinearizationOptions.Controls.Add(this.label9);
      this.tabPageLinearizationOptions.Controls.Add(this.txtUpSwpLng);
      this.tabPageLinearizationOptions.Controls.Add(this.label10);
      this.tabPageLinearizationOptions.Controls.Add(this.txtUpSwpTrig);
      this.tabPageLinearizationOptions.Controls.Add(this.label11);
      this.tabPageLinearizationOptions.Location = new System.Drawing.Point(4, 22);
      this.tabPageLinearizationOptions.Name = "tabPageLinearizationOptions";
      this.tabPageLinearizationOptions.Padding = new System.Windows.Forms.Padding(3);
      this.tabPageLinearizationOptions.Size = new System.Drawing.Size(471, 426);
      this.tabPageLinearizationOptions.TabIndex = 1;
      this.tabPageLinearizationOptions.Text = "Linearization Options";
      this.tabPageLinearizationOptions.UseVisualStyleBackColor = true;
      // 
      // textBox7
      // 
      this.textBox7.Location = new System.Drawing.Point(124, 213);
      this.textBox7.Name = "textBox7";
      this.textBox7.Size = new System.Drawing.Size(334, 20);
      this.textBox7.TabIndex = 72;
      // 
      // label18
      // 
      this.label18.AutoSize = true;
      this.label18.Location = new System.Drawing.Point(37, 213);
      this.label18.Name = "label18";
      this.label18.Size = new System.Drawing.Size(81, 13);
      this.label18.TabIndex = 71;
      this.label18.Text = "Waveform Filter";
      this.label18.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // textBox8
      // 
      this.textBox8.Location = new System.Drawing.Point(124, 187);
      this.textBox8.Name = "textBox8";
      this.textBox8.Size = new System.Drawing.Size(334, 20);
      this.textBox8.TabIndex = 70;
      this.textBox8.TextChanged += new System.EventHandler(this.textBox8_TextChanged);
      // 
      // label19
      // 
      this.label19.AutoSize = true;
      this.label19.Location = new System.Drawing.Point(38, 190);
      this.label19.Name = "label19";
      this.label19.Size = new System.Drawing.Size(80, 13);
      this.label19.TabIndex = 69;
      this.label19.Text = "Step Response";
      this.label19.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // textBox1
      // 
      this.textBox1.Location = new System.Drawing.Point(358, 138);
      this.textBox1.Name = "textBox1";
      this.textBox1.Size = new System.Drawing.Size(100, 20);
      this.textBox1.TabIndex = 68;
      // 
      // label12
      // 
      this.label12.AutoSize = true;
      this.label12.Location = new System.Drawing.Point(245, 141);
      this.label12.Name = "label12";
      this.label12.Size = new System.Drawing.Size(107, 13);
      this.label12.TabIndex = 67;
      this.label12.Text = "IFM Box Filter Length";
      this.label12.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // textBox2
      // 
      this.textBox2.Location = new System.Drawing.Point(358, 112);
      this.textBox2.Name = "textBox2";
      this.textBox2.Size = new System.Drawing.Size(100, 20);
      this.textBox2.TabIndex = 66;
      // 
      // label13
      // 
      this.label13.AutoSize = true;
      this.label13.Location = new System.Drawing.Point(258, 115);
      this.label13.Name = "label13";
      this.label13.Size = new System.Drawing.Size(94, 13);
      this.label13.TabIndex = 65;
      this.label13.Text = "Phase Est. Length";
      this.label13.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // textBox3
      // 
      this.textBox3.Location = new System.Drawing.Point(358, 86);
      this.textBox3.Name = "textBox3";
      this.textBox3.Size = new System.Drawing.Size(100, 20);
      this.textBox3.TabIndex = 64;
      // 
      // label14
      // 
      this.label14.AutoSize = true;
      this.label14.Location = new System.Drawing.Point(240, 89);
      this.label14.Name = "label14";
      this.label14.Size = new System.Drawing.Size(112, 13);
      this.label14.TabIndex = 63;
      this.label14.Text = "Aux. Inverse Iterations";
      this.label14.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // textBox4
      // 
      this.textBox4.Location = new System.Drawing.Point(124, 138);
      this.textBox4.Name = "textBox4";
      this.textBox4.Size = new System.Drawing.Size(100, 20);
      this.textBox4.TabIndex = 62;
      // 
      // label15
      // 
      this.label15.AutoSize = true;
      this.label15.Location = new System.Drawing.Point(42, 141);
      this.label15.Name = "label15";
      this.label15.Size = new System.Drawing.Size(76, 13);
      this.label15.TabIndex = 61;
      this.label15.Text = "IFM Averaging";
      this.label15.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // textBox5
      // 
      this.textBox5.Location = new System.Drawing.Point(124, 112);
      this.textBox5.Name = "textBox5";
      this.textBox5.Size = new System.Drawing.Size(100, 20);
      this.textBox5.TabIndex = 60;
      // 
      // label16
      // 
      this.label16.AutoSize = true;
      this.label16.Location = new System.Drawing.Point(69, 115);
      this.label16.Name = "label16";
      this.label16.Size = new System.Drawing.Size(49, 13);
      this.label16.TabIndex = 59;
      this.label16.Text = "Stacking";
      this.label16.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // textBox6
      // 
      this.textBox6.Location = new System.Drawing.Point(124, 86);
      this.textBox6.Name = "textBox6";
      this.textBox6.Size = new System.Drawing.Size(100, 20);
      this.textBox6.TabIndex = 58;
      // 
      // label17
      // 
      this.label17.AutoSize = true;
      this.label17.Location = new System.Drawing.Point(61, 89);
      this.label17.Name = "label17";
      this.label17.Size = new System.Drawing.Size(57, 13);
      this.label17.TabIndex = 57;
      this.label17.Text = "Error Norm";
      this.label17.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtDwnSwpLng
      // 
      this.txtDwnSwpLng.Location = new System.Drawing.Point(358, 37);
      this.txtDwnSwpLng.Name = "txtDwnSwpLng";
      this.txtDwnSwpLng.Size = new System.Drawing.Size(100, 20);
      this.txtDwnSwpLng.TabIndex = 56;
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(245, 40);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(107, 13);
      this.label8.TabIndex = 55;
      this.label8.Text = "Down Sweep Length";
      this.label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtDwnSwpTrig
      // 
      this.txtDwnSwpTrig.Location = new System.Drawing.Point(358, 11);
      this.txtDwnSwpTrig.Name = "txtDwnSwpTrig";
      this.txtDwnSwpTrig.Size = new System.Drawing.Size(100, 20);
      this.txtDwnSwpTrig.TabIndex = 54;
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.Location = new System.Drawing.Point(245, 14);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(107, 13);
      this.label9.TabIndex = 53;
      this.label9.Text = "Down Sweep Trigger";
      this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtUpSwpLng
      // 
      this.txtUpSwpLng.Location = new System.Drawing.Point(124, 37);
      this.txtUpSwpLng.Name = "txtUpSwpLng";
      this.txtUpSwpLng.Size = new System.Drawing.Size(100, 20);
      this.txtUpSwpLng.TabIndex = 52;
      // 
      // label10
      // 
      this.label10.AutoSize = true;
      this.label10.Location = new System.Drawing.Point(25, 40);
      this.label10.Name = "label10";
      this.label10.Size = new System.Drawing.Size(93, 13);
      this.label10.TabIndex = 51;
      this.label10.Text = "Up Sweep Length";
      this.label10.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtUpSwpTrig
      // 
      this.txtUpSwpTrig.Location = new System.Drawing.Point(124, 11);
      this.txtUpSwpTrig.Name = "txtUpSwpTrig";
      this.txtUpSwpTrig.Size = new System.Drawing.Size(100, 20);
      this.txtUpSwpTrig.TabIndex = 50;
      // 
      // label11
      // 
      this.label11.AutoSize = true;
      this.label11.Location = new System.Drawing.Point(25, 14);
      this.label11.Name = "label11";
      this.label11.Size = new System.Drawing.Size(93, 13);
      this.label11.TabIndex = 49;
      this.label11.Text = "Up Sweep Trigger";
      this.label11.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // tabPageWaveformOptions
      // 
      this.tabPageWaveformOptions.Controls.Add(this.numDebugLevel);
      this.tabPageWaveformOptions.Controls.Add(this.label39);
      this.tabPageWaveformOptions.Controls.Add(this.textBox14);
      this.tabPageWaveformOptions.Controls.Add(this.label38);
      this.tabPageWaveformOptions.Controls.Add(this.textBox13);
      this.tabPageWaveformOptions.Controls.Add(this.label37);
      this.tabPageWaveformOptions.Controls.Add(this.chkFPGAEnabled);
      this.tabPageWaveformOptions.Controls.Add(this.txtFPGACodeFile);
      this.tabPageWaveformOptions.Controls.Add(this.label36);
      this.tabPageWaveformOptions.Controls.Add(this.txtFPGAAddress);
      this.tabPageWaveformOptions.Controls.Add(this.label34);
      this.tabPageWaveformOptions.Controls.Add(this.txtBoardRev);
      this.tabPageWaveformOptions.Controls.Add(this.label35);
      this.tabPageWaveformOptions.Controls.Add(this.cboxDDCInChan);
      this.tabPageWaveformOptions.Controls.Add(this.txtDDCSettings);
      this.tabPageWaveformOptions.Controls.Add(this.label31);
      this.tabPageWaveformOptions.Controls.Add(this.label32);
      this.tabPageWaveformOptions.Controls.Add(this.txtDDCMixFreq);
      this.tabPageWaveformOptions.Controls.Add(this.label33);
      this.tabPageWaveformOptions.Controls.Add(this.txtDCValue);
      this.tabPageWaveformOptions.Controls.Add(this.label30);
      this.tabPageWaveformOptions.Controls.Add(this.cboxWaveformSrc);
      this.tabPageWaveformOptions.Controls.Add(this.txtWaveformFile);
      this.tabPageWaveformOptions.Controls.Add(this.label28);
      this.tabPageWaveformOptions.Controls.Add(this.label29);
      this.tabPageWaveformOptions.Controls.Add(this.txtWDwnSwpLng);
      this.tabPageWaveformOptions.Controls.Add(this.label20);
      this.tabPageWaveformOptions.Controls.Add(this.txtWDwnSwpTrig);
      this.tabPageWaveformOptions.Controls.Add(this.label21);
      this.tabPageWaveformOptions.Controls.Add(this.txtWUpSwpLng);
      this.tabPageWaveformOptions.Controls.Add(this.label22);
      this.tabPageWaveformOptions.Controls.Add(this.txtWUpSwpTrig);
      this.tabPageWaveformOptions.Controls.Add(this.label23);
      this.tabPageWaveformOptions.Location = new System.Drawing.Point(4, 22);
      this.tabPageWaveformOptions.Name = "tabPageWaveformOptions";
      this.tabPageWaveformOptions.Size = new System.Drawing.Size(471, 426);
      this.tabPageWaveformOptions.TabIndex = 2;
      this.tabPageWaveformOptions.Text = "Waveform Options";
      this.tabPageWaveformOptions.UseVisualStyleBackColor = true;
      // 
      // numDebugLevel
      // 
      this.numDebugLevel.Location = new System.Drawing.Point(125, 396);
      this.numDebugLevel.Name = "numDebugLevel";
      this.numDebugLevel.Size = new System.Drawing.Size(99, 20);
      this.numDebugLevel.TabIndex = 89;
      // 
      // label39
      // 
      this.label39.AutoSize = true;
      this.label39.Location = new System.Drawing.Point(47, 398);
      this.label39.Name = "label39";
      this.label39.Size = new System.Drawing.Size(68, 13);
      this.label39.TabIndex = 88;
      this.label39.Text = "Debug Level";
      this.label39.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // textBox14
      // 
      this.textBox14.Location = new System.Drawing.Point(123, 368);
      this.textBox14.Name = "textBox14";
      this.textBox14.Size = new System.Drawing.Size(335, 20);
      this.textBox14.TabIndex = 87;
      // 
      // label38
      // 
      this.label38.AutoSize = true;
      this.label38.Location = new System.Drawing.Point(46, 371);
      this.label38.Name = "label38";
      this.label38.Size = new System.Drawing.Size(72, 13);
      this.label38.TabIndex = 86;
      this.label38.Text = "DSP Map File";
      this.label38.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // textBox13
      // 
      this.textBox13.Location = new System.Drawing.Point(123, 342);
      this.textBox13.Name = "textBox13";
      this.textBox13.Size = new System.Drawing.Size(335, 20);
      this.textBox13.TabIndex = 85;
      // 
      // label37
      // 
      this.label37.AutoSize = true;
      this.label37.Location = new System.Drawing.Point(37, 345);
      this.label37.Name = "label37";
      this.label37.Size = new System.Drawing.Size(80, 13);
      this.label37.TabIndex = 84;
      this.label37.Text = "DSP Image File";
      this.label37.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // chkFPGAEnabled
      // 
      this.chkFPGAEnabled.AutoSize = true;
      this.chkFPGAEnabled.Location = new System.Drawing.Point(358, 252);
      this.chkFPGAEnabled.Name = "chkFPGAEnabled";
      this.chkFPGAEnabled.Size = new System.Drawing.Size(96, 17);
      this.chkFPGAEnabled.TabIndex = 83;
      this.chkFPGAEnabled.Text = "FPGA Enabled";
      this.chkFPGAEnabled.UseVisualStyleBackColor = true;
      this.chkFPGAEnabled.CheckedChanged += new System.EventHandler(this.chkFPGAEnabled_CheckedChanged);
      // 
      // txtFPGACodeFile
      // 
      this.txtFPGACodeFile.Location = new System.Drawing.Point(123, 302);
      this.txtFPGACodeFile.Name = "txtFPGACodeFile";
      this.txtFPGACodeFile.Size = new System.Drawing.Size(335, 20);
      this.txtFPGACodeFile.TabIndex = 82;
      // 
      // label36
      // 
      this.label36.AutoSize = true;
      this.label36.Location = new System.Drawing.Point(35, 305);
      this.label36.Name = "label36";
      this.label36.Size = new System.Drawing.Size(82, 13);
      this.label36.TabIndex = 81;
      this.label36.Text = "FPGA Code File";
      this.label36.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtFPGAAddress
      // 
      this.txtFPGAAddress.Location = new System.Drawing.Point(123, 276);
      this.txtFPGAAddress.Name = "txtFPGAAddress";
      this.txtFPGAAddress.Size = new System.Drawing.Size(100, 20);
      this.txtFPGAAddress.TabIndex = 80;
      // 
      // label34
      // 
      this.label34.AutoSize = true;
      this.label34.Location = new System.Drawing.Point(35, 279);
      this.label34.Name = "label34";
      this.label34.Size = new System.Drawing.Size(82, 13);
      this.label34.TabIndex = 79;
      this.label34.Text = "FPGA Adddress";
      this.label34.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtBoardRev
      // 
      this.txtBoardRev.Location = new System.Drawing.Point(123, 250);
      this.txtBoardRev.Name = "txtBoardRev";
      this.txtBoardRev.Size = new System.Drawing.Size(100, 20);
      this.txtBoardRev.TabIndex = 78;
      // 
      // label35
      // 
      this.label35.AutoSize = true;
      this.label35.Location = new System.Drawing.Point(38, 253);
      this.label35.Name = "label35";
      this.label35.Size = new System.Drawing.Size(79, 13);
      this.label35.TabIndex = 77;
      this.label35.Text = "Board Revision";
      this.label35.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // cboxDDCInChan
      // 
      this.cboxDDCInChan.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cboxDDCInChan.FormattingEnabled = true;
      this.cboxDDCInChan.Items.AddRange(new object[] {
            "Reference Arm",
            "LO 2",
            "LO 3",
            "Reserved",
            "6.25 MHz",
            "3.125 MHz",
            "Reserved",
            "Reserved"});
      this.cboxDDCInChan.Location = new System.Drawing.Point(123, 184);
      this.cboxDDCInChan.Name = "cboxDDCInChan";
      this.cboxDDCInChan.Size = new System.Drawing.Size(125, 21);
      this.cboxDDCInChan.TabIndex = 76;
      // 
      // txtDDCSettings
      // 
      this.txtDDCSettings.Location = new System.Drawing.Point(124, 211);
      this.txtDDCSettings.Name = "txtDDCSettings";
      this.txtDDCSettings.Size = new System.Drawing.Size(334, 20);
      this.txtDDCSettings.TabIndex = 75;
      // 
      // label31
      // 
      this.label31.AutoSize = true;
      this.label31.Location = new System.Drawing.Point(47, 214);
      this.label31.Name = "label31";
      this.label31.Size = new System.Drawing.Size(71, 13);
      this.label31.TabIndex = 74;
      this.label31.Text = "DDC Settings";
      this.label31.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // label32
      // 
      this.label32.AutoSize = true;
      this.label32.Location = new System.Drawing.Point(18, 187);
      this.label32.Name = "label32";
      this.label32.Size = new System.Drawing.Size(99, 13);
      this.label32.TabIndex = 73;
      this.label32.Text = "DDC Input Channel";
      this.label32.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtDDCMixFreq
      // 
      this.txtDDCMixFreq.Location = new System.Drawing.Point(124, 157);
      this.txtDDCMixFreq.Name = "txtDDCMixFreq";
      this.txtDDCMixFreq.Size = new System.Drawing.Size(100, 20);
      this.txtDDCMixFreq.TabIndex = 72;
      // 
      // label33
      // 
      this.label33.AutoSize = true;
      this.label33.Location = new System.Drawing.Point(3, 160);
      this.label33.Name = "label33";
      this.label33.Size = new System.Drawing.Size(116, 13);
      this.label33.TabIndex = 71;
      this.label33.Text = "DDC Mixing Frequency";
      this.label33.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtDCValue
      // 
      this.txtDCValue.Location = new System.Drawing.Point(124, 117);
      this.txtDCValue.Name = "txtDCValue";
      this.txtDCValue.Size = new System.Drawing.Size(100, 20);
      this.txtDCValue.TabIndex = 70;
      // 
      // label30
      // 
      this.label30.AutoSize = true;
      this.label30.Location = new System.Drawing.Point(66, 120);
      this.label30.Name = "label30";
      this.label30.Size = new System.Drawing.Size(52, 13);
      this.label30.TabIndex = 69;
      this.label30.Text = "DC Value";
      this.label30.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // cboxWaveformSrc
      // 
      this.cboxWaveformSrc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cboxWaveformSrc.FormattingEnabled = true;
      this.cboxWaveformSrc.Items.AddRange(new object[] {
            "File",
            "DC Value"});
      this.cboxWaveformSrc.Location = new System.Drawing.Point(123, 64);
      this.cboxWaveformSrc.Name = "cboxWaveformSrc";
      this.cboxWaveformSrc.Size = new System.Drawing.Size(125, 21);
      this.cboxWaveformSrc.TabIndex = 68;
      this.cboxWaveformSrc.SelectedIndexChanged += new System.EventHandler(this.cboxWaveformSrc_SelectedIndexChanged);
      // 
      // txtWaveformFile
      // 
      this.txtWaveformFile.Location = new System.Drawing.Point(124, 91);
      this.txtWaveformFile.Name = "txtWaveformFile";
      this.txtWaveformFile.Size = new System.Drawing.Size(334, 20);
      this.txtWaveformFile.TabIndex = 67;
      // 
      // label28
      // 
      this.label28.AutoSize = true;
      this.label28.Location = new System.Drawing.Point(43, 94);
      this.label28.Name = "label28";
      this.label28.Size = new System.Drawing.Size(75, 13);
      this.label28.TabIndex = 66;
      this.label28.Text = "Waveform File";
      this.label28.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // label29
      // 
      this.label29.AutoSize = true;
      this.label29.Location = new System.Drawing.Point(25, 68);
      this.label29.Name = "label29";
      this.label29.Size = new System.Drawing.Size(93, 13);
      this.label29.TabIndex = 65;
      this.label29.Text = "Waveform Source";
      this.label29.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtWDwnSwpLng
      // 
      this.txtWDwnSwpLng.Location = new System.Drawing.Point(358, 37);
      this.txtWDwnSwpLng.Name = "txtWDwnSwpLng";
      this.txtWDwnSwpLng.Size = new System.Drawing.Size(100, 20);
      this.txtWDwnSwpLng.TabIndex = 64;
      // 
      // label20
      // 
      this.label20.AutoSize = true;
      this.label20.Location = new System.Drawing.Point(245, 40);
      this.label20.Name = "label20";
      this.label20.Size = new System.Drawing.Size(107, 13);
      this.label20.TabIndex = 63;
      this.label20.Text = "Down Sweep Length";
      this.label20.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtWDwnSwpTrig
      // 
      this.txtWDwnSwpTrig.Location = new System.Drawing.Point(358, 11);
      this.txtWDwnSwpTrig.Name = "txtWDwnSwpTrig";
      this.txtWDwnSwpTrig.Size = new System.Drawing.Size(100, 20);
      this.txtWDwnSwpTrig.TabIndex = 62;
      // 
      // label21
      // 
      this.label21.AutoSize = true;
      this.label21.Location = new System.Drawing.Point(245, 14);
      this.label21.Name = "label21";
      this.label21.Size = new System.Drawing.Size(107, 13);
      this.label21.TabIndex = 61;
      this.label21.Text = "Down Sweep Trigger";
      this.label21.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtWUpSwpLng
      // 
      this.txtWUpSwpLng.Location = new System.Drawing.Point(124, 37);
      this.txtWUpSwpLng.Name = "txtWUpSwpLng";
      this.txtWUpSwpLng.Size = new System.Drawing.Size(100, 20);
      this.txtWUpSwpLng.TabIndex = 60;
      // 
      // label22
      // 
      this.label22.AutoSize = true;
      this.label22.Location = new System.Drawing.Point(25, 40);
      this.label22.Name = "label22";
      this.label22.Size = new System.Drawing.Size(93, 13);
      this.label22.TabIndex = 59;
      this.label22.Text = "Up Sweep Length";
      this.label22.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtWUpSwpTrig
      // 
      this.txtWUpSwpTrig.Location = new System.Drawing.Point(124, 11);
      this.txtWUpSwpTrig.Name = "txtWUpSwpTrig";
      this.txtWUpSwpTrig.Size = new System.Drawing.Size(100, 20);
      this.txtWUpSwpTrig.TabIndex = 58;
      // 
      // label23
      // 
      this.label23.AutoSize = true;
      this.label23.Location = new System.Drawing.Point(25, 14);
      this.label23.Name = "label23";
      this.label23.Size = new System.Drawing.Size(93, 13);
      this.label23.TabIndex = 57;
      this.label23.Text = "Up Sweep Trigger";
      this.label23.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // tabPageStepResponse
      // 
      this.tabPageStepResponse.Controls.Add(this.buttonGenerate);
      this.tabPageStepResponse.Controls.Add(this.txtSRStatus);
      this.tabPageStepResponse.Controls.Add(this.label46);
      this.tabPageStepResponse.Controls.Add(this.chkSRPlotStep);
      this.tabPageStepResponse.Controls.Add(this.chkSRPlotIFM);
      this.tabPageStepResponse.Controls.Add(this.chkSRPlotWaveForm);
      this.tabPageStepResponse.Controls.Add(this.txtStepResponse);
      this.tabPageStepResponse.Controls.Add(this.label45);
      this.tabPageStepResponse.Controls.Add(this.txtNumSteps);
      this.tabPageStepResponse.Controls.Add(this.label44);
      this.tabPageStepResponse.Controls.Add(this.txtStepStride);
      this.tabPageStepResponse.Controls.Add(this.label40);
      this.tabPageStepResponse.Controls.Add(this.txtStepLength);
      this.tabPageStepResponse.Controls.Add(this.label41);
      this.tabPageStepResponse.Controls.Add(this.txtStepHeight);
      this.tabPageStepResponse.Controls.Add(this.label42);
      this.tabPageStepResponse.Controls.Add(this.txtStartPos);
      this.tabPageStepResponse.Controls.Add(this.label43);
      this.tabPageStepResponse.Location = new System.Drawing.Point(4, 22);
      this.tabPageStepResponse.Name = "tabPageStepResponse";
      this.tabPageStepResponse.Size = new System.Drawing.Size(471, 426);
      this.tabPageStepResponse.TabIndex = 3;
      this.tabPageStepResponse.Text = "Step Response";
      this.tabPageStepResponse.UseVisualStyleBackColor = true;
      // 
      // buttonGenerate
      // 
      this.buttonGenerate.AllowDrop = true;
      this.buttonGenerate.Location = new System.Drawing.Point(365, 199);
      this.buttonGenerate.Name = "buttonGenerate";
      this.buttonGenerate.Size = new System.Drawing.Size(93, 29);
      this.buttonGenerate.TabIndex = 74;
      this.buttonGenerate.Text = "Generate";
      this.buttonGenerate.UseVisualStyleBackColor = true;
      this.buttonGenerate.Click += new System.EventHandler(this.buttonGenerate_Click);
      // 
      // txtSRStatus
      // 
      this.txtSRStatus.Location = new System.Drawing.Point(124, 163);
      this.txtSRStatus.Name = "txtSRStatus";
      this.txtSRStatus.ReadOnly = true;
      this.txtSRStatus.Size = new System.Drawing.Size(334, 20);
      this.txtSRStatus.TabIndex = 73;
      // 
      // label46
      // 
      this.label46.AutoSize = true;
      this.label46.Location = new System.Drawing.Point(81, 166);
      this.label46.Name = "label46";
      this.label46.Size = new System.Drawing.Size(37, 13);
      this.label46.TabIndex = 72;
      this.label46.Text = "Status";
      // 
      // chkSRPlotStep
      // 
      this.chkSRPlotStep.AutoSize = true;
      this.chkSRPlotStep.Location = new System.Drawing.Point(304, 132);
      this.chkSRPlotStep.Name = "chkSRPlotStep";
      this.chkSRPlotStep.Size = new System.Drawing.Size(69, 17);
      this.chkSRPlotStep.TabIndex = 71;
      this.chkSRPlotStep.Text = "Plot Step";
      this.chkSRPlotStep.UseVisualStyleBackColor = true;
      this.chkSRPlotStep.CheckedChanged += new System.EventHandler(this.chkSRPlotStep_CheckedChanged);
      // 
      // chkSRPlotIFM
      // 
      this.chkSRPlotIFM.AutoSize = true;
      this.chkSRPlotIFM.Location = new System.Drawing.Point(219, 132);
      this.chkSRPlotIFM.Name = "chkSRPlotIFM";
      this.chkSRPlotIFM.Size = new System.Drawing.Size(65, 17);
      this.chkSRPlotIFM.TabIndex = 70;
      this.chkSRPlotIFM.Text = "Plot IFM";
      this.chkSRPlotIFM.UseVisualStyleBackColor = true;
      this.chkSRPlotIFM.CheckedChanged += new System.EventHandler(this.chkSRPlotIFM_CheckedChanged);
      // 
      // chkSRPlotWaveForm
      // 
      this.chkSRPlotWaveForm.AutoSize = true;
      this.chkSRPlotWaveForm.Location = new System.Drawing.Point(110, 132);
      this.chkSRPlotWaveForm.Name = "chkSRPlotWaveForm";
      this.chkSRPlotWaveForm.Size = new System.Drawing.Size(96, 17);
      this.chkSRPlotWaveForm.TabIndex = 69;
      this.chkSRPlotWaveForm.Text = "Plot Waveform";
      this.chkSRPlotWaveForm.UseVisualStyleBackColor = true;
      this.chkSRPlotWaveForm.CheckedChanged += new System.EventHandler(this.chkSRPlotWaveForm_CheckedChanged);
      // 
      // txtStepResponse
      // 
      this.txtStepResponse.Location = new System.Drawing.Point(124, 89);
      this.txtStepResponse.Name = "txtStepResponse";
      this.txtStepResponse.Size = new System.Drawing.Size(334, 20);
      this.txtStepResponse.TabIndex = 68;
      this.txtStepResponse.TextChanged += new System.EventHandler(this.txtStepResponse_TextChanged);
      // 
      // label45
      // 
      this.label45.AutoSize = true;
      this.label45.Location = new System.Drawing.Point(38, 92);
      this.label45.Name = "label45";
      this.label45.Size = new System.Drawing.Size(80, 13);
      this.label45.TabIndex = 67;
      this.label45.Text = "Step Response";
      this.label45.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtNumSteps
      // 
      this.txtNumSteps.Location = new System.Drawing.Point(124, 63);
      this.txtNumSteps.Name = "txtNumSteps";
      this.txtNumSteps.Size = new System.Drawing.Size(100, 20);
      this.txtNumSteps.TabIndex = 66;
      // 
      // label44
      // 
      this.label44.AutoSize = true;
      this.label44.Location = new System.Drawing.Point(32, 66);
      this.label44.Name = "label44";
      this.label44.Size = new System.Drawing.Size(86, 13);
      this.label44.TabIndex = 65;
      this.label44.Text = "Number of Steps";
      this.label44.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtStepStride
      // 
      this.txtStepStride.Location = new System.Drawing.Point(358, 37);
      this.txtStepStride.Name = "txtStepStride";
      this.txtStepStride.Size = new System.Drawing.Size(100, 20);
      this.txtStepStride.TabIndex = 64;
      // 
      // label40
      // 
      this.label40.AutoSize = true;
      this.label40.Location = new System.Drawing.Point(293, 40);
      this.label40.Name = "label40";
      this.label40.Size = new System.Drawing.Size(59, 13);
      this.label40.TabIndex = 63;
      this.label40.Text = "Step Stride";
      this.label40.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtStepLength
      // 
      this.txtStepLength.Location = new System.Drawing.Point(358, 11);
      this.txtStepLength.Name = "txtStepLength";
      this.txtStepLength.Size = new System.Drawing.Size(100, 20);
      this.txtStepLength.TabIndex = 62;
      // 
      // label41
      // 
      this.label41.AutoSize = true;
      this.label41.Location = new System.Drawing.Point(287, 14);
      this.label41.Name = "label41";
      this.label41.Size = new System.Drawing.Size(65, 13);
      this.label41.TabIndex = 61;
      this.label41.Text = "Step Length";
      this.label41.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtStepHeight
      // 
      this.txtStepHeight.Location = new System.Drawing.Point(124, 37);
      this.txtStepHeight.Name = "txtStepHeight";
      this.txtStepHeight.Size = new System.Drawing.Size(100, 20);
      this.txtStepHeight.TabIndex = 60;
      // 
      // label42
      // 
      this.label42.AutoSize = true;
      this.label42.Location = new System.Drawing.Point(55, 40);
      this.label42.Name = "label42";
      this.label42.Size = new System.Drawing.Size(63, 13);
      this.label42.TabIndex = 59;
      this.label42.Text = "Step Height";
      this.label42.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtStartPos
      // 
      this.txtStartPos.Location = new System.Drawing.Point(124, 11);
      this.txtStartPos.Name = "txtStartPos";
      this.txtStartPos.Size = new System.Drawing.Size(100, 20);
      this.txtStartPos.TabIndex = 58;
      // 
      // label43
      // 
      this.label43.AutoSize = true;
      this.label43.Location = new System.Drawing.Point(24, 14);
      this.label43.Name = "label43";
      this.label43.Size = new System.Drawing.Size(94, 13);
      this.label43.TabIndex = 57;
      this.label43.Text = "Step Start Position";
      this.label43.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // tabPageWaveformOptionsMV300
      // 
      this.tabPageWaveformOptionsMV300.Controls.Add(this.txtDCValueMV300);
      this.tabPageWaveformOptionsMV300.Controls.Add(this.label47);
      this.tabPageWaveformOptionsMV300.Controls.Add(this.cboxWaveformSrcMV300);
      this.tabPageWaveformOptionsMV300.Controls.Add(this.txtWaveformFileMV300);
      this.tabPageWaveformOptionsMV300.Controls.Add(this.label48);
      this.tabPageWaveformOptionsMV300.Controls.Add(this.label49);
      this.tabPageWaveformOptionsMV300.Location = new System.Drawing.Point(4, 22);
      this.tabPageWaveformOptionsMV300.Name = "tabPageWaveformOptionsMV300";
      this.tabPageWaveformOptionsMV300.Padding = new System.Windows.Forms.Padding(3);
      this.tabPageWaveformOptionsMV300.Size = new System.Drawing.Size(471, 426);
      this.tabPageWaveformOptionsMV300.TabIndex = 4;
      this.tabPageWaveformOptionsMV300.Text = "Waveform Options";
      this.tabPageWaveformOptionsMV300.UseVisualStyleBackColor = true;
      // 
      // txtDCValueMV300
      // 
      this.txtDCValueMV300.Location = new System.Drawing.Point(116, 73);
      this.txtDCValueMV300.Name = "txtDCValueMV300";
      this.txtDCValueMV300.Size = new System.Drawing.Size(100, 20);
      this.txtDCValueMV300.TabIndex = 76;
      // 
      // label47
      // 
      this.label47.AutoSize = true;
      this.label47.Location = new System.Drawing.Point(58, 76);
      this.label47.Name = "label47";
      this.label47.Size = new System.Drawing.Size(52, 13);
      this.label47.TabIndex = 75;
      this.label47.Text = "DC Value";
      this.label47.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // cboxWaveformSrcMV300
      // 
      this.cboxWaveformSrcMV300.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cboxWaveformSrcMV300.FormattingEnabled = true;
      this.cboxWaveformSrcMV300.Items.AddRange(new object[] {
            "File",
            "DC Value"});
      this.cboxWaveformSrcMV300.Location = new System.Drawing.Point(115, 20);
      this.cboxWaveformSrcMV300.Name = "cboxWaveformSrcMV300";
      this.cboxWaveformSrcMV300.Size = new System.Drawing.Size(125, 21);
      this.cboxWaveformSrcMV300.TabIndex = 74;
      this.cboxWaveformSrcMV300.SelectedIndexChanged += new System.EventHandler(this.cboxWaveformSrcMV300_SelectedIndexChanged);
      // 
      // txtWaveformFileMV300
      // 
      this.txtWaveformFileMV300.Location = new System.Drawing.Point(116, 47);
      this.txtWaveformFileMV300.Name = "txtWaveformFileMV300";
      this.txtWaveformFileMV300.Size = new System.Drawing.Size(334, 20);
      this.txtWaveformFileMV300.TabIndex = 73;
      // 
      // label48
      // 
      this.label48.AutoSize = true;
      this.label48.Location = new System.Drawing.Point(35, 50);
      this.label48.Name = "label48";
      this.label48.Size = new System.Drawing.Size(75, 13);
      this.label48.TabIndex = 72;
      this.label48.Text = "Waveform File";
      this.label48.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // label49
      // 
      this.label49.AutoSize = true;
      this.label49.Location = new System.Drawing.Point(17, 24);
      this.label49.Name = "label49";
      this.label49.Size = new System.Drawing.Size(93, 13);
      this.label49.TabIndex = 71;
      this.label49.Text = "Waveform Source";
      this.label49.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // buttonClose
      // 
      this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonClose.Location = new System.Drawing.Point(391, 467);
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.Size = new System.Drawing.Size(93, 29);
      this.buttonClose.TabIndex = 2;
      this.buttonClose.Text = "Close";
      this.buttonClose.UseVisualStyleBackColor = true;
      this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
      // 
      // label24
      // 
      this.label24.AutoSize = true;
      this.label24.Location = new System.Drawing.Point(25, 40);
      this.label24.Name = "label24";
      this.label24.Size = new System.Drawing.Size(93, 13);
      this.label24.TabIndex = 59;
      this.label24.Text = "Up Sweep Length";
      this.label24.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // label25
      // 
      this.label25.AutoSize = true;
      this.label25.Location = new System.Drawing.Point(25, 14);
      this.label25.Name = "label25";
      this.label25.Size = new System.Drawing.Size(93, 13);
      this.label25.TabIndex = 57;
      this.label25.Text = "Up Sweep Trigger";
      this.label25.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // textBox9
      // 
      this.textBox9.Location = new System.Drawing.Point(124, 37);
      this.textBox9.Name = "textBox9";
      this.textBox9.Size = new System.Drawing.Size(100, 20);
      this.textBox9.TabIndex = 60;
      // 
      // textBox10
      // 
      this.textBox10.Location = new System.Drawing.Point(358, 37);
      this.textBox10.Name = "textBox10";
      this.textBox10.Size = new System.Drawing.Size(100, 20);
      this.textBox10.TabIndex = 64;
      // 
      // label26
      // 
      this.label26.AutoSize = true;
      this.label26.Location = new System.Drawing.Point(245, 40);
      this.label26.Name = "label26";
      this.label26.Size = new System.Drawing.Size(107, 13);
      this.label26.TabIndex = 63;
      this.label26.Text = "Down Sweep Length";
      this.label26.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // textBox11
      // 
      this.textBox11.Location = new System.Drawing.Point(358, 11);
      this.textBox11.Name = "textBox11";
      this.textBox11.Size = new System.Drawing.Size(100, 20);
      this.textBox11.TabIndex = 62;
      // 
      // label27
      // 
      this.label27.AutoSize = true;
      this.label27.Location = new System.Drawing.Point(245, 14);
      this.label27.Name = "label27";
      this.label27.Size = new System.Drawing.Size(107, 13);
      this.label27.TabIndex = 61;
      this.label27.Text = "Down Sweep Trigger";
      this.label27.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // textBox12
      // 
      this.textBox12.Location = new System.Drawing.Point(124, 11);
      this.textBox12.Name = "textBox12";
      this.textBox12.Size = new System.Drawing.Size(100, 20);
      this.textBox12.TabIndex = 58;
      // 
      // btnApply
      // 
      this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnApply.Location = new System.Drawing.Point(292, 467);
      this.btnApply.Name = "btnApply";
      this.btnApply.Size = new System.Drawing.Size(93, 29);
      this.btnApply.TabIndex = 3;
      this.btnApply.Text = "Apply";
      this.btnApply.UseVisualStyleBackColor = true;
      this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
      // 
      // AdvLinearization
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(500, 507);
      this.Controls.Add(this.btnApply);
      this.Controls.Add(this.buttonClose);
      this.Controls.Add(this.tabControl1);
      this.MaximumSize = new System.Drawing.Size(508, 533);
      this.MinimumSize = new System.Drawing.Size(508, 533);
      this.Name = "AdvLinearization";
      this.ShowInTaskbar = false;
      this.Text = "Advanced Linearization";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AdvLinearization_FormClosing);
      this.tabControl1.ResumeLayout(false);
      this.tabPageLinearization.ResumeLayout(false);
      this.tabPageLinearization.PerformLayout();
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.tabPageLinearizationOptions.ResumeLayout(false);
      this.tabPageLinearizationOptions.PerformLayout();
      this.tabPageWaveformOptions.ResumeLayout(false);
      this.tabPageWaveformOptions.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numDebugLevel)).EndInit();
      this.tabPageStepResponse.ResumeLayout(false);
      this.tabPageStepResponse.PerformLayout();
      this.tabPageWaveformOptionsMV300.ResumeLayout(false);
      this.tabPageWaveformOptionsMV300.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tabPageLinearization;
    private System.Windows.Forms.TabPage tabPageLinearizationOptions;
    private System.Windows.Forms.TabPage tabPageWaveformOptions;
    private System.Windows.Forms.TabPage tabPageStepResponse;
    private System.Windows.Forms.Label lblPleaseWait;
    private System.Windows.Forms.Button btnStart;
    private System.Windows.Forms.TextBox txtStatus;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.CheckBox chkPlotStep;
    private System.Windows.Forms.CheckBox chkPlotIFM;
    private System.Windows.Forms.CheckBox chkPlotWaveform;
    private System.Windows.Forms.TextBox txtCurIter;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.TextBox txtCurInTol;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.TextBox txtCurDev;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.TextBox txtMaxIter;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox txtInTolIter;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox txtGoalDev;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button buttonClose;
    private System.Windows.Forms.TextBox txtDwnSwpLng;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.TextBox txtDwnSwpTrig;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.TextBox txtUpSwpLng;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.TextBox txtUpSwpTrig;
    private System.Windows.Forms.Label label11;
    private System.Windows.Forms.TextBox textBox1;
    private System.Windows.Forms.Label label12;
    private System.Windows.Forms.TextBox textBox2;
    private System.Windows.Forms.Label label13;
    private System.Windows.Forms.TextBox textBox3;
    private System.Windows.Forms.Label label14;
    private System.Windows.Forms.TextBox textBox4;
    private System.Windows.Forms.Label label15;
    private System.Windows.Forms.TextBox textBox5;
    private System.Windows.Forms.Label label16;
    private System.Windows.Forms.TextBox textBox6;
    private System.Windows.Forms.Label label17;
    private System.Windows.Forms.TextBox textBox7;
    private System.Windows.Forms.Label label18;
    private System.Windows.Forms.TextBox textBox8;
    private System.Windows.Forms.Label label19;
    private System.Windows.Forms.TextBox txtWDwnSwpLng;
    private System.Windows.Forms.Label label20;
    private System.Windows.Forms.TextBox txtWDwnSwpTrig;
    private System.Windows.Forms.Label label21;
    private System.Windows.Forms.TextBox txtWUpSwpLng;
    private System.Windows.Forms.Label label22;
    private System.Windows.Forms.TextBox txtWUpSwpTrig;
    private System.Windows.Forms.Label label23;
    private System.Windows.Forms.TextBox txtWaveformFile;
    private System.Windows.Forms.Label label28;
    private System.Windows.Forms.Label label29;
    private System.Windows.Forms.Label label24;
    private System.Windows.Forms.Label label25;
    private System.Windows.Forms.TextBox textBox9;
    private System.Windows.Forms.TextBox textBox10;
    private System.Windows.Forms.Label label26;
    private System.Windows.Forms.TextBox textBox11;
    private System.Windows.Forms.Label label27;
    private System.Windows.Forms.TextBox textBox12;
    private System.Windows.Forms.TextBox txtDCValue;
    private System.Windows.Forms.Label label30;
    private System.Windows.Forms.ComboBox cboxWaveformSrc;
    private System.Windows.Forms.ComboBox cboxDDCInChan;
    private System.Windows.Forms.TextBox txtDDCSettings;
    private System.Windows.Forms.Label label31;
    private System.Windows.Forms.Label label32;
    private System.Windows.Forms.TextBox txtDDCMixFreq;
    private System.Windows.Forms.Label label33;
    private System.Windows.Forms.TextBox textBox14;
    private System.Windows.Forms.Label label38;
    private System.Windows.Forms.TextBox textBox13;
    private System.Windows.Forms.Label label37;
    private System.Windows.Forms.CheckBox chkFPGAEnabled;
    private System.Windows.Forms.TextBox txtFPGACodeFile;
    private System.Windows.Forms.Label label36;
    private System.Windows.Forms.TextBox txtFPGAAddress;
    private System.Windows.Forms.Label label34;
    private System.Windows.Forms.TextBox txtBoardRev;
    private System.Windows.Forms.Label label35;
    private System.Windows.Forms.NumericUpDown numDebugLevel;
    private System.Windows.Forms.Label label39;
    private System.Windows.Forms.TextBox txtStepStride;
    private System.Windows.Forms.Label label40;
    private System.Windows.Forms.TextBox txtStepLength;
    private System.Windows.Forms.Label label41;
    private System.Windows.Forms.TextBox txtStepHeight;
    private System.Windows.Forms.Label label42;
    private System.Windows.Forms.TextBox txtStartPos;
    private System.Windows.Forms.Label label43;
    private System.Windows.Forms.Button buttonGenerate;
    private System.Windows.Forms.TextBox txtSRStatus;
    private System.Windows.Forms.Label label46;
    private System.Windows.Forms.CheckBox chkSRPlotStep;
    private System.Windows.Forms.CheckBox chkSRPlotIFM;
    private System.Windows.Forms.CheckBox chkSRPlotWaveForm;
    private System.Windows.Forms.TextBox txtStepResponse;
    private System.Windows.Forms.Label label45;
    private System.Windows.Forms.TextBox txtNumSteps;
    private System.Windows.Forms.Label label44;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.CheckBox chkOperationIterateInitialValue;
    private System.Windows.Forms.CheckBox chkOperationIterateTimeConstant;
    private System.Windows.Forms.CheckBox chkOperationLinearize;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.TabPage tabPageWaveformOptionsMV300;
    private System.Windows.Forms.TextBox txtDCValueMV300;
    private System.Windows.Forms.Label label47;
    private System.Windows.Forms.ComboBox cboxWaveformSrcMV300;
    private System.Windows.Forms.TextBox txtWaveformFileMV300;
    private System.Windows.Forms.Label label48;
    private System.Windows.Forms.Label label49;
    private System.Windows.Forms.Button btnApply;
  }
}
