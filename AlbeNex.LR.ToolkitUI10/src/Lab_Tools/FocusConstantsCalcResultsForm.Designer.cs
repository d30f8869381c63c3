namespace AlbeNex.LR.ToolkitUI10.Lab_Tools
{
    partial class FocusConstantsCalcResultsForm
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
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FocusConstantsCalcResultsForm));
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.txtIR_DeltaC = new System.Windows.Forms.TextBox();
            this.txtIR_DeltaB = new System.Windows.Forms.TextBox();
            this.txtIR_DeltaA = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.btnApplyIR = new System.Windows.Forms.Button();
            this.txtIR_ExistC = new System.Windows.Forms.TextBox();
            this.txtIR_ExistB = new System.Windows.Forms.TextBox();
            this.txtIR_ExistA = new System.Windows.Forms.TextBox();
            this.txtIR_AbsMaxErr = new System.Windows.Forms.TextBox();
            this.txtIR_RMS = new System.Windows.Forms.TextBox();
            this.txtIR_C = new System.Windows.Forms.TextBox();
            this.txtIR_B = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtIR_A = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.lblIRNew = new System.Windows.Forms.Label();
            this.lblIRExisting = new System.Windows.Forms.Label();
            this.chartIRFocusTable = new AlbeNex.LR.UI.ChartCtrl();
            this.chartIRFitError = new AlbeNex.LR.UI.ChartCtrl();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageSummary = new System.Windows.Forms.TabPage();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.tabPageIRPlots = new System.Windows.Forms.TabPage();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pictureBoxLegendIR = new System.Windows.Forms.PictureBox();
            this.groupBox4.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPageSummary.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.tabPageIRPlots.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLegendIR)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txtIR_DeltaC);
            this.groupBox4.Controls.Add(this.txtIR_DeltaB);
            this.groupBox4.Controls.Add(this.txtIR_DeltaA);
            this.groupBox4.Controls.Add(this.label14);
            this.groupBox4.Controls.Add(this.btnApplyIR);
            this.groupBox4.Controls.Add(this.txtIR_ExistC);
            this.groupBox4.Controls.Add(this.txtIR_ExistB);
            this.groupBox4.Controls.Add(this.txtIR_ExistA);
            this.groupBox4.Controls.Add(this.txtIR_AbsMaxErr);
            this.groupBox4.Controls.Add(this.txtIR_RMS);
            this.groupBox4.Controls.Add(this.txtIR_C);
            this.groupBox4.Controls.Add(this.txtIR_B);
            this.groupBox4.Controls.Add(this.label1);
            this.groupBox4.Controls.Add(this.txtIR_A);
            this.groupBox4.Controls.Add(this.label13);
            this.groupBox4.Controls.Add(this.label12);
            this.groupBox4.Controls.Add(this.label11);
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this.lblIRNew);
            this.groupBox4.Controls.Add(this.lblIRExisting);
            this.groupBox4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox4.Location = new System.Drawing.Point(0, 0);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(370, 228);
            this.groupBox4.TabIndex = 13;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "IR Results";
            // 
            // txtIR_DeltaC
            // 
            this.txtIR_DeltaC.Location = new System.Drawing.Point(236, 86);
            this.txtIR_DeltaC.Name = "txtIR_DeltaC";
            this.txtIR_DeltaC.ReadOnly = true;
            this.txtIR_DeltaC.Size = new System.Drawing.Size(76, 20);
            this.txtIR_DeltaC.TabIndex = 23;
            this.txtIR_DeltaC.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtIR_DeltaB
            // 
            this.txtIR_DeltaB.Location = new System.Drawing.Point(236, 60);
            this.txtIR_DeltaB.Name = "txtIR_DeltaB";
            this.txtIR_DeltaB.ReadOnly = true;
            this.txtIR_DeltaB.Size = new System.Drawing.Size(76, 20);
            this.txtIR_DeltaB.TabIndex = 24;
            this.txtIR_DeltaB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtIR_DeltaA
            // 
            this.txtIR_DeltaA.Location = new System.Drawing.Point(236, 36);
            this.txtIR_DeltaA.Name = "txtIR_DeltaA";
            this.txtIR_DeltaA.ReadOnly = true;
            this.txtIR_DeltaA.Size = new System.Drawing.Size(76, 20);
            this.txtIR_DeltaA.TabIndex = 21;
            this.txtIR_DeltaA.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(253, 13);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(32, 13);
            this.label14.TabIndex = 20;
            this.label14.Text = "Delta";
            // 
            // btnApplyIR
            // 
            this.btnApplyIR.Location = new System.Drawing.Point(77, 164);
            this.btnApplyIR.Name = "btnApplyIR";
            this.btnApplyIR.Size = new System.Drawing.Size(183, 23);
            this.btnApplyIR.TabIndex = 19;
            this.btnApplyIR.Text = "Apply IR Constants To LR";
            this.btnApplyIR.UseVisualStyleBackColor = true;
            this.btnApplyIR.Click += new System.EventHandler(this.btnApplyIR_Click);
            // 
            // txtIR_ExistC
            // 
            this.txtIR_ExistC.Location = new System.Drawing.Point(156, 86);
            this.txtIR_ExistC.Name = "txtIR_ExistC";
            this.txtIR_ExistC.ReadOnly = true;
            this.txtIR_ExistC.Size = new System.Drawing.Size(76, 20);
            this.txtIR_ExistC.TabIndex = 2;
            this.txtIR_ExistC.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtIR_ExistB
            // 
            this.txtIR_ExistB.Location = new System.Drawing.Point(156, 60);
            this.txtIR_ExistB.Name = "txtIR_ExistB";
            this.txtIR_ExistB.ReadOnly = true;
            this.txtIR_ExistB.Size = new System.Drawing.Size(76, 20);
            this.txtIR_ExistB.TabIndex = 2;
            this.txtIR_ExistB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtIR_ExistA
            // 
            this.txtIR_ExistA.Location = new System.Drawing.Point(156, 36);
            this.txtIR_ExistA.Name = "txtIR_ExistA";
            this.txtIR_ExistA.ReadOnly = true;
            this.txtIR_ExistA.Size = new System.Drawing.Size(76, 20);
            this.txtIR_ExistA.TabIndex = 2;
            this.txtIR_ExistA.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtIR_AbsMaxErr
            // 
            this.txtIR_AbsMaxErr.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.txtIR_AbsMaxErr.Location = new System.Drawing.Point(77, 138);
            this.txtIR_AbsMaxErr.Name = "txtIR_AbsMaxErr";
            this.txtIR_AbsMaxErr.ReadOnly = true;
            this.txtIR_AbsMaxErr.Size = new System.Drawing.Size(76, 20);
            this.txtIR_AbsMaxErr.TabIndex = 2;
            this.txtIR_AbsMaxErr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtIR_RMS
            // 
            this.txtIR_RMS.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.txtIR_RMS.Location = new System.Drawing.Point(77, 112);
            this.txtIR_RMS.Name = "txtIR_RMS";
            this.txtIR_RMS.ReadOnly = true;
            this.txtIR_RMS.Size = new System.Drawing.Size(76, 20);
            this.txtIR_RMS.TabIndex = 2;
            this.txtIR_RMS.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtIR_C
            // 
            this.txtIR_C.Location = new System.Drawing.Point(77, 86);
            this.txtIR_C.Name = "txtIR_C";
            this.txtIR_C.ReadOnly = true;
            this.txtIR_C.Size = new System.Drawing.Size(76, 20);
            this.txtIR_C.TabIndex = 2;
            this.txtIR_C.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtIR_B
            // 
            this.txtIR_B.Location = new System.Drawing.Point(77, 60);
            this.txtIR_B.Name = "txtIR_B";
            this.txtIR_B.ReadOnly = true;
            this.txtIR_B.Size = new System.Drawing.Size(76, 20);
            this.txtIR_B.TabIndex = 2;
            this.txtIR_B.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 141);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Abs. Max Err";
            // 
            // txtIR_A
            // 
            this.txtIR_A.Location = new System.Drawing.Point(77, 36);
            this.txtIR_A.Name = "txtIR_A";
            this.txtIR_A.ReadOnly = true;
            this.txtIR_A.Size = new System.Drawing.Size(76, 20);
            this.txtIR_A.TabIndex = 2;
            this.txtIR_A.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(9, 115);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(62, 13);
            this.label13.TabIndex = 1;
            this.label13.Text = "Stage RMS";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(9, 89);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(14, 13);
            this.label12.TabIndex = 1;
            this.label12.Text = "C";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(9, 63);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(14, 13);
            this.label11.TabIndex = 1;
            this.label11.Text = "B";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(9, 39);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(14, 13);
            this.label10.TabIndex = 1;
            this.label10.Text = "A";
            // 
            // lblIRNew
            // 
            this.lblIRNew.AutoSize = true;
            this.lblIRNew.Location = new System.Drawing.Point(103, 13);
            this.lblIRNew.Name = "lblIRNew";
            this.lblIRNew.Size = new System.Drawing.Size(29, 13);
            this.lblIRNew.TabIndex = 1;
            this.lblIRNew.Text = "New";
            // 
            // lblIRExisting
            // 
            this.lblIRExisting.AutoSize = true;
            this.lblIRExisting.Location = new System.Drawing.Point(173, 13);
            this.lblIRExisting.Name = "lblIRExisting";
            this.lblIRExisting.Size = new System.Drawing.Size(41, 13);
            this.lblIRExisting.TabIndex = 1;
            this.lblIRExisting.Text = "Current";
            // 
            // chartIRFocusTable
            // 
            this.chartIRFocusTable.BackColor = System.Drawing.SystemColors.Window;
            this.chartIRFocusTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartIRFocusTable.Location = new System.Drawing.Point(0, 0);
            this.chartIRFocusTable.Markers = false;
            this.chartIRFocusTable.MinXAxisMax = 0D;
            this.chartIRFocusTable.Name = "chartIRFocusTable";
            this.chartIRFocusTable.Size = new System.Drawing.Size(357, 224);
            this.chartIRFocusTable.TabIndex = 14;
            this.chartIRFocusTable.Title = "IR - Focus Table";
            this.chartIRFocusTable.XAxisLabel = "Range";
            this.chartIRFocusTable.XAxisLimitsBuffer = 0D;
            this.chartIRFocusTable.YAxisLabel = "Focus Position";
            // 
            // chartIRFitError
            // 
            this.chartIRFitError.BackColor = System.Drawing.SystemColors.Window;
            this.chartIRFitError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartIRFitError.Location = new System.Drawing.Point(0, 0);
            this.chartIRFitError.Markers = false;
            this.chartIRFitError.MinXAxisMax = 0D;
            this.chartIRFitError.Name = "chartIRFitError";
            this.chartIRFitError.Size = new System.Drawing.Size(357, 224);
            this.chartIRFitError.TabIndex = 15;
            this.chartIRFitError.Title = "IR - Fit Error";
            this.chartIRFitError.XAxisLabel = "Range";
            this.chartIRFitError.XAxisLimitsBuffer = 0D;
            this.chartIRFitError.YAxisLabel = "Error";
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPageSummary);
            this.tabControl1.Controls.Add(this.tabPageIRPlots);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(740, 260);
            this.tabControl1.TabIndex = 16;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageSummary
            // 
            this.tabPageSummary.Controls.Add(this.splitContainer3);
            this.tabPageSummary.Location = new System.Drawing.Point(4, 22);
            this.tabPageSummary.Name = "tabPageSummary";
            this.tabPageSummary.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSummary.Size = new System.Drawing.Size(732, 234);
            this.tabPageSummary.TabIndex = 0;
            this.tabPageSummary.Text = "Summary";
            this.tabPageSummary.UseVisualStyleBackColor = true;
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Location = new System.Drawing.Point(3, 3);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Panel1.Controls.Add(this.groupBox4);
            this.splitContainer3.Size = new System.Drawing.Size(726, 228);
            this.splitContainer3.SplitterDistance = 370;
            this.splitContainer3.TabIndex = 0;
            // 
            // tabPageIRPlots
            // 
            this.tabPageIRPlots.Controls.Add(this.splitContainer2);
            this.tabPageIRPlots.Location = new System.Drawing.Point(4, 22);
            this.tabPageIRPlots.Name = "tabPageIRPlots";
            this.tabPageIRPlots.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageIRPlots.Size = new System.Drawing.Size(732, 234);
            this.tabPageIRPlots.TabIndex = 1;
            this.tabPageIRPlots.Text = "IR Plots";
            this.tabPageIRPlots.UseVisualStyleBackColor = true;
            // 
            // splitContainer2
            // 
            this.splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(3, 3);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add(this.chartIRFitError);
            this.splitContainer2.Panel2.Controls.Add(this.chartIRFocusTable);
            this.splitContainer2.Size = new System.Drawing.Size(726, 228);
            this.splitContainer2.SplitterDistance = 361;
            this.splitContainer2.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(345, 278);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 18;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(673, 278);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 19;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pictureBoxLegendIR
            // 
            this.pictureBoxLegendIR.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pictureBoxLegendIR.Location = new System.Drawing.Point(482, 271);
            this.pictureBoxLegendIR.Name = "pictureBoxLegendIR";
            this.pictureBoxLegendIR.Size = new System.Drawing.Size(100, 39);
            this.pictureBoxLegendIR.TabIndex = 20;
            this.pictureBoxLegendIR.TabStop = false;
            // 
            // FocusConstantsCalcResultsForm
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(764, 313);
            this.Controls.Add(this.pictureBoxLegendIR);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.tabControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(780, 352);
            this.Name = "FocusConstantsCalcResultsForm";
            this.Text = "Focus Constants Calculations";
            this.Load += new System.EventHandler(this.FocusConstantsCalcResultsForm_Load);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPageSummary.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            this.tabPageIRPlots.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLegendIR)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox txtIR_ExistC;
        private System.Windows.Forms.TextBox txtIR_ExistB;
        private System.Windows.Forms.TextBox txtIR_ExistA;
        private System.Windows.Forms.TextBox txtIR_RMS;
        private System.Windows.Forms.TextBox txtIR_C;
        private System.Windows.Forms.TextBox txtIR_B;
        private System.Windows.Forms.TextBox txtIR_A;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblIRNew;
        private System.Windows.Forms.Label lblIRExisting;
        private AlbeNex.LR.UI.ChartCtrl chartIRFocusTable;
        private AlbeNex.LR.UI.ChartCtrl chartIRFitError;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageSummary;
        private System.Windows.Forms.TabPage tabPageIRPlots;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnApplyIR;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.TextBox txtIR_DeltaC;
        private System.Windows.Forms.TextBox txtIR_DeltaB;
        private System.Windows.Forms.TextBox txtIR_DeltaA;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.PictureBox pictureBoxLegendIR;
        private System.Windows.Forms.TextBox txtIR_AbsMaxErr;
        private System.Windows.Forms.Label label1;
    }
}
