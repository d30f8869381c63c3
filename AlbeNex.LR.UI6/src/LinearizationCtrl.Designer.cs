namespace AlbeNex.LR.UI6
{
  partial class LinearizationCtrl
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

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.tabPageWaveformOptionsMV330 = new System.Windows.Forms.TabPage();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.chkOperationIterateInitialValue = new System.Windows.Forms.CheckBox();
      this.chkOperationIterateTimeConstant = new System.Windows.Forms.CheckBox();
      this.chkOperationLinearize = new System.Windows.Forms.CheckBox();
      this.txtDCValueMV300 = new System.Windows.Forms.TextBox();
      this.txtWaveformFileMV300 = new System.Windows.Forms.TextBox();
      this.label47 = new System.Windows.Forms.Label();
      this.cboxWaveformSrcMV300 = new System.Windows.Forms.ComboBox();
      this.label48 = new System.Windows.Forms.Label();
      this.label49 = new System.Windows.Forms.Label();
      this.tabPageLinearization = new System.Windows.Forms.TabPage();
      this.txtCurMaxDev = new System.Windows.Forms.TextBox();
      this.textBoxMaxDevAllowed = new System.Windows.Forms.TextBox();
      this.txtGoalDev = new System.Windows.Forms.TextBox();
      this.txtInTolIter = new System.Windows.Forms.TextBox();
      this.txtStatus = new System.Windows.Forms.TextBox();
      this.txtMaxIter = new System.Windows.Forms.TextBox();
      this.txtCurIter = new System.Windows.Forms.TextBox();
      this.txtCurDev = new System.Windows.Forms.TextBox();
      this.txtCurInTol = new System.Windows.Forms.TextBox();
      this.label25 = new System.Windows.Forms.Label();
      this.label24 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.chkPlotWaveform = new System.Windows.Forms.CheckBox();
      this.chkPlotIFM = new System.Windows.Forms.CheckBox();
      this.chkPlotStep = new System.Windows.Forms.CheckBox();
      this.label2 = new System.Windows.Forms.Label();
      this.lblPleaseWait = new System.Windows.Forms.Label();
      this.btnStart = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabpageAutoLinearization = new System.Windows.Forms.TabPage();
      this.btnClose = new System.Windows.Forms.Button();
      this.autoLinStatusLabel = new System.Windows.Forms.Label();
      this.progressbar = new System.Windows.Forms.ProgressBar();
      this.btnAutoLinearize = new System.Windows.Forms.Button();
      this.tabPageWaveformOptionsMV330.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.tabPageLinearization.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.tabControl1.SuspendLayout();
      this.tabpageAutoLinearization.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabPageWaveformOptionsMV330
      // 
      this.tabPageWaveformOptionsMV330.Controls.Add(this.groupBox3);
      this.tabPageWaveformOptionsMV330.Controls.Add(this.txtDCValueMV300);
      this.tabPageWaveformOptionsMV330.Controls.Add(this.txtWaveformFileMV300);
      this.tabPageWaveformOptionsMV330.Controls.Add(this.label47);
      this.tabPageWaveformOptionsMV330.Controls.Add(this.cboxWaveformSrcMV300);
      this.tabPageWaveformOptionsMV330.Controls.Add(this.label48);
      this.tabPageWaveformOptionsMV330.Controls.Add(this.label49);
      this.tabPageWaveformOptionsMV330.Location = new System.Drawing.Point(4, 22);
      this.tabPageWaveformOptionsMV330.Name = "tabPageWaveformOptionsMV330";
      this.tabPageWaveformOptionsMV330.Size = new System.Drawing.Size(439, 364);
      this.tabPageWaveformOptionsMV330.TabIndex = 4;
      this.tabPageWaveformOptionsMV330.Text = "Waveform Options";
      this.tabPageWaveformOptionsMV330.UseVisualStyleBackColor = true;
      // 
      // groupBox3
      // 
      this.groupBox3.Controls.Add(this.chkOperationIterateInitialValue);
      this.groupBox3.Controls.Add(this.chkOperationIterateTimeConstant);
      this.groupBox3.Controls.Add(this.chkOperationLinearize);
      this.groupBox3.Location = new System.Drawing.Point(36, 80);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Size = new System.Drawing.Size(186, 79);
      this.groupBox3.TabIndex = 83;
      this.groupBox3.TabStop = false;
      this.groupBox3.Text = "Operations";
      // 
      // chkOperationIterateInitialValue
      // 
      this.chkOperationIterateInitialValue.AutoSize = true;
      this.chkOperationIterateInitialValue.Location = new System.Drawing.Point(35, 32);
      this.chkOperationIterateInitialValue.Name = "chkOperationIterateInitialValue";
      this.chkOperationIterateInitialValue.Size = new System.Drawing.Size(113, 17);
      this.chkOperationIterateInitialValue.TabIndex = 32;
      this.chkOperationIterateInitialValue.Text = "Iterate Initial Value";
      this.chkOperationIterateInitialValue.UseVisualStyleBackColor = true;
      // 
      // chkOperationIterateTimeConstant
      // 
      this.chkOperationIterateTimeConstant.AutoSize = true;
      this.chkOperationIterateTimeConstant.Location = new System.Drawing.Point(35, 49);
      this.chkOperationIterateTimeConstant.Name = "chkOperationIterateTimeConstant";
      this.chkOperationIterateTimeConstant.Size = new System.Drawing.Size(127, 17);
      this.chkOperationIterateTimeConstant.TabIndex = 33;
      this.chkOperationIterateTimeConstant.Text = "Iterate Time Constant";
      this.chkOperationIterateTimeConstant.UseVisualStyleBackColor = true;
      // 
      // chkOperationLinearize
      // 
      this.chkOperationLinearize.AutoSize = true;
      this.chkOperationLinearize.Location = new System.Drawing.Point(35, 15);
      this.chkOperationLinearize.Name = "chkOperationLinearize";
      this.chkOperationLinearize.Size = new System.Drawing.Size(68, 17);
      this.chkOperationLinearize.TabIndex = 34;
      this.chkOperationLinearize.Text = "Linearize";
      this.chkOperationLinearize.UseVisualStyleBackColor = true;
      // 
      // txtDCValueMV300
      // 
      this.txtDCValueMV300.Location = new System.Drawing.Point(131, 49);
      this.txtDCValueMV300.Name = "txtDCValueMV300";
      this.txtDCValueMV300.Size = new System.Drawing.Size(80, 20);
      this.txtDCValueMV300.TabIndex = 82;
      // 
      // txtWaveformFileMV300
      // 
      this.txtWaveformFileMV300.Location = new System.Drawing.Point(131, 29);
      this.txtWaveformFileMV300.Name = "txtWaveformFileMV300";
      this.txtWaveformFileMV300.Size = new System.Drawing.Size(288, 20);
      this.txtWaveformFileMV300.TabIndex = 79;
      // 
      // label47
      // 
      this.label47.AutoSize = true;
      this.label47.Location = new System.Drawing.Point(69, 52);
      this.label47.Name = "label47";
      this.label47.Size = new System.Drawing.Size(52, 13);
      this.label47.TabIndex = 81;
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
      this.cboxWaveformSrcMV300.Location = new System.Drawing.Point(129, 7);
      this.cboxWaveformSrcMV300.Name = "cboxWaveformSrcMV300";
      this.cboxWaveformSrcMV300.Size = new System.Drawing.Size(102, 21);
      this.cboxWaveformSrcMV300.TabIndex = 80;
      this.cboxWaveformSrcMV300.SelectedIndexChanged += new System.EventHandler(this.cboxWaveformSrcMV300_SelectedIndexChanged);
      // 
      // label48
      // 
      this.label48.AutoSize = true;
      this.label48.Location = new System.Drawing.Point(49, 31);
      this.label48.Name = "label48";
      this.label48.Size = new System.Drawing.Size(75, 13);
      this.label48.TabIndex = 78;
      this.label48.Text = "Waveform File";
      this.label48.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // label49
      // 
      this.label49.AutoSize = true;
      this.label49.Location = new System.Drawing.Point(33, 10);
      this.label49.Name = "label49";
      this.label49.Size = new System.Drawing.Size(93, 13);
      this.label49.TabIndex = 77;
      this.label49.Text = "Waveform Source";
      this.label49.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // tabPageLinearization
      // 
      this.tabPageLinearization.Controls.Add(this.txtCurMaxDev);
      this.tabPageLinearization.Controls.Add(this.textBoxMaxDevAllowed);
      this.tabPageLinearization.Controls.Add(this.txtGoalDev);
      this.tabPageLinearization.Controls.Add(this.txtInTolIter);
      this.tabPageLinearization.Controls.Add(this.txtStatus);
      this.tabPageLinearization.Controls.Add(this.txtMaxIter);
      this.tabPageLinearization.Controls.Add(this.txtCurIter);
      this.tabPageLinearization.Controls.Add(this.txtCurDev);
      this.tabPageLinearization.Controls.Add(this.txtCurInTol);
      this.tabPageLinearization.Controls.Add(this.label25);
      this.tabPageLinearization.Controls.Add(this.label24);
      this.tabPageLinearization.Controls.Add(this.label1);
      this.tabPageLinearization.Controls.Add(this.groupBox1);
      this.tabPageLinearization.Controls.Add(this.label2);
      this.tabPageLinearization.Controls.Add(this.lblPleaseWait);
      this.tabPageLinearization.Controls.Add(this.btnStart);
      this.tabPageLinearization.Controls.Add(this.label3);
      this.tabPageLinearization.Controls.Add(this.label7);
      this.tabPageLinearization.Controls.Add(this.label6);
      this.tabPageLinearization.Controls.Add(this.label4);
      this.tabPageLinearization.Controls.Add(this.label5);
      this.tabPageLinearization.Location = new System.Drawing.Point(4, 22);
      this.tabPageLinearization.Name = "tabPageLinearization";
      this.tabPageLinearization.Padding = new System.Windows.Forms.Padding(3);
      this.tabPageLinearization.Size = new System.Drawing.Size(439, 364);
      this.tabPageLinearization.TabIndex = 0;
      this.tabPageLinearization.Text = "Linearization";
      this.tabPageLinearization.UseVisualStyleBackColor = true;
      // 
      // txtCurMaxDev
      // 
      this.txtCurMaxDev.Location = new System.Drawing.Point(363, 30);
      this.txtCurMaxDev.Name = "txtCurMaxDev";
      this.txtCurMaxDev.ReadOnly = true;
      this.txtCurMaxDev.Size = new System.Drawing.Size(68, 20);
      this.txtCurMaxDev.TabIndex = 43;
      // 
      // textBoxMaxDevAllowed
      // 
      this.textBoxMaxDevAllowed.Location = new System.Drawing.Point(135, 28);
      this.textBoxMaxDevAllowed.Name = "textBoxMaxDevAllowed";
      this.textBoxMaxDevAllowed.Size = new System.Drawing.Size(79, 20);
      this.textBoxMaxDevAllowed.TabIndex = 41;
      // 
      // txtGoalDev
      // 
      this.txtGoalDev.Location = new System.Drawing.Point(135, 7);
      this.txtGoalDev.Name = "txtGoalDev";
      this.txtGoalDev.Size = new System.Drawing.Size(79, 20);
      this.txtGoalDev.TabIndex = 21;
      // 
      // txtInTolIter
      // 
      this.txtInTolIter.Location = new System.Drawing.Point(135, 53);
      this.txtInTolIter.Name = "txtInTolIter";
      this.txtInTolIter.Size = new System.Drawing.Size(79, 20);
      this.txtInTolIter.TabIndex = 23;
      // 
      // txtStatus
      // 
      this.txtStatus.Location = new System.Drawing.Point(28, 175);
      this.txtStatus.Multiline = true;
      this.txtStatus.Name = "txtStatus";
      this.txtStatus.ReadOnly = true;
      this.txtStatus.Size = new System.Drawing.Size(403, 36);
      this.txtStatus.TabIndex = 36;
      // 
      // txtMaxIter
      // 
      this.txtMaxIter.Location = new System.Drawing.Point(135, 79);
      this.txtMaxIter.Name = "txtMaxIter";
      this.txtMaxIter.Size = new System.Drawing.Size(79, 20);
      this.txtMaxIter.TabIndex = 25;
      // 
      // txtCurIter
      // 
      this.txtCurIter.Location = new System.Drawing.Point(363, 73);
      this.txtCurIter.Name = "txtCurIter";
      this.txtCurIter.ReadOnly = true;
      this.txtCurIter.Size = new System.Drawing.Size(68, 20);
      this.txtCurIter.TabIndex = 31;
      // 
      // txtCurDev
      // 
      this.txtCurDev.Location = new System.Drawing.Point(363, 7);
      this.txtCurDev.Name = "txtCurDev";
      this.txtCurDev.ReadOnly = true;
      this.txtCurDev.Size = new System.Drawing.Size(68, 20);
      this.txtCurDev.TabIndex = 27;
      // 
      // txtCurInTol
      // 
      this.txtCurInTol.Location = new System.Drawing.Point(363, 53);
      this.txtCurInTol.Name = "txtCurInTol";
      this.txtCurInTol.ReadOnly = true;
      this.txtCurInTol.Size = new System.Drawing.Size(68, 20);
      this.txtCurInTol.TabIndex = 29;
      // 
      // label25
      // 
      this.label25.AutoSize = true;
      this.label25.Location = new System.Drawing.Point(215, 32);
      this.label25.Name = "label25";
      this.label25.Size = new System.Drawing.Size(141, 13);
      this.label25.TabIndex = 42;
      this.label25.Text = "Current Max Deviation (kHz)";
      // 
      // label24
      // 
      this.label24.AutoSize = true;
      this.label24.Location = new System.Drawing.Point(25, 30);
      this.label24.Name = "label24";
      this.label24.Size = new System.Drawing.Size(102, 13);
      this.label24.TabIndex = 40;
      this.label24.Text = "Max Deviation (kHz)";
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(25, 10);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(106, 13);
      this.label1.TabIndex = 20;
      this.label1.Text = "Goal Deviation (kHz)";
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.chkPlotWaveform);
      this.groupBox1.Controls.Add(this.chkPlotIFM);
      this.groupBox1.Controls.Add(this.chkPlotStep);
      this.groupBox1.Location = new System.Drawing.Point(33, 103);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(179, 67);
      this.groupBox1.TabIndex = 39;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Plot";
      // 
      // chkPlotWaveform
      // 
      this.chkPlotWaveform.AutoSize = true;
      this.chkPlotWaveform.Location = new System.Drawing.Point(26, 13);
      this.chkPlotWaveform.Name = "chkPlotWaveform";
      this.chkPlotWaveform.Size = new System.Drawing.Size(75, 17);
      this.chkPlotWaveform.TabIndex = 32;
      this.chkPlotWaveform.Text = "Waveform";
      this.chkPlotWaveform.UseVisualStyleBackColor = true;
      // 
      // chkPlotIFM
      // 
      this.chkPlotIFM.AutoSize = true;
      this.chkPlotIFM.Location = new System.Drawing.Point(26, 31);
      this.chkPlotIFM.Name = "chkPlotIFM";
      this.chkPlotIFM.Size = new System.Drawing.Size(44, 17);
      this.chkPlotIFM.TabIndex = 33;
      this.chkPlotIFM.Text = "IFM";
      this.chkPlotIFM.UseVisualStyleBackColor = true;
      // 
      // chkPlotStep
      // 
      this.chkPlotStep.AutoSize = true;
      this.chkPlotStep.Location = new System.Drawing.Point(26, 47);
      this.chkPlotStep.Name = "chkPlotStep";
      this.chkPlotStep.Size = new System.Drawing.Size(48, 17);
      this.chkPlotStep.TabIndex = 34;
      this.chkPlotStep.Text = "Step";
      this.chkPlotStep.UseVisualStyleBackColor = true;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(25, 55);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(109, 13);
      this.label2.TabIndex = 22;
      this.label2.Text = "In-tolerance Iterations";
      // 
      // lblPleaseWait
      // 
      this.lblPleaseWait.AutoSize = true;
      this.lblPleaseWait.Location = new System.Drawing.Point(30, 214);
      this.lblPleaseWait.Name = "lblPleaseWait";
      this.lblPleaseWait.Size = new System.Drawing.Size(298, 13);
      this.lblPleaseWait.TabIndex = 38;
      this.lblPleaseWait.Text = "Please wait while the CLR performs the linearization process...";
      this.lblPleaseWait.Visible = false;
      // 
      // btnStart
      // 
      this.btnStart.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.btnStart.Location = new System.Drawing.Point(152, 230);
      this.btnStart.Name = "btnStart";
      this.btnStart.Size = new System.Drawing.Size(143, 26);
      this.btnStart.TabIndex = 37;
      this.btnStart.Text = "Start";
      this.btnStart.UseVisualStyleBackColor = true;
      this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(25, 79);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(97, 13);
      this.label3.TabIndex = 24;
      this.label3.Text = "Maximum Iterations";
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(69, 113);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(37, 13);
      this.label7.TabIndex = 35;
      this.label7.Text = "Status";
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(238, 10);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(118, 13);
      this.label6.TabIndex = 26;
      this.label6.Text = "Current Deviation (kHz)";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(274, 76);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(82, 13);
      this.label4.TabIndex = 30;
      this.label4.Text = "Current Iteration";
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(256, 53);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(100, 13);
      this.label5.TabIndex = 28;
      this.label5.Text = "Current In-tolerance";
      // 
      // tabControl1
      // 
      this.tabControl1.Controls.Add(this.tabPageLinearization);
      this.tabControl1.Controls.Add(this.tabPageWaveformOptionsMV330);
      this.tabControl1.Controls.Add(this.tabpageAutoLinearization);
      this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tabControl1.Location = new System.Drawing.Point(0, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(447, 390);
      this.tabControl1.TabIndex = 41;
      // 
      // tabpageAutoLinearization
      // 
      this.tabpageAutoLinearization.Controls.Add(this.btnClose);
      this.tabpageAutoLinearization.Controls.Add(this.autoLinStatusLabel);
      this.tabpageAutoLinearization.Controls.Add(this.progressbar);
      this.tabpageAutoLinearization.Controls.Add(this.btnAutoLinearize);
      this.tabpageAutoLinearization.Location = new System.Drawing.Point(4, 22);
      this.tabpageAutoLinearization.Name = "tabpageAutoLinearization";
      this.tabpageAutoLinearization.Padding = new System.Windows.Forms.Padding(3);
      this.tabpageAutoLinearization.Size = new System.Drawing.Size(439, 364);
      this.tabpageAutoLinearization.TabIndex = 5;
      this.tabpageAutoLinearization.Text = "Auto Linearization";
      this.tabpageAutoLinearization.UseVisualStyleBackColor = true;
      // 
      // btnClose
      // 
      this.btnClose.Location = new System.Drawing.Point(349, 72);
      this.btnClose.Margin = new System.Windows.Forms.Padding(2);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new System.Drawing.Size(83, 22);
      this.btnClose.TabIndex = 4;
      this.btnClose.Text = "Close";
      this.btnClose.UseVisualStyleBackColor = true;
      this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
      // 
      // autoLinStatusLabel
      // 
      this.autoLinStatusLabel.AutoSize = true;
      this.autoLinStatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.autoLinStatusLabel.Location = new System.Drawing.Point(32, 14);
      this.autoLinStatusLabel.Name = "autoLinStatusLabel";
      this.autoLinStatusLabel.Size = new System.Drawing.Size(98, 13);
      this.autoLinStatusLabel.TabIndex = 3;
      this.autoLinStatusLabel.Text = "autoLinStatusLabel";
      // 
      // progressbar
      // 
      this.progressbar.Location = new System.Drawing.Point(34, 37);
      this.progressbar.MarqueeAnimationSpeed = 25;
      this.progressbar.Name = "progressbar";
      this.progressbar.Size = new System.Drawing.Size(397, 19);
      this.progressbar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
      this.progressbar.TabIndex = 2;
      // 
      // btnAutoLinearize
      // 
      this.btnAutoLinearize.Location = new System.Drawing.Point(246, 72);
      this.btnAutoLinearize.MaximumSize = new System.Drawing.Size(114, 32);
      this.btnAutoLinearize.Name = "btnAutoLinearize";
      this.btnAutoLinearize.Size = new System.Drawing.Size(83, 22);
      this.btnAutoLinearize.TabIndex = 0;
      this.btnAutoLinearize.Text = "Linearize";
      this.btnAutoLinearize.UseVisualStyleBackColor = true;
      this.btnAutoLinearize.Click += new System.EventHandler(this.btnAutoLinearize_Click);
      // 
      // LinearizationCtrl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tabControl1);
      this.MaximumSize = new System.Drawing.Size(447, 390);
      this.MinimumSize = new System.Drawing.Size(447, 135);
      this.Name = "LinearizationCtrl";
      this.Size = new System.Drawing.Size(447, 390);
      this.tabPageWaveformOptionsMV330.ResumeLayout(false);
      this.tabPageWaveformOptionsMV330.PerformLayout();
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      this.tabPageLinearization.ResumeLayout(false);
      this.tabPageLinearization.PerformLayout();
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.tabControl1.ResumeLayout(false);
      this.tabpageAutoLinearization.ResumeLayout(false);
      this.tabpageAutoLinearization.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.TabPage tabPageWaveformOptionsMV330;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.CheckBox chkOperationIterateInitialValue;
    private System.Windows.Forms.CheckBox chkOperationIterateTimeConstant;
    private System.Windows.Forms.CheckBox chkOperationLinearize;
    private System.Windows.Forms.TextBox txtDCValueMV300;
    private System.Windows.Forms.TextBox txtWaveformFileMV300;
    private System.Windows.Forms.Label label47;
    private System.Windows.Forms.ComboBox cboxWaveformSrcMV300;
    private System.Windows.Forms.Label label48;
    private System.Windows.Forms.Label label49;
    private System.Windows.Forms.TabPage tabPageLinearization;
    private System.Windows.Forms.TextBox txtCurMaxDev;
    private System.Windows.Forms.TextBox textBoxMaxDevAllowed;
    private System.Windows.Forms.TextBox txtGoalDev;
    private System.Windows.Forms.TextBox txtInTolIter;
    private System.Windows.Forms.TextBox txtStatus;
    private System.Windows.Forms.TextBox txtMaxIter;
    private System.Windows.Forms.TextBox txtCurIter;
    private System.Windows.Forms.TextBox txtCurDev;
    private System.Windows.Forms.TextBox txtCurInTol;
    private System.Windows.Forms.Label label25;
    private System.Windows.Forms.Label label24;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.CheckBox chkPlotWaveform;
    private System.Windows.Forms.CheckBox chkPlotIFM;
    private System.Windows.Forms.CheckBox chkPlotStep;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label lblPleaseWait;
    private System.Windows.Forms.Button btnStart;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tabpageAutoLinearization;
    private System.Windows.Forms.Label autoLinStatusLabel;
    private System.Windows.Forms.ProgressBar progressbar;
    private System.Windows.Forms.Button btnAutoLinearize;
    private System.Windows.Forms.Button btnClose;
  }
}
