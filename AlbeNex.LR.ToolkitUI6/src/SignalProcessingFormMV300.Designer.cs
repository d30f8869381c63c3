namespace AlbeNex.LR.ToolkitUI6
{
    partial class SignalProcessingFormMV300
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignalProcessingFormMV300));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.numericUpDownSig1MixingFreq = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.comboBoxPrimarySignal = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBoxPrimaryReference = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.numericUpDownRefMixingFreq = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.chkCaclulateVLO = new System.Windows.Forms.CheckBox();
            this.chkDopplerCorrection = new System.Windows.Forms.CheckBox();
            this.chkDontMoveLensForAF = new System.Windows.Forms.CheckBox();
            this.chkDisplayPowerSpectrums = new System.Windows.Forms.CheckBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.label15 = new System.Windows.Forms.Label();
            this.comboBoxStacking = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSig1MixingFreq)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRefMixingFreq)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.numericUpDownSig1MixingFreq);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.comboBoxPrimarySignal);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(11, 15);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(303, 106);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Signal 1";
            // 
            // numericUpDownSig1MixingFreq
            // 
            this.numericUpDownSig1MixingFreq.DecimalPlaces = 6;
            this.numericUpDownSig1MixingFreq.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDownSig1MixingFreq.Location = new System.Drawing.Point(152, 63);
            this.numericUpDownSig1MixingFreq.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownSig1MixingFreq.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericUpDownSig1MixingFreq.Name = "numericUpDownSig1MixingFreq";
            this.numericUpDownSig1MixingFreq.Size = new System.Drawing.Size(132, 22);
            this.numericUpDownSig1MixingFreq.TabIndex = 7;
            this.numericUpDownSig1MixingFreq.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownSig1MixingFreq.ValueChanged += new System.EventHandler(this.mixingFreq_Changed);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(16, 27);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(99, 17);
            this.label7.TabIndex = 7;
            this.label7.Text = "Primary Signal";
            // 
            // comboBoxPrimarySignal
            // 
            this.comboBoxPrimarySignal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPrimarySignal.FormattingEnabled = true;
            this.comboBoxPrimarySignal.Items.AddRange(new object[] {
            "Signal 1",
            "Reference"});
            this.comboBoxPrimarySignal.Location = new System.Drawing.Point(152, 23);
            this.comboBoxPrimarySignal.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxPrimarySignal.Name = "comboBoxPrimarySignal";
            this.comboBoxPrimarySignal.Size = new System.Drawing.Size(131, 24);
            this.comboBoxPrimarySignal.TabIndex = 3;
            this.comboBoxPrimarySignal.SelectedIndexChanged += new System.EventHandler(this.guiControlChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 65);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(126, 17);
            this.label2.TabIndex = 6;
            this.label2.Text = "Mixing Freq. (MHz)";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboBoxPrimaryReference);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.numericUpDownRefMixingFreq);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Location = new System.Drawing.Point(11, 128);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox2.Size = new System.Drawing.Size(303, 114);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Reference";
            // 
            // comboBoxPrimaryReference
            // 
            this.comboBoxPrimaryReference.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPrimaryReference.FormattingEnabled = true;
            this.comboBoxPrimaryReference.Items.AddRange(new object[] {
            "Signal 1",
            "Reference"});
            this.comboBoxPrimaryReference.Location = new System.Drawing.Point(152, 31);
            this.comboBoxPrimaryReference.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxPrimaryReference.Name = "comboBoxPrimaryReference";
            this.comboBoxPrimaryReference.Size = new System.Drawing.Size(131, 24);
            this.comboBoxPrimaryReference.TabIndex = 4;
            this.comboBoxPrimaryReference.SelectedIndexChanged += new System.EventHandler(this.guiControlChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(16, 34);
            this.label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(126, 17);
            this.label8.TabIndex = 8;
            this.label8.Text = "Primary Reference";
            // 
            // numericUpDownRefMixingFreq
            // 
            this.numericUpDownRefMixingFreq.DecimalPlaces = 6;
            this.numericUpDownRefMixingFreq.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDownRefMixingFreq.Location = new System.Drawing.Point(152, 73);
            this.numericUpDownRefMixingFreq.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownRefMixingFreq.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericUpDownRefMixingFreq.Name = "numericUpDownRefMixingFreq";
            this.numericUpDownRefMixingFreq.Size = new System.Drawing.Size(132, 22);
            this.numericUpDownRefMixingFreq.TabIndex = 7;
            this.numericUpDownRefMixingFreq.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownRefMixingFreq.ValueChanged += new System.EventHandler(this.mixingFreq_Changed);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 75);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(126, 17);
            this.label3.TabIndex = 6;
            this.label3.Text = "Mixing Freq. (MHz)";
            // 
            // chkCaclulateVLO
            // 
            this.chkCaclulateVLO.AutoSize = true;
            this.chkCaclulateVLO.Location = new System.Drawing.Point(335, 161);
            this.chkCaclulateVLO.Margin = new System.Windows.Forms.Padding(4);
            this.chkCaclulateVLO.Name = "chkCaclulateVLO";
            this.chkCaclulateVLO.Size = new System.Drawing.Size(120, 21);
            this.chkCaclulateVLO.TabIndex = 0;
            this.chkCaclulateVLO.Text = "Calculate VLO";
            this.chkCaclulateVLO.UseVisualStyleBackColor = true;
            this.chkCaclulateVLO.CheckedChanged += new System.EventHandler(this.chkCalculateVLO_CheckedChanged);
            // 
            // chkDopplerCorrection
            // 
            this.chkDopplerCorrection.AutoSize = true;
            this.chkDopplerCorrection.Location = new System.Drawing.Point(335, 91);
            this.chkDopplerCorrection.Margin = new System.Windows.Forms.Padding(4);
            this.chkDopplerCorrection.Name = "chkDopplerCorrection";
            this.chkDopplerCorrection.Size = new System.Drawing.Size(149, 21);
            this.chkDopplerCorrection.TabIndex = 6;
            this.chkDopplerCorrection.Text = "Doppler Correction";
            this.chkDopplerCorrection.UseVisualStyleBackColor = true;
            this.chkDopplerCorrection.CheckedChanged += new System.EventHandler(this.guiControlChanged);
            // 
            // chkDontMoveLensForAF
            // 
            this.chkDontMoveLensForAF.AutoSize = true;
            this.chkDontMoveLensForAF.Location = new System.Drawing.Point(335, 138);
            this.chkDontMoveLensForAF.Margin = new System.Windows.Forms.Padding(4);
            this.chkDontMoveLensForAF.Name = "chkDontMoveLensForAF";
            this.chkDontMoveLensForAF.Size = new System.Drawing.Size(170, 21);
            this.chkDontMoveLensForAF.TabIndex = 7;
            this.chkDontMoveLensForAF.Text = "Dont move lens for AF";
            this.chkDontMoveLensForAF.UseVisualStyleBackColor = true;
            this.chkDontMoveLensForAF.CheckedChanged += new System.EventHandler(this.guiControlChanged);
            // 
            // chkDisplayPowerSpectrums
            // 
            this.chkDisplayPowerSpectrums.AutoSize = true;
            this.chkDisplayPowerSpectrums.Location = new System.Drawing.Point(335, 114);
            this.chkDisplayPowerSpectrums.Margin = new System.Windows.Forms.Padding(4);
            this.chkDisplayPowerSpectrums.Name = "chkDisplayPowerSpectrums";
            this.chkDisplayPowerSpectrums.Size = new System.Drawing.Size(187, 21);
            this.chkDisplayPowerSpectrums.TabIndex = 6;
            this.chkDisplayPowerSpectrums.Text = "Display power spectrums";
            this.chkDisplayPowerSpectrums.UseVisualStyleBackColor = true;
            this.chkDisplayPowerSpectrums.CheckedChanged += new System.EventHandler(this.guiControlChanged);
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(335, 207);
            this.btnApply.Margin = new System.Windows.Forms.Padding(4);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(96, 30);
            this.btnApply.TabIndex = 7;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(439, 207);
            this.btnClose.Margin = new System.Windows.Forms.Padding(4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(96, 30);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(331, 27);
            this.label15.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(62, 17);
            this.label15.TabIndex = 12;
            this.label15.Text = "Stacking";
            // 
            // comboBoxStacking
            // 
            this.comboBoxStacking.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStacking.FormattingEnabled = true;
            this.comboBoxStacking.Items.AddRange(new object[] {
            "1",
            "2",
            "4",
            "8",
            "16",
            "32",
            "64",
            "128",
            "256"});
            this.comboBoxStacking.Location = new System.Drawing.Point(420, 23);
            this.comboBoxStacking.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxStacking.Name = "comboBoxStacking";
            this.comboBoxStacking.Size = new System.Drawing.Size(113, 24);
            this.comboBoxStacking.TabIndex = 10;
            this.comboBoxStacking.SelectedIndexChanged += new System.EventHandler(this.guiControlChanged);
            // 
            // SignalProcessingFormMV300
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(548, 255);
            this.Controls.Add(this.chkCaclulateVLO);
            this.Controls.Add(this.chkDopplerCorrection);
            this.Controls.Add(this.chkDontMoveLensForAF);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.chkDisplayPowerSpectrums);
            this.Controls.Add(this.comboBoxStacking);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SignalProcessingFormMV300";
            this.ShowInTaskbar = false;
            this.Text = "Signal Processing Setup";
            this.Shown += new System.EventHandler(this.SignalProcessingFormMV300_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSig1MixingFreq)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRefMixingFreq)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown numericUpDownSig1MixingFreq;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.NumericUpDown numericUpDownRefMixingFreq;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkCaclulateVLO;
        private System.Windows.Forms.ComboBox comboBoxPrimaryReference;
        private System.Windows.Forms.ComboBox comboBoxPrimarySignal;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox chkDopplerCorrection;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.CheckBox chkDontMoveLensForAF;
        private System.Windows.Forms.CheckBox chkDisplayPowerSpectrums;
        private System.Windows.Forms.ComboBox comboBoxStacking;


    }
}
