namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    partial class OIFocusConstantEditMeasForm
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
            this.txtRange = new System.Windows.Forms.TextBox();
            this.lblRange = new System.Windows.Forms.Label();
            this.lblWidthIR = new System.Windows.Forms.Label();
            this.txtWidthIR = new System.Windows.Forms.TextBox();
            this.lblStageIR = new System.Windows.Forms.Label();
            this.txtStageIR = new System.Windows.Forms.TextBox();
            this.lblStageRed = new System.Windows.Forms.Label();
            this.txtStageRed = new System.Windows.Forms.TextBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtRange
            // 
            this.txtRange.Location = new System.Drawing.Point(87, 12);
            this.txtRange.Name = "txtRange";
            this.txtRange.Size = new System.Drawing.Size(100, 22);
            this.txtRange.TabIndex = 0;
            // 
            // lblRange
            // 
            this.lblRange.AutoSize = true;
            this.lblRange.Location = new System.Drawing.Point(11, 12);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(50, 17);
            this.lblRange.TabIndex = 1;
            this.lblRange.Text = "Range";
            // 
            // lblWidthIR
            // 
            this.lblWidthIR.AutoSize = true;
            this.lblWidthIR.Location = new System.Drawing.Point(11, 40);
            this.lblWidthIR.Name = "lblWidthIR";
            this.lblWidthIR.Size = new System.Drawing.Size(61, 17);
            this.lblWidthIR.TabIndex = 3;
            this.lblWidthIR.Text = "IR Width";
            // 
            // txtWidthIR
            // 
            this.txtWidthIR.Location = new System.Drawing.Point(87, 40);
            this.txtWidthIR.Name = "txtWidthIR";
            this.txtWidthIR.Size = new System.Drawing.Size(100, 22);
            this.txtWidthIR.TabIndex = 2;
            // 
            // lblStageIR
            // 
            this.lblStageIR.AutoSize = true;
            this.lblStageIR.Location = new System.Drawing.Point(11, 68);
            this.lblStageIR.Name = "lblStageIR";
            this.lblStageIR.Size = new System.Drawing.Size(62, 17);
            this.lblStageIR.TabIndex = 5;
            this.lblStageIR.Text = "IR Stage";
            // 
            // txtStageIR
            // 
            this.txtStageIR.Location = new System.Drawing.Point(87, 68);
            this.txtStageIR.Name = "txtStageIR";
            this.txtStageIR.Size = new System.Drawing.Size(100, 22);
            this.txtStageIR.TabIndex = 4;
            // 
            // lblStageRed
            // 
            this.lblStageRed.AutoSize = true;
            this.lblStageRed.Location = new System.Drawing.Point(11, 96);
            this.lblStageRed.Name = "lblStageRed";
            this.lblStageRed.Size = new System.Drawing.Size(75, 17);
            this.lblStageRed.TabIndex = 7;
            this.lblStageRed.Text = "Red Stage";
            // 
            // txtStageRed
            // 
            this.txtStageRed.Location = new System.Drawing.Point(87, 96);
            this.txtStageRed.Name = "txtStageRed";
            this.txtStageRed.Size = new System.Drawing.Size(100, 22);
            this.txtStageRed.TabIndex = 6;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(20, 145);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 8;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(118, 145);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // OIFocusConstantEditMeasForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(213, 180);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.lblStageRed);
            this.Controls.Add(this.txtStageRed);
            this.Controls.Add(this.lblStageIR);
            this.Controls.Add(this.txtStageIR);
            this.Controls.Add(this.lblWidthIR);
            this.Controls.Add(this.txtWidthIR);
            this.Controls.Add(this.lblRange);
            this.Controls.Add(this.txtRange);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "OIFocusConstantEditMeasForm";
            this.Text = "Edit Measurement";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtRange;
        private System.Windows.Forms.Label lblRange;
        private System.Windows.Forms.Label lblWidthIR;
        private System.Windows.Forms.TextBox txtWidthIR;
        private System.Windows.Forms.Label lblStageIR;
        private System.Windows.Forms.TextBox txtStageIR;
        private System.Windows.Forms.Label lblStageRed;
        private System.Windows.Forms.TextBox txtStageRed;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnCancel;
    }
}
