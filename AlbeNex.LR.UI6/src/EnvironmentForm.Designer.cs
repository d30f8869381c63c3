namespace AlbeNex.LR.UI6
{
    partial class EnvironmentForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnvironmentForm));
            this.btnClose = new System.Windows.Forms.Button();
            this.lblTimeStamp = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnOpenDir = new System.Windows.Forms.Button();
            this.btnBackupEnvLog = new System.Windows.Forms.Button();
            this.txtEnvLog = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.numLogDelay = new System.Windows.Forms.NumericUpDown();
            this.environmentCtrl1 = new EnvironmentCtrl();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLogDelay)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(376, 473);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // lblTimeStamp
            // 
            this.lblTimeStamp.AutoSize = true;
            this.lblTimeStamp.Location = new System.Drawing.Point(12, 9);
            this.lblTimeStamp.Name = "lblTimeStamp";
            this.lblTimeStamp.Size = new System.Drawing.Size(74, 13);
            this.lblTimeStamp.TabIndex = 2;
            this.lblTimeStamp.Text = "Last Updated:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.btnOpenDir);
            this.groupBox1.Controls.Add(this.btnBackupEnvLog);
            this.groupBox1.Controls.Add(this.txtEnvLog);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Location = new System.Drawing.Point(12, 336);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(445, 73);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Log File";
            // 
            // btnOpenDir
            // 
            this.btnOpenDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenDir.Location = new System.Drawing.Point(261, 40);
            this.btnOpenDir.Name = "btnOpenDir";
            this.btnOpenDir.Size = new System.Drawing.Size(173, 23);
            this.btnOpenDir.TabIndex = 1;
            this.btnOpenDir.Text = "&Open Log Folder";
            this.btnOpenDir.UseVisualStyleBackColor = true;
            this.btnOpenDir.Click += new System.EventHandler(this.btnOpenLogFolder_Click);
            // 
            // btnBackupEnvLog
            // 
            this.btnBackupEnvLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBackupEnvLog.Location = new System.Drawing.Point(7, 40);
            this.btnBackupEnvLog.Name = "btnBackupEnvLog";
            this.btnBackupEnvLog.Size = new System.Drawing.Size(249, 23);
            this.btnBackupEnvLog.TabIndex = 1;
            this.btnBackupEnvLog.Text = "&Back Up and Clear Log File";
            this.btnBackupEnvLog.UseVisualStyleBackColor = true;
            this.btnBackupEnvLog.Click += new System.EventHandler(this.btnBackupEnvLog_Click);
            // 
            // txtEnvLog
            // 
            this.txtEnvLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEnvLog.Location = new System.Drawing.Point(59, 17);
            this.txtEnvLog.Name = "txtEnvLog";
            this.txtEnvLog.ReadOnly = true;
            this.txtEnvLog.Size = new System.Drawing.Size(377, 20);
            this.txtEnvLog.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(4, 19);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Location:";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.btnApply);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.numLogDelay);
            this.groupBox2.Location = new System.Drawing.Point(15, 419);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(442, 44);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Log Settings";
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(299, 14);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 3;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(185, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "second(s).";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(109, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Log data to file every ";
            // 
            // numLogDelay
            // 
            this.numLogDelay.Location = new System.Drawing.Point(120, 14);
            this.numLogDelay.Maximum = new decimal(new int[] {
            1800,
            0,
            0,
            0});
            this.numLogDelay.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numLogDelay.Name = "numLogDelay";
            this.numLogDelay.Size = new System.Drawing.Size(60, 20);
            this.numLogDelay.TabIndex = 0;
            this.numLogDelay.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // environmentCtrl1
            // 
            this.environmentCtrl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.environmentCtrl1.Location = new System.Drawing.Point(12, 32);
            this.environmentCtrl1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.environmentCtrl1.Name = "environmentCtrl1";
            this.environmentCtrl1.Size = new System.Drawing.Size(445, 297);
            this.environmentCtrl1.TabIndex = 0;
            // 
            // EnvironmentForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(470, 508);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblTimeStamp);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.environmentCtrl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "EnvironmentForm";
            this.ShowInTaskbar = false;
            this.Text = "Environment -Node ???";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EnvironmentForm_FormClosing);
            this.Shown += new System.EventHandler(this.EnvironmentForm_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLogDelay)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private EnvironmentCtrl environmentCtrl1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblTimeStamp;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnBackupEnvLog;
        private System.Windows.Forms.TextBox txtEnvLog;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numLogDelay;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnOpenDir;

    } // End of Class EnvironmentForm
} // End of namespace
