namespace AlbeNex.LR.UI6
{
    partial class AutoconnectForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoconnectForm));
            this.lblAttemptingToConnect = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lblRetry = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.timerAutoconnect = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblAttemptingToConnect
            // 
            this.lblAttemptingToConnect.AutoSize = true;
            this.lblAttemptingToConnect.Location = new System.Drawing.Point(16, 11);
            this.lblAttemptingToConnect.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAttemptingToConnect.Name = "lblAttemptingToConnect";
            this.lblAttemptingToConnect.Size = new System.Drawing.Size(282, 17);
            this.lblAttemptingToConnect.TabIndex = 0;
            this.lblAttemptingToConnect.Text = "Attempting to connect to the CLR \'{0}\' at {1}";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(20, 43);
            this.progressBar.Margin = new System.Windows.Forms.Padding(4);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(565, 28);
            this.progressBar.TabIndex = 1;
            // 
            // lblRetry
            // 
            this.lblRetry.AutoSize = true;
            this.lblRetry.Location = new System.Drawing.Point(16, 84);
            this.lblRetry.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblRetry.Name = "lblRetry";
            this.lblRetry.Size = new System.Drawing.Size(96, 17);
            this.lblRetry.TabIndex = 2;
            this.lblRetry.Text = "Retry Number";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(251, 114);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 28);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // timerAutoconnect
            // 
            this.timerAutoconnect.Tick += new System.EventHandler(this.timerAutoconnect_Tick);
            // 
            // AutoconnectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(601, 128);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblRetry);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblAttemptingToConnect);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "AutoconnectForm";
            this.ShowInTaskbar = false;
            this.Text = "Autoconnect";
            this.Load += new System.EventHandler(this.AutoconnectForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblAttemptingToConnect;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label lblRetry;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Timer timerAutoconnect;
    }
}
