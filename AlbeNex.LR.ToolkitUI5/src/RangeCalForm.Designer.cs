using System;
using System.Windows.Forms;
using System.Resources;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller5;
using AlbeNex.LR.Comm;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.ToolkitUI5.Lab_Tools
{
    partial class RangeCalForm
    {
        #region Members
        private System.ComponentModel.IContainer components = null;
        private Button btnInput;
        private Button btnRegions;
        private Button btnOptions;
        private Button btnMeasure;
        private Button btnCalculate;
        private Button btnAutoMeasure;
        private Button btnClose;
        private GroupBox groupBox1;
        private RadioButton radioAttenuatorFalse;
        private RadioButton radioAttentuatorTrue;
        private GroupBox groupBox2;
        private TextBox txtIRC;
        private Label label1;
        private GroupBox groupBox3;
        private Label label4;
        private Button btnSetPosition;
        private Label lblLUOM1;
        private TextBox txtRange;
        private Label lblAUOM2;
        private Label lblAUOM1;
        private TextBox txtEl;
        private Label label2;
        private TextBox txtAz;
        private Label label3;
        private Button btnLoadDataFile;
        private OpenFileDialog openRangeCalLogFileDialog;
        #endregion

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RangeCalForm));
            this.btnInput = new System.Windows.Forms.Button();
            this.btnRegions = new System.Windows.Forms.Button();
            this.btnOptions = new System.Windows.Forms.Button();
            this.btnMeasure = new System.Windows.Forms.Button();
            this.btnCalculate = new System.Windows.Forms.Button();
            this.btnAutoMeasure = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioAttenuatorFalse = new System.Windows.Forms.RadioButton();
            this.radioAttentuatorTrue = new System.Windows.Forms.RadioButton();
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
            this.btnLoadDataFile = new System.Windows.Forms.Button();
            this.openRangeCalLogFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnInput
            // 
            this.btnInput.Location = new System.Drawing.Point(255, 13);
            this.btnInput.Name = "btnInput";
            this.btnInput.Size = new System.Drawing.Size(95, 23);
            this.btnInput.TabIndex = 3;
            this.btnInput.Text = "Input...";
            this.btnInput.UseVisualStyleBackColor = true;
            this.btnInput.Click += new System.EventHandler(this.btnInput_Click);
            // 
            // btnRegions
            // 
            this.btnRegions.Location = new System.Drawing.Point(254, 42);
            this.btnRegions.Name = "btnRegions";
            this.btnRegions.Size = new System.Drawing.Size(95, 23);
            this.btnRegions.TabIndex = 4;
            this.btnRegions.Text = "Regions...";
            this.btnRegions.UseVisualStyleBackColor = true;
            this.btnRegions.Click += new System.EventHandler(this.btnRegions_Click);
            // 
            // btnOptions
            // 
            this.btnOptions.Location = new System.Drawing.Point(254, 71);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(95, 23);
            this.btnOptions.TabIndex = 5;
            this.btnOptions.Text = "Options...";
            this.btnOptions.UseVisualStyleBackColor = true;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnMeasure
            // 
            this.btnMeasure.Location = new System.Drawing.Point(254, 100);
            this.btnMeasure.Name = "btnMeasure";
            this.btnMeasure.Size = new System.Drawing.Size(95, 23);
            this.btnMeasure.TabIndex = 6;
            this.btnMeasure.Text = "Measure...";
            this.btnMeasure.UseVisualStyleBackColor = true;
            this.btnMeasure.Click += new System.EventHandler(this.btnMeasure_Click);
            // 
            // btnCalculate
            // 
            this.btnCalculate.Location = new System.Drawing.Point(254, 158);
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Size = new System.Drawing.Size(95, 23);
            this.btnCalculate.TabIndex = 8;
            this.btnCalculate.Text = "Calculate...";
            this.btnCalculate.UseVisualStyleBackColor = true;
            this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
            // 
            // btnAutoMeasure
            // 
            this.btnAutoMeasure.Location = new System.Drawing.Point(255, 129);
            this.btnAutoMeasure.Name = "btnAutoMeasure";
            this.btnAutoMeasure.Size = new System.Drawing.Size(95, 23);
            this.btnAutoMeasure.TabIndex = 7;
            this.btnAutoMeasure.Text = "AutoMeasure...";
            this.btnAutoMeasure.UseVisualStyleBackColor = true;
            this.btnAutoMeasure.Click += new System.EventHandler(this.btnAutoMeasure_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(254, 272);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(95, 23);
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioAttenuatorFalse);
            this.groupBox1.Controls.Add(this.radioAttentuatorTrue);
            this.groupBox1.Location = new System.Drawing.Point(12, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(234, 79);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Attenuator";
            // 
            // radioAttenuatorFalse
            // 
            this.radioAttenuatorFalse.AutoSize = true;
            this.radioAttenuatorFalse.Location = new System.Drawing.Point(16, 43);
            this.radioAttenuatorFalse.Name = "radioAttenuatorFalse";
            this.radioAttenuatorFalse.Size = new System.Drawing.Size(168, 17);
            this.radioAttenuatorFalse.TabIndex = 1;
            this.radioAttenuatorFalse.TabStop = true;
            this.radioAttenuatorFalse.Text = "I am NOT using an attentuator";
            this.radioAttenuatorFalse.UseVisualStyleBackColor = true;
            this.radioAttenuatorFalse.CheckedChanged += new System.EventHandler(this.radioAttenuator_CheckChanged);
            // 
            // radioAttentuatorTrue
            // 
            this.radioAttentuatorTrue.AutoSize = true;
            this.radioAttentuatorTrue.Location = new System.Drawing.Point(16, 20);
            this.radioAttentuatorTrue.Name = "radioAttentuatorTrue";
            this.radioAttentuatorTrue.Size = new System.Drawing.Size(142, 17);
            this.radioAttentuatorTrue.TabIndex = 0;
            this.radioAttentuatorTrue.TabStop = true;
            this.radioAttentuatorTrue.Text = "I am using an attentuator";
            this.radioAttentuatorTrue.UseVisualStyleBackColor = true;
            this.radioAttentuatorTrue.CheckedChanged += new System.EventHandler(this.radioAttenuator_CheckChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtIRC);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(12, 98);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(234, 52);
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
            this.groupBox3.Location = new System.Drawing.Point(12, 156);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(234, 139);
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
            // btnLoadDataFile
            // 
            this.btnLoadDataFile.Location = new System.Drawing.Point(255, 187);
            this.btnLoadDataFile.Name = "btnLoadDataFile";
            this.btnLoadDataFile.Size = new System.Drawing.Size(95, 23);
            this.btnLoadDataFile.TabIndex = 8;
            this.btnLoadDataFile.Text = "Load Data File...";
            this.btnLoadDataFile.UseVisualStyleBackColor = true;
            this.btnLoadDataFile.Click += new System.EventHandler(this.btnLoadDataFile_Click);
            // 
            // openRangeCalLogFileDialog
            // 
            this.openRangeCalLogFileDialog.Filter = "Range Cal Data Files|RangeCal*CalculateData.txt|All files|*.*";
            // 
            // RangeCalForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(356, 303);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnAutoMeasure);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnLoadDataFile);
            this.Controls.Add(this.btnCalculate);
            this.Controls.Add(this.btnMeasure);
            this.Controls.Add(this.btnOptions);
            this.Controls.Add(this.btnRegions);
            this.Controls.Add(this.btnInput);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(372, 337);
            this.Name = "RangeCalForm";
            this.Text = "Range Calibration";
            this.Load += new System.EventHandler(this.RangeCalForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.RangeCalForm_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RangeCalForm_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
