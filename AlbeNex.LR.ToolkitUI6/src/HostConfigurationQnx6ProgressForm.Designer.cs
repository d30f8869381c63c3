namespace AlbeNex.LR.ToolkitUI6
{
    partial class HostConfigurationQnx6ProgressForm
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

        private void InitializeComponent()
        {
            this.lblOverviewMessage = new System.Windows.Forms.Label();
            this.lblCurrentTaskMessage = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblOverviewMessage
            // 
            this.lblOverviewMessage.AutoSize = true;
            this.lblOverviewMessage.Location = new System.Drawing.Point(12, 9);
            this.lblOverviewMessage.Name = "lblOverviewMessage";
            this.lblOverviewMessage.Size = new System.Drawing.Size(127, 17);
            this.lblOverviewMessage.TabIndex = 0;
            this.lblOverviewMessage.Text = "Overview Message";
            // 
            // lblCurrentTaskMessage
            // 
            this.lblCurrentTaskMessage.AutoSize = true;
            this.lblCurrentTaskMessage.Location = new System.Drawing.Point(12, 48);
            this.lblCurrentTaskMessage.Name = "lblCurrentTaskMessage";
            this.lblCurrentTaskMessage.Size = new System.Drawing.Size(151, 17);
            this.lblCurrentTaskMessage.TabIndex = 1;
            this.lblCurrentTaskMessage.Text = "Current Task Message";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 99);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(346, 23);
            this.progressBar1.TabIndex = 2;
            // 
            // HostConfigurationQnx6ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(370, 147);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lblCurrentTaskMessage);
            this.Controls.Add(this.lblOverviewMessage);
            this.Name = "HostConfigurationProgressForm";
            this.Text = "Host Configuration Progress";
            this.Load += new System.EventHandler(this.HostConfigurationProgressForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblOverviewMessage;
        private System.Windows.Forms.Label lblCurrentTaskMessage;
        private System.Windows.Forms.ProgressBar progressBar1;
    }
}
