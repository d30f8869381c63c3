using System;
using System.Windows.Forms;

namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.Diagnostic_Tool
{
    partial class DiagnosticToolForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Label lblUITitle;
        private Button btnRun;
        private ProgressBar progressBar;
        private Button btnClose;
        private Label lblTaskMessage;
        private Label lblUIMessage;
        private Button btnOpenLogFolder;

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
        /// </summary>
        private void InitializeComponent()
        {
            this.lblUITitle = new System.Windows.Forms.Label();
            this.btnRun = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblTaskMessage = new System.Windows.Forms.Label();
            this.lblUIMessage = new System.Windows.Forms.Label();
            this.btnOpenLogFolder = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblUITitle
            // 
            this.lblUITitle.AutoSize = true;
            this.lblUITitle.Location = new System.Drawing.Point(9, 7);
            this.lblUITitle.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblUITitle.Name = "lblUITitle";
            this.lblUITitle.Size = new System.Drawing.Size(41, 13);
            this.lblUITitle.TabIndex = 0;
            this.lblUITitle.Text = "UI Title";
            // 
            // btnRun
            // 
            this.btnRun.Location = new System.Drawing.Point(108, 185);
            this.btnRun.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(70, 23);
            this.btnRun.TabIndex = 1;
            this.btnRun.Text = "Run";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(9, 150);
            this.progressBar.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(244, 19);
            this.progressBar.TabIndex = 2;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(182, 185);
            this.btnClose.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(70, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblTaskMessage
            // 
            this.lblTaskMessage.AutoSize = true;
            this.lblTaskMessage.Location = new System.Drawing.Point(9, 133);
            this.lblTaskMessage.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTaskMessage.Name = "lblTaskMessage";
            this.lblTaskMessage.Size = new System.Drawing.Size(77, 13);
            this.lblTaskMessage.TabIndex = 4;
            this.lblTaskMessage.Text = "Task Message";
            // 
            // lblUIMessage
            // 
            this.lblUIMessage.AutoSize = true;
            this.lblUIMessage.Location = new System.Drawing.Point(9, 32);
            this.lblUIMessage.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblUIMessage.Name = "lblUIMessage";
            this.lblUIMessage.Size = new System.Drawing.Size(64, 13);
            this.lblUIMessage.TabIndex = 5;
            this.lblUIMessage.Text = "UI Message";
            // 
            // btnOpenLogFolder
            // 
            this.btnOpenLogFolder.Location = new System.Drawing.Point(9, 185);
            this.btnOpenLogFolder.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnOpenLogFolder.Name = "btnOpenLogFolder";
            this.btnOpenLogFolder.Size = new System.Drawing.Size(95, 23);
            this.btnOpenLogFolder.TabIndex = 6;
            this.btnOpenLogFolder.Text = "Open Log Folder";
            this.btnOpenLogFolder.UseVisualStyleBackColor = true;
            this.btnOpenLogFolder.Visible = false;
            this.btnOpenLogFolder.Click += new System.EventHandler(this.btnOpenLogFolder_Click);
            // 
            // DiagnosticToolForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(263, 219);
            this.Controls.Add(this.btnOpenLogFolder);
            this.Controls.Add(this.lblUIMessage);
            this.Controls.Add(this.lblTaskMessage);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnRun);
            this.Controls.Add(this.lblUITitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "DiagnosticToolForm";
            this.Text = "Diagnostic Tool";
            this.Load += new System.EventHandler(this.DiagTool_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
