namespace AlbeNex.LR.AutomeasureTKPlugIn
{
  partial class MeasurementStatChartSettingsForm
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasurementStatChartSettingsForm));
      this.label1 = new System.Windows.Forms.Label();
      this.comboBoxXAxis = new System.Windows.Forms.ComboBox();
      this.groupBoxUnits = new System.Windows.Forms.GroupBox();
      this._unitsCtrl = new UnitsCtrl();
      this.radioUnitsCustom = new System.Windows.Forms.RadioButton();
      this.radioUnitsSameAsToolkit = new System.Windows.Forms.RadioButton();
      this.btnApplyToAllCharts = new System.Windows.Forms.Button();
      this.groupBoxAxes = new System.Windows.Forms.GroupBox();
      this.checkBoxSecondaryYAxis = new System.Windows.Forms.CheckBox();
      this.comboBoxEnvDataSeries = new System.Windows.Forms.ComboBox();
      this.labelOnSecondaryYAxis = new System.Windows.Forms.Label();
      this.groupBoxTargets = new System.Windows.Forms.GroupBox();
      this.targetSelectionCtrl = new TargetSelectionListCtrl();
      this.groupBoxImageLayout = new System.Windows.Forms.GroupBox();
      this.numericUpDownImageColumnCount = new System.Windows.Forms.NumericUpDown();
      this.label2 = new System.Windows.Forms.Label();
      this.groupBoxUnits.SuspendLayout();
      this.groupBoxAxes.SuspendLayout();
      this.groupBoxTargets.SuspendLayout();
      this.groupBoxImageLayout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownImageColumnCount)).BeginInit();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(15, 37);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(155, 20);
      this.label1.TabIndex = 0;
      this.label1.Text = "On the X-Axis, show:";
      // 
      // comboBoxXAxis
      // 
      this.comboBoxXAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxXAxis.FormattingEnabled = true;
      this.comboBoxXAxis.Location = new System.Drawing.Point(172, 34);
      this.comboBoxXAxis.Name = "comboBoxXAxis";
      this.comboBoxXAxis.Size = new System.Drawing.Size(192, 28);
      this.comboBoxXAxis.TabIndex = 1;
      this.comboBoxXAxis.SelectedIndexChanged += new System.EventHandler(this.comboBoxXAxis_SelectedIndexChanged);
      // 
      // groupBoxUnits
      // 
      this.groupBoxUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxUnits.Controls.Add(this._unitsCtrl);
      this.groupBoxUnits.Controls.Add(this.radioUnitsCustom);
      this.groupBoxUnits.Controls.Add(this.radioUnitsSameAsToolkit);
      this.groupBoxUnits.Location = new System.Drawing.Point(12, 12);
      this.groupBoxUnits.Name = "groupBoxUnits";
      this.groupBoxUnits.Size = new System.Drawing.Size(714, 245);
      this.groupBoxUnits.TabIndex = 0;
      this.groupBoxUnits.TabStop = false;
      this.groupBoxUnits.Text = "Units";
      // 
      // _unitsCtrl
      // 
      this._unitsCtrl.DisplayFormat = null;
      this._unitsCtrl.Location = new System.Drawing.Point(59, 86);
      this._unitsCtrl.Name = "_unitsCtrl";
      this._unitsCtrl.Size = new System.Drawing.Size(655, 154);
      this._unitsCtrl.TabIndex = 2;
      // 
      // radioUnitsCustom
      // 
      this.radioUnitsCustom.AutoSize = true;
      this.radioUnitsCustom.Location = new System.Drawing.Point(13, 56);
      this.radioUnitsCustom.Name = "radioUnitsCustom";
      this.radioUnitsCustom.Size = new System.Drawing.Size(130, 24);
      this.radioUnitsCustom.TabIndex = 1;
      this.radioUnitsCustom.TabStop = true;
      this.radioUnitsCustom.Text = "Custom Units";
      this.radioUnitsCustom.UseVisualStyleBackColor = true;
      this.radioUnitsCustom.CheckedChanged += new System.EventHandler(this.radioUnits_CheckedChanged);
      // 
      // radioUnitsSameAsToolkit
      // 
      this.radioUnitsSameAsToolkit.AutoSize = true;
      this.radioUnitsSameAsToolkit.Location = new System.Drawing.Point(13, 26);
      this.radioUnitsSameAsToolkit.Name = "radioUnitsSameAsToolkit";
      this.radioUnitsSameAsToolkit.Size = new System.Drawing.Size(188, 24);
      this.radioUnitsSameAsToolkit.TabIndex = 0;
      this.radioUnitsSameAsToolkit.TabStop = true;
      this.radioUnitsSameAsToolkit.Text = "Same Units as Toolkit";
      this.radioUnitsSameAsToolkit.UseVisualStyleBackColor = true;
      this.radioUnitsSameAsToolkit.CheckedChanged += new System.EventHandler(this.radioUnits_CheckedChanged);
      // 
      // btnApplyToAllCharts
      // 
      this.btnApplyToAllCharts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnApplyToAllCharts.Location = new System.Drawing.Point(527, 868);
      this.btnApplyToAllCharts.Name = "btnApplyToAllCharts";
      this.btnApplyToAllCharts.Size = new System.Drawing.Size(194, 41);
      this.btnApplyToAllCharts.TabIndex = 2;
      this.btnApplyToAllCharts.Text = "Apply to All Charts";
      this.btnApplyToAllCharts.UseVisualStyleBackColor = true;
      this.btnApplyToAllCharts.Click += new System.EventHandler(this.btnApplyToAllCharts_Click);
      // 
      // groupBoxAxes
      // 
      this.groupBoxAxes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxAxes.Controls.Add(this.checkBoxSecondaryYAxis);
      this.groupBoxAxes.Controls.Add(this.comboBoxEnvDataSeries);
      this.groupBoxAxes.Controls.Add(this.comboBoxXAxis);
      this.groupBoxAxes.Controls.Add(this.labelOnSecondaryYAxis);
      this.groupBoxAxes.Controls.Add(this.label1);
      this.groupBoxAxes.Location = new System.Drawing.Point(12, 258);
      this.groupBoxAxes.Name = "groupBoxAxes";
      this.groupBoxAxes.Size = new System.Drawing.Size(714, 126);
      this.groupBoxAxes.TabIndex = 1;
      this.groupBoxAxes.TabStop = false;
      this.groupBoxAxes.Text = "Axes && Environment";
      // 
      // checkBoxSecondaryYAxis
      // 
      this.checkBoxSecondaryYAxis.AutoSize = true;
      this.checkBoxSecondaryYAxis.Location = new System.Drawing.Point(19, 77);
      this.checkBoxSecondaryYAxis.Name = "checkBoxSecondaryYAxis";
      this.checkBoxSecondaryYAxis.Size = new System.Drawing.Size(75, 24);
      this.checkBoxSecondaryYAxis.TabIndex = 2;
      this.checkBoxSecondaryYAxis.Text = "Show";
      this.checkBoxSecondaryYAxis.UseVisualStyleBackColor = true;
      this.checkBoxSecondaryYAxis.CheckedChanged += new System.EventHandler(this.checkBoxSecondaryYAxis_CheckedChanged);
      // 
      // comboBoxEnvDataSeries
      // 
      this.comboBoxEnvDataSeries.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.comboBoxEnvDataSeries.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxEnvDataSeries.FormattingEnabled = true;
      this.comboBoxEnvDataSeries.Location = new System.Drawing.Point(99, 75);
      this.comboBoxEnvDataSeries.Name = "comboBoxEnvDataSeries";
      this.comboBoxEnvDataSeries.Size = new System.Drawing.Size(428, 28);
      this.comboBoxEnvDataSeries.TabIndex = 3;
      this.comboBoxEnvDataSeries.SelectedIndexChanged += new System.EventHandler(this.comboBoxYAxis_SelectedIndexChanged);
      // 
      // labelOnSecondaryYAxis
      // 
      this.labelOnSecondaryYAxis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.labelOnSecondaryYAxis.AutoSize = true;
      this.labelOnSecondaryYAxis.Location = new System.Drawing.Point(534, 78);
      this.labelOnSecondaryYAxis.Name = "labelOnSecondaryYAxis";
      this.labelOnSecondaryYAxis.Size = new System.Drawing.Size(164, 20);
      this.labelOnSecondaryYAxis.TabIndex = 4;
      this.labelOnSecondaryYAxis.Text = "on a secondary Y-axis";
      // 
      // groupBoxTargets
      // 
      this.groupBoxTargets.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxTargets.Controls.Add(this.targetSelectionCtrl);
      this.groupBoxTargets.Location = new System.Drawing.Point(12, 390);
      this.groupBoxTargets.Name = "groupBoxTargets";
      this.groupBoxTargets.Size = new System.Drawing.Size(714, 366);
      this.groupBoxTargets.TabIndex = 1;
      this.groupBoxTargets.TabStop = false;
      this.groupBoxTargets.Text = "Data Series";
      // 
      // targetSelectionCtrl
      // 
      this.targetSelectionCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.targetSelectionCtrl.AutoSize = true;
      this.targetSelectionCtrl.Location = new System.Drawing.Point(6, 25);
      this.targetSelectionCtrl.Name = "targetSelectionCtrl";
      this.targetSelectionCtrl.Session = null;
      this.targetSelectionCtrl.Settings = null;
      this.targetSelectionCtrl.Size = new System.Drawing.Size(702, 361);
      this.targetSelectionCtrl.TabIndex = 0;
      // 
      // groupBoxImageLayout
      // 
      this.groupBoxImageLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.groupBoxImageLayout.Controls.Add(this.numericUpDownImageColumnCount);
      this.groupBoxImageLayout.Controls.Add(this.label2);
      this.groupBoxImageLayout.Location = new System.Drawing.Point(12, 782);
      this.groupBoxImageLayout.Name = "groupBoxImageLayout";
      this.groupBoxImageLayout.Size = new System.Drawing.Size(713, 77);
      this.groupBoxImageLayout.TabIndex = 1;
      this.groupBoxImageLayout.TabStop = false;
      this.groupBoxImageLayout.Text = "Image Layout";
      // 
      // numericUpDownImageColumnCount
      // 
      this.numericUpDownImageColumnCount.Location = new System.Drawing.Point(181, 30);
      this.numericUpDownImageColumnCount.Maximum = new decimal(new int[] {
            6,
            0,
            0,
            0});
      this.numericUpDownImageColumnCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDownImageColumnCount.Name = "numericUpDownImageColumnCount";
      this.numericUpDownImageColumnCount.Size = new System.Drawing.Size(68, 26);
      this.numericUpDownImageColumnCount.TabIndex = 2;
      this.numericUpDownImageColumnCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.numericUpDownImageColumnCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDownImageColumnCount.ValueChanged += new System.EventHandler(this.numericUpDownImageColumnCount_ValueChanged);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(22, 32);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(153, 20);
      this.label2.TabIndex = 0;
      this.label2.Text = "Number of Columns:";
      // 
      // MeasurementStatChartSettingsForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(743, 921);
      this.Controls.Add(this.groupBoxImageLayout);
      this.Controls.Add(this.groupBoxTargets);
      this.Controls.Add(this.groupBoxAxes);
      this.Controls.Add(this.btnApplyToAllCharts);
      this.Controls.Add(this.groupBoxUnits);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(542, 720);
      this.Name = "MeasurementStatChartSettingsForm";
      this.Text = "Chart Settings";
      this.groupBoxUnits.ResumeLayout(false);
      this.groupBoxUnits.PerformLayout();
      this.groupBoxAxes.ResumeLayout(false);
      this.groupBoxAxes.PerformLayout();
      this.groupBoxTargets.ResumeLayout(false);
      this.groupBoxTargets.PerformLayout();
      this.groupBoxImageLayout.ResumeLayout(false);
      this.groupBoxImageLayout.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownImageColumnCount)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox comboBoxXAxis;
    private System.Windows.Forms.GroupBox groupBoxUnits;
    private System.Windows.Forms.RadioButton radioUnitsCustom;
    private System.Windows.Forms.RadioButton radioUnitsSameAsToolkit;
    private UnitsCtrl _unitsCtrl;
    private System.Windows.Forms.Button btnApplyToAllCharts;
    private System.Windows.Forms.GroupBox groupBoxAxes;
    private System.Windows.Forms.CheckBox checkBoxSecondaryYAxis;
    private System.Windows.Forms.ComboBox comboBoxEnvDataSeries;
    private System.Windows.Forms.Label labelOnSecondaryYAxis;
    private System.Windows.Forms.GroupBox groupBoxTargets;
    private TargetSelectionListCtrl targetSelectionCtrl;
    private System.Windows.Forms.GroupBox groupBoxImageLayout;
    private System.Windows.Forms.NumericUpDown numericUpDownImageColumnCount;
    private System.Windows.Forms.Label label2;
  }
}
