namespace AlbeNex.LR.UI6
{
    partial class CalSelfTestCtrl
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
            this.label1 = new System.Windows.Forms.Label();
            this.txtSelfTestPerformed = new System.Windows.Forms.TextBox();
            this.txtSelfTestTime = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnSkipSelfTest = new System.Windows.Forms.Button();
            this.txtSelfTestDate = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(30, 64);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(145, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Self test has been performed:";
            // 
            // txtSelfTestPerformed
            // 
            this.txtSelfTestPerformed.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtSelfTestPerformed.Location = new System.Drawing.Point(190, 62);
            this.txtSelfTestPerformed.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.txtSelfTestPerformed.Name = "txtSelfTestPerformed";
            this.txtSelfTestPerformed.ReadOnly = true;
            this.txtSelfTestPerformed.Size = new System.Drawing.Size(71, 20);
            this.txtSelfTestPerformed.TabIndex = 1;
            // 
            // txtSelfTestTime
            // 
            this.txtSelfTestTime.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtSelfTestTime.Location = new System.Drawing.Point(190, 83);
            this.txtSelfTestTime.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.txtSelfTestTime.Name = "txtSelfTestTime";
            this.txtSelfTestTime.ReadOnly = true;
            this.txtSelfTestTime.Size = new System.Drawing.Size(136, 20);
            this.txtSelfTestTime.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(41, 86);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(136, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Self Test was performed at:";
            // 
            // btnSkipSelfTest
            // 
            this.btnSkipSelfTest.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSkipSelfTest.Location = new System.Drawing.Point(131, 135);
            this.btnSkipSelfTest.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnSkipSelfTest.Name = "btnSkipSelfTest";
            this.btnSkipSelfTest.Size = new System.Drawing.Size(101, 24);
            this.btnSkipSelfTest.TabIndex = 4;
            this.btnSkipSelfTest.Text = "Skip Self Test...";
            this.btnSkipSelfTest.UseVisualStyleBackColor = true;
            this.btnSkipSelfTest.Click += new System.EventHandler(this.btnSkipSelfTest_Click);
            // 
            // txtSelfTestDate
            // 
            this.txtSelfTestDate.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtSelfTestDate.Location = new System.Drawing.Point(190, 104);
            this.txtSelfTestDate.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.txtSelfTestDate.Name = "txtSelfTestDate";
            this.txtSelfTestDate.ReadOnly = true;
            this.txtSelfTestDate.Size = new System.Drawing.Size(136, 20);
            this.txtSelfTestDate.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(161, 106);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(24, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "On:";
            // 
            // CalSelfTestCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtSelfTestDate);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnSkipSelfTest);
            this.Controls.Add(this.txtSelfTestTime);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtSelfTestPerformed);
            this.Controls.Add(this.label1);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "CalSelfTestCtrl";
            this.Size = new System.Drawing.Size(355, 216);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtSelfTestPerformed;
        private System.Windows.Forms.TextBox txtSelfTestTime;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnSkipSelfTest;
        private System.Windows.Forms.TextBox txtSelfTestDate;
        private System.Windows.Forms.Label label3;
    }
}
