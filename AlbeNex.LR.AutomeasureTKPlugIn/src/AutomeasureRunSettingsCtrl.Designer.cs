namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    partial class AutomeasureRunSettingsCtrl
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
            this.panelBase = new System.Windows.Forms.Panel();
            this.groupBoxRunControl = new System.Windows.Forms.GroupBox();
            this.linkLabelTimeRemaining = new System.Windows.Forms.LinkLabel();
            this.btnOutputViewer = new System.Windows.Forms.Button();
            this.btnStartStop = new System.Windows.Forms.Button();
            this.labelCurrentOperation = new System.Windows.Forms.Label();
            this.groupBoxRunSettings = new System.Windows.Forms.GroupBox();
            this.btnAdvancedSettings = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDownTargetRepeats = new System.Windows.Forms.NumericUpDown();
            this.groupBoxStoppingCondition = new System.Windows.Forms.GroupBox();
            this.numericUpDownLoopIterations = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.timeSpanPickerStopAfter = new AlbeNex.LR.AutomeasureTKPlugIn.TimeSpanPicker();
            this.radioButtonInfinite = new System.Windows.Forms.RadioButton();
            this.radioButtonFixedDuration = new System.Windows.Forms.RadioButton();
            this.radioButtonFixedIterations = new System.Windows.Forms.RadioButton();
            this.panelBase.SuspendLayout();
            this.groupBoxRunControl.SuspendLayout();
            this.groupBoxRunSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetRepeats)).BeginInit();
            this.groupBoxStoppingCondition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLoopIterations)).BeginInit();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.groupBoxRunControl);
            this.panelBase.Controls.Add(this.groupBoxRunSettings);
            this.panelBase.Controls.Add(this.groupBoxStoppingCondition);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Size = new System.Drawing.Size(888, 356);
            this.panelBase.TabIndex = 0;
            // 
            // groupBoxRunControl
            // 
            this.groupBoxRunControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxRunControl.Controls.Add(this.linkLabelTimeRemaining);
            this.groupBoxRunControl.Controls.Add(this.btnOutputViewer);
            this.groupBoxRunControl.Controls.Add(this.btnStartStop);
            this.groupBoxRunControl.Controls.Add(this.labelCurrentOperation);
            this.groupBoxRunControl.Location = new System.Drawing.Point(6, 165);
            this.groupBoxRunControl.Name = "groupBoxRunControl";
            this.groupBoxRunControl.Size = new System.Drawing.Size(876, 188);
            this.groupBoxRunControl.TabIndex = 8;
            this.groupBoxRunControl.TabStop = false;
            this.groupBoxRunControl.Text = "Run Control";
            // 
            // linkLabelTimeRemaining
            // 
            this.linkLabelTimeRemaining.AutoSize = true;
            this.linkLabelTimeRemaining.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            this.linkLabelTimeRemaining.Location = new System.Drawing.Point(11, 119);
            this.linkLabelTimeRemaining.Name = "linkLabelTimeRemaining";
            this.linkLabelTimeRemaining.Size = new System.Drawing.Size(188, 20);
            this.linkLabelTimeRemaining.TabIndex = 6;
            this.linkLabelTimeRemaining.Text = "Time Remaining Details...";
            this.linkLabelTimeRemaining.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelTimeRemaining_LinkClicked);
            // 
            // btnOutputViewer
            // 
            this.btnOutputViewer.Location = new System.Drawing.Point(333, 30);
            this.btnOutputViewer.Name = "btnOutputViewer";
            this.btnOutputViewer.Size = new System.Drawing.Size(249, 37);
            this.btnOutputViewer.TabIndex = 5;
            this.btnOutputViewer.Text = "Output Viewer";
            this.btnOutputViewer.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOutputViewer.UseVisualStyleBackColor = true;
            this.btnOutputViewer.Click += new System.EventHandler(this.btnOutputViewer_Click);
            // 
            // btnStartStop
            // 
            this.btnStartStop.Location = new System.Drawing.Point(74, 30);
            this.btnStartStop.Name = "btnStartStop";
            this.btnStartStop.Size = new System.Drawing.Size(240, 37);
            this.btnStartStop.TabIndex = 4;
            this.btnStartStop.Text = "Start";
            this.btnStartStop.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnStartStop.UseVisualStyleBackColor = true;
            this.btnStartStop.Click += new System.EventHandler(this.btnStartStop_Click);
            // 
            // labelCurrentOperation
            // 
            this.labelCurrentOperation.AutoSize = true;
            this.labelCurrentOperation.Location = new System.Drawing.Point(11, 79);
            this.labelCurrentOperation.Name = "labelCurrentOperation";
            this.labelCurrentOperation.Size = new System.Drawing.Size(201, 20);
            this.labelCurrentOperation.TabIndex = 0;
            this.labelCurrentOperation.Text = "Current Operation Details...";
            // 
            // groupBoxRunSettings
            // 
            this.groupBoxRunSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxRunSettings.Controls.Add(this.btnAdvancedSettings);
            this.groupBoxRunSettings.Controls.Add(this.label3);
            this.groupBoxRunSettings.Controls.Add(this.label2);
            this.groupBoxRunSettings.Controls.Add(this.numericUpDownTargetRepeats);
            this.groupBoxRunSettings.Location = new System.Drawing.Point(335, 6);
            this.groupBoxRunSettings.Name = "groupBoxRunSettings";
            this.groupBoxRunSettings.Size = new System.Drawing.Size(547, 153);
            this.groupBoxRunSettings.TabIndex = 7;
            this.groupBoxRunSettings.TabStop = false;
            this.groupBoxRunSettings.Text = "Run Settings";
            // 
            // btnAdvancedSettings
            // 
            this.btnAdvancedSettings.Location = new System.Drawing.Point(21, 68);
            this.btnAdvancedSettings.Name = "btnAdvancedSettings";
            this.btnAdvancedSettings.Size = new System.Drawing.Size(191, 37);
            this.btnAdvancedSettings.TabIndex = 4;
            this.btnAdvancedSettings.Text = "Advanced Settings...";
            this.btnAdvancedSettings.UseVisualStyleBackColor = true;
            this.btnAdvancedSettings.Click += new System.EventHandler(this.btnAdvancedSettings_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(252, 31);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(190, 20);
            this.label3.TabIndex = 0;
            this.label3.Text = "time(s) before proceeding";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 31);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(156, 20);
            this.label2.TabIndex = 0;
            this.label2.Text = "Measure each target";
            // 
            // numericUpDownTargetRepeats
            // 
            this.numericUpDownTargetRepeats.Location = new System.Drawing.Point(181, 28);
            this.numericUpDownTargetRepeats.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUpDownTargetRepeats.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTargetRepeats.Name = "numericUpDownTargetRepeats";
            this.numericUpDownTargetRepeats.Size = new System.Drawing.Size(65, 26);
            this.numericUpDownTargetRepeats.TabIndex = 3;
            this.numericUpDownTargetRepeats.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTargetRepeats.ValueChanged += new System.EventHandler(this.numericUpDownTargetRepeats_ValueChanged);
            // 
            // groupBoxStoppingCondition
            // 
            this.groupBoxStoppingCondition.Controls.Add(this.timeSpanPickerStopAfter);
            this.groupBoxStoppingCondition.Controls.Add(this.numericUpDownLoopIterations);
            this.groupBoxStoppingCondition.Controls.Add(this.radioButtonInfinite);
            this.groupBoxStoppingCondition.Controls.Add(this.radioButtonFixedDuration);
            this.groupBoxStoppingCondition.Controls.Add(this.radioButtonFixedIterations);
            this.groupBoxStoppingCondition.Controls.Add(this.label1);
            this.groupBoxStoppingCondition.Location = new System.Drawing.Point(6, 6);
            this.groupBoxStoppingCondition.Name = "groupBoxStoppingCondition";
            this.groupBoxStoppingCondition.Size = new System.Drawing.Size(323, 153);
            this.groupBoxStoppingCondition.TabIndex = 6;
            this.groupBoxStoppingCondition.TabStop = false;
            this.groupBoxStoppingCondition.Text = "Stopping Condition";
            // 
            // numericUpDownLoopIterations
            // 
            this.numericUpDownLoopIterations.Location = new System.Drawing.Point(133, 28);
            this.numericUpDownLoopIterations.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericUpDownLoopIterations.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownLoopIterations.Name = "numericUpDownLoopIterations";
            this.numericUpDownLoopIterations.Size = new System.Drawing.Size(89, 26);
            this.numericUpDownLoopIterations.TabIndex = 3;
            this.numericUpDownLoopIterations.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownLoopIterations.ValueChanged += new System.EventHandler(this.numericUpDownLoopIterations_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(231, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "iteration(s)";
            // 
            // timeSpanPickerStopAfter
            // 
            this.timeSpanPickerStopAfter.AutoSize = true;
            this.timeSpanPickerStopAfter.Location = new System.Drawing.Point(133, 69);
            this.timeSpanPickerStopAfter.Name = "timeSpanPickerStopAfter";
            this.timeSpanPickerStopAfter.Size = new System.Drawing.Size(156, 27);
            this.timeSpanPickerStopAfter.TabIndex = 2;
            this.timeSpanPickerStopAfter.Value = System.TimeSpan.Parse("00:00:00");
            this.timeSpanPickerStopAfter.ValueChanged += new System.EventHandler(this.timeSpanPickerStopAfter_ValueChanged);
            // 
            // radioButtonInfinite
            // 
            this.radioButtonInfinite.AutoSize = true;
            this.radioButtonInfinite.Location = new System.Drawing.Point(20, 112);
            this.radioButtonInfinite.Name = "radioButtonInfinite";
            this.radioButtonInfinite.Size = new System.Drawing.Size(155, 24);
            this.radioButtonInfinite.TabIndex = 2;
            this.radioButtonInfinite.TabStop = true;
            this.radioButtonInfinite.Tag = AlbeNex.LR.AutomeasureTKPlugIn.StoppingCondition.UserHalt;
            this.radioButtonInfinite.Text = "Stop on user halt";
            this.radioButtonInfinite.UseVisualStyleBackColor = true;
            this.radioButtonInfinite.CheckedChanged += new System.EventHandler(this.radioButtonStoppingCondition_CheckedChanged);
            // 
            // radioButtonFixedDuration
            // 
            this.radioButtonFixedDuration.AutoSize = true;
            this.radioButtonFixedDuration.Location = new System.Drawing.Point(20, 69);
            this.radioButtonFixedDuration.Name = "radioButtonFixedDuration";
            this.radioButtonFixedDuration.Size = new System.Drawing.Size(109, 24);
            this.radioButtonFixedDuration.TabIndex = 2;
            this.radioButtonFixedDuration.TabStop = true;
            this.radioButtonFixedDuration.Tag = AlbeNex.LR.AutomeasureTKPlugIn.StoppingCondition.ElapsedTime;
            this.radioButtonFixedDuration.Text = "Stop after ";
            this.radioButtonFixedDuration.UseVisualStyleBackColor = true;
            this.radioButtonFixedDuration.CheckedChanged += new System.EventHandler(this.radioButtonStoppingCondition_CheckedChanged);
            // 
            // radioButtonFixedIterations
            // 
            this.radioButtonFixedIterations.AutoSize = true;
            this.radioButtonFixedIterations.Location = new System.Drawing.Point(20, 29);
            this.radioButtonFixedIterations.Name = "radioButtonFixedIterations";
            this.radioButtonFixedIterations.Size = new System.Drawing.Size(109, 24);
            this.radioButtonFixedIterations.TabIndex = 2;
            this.radioButtonFixedIterations.TabStop = true;
            this.radioButtonFixedIterations.Tag = AlbeNex.LR.AutomeasureTKPlugIn.StoppingCondition.TotalIterations;
            this.radioButtonFixedIterations.Text = "Stop after ";
            this.radioButtonFixedIterations.UseVisualStyleBackColor = true;
            this.radioButtonFixedIterations.CheckedChanged += new System.EventHandler(this.radioButtonStoppingCondition_CheckedChanged);
            // 
            // AutomeasureRunSettingsCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelBase);
            this.Name = "AutomeasureRunSettingsCtrl";
            this.Size = new System.Drawing.Size(888, 356);
            this.Load += new System.EventHandler(this.AutomeasureRunSettingsCtrl_Load);
            this.panelBase.ResumeLayout(false);
            this.groupBoxRunControl.ResumeLayout(false);
            this.groupBoxRunControl.PerformLayout();
            this.groupBoxRunSettings.ResumeLayout(false);
            this.groupBoxRunSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetRepeats)).EndInit();
            this.groupBoxStoppingCondition.ResumeLayout(false);
            this.groupBoxStoppingCondition.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLoopIterations)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelBase;
        private System.Windows.Forms.GroupBox groupBoxRunControl;
        private System.Windows.Forms.Button btnStartStop;
        private System.Windows.Forms.Label labelCurrentOperation;
        private System.Windows.Forms.GroupBox groupBoxRunSettings;
        private System.Windows.Forms.Button btnAdvancedSettings;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numericUpDownTargetRepeats;
        private System.Windows.Forms.GroupBox groupBoxStoppingCondition;
        private TimeSpanPicker timeSpanPickerStopAfter;
        private System.Windows.Forms.NumericUpDown numericUpDownLoopIterations;
        private System.Windows.Forms.RadioButton radioButtonInfinite;
        private System.Windows.Forms.RadioButton radioButtonFixedDuration;
        private System.Windows.Forms.RadioButton radioButtonFixedIterations;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOutputViewer;
        private System.Windows.Forms.LinkLabel linkLabelTimeRemaining;
    }
}
