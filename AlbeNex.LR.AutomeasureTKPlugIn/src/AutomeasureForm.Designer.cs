namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    partial class AutoMeasureForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoMeasureForm));
            this.groupBoxMeasurementPlan = new System.Windows.Forms.GroupBox();
            this.measurementPlanCtrl = new MeasurementPlanCtrl();
            this.automeasureRunSettingsCtrl = new AutomeasureRunSettingsCtrl();
            this.groupBoxMeasurementPlan.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxMeasurementPlan
            // 
            this.groupBoxMeasurementPlan.AutoSize = true;
            this.groupBoxMeasurementPlan.Controls.Add(this.measurementPlanCtrl);
            this.groupBoxMeasurementPlan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMeasurementPlan.Location = new System.Drawing.Point(0, 0);
            this.groupBoxMeasurementPlan.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBoxMeasurementPlan.MinimumSize = new System.Drawing.Size(516, 143);
            this.groupBoxMeasurementPlan.Name = "groupBoxMeasurementPlan";
            this.groupBoxMeasurementPlan.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBoxMeasurementPlan.Size = new System.Drawing.Size(1055, 266);
            this.groupBoxMeasurementPlan.TabIndex = 0;
            this.groupBoxMeasurementPlan.TabStop = false;
            this.groupBoxMeasurementPlan.Text = "Measurement Plan";
            // 
            // measurementPlanCtrl
            // 
            this.measurementPlanCtrl.AutomeasureContext = null;
            this.measurementPlanCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.measurementPlanCtrl.Location = new System.Drawing.Point(4, 17);
            this.measurementPlanCtrl.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.measurementPlanCtrl.Name = "measurementPlanCtrl";
            this.measurementPlanCtrl.Size = new System.Drawing.Size(1047, 245);
            this.measurementPlanCtrl.TabIndex = 0;
            this.measurementPlanCtrl.OnPropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.measurementPlanCtrl_OnPropertyChanged);
            // 
            // automeasureRunSettingsCtrl
            // 
            this.automeasureRunSettingsCtrl.AutomeasureContext = null;
            this.automeasureRunSettingsCtrl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.automeasureRunSettingsCtrl.Location = new System.Drawing.Point(0, 266);
            this.automeasureRunSettingsCtrl.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.automeasureRunSettingsCtrl.Name = "automeasureRunSettingsCtrl";
            this.automeasureRunSettingsCtrl.Size = new System.Drawing.Size(1055, 205);
            this.automeasureRunSettingsCtrl.TabIndex = 1;
            // 
            // AutoMeasureForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1055, 471);
            this.Controls.Add(this.groupBoxMeasurementPlan);
            this.Controls.Add(this.automeasureRunSettingsCtrl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "AutoMeasureForm";
            this.Text = "AutoMeasure 2.0";
            this.groupBoxMeasurementPlan.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private MeasurementPlanCtrl measurementPlanCtrl;
        private System.Windows.Forms.GroupBox groupBoxMeasurementPlan;
        private AutomeasureRunSettingsCtrl automeasureRunSettingsCtrl;
    }
}
