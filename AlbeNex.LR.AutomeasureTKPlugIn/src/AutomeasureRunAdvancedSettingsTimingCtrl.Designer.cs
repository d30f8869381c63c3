namespace AlbeNex.LR.AutomeasureTKPlugIn
{
	partial class AutomeasureRunAdvancedSettingsTimingCtrl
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.numericUpDownVideoFrameGrabTimeout = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.timeSpanPickerEnvRetrievalFreq = new AlbeNex.LR.AutomeasureTKPlugIn.TimeSpanPicker();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownVideoFrameGrabTimeout)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(23, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(247, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "Environment Retrieval Frequency:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(23, 61);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(193, 20);
			this.label2.TabIndex = 0;
			this.label2.Text = "Video Frame Grab Pause:";
			// 
			// numericUpDownVideoFrameGrabTimeout
			// 
			this.numericUpDownVideoFrameGrabTimeout.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.numericUpDownVideoFrameGrabTimeout.Location = new System.Drawing.Point(276, 59);
			this.numericUpDownVideoFrameGrabTimeout.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.numericUpDownVideoFrameGrabTimeout.Name = "numericUpDownVideoFrameGrabTimeout";
			this.numericUpDownVideoFrameGrabTimeout.Size = new System.Drawing.Size(120, 26);
			this.numericUpDownVideoFrameGrabTimeout.TabIndex = 1;
			this.numericUpDownVideoFrameGrabTimeout.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numericUpDownVideoFrameGrabTimeout.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
			this.numericUpDownVideoFrameGrabTimeout.ValueChanged += new System.EventHandler(this.numericUpDownVideoFrameGrabTimeout_ValueChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(403, 64);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(30, 20);
			this.label4.TabIndex = 2;
			this.label4.Text = "ms";
			// 
			// timeSpanPickerEnvRetrievalFreq
			// 
			this.timeSpanPickerEnvRetrievalFreq.AutoSize = true;
			this.timeSpanPickerEnvRetrievalFreq.Location = new System.Drawing.Point(276, 22);
			this.timeSpanPickerEnvRetrievalFreq.Name = "timeSpanPickerEnvRetrievalFreq";
			this.timeSpanPickerEnvRetrievalFreq.Size = new System.Drawing.Size(162, 27);
			this.timeSpanPickerEnvRetrievalFreq.TabIndex = 3;
			this.timeSpanPickerEnvRetrievalFreq.Value = System.TimeSpan.Parse("00:01:00");
			this.timeSpanPickerEnvRetrievalFreq.ValueChanged += new System.EventHandler(this.timeSpanPickerEnvRetrievalFreq_ValueChanged);
			// 
			// AutomeasureRunAdvancedSettingsTimingCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.timeSpanPickerEnvRetrievalFreq);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.numericUpDownVideoFrameGrabTimeout);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.MinimumSize = new System.Drawing.Size(456, 423);
			this.Name = "AutomeasureRunAdvancedSettingsTimingCtrl";
			this.Size = new System.Drawing.Size(456, 423);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownVideoFrameGrabTimeout)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numericUpDownVideoFrameGrabTimeout;
        private System.Windows.Forms.Label label4;
        private TimeSpanPicker timeSpanPickerEnvRetrievalFreq;
    }
}
