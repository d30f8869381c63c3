using AlbeNex.LR.UI6;

namespace AlbeNex.LR.UI5
{
    partial class CalCalculationCtrl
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
            this.txtConfidenceCode = new System.Windows.Forms.TextBox();
            this.progConfidenceCode = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this.listViewResults = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.checkBoxMCM = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Confidence Code:";
            // 
            // txtConfidenceCode
            // 
            this.txtConfidenceCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtConfidenceCode.Location = new System.Drawing.Point(420, 5);
            this.txtConfidenceCode.Name = "txtConfidenceCode";
            this.txtConfidenceCode.ReadOnly = true;
            this.txtConfidenceCode.Size = new System.Drawing.Size(30, 20);
            this.txtConfidenceCode.TabIndex = 1;
            this.txtConfidenceCode.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // progConfidenceCode
            // 
            this.progConfidenceCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progConfidenceCode.Location = new System.Drawing.Point(103, 4);
            this.progConfidenceCode.Name = "progConfidenceCode";
            this.progConfidenceCode.Size = new System.Drawing.Size(311, 23);
            this.progConfidenceCode.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progConfidenceCode.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(95, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Calculated Values:";
            // 
            // listViewResults
            // 
            this.listViewResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listViewResults.Location = new System.Drawing.Point(7, 75);
            this.listViewResults.Name = "listViewResults";
            this.listViewResults.Size = new System.Drawing.Size(432, 197);
            this.listViewResults.TabIndex = 4;
            this.listViewResults.UseCompatibleStateImageBehavior = false;
            this.listViewResults.View = System.Windows.Forms.View.Details;
            this.listViewResults.SizeChanged += new System.EventHandler(this.listViewResults_SizeChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Difference";
            // 
            // checkBoxMCM
            // 
            this.checkBoxMCM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxMCM.AutoSize = true;
            this.checkBoxMCM.Location = new System.Drawing.Point(286, 33);
            this.checkBoxMCM.Name = "checkBoxMCM";
            this.checkBoxMCM.Size = new System.Drawing.Size(167, 17);
            this.checkBoxMCM.TabIndex = 5;
            this.checkBoxMCM.Text = "Monument Calibration Method";
            this.checkBoxMCM.UseVisualStyleBackColor = true;
            // 
            // CalCalculationCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxMCM);
            this.Controls.Add(this.listViewResults);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.progConfidenceCode);
            this.Controls.Add(this.txtConfidenceCode);
            this.Controls.Add(this.label1);
            this.Name = "CalCalculationCtrl";
            this.Size = new System.Drawing.Size(453, 285);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtConfidenceCode;
        private System.Windows.Forms.ProgressBar progConfidenceCode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListView listViewResults;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.CheckBox checkBoxMCM;
    }
}
