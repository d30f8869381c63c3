namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning.Motion_Control
{
    partial class MotorAmpControl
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
            this.buttonEnableAz = new System.Windows.Forms.Button();
            this.buttonEnableEl = new System.Windows.Forms.Button();
            this.buttonEnableFs = new System.Windows.Forms.Button();
            this.buttonDisableAz = new System.Windows.Forms.Button();
            this.buttonDisableEl = new System.Windows.Forms.Button();
            this.buttonDisableFs = new System.Windows.Forms.Button();
            this.buttonEnableAll = new System.Windows.Forms.Button();
            this.buttonDisableAll = new System.Windows.Forms.Button();
            this.labelAz = new System.Windows.Forms.Label();
            this.labelEl = new System.Windows.Forms.Label();
            this.labelFs = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonEnableAz
            // 
            this.buttonEnableAz.Location = new System.Drawing.Point(18, 65);
            this.buttonEnableAz.Name = "buttonEnableAz";
            this.buttonEnableAz.Size = new System.Drawing.Size(75, 23);
            this.buttonEnableAz.TabIndex = 0;
            this.buttonEnableAz.Text = "Enable";
            this.buttonEnableAz.UseVisualStyleBackColor = true;
            this.buttonEnableAz.Click += new System.EventHandler(this.Button_Click);
            // 
            // buttonEnableEl
            // 
            this.buttonEnableEl.Location = new System.Drawing.Point(99, 65);
            this.buttonEnableEl.Name = "buttonEnableEl";
            this.buttonEnableEl.Size = new System.Drawing.Size(75, 23);
            this.buttonEnableEl.TabIndex = 0;
            this.buttonEnableEl.Text = "Enable";
            this.buttonEnableEl.UseVisualStyleBackColor = true;
            this.buttonEnableEl.Click += new System.EventHandler(this.Button_Click);
            // 
            // buttonEnableFs
            // 
            this.buttonEnableFs.Location = new System.Drawing.Point(180, 65);
            this.buttonEnableFs.Name = "buttonEnableFs";
            this.buttonEnableFs.Size = new System.Drawing.Size(75, 23);
            this.buttonEnableFs.TabIndex = 0;
            this.buttonEnableFs.Text = "Enable";
            this.buttonEnableFs.UseVisualStyleBackColor = true;
            this.buttonEnableFs.Click += new System.EventHandler(this.Button_Click);
            // 
            // buttonDisableAz
            // 
            this.buttonDisableAz.Location = new System.Drawing.Point(18, 94);
            this.buttonDisableAz.Name = "buttonDisableAz";
            this.buttonDisableAz.Size = new System.Drawing.Size(75, 23);
            this.buttonDisableAz.TabIndex = 0;
            this.buttonDisableAz.Text = "Disable";
            this.buttonDisableAz.UseVisualStyleBackColor = true;
            this.buttonDisableAz.Click += new System.EventHandler(this.Button_Click);
            // 
            // buttonDisableEl
            // 
            this.buttonDisableEl.Location = new System.Drawing.Point(99, 94);
            this.buttonDisableEl.Name = "buttonDisableEl";
            this.buttonDisableEl.Size = new System.Drawing.Size(75, 23);
            this.buttonDisableEl.TabIndex = 0;
            this.buttonDisableEl.Text = "Disable";
            this.buttonDisableEl.UseVisualStyleBackColor = true;
            this.buttonDisableEl.Click += new System.EventHandler(this.Button_Click);
            // 
            // buttonDisableFs
            // 
            this.buttonDisableFs.Location = new System.Drawing.Point(180, 94);
            this.buttonDisableFs.Name = "buttonDisableFs";
            this.buttonDisableFs.Size = new System.Drawing.Size(75, 23);
            this.buttonDisableFs.TabIndex = 0;
            this.buttonDisableFs.Text = "Disable";
            this.buttonDisableFs.UseVisualStyleBackColor = true;
            this.buttonDisableFs.Click += new System.EventHandler(this.Button_Click);
            // 
            // buttonEnableAll
            // 
            this.buttonEnableAll.Location = new System.Drawing.Point(278, 65);
            this.buttonEnableAll.Name = "buttonEnableAll";
            this.buttonEnableAll.Size = new System.Drawing.Size(75, 23);
            this.buttonEnableAll.TabIndex = 0;
            this.buttonEnableAll.Text = "Enable All";
            this.buttonEnableAll.UseVisualStyleBackColor = true;
            this.buttonEnableAll.Click += new System.EventHandler(this.Button_Click);
            // 
            // buttonDisableAll
            // 
            this.buttonDisableAll.Location = new System.Drawing.Point(278, 94);
            this.buttonDisableAll.Name = "buttonDisableAll";
            this.buttonDisableAll.Size = new System.Drawing.Size(75, 23);
            this.buttonDisableAll.TabIndex = 0;
            this.buttonDisableAll.Text = "Disable All";
            this.buttonDisableAll.UseVisualStyleBackColor = true;
            this.buttonDisableAll.Click += new System.EventHandler(this.Button_Click);
            // 
            // labelAz
            // 
            this.labelAz.AutoSize = true;
            this.labelAz.Location = new System.Drawing.Point(33, 46);
            this.labelAz.Name = "labelAz";
            this.labelAz.Size = new System.Drawing.Size(44, 13);
            this.labelAz.TabIndex = 1;
            this.labelAz.Text = "Azimuth";
            // 
            // labelEl
            // 
            this.labelEl.AutoSize = true;
            this.labelEl.Location = new System.Drawing.Point(111, 46);
            this.labelEl.Name = "labelEl";
            this.labelEl.Size = new System.Drawing.Size(51, 13);
            this.labelEl.TabIndex = 1;
            this.labelEl.Text = "Elevation";
            // 
            // labelFs
            // 
            this.labelFs.AutoSize = true;
            this.labelFs.Location = new System.Drawing.Point(184, 46);
            this.labelFs.Name = "labelFs";
            this.labelFs.Size = new System.Drawing.Size(67, 13);
            this.labelFs.TabIndex = 1;
            this.labelFs.Text = "Focus Stage";
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.Location = new System.Drawing.Point(15, 10);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(96, 17);
            this.labelTitle.TabIndex = 59;
            this.labelTitle.Text = "Amp Control";
            // 
            // MotorAmpControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelFs);
            this.Controls.Add(this.labelEl);
            this.Controls.Add(this.labelAz);
            this.Controls.Add(this.buttonDisableAll);
            this.Controls.Add(this.buttonDisableFs);
            this.Controls.Add(this.buttonDisableEl);
            this.Controls.Add(this.buttonEnableAll);
            this.Controls.Add(this.buttonEnableFs);
            this.Controls.Add(this.buttonDisableAz);
            this.Controls.Add(this.buttonEnableEl);
            this.Controls.Add(this.buttonEnableAz);
            this.Name = "MotorAmpControl";
            this.Size = new System.Drawing.Size(525, 150);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonEnableAz;
        private System.Windows.Forms.Button buttonEnableEl;
        private System.Windows.Forms.Button buttonEnableFs;
        private System.Windows.Forms.Button buttonDisableAz;
        private System.Windows.Forms.Button buttonDisableEl;
        private System.Windows.Forms.Button buttonDisableFs;
        private System.Windows.Forms.Button buttonEnableAll;
        private System.Windows.Forms.Button buttonDisableAll;
        private System.Windows.Forms.Label labelAz;
        private System.Windows.Forms.Label labelEl;
        private System.Windows.Forms.Label labelFs;
        private System.Windows.Forms.Label labelTitle;

    }
}
