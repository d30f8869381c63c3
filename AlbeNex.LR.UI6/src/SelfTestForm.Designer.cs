namespace AlbeNex.LR.UI6
{
    partial class SelfTestForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelfTestForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblMeasQty = new System.Windows.Forms.Label();
            this.progMirrorMeas = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this.txtRefArmMeasurement = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.picQuality = new System.Windows.Forms.PictureBox();
            this.lblQualityThreshold = new System.Windows.Forms.Label();
            this.txtQual = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtDeltaMeasNom = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.picMeanQuality = new System.Windows.Forms.PictureBox();
            this.picMirrorOffsetStdDev = new System.Windows.Forms.PictureBox();
            this.picMirrorOffsetDelta = new System.Windows.Forms.PictureBox();
            this.lblMirrorOffsetDeltaThreshold = new System.Windows.Forms.Label();
            this.lblMeanQualityThreshold = new System.Windows.Forms.Label();
            this.txtMeanQuality = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.lblMirrorOffsetStdDevThreshold = new System.Windows.Forms.Label();
            this.txtMirrorOffsetStdDev = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtMirrorOffsetDelta = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBoxStatus = new System.Windows.Forms.GroupBox();
            this.listStatus = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.btnMore = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picQuality)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMeanQuality)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMirrorOffsetStdDev)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMirrorOffsetDelta)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.groupBoxStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.lblMeasQty);
            this.groupBox1.Controls.Add(this.progMirrorMeas);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtRefArmMeasurement);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(562, 89);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Status";
            // 
            // lblMeasQty
            // 
            this.lblMeasQty.AutoSize = true;
            this.lblMeasQty.Location = new System.Drawing.Point(503, 54);
            this.lblMeasQty.Name = "lblMeasQty";
            this.lblMeasQty.Size = new System.Drawing.Size(30, 13);
            this.lblMeasQty.TabIndex = 6;
            this.lblMeasQty.Text = "0/10";
            this.lblMeasQty.Visible = false;
            // 
            // progMirrorMeas
            // 
            this.progMirrorMeas.Location = new System.Drawing.Point(122, 51);
            this.progMirrorMeas.Name = "progMirrorMeas";
            this.progMirrorMeas.Size = new System.Drawing.Size(375, 23);
            this.progMirrorMeas.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progMirrorMeas.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(107, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Mirror measurements:";
            // 
            // txtRefArmMeasurement
            // 
            this.txtRefArmMeasurement.Location = new System.Drawing.Point(257, 19);
            this.txtRefArmMeasurement.Name = "txtRefArmMeasurement";
            this.txtRefArmMeasurement.ReadOnly = true;
            this.txtRefArmMeasurement.Size = new System.Drawing.Size(100, 20);
            this.txtRefArmMeasurement.TabIndex = 1;
            this.txtRefArmMeasurement.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(146, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Reference arm measurement:";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.picQuality);
            this.groupBox2.Controls.Add(this.lblQualityThreshold);
            this.groupBox2.Controls.Add(this.txtQual);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.txtDeltaMeasNom);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Location = new System.Drawing.Point(12, 107);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(562, 89);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Reference Arm Length";
            // 
            // picQuality
            // 
            this.picQuality.Location = new System.Drawing.Point(370, 39);
            this.picQuality.Name = "picQuality";
            this.picQuality.Size = new System.Drawing.Size(32, 32);
            this.picQuality.TabIndex = 5;
            this.picQuality.TabStop = false;
            // 
            // lblQualityThreshold
            // 
            this.lblQualityThreshold.AutoSize = true;
            this.lblQualityThreshold.Location = new System.Drawing.Point(398, 51);
            this.lblQualityThreshold.Name = "lblQualityThreshold";
            this.lblQualityThreshold.Size = new System.Drawing.Size(93, 13);
            this.lblQualityThreshold.TabIndex = 4;
            this.lblQualityThreshold.Text = "Threshold: >= 115";
            this.lblQualityThreshold.Visible = false;
            // 
            // txtQual
            // 
            this.txtQual.Location = new System.Drawing.Point(257, 48);
            this.txtQual.Name = "txtQual";
            this.txtQual.ReadOnly = true;
            this.txtQual.Size = new System.Drawing.Size(100, 20);
            this.txtQual.TabIndex = 3;
            this.txtQual.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 51);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Quality (dB):";
            // 
            // txtDeltaMeasNom
            // 
            this.txtDeltaMeasNom.Location = new System.Drawing.Point(257, 19);
            this.txtDeltaMeasNom.Name = "txtDeltaMeasNom";
            this.txtDeltaMeasNom.ReadOnly = true;
            this.txtDeltaMeasNom.Size = new System.Drawing.Size(100, 20);
            this.txtDeltaMeasNom.TabIndex = 1;
            this.txtDeltaMeasNom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(246, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Delta of Measurement and Nominal Value (UOLM):";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.picMeanQuality);
            this.groupBox3.Controls.Add(this.picMirrorOffsetStdDev);
            this.groupBox3.Controls.Add(this.picMirrorOffsetDelta);
            this.groupBox3.Controls.Add(this.lblMirrorOffsetDeltaThreshold);
            this.groupBox3.Controls.Add(this.lblMeanQualityThreshold);
            this.groupBox3.Controls.Add(this.txtMeanQuality);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.lblMirrorOffsetStdDevThreshold);
            this.groupBox3.Controls.Add(this.txtMirrorOffsetStdDev);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.txtMirrorOffsetDelta);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Location = new System.Drawing.Point(12, 202);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(562, 113);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Mirror at -90 Degrees Elevation";
            // 
            // picMeanQuality
            // 
            this.picMeanQuality.Location = new System.Drawing.Point(368, 69);
            this.picMeanQuality.Name = "picMeanQuality";
            this.picMeanQuality.Size = new System.Drawing.Size(32, 32);
            this.picMeanQuality.TabIndex = 9;
            this.picMeanQuality.TabStop = false;
            // 
            // picMirrorOffsetStdDev
            // 
            this.picMirrorOffsetStdDev.Location = new System.Drawing.Point(368, 41);
            this.picMirrorOffsetStdDev.Name = "picMirrorOffsetStdDev";
            this.picMirrorOffsetStdDev.Size = new System.Drawing.Size(32, 32);
            this.picMirrorOffsetStdDev.TabIndex = 8;
            this.picMirrorOffsetStdDev.TabStop = false;
            // 
            // picMirrorOffsetDelta
            // 
            this.picMirrorOffsetDelta.Location = new System.Drawing.Point(368, 11);
            this.picMirrorOffsetDelta.Name = "picMirrorOffsetDelta";
            this.picMirrorOffsetDelta.Size = new System.Drawing.Size(32, 32);
            this.picMirrorOffsetDelta.TabIndex = 6;
            this.picMirrorOffsetDelta.TabStop = false;
            // 
            // lblMirrorOffsetDeltaThreshold
            // 
            this.lblMirrorOffsetDeltaThreshold.AutoSize = true;
            this.lblMirrorOffsetDeltaThreshold.Location = new System.Drawing.Point(400, 22);
            this.lblMirrorOffsetDeltaThreshold.Name = "lblMirrorOffsetDeltaThreshold";
            this.lblMirrorOffsetDeltaThreshold.Size = new System.Drawing.Size(98, 13);
            this.lblMirrorOffsetDeltaThreshold.TabIndex = 5;
            this.lblMirrorOffsetDeltaThreshold.Text = "Threshold: < 1 inch";
            this.lblMirrorOffsetDeltaThreshold.Visible = false;
            // 
            // lblMeanQualityThreshold
            // 
            this.lblMeanQualityThreshold.AutoSize = true;
            this.lblMeanQualityThreshold.Location = new System.Drawing.Point(400, 82);
            this.lblMeanQualityThreshold.Name = "lblMeanQualityThreshold";
            this.lblMeanQualityThreshold.Size = new System.Drawing.Size(93, 13);
            this.lblMeanQualityThreshold.TabIndex = 7;
            this.lblMeanQualityThreshold.Text = "Threshold: >= 130";
            this.lblMeanQualityThreshold.Visible = false;
            // 
            // txtMeanQuality
            // 
            this.txtMeanQuality.Location = new System.Drawing.Point(257, 79);
            this.txtMeanQuality.Name = "txtMeanQuality";
            this.txtMeanQuality.ReadOnly = true;
            this.txtMeanQuality.Size = new System.Drawing.Size(100, 20);
            this.txtMeanQuality.TabIndex = 6;
            this.txtMeanQuality.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(9, 82);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(94, 13);
            this.label9.TabIndex = 5;
            this.label9.Text = "Mean Quality (dB):";
            // 
            // lblMirrorOffsetStdDevThreshold
            // 
            this.lblMirrorOffsetStdDevThreshold.AutoSize = true;
            this.lblMirrorOffsetStdDevThreshold.Location = new System.Drawing.Point(400, 51);
            this.lblMirrorOffsetStdDevThreshold.Name = "lblMirrorOffsetStdDevThreshold";
            this.lblMirrorOffsetStdDevThreshold.Size = new System.Drawing.Size(136, 13);
            this.lblMirrorOffsetStdDevThreshold.TabIndex = 4;
            this.lblMirrorOffsetStdDevThreshold.Text = "Threshold: < 0.0020 inches";
            this.lblMirrorOffsetStdDevThreshold.Visible = false;
            // 
            // txtMirrorOffsetStdDev
            // 
            this.txtMirrorOffsetStdDev.Location = new System.Drawing.Point(257, 48);
            this.txtMirrorOffsetStdDev.Name = "txtMirrorOffsetStdDev";
            this.txtMirrorOffsetStdDev.ReadOnly = true;
            this.txtMirrorOffsetStdDev.Size = new System.Drawing.Size(100, 20);
            this.txtMirrorOffsetStdDev.TabIndex = 3;
            this.txtMirrorOffsetStdDev.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 51);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(201, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Mirror Offset Standard Deviation (UOLM):";
            // 
            // txtMirrorOffsetDelta
            // 
            this.txtMirrorOffsetDelta.Location = new System.Drawing.Point(257, 19);
            this.txtMirrorOffsetDelta.Name = "txtMirrorOffsetDelta";
            this.txtMirrorOffsetDelta.ReadOnly = true;
            this.txtMirrorOffsetDelta.Size = new System.Drawing.Size(100, 20);
            this.txtMirrorOffsetDelta.TabIndex = 1;
            this.txtMirrorOffsetDelta.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 22);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(135, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Mirror Offset Delta (UOLM):";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(499, 321);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Close";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnStart
            // 
            this.btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStart.Location = new System.Drawing.Point(413, 321);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 518);
            this.statusStrip1.MaximumSize = new System.Drawing.Size(586, 22);
            this.statusStrip1.MinimumSize = new System.Drawing.Size(586, 22);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(586, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 8;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsStatus
            // 
            this.tsStatus.Name = "tsStatus";
            this.tsStatus.Size = new System.Drawing.Size(82, 17);
            this.tsStatus.Text = "Disconnected.";
            // 
            // groupBoxStatus
            // 
            this.groupBoxStatus.Controls.Add(this.listStatus);
            this.groupBoxStatus.Location = new System.Drawing.Point(12, 356);
            this.groupBoxStatus.Name = "groupBoxStatus";
            this.groupBoxStatus.Size = new System.Drawing.Size(562, 153);
            this.groupBoxStatus.TabIndex = 9;
            this.groupBoxStatus.TabStop = false;
            this.groupBoxStatus.Text = "Status Log";
            this.groupBoxStatus.Visible = false;
            // 
            // listStatus
            // 
            this.listStatus.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listStatus.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listStatus.Location = new System.Drawing.Point(12, 19);
            this.listStatus.Name = "listStatus";
            this.listStatus.Size = new System.Drawing.Size(544, 128);
            this.listStatus.TabIndex = 0;
            this.listStatus.UseCompatibleStateImageBehavior = false;
            this.listStatus.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 493;
            // 
            // btnMore
            // 
            this.btnMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMore.Location = new System.Drawing.Point(12, 321);
            this.btnMore.Name = "btnMore";
            this.btnMore.Size = new System.Drawing.Size(75, 23);
            this.btnMore.TabIndex = 10;
            this.btnMore.Text = ">>>";
            this.btnMore.UseVisualStyleBackColor = true;
            this.btnMore.Click += new System.EventHandler(this.btnMore_Click);
            // 
            // SelfTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(586, 540);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnMore);
            this.Controls.Add(this.groupBoxStatus);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(580, 397);
            this.Name = "SelfTestForm";
            this.ShowInTaskbar = false;
            this.Text = "Self Test";
            this.Load += new System.EventHandler(this.SelfTestForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picQuality)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMeanQuality)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMirrorOffsetStdDev)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMirrorOffsetDelta)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBoxStatus.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtRefArmMeasurement;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar progMirrorMeas;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lblQualityThreshold;
        private System.Windows.Forms.TextBox txtQual;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtDeltaMeasNom;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label lblMeanQualityThreshold;
        private System.Windows.Forms.TextBox txtMeanQuality;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label lblMirrorOffsetStdDevThreshold;
        private System.Windows.Forms.TextBox txtMirrorOffsetStdDev;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtMirrorOffsetDelta;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblMirrorOffsetDeltaThreshold;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.PictureBox picQuality;
        private System.Windows.Forms.PictureBox picMeanQuality;
        private System.Windows.Forms.PictureBox picMirrorOffsetStdDev;
        private System.Windows.Forms.PictureBox picMirrorOffsetDelta;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tsStatus;
        private System.Windows.Forms.GroupBox groupBoxStatus;
        private System.Windows.Forms.Button btnMore;
        private System.Windows.Forms.Label lblMeasQty;
        private System.Windows.Forms.ListView listStatus;
        private System.Windows.Forms.ColumnHeader columnHeader1;
    }
}
