namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
    partial class ExternalTuner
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
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.motionCommandToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mcCommandToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mcPointToPointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mcStepToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mcJitterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mcSpiralToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mcWScanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mcStreamToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mcImportDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mcExportDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.motionSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnClose = new System.Windows.Forms.Button();
            this.motorAmpControl = new AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning.Motion_Control.MotorAmpControl();
            this.parameterControl = new AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning.ParameterControl();
            this.panelMotionCommandCtrlContainer = new System.Windows.Forms.Panel();
            this.muliPointTestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip
            // 
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel2});
            this.statusStrip.Location = new System.Drawing.Point(0, 467);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(984, 24);
            this.statusStrip.TabIndex = 0;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(59, 19);
            this.toolStripStatusLabel1.Text = "Available";
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(65, 19);
            this.toolStripStatusLabel2.Text = "Streaming";
            // 
            // menuStrip
            // 
            this.menuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.motionCommandToolStripMenuItem,
            this.settingsToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(984, 24);
            this.menuStrip.TabIndex = 12;
            this.menuStrip.Text = "menuStrip1";
            // 
            // motionCommandToolStripMenuItem
            // 
            this.motionCommandToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mcCommandToolStripMenuItem,
            this.mcImportDataToolStripMenuItem,
            this.mcExportDataToolStripMenuItem});
            this.motionCommandToolStripMenuItem.Name = "motionCommandToolStripMenuItem";
            this.motionCommandToolStripMenuItem.Size = new System.Drawing.Size(123, 20);
            this.motionCommandToolStripMenuItem.Text = "Motion Commands";
            // 
            // mcCommandToolStripMenuItem
            // 
            this.mcCommandToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mcPointToPointToolStripMenuItem,
            this.mcStepToolStripMenuItem,
            this.mcJitterToolStripMenuItem,
            this.mcSpiralToolStripMenuItem,
            this.mcWScanToolStripMenuItem,
            this.mcStreamToolStripMenuItem,
            this.muliPointTestToolStripMenuItem});
            this.mcCommandToolStripMenuItem.Name = "mcCommandToolStripMenuItem";
            this.mcCommandToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.mcCommandToolStripMenuItem.Text = "Command";
            // 
            // mcPointToPointToolStripMenuItem
            // 
            this.mcPointToPointToolStripMenuItem.Name = "mcPointToPointToolStripMenuItem";
            this.mcPointToPointToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.mcPointToPointToolStripMenuItem.Text = "Point To Point";
            this.mcPointToPointToolStripMenuItem.Click += new System.EventHandler(this.mcPointToPointToolStripMenuItem_Click);
            // 
            // mcStepToolStripMenuItem
            // 
            this.mcStepToolStripMenuItem.Name = "mcStepToolStripMenuItem";
            this.mcStepToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.mcStepToolStripMenuItem.Text = "Step";
            this.mcStepToolStripMenuItem.Click += new System.EventHandler(this.mcStepToolStripMenuItem_Click);
            // 
            // mcJitterToolStripMenuItem
            // 
            this.mcJitterToolStripMenuItem.Name = "mcJitterToolStripMenuItem";
            this.mcJitterToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.mcJitterToolStripMenuItem.Text = "Jitter";
            this.mcJitterToolStripMenuItem.Click += new System.EventHandler(this.mcJitterToolStripMenuItem_Click);
            // 
            // mcSpiralToolStripMenuItem
            // 
            this.mcSpiralToolStripMenuItem.Name = "mcSpiralToolStripMenuItem";
            this.mcSpiralToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.mcSpiralToolStripMenuItem.Text = "Spiral";
            this.mcSpiralToolStripMenuItem.Click += new System.EventHandler(this.mcSpiralToolStripMenuItem_Click);
            // 
            // mcWScanToolStripMenuItem
            // 
            this.mcWScanToolStripMenuItem.Name = "mcWScanToolStripMenuItem";
            this.mcWScanToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.mcWScanToolStripMenuItem.Text = "W-Scan";
            this.mcWScanToolStripMenuItem.Click += new System.EventHandler(this.mcWScanToolStripMenuItem_Click);
            // 
            // mcStreamToolStripMenuItem
            // 
            this.mcStreamToolStripMenuItem.Name = "mcStreamToolStripMenuItem";
            this.mcStreamToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.mcStreamToolStripMenuItem.Text = "Stream";
            this.mcStreamToolStripMenuItem.Click += new System.EventHandler(this.mcStreamToolStripMenuItem_Click);
            // 
            // mcImportDataToolStripMenuItem
            // 
            this.mcImportDataToolStripMenuItem.Name = "mcImportDataToolStripMenuItem";
            this.mcImportDataToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.mcImportDataToolStripMenuItem.Text = "Import Data";
            this.mcImportDataToolStripMenuItem.Click += new System.EventHandler(this.mcImportDataToolStripMenuItem_Click);
            // 
            // mcExportDataToolStripMenuItem
            // 
            this.mcExportDataToolStripMenuItem.Name = "mcExportDataToolStripMenuItem";
            this.mcExportDataToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.mcExportDataToolStripMenuItem.Text = "Export Data";
            this.mcExportDataToolStripMenuItem.Click += new System.EventHandler(this.mcExportDataToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.motionSettingsToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.settingsToolStripMenuItem.Text = "Settings";
            // 
            // motionSettingsToolStripMenuItem
            // 
            this.motionSettingsToolStripMenuItem.Name = "motionSettingsToolStripMenuItem";
            this.motionSettingsToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.motionSettingsToolStripMenuItem.Text = "General Settings...";
            this.motionSettingsToolStripMenuItem.Click += new System.EventHandler(this.motionSettingsToolStripMenuItem_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(897, 435);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 17;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // motorAmpControl
            // 
            this.motorAmpControl.Location = new System.Drawing.Point(25, 260);
            this.motorAmpControl.Margin = new System.Windows.Forms.Padding(5);
            this.motorAmpControl.Name = "motorAmpControl";
            this.motorAmpControl.Size = new System.Drawing.Size(525, 150);
            this.motorAmpControl.TabIndex = 22;
            // 
            // parameterControl
            // 
            this.parameterControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.parameterControl.Location = new System.Drawing.Point(565, 50);
            this.parameterControl.Margin = new System.Windows.Forms.Padding(5);
            this.parameterControl.Name = "parameterControl";
            this.parameterControl.Size = new System.Drawing.Size(400, 360);
            this.parameterControl.TabIndex = 21;
            // 
            // panelMotionCommandCtrlContainer
            // 
            this.panelMotionCommandCtrlContainer.Location = new System.Drawing.Point(9, 25);
            this.panelMotionCommandCtrlContainer.Margin = new System.Windows.Forms.Padding(2);
            this.panelMotionCommandCtrlContainer.Name = "panelMotionCommandCtrlContainer";
            this.panelMotionCommandCtrlContainer.Size = new System.Drawing.Size(548, 236);
            this.panelMotionCommandCtrlContainer.TabIndex = 23;
            // 
            // muliPointTestToolStripMenuItem
            // 
            this.muliPointTestToolStripMenuItem.Name = "muliPointTestToolStripMenuItem";
            this.muliPointTestToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.muliPointTestToolStripMenuItem.Text = "Muli-Point Test";
            this.muliPointTestToolStripMenuItem.Click += new System.EventHandler(this.muliPointTestToolStripMenuItem_Click);
            // 
            // ExternalTuner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 491);
            this.Controls.Add(this.panelMotionCommandCtrlContainer);
            this.Controls.Add(this.motorAmpControl);
            this.Controls.Add(this.parameterControl);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(999, 524);
            this.Name = "ExternalTuner";
            this.Text = "ExternalTuner";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExternalTuner_FormClosing);
            this.Load += new System.EventHandler(this.ExternalTuner_Load);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.StatusStrip statusStrip;

        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem motionSettingsToolStripMenuItem;
        private System.Windows.Forms.Button btnClose;
        private AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning.ParameterControl parameterControl;
        private System.Windows.Forms.ToolStripMenuItem motionCommandToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mcCommandToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mcPointToPointToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mcJitterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mcStepToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mcSpiralToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mcWScanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mcStreamToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mcImportDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mcExportDataToolStripMenuItem;
        private AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning.Motion_Control.MotorAmpControl motorAmpControl;
        private System.Windows.Forms.Panel panelMotionCommandCtrlContainer;
        private System.Windows.Forms.ToolStripMenuItem muliPointTestToolStripMenuItem;

    }
}
