namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    internal partial class AutomeasureRunAdvancedSettingsCtrl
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

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel = new System.Windows.Forms.Panel();
            this.timeSpanPickerSelfTest = new AlbeNex.LR.AutomeasureTKPlugIn.TimeSpanPicker();
            this.checkBoxPauseEachIteration = new System.Windows.Forms.CheckBox();
            this.timeSpanPickerPauseEachIteration = new AlbeNex.LR.AutomeasureTKPlugIn.TimeSpanPicker();
            this.checkBoxPerformSelfTestEachIteration = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.radioBtnStartLastMeasured = new System.Windows.Forms.RadioButton();
            this.radioBtnStartNominal = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radioBtnAbortOnFail = new System.Windows.Forms.RadioButton();
            this.radioBtnContinueOnFail = new System.Windows.Forms.RadioButton();
            this.btnTMVConfig = new System.Windows.Forms.Button();
            this.checkBoxPerformSelfTest = new System.Windows.Forms.CheckBox();
            this.checkBoxTMVMode = new System.Windows.Forms.CheckBox();
            this.checkBoxPerformLinearization = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.Controls.Add(this.timeSpanPickerSelfTest);
            this.panel.Controls.Add(this.checkBoxPauseEachIteration);
            this.panel.Controls.Add(this.timeSpanPickerPauseEachIteration);
            this.panel.Controls.Add(this.checkBoxPerformSelfTestEachIteration);
            this.panel.Controls.Add(this.label4);
            this.panel.Controls.Add(this.panel2);
            this.panel.Controls.Add(this.panel1);
            this.panel.Controls.Add(this.btnTMVConfig);
            this.panel.Controls.Add(this.checkBoxPerformSelfTest);
            this.panel.Controls.Add(this.checkBoxTMVMode);
            this.panel.Controls.Add(this.checkBoxPerformLinearization);
            this.panel.Controls.Add(this.label3);
            this.panel.Controls.Add(this.label2);
            this.panel.Controls.Add(this.label1);
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel.Location = new System.Drawing.Point(0, 0);
            this.panel.Margin = new System.Windows.Forms.Padding(2);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(330, 353);
            this.panel.TabIndex = 0;
            // 
            // timeSpanPickerSelfTest
            // 
            this.timeSpanPickerSelfTest.AutoSize = true;
            this.timeSpanPickerSelfTest.Location = new System.Drawing.Point(201, 89);
            this.timeSpanPickerSelfTest.Margin = new System.Windows.Forms.Padding(1);
            this.timeSpanPickerSelfTest.Name = "timeSpanPickerSelfTest";
            this.timeSpanPickerSelfTest.Size = new System.Drawing.Size(104, 18);
            this.timeSpanPickerSelfTest.TabIndex = 14;
            this.timeSpanPickerSelfTest.Value = System.TimeSpan.Parse("00:00:00");
            this.timeSpanPickerSelfTest.ValueChanged += new System.EventHandler(this.TimeSpanPickerSelfTest_ValueChanged);
            // 
            // checkBoxPauseEachIteration
            // 
            this.checkBoxPauseEachIteration.AutoSize = true;
            this.checkBoxPauseEachIteration.Location = new System.Drawing.Point(31, 110);
            this.checkBoxPauseEachIteration.Margin = new System.Windows.Forms.Padding(2);
            this.checkBoxPauseEachIteration.Name = "checkBoxPauseEachIteration";
            this.checkBoxPauseEachIteration.Size = new System.Drawing.Size(168, 17);
            this.checkBoxPauseEachIteration.TabIndex = 13;
            this.checkBoxPauseEachIteration.Text = "Pause after each iteration for: ";
            this.checkBoxPauseEachIteration.UseVisualStyleBackColor = true;
            this.checkBoxPauseEachIteration.CheckedChanged += new System.EventHandler(this.CheckBoxPauseEachIteration_CheckedChanged);
            // 
            // timeSpanPickerPauseEachIteration
            // 
            this.timeSpanPickerPauseEachIteration.AutoSize = true;
            this.timeSpanPickerPauseEachIteration.Location = new System.Drawing.Point(201, 109);
            this.timeSpanPickerPauseEachIteration.Margin = new System.Windows.Forms.Padding(1);
            this.timeSpanPickerPauseEachIteration.Name = "timeSpanPickerPauseEachIteration";
            this.timeSpanPickerPauseEachIteration.Size = new System.Drawing.Size(104, 18);
            this.timeSpanPickerPauseEachIteration.TabIndex = 11;
            this.timeSpanPickerPauseEachIteration.Value = System.TimeSpan.Parse("00:00:00");
            this.timeSpanPickerPauseEachIteration.ValueChanged += new System.EventHandler(this.TimeSpanPickerPauseEachIteration_ValueChanged);
            // 
            // checkBoxPerformSelfTestEachIteration
            // 
            this.checkBoxPerformSelfTestEachIteration.AutoSize = true;
            this.checkBoxPerformSelfTestEachIteration.Location = new System.Drawing.Point(31, 91);
            this.checkBoxPerformSelfTestEachIteration.Margin = new System.Windows.Forms.Padding(2);
            this.checkBoxPerformSelfTestEachIteration.Name = "checkBoxPerformSelfTestEachIteration";
            this.checkBoxPerformSelfTestEachIteration.Size = new System.Drawing.Size(142, 17);
            this.checkBoxPerformSelfTestEachIteration.TabIndex = 10;
            this.checkBoxPerformSelfTestEachIteration.Text = "Schedule self-test every:";
            this.checkBoxPerformSelfTestEachIteration.UseVisualStyleBackColor = true;
            this.checkBoxPerformSelfTestEachIteration.CheckedChanged += new System.EventHandler(this.checkBoxPerformSelfTestEachIteration_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(18, 72);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "For each iteration";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.radioBtnStartLastMeasured);
            this.panel2.Controls.Add(this.radioBtnStartNominal);
            this.panel2.Location = new System.Drawing.Point(31, 150);
            this.panel2.Margin = new System.Windows.Forms.Padding(2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(250, 57);
            this.panel2.TabIndex = 4;
            // 
            // radioBtnStartLastMeasured
            // 
            this.radioBtnStartLastMeasured.AutoSize = true;
            this.radioBtnStartLastMeasured.Location = new System.Drawing.Point(2, 2);
            this.radioBtnStartLastMeasured.Margin = new System.Windows.Forms.Padding(2);
            this.radioBtnStartLastMeasured.Name = "radioBtnStartLastMeasured";
            this.radioBtnStartLastMeasured.Size = new System.Drawing.Size(232, 17);
            this.radioBtnStartLastMeasured.TabIndex = 0;
            this.radioBtnStartLastMeasured.TabStop = true;
            this.radioBtnStartLastMeasured.Text = "Start at the last sucessful measured location";
            this.radioBtnStartLastMeasured.UseVisualStyleBackColor = true;
            this.radioBtnStartLastMeasured.CheckedChanged += new System.EventHandler(this.radioBtnStartLastMeasured_CheckedChanged);
            // 
            // radioBtnStartNominal
            // 
            this.radioBtnStartNominal.AutoSize = true;
            this.radioBtnStartNominal.Location = new System.Drawing.Point(2, 26);
            this.radioBtnStartNominal.Margin = new System.Windows.Forms.Padding(2);
            this.radioBtnStartNominal.Name = "radioBtnStartNominal";
            this.radioBtnStartNominal.Size = new System.Drawing.Size(245, 17);
            this.radioBtnStartNominal.TabIndex = 1;
            this.radioBtnStartNominal.TabStop = true;
            this.radioBtnStartNominal.Text = "Start at the measurement plan nominal location";
            this.radioBtnStartNominal.UseVisualStyleBackColor = true;
            this.radioBtnStartNominal.CheckedChanged += new System.EventHandler(this.radioBtnStartLastMeasured_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radioBtnAbortOnFail);
            this.panel1.Controls.Add(this.radioBtnContinueOnFail);
            this.panel1.Location = new System.Drawing.Point(31, 220);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(274, 58);
            this.panel1.TabIndex = 6;
            // 
            // radioBtnAbortOnFail
            // 
            this.radioBtnAbortOnFail.AutoSize = true;
            this.radioBtnAbortOnFail.Location = new System.Drawing.Point(2, 25);
            this.radioBtnAbortOnFail.Margin = new System.Windows.Forms.Padding(2);
            this.radioBtnAbortOnFail.Name = "radioBtnAbortOnFail";
            this.radioBtnAbortOnFail.Size = new System.Drawing.Size(152, 17);
            this.radioBtnAbortOnFail.TabIndex = 1;
            this.radioBtnAbortOnFail.TabStop = true;
            this.radioBtnAbortOnFail.Text = "Abort the measurement run";
            this.radioBtnAbortOnFail.UseVisualStyleBackColor = true;
            this.radioBtnAbortOnFail.CheckedChanged += new System.EventHandler(this.radioBtnContinueOnFail_CheckedChanged);
            // 
            // radioBtnContinueOnFail
            // 
            this.radioBtnContinueOnFail.AutoSize = true;
            this.radioBtnContinueOnFail.Location = new System.Drawing.Point(2, 1);
            this.radioBtnContinueOnFail.Margin = new System.Windows.Forms.Padding(2);
            this.radioBtnContinueOnFail.Name = "radioBtnContinueOnFail";
            this.radioBtnContinueOnFail.Size = new System.Drawing.Size(259, 17);
            this.radioBtnContinueOnFail.TabIndex = 0;
            this.radioBtnContinueOnFail.TabStop = true;
            this.radioBtnContinueOnFail.Text = "Log the failure and continue the measurement run";
            this.radioBtnContinueOnFail.UseVisualStyleBackColor = true;
            this.radioBtnContinueOnFail.CheckedChanged += new System.EventHandler(this.radioBtnContinueOnFail_CheckedChanged);
            // 
            // btnTMVConfig
            // 
            this.btnTMVConfig.Enabled = false;
            this.btnTMVConfig.Location = new System.Drawing.Point(181, 299);
            this.btnTMVConfig.Margin = new System.Windows.Forms.Padding(2);
            this.btnTMVConfig.Name = "btnTMVConfig";
            this.btnTMVConfig.Size = new System.Drawing.Size(109, 21);
            this.btnTMVConfig.TabIndex = 8;
            this.btnTMVConfig.Text = "TMV Configuration...";
            this.btnTMVConfig.UseVisualStyleBackColor = true;
            // 
            // checkBoxPerformSelfTest
            // 
            this.checkBoxPerformSelfTest.AutoSize = true;
            this.checkBoxPerformSelfTest.Location = new System.Drawing.Point(31, 31);
            this.checkBoxPerformSelfTest.Margin = new System.Windows.Forms.Padding(2);
            this.checkBoxPerformSelfTest.Name = "checkBoxPerformSelfTest";
            this.checkBoxPerformSelfTest.Size = new System.Drawing.Size(101, 17);
            this.checkBoxPerformSelfTest.TabIndex = 1;
            this.checkBoxPerformSelfTest.Text = "Perform self-test";
            this.checkBoxPerformSelfTest.UseVisualStyleBackColor = true;
            this.checkBoxPerformSelfTest.CheckedChanged += new System.EventHandler(this.checkBoxPerformSelfTest_CheckedChanged);
            // 
            // checkBoxTMVMode
            // 
            this.checkBoxTMVMode.AutoSize = true;
            this.checkBoxTMVMode.Enabled = false;
            this.checkBoxTMVMode.Location = new System.Drawing.Point(21, 279);
            this.checkBoxTMVMode.Margin = new System.Windows.Forms.Padding(2);
            this.checkBoxTMVMode.Name = "checkBoxTMVMode";
            this.checkBoxTMVMode.Size = new System.Drawing.Size(235, 17);
            this.checkBoxTMVMode.TabIndex = 7;
            this.checkBoxTMVMode.Text = "Temperature Model Verification Mode (TMV)";
            this.checkBoxTMVMode.UseVisualStyleBackColor = true;
            // 
            // checkBoxPerformLinearization
            // 
            this.checkBoxPerformLinearization.AutoSize = true;
            this.checkBoxPerformLinearization.Location = new System.Drawing.Point(31, 53);
            this.checkBoxPerformLinearization.Margin = new System.Windows.Forms.Padding(2);
            this.checkBoxPerformLinearization.Name = "checkBoxPerformLinearization";
            this.checkBoxPerformLinearization.Size = new System.Drawing.Size(120, 17);
            this.checkBoxPerformLinearization.TabIndex = 2;
            this.checkBoxPerformLinearization.Text = "Perform linearization";
            this.checkBoxPerformLinearization.UseVisualStyleBackColor = true;
            this.checkBoxPerformLinearization.CheckedChanged += new System.EventHandler(this.checkBoxPerformLinearization_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 205);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(162, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "When a target measurement fails";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 136);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(126, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "When measuring a target";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 12);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "When starting a run";
            // 
            // AutomeasureRunAdvancedSettingsCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(304, 275);
            this.Name = "AutomeasureRunAdvancedSettingsCtrl";
            this.Size = new System.Drawing.Size(330, 353);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.CheckBox checkBoxPerformSelfTest;
        private System.Windows.Forms.CheckBox checkBoxPerformLinearization;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton radioBtnAbortOnFail;
        private System.Windows.Forms.RadioButton radioBtnStartNominal;
        private System.Windows.Forms.RadioButton radioBtnContinueOnFail;
        private System.Windows.Forms.RadioButton radioBtnStartLastMeasured;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnTMVConfig;
        private System.Windows.Forms.CheckBox checkBoxTMVMode;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox checkBoxPerformSelfTestEachIteration;
        private System.Windows.Forms.Label label4;
        private TimeSpanPicker timeSpanPickerPauseEachIteration;
        private System.Windows.Forms.CheckBox checkBoxPauseEachIteration;
        private TimeSpanPicker timeSpanPickerSelfTest;
    }
}
