namespace AlbeNex.LR.ToolkitUI6
{
    partial class CameraCalResultsDialog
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraCalResultsDialog));
            this.listViewOld = new System.Windows.Forms.ListView();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.listViewNew = new System.Windows.Forms.ListView();
            this.buttonReject = new System.Windows.Forms.Button();
            this.buttonAccept = new System.Windows.Forms.Button();
            this.labelResultsSummary = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listViewOld
            // 
            this.listViewOld.Location = new System.Drawing.Point(12, 28);
            this.listViewOld.Name = "listViewOld";
            this.listViewOld.Size = new System.Drawing.Size(166, 251);
            this.listViewOld.TabIndex = 0;
            this.listViewOld.UseCompatibleStateImageBehavior = false;
            this.listViewOld.View = System.Windows.Forms.View.List;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(23, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Old";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(182, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "New";
            // 
            // listViewNew
            // 
            this.listViewNew.Location = new System.Drawing.Point(184, 28);
            this.listViewNew.Name = "listViewNew";
            this.listViewNew.Size = new System.Drawing.Size(166, 251);
            this.listViewNew.TabIndex = 2;
            this.listViewNew.UseCompatibleStateImageBehavior = false;
            this.listViewNew.View = System.Windows.Forms.View.List;
            // 
            // buttonReject
            // 
            this.buttonReject.Location = new System.Drawing.Point(13, 311);
            this.buttonReject.Name = "buttonReject";
            this.buttonReject.Size = new System.Drawing.Size(131, 32);
            this.buttonReject.TabIndex = 4;
            this.buttonReject.Text = "Reject";
            this.buttonReject.UseVisualStyleBackColor = true;
            this.buttonReject.Click += new System.EventHandler(this.buttonReject_Click);
            // 
            // buttonAccept
            // 
            this.buttonAccept.Location = new System.Drawing.Point(219, 311);
            this.buttonAccept.Name = "buttonAccept";
            this.buttonAccept.Size = new System.Drawing.Size(131, 32);
            this.buttonAccept.TabIndex = 5;
            this.buttonAccept.Text = "Accept";
            this.buttonAccept.UseVisualStyleBackColor = true;
            this.buttonAccept.Click += new System.EventHandler(this.buttonAccept_Click);
            // 
            // labelResultsSummary
            // 
            this.labelResultsSummary.AutoSize = true;
            this.labelResultsSummary.Location = new System.Drawing.Point(12, 284);
            this.labelResultsSummary.Name = "labelResultsSummary";
            this.labelResultsSummary.Size = new System.Drawing.Size(35, 13);
            this.labelResultsSummary.TabIndex = 6;
            this.labelResultsSummary.Text = "label3";
            // 
            // CameraCalResultsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(356, 336);
            this.Controls.Add(this.labelResultsSummary);
            this.Controls.Add(this.buttonAccept);
            this.Controls.Add(this.buttonReject);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.listViewNew);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listViewOld);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(372, 375);
            this.MinimumSize = new System.Drawing.Size(372, 375);
            this.Name = "CameraCalResultsDialog";
            this.Text = "CameraCalResultsDialog";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView listViewOld;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListView listViewNew;
        private System.Windows.Forms.Button buttonReject;
        private System.Windows.Forms.Button buttonAccept;
        private System.Windows.Forms.Label labelResultsSummary;
    }
}
