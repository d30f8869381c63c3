namespace AlbeNex.LR.ToolkitUI6
{
    partial class StressTestForm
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StressTestForm));
            this.label1 = new System.Windows.Forms.Label();
            this.lblStartTime = new System.Windows.Forms.Label();
            this.lblDuration = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblMeasurements = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblSelfTests = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblLinearizations = new System.Windows.Forms.Label();
            this.lblMovements = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.lblCurrentStep = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lblTimeLastResponse = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Start Time:";
            // 
            // lblStartTime
            // 
            this.lblStartTime.AutoSize = true;
            this.lblStartTime.Location = new System.Drawing.Point(95, 13);
            this.lblStartTime.Name = "lblStartTime";
            this.lblStartTime.Size = new System.Drawing.Size(117, 13);
            this.lblStartTime.TabIndex = 0;
            this.lblStartTime.Text = "1/1/2000 12:00:00 AM";
            // 
            // lblDuration
            // 
            this.lblDuration.AutoSize = true;
            this.lblDuration.Location = new System.Drawing.Point(95, 63);
            this.lblDuration.Name = "lblDuration";
            this.lblDuration.Size = new System.Drawing.Size(50, 13);
            this.lblDuration.TabIndex = 2;
            this.lblDuration.Text = "1h 1m 1s";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(50, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Duration:";
            // 
            // lblMeasurements
            // 
            this.lblMeasurements.AutoSize = true;
            this.lblMeasurements.Location = new System.Drawing.Point(95, 113);
            this.lblMeasurements.Name = "lblMeasurements";
            this.lblMeasurements.Size = new System.Drawing.Size(13, 13);
            this.lblMeasurements.TabIndex = 4;
            this.lblMeasurements.Text = "0";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(13, 113);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(79, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Measurements:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(13, 138);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(57, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "Self Tests:";
            // 
            // lblSelfTests
            // 
            this.lblSelfTests.AutoSize = true;
            this.lblSelfTests.Location = new System.Drawing.Point(95, 138);
            this.lblSelfTests.Name = "lblSelfTests";
            this.lblSelfTests.Size = new System.Drawing.Size(13, 13);
            this.lblSelfTests.TabIndex = 4;
            this.lblSelfTests.Text = "0";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(13, 163);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(74, 13);
            this.label7.TabIndex = 3;
            this.label7.Text = "Linearizations:";
            // 
            // lblLinearizations
            // 
            this.lblLinearizations.AutoSize = true;
            this.lblLinearizations.Location = new System.Drawing.Point(95, 163);
            this.lblLinearizations.Name = "lblLinearizations";
            this.lblLinearizations.Size = new System.Drawing.Size(13, 13);
            this.lblLinearizations.TabIndex = 4;
            this.lblLinearizations.Text = "0";
            // 
            // lblMovements
            // 
            this.lblMovements.AutoSize = true;
            this.lblMovements.Location = new System.Drawing.Point(95, 88);
            this.lblMovements.Name = "lblMovements";
            this.lblMovements.Size = new System.Drawing.Size(13, 13);
            this.lblMovements.TabIndex = 6;
            this.lblMovements.Text = "0";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(13, 88);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 13);
            this.label10.TabIndex = 5;
            this.label10.Text = "Movements:";
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(301, 132);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 23);
            this.btnStop.TabIndex = 7;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(301, 161);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 7;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 187);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(69, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Current Step:";
            // 
            // lblCurrentStep
            // 
            this.lblCurrentStep.AutoSize = true;
            this.lblCurrentStep.Location = new System.Drawing.Point(94, 187);
            this.lblCurrentStep.Name = "lblCurrentStep";
            this.lblCurrentStep.Size = new System.Drawing.Size(44, 13);
            this.lblCurrentStep.TabIndex = 4;
            this.lblCurrentStep.Text = "Nothing";
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // lblTimeLastResponse
            // 
            this.lblTimeLastResponse.AutoSize = true;
            this.lblTimeLastResponse.Location = new System.Drawing.Point(95, 37);
            this.lblTimeLastResponse.Name = "lblTimeLastResponse";
            this.lblTimeLastResponse.Size = new System.Drawing.Size(117, 13);
            this.lblTimeLastResponse.TabIndex = 9;
            this.lblTimeLastResponse.Text = "1/1/2000 12:00:00 AM";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(13, 37);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(81, 13);
            this.label8.TabIndex = 8;
            this.label8.Text = "Last Response:";
            // 
            // StressTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(388, 222);
            this.ControlBox = false;
            this.Controls.Add(this.lblTimeLastResponse);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.lblMovements);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.lblCurrentStep);
            this.Controls.Add(this.lblLinearizations);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lblSelfTests);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblMeasurements);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblDuration);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblStartTime);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StressTestForm";
            this.Text = "Stress Test";
            this.Load += new System.EventHandler(this.StressTestForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblStartTime;
        private System.Windows.Forms.Label lblDuration;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblMeasurements;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblSelfTests;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblLinearizations;
        private System.Windows.Forms.Label lblMovements;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblCurrentStep;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lblTimeLastResponse;
        private System.Windows.Forms.Label label8;
    }
}
