namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    partial class RangeCalSingleLOStepForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RangeCalSingleLOStepForm));
            this.label1 = new System.Windows.Forms.Label();
            this.txtInterferometerRange = new System.Windows.Forms.TextBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDiscard = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.mainLOCtrl = new AlbeNex.LR.ToolkitUI6.Lab_Tools.RangeCalLOMeasurementCtrl();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(153, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Interferometer Range (UOLM): ";
            // 
            // txtInterferometerRange
            // 
            this.txtInterferometerRange.BackColor = System.Drawing.SystemColors.Control;
            this.txtInterferometerRange.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtInterferometerRange.Location = new System.Drawing.Point(172, 10);
            this.txtInterferometerRange.Name = "txtInterferometerRange";
            this.txtInterferometerRange.ReadOnly = true;
            this.txtInterferometerRange.Size = new System.Drawing.Size(116, 20);
            this.txtInterferometerRange.TabIndex = 1;
            this.txtInterferometerRange.Text = "???";
            this.txtInterferometerRange.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(7, 286);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(57, 23);
            this.btnStart.TabIndex = 2;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(64, 286);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(57, 23);
            this.btnStop.TabIndex = 2;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(178, 286);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(57, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnDiscard
            // 
            this.btnDiscard.Location = new System.Drawing.Point(121, 286);
            this.btnDiscard.Name = "btnDiscard";
            this.btnDiscard.Size = new System.Drawing.Size(57, 23);
            this.btnDiscard.TabIndex = 2;
            this.btnDiscard.Text = "Discard";
            this.btnDiscard.UseVisualStyleBackColor = true;
            this.btnDiscard.Click += new System.EventHandler(this.btnDiscard_Click);
            // 
            // btnNext
            // 
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnNext.Enabled = false;
            this.btnNext.Location = new System.Drawing.Point(235, 286);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(57, 23);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "Next >>";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // mainLOCtrl
            // 
            this.mainLOCtrl.LOName = "Main LO";
            this.mainLOCtrl.LONum = 0;
            this.mainLOCtrl.Location = new System.Drawing.Point(25, 36);
            this.mainLOCtrl.MaxMeasurements = 100;
            this.mainLOCtrl.Name = "mainLOCtrl";
            this.mainLOCtrl.Size = new System.Drawing.Size(253, 244);
            this.mainLOCtrl.TabIndex = 3;
            // 
            // RangeCalSingleLOStepForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(305, 321);
            this.Controls.Add(this.mainLOCtrl);
            this.Controls.Add(this.btnDiscard);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.txtInterferometerRange);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "RangeCalSingleLOStepForm";
            this.ShowInTaskbar = false;
            this.Text = "Range Calibration Single LO Measurement";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RangeCalSingleLOStepForm_FormClosing);
            this.Load += new System.EventHandler(this.RangeCalSingleLOStepForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtInterferometerRange;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnDiscard;
        private System.Windows.Forms.Button btnNext;
        private RangeCalLOMeasurementCtrl mainLOCtrl;
    }
}
