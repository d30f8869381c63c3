namespace AlbeNex.LR.UI6
{
    partial class CalLinearizationCtrl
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnLinearize = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtLinTime = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtLin = new System.Windows.Forms.TextBox();
            this.timerElapsed = new System.Windows.Forms.Timer(this.components);
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(6, 101);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(531, 27);
            this.label1.TabIndex = 0;
            this.label1.Text = "Note: Linearization values under 20.0 kHz are generally considered sufficient to proceed.";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(346, 18);
            this.label2.TabIndex = 2;
            this.label2.Text = "The most recent linearization value received from the scanner was:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.btnLinearize);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.txtLinTime);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.txtLin);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(4, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(544, 168);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Current Linearity";
            // 
            // btnLinearize
            // 
            this.btnLinearize.Location = new System.Drawing.Point(196, 130);
            this.btnLinearize.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnLinearize.Name = "btnLinearize";
            this.btnLinearize.Size = new System.Drawing.Size(156, 24);
            this.btnLinearize.TabIndex = 9;
            this.btnLinearize.Text = "Perform Linearization";
            this.btnLinearize.UseVisualStyleBackColor = true;
            this.btnLinearize.Click += new System.EventHandler(this.btnLinearize_Click);
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.Location = new System.Drawing.Point(6, 75);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(531, 18);
            this.label5.TabIndex = 7;
            this.label5.Text = "If this linearity is not sufficient, click 'Start' below to begin the linearization process.";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(244, 47);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(49, 18);
            this.label4.TabIndex = 6;
            this.label4.Text = "ago.";
            // 
            // txtLinTime
            // 
            this.txtLinTime.Location = new System.Drawing.Point(138, 44);
            this.txtLinTime.Name = "txtLinTime";
            this.txtLinTime.ReadOnly = true;
            this.txtLinTime.Size = new System.Drawing.Size(106, 20);
            this.txtLinTime.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(6, 47);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(137, 18);
            this.label3.TabIndex = 4;
            this.label3.Text = "This value was received";
            // 
            // txtLin
            // 
            this.txtLin.Location = new System.Drawing.Point(353, 17);
            this.txtLin.Name = "txtLin";
            this.txtLin.ReadOnly = true;
            this.txtLin.Size = new System.Drawing.Size(106, 20);
            this.txtLin.TabIndex = 3;
            // 
            // timerElapsed
            // 
            this.timerElapsed.Interval = 1000;
            this.timerElapsed.Tick += new System.EventHandler(this.timerElapsed_Tick);
            // 
            // CalLinearizationCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "CalLinearizationCtrl";
            this.Size = new System.Drawing.Size(551, 175);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtLinTime;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtLin;
        private System.Windows.Forms.Timer timerElapsed;
        private System.Windows.Forms.Button btnLinearize;
    }
}
