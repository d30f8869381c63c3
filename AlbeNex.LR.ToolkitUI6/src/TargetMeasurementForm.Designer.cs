namespace AlbeNex.LR.ToolkitUI6
{
    partial class TargetMeasurementForm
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
            this.buttonMeasure = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxMeasCount = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxTime = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxQual = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxEl = new System.Windows.Forms.TextBox();
            this.textBoxAz = new System.Windows.Forms.TextBox();
            this.textBoxRg = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.listBoxTargets = new System.Windows.Forms.ListBox();
            this.buttonStressTest = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.txtPVIQual = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonMeasure
            // 
            this.buttonMeasure.Location = new System.Drawing.Point(148, 155);
            this.buttonMeasure.Name = "buttonMeasure";
            this.buttonMeasure.Size = new System.Drawing.Size(152, 41);
            this.buttonMeasure.TabIndex = 0;
            this.buttonMeasure.Text = "Measure";
            this.buttonMeasure.UseVisualStyleBackColor = true;
            this.buttonMeasure.Click += new System.EventHandler(this.buttonMeasure_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.textBoxMeasCount);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.textBoxTime);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.textBoxQual);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.textBoxEl);
            this.groupBox1.Controls.Add(this.textBoxAz);
            this.groupBox1.Controls.Add(this.textBoxRg);
            this.groupBox1.Location = new System.Drawing.Point(12, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(288, 139);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Measurement";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(180, 113);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(93, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "# of Measurement";
            // 
            // textBoxMeasCount
            // 
            this.textBoxMeasCount.Location = new System.Drawing.Point(183, 85);
            this.textBoxMeasCount.Name = "textBoxMeasCount";
            this.textBoxMeasCount.Size = new System.Drawing.Size(68, 20);
            this.textBoxMeasCount.TabIndex = 9;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(95, 113);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(30, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Time";
            // 
            // textBoxTime
            // 
            this.textBoxTime.Location = new System.Drawing.Point(91, 85);
            this.textBoxTime.Name = "textBoxTime";
            this.textBoxTime.Size = new System.Drawing.Size(68, 20);
            this.textBoxTime.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 113);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(39, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Quality";
            // 
            // textBoxQual
            // 
            this.textBoxQual.Location = new System.Drawing.Point(7, 85);
            this.textBoxQual.Name = "textBoxQual";
            this.textBoxQual.Size = new System.Drawing.Size(68, 20);
            this.textBoxQual.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(186, 54);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Elevation";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(95, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Azimuth";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 54);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Range";
            // 
            // textBoxEl
            // 
            this.textBoxEl.Location = new System.Drawing.Point(183, 31);
            this.textBoxEl.Name = "textBoxEl";
            this.textBoxEl.Size = new System.Drawing.Size(68, 20);
            this.textBoxEl.TabIndex = 2;
            // 
            // textBoxAz
            // 
            this.textBoxAz.Location = new System.Drawing.Point(91, 31);
            this.textBoxAz.Name = "textBoxAz";
            this.textBoxAz.Size = new System.Drawing.Size(68, 20);
            this.textBoxAz.TabIndex = 1;
            // 
            // textBoxRg
            // 
            this.textBoxRg.Location = new System.Drawing.Point(7, 31);
            this.textBoxRg.Name = "textBoxRg";
            this.textBoxRg.Size = new System.Drawing.Size(68, 20);
            this.textBoxRg.TabIndex = 0;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(12, 265);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(120, 41);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // listBoxTargets
            // 
            this.listBoxTargets.FormattingEnabled = true;
            this.listBoxTargets.Items.AddRange(new object[] {
            "Tooling Ball",
            "Sphere Fit",
            "Trihedral",
            "Surface",
            "Enhanced Surface",
            "Mirror",
            "Reference Arm",
            "Hole",
            "Retroreflector",
            "Relative MCM"});
            this.listBoxTargets.Location = new System.Drawing.Point(12, 154);
            this.listBoxTargets.Name = "listBoxTargets";
            this.listBoxTargets.Size = new System.Drawing.Size(120, 95);
            this.listBoxTargets.TabIndex = 3;
            // 
            // buttonStressTest
            // 
            this.buttonStressTest.Location = new System.Drawing.Point(148, 203);
            this.buttonStressTest.Name = "buttonStressTest";
            this.buttonStressTest.Size = new System.Drawing.Size(152, 41);
            this.buttonStressTest.TabIndex = 4;
            this.buttonStressTest.Text = "Stress Test";
            this.buttonStressTest.UseVisualStyleBackColor = true;
            this.buttonStressTest.Click += new System.EventHandler(this.buttonStressTest_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Location = new System.Drawing.Point(148, 264);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(152, 41);
            this.buttonStop.TabIndex = 5;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(10, 323);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(84, 13);
            this.label7.TabIndex = 6;
            this.label7.Text = "PVI Quality Filter";
            // 
            // txtPVIQual
            // 
            this.txtPVIQual.Location = new System.Drawing.Point(98, 320);
            this.txtPVIQual.Margin = new System.Windows.Forms.Padding(2);
            this.txtPVIQual.Name = "txtPVIQual";
            this.txtPVIQual.Size = new System.Drawing.Size(76, 20);
            this.txtPVIQual.TabIndex = 7;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(178, 323);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(20, 13);
            this.label8.TabIndex = 6;
            this.label8.Text = "dB";
            // 
            // TargetMeasurementForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(328, 347);
            this.Controls.Add(this.txtPVIQual);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonStressTest);
            this.Controls.Add(this.listBoxTargets);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonMeasure);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "TargetMeasurementForm";
            this.Text = "Target Measurements";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TargetMeasurementForm_FormClosed);
            this.Shown += new System.EventHandler(this.TargetMeasurementForm_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonMeasure;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxEl;
        private System.Windows.Forms.TextBox textBoxAz;
        private System.Windows.Forms.TextBox textBoxRg;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxQual;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxTime;
        private System.Windows.Forms.ListBox listBoxTargets;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxMeasCount;
        private System.Windows.Forms.Button buttonStressTest;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtPVIQual;
        private System.Windows.Forms.Label label8;
    }
}
