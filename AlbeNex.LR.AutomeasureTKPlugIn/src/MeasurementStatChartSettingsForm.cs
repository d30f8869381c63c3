/*
 * Edits one MeasurementStatChartSettings object through a WinForms dialog. Assigning Settings
 * pushes its values into the controls through UpdateUI, and each control's change handler writes
 * its new value straight back into the settings. The form also listens to the settings through a
 * weak event subscription so that the units control follows display format changes. Session is
 * handed to the target selection control and used by the apply-to-all button to copy the current
 * settings onto the session's other charts.
 */
using AlbeNex.LR.AutomeasureTKPlugIn.Properties;
using AlbeNex.LR.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
  /// <summary>
  /// Dialog for editing measurement stat chart settings
  /// </summary>
  internal partial class MeasurementStatChartSettingsForm : Form
  {
    /// <summary>
    /// Chart being edited. When it is null, UpdateUI disables every top-level control and the title
    /// shows that there is no active chart.
    /// </summary>
    private MeasurementStatChartSettings _settings;
    private AutomeasureSession _session;

    /// <summary>
    /// Mapping for available axis types
    /// </summary>
    private Tuple<MeasurementStatChartSettings.XAxisType, string>[] _xaxisTypes = new Tuple<MeasurementStatChartSettings.XAxisType, string>[]
    {
      new Tuple<MeasurementStatChartSettings.XAxisType, string>(MeasurementStatChartSettings.XAxisType.ElapsedTime, Resources.ElapsedTime),
      new Tuple<MeasurementStatChartSettings.XAxisType, string>(MeasurementStatChartSettings.XAxisType.TimeOfDay, Resources.TimeOfDay),
      new Tuple<MeasurementStatChartSettings.XAxisType, string>(MeasurementStatChartSettings.XAxisType.MeasurementNumber, Resources.MeasurementNumber)
    };

    private Tuple<MeasurementStatChartSettings.XAxisType, string>[] _yaxisTypes = new Tuple<MeasurementStatChartSettings.XAxisType, string>[]
    {
            new Tuple<MeasurementStatChartSettings.XAxisType, string>(MeasurementStatChartSettings.XAxisType.ElapsedTime, Resources.ElapsedTime),
            new Tuple<MeasurementStatChartSettings.XAxisType, string>(MeasurementStatChartSettings.XAxisType.TimeOfDay, Resources.TimeOfDay),
            new Tuple<MeasurementStatChartSettings.XAxisType, string>(MeasurementStatChartSettings.XAxisType.MeasurementNumber, Resources.MeasurementNumber)
    };

    /// <summary>
    /// Mapping between combobox index and environment series
    /// </summary>
    private Dictionary<int, ClrEnvironment> _dictIndexToEnvironment = new Dictionary<int, ClrEnvironment>();

    /// <summary>
    /// Mapping between environment series and combobox index
    /// </summary>
    private Dictionary<ClrEnvironment, int> _dictEnvironmentToIndex = new Dictionary<ClrEnvironment, int>();

    public MeasurementStatChartSettingsForm()
    {
      // The combo boxes are filled after InitializeComponent has created them. X axis items are
      // added in _xaxisTypes order, so an item's index equals its position in that array.
      InitializeComponent();

      // initialize xaxis combobox
      foreach (var binding in _xaxisTypes)
        comboBoxXAxis.Items.Add(binding.Item2);

      // initialize y secondary axis combobox
      foreach (var env in Enum.GetValues(typeof(ClrEnvironment)).Cast<ClrEnvironment>().Distinct())
      {
        // Distinct drops enum members that share a value. Without it, the dictionary Add calls
        // would throw on a duplicate key.
        int idx = comboBoxEnvDataSeries.Items.Add(EnvironmentEnumHelper.GetDescription(env));
        _dictIndexToEnvironment.Add(idx, env);
        _dictEnvironmentToIndex.Add(env, idx);
      }
    }

    /// <summary>
    /// Session containing all charts and raw data
    /// </summary>
    public AutomeasureSession Session
    {
      get { return _session; }
      set
      {
        if (_session == value)
          return;

        _session = value;
        targetSelectionCtrl.Session = value;
      }
    }

    /// <summary>
    /// chart settings
    /// </summary>
    public MeasurementStatChartSettings Settings
    {
      get { return _settings; }
      set
      {
        if (_settings == value)
          return;

        // Unsubscribing from the previous settings stops its property changes from updating the
        // form. The weak event manager also keeps the settings object from holding the form alive.
        if (_settings != null)
          WeakEventManager<MeasurementStatChartSettings, PropertyChangedEventArgs>.RemoveHandler(_settings, "OnPropertyChanged", _settings_OnPropertyChanged);

        _settings = value;
        targetSelectionCtrl.Settings = Settings;

        if (_settings != null)
        {
          WeakEventManager<MeasurementStatChartSettings, PropertyChangedEventArgs>.AddHandler(_settings, "OnPropertyChanged", _settings_OnPropertyChanged);
          _unitsCtrl.DisplayFormat = _settings.CustomDisplayFormat;
        }

        // UpdateUI runs even when value is null, so switching to no chart still disables the
        // controls.
        UpdateUI();
      }
    }

    private void _settings_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Both a display format change and a switch between global and custom units reload the units
      // control from ActiveDisplayFormat.
      if (e.PropertyName == "DisplayFormat" ||
          e.PropertyName == nameof(MeasurementStatChartSettings.IsGlobalDisplayFormat))
      {
        _unitsCtrl.DisplayFormat = Settings.ActiveDisplayFormat;
      }
    }

    private void UpdateUI()
    {
      foreach (var ctrl in Controls)
        (ctrl as Control).Enabled = (Settings != null);

      Text = Settings != null ? Settings.Title + " " + Resources.Settings : Resources.NoActiveChart;
      if (Settings == null)
        return;

      // enable/disable groupboxes according to data type
      groupBoxAxes.Enabled = StatisticsFieldHelper.IsRawDataField(Settings.StatisticsField);
      // Image fields turn units off and image layout on. Axes stay enabled only for raw-data
      // fields.
      groupBoxUnits.Enabled = !StatisticsFieldHelper.IsImageField(Settings.StatisticsField);
      groupBoxImageLayout.Enabled = StatisticsFieldHelper.IsImageField(Settings.StatisticsField);

      // update units control
      radioUnitsSameAsToolkit.Checked = Settings.IsGlobalDisplayFormat;
      // Setting the radios raises radioUnits_CheckedChanged, which writes the same flag back and
      // enables _unitsCtrl only for custom units.
      radioUnitsCustom.Checked = !Settings.IsGlobalDisplayFormat;

      // update X-Axis combobox
      comboBoxXAxis.SelectedIndex = (int)Settings.XAxis;

      // update Y target list
      UpdateSecondaryAxisUI();
      // Refreshes the data series list from the same Settings that the target control received in
      // the setter.
      targetSelectionCtrl.UpdateUI();

      // update image layout
      numericUpDownImageColumnCount.Value = Settings.ImageColumnCount;
    }

    /// <summary>
    /// Within the context menu of a StatisticsChartsControl, the user can toggle the environment series on the ChartArea.AxisY2.
    /// Since this effects the content of _settings.Settings and thus the actual visibility of the ChartArea.AxisY2, 
    /// it's necessary to update the view.
    /// </summary>
    private void UpdateSecondaryAxisUI()
    {
      checkBoxSecondaryYAxis.Checked = Settings.ShowEnvironmentSeries;
      comboBoxEnvDataSeries.Enabled = Settings.ShowEnvironmentSeries;
      labelOnSecondaryYAxis.Enabled = checkBoxSecondaryYAxis.Enabled;
      // Setting SelectedIndex raises comboBoxYAxis_SelectedIndexChanged, which stores the same
      // series again. An EnvironmentSeries value that is not a defined member would make this
      // lookup throw.
      comboBoxEnvDataSeries.SelectedIndex = _dictEnvironmentToIndex[Settings.EnvironmentSeries];
    }

    private void btnApplyToAllCharts_Click(object sender, EventArgs e)
    {
      if (Session == null)
        return;

      // Each other chart in the session receives this chart's settings. The reference check skips
      // the source chart itself.
      foreach (var chartSettings in Session.OutputViewerFormSettings.Charts)
      {
        if (chartSettings == Settings)
          continue;

        Settings.ApplyTo(chartSettings);
      }
    }

    private void radioUnits_CheckedChanged(object sender, EventArgs e)
    {
      Settings.IsGlobalDisplayFormat = radioUnitsSameAsToolkit.Checked;
      // The custom units editor is usable only while the custom radio is checked.
      _unitsCtrl.Enabled = !Settings.IsGlobalDisplayFormat;
    }

    /// <summary>
    /// The selected index is cast directly to XAxisType, so the enum values must equal the combo
    /// item positions. After the change, the secondary axis controls are read again from Settings.
    /// </summary>
    private void comboBoxXAxis_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (Settings == null)
        return;

      // set new x-axis type
      Settings.XAxis = (MeasurementStatChartSettings.XAxisType)comboBoxXAxis.SelectedIndex;
      UpdateSecondaryAxisUI();
    }

    private void checkBoxSecondaryYAxis_CheckedChanged(object sender, EventArgs e)
    {
      if (Settings == null)
        return;

      // The series combo is enabled before the flag is stored, so the UI matches the setting even
      // if the property change notifies listeners.
      comboBoxEnvDataSeries.Enabled = checkBoxSecondaryYAxis.Checked;
      Settings.ShowEnvironmentSeries = checkBoxSecondaryYAxis.Checked;
    }

    private void comboBoxYAxis_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (Settings == null)
        return;

      // The index is mapped through the dictionary because combo positions need not equal enum
      // values.
      Settings.EnvironmentSeries = _dictIndexToEnvironment[comboBoxEnvDataSeries.SelectedIndex];
    }

    private void numericUpDownImageColumnCount_ValueChanged(object sender, EventArgs e)
    {
      if (Settings == null)
        return;

      // The designer bounds this control to whole numbers from 1 to 6, so casting the decimal to
      // int loses nothing.
      Settings.ImageColumnCount = (int)numericUpDownImageColumnCount.Value;
    }
  }
}
