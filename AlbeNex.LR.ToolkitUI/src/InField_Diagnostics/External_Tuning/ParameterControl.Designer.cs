namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    partial class ParameterControl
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
            this.btnCommit = new System.Windows.Forms.Button();
            this.btnRestore = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.propertyGridAzParameters = new System.Windows.Forms.PropertyGrid();
            this.tabControlParameters = new System.Windows.Forms.TabControl();
            this.tabPageAzParam = new System.Windows.Forms.TabPage();
            this.tabPageElParam = new System.Windows.Forms.TabPage();
            this.propertyGridElParameters = new System.Windows.Forms.PropertyGrid();
            this.tabPageFsParam = new System.Windows.Forms.TabPage();
            this.propertyGridFsParameters = new System.Windows.Forms.PropertyGrid();
            this.buttonDownloadINI = new System.Windows.Forms.Button();
            this.labelTitle = new System.Windows.Forms.Label();
            this.tabControlParameters.SuspendLayout();
            this.tabPageAzParam.SuspendLayout();
            this.tabPageElParam.SuspendLayout();
            this.tabPageFsParam.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCommit
            // 
            this.btnCommit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCommit.Location = new System.Drawing.Point(292, 471);
            this.btnCommit.Name = "btnCommit";
            this.btnCommit.Size = new System.Drawing.Size(84, 23);
            this.btnCommit.TabIndex = 23;
            this.btnCommit.Text = "Commit";
            this.btnCommit.UseVisualStyleBackColor = true;
            this.btnCommit.Click += new System.EventHandler(this.btnCommit_Click);
            // 
            // btnRestore
            // 
            this.btnRestore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRestore.Location = new System.Drawing.Point(292, 442);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(84, 23);
            this.btnRestore.TabIndex = 22;
            this.btnRestore.Text = "Restore";
            this.btnRestore.UseVisualStyleBackColor = true;
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(292, 413);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(84, 23);
            this.btnApply.TabIndex = 21;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // propertyGridAzParameters
            // 
            this.propertyGridAzParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridAzParameters.Location = new System.Drawing.Point(0, 0);
            this.propertyGridAzParameters.Name = "propertyGridAzParameters";
            this.propertyGridAzParameters.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridAzParameters.Size = new System.Drawing.Size(261, 421);
            this.propertyGridAzParameters.TabIndex = 20;
            this.propertyGridAzParameters.ToolbarVisible = false;
            this.propertyGridAzParameters.UseCompatibleTextRendering = true;
            // 
            // tabControlParameters
            // 
            this.tabControlParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlParameters.Controls.Add(this.tabPageAzParam);
            this.tabControlParameters.Controls.Add(this.tabPageElParam);
            this.tabControlParameters.Controls.Add(this.tabPageFsParam);
            this.tabControlParameters.Location = new System.Drawing.Point(17, 47);
            this.tabControlParameters.Name = "tabControlParameters";
            this.tabControlParameters.SelectedIndex = 0;
            this.tabControlParameters.Size = new System.Drawing.Size(269, 447);
            this.tabControlParameters.TabIndex = 25;
            // 
            // tabPageAzParam
            // 
            this.tabPageAzParam.Controls.Add(this.propertyGridAzParameters);
            this.tabPageAzParam.Location = new System.Drawing.Point(4, 22);
            this.tabPageAzParam.Name = "tabPageAzParam";
            this.tabPageAzParam.Size = new System.Drawing.Size(261, 421);
            this.tabPageAzParam.TabIndex = 0;
            this.tabPageAzParam.Text = "Azimuth";
            this.tabPageAzParam.UseVisualStyleBackColor = true;
            // 
            // tabPageElParam
            // 
            this.tabPageElParam.Controls.Add(this.propertyGridElParameters);
            this.tabPageElParam.Location = new System.Drawing.Point(4, 22);
            this.tabPageElParam.Name = "tabPageElParam";
            this.tabPageElParam.Size = new System.Drawing.Size(261, 421);
            this.tabPageElParam.TabIndex = 1;
            this.tabPageElParam.Text = "Elevation";
            this.tabPageElParam.UseVisualStyleBackColor = true;
            // 
            // propertyGridElParameters
            // 
            this.propertyGridElParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridElParameters.Location = new System.Drawing.Point(0, 0);
            this.propertyGridElParameters.Name = "propertyGridElParameters";
            this.propertyGridElParameters.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridElParameters.Size = new System.Drawing.Size(261, 421);
            this.propertyGridElParameters.TabIndex = 21;
            this.propertyGridElParameters.ToolbarVisible = false;
            this.propertyGridElParameters.UseCompatibleTextRendering = true;
            // 
            // tabPageFsParam
            // 
            this.tabPageFsParam.Controls.Add(this.propertyGridFsParameters);
            this.tabPageFsParam.Location = new System.Drawing.Point(4, 22);
            this.tabPageFsParam.Name = "tabPageFsParam";
            this.tabPageFsParam.Size = new System.Drawing.Size(261, 421);
            this.tabPageFsParam.TabIndex = 2;
            this.tabPageFsParam.Text = "Focus Stage";
            this.tabPageFsParam.UseVisualStyleBackColor = true;
            // 
            // propertyGridFsParameters
            // 
            this.propertyGridFsParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridFsParameters.Location = new System.Drawing.Point(0, 0);
            this.propertyGridFsParameters.Name = "propertyGridFsParameters";
            this.propertyGridFsParameters.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridFsParameters.Size = new System.Drawing.Size(261, 421);
            this.propertyGridFsParameters.TabIndex = 21;
            this.propertyGridFsParameters.ToolbarVisible = false;
            this.propertyGridFsParameters.UseCompatibleTextRendering = true;
            // 
            // buttonDownloadINI
            // 
            this.buttonDownloadINI.Location = new System.Drawing.Point(292, 384);
            this.buttonDownloadINI.Name = "buttonDownloadINI";
            this.buttonDownloadINI.Size = new System.Drawing.Size(84, 23);
            this.buttonDownloadINI.TabIndex = 26;
            this.buttonDownloadINI.Text = "Download INI";
            this.buttonDownloadINI.UseVisualStyleBackColor = true;
            this.buttonDownloadINI.Click += new System.EventHandler(this.buttonDownloadINI_Click);
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.Location = new System.Drawing.Point(15, 10);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(140, 17);
            this.labelTitle.TabIndex = 59;
            this.labelTitle.Text = "Parameter Control";
            // 
            // ParameterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.buttonDownloadINI);
            this.Controls.Add(this.tabControlParameters);
            this.Controls.Add(this.btnCommit);
            this.Controls.Add(this.btnRestore);
            this.Controls.Add(this.btnApply);
            this.Name = "ParameterControl";
            this.Size = new System.Drawing.Size(393, 507);
            this.Load += new System.EventHandler(this.ParameterControl_Load);
            this.tabControlParameters.ResumeLayout(false);
            this.tabPageAzParam.ResumeLayout(false);
            this.tabPageElParam.ResumeLayout(false);
            this.tabPageFsParam.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnCommit;
        private System.Windows.Forms.Button btnRestore;
        private System.Windows.Forms.Button btnApply;
        public System.Windows.Forms.PropertyGrid propertyGridAzParameters;
        private System.Windows.Forms.TabControl tabControlParameters;
        private System.Windows.Forms.TabPage tabPageAzParam;
        private System.Windows.Forms.TabPage tabPageElParam;
        private System.Windows.Forms.TabPage tabPageFsParam;
        public System.Windows.Forms.PropertyGrid propertyGridElParameters;
        public System.Windows.Forms.PropertyGrid propertyGridFsParameters;
        private System.Windows.Forms.Button buttonDownloadINI;
        private System.Windows.Forms.Label labelTitle;
    }
}
