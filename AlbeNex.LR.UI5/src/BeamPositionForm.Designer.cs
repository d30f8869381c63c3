using AlbeNex.LR.UI6;

namespace AlbeNex.LR.UI5
{
    partial class BeamPositionForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BeamPositionForm));
            this.btnGetPos = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblLUOM1 = new System.Windows.Forms.Label();
            this.txtRange = new System.Windows.Forms.TextBox();
            this.chkRange = new System.Windows.Forms.CheckBox();
            this.lblAUOM2 = new System.Windows.Forms.Label();
            this.lblAUOM1 = new System.Windows.Forms.Label();
            this.txtEl = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtAz = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnGetPos
            // 
            resources.ApplyResources(this.btnGetPos, "btnGetPos");
            this.btnGetPos.Name = "btnGetPos";
            this.btnGetPos.UseVisualStyleBackColor = true;
            this.btnGetPos.Click += new System.EventHandler(this.btnGetPos_Click);
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblLUOM1
            // 
            resources.ApplyResources(this.lblLUOM1, "lblLUOM1");
            this.lblLUOM1.Name = "lblLUOM1";
            // 
            // txtRange
            // 
            resources.ApplyResources(this.txtRange, "txtRange");
            this.txtRange.Name = "txtRange";
            // 
            // chkRange
            // 
            resources.ApplyResources(this.chkRange, "chkRange");
            this.chkRange.Checked = true;
            this.chkRange.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRange.Name = "chkRange";
            this.chkRange.UseVisualStyleBackColor = true;
            this.chkRange.CheckedChanged += new System.EventHandler(this.chkRange_CheckedChanged);
            // 
            // lblAUOM2
            // 
            resources.ApplyResources(this.lblAUOM2, "lblAUOM2");
            this.lblAUOM2.Name = "lblAUOM2";
            // 
            // lblAUOM1
            // 
            resources.ApplyResources(this.lblAUOM1, "lblAUOM1");
            this.lblAUOM1.Name = "lblAUOM1";
            // 
            // txtEl
            // 
            resources.ApplyResources(this.txtEl, "txtEl");
            this.txtEl.Name = "txtEl";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtAz
            // 
            resources.ApplyResources(this.txtAz, "txtAz");
            this.txtAz.Name = "txtAz";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // BeamPositionForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnGetPos);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblLUOM1);
            this.Controls.Add(this.txtRange);
            this.Controls.Add(this.chkRange);
            this.Controls.Add(this.lblAUOM2);
            this.Controls.Add(this.lblAUOM1);
            this.Controls.Add(this.txtEl);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtAz);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "BeamPositionForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.BeamPositionForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnGetPos;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblLUOM1;
        private System.Windows.Forms.TextBox txtRange;
        private System.Windows.Forms.CheckBox chkRange;
        private System.Windows.Forms.Label lblAUOM2;
        private System.Windows.Forms.Label lblAUOM1;
        private System.Windows.Forms.TextBox txtEl;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtAz;
        private System.Windows.Forms.Label label1;
    }
}
