using AlbeNex.LR.AutomeasureTKPlugIn.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Text;
using System.Windows.Forms.DataVisualization.Charting;
using System.ComponentModel;
using System.Xml;
using AlbeNex.LR.Core;
using System.Windows;
using AlbeNex.LR.AutomeasureTKPlugIn.Properties;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
  internal partial class MeasuredScaleBarsCtrl : UserControl, IHasMeasurementStatChartSettings, IXmlReportSerializable
  {
    #region Fields

    /// <summary>
    /// This table is the grid's DataSource. The exclusion filter lives on its DefaultView.
    /// </summary>
    private DataTable _dataTable = new DataTable();
    /// <summary>
    /// Maps each scale bar assignment to how many of its measurement stats already have rows. For
    /// example, a value of 3 means stats 0–2 are shown, and the next scan starts at index 3.
    /// </summary>
    private Dictionary<ScaleBarAssignment, int> _scaleBarCounts = new Dictionary<ScaleBarAssignment, int>();

    private AutomeasureSession _session;
    private MeasurementStatChartSettings _settings;

    #endregion

    /// <summary>
    /// Constructor for use by the Microsoft form designer.
    /// </summary>
    public MeasuredScaleBarsCtrl()
    {
      InitializeComponent();
      dataGridView.DataSource = _dataTable;
      // This must follow the DataSource assignment. SetupDataTable hides grid columns by name, and
      // those exist only after the grid has generated them from the bound table.
      SetupDataTable();
    }

    /// <summary>
    /// Constructor for run time use.
    /// </summary>
    /// <param name="session">The session this control is to visualize.</param>
    /// <param name="settings">The settings to use with this chart.</param>
    public MeasuredScaleBarsCtrl(AutomeasureSession session, MeasurementStatChartSettings settings)
      : this()
    {
      Session = session;
      Settings = settings;
    }

    /// <summary>
    /// Release the data and the event subscriptions when the handle goes away.
    /// </summary>
    protected override void OnHandleDestroyed(EventArgs e)
    {
      // Setting these to null detaches the weak event handlers from the old session and settings.
      ClearTable();
      Session = null;
      Settings = null;
      base.OnHandleDestroyed(e);
    }

    /// <summary>
    /// The exposed session for which this chart will visualize data.
    /// </summary>
    public AutomeasureSession Session
    {
      get
      {
        return _session;
      }
      set
      {
        // An unchanged value skips the clear and rebuild.
        if (_session == value)
        {
          return;
        }
        else if (_session != null)
        {
          // The event names are strings and must match the events on AutomeasureRunData. Weak
          // handlers keep the session data from holding this control alive.
          WeakEventManager<AutomeasureRunData, EventArgs>.RemoveHandler(_session.AutomeasureData, "OnReset", AutomeasureData_OnLoadedOrReset);
          WeakEventManager<AutomeasureRunData, EventArgs>.RemoveHandler(_session.AutomeasureData, "OnLoaded", AutomeasureData_OnLoadedOrReset);
          WeakEventManager<AutomeasureRunData, TEventArgs<MeasuredScaleBarData>>.RemoveHandler(_session.AutomeasureData, "OnScaleBarMeasurementAdded", AutomeasureData_OnScaleBarMeasurementAdded);
        }

        // Clear before swapping so that _scaleBarCounts never refers to the previous session's
        // data.
        ClearTable();
        _session = value;

        if (_session != null)
        {
          WeakEventManager<AutomeasureRunData, EventArgs>.AddHandler(_session.AutomeasureData, "OnReset", AutomeasureData_OnLoadedOrReset);
          WeakEventManager<AutomeasureRunData, EventArgs>.AddHandler(_session.AutomeasureData, "OnLoaded", AutomeasureData_OnLoadedOrReset);
          WeakEventManager<AutomeasureRunData, TEventArgs<MeasuredScaleBarData>>.AddHandler(_session.AutomeasureData, "OnScaleBarMeasurementAdded", AutomeasureData_OnScaleBarMeasurementAdded);
        }

        // With a null session this leaves an empty table and only refreshes the headers and
        // filter.
        RebuildTable();
      }
    }

    /// <summary>
    /// Settings for this chart to use.
    /// </summary>
    public MeasurementStatChartSettings Settings
    {
      get
      {
        return _settings;
      }
      set
      {
        if (_settings == value)
        {
          return;
        }
        else if (_settings != null)
        {
          WeakEventManager<MeasurementStatChartSettings, PropertyChangedEventArgs>.RemoveHandler(_settings, "OnPropertyChanged", _settings_OnPropertyChanged);
        }

        ClearTable();
        _settings = value;

        if (_settings != null)
        {
          WeakEventManager<MeasurementStatChartSettings, PropertyChangedEventArgs>.AddHandler(_settings, "OnPropertyChanged", _settings_OnPropertyChanged);
        }

        RebuildTable();
      }
    }

    /// <summary>
    /// Not used by this type of control. But is required by the interface -IHasMeasurementStatChartSettings
    /// </summary>
    public Chart Chart
    {
      get { return null; }
    }

    #region Events

    private void _settings_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Stored Error and Distance values are already converted to user units, so a format change
      // needs a full rebuild. An exclusion change only needs the row filter.
      if (e.PropertyName == "DisplayFormat" || e.PropertyName == "IsGlobalDisplayFormat")
      {
        RebuildTable();
      }
      else if (e.PropertyName == "ExcludedTargets")
      {
        ApplyFilter();
      }
    }

    private void AutomeasureData_OnScaleBarMeasurementAdded(object sender, TEventArgs<MeasuredScaleBarData> e)
    {
      // The event argument is ignored. AddNewMeasurements rescans everything and appends only rows
      // not yet shown.
      AddNewMeasurements();
    }

    private void AutomeasureData_OnLoadedOrReset(object sender, EventArgs e)
    {
      //the loaded/reset event may have the same or different data in it. Force a full update.
      RebuildTable();
    }
    #endregion

    /// <summary>
    /// clear out the data but don't rebuild
    /// </summary>
    private void ClearTable()
    {
      _dataTable.Rows.Clear();
      _scaleBarCounts.Clear();
    }

    /// <summary>
    /// Empty the table, and then create new rows based on the current data
    /// </summary>
    private void RebuildTable()
    {
      ClearTable();

      // Headers are reapplied because the unit suffix follows the active display format. The grid
      // may already be disposed when this runs during teardown.
      if (!dataGridView.IsDisposed)
      {
        dataGridView.Columns["Number"].HeaderText = Properties.Resources.Number;
        dataGridView.Columns["ScaleBarName"].HeaderText = Properties.Resources.ScaleBarStr;
        dataGridView.Columns["Tb1"].HeaderText = Properties.Resources.ToolingBall1;
        dataGridView.Columns["Tb2"].HeaderText = Properties.Resources.ToolingBall2;
        

        dataGridView.Columns["Number"].HeaderText = Properties.Resources.Number;
        dataGridView.Columns["Error"].HeaderText = Properties.Resources.Error + " ("
          + this.ActiveDisplayFormat.LinearUnitsSuffix.Trim() + ")";
        dataGridView.Columns["Distance"].HeaderText = Properties.Resources.Distance + " ("
          + this.ActiveDisplayFormat.LinearUnitsSuffix.Trim() + ")";
        dataGridView.Columns["Time"].HeaderText = Properties.Resources.Time;
      }

      // Rows must exist before the filter is applied to their view.
      AddNewMeasurements();
      ApplyFilter();
    }
    #region Excluded Fitting Method

    // Given Settings.ExcludedTargets, construct a filter to be applied to the data
    // view that excludes all rows that contain the targets in question.
    private void ApplyFilter()
    {
      // Each excluded target removes rows where it is either end. For targets A and B the filter
      // is: Tb1Guid <> 'A' AND Tb2Guid <> 'A' AND Tb1Guid <> 'B' AND Tb2Guid <> 'B'. No exclusions
      // gives an empty filter, which shows every row.
      StringBuilder sb = new StringBuilder();
      
      if (Settings != null)
      {
        foreach (Guid targetguid in Settings.ExcludedTargets)
        {
          if (sb.Length > 0)
          {
            sb.Append(" AND ");
          }
          sb.Append("Tb1Guid <> '");
          sb.Append(targetguid.ToString());
          sb.Append("' AND Tb2Guid <> '");
          sb.Append(targetguid.ToString());
          sb.Append("'");
        }
      }
      (dataGridView.DataSource as DataTable).DefaultView.RowFilter = sb.ToString();
    }
    #endregion Excluded Fitting Method

    private DisplayFormat ActiveDisplayFormat
    {
      get
      {
        if (Settings == null)
        {
          // Without settings, the default display format supplies units and formatting.
          return DisplayFormat.TheInstance; //NOTE: Returning this to prevent dim exceptions.
        }
        return Settings.ActiveDisplayFormat;
      }
    }
    #region Accessor
    /// <summary>
    /// Add any new rows to the current data table.
    /// </summary>
    private void AddNewMeasurements()
    {
      if (Session == null)
      {
        return;
      }
      DisplayFormat df = ActiveDisplayFormat;
      for (int i = 0; i < Session.AutomeasureData.ScaleBarDataCount; ++i)
      {
        MeasuredScaleBarData scaleBarData = Session.AutomeasureData.ScaleBarDataAt(i);
        if (scaleBarData == null)
        {
          // The code treats a null entry as the end of the usable data, so the remaining indexes
          // are not scanned.
          break; //NOTE: we are no longer synced up since the last scale bar remove our list's length.
        }
        if (!_scaleBarCounts.ContainsKey(scaleBarData.ScaleBarAssignment))
        {
          //new scale bar, insert it into our list
          _scaleBarCounts[scaleBarData.ScaleBarAssignment] = 0;
        }

        // Resume after the last stat already turned into a row for this assignment.
        int measuredWithoutAssignment = _scaleBarCounts[scaleBarData.ScaleBarAssignment]; //measured since last assignment change

        for (; measuredWithoutAssignment < scaleBarData.ScaleBarMeasurementStats.Count; ++measuredWithoutAssignment)
        {
          //seen measurements without a change in assignment
          DataRow newRow = _dataTable.NewRow();
          // The number is 1-based and counts separately for each assignment.
          newRow["Number"] = measuredWithoutAssignment + 1;
          newRow["ScaleBarName"] = scaleBarData.ScaleBarAssignment.DisplayName;
          newRow["Tb1"] = scaleBarData.ScaleBarAssignment.Target1.Name;
          newRow["Tb2"] = scaleBarData.ScaleBarAssignment.Target2.Name;          
          // Item2 is the error and Item1 is the time. Values are scaled to user units when stored,
          // and the factor falls back to 1 without settings.
          newRow["Error"] = scaleBarData.ScaleBarMeasurementStats[measuredWithoutAssignment].Item2 * (Settings?.ActiveDisplayFormat?.LinearConversionToUserUnits ?? 1);
          // Distance is the error plus the assignment length. For example, error 0.002, length
          // 1000 and factor 1 give 1000.002.
          newRow["Distance"] = (scaleBarData.ScaleBarMeasurementStats[measuredWithoutAssignment].Item2  + scaleBarData.ScaleBarAssignmentLength) * (Settings?.ActiveDisplayFormat?.LinearConversionToUserUnits ?? 1);
          newRow["Time"] = scaleBarData.ScaleBarMeasurementStats[measuredWithoutAssignment].Item1;
          //used to enable/disable features
          newRow["ScaleBarGuid"] = scaleBarData.ScaleBarAssignment.Guid;
          newRow["Tb1Guid"] = scaleBarData.ScaleBarAssignment.Target1.Guid;
          newRow["Tb2Guid"] = scaleBarData.ScaleBarAssignment.Target2.Guid; 
          _dataTable.Rows.Add(newRow);

        }
        // Saved so that the next call adds only stats that arrive later.
        _scaleBarCounts[scaleBarData.ScaleBarAssignment] = measuredWithoutAssignment;
      }
    }
    #endregion Accessor

    #region dataGridView formatting

    /// <summary>
    /// Build the data table based on the current settings.
    /// </summary>
    private void SetupDataTable()
    {
      _dataTable.Columns.Clear();
      _dataTable.Columns.Add(new DataColumn("Number", typeof(string)) { ReadOnly = true, Caption = Properties.Resources.Number });
      _dataTable.Columns.Add(new DataColumn("ScaleBarName", typeof(string)) { ReadOnly = true, Caption = Properties.Resources.ScaleBarStr });
      _dataTable.Columns.Add(new DataColumn("Tb1", typeof(string)) { ReadOnly = true, Caption = Properties.Resources.ToolingBall1 });
      _dataTable.Columns.Add(new DataColumn("Tb2", typeof(string)) { ReadOnly = true, Caption = Properties.Resources.ToolingBall2 });
      _dataTable.Columns.Add(new DataColumn("Distance", typeof(double)) { ReadOnly = true, Caption = Properties.Resources.Distance});
      _dataTable.Columns.Add(new DataColumn("Error", typeof(double)) { ReadOnly = true, Caption = Properties.Resources.Error });
      _dataTable.Columns.Add(new DataColumn("Time", typeof(DateTime)) { ReadOnly = true, Caption = Properties.Resources.Time });
      _dataTable.Columns.Add(new DataColumn("ScaleBarGuid", typeof(string)){ ReadOnly = true });
      _dataTable.Columns.Add(new DataColumn("Tb1Guid", typeof(string)) { ReadOnly = true });
      _dataTable.Columns.Add(new DataColumn("Tb2Guid", typeof(string)) { ReadOnly = true });

      // hide the columns used to support feature selection
      // Mono's grid does not follow columns added to the table it is bound to: bind again.
      if (dataGridView.Columns["ScaleBarGuid"] == null)
      {
          dataGridView.DataSource = null;
          dataGridView.DataSource = _dataTable;
      }

      dataGridView.Columns["ScaleBarGuid"].Visible = false;
      dataGridView.Columns["Tb1Guid"].Visible = false;
      dataGridView.Columns["Tb2Guid"].Visible = false;

      SetColumnAlignment("Number", DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleCenter);
      SetColumnAlignment("ScaleBarName", DataGridViewContentAlignment.MiddleLeft, DataGridViewContentAlignment.MiddleLeft);
      SetColumnAlignment("Tb1", DataGridViewContentAlignment.MiddleLeft, DataGridViewContentAlignment.MiddleLeft);
      SetColumnAlignment("Tb2", DataGridViewContentAlignment.MiddleLeft, DataGridViewContentAlignment.MiddleLeft);
      SetColumnAlignment("Distance", DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight);
      SetColumnAlignment("Error", DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight);
      SetColumnAlignment("Time", DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight);
    }

    /// <summary>
    /// Sets the header and cell alignment to whatever you want.
    /// </summary>
    /// <param name="col"></param>
    private void SetColumnAlignment(string col, DataGridViewContentAlignment headerAlignment, DataGridViewContentAlignment cellAlignment)
    {
      dataGridView.Columns[col].HeaderCell.Style.Alignment = headerAlignment;
      dataGridView.Columns[col].DefaultCellStyle.Alignment = cellAlignment;
    }

    /// <summary>
    /// Apply formatting to the data based on the columns.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
      DataGridViewColumn col = dataGridView.Columns[e.ColumnIndex];
      // Text columns are shown as stored. Only the numeric and time columns go through
      // FormatValue.
      if (col.Name == "Number" || col.Name == "ScaleBarName" || col.Name == "Tb1" || col.Name == "Tb2")
      {
        return; //no formatting needed
      }
      e.Value = FormatValue(e.Value, col.Name);
      e.FormattingApplied = true;
    }

    /// <summary>
    /// Based on the column, apply the correct formatting.
    /// </summary>
    /// <param name="cellValue"></param>
    /// <param name="colName"></param>
    /// <returns></returns>
    private string FormatValue(object cellValue, string colName)
    {
      // Error or Distance that is not a double shows "??". A Time that is not a DateTime shows an
      // empty string.
      string ret = "??";
      switch (colName)
      {
        case "Error":
        case "Distance":
          if (cellValue != null && cellValue is double)
          {
            ret = ActiveDisplayFormat.FormatLinearToString((double)cellValue);
          }
          break;
        case "Time":
          if (cellValue != null && cellValue is DateTime)
          {
            // "T" is the current culture's long time pattern, so the date is dropped.
            ret = ((DateTime)cellValue).ToString("T");
          }
          else
          {
            ret = "";
          }
          break;
        default:
          break;
      }
      return ret;
    }
    #endregion dataGridView formatting

    #region IXmlReportSerializable Members

    private const int _XML_VERSION = 1;

    public int XmlSerializeVersion
    {
      get { return _XML_VERSION; }
    }

    public string XmlSerializeName
    {
      get { return "MeasuredScaleBarsCtrl"; }
    }

    /// <summary>
    /// Serialize this control.
    /// </summary>
    /// <param name="context"></param>
    public void XmlSerializeReport(ReportSerializationContext context)
    {
      XmlWriter writer = context.Writer;

      writer.WriteStartElement("ActualScaleBarMeasurements");

      // The unit abbreviation is written once, because the Error and Distance values below carry
      // no suffix of their own.
      context.XmlSerializeValue("LinearUnitsAbbrev", this.ActiveDisplayFormat.LinearUnitsSuffix.Trim());

      // This walks the table rows, not the filtered view, so rows hidden by exclusions are also
      // written.
      foreach (DataRow row in _dataTable.Rows)
      {
        writer.WriteStartElement("ScaleBarMeasurement");
        context.XmlSerializeValue("Num", row["Number"].ToString());
        context.XmlSerializeValue("ScaleBarName", row["ScaleBarName"].ToString());
        context.XmlSerializeValue("Tb1", row["Tb1"].ToString());
        context.XmlSerializeValue("Tb2", row["Tb2"].ToString());
        // Uses the same formatting as the grid so that the report matches what is displayed.
        context.XmlSerializeValue("Error", FormatValue(row["Error"], "Error"));
        context.XmlSerializeValue("Distance", FormatValue(row["Distance"], "Distance"));
        context.XmlSerializeValue("Time", FormatValue(row["Time"], "Time"));

        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }
    #endregion
  }
}
