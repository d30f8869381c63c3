namespace AlbeNex.LR.ToolkitUI6
{
    partial class BackupRestoreForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupRestoreForm));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonBackupLogger = new System.Windows.Forms.Button();
            this.btnBackupSettings = new System.Windows.Forms.Button();
            this.btnBackupFull = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btnRestore = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnArchiveLog = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnCancelOperation = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.label1 = new System.Windows.Forms.Label();
            this.txtHostAddress = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.statusStrip1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 261);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(284, 22);
            this.statusStrip1.TabIndex = 6;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsStatus
            // 
            this.tsStatus.Name = "tsStatus";
            this.tsStatus.Size = new System.Drawing.Size(91, 17);
            this.tsStatus.Text = "Not Connected.";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.buttonBackupLogger);
            this.groupBox2.Controls.Add(this.btnBackupSettings);
            this.groupBox2.Controls.Add(this.btnBackupFull);
            this.groupBox2.Location = new System.Drawing.Point(12, 79);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(260, 60);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Backup";
            // 
            // buttonBackupLogger
            // 
            this.buttonBackupLogger.Location = new System.Drawing.Point(173, 19);
            this.buttonBackupLogger.Name = "buttonBackupLogger";
            this.buttonBackupLogger.Size = new System.Drawing.Size(75, 23);
            this.buttonBackupLogger.TabIndex = 0;
            this.buttonBackupLogger.Text = "Logger";
            this.buttonBackupLogger.UseVisualStyleBackColor = true;
            this.buttonBackupLogger.Click += new System.EventHandler(this.ButtonBackupLogger_Click);
            // 
            // btnBackupSettings
            // 
            this.btnBackupSettings.Location = new System.Drawing.Point(92, 19);
            this.btnBackupSettings.Name = "btnBackupSettings";
            this.btnBackupSettings.Size = new System.Drawing.Size(75, 23);
            this.btnBackupSettings.TabIndex = 1;
            this.btnBackupSettings.Text = "Settings";
            this.btnBackupSettings.UseVisualStyleBackColor = true;
            this.btnBackupSettings.Click += new System.EventHandler(this.btnBackupSettings_Click);
            // 
            // btnBackupFull
            // 
            this.btnBackupFull.Location = new System.Drawing.Point(11, 19);
            this.btnBackupFull.Name = "btnBackupFull";
            this.btnBackupFull.Size = new System.Drawing.Size(75, 23);
            this.btnBackupFull.TabIndex = 0;
            this.btnBackupFull.Text = "Full";
            this.btnBackupFull.UseVisualStyleBackColor = true;
            this.btnBackupFull.Click += new System.EventHandler(this.btnBackupFull_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnRestore);
            this.groupBox3.Location = new System.Drawing.Point(12, 145);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(126, 53);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Restore";
            // 
            // btnRestore
            // 
            this.btnRestore.Location = new System.Drawing.Point(28, 19);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(75, 23);
            this.btnRestore.TabIndex = 0;
            this.btnRestore.Text = "Install";
            this.btnRestore.UseVisualStyleBackColor = true;
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.btnArchiveLog);
            this.groupBox4.Location = new System.Drawing.Point(146, 145);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(126, 53);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Archive";
            // 
            // btnArchiveLog
            // 
            this.btnArchiveLog.Location = new System.Drawing.Point(27, 19);
            this.btnArchiveLog.Name = "btnArchiveLog";
            this.btnArchiveLog.Size = new System.Drawing.Size(75, 23);
            this.btnArchiveLog.TabIndex = 0;
            this.btnArchiveLog.Text = "Log";
            this.btnArchiveLog.UseVisualStyleBackColor = true;
            this.btnArchiveLog.Click += new System.EventHandler(this.btnArchiveLog_Click);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(13, 223);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(178, 23);
            this.progressBar.TabIndex = 4;
            // 
            // btnCancelOperation
            // 
            this.btnCancelOperation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelOperation.Location = new System.Drawing.Point(197, 223);
            this.btnCancelOperation.Name = "btnCancelOperation";
            this.btnCancelOperation.Size = new System.Drawing.Size(75, 23);
            this.btnCancelOperation.TabIndex = 5;
            this.btnCancelOperation.Text = "Cancel";
            this.btnCancelOperation.UseVisualStyleBackColor = true;
            this.btnCancelOperation.Click += new System.EventHandler(this.btnCancelOperation_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "cab";
            this.saveFileDialog.Filter = "CAB Files|*.cab";
            this.saveFileDialog.Title = "Choose Location to Store Firmware Backup";
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "cab";
            this.openFileDialog.Filter = "CAB Files|*.cab";
            this.openFileDialog.Title = "Choose Firmware File To Install";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(25, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "IP Address:";
            // 
            // txtHostAddress
            // 
            this.txtHostAddress.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.txtHostAddress.Location = new System.Drawing.Point(104, 20);
            this.txtHostAddress.Name = "txtHostAddress";
            this.txtHostAddress.Size = new System.Drawing.Size(128, 20);
            this.txtHostAddress.TabIndex = 1;
            this.txtHostAddress.TextChanged += new System.EventHandler(this.txtHostAddress_TextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtHostAddress);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(260, 61);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Host";
            // 
            // BackupRestoreForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 283);
            this.Controls.Add(this.btnCancelOperation);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "BackupRestoreForm";
            this.Text = "Backup/Restore";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BackupRestoreForm_FormClosing);
            this.Load += new System.EventHandler(this.BackupRestoreForm_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tsStatus;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnBackupSettings;
        private System.Windows.Forms.Button btnBackupFull;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnRestore;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button btnArchiveLog;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button btnCancelOperation;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtHostAddress;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonBackupLogger;
    }
}
